/*
 * One-shot interaction: StartAction plays the actor's action animation and sends Activate to the
 * target at once. EndAction, which relies on StartAction having run, ends the animation and hides
 * this object so it cannot be used again.
 */
using UnityEngine;

[System.Serializable]
public class SingleActivator : MonoBehaviour
{
	public GameObject targetObject;
	public AnimationClip actionAnimation;
	[System.NonSerialized]
	public WeaponController weaponController;
	
	
	public virtual void StartAction (Transform owner)
	{
		weaponController = (WeaponController)owner.GetComponent ("WeaponController");
		weaponController.state.ExternalAction (actionAnimation, actionAnimation.length, 0.1f, this.gameObject, true);
		targetObject.SendMessage ("Activate");
	}

	public virtual void EndAction ()
	{
		weaponController.state.EndExternalAction (true);
		gameObject.SetActive (false);
	}
}
