/*
 * For a collider whose root is tagged Swat, sends that root TurretMode if it has a receiver and
 * reparents it under the current sector module.
 */
using UnityEngine;


[System.Serializable]
public class BotTurretMode : MonoBehaviour
{
  
public void OnTriggerEnter (Collider col) {
	if (col.transform.root.tag == "Swat") {
		col.transform.root.SendMessage("TurretMode", SendMessageOptions.DontRequireReceiver);
		
		col.transform.root.SetParent(LevelControl.gameGui.levelControl.currentSectorModule);
	}
}
}
