/*
 * Swings a door open once the use animation ends. StartAction plays the clip through the owner's
 * WeaponController state and turns the owner toward this object over 0.3 s. EndAction ends the
 * action, starts the swing and disables this collider. Update then rotates the door each frame
 * while openingDoor is set.
 */
using UnityEngine;

[System.Serializable]
public class RemoteDoorControl : MonoBehaviour {
	
	public  bool 	openingDoor ;
	[System.NonSerialized]
	public float limitAngle = 110.0f ;
	[System.NonSerialized]
	public WeaponController weaponController ;
	public AnimationClip actionAnimation	;
	
	public Transform doorTransform ;
	public float openDirection = 1;
	
	[HideInInspector]
	public Timer closeTimer ;
	
	[System.NonSerialized]
	public float startAngle ;
	
	
	
	// Use this for initialization
	public new void  Start (){ 
		closeTimer = new Timer();
		startAngle = doorTransform.localRotation.eulerAngles.y;

		// limitAngle becomes the start angle plus 110 degrees in openDirection; for example, a
		// start of 90 with direction -1 gives -20.
		limitAngle *= openDirection;
		limitAngle += startAngle;
	}
	
	public new void  Update (){ 
		if (openingDoor)
		    AutoOpen();
	}
	
	
	public new void  OpenDoor (){ 
		closeTimer.Reset();
		openingDoor = true;
	}
	
	public new void  AutoOpen (){ 
		// Seconds()*2 reaches 1 at 0.5, where Lerp clamps, so the swing lasts half a second, the
		// same threshold that clears openingDoor below.
		float ang = Mathf.Lerp(startAngle,limitAngle,closeTimer.Seconds()*2);
		Quaternion q = doorTransform.localRotation;
		q.eulerAngles = new Vector3(q.eulerAngles.x,ang,q.eulerAngles.z);
		
		doorTransform.localRotation = q;
		
		if (closeTimer.Seconds()>0.5f)
		    openingDoor = false;
	}
	
	public new void  StartAction ( Transform owner  ){ 
		weaponController = owner.GetComponent("WeaponController") as WeaponController;
		weaponController.state.ExternalAction(actionAnimation,actionAnimation.length,0.1f,gameObject,true);
		weaponController.state.RotateToOverTime(Quaternion.LookRotation(transform.position-owner.position),0.3f);
	}
	
	public new void  EndAction (){ 
		weaponController.state.EndExternalAction(true);
		OpenDoor();
		GetComponent<Collider>().enabled = false;
	}
}
