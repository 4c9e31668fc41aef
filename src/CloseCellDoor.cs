/*
 * Closes the linked cell door on first entry, then disables its collider.
 */
using UnityEngine;


[System.Serializable]
public class CloseCellDoor : MonoBehaviour
{
  
public CellDoor cellDoorScript;
public void OnTriggerEnter (Collider col) {
	cellDoorScript.CloseDoor();
	gameObject.GetComponent<Collider>().enabled = false;
}
}
