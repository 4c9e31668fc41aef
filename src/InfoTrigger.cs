/*
 * Adds the noteCode note, with icon if one is set, when a layer-8 collider enters, then disables
 * the collider so it fires once.
 */
using UnityEngine;


[System.Serializable]
public class InfoTrigger : MonoBehaviour
{
  
public string noteCode;

public Sprite icon;

//-------------MAIN

public void OnTriggerEnter (Collider col) {
	if (col.gameObject.layer != 8) return;
	if(icon) {
		NoteHelper.AddNote(noteCode,icon);
	}else{
		NoteHelper.AddNote(noteCode);
	}
	
	gameObject.GetComponent<Collider>().enabled = false;
}
}
