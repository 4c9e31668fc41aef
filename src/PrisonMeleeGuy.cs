/*
 * Handles a character object that throws sparks when hit and plays its death animation after
 * enough hits. When used, it plays a full-screen movie, swaps the laid model for the sitting one
 * and shows the weapon.
 */
using UnityEngine;

[System.Serializable]
public class PrisonMeleeGuy : MonoBehaviour {
	
	
	public GameObject sparks  ;
	public Animation deathAni ;
	public Collider damrecCollider ;
	public Collider actionCollider ;
	public int damageDone ;
	public string cutsceneName ;
	public GameObject mgLaid ;
	public GameObject mgSit ;
	public GameObject weapon ;
	
   	public new void  GetDamage ( DamageParams damage   ){ 
   		Instantiate(sparks,damage.hitPoint,Quaternion.identity);
   		
   		// The fourth hit and every hit after it call KillMG.
   		damageDone++;
   		if (damageDone > 3)
   		    KillMG();
   	}
   	
   	public new void  KillMG (){ 
   		damrecCollider.enabled = false;
   		actionCollider.enabled =false;
   		deathAni.CrossFade("Death",0.1f);
   		
   	}
   	
   	public new void  StartAction ( Transform owner  ){ 
   		// The movie file is named cutsceneName plus .mp4, and the action collider is turned off
   		// right after it starts.
   		Handheld.PlayFullScreenMovie(cutsceneName+".mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
   		actionCollider.enabled =false;
   		mgLaid.SetActive(false);
   		mgSit.SetActive(true);
   		weapon.SetActive(true);
   	}
   	
   	public new void  EndAction (){ 
   		
   	}
}
