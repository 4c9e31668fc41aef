/*
 * OverNode sets the physics fixed time step to the seconds elapsed since the game started.
 */
using System;
using UnityEngine;

[Serializable]
public class UpGui
{
	public static void OverNode ()
	{
		Time.fixedDeltaTime = Time.time;
	}
}
