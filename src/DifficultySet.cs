/*
 * Keeps this dropdown's selected index in step with the Difficulty PlayerPrefs integer.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class DifficultySet : MonoBehaviour {
	
	public Dropdown ddwn ;
	
    // Awake is called after all objects are initialized
   	public new void  Awake (){ 
		ddwn = GetComponent<Dropdown>();
		// A missing key selects index 1, and a stored value is used directly as the index.
		if ( !PlayerPrefs.HasKey("Difficulty") )
			ddwn.value = 1;
		else
			ddwn.value = PlayerPrefs.GetInt("Difficulty");
        
    }
   
    public new void  SetNewDiff ( int val   ){ 
        PlayerPrefs.SetInt("Difficulty", val);
    }

}
