/*
 * StartAction plays the animation and turns the player to face this object over 0.3 s; EndAction
 * opens the cell door, ends the action and deactivates this object.
 */
using UnityEngine;

[System.Serializable]
public class OpenCellDoorAction : MonoBehaviour {
	
	public AnimationClip actionAnimation;
	public CellDoor cellDoor;
	
	public virtual void StartAction ( Transform owner  ){
		LevelControl.playerStateMachine.ExternalAction(actionAnimation , actionAnimation.length , 0.1f, gameObject, true); 
		LevelControl.playerStateMachine.RotateToOverTime(Quaternion.LookRotation(transform.position - owner.position) , 0.3f); 
	}
	
	public virtual void EndAction (){
		cellDoor.OpenDoor();
		LevelControl.playerStateMachine.EndExternalAction(true);
		gameObject.SetActive(false);
	}
}
