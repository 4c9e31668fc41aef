/*
 * Diary note text element. Init caches its Text, its RectTransform and the parent content rect,
 * shows messageCode, and hooks the diary panel's BackButton to DiaryHelper.CloseDiary. From then
 * on, Update sizes the parent to the text's height every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[Serializable]
public class StandardNoteElement : MonoBehaviour
{
	public string messageCode;
	
	[NonSerialized] public RectTransform contentRect;
	[NonSerialized] public Text selfText;
	[NonSerialized] public RectTransform selfTextRect;
	[NonSerialized] public Button backButton;
	
	/// <summary>
	/// Init must run before the first Update, since the rects used here are set there.
	/// </summary>
	public void Update () 
	{
		//resize height of contentRect
		contentRect.sizeDelta = new Vector2(0, selfTextRect.rect.height);
		
		// Resets position and scale each frame and keeps a 40-unit left inset.
		selfTextRect.anchoredPosition = new Vector2 (0,0);
		selfTextRect.offsetMin = new Vector2 (40, selfTextRect.offsetMin.y);
		selfTextRect.localScale = new Vector3 (1,1,1);
	}

	public void Init()
	{
		var codeRes = LevelControl.gameGui.GetTranslatedStringByLevel (messageCode);
		
		contentRect = this.transform.parent.GetComponent<RectTransform>();				
		selfText = this.gameObject.GetComponent<Text>();
		selfText.text = messageCode;
		
		selfTextRect = this.gameObject.GetComponent<RectTransform>();
		
		backButton = LevelControl.gameGui.diaryPanel.Find("BackButton").GetComponent<Button>();		
		// Each Init call adds another listener to the shared BackButton.
		backButton.onClick.AddListener(() => { CloseDiary(); });
	}
	
	public void CloseDiary()
	{
		DiaryHelper.CloseDiary ();
	}
	
	public void Main(){}
}
