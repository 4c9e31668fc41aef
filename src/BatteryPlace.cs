/*
 * Socket that accepts a battery. StartAction adds a note, at most once. InteractAction parents the
 * battery here, powers the linked switch, removes the objective and starts a loop sound after the
 * power-on clip. Uninstall reverses this and re-enables the socket.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BatteryPlace : MonoBehaviour {
	[System.NonSerialized]
	public Collider thisCollider;
	[System.NonSerialized]
	public WeaponController weaponController;
	[System.NonSerialized]
	public InGameGUI inGameGui;
	[System.NonSerialized]
	public bool messageWasSent;
	public string messageCode;
	public Transform swithcToPower;
	[System.NonSerialized]
	public Transform objLigth;
	public AudioClip powerOnSound;
	public AudioClip powerOffSound;
	public AudioSource audioSrc;
	public virtual void Start ()
	{
		thisCollider =  GetComponent<Collider>();
		inGameGui =  GameObject.Find ( "_global").GetComponent<InGameGUI>();
		objLigth =  transform.Find ( "ObjectiveLight");
		audioSrc =  GetComponent<AudioSource>();
	}

	virtual public void Update ()
	{
	}

	virtual public void StartAction ( Transform owner)
	{
		weaponController = ( ( WeaponController)(owner.GetComponent ( "WeaponController")));
		// messageWasSent stops repeated StartAction calls from adding the same note again.
		if ( !messageWasSent)
		{
			NoteHelper.AddNote ( messageCode);
			messageWasSent =  true;
		}
	}

	virtual public void InteractAction ( Transform batt)
	{
		audioSrc.PlayOneShot ( powerOnSound);
		batt.parent =  transform;
		batt.localPosition =  Vector3.zero;
		batt.rotation =  Quaternion.identity;
		swithcToPower.SendMessage ( "TurnPowerOn");
		print ( "power is on");
		// Disabling the collider stops the filled socket from being used again until Uninstall
		// turns it back on.
		thisCollider.enabled =  false;
		inGameGui.RemoveObjectiveByCode ( messageCode);
		objLigth.gameObject.SetActive ( false);
		// Delaying by the power-on clip length stops the loop from overlapping it. Uninstall's
		// CancelInvoke drops this pending call if power is removed first.
		Invoke ( "StartLoopSound", powerOnSound.length);
	}

	virtual public void StartLoopSound ()
	{
		audioSrc.Play();
	}

	virtual public void Uninstall ()
	{
		CancelInvoke();
		audioSrc.Stop();
		audioSrc.PlayOneShot (powerOffSound);
		print ( "power is off");
		objLigth.gameObject.SetActive ( true);
		swithcToPower.SendMessage ( "TurnPowerOff");
		thisCollider.enabled =  true;
	}
}
