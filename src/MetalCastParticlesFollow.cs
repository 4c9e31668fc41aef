/*
 * Each frame moves this object to the player's height while keeping its own x and z;
 * LevelControl.player must be set by Start.
 */
using UnityEngine;

[System.Serializable]
public class MetalCastParticlesFollow : MonoBehaviour {
	
	public Transform playerTransform ;
	
	
	public new void  Start (){ 
		playerTransform = LevelControl.player.transform;
	}
	
   	public new void  Update (){ 
		Vector3 pos = transform.position;
		pos.y = playerTransform.position.y;
		transform.position = pos;
	}
}
