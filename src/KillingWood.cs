/*
 * Sends Kill to a player collider, or else to an enemy's root object; any other layer is ignored.
 */
using UnityEngine;


[System.Serializable]
public class KillingWood : MonoBehaviour
{
  
//-------------MAIN

public void OnTriggerEnter (Collider col) {
	
	if (col.gameObject.layer == 8) {//player
		col.gameObject.SendMessage("Kill");
		
	}else if (col.transform.root.gameObject.layer == 13) {//enemy
		col.transform.root.gameObject.SendMessage("Kill");
		
	}
}
}
