/*
 * Copies this object's world rotation into a public field every frame.
 */
using UnityEngine;


[System.Serializable]
public class Qtest : MonoBehaviour {
	
	public Quaternion rot ;


   	public new void  Update (){ 
		rot = transform.rotation;
	}
}
