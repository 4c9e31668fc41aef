/*
 * Awake loads the saved ResolutionSet value into the slider and first saves 1.0 when none exists;
 * SetNewRes only stores the value and applies no resolution.
 */
using UnityEngine;


using UnityEngine.UI;

[System.Serializable]
public class ResolutionSet : MonoBehaviour
{
  
public Slider thisSlider;

public void Awake() {
	thisSlider = GetComponent<Slider>();
	
	//check
	
	if (PlayerPrefs.HasKey("ResolutionSet")) {
		thisSlider.value = PlayerPrefs.GetFloat("ResolutionSet");
	}else{
		thisSlider.value = 1.0f;
		PlayerPrefs.SetFloat("ResolutionSet",1.0f);
	}
}

public void SetNewRes(float val) {
	PlayerPrefs.SetFloat("ResolutionSet",val);
}
}
