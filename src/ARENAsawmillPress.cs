/*
 * Runs the sawmill press. StartPress hides the qi object, disables both triggers, plays the press
 * animation and restarts the timer. Update turns them all back on once more than 40 seconds have
 * passed.
 */
using UnityEngine;

[System.Serializable]
public class ARENAsawmillPress : MonoBehaviour {
	public bool pressIsActive =  true; 
	public GameObject qi ; 
	public Timer pressTimer ; 
	public Collider trigger01 ; 
	public Collider trigger02 ; 
	public Animation pressAni ; 

	public virtual void Awake () 
	{
		pressTimer =  new Timer();
	} 

	public virtual void StartPress () 
	{
		SetTriggers(false);
		pressIsActive =  false;
		ActivatePress();
		pressTimer.Reset();
	} 

	public virtual void ActivatePress () 
	{
		pressAni.Play();
	} 

	public virtual void SetTriggers ( bool val) 
	{
		qi.SetActive(val);
		trigger01.enabled =  val;
		trigger02.enabled =  val;
	} 

	public virtual void Update () 
	{
		if ( !pressIsActive && pressTimer.Seconds() > 40)
			SetTriggers(true);
	}
}
