using UnityEngine;

using System;

//A scant Timer for simple timing operations
//Warning: could lack some value accuracy
//Floats give you roughness in .5 dec

[Serializable]
public class Timer {
	public float lastTimerReset;
	public float time;
	public float seconds;
	
	/// <summary>
	/// Measured from the last Reset against Time.time, so it pauses with timeScale 0 and a
	/// never-reset timer counts from scene start.
	/// </summary>
	public virtual float Seconds () {
		//Return the value of seconds passed
		seconds = Time.time - lastTimerReset;
		return seconds;
	}
	
	//Reset it wherever, make it a trap!
	public virtual void Reset () {
		lastTimerReset = Time.time;
		// time is cleared but never advanced; only lastTimerReset matters for Seconds.
		time = 0;
	}
	
	public virtual void Start () {
	}
	
	public virtual void Update () {
	}
}
