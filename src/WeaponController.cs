/*
 * Runs the player's weapons, ammo, pickups, grenades, melee stabs and aimed fire. Update searches
 * near the player while not aiming and search is unlocked, picks the nearest item collider, and
 * points the action delegate at what the action button should do. The delegates act on
 * hittedObject, the target Search or LockSearchAt last stored. Weapons sit in numbered slots:
 * Start fills slot 0 with melee and slot 1 with the weapon of id 0, and SelectWeapon makes one
 * slot current and disables the others. Ammo counters are clamped to maximumBullets where capped,
 * then the current weapon recomputes its totals. Start must run first, since it resolves the state
 * machine, timers, hand transform and grenade prefab that nearly every method uses.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class WeaponController : MonoBehaviour
{
	/// <summary>
	/// Found in Start by component name; Update, pickups and firing read aim flags, the GUI and the
	/// animation controller through it, so it must be set before they run.
	/// </summary>
	[NonSerialized]
	public PlayerStateMachine state;
	
	[NonSerialized]
	public MotorMotionInput motionInput;
	
	/// <summary>
	/// A null entry is an empty slot; pickups, loads and purchases fill slots from 1 up, so slot 0
	/// is only ever set by AddSpecial.
	/// </summary>
	public Transform[] weapons;
	
	[NonSerialized]
	public int totalSlots = 4;
	
	/// <summary>
	/// Set to length minus 2 (2 for four slots) when the array is built, and lowered whenever a
	/// weapon takes a null slot; AddSpecial leaves it alone.
	/// </summary>
	public int emptySlots;
	
	public Transform melee;
	
	/// <summary>
	/// Index into weapons set by SelectWeapon; Search refuses to swap out slot 1 and offers no swap
	/// while slot 0 is current.
	/// </summary>
	public int currentWeapon;
	
	public float overallDamage = 1;
	
	/// <summary>
	/// A layer number, not a mask: Search shifts it to 1 &lt;&lt; 10 = 1024.
	/// </summary>
	[NonSerialized]
	public int itemsLayer = 10;
	
	[HeaderAttribute("Sounds")]
	public AudioClip ammoPickSound;
	
	public AudioClip medpackSound;
	
	[NonSerialized]
	public Transform handTransform;
	
	[NonSerialized]
	public Transform grenadeTransform;
	
	[NonSerialized]
	public GameObject grenade;
	
	[NonSerialized]
	public Grenade grenadeScript;
	
	[NonSerialized]
	public Transform hittedObject;
	
	/// <summary>
	/// Run by the action button; Search and UnlockSearch repoint it, and Return is the no-op
	/// fallback.
	/// </summary>
	[NonSerialized]
	public Action action;
	
	/// <summary>
	/// Toggled between AimWeapon and Return by SetAimToShooting and SetAimToMelee.
	/// </summary>
	[NonSerialized]
	public Action aimAction;
	
	public Transform[] backHolders;
	
	[NonSerialized]
	public Transform backHolder;
	
	[NonSerialized]
	public Transform pistolHolder;
	
	[NonSerialized]
	public Transform defaultPistolHolder;
	
	[NonSerialized]
	public GameObject aimButton;
	
	public ProtoWeapon currentWeaponScript;
	
	/// <summary>
	/// Caps for bullets, mm42 and shells; arrows and subGrenades are never clamped.
	/// </summary>
	public MaxBullets maximumBullets;
	
	public int shells;
	
	public int mm42;
	
	public int bullets;
	
	public int arrows;
	
	public int subGrenades;
	
	[NonSerialized]
	public int maxGrenades = 2;
	
	public int grenades;
	
	/// <summary>
	/// Set true at the start of each Search and cleared in the cases that leave nothing to press.
	/// </summary>
	[NonSerialized]
	public bool actionButtonIsActive;
	
	[NonSerialized]
	public Timer searchTimer;
	
	[NonSerialized]
	public float searchRate = 0.2f;
	
	[NonSerialized]
	public bool sameHit;
	
	[NonSerialized]
	public Description searchActionDescription;
	
	[NonSerialized]
	public bool trigger;
	
	public RaycastHit hit;
	
	[NonSerialized]
	public int enemyLayer = 2048;
	
	/// <summary>
	/// Inverted once in Start, so the capsule cast in AimWeapon hits every layer except the bits
	/// set here; running Start twice would flip it back.
	/// </summary>
	[NonSerialized]
	public int ignoreLayer = 256;
	
	[NonSerialized]
	public Timer reactionTimer;
	
	[NonSerialized]
	public Timer lastAttackTimer;
	
	[NonSerialized]
	public ObjectPools globalPool;
	
	[NonSerialized]
	public GameObject enemy;
	
	[NonSerialized]
	public Timer stepTimer;
	
	[NonSerialized]
	public AudioSource sound;
	
	/// <summary>
	/// 1 while a pack is held, 0 otherwise; at most one is carried.
	/// </summary>
	public int gotHealthPack;
	
	public bool allowSearching = true;
	
	/// <summary>
	/// Both delegates start as the no-op so the buttons do nothing until Search or SetAimToShooting
	/// assigns them.
	/// </summary>
	public WeaponController()
	{
		action = new Action(Return);
		aimAction = new Action(Return);
	}
	
	public virtual void Awake()
	{
		sound = gameObject.GetComponent<AudioSource>()
;	}
	
	public virtual void Start()
	{
		state = (PlayerStateMachine) gameObject.GetComponent("PlayerStateMachine");
		motionInput = (MotorMotionInput) gameObject.GetComponent("MotorMotionInput");
		globalPool = state.global.GetComponent<ObjectPools>();
		// With four slots this leaves 4 - 2 = 2 free once the two AddSpecial calls below fill
		// slots 0 and 1.
		if (weapons == null)
		{
			weapons = new Transform[totalSlots];
			emptySlots = weapons.Length - 2;
		}
		// Holder paths begin with a slash and are resolved from the scene root; the hand path is
		// relative to this transform, and the grenade model is searched below the hand.
		backHolder = transform.Find("/Player/metarig/Hips/Spine/Spine1/Spine2/BackHolder");
		pistolHolder = transform.Find("/Player/metarig/Hips/RightUpLeg/PistolHolder");
		defaultPistolHolder = transform.Find("/Player/metarig/Hips/LeftUpLeg/DefaultPistolHolder");
		handTransform = transform.Find("metarig/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/Bone");
		grenadeTransform = handTransform.Find("Grenade");
		grenadeTransform.gameObject.SetActive(false);
		grenade = (GameObject) Resources.Load("Prefabs/Weapons/Grenade", typeof(GameObject));
		// Must follow the hand lookup because AddSpecial parents each weapon to handTransform;
		// selecting slot 1 last disables melee and leaves the default weapon current.
		AddSpecial(melee, 0);
		AddSpecial(WeaponLoader.GetWeaponById(0), 1);
		ignoreLayer = ~ignoreLayer;
		reactionTimer = new Timer();
		reactionTimer.Reset();
		lastAttackTimer = new Timer();
		lastAttackTimer.Reset();
		searchTimer = new Timer();
		searchTimer.Reset();
		stepTimer = new Timer();
		stepTimer.Reset();
		GameObject global = GameObject.Find("_global");
		aimButton = global.transform.Find("Gui/Joystick/AimButton").gameObject;
	}

	public virtual void ForceStart()
	{
		weapons = new Transform[totalSlots];
		emptySlots = weapons.Length - 2;
		backHolder = transform.Find("/Player/metarig/hips/spine/chest/BackHolder");
		pistolHolder = transform.Find("/Player/metarig/hips/thigh_R/PistolHolder");
		handTransform = transform.Find("metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/Bone");
		state = (PlayerStateMachine) gameObject.GetComponent("PlayerStateMachine");
		motionInput = (MotorMotionInput) gameObject.GetComponent("MotorMotionInput");
	}
	
	public virtual void Update()
	{
		// Pickup search pauses while aiming or while LockSearchAt holds it, so action and
		// hittedObject stay as they were.
		if (!state.aimed && allowSearching)
		{
			Search();
		}
		// StepLoud resets stepTimer on every call, so footstep noise goes out at most about once a
		// second.
		if (stepTimer.Seconds() > 1)
		{
			StepLoud();
		}
	}
	
	public virtual void Search()
	{
		int layerMask = 1 << itemsLayer;
		Collider[] colliders = Physics.OverlapSphere(transform.position + new Vector3(0, 0, 0), 0.6f, layerMask);
		
		actionButtonIsActive = true;
		
		// With nothing in range the button aims a grenade if any are held, otherwise does nothing.
		if (colliders.Length == 0)
		{
			state.inGameGui.DisableMessage();
			if (grenades > 0)
			{
				action = AimGrenade;
			}
			else
			{
				action = Return;
			}
			
			actionButtonIsActive = false;
			hittedObject = null;
			return;
		}
		
		// Linear scan for the collider whose transform is nearest the player; on a tie the earlier
		// one stays.
		Collider closest = colliders[0];
		
		bool alreadyOwned;
		
		int i = 0;
		int count = colliders.Length;
		while (i < count)
		{
			if (Vector3.Distance(colliders[i].transform.position, transform.position) < Vector3.Distance(closest.transform.position, transform.position))
			{
				closest = colliders[i];
			}
			i++;
		}
		
		// While sameHit is set the nearest item is found but action, the prompt and hittedObject
		// are left untouched.
		if (sameHit)
		{
			return;
		}
		
		searchActionDescription = null;
		searchActionDescription = closest.gameObject.GetComponent<Description>();

		if (closest.tag == "Weapon")
		{
			// PickAmmo goes out before the slot checks, so it is sent for owned and new weapons
			// alike.
			alreadyOwned = CheckForDuplicates(closest.transform);
			closest.SendMessage(
				"PickAmmo",
				gameObject,
				SendMessageOptions.DontRequireReceiver);
			
			hittedObject = closest.transform;
			if (!alreadyOwned)
			{
				// A free slot lets the button add the weapon; with none free, slot 1 can't be
				// swapped, any higher slot can, and with melee current action keeps its old value.
				if (emptySlots > 0)
				{
					state.inGameGui.SetMessageText((
						state.inGameGui.GetMenuTranslatedString("PICKUPWEP") +
						" " + state.inGameGui.GetMenuTranslatedString(
							closest.name)).ToString());
					
					action = AddWeapon;
				}
				else if ((emptySlots == 0 && currentWeapon > 0))
				{
					if (currentWeapon == 1)
					{
						state.inGameGui.SetMessageText((
							state.inGameGui.GetMenuTranslatedString("CANTREPLACE")).ToString());
						action = Return;
					}
					else
					{
						state.inGameGui.SetMessageText((
							state.inGameGui.GetMenuTranslatedString("REPLACE")
							+ " " +
							state.inGameGui.GetMenuTranslatedString(
								weapons[currentWeapon].name) +
							" " +
							state.inGameGui.GetMenuTranslatedString("REPFOR") +
							" " +
							state.inGameGui.GetMenuTranslatedString(closest.name.ToString())).ToString());
						
						action = ReplaceWeapon;
					}
				}
			}
			else
			{
				// Already owned: the prompt and action keep their previous values, but the button
				// is shown as inactive.
				actionButtonIsActive = false;
			}
			return;
		}
		
		// Taken on contact without a button press; the pickup is moved to y -500 rather than
		// destroyed, which takes it out of the search sphere.
		if (closest.tag == "Grenade")
		{
			if (grenades < maxGrenades)
			{
				AddGrenade();
				closest.transform.position = new Vector3(0f, -500f, 0);
			}
			return;
		}
		
		// Also taken on contact, but only when no pack is held; otherwise it stays where it is.
		if (closest.tag == "HealthPack")
		{
			actionButtonIsActive = false;
			if (gotHealthPack == 1)
			{
				return;
			}
			closest.transform.position = new Vector3(0, -500, 0);
			AddHealthPack();
			return;
		}
		
		if (closest.tag == "Ammo")
		{
			actionButtonIsActive = false;
			
			closest.SendMessage(
				"PickAmmo",
				gameObject,
				SendMessageOptions.DontRequireReceiver);
			return;
		}
		
		// Offered only while at least one grenade is held.
		if (closest.tag == "Tripwire")
		{
			if (grenades > 0)
			{
				state.inGameGui.SetMessageText((
					state.inGameGui.GetMenuTranslatedString("TRIPWIRE")).ToString());
				
				action = UseAction;
				hittedObject = closest.transform;
			}
			else
			{
				actionButtonIsActive = false;
			}
			return;
		}
		
		// Needs a Description component on the object, whose text key is translated for the
		// prompt.
		if (closest.tag == "Action")
		{
			state.inGameGui.SetMessageText(
				state.inGameGui.GetMenuTranslatedString(searchActionDescription.GetText()));
			
			action = UseAction;
			hittedObject = closest.transform;
			return;
		}
	}
	
	/// <summary>
	/// Pins the target: Update stops searching until UnlockSearch, so the current action keeps
	/// acting on this transform.
	/// </summary>
	public virtual void LockSearchAt(Transform settedTransform)
	{
		allowSearching = false;
		hittedObject = settedTransform;
	}
	
	/// <summary>
	/// Clears what LockSearchAt pinned and resets the button; the next Update searches again.
	/// </summary>
	public virtual void UnlockSearch()
	{
		hittedObject = null;
		allowSearching = true;
		action = Return;
		actionButtonIsActive = false;
		state.inGameGui.DisableMessage();
	}
	
	public virtual void AddHealthPack()
	{
		sound.PlayOneShot(medpackSound);
		gotHealthPack = 1;
		LevelControl.gameGui.SetHealthPack(true);
		state.inGameGui.LogMessage(
			state.inGameGui.GetMenuTranslatedString("HEALTHPICK"),
			2,
			false);
	}
	
	/// <summary>
	/// The pack is spent only below 100 health and when the state machine isn't locked; otherwise
	/// it is kept.
	/// </summary>
	public virtual void UseHealthPack()
	{
		if (gotHealthPack == 1 && (state.damage.health < 100) &&
			!state.lockedState)
		{
			state.StartHealing();
			gotHealthPack = 0;
			LevelControl.gameGui.SetHealthPack(false);
		}
	}
	
	/// <summary>
	/// Checks colliders within 1.5 on the given mask and keeps those with no blocker between points
	/// 1 unit above each origin. Only the first visible one is judged: it is a target when its tag
	/// differs from the player's and isn't Swat. enemy is cleared only when nothing is in range; if
	/// none is visible or the first is friendly, the previous enemy is kept.
	/// </summary>
	public virtual bool FoundEnemyToStab()
	{
		Collider[] cols = Physics.OverlapSphere(transform.position, 1.5f, 8192);
		if (cols.Length == 0)
		{
			enemy = null;
			return false;
		}
		
		UnityScript.Lang.Array inSight = new UnityScript.Lang.Array();
		int i = 0;
		while (i < cols.Length)
		{
			if (!Physics.Linecast(transform.position + new Vector3(0, 1, 0), cols[i].transform.position + new Vector3(0, 1, 0), 512))
			{
				inSight.Add(cols[i].gameObject);
			}
			i++;
		}
		
		if (inSight.length == 0)
		{
			return false;
		}
		
		GameObject[] visible = inSight.ToBuiltin(typeof(GameObject)) as GameObject[];
		bool isTarget = (visible[0].tag != transform.tag && visible[0].tag != "Swat");
		
		if (isTarget)
		{
			enemy = visible[0];
		}
		return isTarget;
	}
	
	/// <summary>
	/// Needs enemy from a successful FoundEnemyToStab. The player turns toward it over 0.5 s. An
	/// enemy facing straight away has its forward along the player-to-enemy line, giving 0 degrees
	/// and a back stab; one facing the player gives 180 and a front stab.
	/// </summary>
	public virtual void StabEnemy()
	{
		ProtoEnemy script = enemy.GetComponent("ProtoEnemy") as ProtoEnemy;
		
		Vector3 diff = enemy.transform.position - transform.position;
		
		float diffYaw = Vector3.Angle(transform.forward, diff);
		
		Quaternion rot = Quaternion.LookRotation(diff);
		state.RotateToOverTime(rot, 0.5f);

		float diffAngle = Vector3.Angle(enemy.transform.forward, diff);
		
		// An angle of 120 degrees or less between the enemy's facing and the line from us to it
		// means we are behind it, so a back stab plays.
		// Zil, the sentry and the bomber are no ProtoEnemy: the player keeps the stab clip it has.
		if (!(diffAngle > 120))
		{
			if (script)
				state.aniCont.SetBackStabAnimation(script.ReturnBackstabAnimation());
			state.BackMeleeAttack();
			enemy.SendMessage(
				"BackStab",
				transform,
				SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			if (script)
				state.aniCont.SetFrontStabAnimation(script.ReturnFrontstabAnimation());
			state.FrontMeleeAttack();
			enemy.SendMessage(
				"FrontStab",
				transform,
				SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Matches by GameObject name from slot 1 up, so the melee weapon in slot 0 is never compared.
	/// </summary>
	public virtual bool CheckForDuplicates(Transform sample)
	{
		int k = 1;
		while (k < weapons.Length)
		{
			if (weapons[k] != null && weapons[k].name == sample.name)
			{
				return true;
			}
			k++;
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses the hittedObject Search stored. The "Null" tag keeps Search from treating it as a
	/// pickup again. It goes into the first null slot from 1 up, and that slot is selected.
	/// </summary>
	public virtual void AddWeapon()
	{
		Transform weapon = hittedObject;
		weapon.tag = "Null";
		weapon.parent = handTransform;
		
		int j = 1;
		while (j < weapons.Length)
		{
			if (weapons[j] == null)
			{
				weapons[j] = weapon.transform;
				SelectWeapon(j);
				break;
			}
			j++;
		}
		emptySlots--;
	}
	
	/// <summary>
	/// Places the weapon like AddWeapon; PrepareToLoad comes before selection and
	/// UpdateTotalBullets after, so totals are recomputed once it is current.
	/// </summary>
	public virtual void LoadWeapon(Transform wep)
	{
		Transform weapon = wep;
		weapon.tag = "Null";
		weapon.parent = handTransform;
		
		int j = 1;
		while (j < weapons.Length)
		{
			if (weapons[j] == null)
			{
				weapons[j] = weapon.transform;
				weapons[j].SendMessage("PrepareToLoad",
										gameObject,
										SendMessageOptions.DontRequireReceiver);
				
				SelectWeapon(j);
				weapons[j].SendMessage("UpdateTotalBullets",
										SendMessageOptions.DontRequireReceiver);
				break;
			}
			j++;
		}
		
		emptySlots--;
	}
	
	/// <summary>
	/// An empty slot uses up one free slot; an occupied one has its weapon disabled and destroyed,
	/// and emptySlots stays the same.
	/// </summary>
	public virtual void SetBoughtWeapon(Transform wep, int slot)
	{
		Transform weapon = wep;
		weapon.tag = "Null";
		weapon.parent = handTransform;
		
		if (weapons[slot] == null)
		{
			weapons[slot] = weapon.transform;
			weapons[slot].SendMessage("PrepareToLoad",
									gameObject,
									SendMessageOptions.DontRequireReceiver);
			
			SelectWeapon(slot);
			weapons[slot].SendMessage("UpdateTotalBullets",
									SendMessageOptions.DontRequireReceiver);
			emptySlots--;
		}
		else
		{
			weapons[slot].SendMessage(
				"Disable",
				SendMessageOptions.DontRequireReceiver);
			Destroy(weapons[slot].gameObject);
			weapons[slot] = weapon.transform;
			weapons[slot].SendMessage("PrepareToLoad",
									gameObject,
									SendMessageOptions.DontRequireReceiver);
			
			SelectWeapon(slot);
			weapons[slot].SendMessage("UpdateTotalBullets",
									SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Setup is sent before the slot is filled and selected; emptySlots isn't touched because its
	/// initial value already leaves out slots 0 and 1.
	/// </summary>
	public virtual void AddSpecial(Transform spec, int slot)
	{
		spec.parent = handTransform;
		spec.SendMessage(
			"Setup",
			SendMessageOptions.DontRequireReceiver);
		weapons[slot] = spec;
		SelectWeapon(slot);
	}
	
	/// <summary>
	/// Adds then clamps: with 90 held, a cap of 100 and 30 picked up, the result is 100, while the
	/// log still reports 30.
	/// </summary>
	public virtual void AddBullets(int number)
	{
		sound.PlayOneShot(ammoPickSound);
		bullets += number;
		bullets = (int) Mathf.Clamp(bullets, 0, maximumBullets.autoBullets);
		state.inGameGui.LogMessage(
			state.inGameGui.GetMenuTranslatedString("PICKEDUP")
			+ " " + number + " " +
			state.inGameGui.GetMenuTranslatedString("BULLETS"),
			2,
			false);
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void AddMm42(int number)
	{
		sound.PlayOneShot(ammoPickSound);
		mm42 += number;
		mm42 = (int) Mathf.Clamp(mm42, 0, maximumBullets.pistolBullets);
		state.inGameGui.LogMessage(
			state.inGameGui.GetMenuTranslatedString("PICKEDUP")
			+ " " + number + " " +
			state.inGameGui.GetMenuTranslatedString("PISTOLBULLETS"),
			2,
			false);
		currentWeaponScript.UpdateTotalBullets();
	}
	
	public virtual void AddShells(int number)
	{
		sound.PlayOneShot(ammoPickSound);
		shells += number;
		shells = (int) Mathf.Clamp(shells, 0, maximumBullets.shotgunBullets);
		state.inGameGui.LogMessage(
			state.inGameGui.GetMenuTranslatedString("PICKEDUP")
			+ " " + number + " " +
			state.inGameGui.GetMenuTranslatedString("SHELLS"),
			2,
			false);
		currentWeaponScript.UpdateTotalBullets();
	}

	/// <summary>
	/// Unlike bullets, pistol rounds and shells, arrows and sub-grenades have no cap.
	/// </summary>
	public virtual void AddArrows(int number)
	{
		sound.PlayOneShot(ammoPickSound);
		arrows += number;
		state.inGameGui.LogMessage(
			state.inGameGui.GetMenuTranslatedString("PICKEDUP")
			+ " " + number + " " +
			state.inGameGui.GetMenuTranslatedString("ARROW"),
			2,
			false);
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void AddSubGrenades(int number)
	{
		sound.PlayOneShot(ammoPickSound);
		subGrenades += number;
		state.inGameGui.LogMessage(
			state.inGameGui.GetMenuTranslatedString("PICKEDUP")
			+ " " + number + " " +
			state.inGameGui.GetMenuTranslatedString("SUBGRENADES"),
			2,
			false);
		currentWeaponScript.UpdateTotalBullets();
	}

	/// <summary>
	/// maxGrenades isn't checked here; Search checks it before calling.
	/// </summary>
	public virtual void AddGrenade()
	{
		sound.PlayOneShot(ammoPickSound);
		grenades++;
		state.inGameGui.LogMessage(
			state.inGameGui.GetMenuTranslatedString("GRENADEPICK"),
			2,
			false);
		state.inGameGui.SetGrenadeGui(grenades);
	}
	
	/// <summary>
	/// Each mult adds 50 bullets, 25 pistol rounds, 16 shells, 10 arrows and 3 sub-grenades, so
	/// mult 2 adds 100 bullets before clamping; only the first three are clamped.
	/// </summary>
	public virtual void AddAmmoPack(int mult)
	{
		sound.PlayOneShot(ammoPickSound);
		bullets += (50 * mult);
		bullets = (int) Mathf.Clamp(bullets, 0, maximumBullets.autoBullets);
		mm42 += (25 * mult);
		mm42 = (int) Mathf.Clamp(mm42, 0, maximumBullets.pistolBullets);
		shells += (16 * mult);
		shells = (int) Mathf.Clamp(shells, 0, maximumBullets.shotgunBullets);
		arrows += (10 * mult);
		subGrenades += (3 * mult);
		state.inGameGui.LogMessage(
			state.inGameGui.GetMenuTranslatedString("PICKEDAMMOPACK"),
			2,
			false);
		currentWeaponScript.UpdateTotalBullets();
	}
	
	/// <summary>
	/// The requested slot gets Setup and becomes current, and every other occupied slot gets
	/// Disable. An out-of-range slot stops on the first pass. For an empty slot, earlier slots are
	/// skipped because Disable needs weapons[slot] set, so nothing changes.
	/// </summary>
	public virtual void SelectWeapon(int slot)
	{
		int i = 0;
		while (i < weapons.Length)
		{
			if ((i == slot && weapons[i] == null)
				|| (slot > weapons.Length - 1))
			{
				break;
			}
			if (i == slot && weapons[i])
			{
				currentWeaponScript = weapons[i].GetComponent("ProtoWeapon") as ProtoWeapon;
				currentWeaponScript.Setup();
				currentWeapon = i;
			}
			else
			{
				if (weapons[i] != null && weapons[slot] != null)
				{
					weapons[i].SendMessage(
						"Disable",
						SendMessageOptions.DontRequireReceiver);
				}
			}
			i++;
		}
	}
	
	/// <summary>
	/// The current weapon's collider is re-enabled, it is unparented and tagged Weapon so Search
	/// finds it again, and the picked weapon takes its slot. SelectWeapon isn't called and
	/// emptySlots is unchanged.
	/// </summary>
	public virtual void ReplaceWeapon()
	{
		weapons[currentWeapon].GetComponent<Collider>().enabled = true;
		weapons[currentWeapon].parent = null;
		
		weapons[currentWeapon].SendMessage(
			"PickAmmo",
			gameObject,
			SendMessageOptions.DontRequireReceiver);
		
		Transform newWeapon = hittedObject;
		//Drop weapon
		weapons[currentWeapon].transform.position = newWeapon.position;
		weapons[currentWeapon].transform.rotation = newWeapon.rotation;
		weapons[currentWeapon].tag = "Weapon";
		weapons[currentWeapon] = newWeapon;
		//Replace
		newWeapon.tag = "Null";
		newWeapon.parent = handTransform;
		currentWeaponScript = (newWeapon.GetComponent("ProtoWeapon") as ProtoWeapon);
		currentWeaponScript.Setup();
		currentWeaponScript.UpdateTotalBullets();
	}
	
	public virtual void SetAimToShooting()
	{
		aimAction = AimWeapon;
	}
	
	public virtual void SetAimToMelee()
	{
		aimAction = Return;
	}
	
	public virtual void AimWeapon()
	{
		bool shooting = true;
		
		// With trigger set and triggerIsOn not set it fires at once; otherwise, with trigger set,
		// it sweeps a 0.2-radius capsule 100 units along the camera's forward.
		if (!state.triggerIsOn && trigger == shooting)
		{
			state.aniCont.thisAnimation.Blend(state.aniCont.aimAnimation.name, 1, 0.1f);
			Fire();
			return;
		}
		else
		{
			Vector3 cameraPosition = MotorMotionInput.cameraHolder.position;
			Vector3 halfPoint = MotorMotionInput.cameraHolder.position + MotorMotionInput.cameraHolder.TransformDirection(Vector3.forward);
			Vector3 direction = MotorMotionInput.cameraHolder.TransformDirection(Vector3.forward);
			float radiusCast = 0.2f;
			RaycastHit[] hits = null;
			state.aniCont.thisAnimation.Blend(state.aniCont.aimAnimation.name, 1, 0.2f);
			
			if (trigger)
			{
				hits = Physics.CapsuleCastAll(cameraPosition, halfPoint, radiusCast, direction, 100, ignoreLayer);
				// White unless the loop below breaks on a visible target.
				state.inGameGui.crossGui.color = Color.white;
				for (int i = 0; i < hits.Length; i++)
				{
					// A hit counts when on layer 11 and its root's tag differs from the player's
					// and isn't Swat; a line from the camera to its bounds centre that meets layer
					// 9 hides it, so the next hit is tried.
					if (hits[i].collider.gameObject.layer == 11 && hits[i].collider.transform.root.tag != transform.tag && hits[i].collider.transform.root.tag != "Swat")
					{
						RaycastHit hitD = new RaycastHit();
						if (Physics.Linecast(cameraPosition, hits[i].collider.bounds.center, out hitD, 1 << 9))
						{
							MonoBehaviour.print(hitD.collider.name);
							Debug.DrawLine(cameraPosition, hitD.point, Color.yellow);
							continue;
						}
						else
						{
							state.inGameGui.crossGui.color = Color.red;
							
							// Auto-fire delay: after a gap over 0.8 s both timers restart, so a
							// new target waits 0.2 s; after that each call fires and resets only
							// lastAttackTimer, so firing continues every call.
							if (lastAttackTimer.Seconds() > 0.8f)
							{
								reactionTimer.Reset();
								lastAttackTimer.Reset();
							}
							if (reactionTimer.Seconds() > 0.2f)
							{
								state.FireState();
								lastAttackTimer.Reset();
							}
							break;
						}
					}
				}
			}
			else
			{
				state.inGameGui.crossGui.color = Color.white;
			}
		}
	}
	
	/// <summary>
	/// Shows the hand grenade and hides the current weapon; EndThrowGrenade restores both.
	/// </summary>
	public virtual void AimGrenade()
	{
		grenadeTransform.gameObject.SetActive(true);
		weapons[currentWeapon].gameObject.SetActive(false);
		state.aniCont.AnimateGrenadeAim();
	}
	
	/// <summary>
	/// The direction is the camera's forward raised by 0.3 on y and scaled by 10: a forward of (0,
	/// 0, 1) gives (0, 3, 10). The instance is destroyed after 7 s, and EndThrowGrenade runs 0.5 s
	/// later by name.
	/// </summary>
	public virtual void ThrowGrenade()
	{
		grenades--;
		GameObject newGrenade = Instantiate(grenade, handTransform.position, Quaternion.identity);
		Destroy(newGrenade, 7);
		grenadeScript = (Grenade) newGrenade.GetComponent("Grenade");
		grenadeScript.Throw((MotorMotionInput.cameraHolder.TransformDirection(Vector3.forward) + new Vector3(0, 0.3f, 0)) * 10)
							;
		state.inGameGui.SetGrenadeGui(grenades);
		Invoke("EndThrowGrenade", 0.5f);
	}
	
	public virtual void EndThrowGrenade()
	{
		grenadeTransform.gameObject.SetActive(false);
		weapons[currentWeapon].gameObject.SetActive(true);
	}
	
	public virtual void Fire()
	{
		if (state.aimed)
		{
			currentWeaponScript.Fire();
		}
	}
	
	public virtual void Return()
	{
	}
	
	/// <summary>
	/// Cycles 1 to 2 to 3 and back to 1, skipping an empty 3; from slot 0 or 3 it goes to 1, and an
	/// empty slot 2 leaves everything unchanged.
	/// </summary>
	public virtual void SwitchWeapon()
	{
		if (currentWeapon == 1)
		{
			SelectWeapon(2);
		}
		else if (currentWeapon == 2)
		{
			if (weapons[3])
			{
				SelectWeapon(3);
			}
			else
			{
				SelectWeapon(1);
			}
		}
		else
		{
			SelectWeapon(1);
		}
	}
	
	/// <summary>
	/// Sends the player's root; this send has no DontRequireReceiver, so the target is expected to
	/// handle StartAction.
	/// </summary>
	public virtual void UseAction()
	{
		hittedObject.SendMessage(
			"StartAction",
			transform.root);
	}
	
	public virtual void StepLoud()
	{
		float vel = state.aniCont.horizontalVelocity.magnitude;
		// Speeds of 3 or less make no noise; above that the speed is the hearing radius, so moving
		// at 5 reaches listeners within 5 units.
		if (!(vel <= 3))
		{
			LoudSphere(vel, 0.5f);
		}
		stepTimer.Reset();
	}
	
	public virtual void LoudSphere(float range, object panicEffect)
	{
		// panicEffect is unboxed as a float, so callers must pass one; StepLoud passes 0.5f.
		SoundParemeters par = new SoundParemeters(transform, RuntimeServices.UnboxSingle(panicEffect));
		int enLayer = 8192;
		Collider[] cols = Physics.OverlapSphere(transform.position, range, enLayer);
		int i = 0;
		while (i < cols.Length)
		{
			cols[i].SendMessage(
				"HearSound",
				par,
				SendMessageOptions.DontRequireReceiver);
			i++;
		}
	}
	
	/// <summary>
	/// Returns the first holder with no children, or null when all are occupied or none exist.
	/// </summary>
	public virtual Transform GetFreeBackholder()
	{
		int i = 0;
		while (i < backHolders.Length)
		{
			if (backHolders[i].childCount == 0)
			{
				return backHolders[i];
			}
			i++;
		}
		
		return null;
	}
	
	public virtual void Main()
	{
	}
}
