/*
 * Runs a floor spot that can be broken either by repeated kicks or by placing a battery. Start
 * looks up the child transforms, the InGameGUI on _global, the animation and the audio source.
 * StartAction plays the action clip through the owner's WeaponController state, counts the hits
 * and posts a note once, and EndAction ends that external action. InteractAction seats the battery
 * at BatteryHold, removes the floor, light and objective, and schedules ActivateBattery to turn
 * the battery's collider back on two seconds later.
 */
using UnityEngine;

[System.Serializable]
public class DropBatteryZone : MonoBehaviour {
	[System.NonSerialized]
	public Animation thisAnimation ;
	[System.NonSerialized]
	public WeaponController weaponController ;
	public AnimationClip actionAnimation ;
	[System.NonSerialized]
	public Transform batteryHold ;
	[System.NonSerialized]
	public Transform floor ;
	[System.NonSerialized]
	public Transform objLigth ;
	[System.NonSerialized]
	public Collider batteryCollider ;
	[System.NonSerialized]
	public AudioSource  audioSrc ;
	[System.NonSerialized]
	public int  legHitCount ;
	[System.NonSerialized]
	public InGameGUI inGameGui ;
	[System.NonSerialized]
	public  bool messageWasSent ;
	public string messageCode ;
	public AudioClip  woodKick ;
	public AudioClip  planksBreak ;
	public Transform particles  ;
	
	
	// Use this for initialization
	public new void  Start (){ 
		thisAnimation = GetComponent(typeof(Animation)) as Animation;
		batteryHold = transform.Find("BatteryHold");
		floor= transform.Find("Floor");
		objLigth = transform.Find("ObjectiveLight");
		inGameGui= GameObject.Find("_global").GetComponent(typeof(InGameGUI)) as InGameGUI;
		audioSrc = GetComponent(typeof(AudioSource)) as AudioSource;
		particles = transform.Find("HitExplosion");
		
	}
	
	// Update is called once per frame
	public new void  Update (){ 
		
	}
	
	
	public new void  StartAction ( Transform owner  ){ 
		weaponController = owner.GetComponent("WeaponController") as WeaponController;
		weaponController.state.ExternalAction(actionAnimation,actionAnimation.length,0.1f,gameObject,true);
		legHitCount++;
		
		// Past 10 hits the floor breaks halfway through the action clip, e.g. 0.6 s into a 1.2 s
		// clip.
		if (legHitCount > 10 )
		    Invoke("BreakFloorByLeg", actionAnimation.length*0.5f);
		
		    
		audioSrc.PlayOneShot(woodKick);
		
		// The note is posted only on the first call.
		if ( !messageWasSent )
		{
			NoteHelper.AddNote(messageCode);
			messageWasSent = true;
		}
	}
	
	public new void  InteractAction ( Transform battery  ){ 
		audioSrc.PlayOneShot(planksBreak);
		particles.GetComponent<ParticleSystem>().Play();
		inGameGui.RemoveObjectiveByCode(messageCode);
		battery.SetParent(batteryHold);
		// Kept so that ActivateBattery can re-enable it, which means ActivateBattery depends on
		// InteractAction having run first.
		batteryCollider= battery.gameObject.GetComponent<Collider>();
		battery.localPosition = Vector3.zero;
		battery.localRotation = Quaternion.identity;
		floor.gameObject.SetActive(false);
		objLigth.gameObject.SetActive(false);
		thisAnimation.Play();
		gameObject.GetComponent<Collider>().enabled = false;
		// Two seconds after placement, the battery's collider and its own ObjectiveLight child
		// come back on.
		Invoke("ActivateBattery", 2);
	}
	
	public new void  BreakFloorByLeg (){ 
		particles.GetComponent<ParticleSystem>().Play();
		audioSrc.PlayOneShot(planksBreak);
		floor.gameObject.SetActive(false);
		objLigth.gameObject.SetActive(false);
		thisAnimation.Play();
		gameObject.GetComponent<Collider>().enabled = false;
	}
	
	
	public new void  ActivateBattery (){ 
		batteryCollider.enabled = true;
		batteryCollider.transform.Find("ObjectiveLight").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Uses the weaponController that StartAction stored.
	/// </summary>
	public new void  EndAction (){ 
		weaponController.state.EndExternalAction(true);
	}
}
