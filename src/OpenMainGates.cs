/*
 * An interactable that plays an action animation facing the object. On EndAction it either posts a
 * card note, only once, while a card is needed, or sends OpenSectorDoor to the gates and disables
 * itself. Unlock, called by PickUpCard, clears the card requirement.
 */
using UnityEngine;

[System.Serializable]
public class OpenMainGates : MonoBehaviour
{	
	public AnimationClip actionAnimation;
	public GameObject gates;
	public bool needCard;
	public string cardMessage;

	public  bool messageSent;
	
	public virtual void StartAction(Transform owner)
	{		
		LevelControl.playerStateMachine.ExternalAction(actionAnimation,actionAnimation.length, 0.1f ,this.gameObject,true);
		LevelControl.playerStateMachine.RotateToOverTime(Quaternion.LookRotation(transform.position - owner.position),0.3f);
	}
	
	public virtual void EndAction()
	{
		if(needCard)
		{	
			CardRequest();
		}
		else
		{	
			gates.SendMessage("OpenSectorDoor");
			this.gameObject.SetActive(false);
		}
		LevelControl.playerStateMachine.EndExternalAction(true);
	}
	
	public virtual void CardRequest()
	{
		if(!messageSent)
		{
			NoteHelper.AddNote(cardMessage);
		}
		messageSent = true;
	}
	
	public virtual void Unlock()
	{
		needCard = false;
	}
	
}
