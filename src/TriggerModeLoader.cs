using UnityEngine;


using UnityEngine.UI;

[System.Serializable]
public class TriggerModeLoader : MonoBehaviour
{
  
public Toggle toggle;

// Use this for initialization
public void Start () {
	toggle = GetComponent<Toggle>();
	
	// Without a saved key, or with any value other than 0, the toggle keeps its editor state.
	if (PlayerPrefs.HasKey("triggermode") == false) {
			
		}else{
			if (PlayerPrefs.GetInt("triggermode") == 0){
				toggle.isOn = false;
			}
		}
}

// Update is called once per frame
public void Update () {

}
}
