/*
 * Plays an action animation facing the object. On EndAction it releases the player and opens the
 * diary note for diaryCode, with the chosen background passed as its int value.
 */
using UnityEngine;

[System.Serializable]
public class ReadDiary : MonoBehaviour
{	
	public AnimationClip actionAnimation;
	public string diaryCode;
	public diaryPicType diaryPic =diaryPicType.normal;
	
	public virtual void StartAction(Transform owner)
	{		
		LevelControl.playerStateMachine.ExternalAction(actionAnimation,actionAnimation.length, 0.1f ,this.gameObject,true);
		LevelControl.playerStateMachine.RotateToOverTime(Quaternion.LookRotation(transform.position - owner.position),0.3f);
	}
	
	public virtual void EndAction()
	{		
		LevelControl.playerStateMachine.EndExternalAction(true);
		DiaryHelper.OpenStandardDiary(diaryCode,(int)diaryPic);

	}
	
}
