/*
 * A card pickup that plays its action animation. At EndAction it unlocks the linked gate script,
 * removes the note given by removeMessage and disables itself so it can't be used again.
 */
using UnityEngine;

[System.Serializable]
public class PickUpCard : MonoBehaviour
{	
	public AnimationClip actionAnimation;
	public string removeMessage;

	public OpenMainGates  gateScript;	

	public virtual void StartAction(Transform owner)
	{		
		LevelControl.playerStateMachine.ExternalAction(actionAnimation,actionAnimation.length, 0.1f ,this.gameObject,true);
		LevelControl.playerStateMachine.RotateToOverTime(Quaternion.LookRotation(transform.position - owner.position),0.3f);
	}
	
	public virtual void EndAction()
	{		
		LevelControl.playerStateMachine.EndExternalAction(true);
		gateScript.Unlock();
		NoteHelper.RemoveNote(removeMessage);
		this.gameObject.SetActive(false);
	}
	
}
