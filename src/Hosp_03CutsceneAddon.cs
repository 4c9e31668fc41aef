using UnityEngine;

[System.Serializable]
public class Hosp_03CutsceneAddon : MonoBehaviour {
	
	
	public GameObject pistol ;
	public Animation gatesAnimation; 
	
	
	public new void  ShowPistol (){ 
		pistol.SetActive(true);
	}
	
	/// <summary>
	/// Plays the same clip both ways; closing reuses it under a second name.
	/// </summary>
	public new void  OpenDoors (){ 
		gatesAnimation.CrossFade("BigDoorOpen");
	}
	
   	public new void  CloseDoors (){ 
   		AnimationClip openClip = gatesAnimation["BigDoorOpen"].clip;
   		
   		// Runs the open clip backwards at speed -1 from its end to close the gates.
   		gatesAnimation.AddClip(openClip,"BigDoorSlowClose");
   		gatesAnimation["BigDoorSlowClose"].speed = -1;
   		gatesAnimation["BigDoorSlowClose"].time = openClip.length;
		gatesAnimation.CrossFade("BigDoorSlowClose");
	}
}
