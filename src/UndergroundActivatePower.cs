/*
 * Plays a use clip through the player state machine and turns the player toward this object. When
 * the action ends, it swaps addMessageObj for openDoorObj, adds one note, removes another and
 * deactivates itself.
 */
using UnityEngine;

[System.Serializable]
public class UndergroundActivatePower : MonoBehaviour {
	
	public GameObject addMessageObj ;
	public GameObject openDoorObj ;
	
	public AnimationClip actionAnimation ;
	public string noteCode;
	public string noteToRemove;
	
	
	
	public new void  StartAction ( Transform owner  ){ 
		LevelControl.playerStateMachine.ExternalAction(actionAnimation,actionAnimation.length,0.1f,gameObject,true);
		LevelControl.playerStateMachine.RotateToOverTime(Quaternion.LookRotation(transform.position-owner.position),0.3f);
	}
	
   	public new void  EndAction (){ 
		LevelControl.playerStateMachine.EndExternalAction(true);
		addMessageObj.SetActive(false);
		openDoorObj.SetActive(true);
		NoteHelper.AddNote(noteCode);
		NoteHelper.RemoveNote(noteToRemove);
		gameObject.SetActive(false);
	}	
}
