/*
 * Runs an unlock action for whoever starts it. StartAction plays an animation through the actor's
 * WeaponController and stores that controller. EndAction, which relies on StartAction having run
 * first, ends the animation and then either unlocks a GenericDoor or opens a sector door. Either
 * path can post a note, and the generic path also hides this object afterwards.
 */
using UnityEngine;

[System.Serializable]
public class DoorUnlocker : MonoBehaviour
{
	[System.NonSerialized]
	public WeaponController weaponController;
	public AnimationClip actionAnimation;
	public GenericDoor door;
	public Transform sectorDoor;
	public string actionMessageCode;
	public string removeMessage;
	[System.NonSerialized]
	public InGameGUI gameGui;
	public Sprite customObjectiveImage;
	
	
	// Use this for initialization
	public virtual void Start ()
	{
		gameGui = GameObject.Find ("_global").GetComponent<InGameGUI> ();
	}
	
	public virtual void StartAction (Transform owner)
	{
		weaponController = (WeaponController)owner.GetComponent ("WeaponController");
		weaponController.state.ExternalAction (actionAnimation, actionAnimation.length, 0.1f, this.gameObject, true);
	}

	public virtual void EndAction ()
	{
		weaponController.state.EndExternalAction (true);
		
		// A generic door takes precedence when both targets are set.
		if (door) {
			EndGenericDoorAction ();
		} else if(sectorDoor){
			EndSectorDoorAction ();
		}
	}

	public virtual void EndGenericDoorAction ()
	{
		door.UnlockDoor ();
		if (actionMessageCode.Length > 0)
			NoteHelper.AddNote (actionMessageCode, door.lockParameters.objImage);
		door.lockParameters.objCode = actionMessageCode;
		gameObject.SetActive (false);
	}

	public virtual void EndSectorDoorAction ()
	{
		sectorDoor.SendMessage ("OpenSectorDoor");
		if (actionMessageCode.Length > 0)
			NoteHelper.AddNote (actionMessageCode,customObjectiveImage);
		
		if (removeMessage.Length > 0)
			gameGui.RemoveObjectiveByCode (removeMessage);

	}
	
}
