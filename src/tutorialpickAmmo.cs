/*
 * Plays a pickup clip through the player state machine and turns the player toward the pickup.
 * When the clip ends, it adds ammoCount to mm42 unless mm42 is already at or above the pistol
 * maximum.
 */
using UnityEngine;

[System.Serializable]
public class TutorialPickAmmo : MonoBehaviour {
	
	public AnimationClip actionAnimation	;
	public int ammoCount = 15;
	public WeaponController weaponController ;
	
	public new void  StartAction ( Transform owner  ){ 
		weaponController = owner.GetComponent<WeaponController>();
		LevelControl.playerStateMachine.ExternalAction(actionAnimation,actionAnimation.length,0.1f,gameObject,true);
		LevelControl.playerStateMachine.RotateToOverTime(Quaternion.LookRotation(transform.position-owner.position),0.3f);
	}
	
   	public new void  EndAction (){ 
		LevelControl.playerStateMachine.EndExternalAction(true);
		
		// Uses the weaponController that StartAction stored.
		if (weaponController.mm42 >= weaponController.maximumBullets.pistolBullets)
    		return;

		weaponController.AddMm42(ammoCount);
	}
}
