/*
 * Ties this toggle to the LimFPS PlayerPrefs value: on means 40 and off means 60.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class LimFPSSet : MonoBehaviour {
	
	public Toggle thisToggle ;
	
	
   	public new void  Awake (){ 
		thisToggle = GetComponent<Toggle>(); 
		// On a first run this writes 40 and checks the toggle; any saved value other than 40 shows
		// the toggle unchecked.
		if ( !PlayerPrefs.HasKey("LimFPS") )
		{
			thisToggle.isOn = true;
			PlayerPrefs.SetInt("LimFPS",40);
		}
		else
		{
			int fps = PlayerPrefs.GetInt("LimFPS");
			if ( fps == 40)
				thisToggle.isOn = true;
			else
			    thisToggle.isOn = false;
			        
		}
    }
   
    public new void  SetLimit ( bool val   ){
    	if ( val ) 
        	PlayerPrefs.SetInt("LimFPS", 40);
        else
        	PlayerPrefs.SetInt("LimFPS", 60);
    }
}
