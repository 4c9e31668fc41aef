/*
 * Plays an external player animation while turning the player toward this object, then on
 * EndAction ends it and adds the note noteCode; with addOnce set, only the first EndAction adds
 * the note.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AddNoteAction : MonoBehaviour {

	public AnimationClip		actionAnimation;
	public string				noteCode;
	public bool 				addOnce = true;
	/// <summary>
	/// Set by EndAction once a note is added; together with addOnce it blocks later additions.
	/// </summary>
	public bool					added;
	
	public void StartAction (Transform owner) {
		LevelControl.playerStateMachine.ExternalAction(actionAnimation, actionAnimation.length, 0.1f, gameObject, true);
		LevelControl.playerStateMachine.RotateToOverTime(Quaternion.LookRotation(transform.position - owner.position), 0.3f);
	}

	public void EndAction () {
		LevelControl.playerStateMachine.EndExternalAction(true);
		if(addOnce && added){ /* Then do nothing */ }else{
			NoteHelper.AddNote(noteCode);
			added = true;
		}
	}
}
