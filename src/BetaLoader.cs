/*
 * Loads a scene by build index, clearing the DryStart preference for a fresh load or setting it
 * for a restart.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BetaLoader : MonoBehaviour
{

	public virtual void LoadLevel (int i)
	{
		PlayerPrefs.DeleteKey ("DryStart");
		Application.LoadLevel (i);
	}
	
	public virtual void RestartLevel (int i)
	{
		DryStart ();

		Application.LoadLevel (i);
	}
	
	public virtual void DryStart ()
	{
		PlayerPrefs.SetInt ("DryStart", 1);
	}

}
