/*
 * StartAction has the owner's state machine play actionAnimation for its length. EndAction adds
 * 200 bullets and ends the external action, and it needs StartAction to have set weaponController
 * first.
 */
using UnityEngine;

[System.Serializable]
public class HitTheWall : MonoBehaviour {
	[System.NonSerialized]
	public WeaponController weaponController;
	
	public AnimationClip actionAnimation;
	public InGameGUI inGameGui;
	public Sprite sprite;
	public string objCode;
	
	public virtual void Start (){
		inGameGui = GameObject.Find("_global").GetComponent<InGameGUI>();
	}
	
	public virtual void StartAction ( Transform owner  ){
		print("action started");
		weaponController = owner.GetComponent("WeaponController") as WeaponController;
		weaponController.state.ExternalAction(actionAnimation , actionAnimation.length , gameObject, true);
	}
	
	public virtual void EndAction (){
		print("action ended");
		weaponController.AddBullets(200);
		weaponController.state.EndExternalAction(true);
	}
}
