/*
 * Drives a boss enemy as a state machine. Update syncs the walk animation and step sounds with the
 * NavMeshAgent's speed, calls the currentAction delegate and refreshes the boss health bar. The
 * Start* methods and Idle play a clip, reset lastActionTimer and switch the delegate, and most
 * *Process methods wait for that clip's length before moving on. A heard sound triggers panic,
 * then direct or random grenade fire chosen by health; stabs and HitPlayer lead into their own
 * reaction sequences, and Kill ends with a cutscene.
 */
using UnityEngine;

[System.Serializable]
public partial class Zil : MonoBehaviour 
{
	[System.NonSerialized]
	public Animation				ani;
	[System.NonSerialized]
	public  Vector3					horizontalVelocity;
	[System.NonSerialized]
	public 	NavMeshAgent			navAgent;
	[System.NonSerialized]
	public 	Transform				thisTransform;
	public float					walkSpeed = 1;
	public delegate void 			currActive();
	public currActive				currentAction;
	public	currActive				nextAction;
	[System.NonSerialized]
	public Timer					lastActionTimer;
	[System.NonSerialized]
	public float					actionTime = 5;
	[System.NonSerialized]
	public Transform				targetObject;
	[System.NonSerialized]
	public NavMeshPath				path;
	[System.NonSerialized]
	public Vector3 					destinationPosition;
	[System.NonSerialized]
	public Quaternion 				lookRot;
	[System.NonSerialized]
	public float					defaultHealth = 100;
	[System.NonSerialized]
	public float					health = 100;
	[System.NonSerialized]
	public GameObject				bloodSplash;
	public GameObject				bulletPrefab;
	public GameObject				grenadeDrop;
	public Transform				fireSpot;
	public Sprite					bossImage;
	public string					bossNameCode;
	public  GameObject				cutscene;
	public AISoundManager  			soundMngr;
    public AnimationCurve			stepSoundSync;
	public  AudioClip				reactionSound;
	public  AudioClip				backstabSound;

	/// <summary>
	/// Assigned in the constructor so Update has a delegate to call even before Start runs Idle.
	/// </summary>
	public Zil() {
		currentAction = IdlingProcess;
		nextAction = IdlingProcess;
	}
	
	public void Awake() {
		ani = GetComponent<Animation>();
		navAgent = GetComponent<NavMeshAgent>();
		lastActionTimer = new Timer();
		thisTransform = GetComponent<Transform>();
		path = new NavMeshPath();
		// Loaded by Resources path; GenerateBlood instantiates it.
		bloodSplash = (GameObject)Resources.Load("Prefabs/Particles/BloodOrigin");
		soundMngr = GetComponent<AISoundManager>();
		SetupAni();
	}

	public void Wait() {}

	public void Start() {
		// Overwrites the code with its translated name.
		bossNameCode = LevelControl.gameGui.GetMenuTranslatedString(bossNameCode);
		LevelControl.gameGui.SetBossHealthBar(bossImage, bossNameCode);
		// Requires a GameObject named Player; it becomes the target for turning and melee checks.
		targetObject = GameObject.Find("Player").transform;
		Idle();
	}
	
	public void Update () {
		horizontalVelocity = navAgent.velocity;
		FreeAni();
		currentAction();
		// Example: health 40 of 100 shows 0.4.
		LevelControl.gameGui.UpdateBossHealth(health / defaultHealth);
	}

	/// <summary>
	/// In legacy Animation higher layers take priority, so the stab reaction on layer 4 overrides
	/// the shooting and break-out clips on layer 3, and those override panic and walking.
	/// </summary>
	public void SetupAni() {
		ani["ZilStay"].layer = 0;
		ani["ZilWalk"].layer = 1;
		ani["ZilStartPanic"].layer = 2;
		ani["ZilShootRandom"].layer = 3;
		ani["ZilShootDirectly"].layer = 3;
		ani["ZilBreakOut"].layer = 3;
		ani["ZilStabReaction"].layer = 4;
		ani.Play("ZilStay");
	}

	public void FreeAni() {
		if(horizontalVelocity.magnitude > 0.1f)
		{
			// Example: at 2 units/s with walkSpeed 1 the walk clip plays at double speed, and
			// volumeChange is 2 / 6 ≈ 0.33.
			ani["ZilWalk"].speed = horizontalVelocity.magnitude / walkSpeed;
			ani.Blend("ZilWalk", 1, 0.2f);
            if (soundMngr) {
                soundMngr.autoplaySteps = true;
                soundMngr.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude);
                soundMngr.volumeChange = horizontalVelocity.magnitude / 6;
            }
		}else{
            if (soundMngr) {
                soundMngr.autoplaySteps = false;
            }
			ani.Blend("ZilWalk", 0, 0.2f);
		}
	}
	
	public void Idle() {
		navAgent.enabled = true;
		// Clears any old destination, then resumes the agent that StartPanic stopped.
		navAgent.ResetPath();
		navAgent.Resume();
		lastActionTimer.Reset();
		currentAction = IdlingProcess;
		navAgent.speed = walkSpeed;
		SetRandomActionTime(4, 6);
	}
	
	public void IdlingProcess() {
		// WalkAround leaves currentAction as IdlingProcess, so the boss picks a new random
		// destination every 4 to 6 seconds.
		if(lastActionTimer.Seconds() > actionTime){ WalkAround(); }
	}
	
	public void WalkAround() {
		lastActionTimer.Reset();
		navAgent.enabled = true;
		navAgent.SetDestination(GetRandomPosition());
		SetRandomActionTime(4, 6);
	}
	
	public void WalkAroundProcess() {
		if(lastActionTimer.Seconds() > actionTime){ Idle(); }
	}
	
	public Vector3 GetRandomPosition () {
		// Random point within 5 units, snapped to the nearest NavMesh position within 5 units on
		// area mask 1.
		Vector3 randomDirection = Random.insideUnitSphere * 5;
		randomDirection += transform.position;
		NavMeshHit hit = new NavMeshHit();
		NavMesh.SamplePosition (randomDirection, out hit, 5, 1);
		return hit.position;
	}

	public void HearSound(SoundParemeters _params) {
		// Ignores sounds it made itself; BotCanHear decides the rest.
		if(_params.source != thisTransform && BotCanHear()) StartPanic();
	}
	
	public void StartPanic() {
		soundMngr.audioSrc.PlayOneShot(reactionSound);
		ani.CrossFade("ZilStartPanic", 0.2f);
		lastActionTimer.Reset();
		currentAction = PanicProcess;
		// Stopping the agent keeps the boss in place while it turns and fires; Idle resumes it.
		navAgent.Stop();
	}

	public void PanicProcess() {
		RotateToTarget();
		if(lastActionTimer.Seconds() > ani["ZilStartPanic"].length)
		{
			// Example: health 60 fires directly; health 50 or less fires randomly.
			if(health > 50){ StartDirectFaiah(); }else{ StartRandomFaiah(); }
		}
	}

	public void StartDirectFaiah() {
		ani.CrossFade("ZilShootDirectly", 0.2f);
		lastActionTimer.Reset();
		currentAction = DirectFaiahProcess;
	}

	public void DirectFaiahProcess() {
		// Aiming during direct fire starts only once health drops below 75; above that the boss
		// shoots in the direction it already faces.
		if(health < 75) RotateToTarget();
		if(lastActionTimer.Seconds() > ani["ZilShootDirectly"].length){ Idle(); }
	}

	public void StartRandomFaiah() {
		ani.CrossFade("ZilShootRandom", 0.2f);
		lastActionTimer.Reset();
		currentAction = RandomShotProcess;
	}

	public void RandomShotProcess() {
		RotateToTarget();
		if(lastActionTimer.Seconds() > ani["ZilShootRandom"].length){ Idle(); }
	}

	public void MakeSingleShot() {
		GameObject newBullet = Instantiate(bulletPrefab, fireSpot.position, fireSpot.rotation);
		ZilGrenade newGrenade = newBullet.GetComponent<ZilGrenade>();
		newGrenade.MakeActive();
		// Each grenade is thrown along the fire spot's forward axis, at speed 10 here and 15 in
		// SecondShot.
		newGrenade.Throw(fireSpot.forward * 10);
	}

	public void SecondShot() {
		GameObject newBullet = Instantiate(bulletPrefab, fireSpot.position, fireSpot.rotation);
		ZilGrenade newGrenade = newBullet.GetComponent<ZilGrenade>();
		newGrenade.MakeActive();
		newGrenade.Throw(fireSpot.forward * 15);
	}

	public void RotateToTarget() {
		if(targetObject){
			lookRot.SetLookRotation(targetObject.position - thisTransform.position);
			// Moves a fraction of 5 × deltaTime of the way each frame, about 8% at 60 fps; only
			// the yaw is copied, so pitch and roll stay unchanged.
			lookRot = Quaternion.Slerp(thisTransform.rotation, lookRot, Time.deltaTime * 5);
			float yAngle = lookRot.eulerAngles.y;
			Quaternion currentRot = thisTransform.rotation;
			Vector3 euler = currentRot.eulerAngles;
			euler.y = yAngle;
			currentRot.eulerAngles = euler;
			thisTransform.rotation = currentRot;
		}
	}

	public void GenerateBlood() {
		GameObject splash = Instantiate(bloodSplash, transform.position + new Vector3(0, 1.2f, 0), Quaternion.identity);
		Destroy(splash, 1);
	}
	
	public void FrontStab(Transform shooter) {
		// Front stabs use the same handling as back stabs.
		BackStab(shooter);
	}

	public void GetStabbed() {
		GameObject newDrop = Instantiate(grenadeDrop, thisTransform.position, Quaternion.identity);
		// The dropped item is removed after 10 seconds.
		Destroy(newDrop, 10);
		ani.CrossFade("ZilStabReaction", 0.2f);
		lastActionTimer.Reset();
		currentAction = GetStabbedProcess;
	}
	
	public void GetStabbedProcess() {
		if(lastActionTimer.Seconds() > ani["ZilStabReaction"].length)
		{
			StartRandomFaiah();
		}
	}

	public void HitPlayer() {
		ani.CrossFade("ZilBreakOut", 0.2f);
		lastActionTimer.Reset();
		currentAction = BreakingOutProcess;
	}

	public void HurtTarget() {
		// Melee only lands within 2 units; the hit point is 1.5 units above the target's origin.
		if(Vector3.Distance(transform.position, targetObject.position) < 2)
		{
			soundMngr.MeleeHit();
			DamageParams _params = new DamageParams(transform, targetObject.position + new Vector3(0, 1.5f, 0), 50, 50);
			targetObject.SendMessage("GetDamage", _params);
		}
	}

	public void BreakingOutProcess() {
		RotateToTarget();
		if(lastActionTimer.Seconds() > ani["ZilBreakOut"].length)
		{
			StartDirectFaiah();
		}
	}

	public void Kill() {
		LevelControl.gameGui.HideBossHealthBar();
		// StartPanic plays the reaction and stops the agent; the cutscene is called 2 seconds
		// later.
		StartPanic();
		Invoke("CallCutscene", 2);
	}

	public void CallCutscene() {
		soundMngr.audioSrc.Stop();
		cutscene.SendMessage("StartCutsceneActions");
	}

	public void SetRandomActionTime(float from, float to) {
		// Float Random.Range includes both ends, so (4, 6) gives 4 to 6 seconds.
		actionTime = Random.Range(from, to);
	}
}
