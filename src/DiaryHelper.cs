/*
 * Opens a note panel. It loads the diary text resource for a code, replaces the previous note
 * element with a new one holding that text, sets the background sprite and hides the main GUI
 * until CloseDiary shows it again.
 */
using UnityEngine;

[System.Serializable]
public class DiaryHelper : MonoBehaviour
{
	public static void OpenStandardDiary(string code, int picCode)
	{
		string desiredLanguage = "English";
		// The resource name is the code followed by the language, so code X loads Diary/XEnglish.
		TextAsset diaryTxt = (TextAsset)Resources.Load("Diary/" + code + desiredLanguage , typeof(TextAsset));
		if (diaryTxt == null) 
		{
			desiredLanguage = "English"; //если не нашел - читает английский
			diaryTxt = (TextAsset)Resources.Load("Diary/" + code + desiredLanguage , typeof(TextAsset));
		}
		CleanOldDiary();
		GameObject diaryElementPrefab = (GameObject)Resources.Load("Prefabs/Gui/Diary/StandartNote" , typeof(GameObject));
		GameObject instDiaryElement = Instantiate(diaryElementPrefab);
		
		StandardNoteElement diaryElementScript = instDiaryElement.GetComponent<StandardNoteElement>();
		instDiaryElement.transform.SetParent(LevelControl.gameGui.diaryContent);
		diaryElementScript.messageCode = diaryTxt.text;
		diaryElementScript.Init();
		SetDiaryPic(picCode);
		LevelControl.gameGui.diaryPanel.gameObject.SetActive(true);
		LevelControl.guiHolder.gameObject.SetActive(false);
	}
	
	public static void SetDiaryPic(int val)
	{
		// Any value other than normal or tsanta leaves the sprite null.
		Sprite background = null;

		if(val == (int)diaryPicType.normal)
		{
			background = (Sprite)Resources.Load ("Textures/Gui/PauseMenu/NoteBackground" , typeof(Sprite));
		}
		else if(val == (int)diaryPicType.tsanta)
		{
			background = (Sprite)Resources.Load ("Textures/Gui/PauseMenu/NoteBackgroundTsantsa" , typeof(Sprite));	
		}
		
		LevelControl.gameGui.diaryPic.sprite = background;
	}
	
	public static void CleanOldDiary()
	{
		if(LevelControl.gameGui.diaryContent.childCount > 0)
		{
			// Only the first child is removed, and Destroy takes effect at the end of the frame,
			// so the old note still exists while the new one is added.
			Destroy(LevelControl.gameGui.diaryContent.GetChild(0).gameObject);
		}
	}
	
	public static void CloseDiary()
	{
		LevelControl.guiHolder.gameObject.SetActive(true);
		LevelControl.gameGui.diaryPanel.gameObject.SetActive(false);
	}
}
