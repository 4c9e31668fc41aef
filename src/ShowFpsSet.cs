/*
 * Mirrors the ShowFPS preference in the toggle. Awake turns the toggle on for any nonzero saved
 * value, and when none exists it turns the toggle off and saves 0. SetLimit stores 1 or 0.
 */
using UnityEngine;


using UnityEngine.UI;

[System.Serializable]
public class ShowFpsSet : MonoBehaviour
{
  
public Toggle thisToggle;

public void Awake() {
	thisToggle = GetComponent<Toggle>();
	
	//check
	
	if (PlayerPrefs.HasKey("ShowFPS")) {
		int checknumber = PlayerPrefs.GetInt("ShowFPS");
	
		if (checknumber == 0) {
			thisToggle.isOn = false;
		}else{
			thisToggle.isOn = true;
		}
	}else{
		thisToggle.isOn = false;
		PlayerPrefs.SetInt("ShowFPS",0);
	}
}

public void SetLimit(bool val) {
	if (val == true) {
		PlayerPrefs.SetInt("ShowFPS",1);
	}else{
		PlayerPrefs.SetInt("ShowFPS",0);
	}
}
}
