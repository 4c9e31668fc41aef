/*
 * Keeps the Quality preference and the toggle in step. Awake applies the saved level, or saves and
 * applies level 1 when none is stored, and turns the toggle on only for level 1. SetQuality maps
 * true to level 1 and false to level 0.
 */
using UnityEngine;


using UnityEngine.UI;

[System.Serializable]
public class QualitySet : MonoBehaviour
{
  
public Toggle thisToggle;


public void Awake() {
	thisToggle = GetComponent<Toggle>();
	
	//check
	
	if (PlayerPrefs.HasKey("Quality")) {
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality"),true);
		
		if (PlayerPrefs.GetInt("Quality") == 1) {
			thisToggle.isOn = true;
		}else{
			thisToggle.isOn = false;
		}
	}else{
		QualitySettings.SetQualityLevel(1,true);
		PlayerPrefs.SetInt("Quality",1);
		
		thisToggle.isOn = true;
	}
}

public void SetQuality(bool val) {
	if (val == true) {
		QualitySettings.SetQualityLevel(1,true);
		PlayerPrefs.SetInt("Quality",1);
	}else{
		QualitySettings.SetQualityLevel(0,true);
		PlayerPrefs.SetInt("Quality",0);
	}
}
}
