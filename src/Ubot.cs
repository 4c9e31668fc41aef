/*
 * Drives one AI soldier as a state machine in which Update calls whatever per-frame method
 * currentAction holds. Entry methods such as Idle, StartPatrol, StartPursuit, RunOnSound and
 * ReloadWeapon set up the NavMeshAgent and animations, then assign the matching per-frame method.
 * Moves that must first turn toward the path or brake from a run go through TurningToPath or
 * StoppingFromRun, which switch to nextAction when they finish. Outside events (HearSound, GetHit,
 * RunFromGrenade, the stab coroutines, KillMain) overwrite the running state. States share
 * targetObject, destinationPosition and the single lastMoveTimer. Awake must run first because it
 * creates the timers and finds the components every state uses.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
[AddComponentMenu("AI/Universal Bot")]
[RequireComponent(typeof(MainDamageReciever))]
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(UbotAnimation))]
public class Ubot : ProtoEnemy {
	/// <summary>
	/// Cached in Awake before OnFirstStart runs, because OnFirstStart's child lookups go through
	/// it.
	/// </summary>
	public Transform						thisTransform;


	/// <summary>
	/// Only copied to mainDamageRec in OnFirstStart; this class does not read it otherwise.
	/// </summary>
	public bool								wasBornInEditor;


	/// <summary>
	/// If left empty, OnFirstStart finds a child by a fixed rig path; when one is found, its mesh
	/// is replaced by a random entry of mask.
	/// </summary>
	public Transform						randomPart;
	[HideInInspector]
	public MeshFilter						randomPartMeshFilter;
	/// <summary>
	/// If unassigned, OnFirstStart takes the first child of a fixed hand-bone path, so that path
	/// must exist; the result is handed to weaponScript and mainDamageRec.
	/// </summary>
	public Transform						weapon;
	/// <summary>
	/// Must hold at least one mesh whenever randomPart resolves; the integer Random.Range excludes
	/// mask.Length, so an empty array leaves no valid index.
	/// </summary>
	public Mesh[]							mask;
	/// <summary>
	/// When true, HearSound returns at once and the bot ignores every sound.
	/// </summary>
	public bool								mute;
	
	[HideInInspector]
	public UbotWeapon						weaponScript;
	[HideInInspector]
	public Transform						blobShadow;
	[HideInInspector]
	public UbotAnimation					aniManager;
	[HideInInspector]
	public MainDamageReciever				mainDamageRec;
	[HideInInspector]
	public NavMeshAgent						navAgent;
	[HideInInspector]
	public InGameGUI						inGameGui;

	//Not visible components, but usable
	[System.NonSerialized]
	public AISoundManager					soundManager;
	[System.NonSerialized]
	public Collider							thisCollider;

	
	/// <summary>
	/// What the current state works against: a patrol point, a sound source, a shooter or a seen
	/// enemy. Confusion, RotateToTarget's caller chain and FindSafePlace read it, so it must be set
	/// before those run.
	/// </summary>
	public Transform						targetObject;
	/// <summary>
	/// When true, OnFirstStart skips Idle and currentAction stays at the constructor's Wait until
	/// an event such as HearSound or GetHit assigns a state.
	/// </summary>
	public bool								waitAtStart;
	public bool								patrolAutoSearch;
	/// <summary>
	/// SetPatrolPoints replaces it with the child of LevelControl.currentPatrolPoints nearest to
	/// the bot; AIHelper gets it for the next patrol point and safe places; KillMain clears it.
	/// </summary>
	public GameObject						patrolPoints;

	//Not visible
	[System.NonSerialized]
	public bool								inMotion;
	[System.NonSerialized]
	public bool								checkingIfStuck;
	/// <summary>
	/// CheckIfStuck starts this on its first call; once it reads over 5 s, each further call sends
	/// the bot to hide.
	/// </summary>
	[System.NonSerialized]
	public Timer							lastStuckTime;
	

	//Other
	[HideInInspector]
	public Timer							lastMoveTimer;
	/// <summary>
	/// Reset by each successful FoundEnemy; LostEnemy reports a loss after 3 s.
	/// </summary>
	[HideInInspector]
	public Timer							lastTimeEnemyWasSeen;
	/// <summary>
	/// Seconds Idling waits before patrolling; the integer Random.Range(3, 10) gives a whole number
	/// from 3 to 9.
	/// </summary>
	[HideInInspector]
	public float							randomTime;
	/// <summary>
	/// Passed unchanged to AIHelper.FoundEnemy.
	/// </summary>
	[HideInInspector]
	public int								enemies						= 8448;
	[HideInInspector]
	public int								level						= 512;
	/// <summary>
	/// Radius around destinationPosition inside which Pursuiting and InAiming attack instead of
	/// chasing.
	/// </summary>
	[HideInInspector]
	public float							attackDistance				= 10.0f;
	[System.NonSerialized]
	public int								viewDistance				= 20;
	[HideInInspector]
	public Vector3							lastActionPosition;
	/// <summary>
	/// The point most states move toward and the one ArrivedAtPosition measures against; each
	/// sighting in FoundEnemy overwrites it with the enemy's position.
	/// </summary>
	[HideInInspector]
	public Vector3							destinationPosition;
	[HideInInspector]
	public ObjectPools						globalPool;

	/// <summary>
	/// Copied to aniManager at start. Several checks treat agent velocity above walkSpeed + 0.5 as
	/// running: with walkSpeed 1, anything over 1.5 plays the stopping sequence before the next
	/// state.
	/// </summary>
	public float							walkSpeed = 1.0f;
	public float							runSpeed = 3.0f;

	/// <summary>
	/// Update calls this delegate once per frame; states change only by assigning it.
	/// </summary>
	[System.NonSerialized]
	public PerformAction					currentAction;
	/// <summary>
	/// The state TurningToPath and StoppingFromRun switch to once they finish; callers set it right
	/// after starting one of those.
	/// </summary>
	[System.NonSerialized]
	public PerformAction					nextAction;
	[HideInInspector]
	public bool								completelyCalm				= true;
	[HideInInspector]
	public Timer							lastDisturbTime;

	/// <summary>
	/// While set, Update runs LerpingPosRot each frame and BotCanHear returns false.
	/// </summary>
	[System.NonSerialized]
	public bool								stabInProcess;
	/// <summary>
	/// Start and end pose of the stab alignment; LerpPosRot or LerpPosRotInv fills them and
	/// LerpingPosRot blends between them over 0.5 s.
	/// </summary>
	[System.NonSerialized]
	public Vector3							stabPosition;
	[System.NonSerialized]
	public Quaternion						stabRotation;
	[System.NonSerialized]
	public Timer							stabRotationTimer;
	[System.NonSerialized]
	public Vector3							startStabPosition;
	[System.NonSerialized]
	public Quaternion						startStabRotation;

	public string							currentActionName;
	/// <summary>
	/// Filled by SetTurningData and CalculateProbablisticVector. TurningToPath hands it to the
	/// agent after the turn, so the bot walks the route it turned toward.
	/// </summary>
	public NavMeshPath						path;
	public NavMeshPath						testPath;

	[System.NonSerialized]
	public Quaternion						lastRotation;
	/// <summary>
	/// OnFirstStart replaces this with the animation's turn time; it is treated as the duration of
	/// a 180-degree turn.
	/// </summary>
	[System.NonSerialized]
	public float							completeTurnTime			= 2.0f;
	/// <summary>
	/// Holds seconds, not a speed: yAngle / 180 * completeTurnTime, so 90 degrees with a 2 s
	/// complete turn gives 1 s.
	/// </summary>
	[System.NonSerialized]
	public float							turnToPathSpeed				= 2.0f;
	/// <summary>
	/// Reused across frames by TurnedToPath; RotateToTarget declares its own local of the same
	/// name.
	/// </summary>
	[System.NonSerialized]
	public Quaternion						lookRot;
	/// <summary>
	/// The first path corner after the bot's own position; the bot faces it before it starts
	/// moving.
	/// </summary>
	[System.NonSerialized]
	public Vector3							nextPoint;

	/// <summary>
	/// Its name string goes to AIHelper.FoundEnemy, and OnFirstStart tags the bot as the other
	/// side: Swat foes make it "Gangster", any other value "Swat".
	/// </summary>
	public EnemyClasses						foes						= EnemyClasses.Swat;
	/// <summary>
	/// At Reckless or above, an empty magazine is reloaded on the spot instead of after running for
	/// a safe place.
	/// </summary>
	public Reactions						reaction					= Reactions.Normal;
	/// <summary>
	/// Selects which stab directions kill; a stab from a side not covered leaves the bot alive and
	/// turning toward the attacker.
	/// </summary>
	public StabReactions					stabReaction				= StabReactions.BothSides;
	[HideInInspector]
	public Transform						head;
	[HideInInspector]
	public Quaternion						lastHeadRotation;


	/// <summary>
	/// Set by makeEnemyWait. It stops Idling from starting a patrol and is cleared when a pursuit
	/// with ammo begins.
	/// </summary>
	public bool								enemyIsWaitingAtPlace;
	/// <summary>
	/// Once set, Idling chases the object named "Player", StartPursuit retargets
	/// LevelControl.player, and losing sight no longer ends the chase.
	/// </summary>
	public bool								enemyMustRun;

	/// <summary>
	/// Both delegates start at the no-op Wait so Update always has something to call; OnFirstStart
	/// replaces it through Idle unless waitAtStart is set.
	/// </summary>
	public Ubot() {
		currentAction = new PerformAction(Wait);
		nextAction = new PerformAction(Wait);
	}

	public override void makeEnemyWait(){
		enemyIsWaitingAtPlace = true;
	}
	public override void makeEnemyRun(){
		enemyMustRun = true;
	}

	// Runs the state the bot is in; each state replaces currentAction itself.
	public override void Update () {
		currentAction();
		// The stab alignment runs each frame until LerpingPosRot clears the flag.
		if (stabInProcess)
			LerpingPosRot();
	}
	
	// general initialization
	public override void Awake () {
		// Appending the instance ID makes each bot's name distinct in the warnings and prints that
		// prefix it.
		gameObject.name += " " + gameObject.GetInstanceID();

		stabRotationTimer = new Timer ();

		thisCollider = GetComponent<Collider>();

		SetPatrolPoints();


		// Both lookups need a scene object named "_global" carrying these components.
		globalPool = GameObject.Find("_global").GetComponent<ObjectPools>();
		inGameGui = GameObject.Find("_global").GetComponent<InGameGUI>();
		thisTransform = GetComponent<Transform>();

		OnFirstStart();
	}
	
	// Called at the start of the game
	public override void OnFirstStart(){
        // Rig paths are fixed; when the mask bone is missing, randomPart stays null and the mask
        // swap is skipped.
        if (randomPart == null)
            randomPart = thisTransform.Find("metarig/hips/spine/chest/neck/head/Mask");
        if (randomPart) {
        	randomPartMeshFilter = randomPart.gameObject.GetComponent<MeshFilter>();
        	randomPartMeshFilter.mesh = mask[Random.Range(0,mask.Length)];
        }
        if(weapon == null)
        	weapon = thisTransform.Find("metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/Bone/Weapon").GetChild(0);
        // KillMain and MainRevive switch this shadow off and on, so the path must resolve.
        blobShadow = thisTransform.Find("metarig/BlobShadowProjector");

        head = thisTransform.Find("metarig/hips/spine/chest/neck/head");

		// Created here rather than in field initializers, so state methods that read them are
		// usable only after OnFirstStart.
		lastDisturbTime = new Timer();
		lastMoveTimer = new Timer();
		lastTimeEnemyWasSeen = new Timer();
		lastStuckTime = new Timer();
		
		//Assigning aniManager and weaponScript
		aniManager = GetComponent<UbotAnimation>();		
		// Not a required component; Pursuiting falls back to a melee attack when it is null.
		weaponScript = GetComponent<UbotWeapon>();
		mainDamageRec = GetComponent<MainDamageReciever>();
		navAgent = GetComponent<NavMeshAgent>();
		soundManager = GetComponent<AISoundManager>();

		path = new NavMeshPath();
		testPath = new NavMeshPath();

		if (foes == EnemyClasses.Swat) {
			gameObject.tag = "Gangster";
		} else {
			gameObject.tag = "Swat";
		}

        
        // Runs before the speeds are copied and before GetTurnTime is read from the animation
        // manager.
        aniManager.ManualSetup();
        aniManager.walkSpeed = walkSpeed;
        aniManager.runSpeed = runSpeed;

		weaponScript.weapon = weapon;
		mainDamageRec.weapon = weapon;
		mainDamageRec.wasBornInEditor = wasBornInEditor;

		completeTurnTime = aniManager.GetTurnTime();

		if(!waitAtStart){
			Idle();
		}
	}

	/// <summary>
	/// No-op state that parks the bot while a stab coroutine or death holds control.
	/// </summary>
	public override void Wait() {
	}
	/// <summary>
	/// Re-enables the agent and clears its path so the bot stands still, back at walking speed, and
	/// draws a fresh wait time.
	/// </summary>
	public override void Idle() {
		
		if(navAgent.enabled == false)
			navAgent.enabled = true;
		
		navAgent.ResetPath();
		
		completelyCalm = true;
		
		navAgent.speed = walkSpeed;

		randomTime = Random.Range(3, 10);

		lastMoveTimer.Reset();

		currentAction = Idling;
	}
	public override void Idling() {
			
		if (enemyMustRun) {
			// Looked up by name on each call while enemyMustRun is set, so a scene object named
			// "Player" must exist.
			targetObject = GameObject.Find("Player").transform;
			destinationPosition = targetObject.position;
			StartPursuit();
			return;
		}
		if(FoundEnemy()){
			StartPursuit();
		} else if (lastMoveTimer.Seconds() > randomTime && !enemyIsWaitingAtPlace) {
			StartPatrol();
		}
	}

	/// <summary>
	/// The agent gets no path here: SetTurningData computes one, and movement starts only when
	/// TurningToPath hands it over after the turn.
	/// </summary>
	public override void StartPatrol(){
		if(navAgent.enabled == false)
			navAgent.enabled = true;

		SetPatrolPoints();
		targetObject = AIHelper.GetNextPatrolPoint(patrolPoints, thisTransform);

		destinationPosition = targetObject.position;

		SetTurningData();

		currentAction = TurningToPath;
		nextAction = Patroling;
	}

	/// <summary>
	/// On arriving within 1.5 units, the bot goes idle if no disturbance has happened for over 10
	/// s, braking first when it runs. Otherwise it stays in this state and reloads a partly empty
	/// magazine. For example, disturbed 4 s ago with a full magazine, it waits about 6 s more, then
	/// idles.
	/// </summary>
	public override void Patroling() {
		if(FoundEnemy()){
			StartPursuit();
		} else if (ArrivedAtPosition(1.5f)) {
			if (lastDisturbTime.Seconds() > 10){
				if(navAgent.velocity.magnitude > walkSpeed + 0.5f){
					StopFromRun();
					nextAction = Idle;
				}
				else
					Idle();
			} else {
				if(weaponScript.bulletsLeft < weaponScript.magazineSize) {
					ReloadWeapon();
				}		
			}
			
		}
	}

	public override void HearSound (SoundParemeters sound) {
		if(mainDamageRec.dead || mute)
			return;
		// Its own sounds and sounds from the object it already targets are ignored; any other
		// source becomes the new target and destination.
		if(sound.source != thisTransform && BotCanHear() && sound.source != targetObject) {
			targetObject = sound.source;
			destinationPosition = sound.source.position;
			lastDisturbTime.Reset();
			
			// Calm bots only get confused; alert bots run to the source, braking first if they are
			// running.
			if(completelyCalm == true){
				StartCoroutine(GetConfused());
			} else {
				if(navAgent.velocity.magnitude > walkSpeed + 0.5f){
					StopFromRun();
					nextAction = RunOnSound;
				}
				else
					RunOnSound();
			}
				
		}
	}
	
	// A bot in the middle of a stab, or without its agent, does not react to sounds.
	public virtual bool BotCanHear() {
		return !stabInProcess && navAgent.enabled;
	}

	/// <summary>
	/// Assigns Confusion at once; the reaction sound follows half a second later even if Confusion
	/// has moved on by then.
	/// </summary>
	public override IEnumerator GetConfused () {
		completelyCalm = false;

		if(navAgent.enabled)
            navAgent.Stop();
        aniManager.AnimateSoundReaction();
		lastMoveTimer.Reset();
        currentAction = Confusion;
		
		yield return new WaitForSeconds (0.5f);
		
		soundManager.ReactToSound();
	}
	
	public override void Confusion() {
		if(FoundEnemy()) {
			StartPursuit();
		} else if (lastMoveTimer.Seconds() > aniManager.thisAnimation["HearSound"].length){
			if(!Physics.Linecast(thisTransform.position + new Vector3(0,1,0), targetObject.position + new Vector3(0,1,0), 512)) {
				TurnToTarget(targetObject);
			} else {
				RunOnSound();
			}
		}
	}
	
	public override void RunOnSound() {
		navAgent.speed = runSpeed;

		SetTurningData();

		currentAction = TurningToPath;
		nextAction = RunningToSoundSource;
	}
	
	public override void RunningToSoundSource() {
		if(FoundEnemy()) {
			StartPursuit();
		} else if (ArrivedAtPosition(1.5f)) {
			// Resetting the disturb timer makes the Patroling arrival that follows reload or hold
			// position for 10 s instead of idling.
			lastDisturbTime.Reset();
			if(navAgent.velocity.magnitude > walkSpeed + 0.5f){
				StopFromRun();
				nextAction = StartPatrol;
			}
			else
				StartPatrol();
		}
	}

	/// <summary>
	/// With an empty magazine the bot reloads instead; Reloading then runs it to
	/// lastActionPosition.
	/// </summary>
	public override void StartPursuit () {
		if (enemyMustRun) {
			targetObject = LevelControl.player.transform;
			destinationPosition = targetObject.position;
		}

		if(weaponScript.bulletsLeft == 0) {
			Disaim();
			ReloadWeapon();
		} else {
			enemyIsWaitingAtPlace = false;

			if(navAgent.enabled == false)
				navAgent.enabled = true;
			// Disaim also restores run speed and resumes the agent stopped by aiming or reloading.
			Disaim();

			currentAction = Pursuiting;

			navAgent.speed = runSpeed;

			Navigate(destinationPosition);
		}
	}

	// Chases the enemy in sight and attacks once it is within attackDistance: with the gun when the
	// bot carries one, in melee otherwise. An enemy unseen for long is searched for where it probably went.
	public override void Pursuiting() {
		if (FoundEnemy()) {
			// destinationPosition was just set to the enemy's position by FoundEnemy, so this
			// checks the distance to the enemy.
			if (AIHelper.ArrivedAtPosition(thisTransform.position, destinationPosition, attackDistance)) {
				if (weaponScript)
					AimWeapon();
				else
					MakeSimpleAttack();
			} else {
				if (navAgent.enabled)
					navAgent.Resume();
				Navigate(destinationPosition);
			}
		} else if (LostEnemy() && !enemyMustRun) {
			CalculateProbablisticVector();
		} else {
			Navigate(destinationPosition);
		}
	}

	/// <summary>
	/// Checks the path to AIHelper's predicted position with area mask 1, while SetTurningData uses
	/// -1, every area; a partial or invalid path sends the bot back to patrol.
	/// </summary>
	public override void CalculateProbablisticVector() {
		Disaim();
		destinationPosition = AIHelper.GetProbablisticPositionOf(targetObject);

		NavMesh.CalculatePath(thisTransform.position, destinationPosition, 1, path);

		if (path.status == NavMeshPathStatus.PathPartial || path.status == NavMeshPathStatus.PathInvalid) {
			print(name + "'s path is partial or invalid");
			StartPatrol();
		} else {
			Navigate(destinationPosition);
			currentAction = RunOnProbablisticVector;
		}
	}

	public override void RunOnProbablisticVector() {
		if(FoundEnemy()) {
			StartPursuit();
		} else if (ArrivedAtPosition(3.0f)) {
			StartPatrol();
		}
	}

	/// <summary>
	/// Stops the agent and plays the aim; AimingProcess keeps rotating for 1.5 times the Aim clip
	/// before firing starts. A 0.4 s clip gives 0.6 s.
	/// </summary>
	public override void AimWeapon() {
		currentAction = Wait;
		if(navAgent.enabled == true)
			navAgent.Stop();

		aniManager.AnimateAiming();

		aniManager.currentAnimation = aniManager.Aimed;
		lastMoveTimer.Reset();
		currentAction = AimingProcess;
	}

	public override void AimingProcess() {
		RotateToTarget();
		if(lastMoveTimer.Seconds() > aniManager.thisAnimation["Aim"].length * 1.5f) {
			navAgent.speed = walkSpeed;
			currentAction = InAiming;
		}
	}

	/// <summary>
	/// Each sighting restarts lastMoveTimer. An unseen enemy is tracked by rotation for 1 s,
	/// pursued toward the last known spot between 1 and 3 s, and searched for after that through
	/// LostEnemy.
	/// </summary>
	public override void InAiming() {

		if(FoundEnemy()) {
			lastMoveTimer.Reset();
			if(!AIHelper.ArrivedAtPosition(thisTransform.position, destinationPosition, attackDistance)) {
				StartPursuit();
			} else {
				
				RotateToTarget();
				// With the magazine empty the bot goes to reload instead of firing.
				if(weaponScript.bulletsLeft > 0) {
					if(weaponScript.CanShoot())
						weaponScript.Fire(destinationPosition - thisTransform.position);
				} else {
					lastActionPosition = targetObject.position;
					FindPlaceToReload();
					lastDisturbTime.Reset();
				}
			}
		} else if (lastMoveTimer.Seconds() < 1) {
			RotateToTarget();
		} else if (LostEnemy() && !enemyMustRun) {
			CalculateProbablisticVector();
		} else {
			StartPursuit();
		}
	}

	/// <summary>
	/// AIHelper picks the spot from the bot, the threat and the patrol group; the agent heads there
	/// only if it is enabled.
	/// </summary>
	public override void FindSafePlace() {
		destinationPosition = AIHelper.FindSafePlace(thisTransform, targetObject, patrolPoints);

		Navigate(destinationPosition);
	}

	public override void FindPlaceToReload() {
		Disaim();
		lastMoveTimer.Reset();
		FindSafePlace();

		if(reaction >= Reactions.Reckless) {
			ReloadWeapon();
		}
		else {
			
			currentAction = FindingReloadPlace;
		}

	}

	/// <summary>
	/// Reloads on arrival, on a sighting, once more than 15 units from the target, or after 10 s at
	/// most.
	/// </summary>
	public override void FindingReloadPlace() {
		if (lastMoveTimer.Seconds() < 10) {
			if(ArrivedAtPosition(1.5f)) {
				ReloadWeapon();
			} else if (FoundEnemy()) {
				ReloadWeapon();
			} else if (Vector3.Distance(thisTransform.position, targetObject.position) > 15) {
				ReloadWeapon();
			}
		} else {
			ReloadWeapon();
		}

	}

	/// <summary>
	/// The grenade becomes targetObject because FindSafePlace flees from that object.
	/// </summary>
	public override void RunFromGrenade(Transform newTarget) {
		lastDisturbTime.Reset();
		targetObject = newTarget;
		FindPlaceToHide();
	}

	/// <summary>
	/// FindSafePlace sets a destination, but SetTurningData clears the agent path and recomputes
	/// it, so the bot turns before moving away.
	/// </summary>
	public override void FindPlaceToHide() {
		lastMoveTimer.Reset();
		Disaim();
		FindSafePlace();

		SetTurningData();

		currentAction = TurningToPath;
		nextAction = Hiding;
	}

	/// <summary>
	/// lastMoveTimer was restarted when the turn ended, so the 3 s count from the start of the run.
	/// Within them, arriving or getting over 15 units away ends in patrol, and a sighting picks a
	/// new hiding place; after them the bot pursues.
	/// </summary>
	public override void Hiding() {
		if(lastMoveTimer.Seconds() < 3) {
			if(ArrivedAtPosition(1.0f)) {
				StartPatrol();
			} else if (Vector3.Distance(thisTransform.position, targetObject.position) > 15) {
				StartPatrol();
			} else if (FoundEnemy()) {
				FindPlaceToHide();
			}
		} else {
			StartPursuit();
		}
	}

	public override void ReloadWeapon() {
		if(navAgent.enabled == true)
            navAgent.Stop();

		aniManager.AnimateReloading();
		weaponScript.ReloadAni();
		lastMoveTimer.Reset();
		currentAction = Reloading;
	}

	/// <summary>
	/// After the Reload clip the magazine is refilled and the bot runs back toward
	/// lastActionPosition.
	/// </summary>
	public override void Reloading() {
		if(lastMoveTimer.Seconds() > aniManager.thisAnimation["Reload"].length) {
			lastMoveTimer.Reset();
			if(navAgent.enabled == true)
                navAgent.Resume();
            weaponScript.Reload();
			destinationPosition = lastActionPosition;
			RunOnSound();
		}
	}

	/// <summary>
	/// The agent is disabled so the bot cannot move while it rotates; TurningToTarget re-enables it
	/// after 1.5 s.
	/// </summary>
	public override void TurnToTarget (Transform newTarget) {
		navAgent.enabled = false;
		aniManager.AnimateAiming();
		aniManager.currentAnimation = aniManager.Aimed;
		lastMoveTimer.Reset();
		targetObject = newTarget;
		currentAction = TurningToTarget;
	}
	
	/// <summary>
	/// Both checks run in the same frame, so a sighting and the 1.5 s timeout can each change the
	/// state.
	/// </summary>
	public override void TurningToTarget() {
		RotateToTarget();

		if (FoundEnemy())
			StartPursuit();

		if (lastMoveTimer.Seconds() > 1.5f) {

			navAgent.enabled = true;
			Disaim();
			StartPatrol();
		}

	}
	
	/// <summary>
	/// Slerping by deltaTime * 5 eases the turn: at 60 fps each frame covers about 8% of the
	/// remaining angle. Only yaw is applied. The FoundEnemy result also refreshes the target.
	/// </summary>
	public override bool RotateToTarget () {
		
		if(targetObject){
			Quaternion lookRot = new Quaternion();
			lookRot.SetLookRotation (targetObject.position - thisTransform.position);
			lookRot = Quaternion.Slerp(thisTransform.rotation, lookRot, Time.deltaTime*5);
			
			thisTransform.rotation = Quaternion.Euler(thisTransform.rotation.eulerAngles.x, lookRot.eulerAngles.y, thisTransform.rotation.eulerAngles.z);
		}
		
		return FoundEnemy();
	}

	public override void Disaim() {
		navAgent.speed = runSpeed;

		aniManager.AnimateDisaim();
		aniManager.currentAnimation = aniManager.Free;

		if(navAgent.enabled == true)
			navAgent.Resume();
	}


	/// <summary>
	/// The collider stays off and the agent disabled for the whole sequence. LerpPosRot aligns the
	/// bot's back to the attacker, blood appears at half the clip, and the outcome is decided at
	/// 90% of it.
	/// </summary>
	public override IEnumerator BackStab (Transform shooter) {
		if(mainDamageRec.dead)
			yield break;

		thisCollider.enabled = false;

		aniManager.ReleaseHeadTarget ();
		currentAction = Wait;
		
		if(navAgent.enabled == true)
			navAgent.Stop();
		
		navAgent.enabled = false;


		aniManager.AnimateBackStab();

		LerpPosRot(shooter);
		
		yield return new WaitForSeconds (aniManager.thisAnimation["BackStab"].length * 0.5f);
		
		mainDamageRec.GenerateBlood();
		
		yield return new WaitForSeconds (aniManager.thisAnimation["BackStab"].length * 0.4f);

		if (stabReaction == StabReactions.BothSides || stabReaction == StabReactions.BackOnly) {
			aniManager.headTarget = null;
			aniManager.thisAnimation.Stop();
			mainDamageRec.Kill();
			aniManager.ReviveAnimations();
		} else {
			navAgent.enabled = true;
			navAgent.Resume();
			aniManager.ReviveAnimations();
			TurnToTarget(shooter);
		}

		thisCollider.enabled = true;
	}

	/// <summary>
	/// Same as BackStab, except LerpPosRotInv turns the bot to face the attacker and blood comes
	/// with the kill at 90% of the clip.
	/// </summary>
	public override IEnumerator FrontStab (Transform shooter) {
		if(mainDamageRec.dead)
			yield break;

		thisCollider.enabled = false;

		aniManager.ReleaseHeadTarget ();
		currentAction = Wait;


		if(navAgent.enabled == true)
			navAgent.Stop();
		
		navAgent.enabled = false;

		aniManager.AnimateFrontStab();

		LerpPosRotInv(shooter);
		
		yield return new WaitForSeconds (aniManager.thisAnimation["FrontStab"].length * 0.9f);

		if (stabReaction == StabReactions.BothSides || stabReaction == StabReactions.FrontOnly) {
			aniManager.thisAnimation.Stop();
			mainDamageRec.Kill();
			mainDamageRec.GenerateBlood();
			aniManager.ReviveAnimations();
		} else {
			navAgent.enabled = true;
			navAgent.Resume();
			aniManager.ReviveAnimations();
			TurnToTarget(shooter);
		}

		thisCollider.enabled = true;
	}

	// A hitbox reports a hit: the bot stops, plays a hit clip and then turns to whoever shot.
	public override void GetHit(Transform shooter) {
		if (mainDamageRec.dead)
			return;
		targetObject = shooter;
		lastMoveTimer.Reset();
		if (navAgent.enabled == true)
			navAgent.Stop();
		aniManager.AnimateGettingHit();
		soundManager.HitSound();
		currentAction = GettingHit;
	}

	/// <summary>
	/// Waits out the GetHit0 clip, then pursues a visible enemy or turns at run speed toward the
	/// shooter.
	/// </summary>
	public override void GettingHit() {
		if(lastMoveTimer.Seconds() > aniManager.thisAnimation["GetHit0"].length) {
			if(navAgent.enabled == true)
				navAgent.Resume();
			lastDisturbTime.Reset();
			if(FoundEnemy()) {
				StartPursuit();
			} else {
				navAgent.speed = runSpeed;
				TurnToTarget(targetObject);
			}
		}
	}
	
	
	/// <summary>
	/// Does nothing while the agent is disabled, as during TurnToTarget or a stab.
	/// </summary>
	public override void Navigate(Vector3 pos) {
		if(navAgent.enabled == true)
			navAgent.SetDestination(pos);
	}
	
	/// <summary>
	/// Straight-line distance, vertical difference included, to destinationPosition, not the
	/// distance along the path.
	/// </summary>
	public override bool ArrivedAtPosition (float targetDistance) {
		var destDistance = Vector3.Distance(thisTransform.position, destinationPosition);

		return (destDistance < targetDistance);
	}

	public override void CheckIfStuck () {
		if (!checkingIfStuck) {
			lastStuckTime.Reset();
			checkingIfStuck = true;
		} else {
			if (lastStuckTime.Seconds() > 5.0f) {
				FindPlaceToHide();
			}
		}
	}
	
	/// <summary>
	/// A sighting also updates targetObject, the head aim, destinationPosition and the sighting
	/// timer, so calling this is never only a query.
	/// </summary>
	public override bool FoundEnemy () {
		if (AIHelper.FoundEnemy(thisTransform, viewDistance, 90, enemies, foes.ToString())) {
			
			// The search sound plays only on a fresh sighting after more than 6 s without one, not
			// while tracking continuously.
			if(lastTimeEnemyWasSeen.Seconds() > 6f)
				soundManager.SearchReaction();
			
			targetObject = AIHelper.enemy;
			aniManager.HeadStartPointTo(targetObject);
			destinationPosition = targetObject.position;
			lastTimeEnemyWasSeen.Reset();
			return true;
		} else {
			return false;
		}
	}

	public override bool LostEnemy () {
		if (lastTimeEnemyWasSeen.Seconds() > 3.0f) {
			aniManager.ReleaseHeadTarget();
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// The dead check stops repeat kills. Dropping the weapon type into the pool and calling
	/// LoudSphere with radius 4 let bots nearby hear the death.
	/// </summary>
	public override void KillMain() {
		if(mainDamageRec.dead)
		   return;

		aniManager.ReleaseHeadTarget();
		soundManager.DieSound();

		patrolPoints = null;

		currentAction = Wait;
		
		if(navAgent.isActiveAndEnabled)
    		navAgent.Stop();
		navAgent.enabled = false;

		globalPool.DropWeapon((int)weaponScript.weaponType, thisTransform.position);

		CancelInvoke();

		blobShadow.gameObject.SetActive(false);
		LoudSphere(4.0f);
	}

	/// <summary>
	/// Revives, refills, re-picks the nearest patrol group and its next point, restores the shadow
	/// and animations, and restarts from Idle.
	/// </summary>
	public override void MainRevive () {
		mainDamageRec.Revive();

		weaponScript.Reload();

		SetPatrolPoints();
		//Random spawn point around
		targetObject = patrolPoints.transform.GetChild(Random.Range(0, patrolPoints.transform.childCount));
		targetObject = AIHelper.GetNextPatrolPoint(patrolPoints, thisTransform);
		destinationPosition = targetObject.position;
		blobShadow.gameObject.SetActive(true);

		aniManager.AssignAnimations();
		aniManager.ReviveAnimations();
		
		Idle();
	} 

	/// <summary>
	/// Flattens both vectors onto the XZ plane and returns the unsigned angle, 0 to 180 degrees,
	/// ignoring height.
	/// </summary>
	public override float GetYAngle(Vector3 from, Vector3 to) {
		Vector3 flatFrom = new Vector3(from.x,0,from.z);
		Vector3 flatTo = new  Vector3(to.x,0,to.z);
		return Vector3.Angle(flatFrom,flatTo);
	}

	public override void SetTurningData () {
		navAgent.ResetPath();

		// Area mask -1 allows every area. With more than one corner, corner 1 is the first real
		// waypoint; with a single corner it is used, and with no path the bot faces the
		// destination directly.
		if (NavMesh.CalculatePath(thisTransform.position, destinationPosition, -1, path)) {
			if (path.corners.Length > 1) {
				nextPoint = path.corners[1];
			} else {
				nextPoint = path.corners[0];
				Debug.LogWarning(name + " path is too short");
			}
		} else {
			nextPoint = destinationPosition;
			Debug.LogWarning(name + " can't calculate the path from this position");
		}


		lastMoveTimer.Reset();
		float yAngle = GetYAngle(thisTransform.forward, nextPoint - thisTransform.position);
		// Measured against the right vector, an angle under 90 means the point lies to the right;
		// the turn animation plays only when the point is more than 20 degrees off forward.
		float stopAngle = GetYAngle(thisTransform.right, nextPoint - thisTransform.position);

		if (yAngle > 20) {
			if (stopAngle < 90) {
				aniManager.AnimateTurnAround(1);
			} else {
				aniManager.AnimateTurnAround(-1);

			}
		}

		turnToPathSpeed = yAngle / 180 * completeTurnTime;

		lastRotation = thisTransform.rotation;
	}

	/// <summary>
	/// After the turn the stored path goes to the agent, and lastMoveTimer restarts so the next
	/// state times itself from this moment.
	/// </summary>
	public override void TurningToPath() {
		if(FoundEnemy()) {
			StartPursuit();
		} else if(TurnedToPath()) {
			navAgent.SetPath(path);
			lastMoveTimer.Reset();
			
			currentAction = nextAction;
		}
	}

	public override bool TurnedToPath() {

		// Slerps from the rotation captured in SetTurningData by the elapsed fraction, keeping x
		// and z. A turn time of 0, from a point straight ahead, returns true at once without
		// dividing.
		if(lastMoveTimer.Seconds() < turnToPathSpeed){
			lookRot.SetLookRotation (nextPoint - thisTransform.position);
			lookRot = Quaternion.Slerp(lastRotation, lookRot, lastMoveTimer.Seconds()/turnToPathSpeed);
			
			thisTransform.rotation = Quaternion.Euler(thisTransform.rotation.eulerAngles.x, lookRot.eulerAngles.y, thisTransform.rotation.eulerAngles.z);
			return false;
		} else {
			return true;
		}
	}

	public override void StopFromRun() {
		navAgent.Stop();

		currentAction = StoppingFromRun;
		lastMoveTimer.Reset();
		aniManager.AnimateStoppng();
	}

	/// <summary>
	/// Speed drops linearly from runSpeed to 0 over 1 s along the facing: with runSpeed 3, at 0.5 s
	/// the bot moves 1.5 units per second.
	/// </summary>
	public override void StoppingFromRun() {
		if (lastMoveTimer.Seconds() < 1.0f) {
			float currentMoveSpeed = Mathf.Lerp(runSpeed, 0, lastMoveTimer.Seconds());
			navAgent.Move(thisTransform.forward * Time.deltaTime * currentMoveSpeed);
		} else {
			navAgent.Resume();

			currentAction = nextAction;
		}
	} 
	
	public override void LoudSphere(float loudRadius) {
        SoundParemeters soundParams = new SoundParemeters(thisTransform, 1);
		// Only colliders on layer 13 are reached. The bot's own collider may receive the message,
		// but HearSound ignores its own source.
		int enemiesAndObstacles = 1 << 13;
		Collider[] objectsInSphere = Physics.OverlapSphere(thisTransform.position, loudRadius, enemiesAndObstacles);

		foreach (Collider col in objectsInSphere) {
			col.SendMessage("HearSound", soundParams, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// With no children it logs a warning and keeps the previous patrolPoints. Otherwise a linear
	/// scan keeps the nearest child, and ties keep the earlier one.
	/// </summary>
	public override void SetPatrolPoints(){
		Transform allPatrolPoints = LevelControl.currentPatrolPoints.transform;
		
		if (allPatrolPoints.childCount == 0) {
			Debug.LogWarning("Patrol points have no childs");
			return;
		}
		 
		Transform closestPatrolPoint = allPatrolPoints.GetChild(0);
		for (int childIndex = 0; childIndex < allPatrolPoints.childCount; childIndex++) {
			float currentMinDistance = Vector3.Distance(transform.position, closestPatrolPoint.position);
			float possibleMinDistance = Vector3.Distance(transform.position, allPatrolPoints.GetChild(childIndex).position);
			
			if (possibleMinDistance < currentMinDistance) {
				closestPatrolPoint = allPatrolPoints.GetChild(childIndex);
			}
		}
		
		patrolPoints = closestPatrolPoint.gameObject;
	}


	/// <summary>
	/// lookDir points from the attacker to the bot. Facing along it turns the bot's back to the
	/// attacker, and the target spot sits one unit in front of the attacker.
	/// </summary>
	public override void LerpPosRot(Transform src) {
		Vector3 lookDir = Vector3.Normalize(transform.position - src.position);
		Quaternion rotationToDamager = Quaternion.LookRotation(lookDir, Vector3.up);
		
		startStabRotation = transform.rotation;
		stabRotation = rotationToDamager;
		startStabPosition = transform.position;
		stabPosition = src.position + lookDir;
		stabRotationTimer.Reset();
		
		stabInProcess = true; 
	}

	/// <summary>
	/// Same target spot as LerpPosRot, but facing -lookDir so the bot looks at the attacker.
	/// </summary>
	public override void LerpPosRotInv(Transform src) {
		Vector3 lookDir = Vector3.Normalize(transform.position - src.position);
		Quaternion rotationToDamager = Quaternion.LookRotation(-lookDir, Vector3.up);
		
		startStabRotation = transform.rotation;
		stabRotation = rotationToDamager;
		startStabPosition = transform.position;
		stabPosition = src.position + lookDir;
		stabRotationTimer.Reset();
		
		stabInProcess = true; 
	}

	/// <summary>
	/// Doubling the seconds reaches the end of the blend at 0.5 s: at 0.25 s the pose is halfway.
	/// </summary>
	public override void LerpingPosRot() {
		if(stabRotationTimer.Seconds() < 0.5f) {
			transform.position = Vector3.Lerp(startStabPosition, stabPosition, stabRotationTimer.Seconds()*2);
			transform.rotation = Quaternion.Lerp(startStabRotation, stabRotation, stabRotationTimer.Seconds()*2);
		} else {
			stabInProcess = false;
		}
	}
	
	public override AnimationClip ReturnBackstabAnimation() {
		return aniManager.standartAnimations.playerBackStabAni;
	}

	public override AnimationClip ReturnFrontstabAnimation() {
		return aniManager.standartAnimations.playerFrontStabAni;
	}

	public override void Main () {
	}
}
