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
   		AnimationClip temp = gatesAnimation["BigDoorOpen"].clip;
   		
   		// Runs the open clip backwards at speed -1 from its end to close the gates.
   		gatesAnimation.AddClip(temp,"BigDoorSlowClose");
   		gatesAnimation["BigDoorSlowClose"].speed = -1;
   		gatesAnimation["BigDoorSlowClose"].time = temp.length;
		gatesAnimation.CrossFade("BigDoorSlowClose");
	}
}
