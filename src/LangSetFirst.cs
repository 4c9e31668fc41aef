/*
 * Writes the Language key and reloads the current level as soon as SetNewLang is called, with no
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LangSetFirst  : MonoBehaviour {
	
  	public Dropdown ddwn  ;
  	
    // Awake is called after all objects are initialized
   	public new void  Awake (){ 
		ddwn = GetComponent(typeof(Dropdown)) as Dropdown;
    }
   
    public new void  SetNewLang ( int lng   ){ 
        PlayerPrefs.SetString("Language", "English"); 
        Application.LoadLevel(Application.loadedLevel);
    }
}
