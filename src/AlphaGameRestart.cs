/*
 * Entering removes player and camera control, hides the GUI holder, fades the screen over five
 * seconds, waits five seconds, then restarts the level.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class AlphaGameRestart : MonoBehaviour
{
  

public InGameGUI inGameGui;
public GameObject guiHolder;
public PlayerStateMachine playerStateMachine;

public IEnumerator OnTriggerEnter (Collider col) {
	playerStateMachine.DisablePlayerAndCameraControl();
	
	guiHolder.SetActive(false);
	
	inGameGui.ScreenFadeIn(5);
	
	yield return new WaitForSeconds(5);
	
	inGameGui.RestartLevel();
}
}
