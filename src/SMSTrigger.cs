/*
 * On a layer-8 entry, sends an MMS with photo if one is set and an SMS otherwise, then disables
 * the collider.
 */
using UnityEngine;


[System.Serializable]
public class SMSTrigger : MonoBehaviour
{
  
public string smsCode;

public Sprite photo;

//-------------MAIN

public void OnTriggerEnter (Collider col) {
	if (col.gameObject.layer != 8) return;
	
	if (photo) {
		NoteHelper.AddMMS(smsCode,photo);
	}else{
		NoteHelper.AddSMS(smsCode);
	}
	gameObject.GetComponent<Collider>().enabled = false;
}
}
