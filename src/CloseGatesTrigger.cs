/*
 * A layer-8 collider makes sectorDoor close fast; the trigger then deactivates unless autoDisable
 * is false.
 */
using UnityEngine;


[System.Serializable]
public class CloseGatesTrigger : MonoBehaviour
{
  
public bool autoDisable = true;
public Transform sectorDoor;

//-------------MAIN

public void OnTriggerEnter (Collider col) {
	if (col.gameObject.layer != 8) return;
	sectorDoor.SendMessage("CloseDoorFast");
	
	gameObject.SetActive(!autoDisable);
}
}
