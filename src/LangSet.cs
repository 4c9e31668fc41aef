/*
 * Shows the saved Language string as a dropdown index and reloads the level through SetNewLang.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LangSet  : MonoBehaviour {
	
  	public Dropdown ddwn ;
  	public Timer setTimer ;
  	
    // Awake is called after all objects are initialized
   	public new void  Awake (){ 
		ddwn = GetComponent(typeof(Dropdown)) as Dropdown;
		setTimer = new Timer();
		setTimer.Reset();
		// With no key the index is 0; a stored string matching none of the branches leaves the
		// dropdown at its scene value.
		if ( !PlayerPrefs.HasKey("Language") )
			ddwn.value = 0; //default
		else
		{
			string lang = PlayerPrefs.GetString("Language");
			if ( lang == "English")
				ddwn.value = 0;
			else if (lang == "Russian")
				ddwn.value = 1;
			else if (lang == "Brazilian")
				ddwn.value = 2;
			else if (lang == "English")
				ddwn.value = 3;
		}
        
    }
   
    public new void  SetNewLang ( int lng   ){ 
    	// Calls made within one second of Awake resetting setTimer do nothing; later calls write
    	// the Language key and reload the current level by index.
    	if (setTimer.Seconds() > 1)
    	{
	        PlayerPrefs.SetString("Language", "English"); 
	        Application.LoadLevel(Application.loadedLevel);
	    }
    }
}
