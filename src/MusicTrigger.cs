/*
 * On a layer-8 entry, starts action music when startAction is true and otherwise stops it, then
 * deactivates itself.
 */
using UnityEngine;


[System.Serializable]
public class MusicTrigger : MonoBehaviour
{
  
public bool startAction = true;

//-------------MAIN

public void OnTriggerEnter (Collider col) {
	if (col.gameObject.layer != 8) return;
	
	if (startAction == true) {
		LevelControl.musicPlayer.StartActionMusic();
	}else{
		LevelControl.musicPlayer.StopActionMusic();
	}
	
	gameObject.SetActive(false);
}
}
