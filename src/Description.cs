/*
 * Renames its GameObject to realName when that is non-empty, and returns descriptionCode as its
 * text key.
 */
using UnityEngine;

[System.Serializable]
public class Description : MonoBehaviour
{
	public string 			realName;
	public string			descriptionCode;
	
	public void Start(){
		if(realName.Length > 0)
		{
			name = realName;
		}
	}
	
	public string GetText(){
		return descriptionCode;
	}
}
