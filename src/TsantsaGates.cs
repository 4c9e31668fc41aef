/*
 * Holds the gate animation at its start until something enters the trigger. The entry then moves
 * the camera, disables the trigger and plays the animation.
 */
using UnityEngine;

[System.Serializable]
public class TsantsaGates : MonoBehaviour {
	
	public Animation ani ;
	public Collider thisCollider ;
	
	
	[Header("Camera Move")]
	public Transform destinationObj ;	
	public float  moveTime = 1.0f;
	public float  holdTime = 2.0f;
	
	
	public new void  Awake (){ 
		ani.Play();
		ani.Stop();
	}
	
	public new void  OnTriggerEnter ( Collider col   ){ 
		PlayerStateMachine.MoveCameraTo(destinationObj,moveTime,holdTime);
		thisCollider.enabled = false;
		ani.Play();
	}
}
