/*
 * UI row for an objective code; FindComponents takes the first child Text and the Image under a
 * child named icon.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ObjectiveItem : MonoBehaviour
{
	public string objectiveCode;
	public Text objectiveText;
	public Image objectiveIcon;
	
	public virtual void FindComponents ()
	{
		objectiveText = this.gameObject.GetComponentInChildren <Text> ();
		objectiveIcon = transform.Find ("icon").gameObject.GetComponentInChildren <Image> ();
	}
	
	
	public virtual void SetText ()
	{
	
	}
}
