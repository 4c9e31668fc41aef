/*
 * Drives a switch that needs two Activate calls before it has power. Each Activate call counts
 * activateToEnable down, and the call that reaches zero swaps in onMesh, posts messageCode3 and
 * clears both objectives. StartAction plays the use clip; while the switch is unpowered it posts a
 * note and shows objects once, and once powered it opens the sector door and hides the light.
 * EndAction ends the action that StartAction began.
 */
using UnityEngine;

[System.Serializable]
public class StreetsSector4OpenGates : MonoBehaviour {
	public Mesh offMesh ;
	public Mesh onMesh ;
	[System.NonSerialized]
	public MeshFilter meshFilter ;
	public string messageCode ;
	public string messageCode2 ;
	public string messageCode3 ;
	[System.NonSerialized]
	public  bool messageWasSent ;
	[System.NonSerialized]
	public InGameGUI inGameGui ;
	[System.NonSerialized]
	public WeaponController weaponController ;
	public AnimationClip actionAnimation	;
	[System.NonSerialized]
	public Transform objLigth ;
	public SectorDoor sectorDoor ;
	[System.NonSerialized]
	public int activateToEnable = 2;
	public GameObject[] objectsToActivate ;
	public  bool isActive = false ;
	
	
	// Use this for initialization
	public new void  Start (){ 
		meshFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		inGameGui= GameObject.Find("_global").GetComponent(typeof(InGameGUI)) as InGameGUI;
		objLigth = transform.Find("ObjectiveLight");
		
	}
	
	public new void  TurnPowerOn (){ 
		meshFilter.sharedMesh = onMesh;
		isActive = true;
	}
	
   	public new void  TurnPowerOff (){ 
		meshFilter.sharedMesh = offMesh;
		isActive = false;
	}
   	
   	public new void  StartAction ( Transform owner  ){ 
   		weaponController = owner.GetComponent("WeaponController") as WeaponController;
   		weaponController.state.ExternalAction(actionAnimation,actionAnimation.length,0.1f,gameObject,true);
   		
   		// On the first unpowered use this needs at least two entries in objectsToActivate; later
   		// unpowered uses only play the animation.
   		if (!isActive && !messageWasSent)
   		{
   			NoteHelper.AddNote(messageCode);
			messageWasSent = true;
			
			objectsToActivate[0].SetActive(true);
			objectsToActivate[1].SetActive(true);
			
   		}
   		else if (isActive)
   		{
   			sectorDoor.OpenSectorDoor();
   			objLigth.gameObject.SetActive(false);
   		}
   		
   	}
   	
   	public new void  EndAction (){ 
		weaponController.state.EndExternalAction(true);		
	}
	
   	
   	public new void  Activate (){ 
   		// Counts down from 2: the first call posts messageCode2 and the second reaches zero and
   		// powers on. Any count other than zero, including values below it, posts messageCode2
   		// again.
   		activateToEnable--;
   		
   		if (activateToEnable == 0)
   		{
   			TurnPowerOn();
   			NoteHelper.AddNote(messageCode3);
   			
   			inGameGui.RemoveObjectiveByCode(messageCode2);
   			inGameGui.RemoveObjectiveByCode(messageCode);
   		}
   		else
   			NoteHelper.AddNote(messageCode2);
   	}
}
