/*
 * Swings a child door leaf open when something enters the trigger and closes it again
 * automatically. A per-frame delegate works as a state machine: it moves from Wait to AutoOpen on
 * entry, to CheckIfNooneInDoors after the half-second swing, to Autoclose two seconds later, and
 * back to Wait through CloseDoor. closeTimer is reset at each step, so every phase is timed from
 * zero. A locked door instead posts an objective note once, and UnlockDoor clears the lock and
 * that objective.
 */
using UnityEngine;

[System.Serializable]
public class GenericDoor : MonoBehaviour
{
	[System.NonSerialized]
	public float limitAngle = 110f;
	public InGameGUI inGameGui;
	[HideInInspector]
	public Transform doorTransform;
	[System.NonSerialized]
	public Transform currentOwner;
	[HideInInspector]
	public float openDirection = 1f;
	[HideInInspector]
	public Timer closeTimer;
	[HideInInspector]
	public bool opened;
	/// <summary>
	/// The local Y euler angle captured when closing starts, used as the start of the closing
	/// interpolation.
	/// </summary>
	[HideInInspector]
	public float lastRotation;
	[System.NonSerialized]
	public System.Action doorAction;
	public AudioSource audioSrc;
	public AudioClip openSound;
	public AudioClip closeSound;
	public AudioClip midClosing;
	public AudioClip lockedSound;
	public LockedDoorParams lockParameters;
	public bool botsOnly = false;

	public GenericDoor ()
	{
		// Starts idle; Update calls whatever this delegate holds each frame.
		doorAction = new System.Action (Wait);
	}

	// Use this for initialization
	public virtual void Start ()
	{
		audioSrc = gameObject.GetComponent<AudioSource> ();
		inGameGui = GameObject.Find ("_global").GetComponent<InGameGUI> ();
		// The first child is the leaf that rotates, while the root keeps its orientation.
		doorTransform = this.transform.GetChild (0).gameObject.GetComponent<Transform> ();
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		doorAction();	
	}
	
	public virtual void Wait ()
	{
	
	}

	/// <summary>
	/// Whoever walks into the doorway opens the door away from them; a locked door tells the player
	/// instead, and a door for bots only does not open for the player.
	/// </summary>
	public virtual void OnTriggerEnter (Collider col)
	{
		bool isPlayer = col.gameObject.layer == 8;
		if (lockParameters.locked) {
			if (isPlayer) LockedDoorAction ();
		} else if (!opened && !(botsOnly && isPlayer)) {
			currentOwner = col.transform;
			SetOpenDirection ();
			OpenDoor ();
		}
	}

	public virtual void OpenDoor ()
	{
		audioSrc.PlayOneShot (openSound);
		opened = true;
		// The timer restarts so the swing interpolation begins at zero.
		closeTimer.Reset ();
		doorAction = new System.Action (AutoOpen);
	}

	public virtual void CloseDoor ()
	{
		audioSrc.PlayOneShot (closeSound);
		opened = false;
		Quaternion q = doorTransform.localRotation;
		Vector3 euler = q.eulerAngles;
		// Only yaw is reset; the other axes keep their current values.
		euler.y = 0;
		q.eulerAngles = euler;
		doorTransform.localRotation = q;
		currentOwner = null;
		doorAction = new System.Action (Wait);
	}

	public virtual void SetOpenDirection ()
	{
		Vector3 direction = ((currentOwner.position) - this.transform.position);
		Debug.DrawRay (this.transform.position, direction, Color.green, 10f);  
		// The angle is measured to the root's right axis, so 90 degrees or less counts as the
		// right side: 30 gives +1 and 150 gives -1.
		float angle = Vector3.Angle (this.transform.right, direction);
		
		if (angle <= 90) {
			openDirection = 1f;
		} else {
			openDirection = -1f;
		}
	}
	

	public virtual void CheckIfNooneInDoors ()
	{
		// Two seconds after the swing finishes, closing starts; the timer is the only condition
		// checked.
		if (closeTimer.Seconds () > 2) {
			audioSrc.PlayOneShot (midClosing);
			closeTimer.Reset ();
			// Euler angles come back in 0..360, so an opening of -90 reads as 270 here.
			lastRotation = doorTransform.localRotation.eulerAngles.y;
			doorAction = new System.Action (Autoclose);
		}
	}

	public virtual void Autoclose ()
	{
		// A positive door at 90 is lerped down to 0, and a negative one read as 270 is lerped up
		// to 360, so neither passes through 180. Seconds times 2 reaches 1 at 0.5 s; for example,
		// at 0.25 s a door at 90 is at 45.
		if (openDirection > 0) {
			float rotAngle = Mathf.Lerp (lastRotation, 0, (closeTimer.Seconds () * 2));
			Quaternion q = doorTransform.localRotation;
			Vector3 euler = q.eulerAngles;
			euler.y = rotAngle;
			q.eulerAngles = euler;
			doorTransform.localRotation = q;
		} else {
			float rotAngle = Mathf.Lerp (lastRotation, 360, (closeTimer.Seconds () * 2));
			Quaternion q = doorTransform.localRotation;
			Vector3 euler = q.eulerAngles;
			euler.y = rotAngle;
			q.eulerAngles = euler;
			doorTransform.localRotation = q;
		}
		
		
		// After 0.5 s the lerp is complete, and CloseDoor snaps yaw to exactly 0 and returns to
		// idle.
		if (closeTimer.Seconds () > 0.5f) {
			CloseDoor ();
		}
	}
	
	public virtual void AutoOpen ()
	{
		if (openDirection < 0) {
			// A negative direction swings to -90 and a positive one to +90, both over 0.5 s
			// because t = seconds * 2 clamps at 1.
			float rotAngle = Mathf.Lerp (0, -90, (closeTimer.Seconds () * 2));
			Quaternion q = doorTransform.localRotation;
			Vector3 euler = q.eulerAngles;
			euler.y = rotAngle;
			q.eulerAngles = euler;
			doorTransform.localRotation = q;
		} else {
			float rotAngle = Mathf.Lerp (0, 90, (closeTimer.Seconds () * 2));
			Quaternion q = doorTransform.localRotation;
			Vector3 euler = q.eulerAngles;
			euler.y = rotAngle;
			q.eulerAngles = euler;
			doorTransform.localRotation = q;
		}
		
		
		if (closeTimer.Seconds () > 0.5f) {
			closeTimer.Reset ();
			doorAction = new System.Action (CheckIfNooneInDoors);
		}
	}
	
	public virtual void LockedDoorAction ()
	{
		// The sound and note happen only once, because objectiveWasSent then stays true; it is not
		// serialized, so it starts false.
		if (lockParameters.sendObjective && !lockParameters.objectiveWasSent) {
			audioSrc.PlayOneShot (lockedSound);

			if (lockParameters.objImage == null) {
				NoteHelper.AddNote (lockParameters.objCode);
			} else {
				NoteHelper.AddNote (lockParameters.objCode, lockParameters.objImage);
			}
			    
			lockParameters.objectiveWasSent = true;
		}
	}
	
	/// <summary>
	/// Clears the lock so the next trigger entry opens the door, and removes the objective posted
	/// under objCode.
	/// </summary>
	public virtual void  UnlockDoor ()
	{
		lockParameters.locked = false;
		inGameGui.RemoveObjectiveByCode (lockParameters.objCode);
	}
	
}

/// <summary>
/// Lock state and the objective note shown when the player reaches a locked door.
/// </summary>
[System.Serializable]
public class LockedDoorParams
{
	public bool locked;
	public bool sendObjective = false;
	[System.NonSerialized]
	public bool objectiveWasSent = false;
	public bool removeUnlockMessage = true;
	public Sprite objImage;
	public string objCode;
}
