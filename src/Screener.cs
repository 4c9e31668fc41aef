/*
 * Saves a PNG screenshot, with a timestamped name, when the hotkey is pressed, into a Screenshots
 * folder path built from the data path.
 */
using UnityEngine;

[System.Serializable]
public class Screener : MonoBehaviour {
	
	public string hotkey = "b";
	string path;
	
	public resol resolution = resol.original;
	
	
	// Use this for initialization
	public new void  Start (){ 
		path = Application.dataPath;
		// Cuts the last six characters off Application.dataPath before appending Screenshots/.
		path = path.Substring(0,path.Length-6)+"Screenshots/";
	}
 
	// Update is called once per frame
	public new void  Update ()
	{
		if (Input.GetKeyDown (hotkey))
		{
			string filename = "screenshot_" + System.DateTime.Now.ToString ("yyyy_MM_dd_hh_mm_ss")  + ".png";
			print("file saved at "+path+filename);
			// The enum's integer value plus one is used as the superSize factor.
			Application.CaptureScreenshot (path + filename,((int)resolution+1));
		}  
	}
}
