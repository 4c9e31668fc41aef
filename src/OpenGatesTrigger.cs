/*
 * A layer-8 collider opens sectorDoor; the trigger then deactivates unless autoDisable is false,
 * which lets it fire again.
 */
using UnityEngine;


[System.Serializable]
public class OpenGatesTrigger : MonoBehaviour
{
  
public bool autoDisable = true;
public Transform sectorDoor;

//-------------MAIN

public void OnTriggerEnter (Collider col) {
	if (col.gameObject.layer != 8) return;
	sectorDoor.SendMessage("OpenSectorDoor");
	
	gameObject.SetActive(!autoDisable);
}
}
