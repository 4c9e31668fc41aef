/*
 * Turns this toggle on when the saved fpsmode value is 1; otherwise it leaves the toggle as the
 * scene set it.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FPSModeLoader : MonoBehaviour {
	
	public Toggle toggle ;
	
	// Use this for initialization
	public new void  Start (){ 
		toggle = GetComponent<Toggle>();
		
		if ( !PlayerPrefs.HasKey("fpsmode") )
			return;
			
		if (PlayerPrefs.GetInt("fpsmode") == 1)
			toggle.isOn = true;
		 
	}
}
