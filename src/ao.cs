/*
 * Plays the assigned AudioSource when PlaySound is called.
 */
using UnityEngine;

[System.Serializable]
public class ao : MonoBehaviour {
	
	public AudioSource ssrc ;
	
	public new void  PlaySound (){ 
		ssrc.Play();
	}
}
