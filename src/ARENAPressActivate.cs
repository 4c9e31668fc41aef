/*
 * Lets the player work the sawmill press: StartAction plays the action animation on the player and
 * turns them toward this object, and EndAction releases the player and starts the press.
 */
using UnityEngine;

[System.Serializable]
public class ARENAPressActivate : MonoBehaviour {
	public AnimationClip actionAnimation ; 
	public ARENAsawmillPress press ; 

	public virtual void StartAction ( Transform owner) 
	{
		LevelControl.playerStateMachine.ExternalAction (actionAnimation, actionAnimation.length, 0.1f, gameObject, true);
		LevelControl.playerStateMachine.RotateToOverTime (Quaternion.LookRotation (transform.position - owner.position), 0.3f);
	} 

	public virtual void EndAction () 
	{
		LevelControl.playerStateMachine.EndExternalAction (true);
		press.StartPress ();
	}
}
