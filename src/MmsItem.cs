/*
 * UI entry for an objective code; FindComponents takes its text from the first Text in its
 * children.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MmsItem : MonoBehaviour
{
	public string objectiveCode;
	public Text objectiveText;
	public Image mmsPic;

	public virtual void FindComponents ()
	{
		objectiveText = this.gameObject.GetComponentInChildren <Text> ();
	}
}
