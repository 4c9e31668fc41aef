/*
 * Sets this slider from the saved GlobalVolume and applies new values to the master audio volume.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GlobalVolumePan : MonoBehaviour {
	
	public Slider thisSlider ;
	
	
	// Use this for initialization
	public new void  Start (){ 
		thisSlider = GetComponent(typeof(Slider)) as Slider;
		// Start only moves the slider and leaves AudioListener.volume untouched; SetNewVolume sets
		// both the volume and the saved value.
		if ( !PlayerPrefs.HasKey("GlobalVolume") )
			thisSlider.value = 1;
		else
			thisSlider.value = PlayerPrefs.GetFloat("GlobalVolume");
		
	}
	
	public new void  SetNewVolume ( float vol   ){ 
		AudioListener.volume = vol;
		PlayerPrefs.SetFloat("GlobalVolume", vol);
	}
}
