/*
 * Moves the camera to destinationObj once. If messageCode is not empty, it then adds that note
 * after moveTime*2+holdTime seconds, which is 13 with the defaults.
 */
using UnityEngine;


[System.Serializable]
public class CameraMoveTrigger : MonoBehaviour
{
  
public Transform destinationObj;

public float moveTime = 5;
public float holdTime = 3;

public string messageCode;

//-------------MAIN

public void OnTriggerEnter (Collider col) {
	PlayerStateMachine.MoveCameraTo(destinationObj,moveTime,holdTime);
	gameObject.GetComponent<Collider>().enabled = false;
	if (messageCode.Length > 0) {
		Invoke("Note",moveTime*2+holdTime);
	}
}

public void Note () {
	NoteHelper.AddNote(messageCode);
}
}
