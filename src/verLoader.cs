using UnityEngine;


using UnityEngine.UI;

[System.Serializable]
public class VerLoader : MonoBehaviour
{
  
// Use this for initialization
public void Start () {
	// Other platforms keep the Text as it was authored, and iPhone blanks it.
	if (Application.platform == RuntimePlatform.Android) {
		GetComponent<Text>().text = "ver: "+Application.version;
	}else if (Application.platform == RuntimePlatform.IPhonePlayer) {
		GetComponent<Text>().text = "";
	}
}

// Update is called once per frame
public void Update () {

}
}
