/*
 * A melee enemy that runs its behaviour through a per-frame delegate. Update calls whichever
 * method currentAction holds (Wait, Following, MakingSimpleAttack or GettingHit), then blends the
 * locomotion clips from the NavMeshAgent velocity. Follow sets a destination and switches to
 * Following. Following re-paths every half second and starts an attack once the target is seen and
 * in range; the attack deals damage at half the clip length and returns to Follow after the full
 * clip. Stab coroutines disable navigation and slide the bot into place over half a second, then
 * either kill it through MainDamageReciever or resume the chase.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 618

[System.Serializable]
public class ArenaBot : ProtoEnemy {

	// - Animations -
	[Header("Animations")]
	public AnimationClip stayAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip[] getHitAnimations;

	public AnimationClip[] attackAnimations;
	public AnimationClip frontStabAnimation;
	public AnimationClip backStabAnimation;

	public AnimationCurve stepSoundSync;

	[System.NonSerialized]
	public Animation thisAnimation;
	[System.NonSerialized]
	public Vector3 horizontalVelocity;

	[HideInInspector]
	public MainDamageReciever mainDamageRec;
	[HideInInspector]
	public NavMeshAgent navAgent;
	[HideInInspector]
	public UbotWeapon weaponScript;
	[System.NonSerialized]
	public AISoundManager soundManager;

	public delegate void main();
	[System.NonSerialized]
	public main currentAction;

	[HideInInspector]
	public Timer lastMoveTimer;
	[System.NonSerialized]
	public Transform thisTransform;

	/// <summary>
	/// Layer mask passed to AIHelper.FoundEnemy when searching for targets.
	/// </summary>
	[HideInInspector]
	public int enemies = 8448;
	/// <summary>
	/// Layer mask for the line test in BotIsInvisible.
	/// </summary>
	[HideInInspector]
	public int level = 512;

	[System.NonSerialized]
	public Timer searchTimer;

	[Header("Bot settings")]
	public StabReactions stabReaction = StabReactions.BothSides;
	public float runSpeed = 4.0f;
	public float animationSpeedcorrection = 1.0f;
	public float runAnimationSpeedcorrection = 1.0f;
	public float walkSpeed = 1.0f;
	public float viewDistance = 10.0f;

	public float attackDistance = 1.0f;
	public int damage = 5;
	[System.NonSerialized]
	public bool damageDone;
	[System.NonSerialized]
	public Timer lastActionTimer;
	[System.NonSerialized]
	public Transform targetObject;
	[System.NonSerialized]
	public Transform playerObject;
	[System.NonSerialized]
	public Collider thisCollider;

	[Header("Experience")]
	public float expCost = 10.0f;
	public int cacheCost = 5;
	public float mult = 1.0f;

	[System.NonSerialized]
	public bool stabInProcess;
	[System.NonSerialized]
	public Vector3 stabPosition;
	[System.NonSerialized]
	public Quaternion stabRotation;
	[System.NonSerialized]
	public Timer stabRotationTimer;
	[System.NonSerialized]
	public Vector3 startStabPosition;
	[System.NonSerialized]
	public Quaternion startStabRotation;

	public ArenaBot () {
		// Update invokes currentAction without a null check, so it needs a harmless default until
		// Start switches it to Following.
		currentAction = Wait;
	}

	public override void Wait () {
	}

	public override void Awake () {
		// Awake runs before Start, so the components fetched here are ready when setBotUp and
		// Follow use navAgent in Start.
		AssignAnimations();
		AssignOwnVariables();
		LegacyAwake();
	}

	public override void Start () {
		setBotUp();
		LegacyStart();
		Follow();
	}

	public override void LegacyAwake () {
	}

	public override void LegacyStart () {
	}

	public override void LegacyUpdate () {
	}

	// Update is called once per frame
	public override void Update () {
		currentAction();
		WalkAnimationController();
		BotIsInvisible();
		LegacyUpdate();
		if(stabInProcess)LerpingPosRot();
	}

	// Assign animations
	public override void AssignAnimations () {
		stabRotationTimer = new Timer();
		thisAnimation = GetComponent<Animation>();
		if (stayAnimation) {
			thisAnimation.AddClip(stayAnimation, stayAnimation.name);
			thisAnimation.CrossFade(stayAnimation.name);
		}
		if (walkAnimation) {
			thisAnimation.AddClip(walkAnimation, walkAnimation.name);
			// In the legacy Animation system higher layers take weight first. Run is on layer 1,
			// walk on 2, stabs on 20 and hit reactions on 40 (additive), so stabs override
			// locomotion and hits add on top. Attack clips stay on layer 0.
			thisAnimation[walkAnimation.name].layer = 2;
		}
		if (runAnimation) {
			thisAnimation.AddClip (runAnimation, runAnimation.name);
			thisAnimation[runAnimation.name].layer = 1;
		}
		if(frontStabAnimation){
			thisAnimation.AddClip(frontStabAnimation, frontStabAnimation.name);
			thisAnimation[frontStabAnimation.name].layer = 20;
		}
		if(backStabAnimation){
			thisAnimation.AddClip(backStabAnimation, backStabAnimation.name);
			thisAnimation[backStabAnimation.name].layer = 20;
		}
		if (getHitAnimations.Length > 0) {
			for (int i = 0; i < getHitAnimations.Length; i++) {
				thisAnimation.AddClip(getHitAnimations[i], getHitAnimations[i].name);
				thisAnimation[getHitAnimations[i].name].layer = 40;
				thisAnimation[getHitAnimations[i].name].blendMode = AnimationBlendMode.Additive;
			}
		}
		if (attackAnimations.Length > 0) {
			for (int i = 0; i < attackAnimations.Length; i++) {
				thisAnimation.AddClip(attackAnimations[i], attackAnimations[i].name);
			}
		}
	}

	public override void AssignOwnVariables () {
		weaponScript = GetComponent<UbotWeapon>();
		mainDamageRec = GetComponent<MainDamageReciever>();
		navAgent = GetComponent<NavMeshAgent>();
		soundManager = GetComponent<AISoundManager>();
		thisTransform = GetComponent<Transform>();
		searchTimer = new Timer();
		lastActionTimer = new Timer();
		thisCollider = GetComponent<Collider>();
	}

	// WalkAnimationController
	public override void WalkAnimationController () {
		horizontalVelocity = navAgent.velocity;
		// Take walkSpeed 1 and runSpeed 4. Above 1.1 m/s the bot counts as running: at 2 m/s the
		// run clip plays at speed 2/4 × animationSpeedcorrection and has blend weight 0.5.
		if (horizontalVelocity.magnitude > walkSpeed + 0.1f) {
			thisAnimation[runAnimation.name].speed = horizontalVelocity.magnitude / runSpeed * animationSpeedcorrection;
			thisAnimation.Blend(runAnimation.name, horizontalVelocity.magnitude * (1 / runSpeed), 0.2f);
			thisAnimation.Blend(walkAnimation.name, 0f, 0.4f);

			if(soundManager){
				soundManager.autoplaySteps = true;
				// The step delay is read from the curve at the current speed, and volumeChange is
				// speed/6, so 3 m/s gives 0.5.
				soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude);
				soundManager.volumeChange = horizontalVelocity.magnitude / 6;
			}
		} else if (horizontalVelocity.magnitude > 0.1f) {
			// The walk clip speed is speed/walkSpeed × 1.5 × runAnimationSpeedcorrection, so 0.6
			// m/s with both settings at 1 gives 0.9.
			thisAnimation[walkAnimation.name].speed = horizontalVelocity.magnitude / walkSpeed * 1.5f * runAnimationSpeedcorrection;
			thisAnimation.Blend(walkAnimation.name, 1, 0.5f);
			thisAnimation.Blend(runAnimation.name, 0, 0.2f);

			if(soundManager){
				soundManager.autoplaySteps = true;
				soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude);
				soundManager.volumeChange = horizontalVelocity.magnitude / 6;
			}
		} else {
			if(soundManager){
				soundManager.autoplaySteps = false;
			}
			// Below 0.1 m/s both locomotion clips fade out, which leaves the stay clip crossfaded
			// in AssignAnimations.
			thisAnimation.Blend(runAnimation.name, 0, 0.2f);
			thisAnimation.Blend(walkAnimation.name, 0f, 0.4f);
		}
	}

	// Backstab
	public override IEnumerator BackStab (Transform shooter) {
		if (!mainDamageRec.dead) {
			// Stabs are ignored once the bot is dead. The collider is off, the action is Wait and
			// the agent is disabled, so neither AI nor navigation fights the manual position lerp.
			thisCollider.enabled = false;
			currentAction = Wait;
			if (navAgent.enabled) navAgent.Stop();
			navAgent.enabled = false;
			thisAnimation.CrossFade(backStabAnimation.name, 0.2f);
			LerpPosRot (shooter);
			yield return new WaitForSeconds(thisAnimation[backStabAnimation.name].length * 0.5f);
			// Blood appears at 50% of the clip and the outcome is decided at 90%.
			mainDamageRec.GenerateBlood();
			yield return new WaitForSeconds(thisAnimation[backStabAnimation.name].length * 0.4f);
			// Only the sides listed in stabReaction kill the bot. Otherwise it chases again.
			if (stabReaction == StabReactions.BothSides || stabReaction == StabReactions.BackOnly) {
				thisAnimation.Stop();
				mainDamageRec.Kill();
				// Fades the layer-20 stab clips to zero so they stop overriding locomotion after
				// the bot revives or resumes the chase.
				ReviveAnimations();
			} else {
				navAgent.enabled = true;
				navAgent.Resume ();
				ReviveAnimations();
				Follow();
			}
			thisCollider.enabled = true;
		}
	}

	// Frontstab
	public override IEnumerator FrontStab (Transform shooter) {
		if (!mainDamageRec.dead) {
			thisCollider.enabled = false;
			currentAction = Wait;
			if (navAgent.enabled) navAgent.Stop();
			navAgent.enabled = false;
			thisAnimation.CrossFade(frontStabAnimation.name, 0.2f);
			// Unlike the back stab, the bot is turned to face the shooter, and blood is spawned
			// only when the stab kills.
			LerpPosRotInv (shooter);
			yield return new WaitForSeconds(thisAnimation[frontStabAnimation.name].length * 0.9f);
			if (stabReaction == StabReactions.BothSides || stabReaction == StabReactions.FrontOnly) {
				thisAnimation.Stop();
				mainDamageRec.Kill();
				mainDamageRec.GenerateBlood();
				ReviveAnimations();
			} else {
				navAgent.enabled = true;
				navAgent.Resume ();
				ReviveAnimations();
				Follow();
			}
			thisCollider.enabled = true;
		}
	}

	// Bonus kill
	public override void BloodyKill () {
		// Pays double experience and credit without using mult. It is reached through
		// MainDamageReciever.BloodyKillBonus.
		Cred _cache = new Cred(cacheCost * 2);
		Exp.GainExp(Mathf.RoundToInt(expCost * 2), _cache);
	}

	// Kill main script
	public override void KillMain () {
			// MainDamageReciever.Kill sends KillMain before it sets dead, so only the first kill
			// pays out. With expCost 10 and mult 1.5 that is 15 experience; mult then resets to 1.
			if(!mainDamageRec.dead){
			Cred _cache = new Cred(cacheCost * mult);
			Exp.GainExp(Mathf.RoundToInt(expCost * mult), _cache);
			soundManager.DieSound();
				currentAction = Wait;
				mult = 1;
				if(navAgent.isActiveAndEnabled) navAgent.Stop();
				navAgent.enabled = false;
				// Cancels only Invoke calls scheduled on this component. The respawn Invoke in
				// MainDamageReciever is unaffected.
				CancelInvoke();
				ArenaWaveGenerator.EnemyKilled();
			}
		}

	// Revive
	public override void MainRevive () {
			// Re-adds the clips and recreates stabRotationTimer. The agent is re-enabled before
			// Follow because FollowTarget only sets a path while the agent is active and enabled.
			AssignAnimations();
			mainDamageRec.Revive();
			navAgent.enabled = true;
			FindTarget();
			Follow();
		}

	// Get Hit
	public override void GetHit (Transform shooter) {
			if(mainDamageRec.dead) return;
			// GettingHit measures the reaction time from this reset.
			lastMoveTimer.Reset();
			currentAction = GettingHit;
			if(navAgent.enabled) navAgent.Stop();
			for (int i = 0; i < getHitAnimations.Length; i++) {
				// All hit clips are zeroed first so an earlier reaction is not left blended under
				// the new one. Random.Range excludes its upper bound, so any index in the array
				// can be picked.
				thisAnimation.Blend(getHitAnimations[i].name, 0, 0);
			}
			thisAnimation.CrossFade(getHitAnimations[UnityEngine.Random.Range(0, getHitAnimations.Length)].name, 0.1f);
			soundManager.HitSound();
		}

	// If the AI is getting hit
	public override void GettingHit () {
			// Waits for the length of the first hit clip, whichever clip actually played.
			if(lastMoveTimer.Seconds() > thisAnimation[getHitAnimations[0].name].length){
				if(navAgent.enabled)navAgent.Resume();
				Follow();
			}
		}

	// Revive stab
	public override void ReviveAnimations () {
			thisAnimation.Blend(backStabAnimation.name, 0, 0.2f);
			thisAnimation.Blend(frontStabAnimation.name, 0, 0.2f);
		}

	// Set the enemy up
	public override void setBotUp () {
		FindTarget();
		navAgent.speed = runSpeed;
	}

	// Find target where to head
	public override void FindTarget () {
		// Both references start at the player. InStraightView may later switch targetObject to
		// another found enemy, while playerObject stays the player.
		targetObject = LevelControl.player.transform;
		playerObject = LevelControl.player.transform;
	}

	// Follow the target
	public override void FollowTarget () {
		if(navAgent.isActiveAndEnabled){
			navAgent.Resume();
			navAgent.SetDestination(targetObject.position);
		}
	}

	// Follow
	public override void Follow () {
		FollowTarget();
		currentAction = Following;
		searchTimer.Reset();
	}

	// follow action
	public override void Following () {
		// InStraightView runs first and can change or reset targetObject, so InAttackRadius checks
		// the current target. Follow resets searchTimer, so the path is refreshed every 0.5 s
		// while nothing is in reach.
		if (InStraightView() && InAttackRadius()){
			BotAttack();
		}
		else {if(searchTimer.Seconds() > 0.5f) Follow();}
	}

	// See target
	public override bool InStraightView () {
		if(AIHelper.FoundEnemy (thisTransform, viewDistance, 90, enemies, "Swat")){
			// On a hit the found enemy becomes the target. On a miss the target falls back to the
			// player.
			if(AIHelper.enemy != targetObject) targetObject = AIHelper.enemy;
			return true;
		} else {
			FindTarget();
			return false;
		}
	}

	// In attack Radius
	public override bool InAttackRadius () {
		return AIHelper.ArrivedAtPosition(thisTransform.position, targetObject.position, attackDistance);
	}

	// Bot attack choosing
	public override void BotAttack () {
		MakeSimpleAttack ();
	}

	// Simple attack
	public override void MakeSimpleAttack () {
		if(navAgent.enabled) navAgent.Stop();
		// Clearing damageDone lets each swing deal damage once.
		damageDone = false;
		int _randomAtack = Random.Range(0, attackAnimations.Length);
		soundManager.MeleeGuyAttack(0);
		thisAnimation.CrossFade(attackAnimations[_randomAtack].name, 0.2f);
		currentAction = MakingSimpleAttack;
		lastActionTimer.Reset();
	}

	public override void MakingSimpleAttack () {
		RotateToTarget();
		// Timing always uses the first attack clip's length: with a 1.2 s clip, damage lands after
		// 0.6 s and the bot resumes following after 1.2 s.
		if (!damageDone && lastActionTimer.Seconds() > attackAnimations[0].length * 0.5f) {
			HurtTarget();
			damageDone = true;
		} else if(lastActionTimer.Seconds() > attackAnimations[0].length) Follow();
	}

	// Hurt target
	public override void HurtTarget () {
		// The reach here is a fixed 2 units, not attackDistance. Targets without a GetDamage
		// receiver ignore the message.
		if (Vector3.Distance(transform.position, targetObject.position) < 2) {
			soundManager.MeleeHit();
			DamageParams _damage = new DamageParams(transform, targetObject.position + new Vector3(0, 1.5f, 0), 50, damage);
			targetObject.SendMessage("GetDamage", _damage, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Rotate to target
	public override bool RotateToTarget () {
		if (targetObject) {
			Quaternion targetRotation = new Quaternion();
			targetRotation.SetLookRotation(targetObject.position - transform.position);
			targetRotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5);
			Quaternion _rotation = transform.rotation;
			// Only yaw changes. Slerp by deltaTime × 5 closes about 8% of the remaining angle per
			// frame at 60 fps. The method always returns false.
			_rotation.eulerAngles = new Vector3(_rotation.eulerAngles.x, targetRotation.eulerAngles.y, _rotation.eulerAngles.z);
			transform.rotation = _rotation;
		}
		return false;
	}

	// Bot is invisible
	public override bool BotIsInvisible () {
		// When nothing on the level mask lies between the bot and the player at 1 unit height,
		// footsteps are muted. This runs after WalkAnimationController, so it overrides the step
		// setting made there each frame.
		if (!Physics.Linecast (thisTransform.position + new Vector3(0,1f,0), playerObject.position + new Vector3(0,1f,0), level)) {
			Debug.DrawLine(thisTransform.position + new Vector3(0,1f,0), playerObject.position + new Vector3(0,1f,0), Color.red);
			soundManager.autoplaySteps = false;
		}
		return false;
	}

	// Turn off colliders
	public override void TurnCollidersOff () {
		// GetComponentsInChildren includes this object itself, so its own collider is toggled too.
		Component[] children = transform.GetComponentsInChildren(typeof(Transform));
		foreach (Transform tr in children) {
			if (tr.GetComponent<Collider>() != null) {
				tr.GetComponent<Collider>().enabled = false;
			}
		}
	}

	// Turn colliders on
	public override void TurnCollidersOn () {
		Component[] children = transform.GetComponentsInChildren(typeof(Transform));
		foreach (Transform tr in children) {
			if (tr.GetComponent<Collider>() != null) {
				tr.GetComponent<Collider>().enabled = true;
			}
		}
	}

	// Get stabbed action
	public override void LerpPosRot (Transform src) {
		// The direction points from the shooter to the bot, and the bot ends one unit from the
		// shooter along it, facing away. With the shooter at the origin and the bot at (3,0,0),
		// the target is (1,0,0).
		Vector3 _direction = Vector3.Normalize(transform.position - src.position);
		Quaternion _rotation = Quaternion.LookRotation(_direction, Vector3.up);
		startStabRotation = transform.rotation;
		stabRotation = _rotation;
		startStabPosition = transform.position;
		stabPosition = src.position + _direction;
		stabRotationTimer.Reset();
		stabInProcess = true;
	}

	public override void LerpPosRotInv (Transform src) {
		Vector3 _direction = Vector3.Normalize(transform.position - src.position);
		// Same placement as LerpPosRot, but the rotation is reversed so the bot faces the shooter.
		Quaternion _rotation = Quaternion.LookRotation(_direction * -1, Vector3.up);
		startStabRotation = transform.rotation;
		stabRotation = _rotation;
		startStabPosition = transform.position;
		stabPosition = src.position + _direction;
		stabRotationTimer.Reset();
		stabInProcess = true;
	}

	public override void LerpingPosRot () {
		if(stabRotationTimer.Seconds() < 0.5f){
			// The factor Seconds × 2 runs from 0 to 1 over 0.5 s, so at 0.25 s the bot is halfway.
			transform.position = Vector3.Lerp(startStabPosition, stabPosition, stabRotationTimer.Seconds() * 2);
			transform.rotation = Quaternion.Lerp(startStabRotation, stabRotation, stabRotationTimer.Seconds() * 2);
		} else {
			stabInProcess = false;
		}
	}
}
