/*
 * Lets an actor reprogram the sentry on the parent object. StartAction plays the actor's action
 * animation, disables this object's collider, switches the sentry to bot targets through
 * AssignEnemies and hides the sibling ObjectiveLight. EndAction relies on the WeaponController
 * that StartAction stores.
 */
using UnityEngine;

[System.Serializable]
public class SentryReprogram : MonoBehaviour {
	public Collider thisCollider;
	public Sentry sentry;
	public AnimationClip actionAnimation;
	public GameObject objLight;
	
	
	public WeaponController weaponController;
	// Use this for initialization
	
	public virtual void Start () {
		thisCollider = GetComponent<Collider>();	
		sentry = transform.parent.GetComponent<Sentry>();
		objLight = transform.Find("../ObjectiveLight").gameObject;
	}
	
	public virtual void StartAction(Transform owner){
		weaponController = (WeaponController)owner.GetComponent("WeaponController");
		weaponController.state.ExternalAction(actionAnimation, actionAnimation.length, 0.1f, gameObject, true);
		thisCollider.enabled = false;
		sentry.reprogrammed = true;
		sentry.AssignEnemies();
		objLight.SetActive(false);
	}
		
	public virtual void EndAction(){
		weaponController.state.EndExternalAction(true);
	}
	
	public virtual void Main () {
	
	}
}
