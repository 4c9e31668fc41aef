/*
 * Static helpers: SetActive switches each given transform's GameObject, and FindLevelControl
 * returns the LevelControl on the object named _global, logging an error and returning null when
 * that component is absent.
 */
using System;
using UnityEngine;

[Serializable]
public class CutsceneHelper
{
	public static void SetActive (Transform[] transformArray, bool activeState)
	{
		if(transformArray.Length > 0)
		{
			for(var i = 0; i < transformArray.Length; i++)
			{
				transformArray[i].gameObject.SetActive(activeState);
			}
		}
	}

	public static LevelControl FindLevelControl ()
	{
		LevelControl levelControl = null;
		levelControl = GameObject.Find("_global").GetComponent<LevelControl>();
		
		if(levelControl != null)
		{
			return levelControl;
		}
		else
		{
			Debug.LogError("Can't find level control!");
			return null;
		}
	}

	
}
