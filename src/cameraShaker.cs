/*
 * Tilts the camera's pitch back and forth by an amount scaled by how far the player moved in the
 * last frame. currentAction holds the running phase: Shake picks a target rotation, Shaking blends
 * toward it over shakeTime, ShakingBack blends back, and then Shake runs again. Pressing l
 * restarts the cycle.
 */
using UnityEngine;


[System.Serializable]
public class CameraShaker : MonoBehaviour {
	public Quaternion defaultRotation ;
	public Quaternion qRot ;
	public float shakeMultiplier = 1.0f ;
	[System.NonSerialized]
	public System.Action currentAction ;
	public Timer lastShakeTimer ;
	public float shakeTime = 2 ;
	public float velocity;
	public Vector3 lastPos;
	public GameObject player ;
	
	
	public CameraShaker (){ 
		// Wait does nothing and fills the delegate until Start calls Shake.
		currentAction = Wait;
	}
	
	// Use this for initialization
	public new void  Start (){ 
		defaultRotation = transform.localRotation;
		lastShakeTimer = new Timer();
		
		player = LevelControl.player;
		lastPos = player.transform.position;
		
		Shake();
		
	}
	
	public new void  Wait (){ 
		//dummy
	}
	
	// Update is called once per frame
	public new void  Update (){ 
		// This is the distance moved per frame, not per second.
		velocity = Vector3.Distance(player.transform.position,lastPos);
		lastPos = player.transform.position;
		
		if (Input.GetKeyDown("l"))
		{
			Shake();
		}
		
		currentAction();
		
	}
	
 	public new void  Shake (){ 
 		float val= Random.Range(-0.1f,0.1f);
 		float velFact = shakeMultiplier*velocity;
 		// Example: a random value of 0.08, a multiplier of 1 and a velocity of 0.05 give a 0.004
 		// degree tilt; a player who is standing still gives none.
 		val *= velFact;
 		// Tilts the default rotation's pitch by a random amount scaled by the player's movement.
 		var r = new Vector3(defaultRotation.eulerAngles.x + val,defaultRotation.eulerAngles.y, defaultRotation.eulerAngles.z);
		qRot = Quaternion.Euler(r.x,r.y, r.z);
		lastShakeTimer.Reset();
		currentAction = Shaking;
	}
	
	public new void  Shaking (){ 
		if (lastShakeTimer.Seconds() < shakeTime )
		{
			// The blend fraction runs from 0 to 1 over shakeTime seconds.
			transform.localRotation = Quaternion.Lerp(defaultRotation,qRot,lastShakeTimer.Seconds()/shakeTime);
		}
		else
		{
			lastShakeTimer.Reset();
			currentAction = ShakingBack;
		}
	}
	
	public new void  ShakingBack (){ 
		if (lastShakeTimer.Seconds() < shakeTime )
		{
			transform.localRotation = Quaternion.Lerp(qRot,defaultRotation,lastShakeTimer.Seconds()/shakeTime);
		}
		else
		{
			Shake();
		}
	}
}
