/*
 * Lets a character hide in a closet. StartAction toggles between entering and leaving according to
 * occupied, and is ignored while inAction marks an entry or exit still running. Entering plays the
 * door clip forward and the owner's enter clip, places the owner, hides blood and locks physics
 * when the clip ends. Leaving plays the door clip in reverse and the exit clip. EndAction calls
 * Unlock only once the closet is no longer occupied.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HideInCloset : MonoBehaviour {
	
	[System.NonSerialized]
	public WeaponController weaponController;
	
	public AnimationClip comeInAnimation;
	public AnimationClip comeOutAnimation;
	public Animation thisAni;
	public bool occupied;
	public Transform closetOwner;
	public bool inAction;
	public Collider mainCollider;
	
	public virtual void Start (){
		thisAni = GetComponentInChildren(typeof(Animation)) as Animation;
		mainCollider = transform.Find("Mesh").gameObject.GetComponent(typeof(Collider)) as Collider;
	}
	
	public virtual void StartAction ( Transform owner  ){
		closetOwner = owner;
		weaponController = closetOwner.GetComponent("WeaponController") as WeaponController;
		if (!inAction  )  {
			if (!occupied  )  {
				StartCoroutine(ComeInAction());
			}
			else if (occupied  )  {
				StartCoroutine(ComeOutAction());
			}
		}
	}
	
	public virtual void EndAction (){
		if (!occupied  )  {
			Unlock();
		}
	}
	
	public virtual IEnumerator ComeInAction (){
		// The owner loses the Player tag only if no nearby enemy can see them.
		if (!(EnemyToSeeYou())  )  {
			closetOwner.gameObject.tag = "Untagged";
		}
		// The closet's own collider stays off until Unlock turns it back on.
		mainCollider.enabled = false;
		thisAni["LetIn"].normalizedTime= 0 ;
		thisAni["LetIn"].speed = 1 ;
		thisAni.CrossFade("LetIn" , 0.1f );
		inAction = true ;
		occupied = true ;
		weaponController.state.ExternalAction(comeInAnimation, comeInAnimation.length , gameObject, true );
		weaponController.state.PlaceRelativeExternal(transform, true , false );
		weaponController.state.damage.showBlood = false ;
		weaponController.state.semiLockedState = true ;
		closetOwner.rotation = transform.rotation ;
		yield return new WaitForSeconds(comeInAnimation .length  );
		weaponController.state.StopExternalPositionChange();
		weaponController.state.lockPhysics = true ;
		inAction = false ;
	}
	
	public virtual IEnumerator ComeOutAction (){
		weaponController.state.lockPhysics = false ;
		thisAni["LetIn"].normalizedTime= 1 ;
		thisAni["LetIn"].speed = -1 ;
		thisAni.CrossFade("LetIn" , 0.1f );
		occupied = false ;
		// Pushes the owner's enter clip to its end before the exit clip starts.
		weaponController.state.aniCont.thisAnimation[comeInAnimation.name].normalizedTime= 1 ;
		weaponController.state.ExternalAction(comeOutAnimation, comeOutAnimation.length , gameObject, true );
		inAction = true ;
		yield return new WaitForSeconds(comeOutAnimation .length  );
		weaponController.state.semiLockedState = false ;
		inAction = false ;
	}
	
	public virtual void Unlock (){
		weaponController.state.EndExternalAction(true);
		closetOwner.gameObject.tag = "Player";
		weaponController.state.damage.showBlood = true ;
		mainCollider.enabled = true ;
	}
	
	public virtual bool EnemyToSeeYou (){
		// Gathers colliders within 20 units on layer 13 and returns true at the first one that
		// AIHelper.FoundEnemy reports.
		Collider[] chars = Physics.OverlapSphere(closetOwner.position , 20 , 1<<13);
		foreach ( Collider target in chars  )  {
			if (AIHelper.FoundEnemy(target.transform, 20, 60, 256, "Player")  )  {
				return true;
			}
		}
		return false;
	}
}
