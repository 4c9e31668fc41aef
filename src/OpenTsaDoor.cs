/*
 * StartAction plays actionAnimation on the player as an external action tied to this object, turns
 * the player from owner toward the door over 0.3 s and moves the camera. EndAction ends that
 * action, deactivates this object and plays the door animation.
 */
using UnityEngine;


[System.Serializable]
public class OpenTsaDoor : MonoBehaviour
{
  
public AnimationClip actionAnimation;

public Animation doorAni;

public Transform destinationObj;
public float moveTime = 0.5f;
public float holdTime = 3;

//-------------MAIN

public void StartAction (Transform owner) {
	LevelControl.playerStateMachine.ExternalAction(actionAnimation, actionAnimation.length, 0.1f, gameObject, true);
	LevelControl.playerStateMachine.RotateToOverTime(Quaternion.LookRotation(transform.position-owner.position),0.3f);
	
	PlayerStateMachine.MoveCameraTo(destinationObj,moveTime,holdTime);
	
}

public void EndAction () {
	LevelControl.playerStateMachine.EndExternalAction(true);
	gameObject.SetActive(false);
	
	doorAni.Play();
}
}
