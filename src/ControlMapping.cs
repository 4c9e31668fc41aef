/*
 * Bundles a keyboard key name, a joystick KeyCode and a GUITexture for one input.
 */
using UnityEngine;

[System.Serializable]
public class ControlMapping  {

	
	public string keyboardKey;
	public KeyCode joystickKey; 
 
 	public GUITexture buttonRect;
 	
 
}
