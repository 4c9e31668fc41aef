using UnityEngine;

[System.Serializable]
public class SectorDoor : MonoBehaviour
{
	[System.NonSerialized]
	public Animation thisAnimation;
	public Camera doorCamera;
	[System.NonSerialized]
	public Camera playerCamera;
	[System.NonSerialized]
	public bool showingCamera;
	[System.NonSerialized]
	public Timer cameraTimer;
	public AudioSource audioSrc;
	public AudioClip doorSound;
	public PlayerStateMachine playerStateMachine;
	public int cameraTime = 0;
	public bool autoOpen = false;

	// Use this for initialization
	public virtual void Start ()
	{
		audioSrc = GetComponent<AudioSource> ();
		thisAnimation = GetComponent<Animation> ();
		cameraTimer = new Timer ();

		if (autoOpen) {
			OpenSectorDoor ();

		}
		// A cameraTime of 0 means not configured, so the door view lasts as long as the opening
		// animation, truncated to whole seconds.
		if (cameraTime == 0) { //0 - not configured
			cameraTime = (int)thisAnimation ["BigDoorOpen"].length;
		}
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		if (showingCamera) {
			CheckCamera ();
		}
	}

	/// <summary>
	/// Starts the open animation at once with no blend; the door camera is shown only when one is
	/// assigned.
	/// </summary>
	public virtual void OpenSectorDoor ()
	{
		thisAnimation.CrossFade ("BigDoorOpen", 0);
		
		if (doorCamera) {
			ShowDoorCamera ();
		}
	}

	public virtual void CloseDoorFast ()
	{
		thisAnimation.CrossFade ("BigDoorClose", 0);
	}

	/// <summary>
	/// Falls back to finding the player by name when none was assigned; this fails if the player
	/// has not spawned yet. The player camera is found by name either way.
	/// </summary>
	public virtual void ShowDoorCamera ()
	{
		if (playerStateMachine) {
			playerCamera = GameObject.Find ("PlayerCamera").GetComponent<Camera> ();
			playerStateMachine.DisablePlayerAndCameraControl ();
		} else {
			FindPlayerAndCamera ();
			playerStateMachine.DisablePlayerAndCameraControl ();
			Debug.LogWarning ("Finding player in runtime. Better spawn player before this code starts");
		}
		
		cameraTimer.Reset ();
		playerCamera.enabled = false;
		doorCamera.enabled = true;
		showingCamera = true;	
	}

	/// <summary>
	/// Hands the view back to the player once cameraTime seconds have passed since ShowDoorCamera.
	/// </summary>
	public virtual void CheckCamera ()
	{
		if (cameraTimer.Seconds () > cameraTime) { 
			doorCamera.enabled = false;
			playerCamera.enabled = true;
			playerStateMachine.EnablePlayerAndCameraControl ();
			showingCamera = false;
		}
	}

	public virtual void FindPlayerAndCamera ()
	{
		playerCamera = GameObject.Find ("PlayerCamera").GetComponent<Camera> ();
		playerStateMachine = GameObject.Find ("Player").GetComponent<PlayerStateMachine> ();
	}
}
