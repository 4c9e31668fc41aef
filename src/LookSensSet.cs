/*
 * Loads and saves the LookSens PlayerPrefs value through this slider, showing 2 when nothing is
 * saved.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LookSensSet : MonoBehaviour  {
	
	
	public Slider thisSlider ;
	
	
	// Use this for initialization
	public new void  Start (){ 
		thisSlider = GetComponent(typeof(Slider)) as Slider;
		if ( !PlayerPrefs.HasKey("LookSens") )
			thisSlider.value = 2;
		else
			thisSlider.value = PlayerPrefs.GetFloat("LookSens");
		
	}
	
	public new void  SetNewValue ( float val   ){ 
		PlayerPrefs.SetFloat("LookSens",val) ;
	}
}
