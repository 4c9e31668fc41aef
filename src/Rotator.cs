/*
 * Spins this object about the world up axis by speed times the frame time, each frame.
 */
using UnityEngine;

[System.Serializable]
public class Rotator : MonoBehaviour {
	
	public Transform thisTransform ;
	public float speed = 0.3f ;
	
	
	public new void  Awake (){ 
		thisTransform = GetComponent(typeof(Transform)) as Transform;
	}
	
	
	public new void  Update (){ 
		thisTransform.RotateAround(Vector3.up,speed*Time.deltaTime);
	}
}
