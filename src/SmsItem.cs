/*
 * Note entry in the UI; FindComponents takes the first child Text, and SetNoteIcon shows noteIcon
 * in pic, which must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SmsItem : MonoBehaviour
{
	public string objectiveCode;
	public Text objectiveText;
	public Sprite noteIcon;
	public Image pic;

	public virtual void FindComponents ()
	{
		objectiveText = this.gameObject.GetComponentInChildren <Text> ();
	}
	
	public virtual void SetNoteIcon ()
	{
		pic.sprite = noteIcon;
	}

	public virtual void SetText ()
	{
	}
}
