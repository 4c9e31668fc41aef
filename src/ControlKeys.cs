/*
 * Groups the ControlMapping entries for the heal, menu and reset-view inputs.
 */
using UnityEngine;

[System.Serializable]
public class ControlKeys  {

	
	public ControlMapping healKey;
	public ControlMapping menuKey;
	public ControlMapping resetView;
	
}
