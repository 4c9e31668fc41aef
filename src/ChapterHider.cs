/*
 * Hides its own object on Awake unless the chapter is marked always open or a Level{index}IsOpened
 * preference key already exists.
 */
using UnityEngine;

[System.Serializable]
public class ChapterHider : MonoBehaviour
{
	public bool chapterAlwaysOpen = false;
	public int chapterLevelIndex = 0;

	// Use this for initialization
	public virtual void Awake ()
	{
		if (chapterAlwaysOpen) {
		} else if (!PlayerPrefs.HasKey ("Level" + chapterLevelIndex + "IsOpened")) {
			gameObject.SetActive (false);
		}

	}
}
