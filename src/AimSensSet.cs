/*
 * Loads and saves the AimSens PlayerPrefs value through this object's slider.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AimSensSet : MonoBehaviour  {
	
	
	public Slider thisSlider ;
	
	
	// Use this for initialization
	public new void  Start (){ 
		thisSlider = GetComponent(typeof(Slider)) as Slider;
		// With no saved value the slider shows 1, and nothing is written until SetNewValue runs.
		if ( !PlayerPrefs.HasKey("AimSens") )
			thisSlider.value = 1;
		else
			thisSlider.value = PlayerPrefs.GetFloat("AimSens");
		
	}
	
	public new void  SetNewValue ( float val   ){ 
		PlayerPrefs.SetFloat("AimSens",val) ;
	}
}
