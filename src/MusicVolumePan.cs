using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class MusicVolumePan : MonoBehaviour {
	
	public Slider thisSlider ;
	
	
	// Use this for initialization
	public new void  Start (){ 
		thisSlider = GetComponent(typeof(Slider)) as Slider;
		if ( !PlayerPrefs.HasKey("MusicVolume") )
		{
			// Saves the 0.3 default at once so the key exists on the next load.
			thisSlider.value = 0.3f;
			PlayerPrefs.SetFloat("MusicVolume",0.3f);
		}
		else
			thisSlider.value = PlayerPrefs.GetFloat("MusicVolume");
		
	}
	
	public new void  SetNewVolume ( float vol   ){ 
		// The music source of a loaded level plays at the new volume at once; the master volume is GlobalVolumePan's.
		if (MusicPlayer.aud)
			MusicPlayer.aud.volume = vol;
		PlayerPrefs.SetFloat("MusicVolume", vol);
	}
}
