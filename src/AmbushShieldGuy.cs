/*
 * Ranged bot with a shield that aims, fires a spread of short rays and reloads every two shots.
 * Attacking walks a state chain through currentAction: AimWeapon starts the aim clip,
 * AimingProcess waits for it, and InAiming fires while the target is in view and in range. Fire
 * calls Reload once the magazine is empty, and Reloading then returns to Follow. On death the held
 * shield is swapped for a dropped copy, and MainRevive shows the held shield again.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class AmbushShieldGuy : ArenaBot
{
	[Header("Player Stab Animations")]
	public AnimationClip frontAni;
	public AnimationClip backAni;
	[Header("Shoot Guy Specials")]
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip reloadAnimation;
	public GameObject shieldRef;
	public GameObject newShieldPref;
	[NonSerialized]
	public Transform fleshLight;
	[NonSerialized]
	public Light flash;
	[NonSerialized]
	public Transform muzzle;
	[NonSerialized]
	public Renderer muzzleRenderer;
	public Transform weapon;
	public AudioClip weaponSound;
	[NonSerialized]
	public AudioSource sound;
	[HideInInspector]
	public float canShoot;
	[HideInInspector]
	public float disaccuracy;
	[HideInInspector]
	public float lastShotTime;
	[HideInInspector]
	public int radius;
	[HideInInspector]
	public int shootRadius;
	[NonSerialized]
	public float customFireRate;
	public int bulletsInMag;
	[HideInInspector]
	public Vector3[] directions;
	public AmbushShieldGuy()
	{
		disaccuracy = 0.5f;
		// Starting at -10 lets the first CanShoot succeed at once, because Time.time minus -10
		// already exceeds the 1 s fire rate.
		lastShotTime = -10f;
		radius = 15;
		shootRadius = 14;
		customFireRate = 1f;
		bulletsInMag = 2;
	}

	public override AnimationClip ReturnBackstabAnimation()
	{
		return backAni;
	}

	public override AnimationClip ReturnFrontstabAnimation()
	{
		return frontAni;
	}

	public override void BloodyKill()
	{
	}

	public override void KillMain()
	{
		if (!mainDamageRec.dead)
		{
			// The dropped copy is destroyed 50 s later. The held shield is only hidden, so
			// MainRevive can show it again.
			GameObject newShield = UnityEngine.Object.Instantiate(newShieldPref, shieldRef.transform.position, shieldRef.transform.rotation);
			UnityEngine.Object.Destroy(newShield, 50f);
			shieldRef.SetActive(false);
			soundManager.DieSound();
			currentAction = Wait;
			if (navAgent.isActiveAndEnabled)
			{
				navAgent.Stop();
			}
			navAgent.enabled = false;
			CancelInvoke();
		}
	}

	public override void LegacyAwake()
	{
		if (aimAnimation)
		{
			thisAnimation.AddClip(aimAnimation, aimAnimation.name);
			thisAnimation[aimAnimation.name].layer = 5;
		}
		if (shootAnimation)
		{
			thisAnimation.AddClip(shootAnimation, shootAnimation.name);
			thisAnimation[shootAnimation.name].layer = 6;
		}
		if (reloadAnimation)
		{
			thisAnimation.AddClip(reloadAnimation, reloadAnimation.name);
			thisAnimation[reloadAnimation.name].layer = 10;
		}
		// Fire uses seven slots: slot 0 holds an aim jitter, and slots 1 to 6 hold offsets spread
		// up, down, left and right.
		directions = new Vector3[7];
		// weapon needs children named Muzzle and Flash; otherwise Find gives null and the
		// GetComponent calls throw.
		muzzle = weapon.Find("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		fleshLight = weapon.Find("Flash");
		flash = fleshLight.GetComponent<Light>();
		sound = GetComponent<AudioSource>();
	}

	public override void BotAttack()
	{
		AimWeapon();
	}

	public override void AimWeapon()
	{
		currentAction = Wait;
		if (navAgent.enabled)
		{
			navAgent.Stop();
		}
		thisAnimation.CrossFade(aimAnimation.name, 0.2f);
		lastMoveTimer.Reset();
		currentAction = AimingProcess;
	}

	public override void AimingProcess()
	{
		RotateToTarget();
		// The bot holds for 1.5 times the aim clip length while turning toward the target, for
		// example 0.6 s for a 0.4 s clip.
		if (lastMoveTimer.Seconds() <= thisAnimation[aimAnimation.name].length * 1.5f)
		{
			return;
		}
		currentAction = InAiming;
	}

	public override void InAiming()
	{
		if (!InStraightView())
		{
			thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
			Follow();
		}
		else
		{
			lastMoveTimer.Reset();
			if (!InAttackRadius())
			{
				thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
				Follow();
			}
			else
			{
				RotateToTarget();
				if (CanShoot())
				{
					thisAnimation.CrossFade(shootAnimation.name, 0);
					Fire(targetObject.position - thisTransform.position);
				}
			}
		}
	}

	public override bool CanShoot()
	{
		bool result;
		// A true result also stamps lastShotTime, so each passing check uses up the shot. For
		// example, with a rate of 1 and the last shot at 5.0, a check at 5.8 fails, and one at 6.1
		// passes and moves the stamp to 6.1.
		canShoot = Time.time - lastShotTime;
		if (canShoot > customFireRate)
		{
			lastShotTime = Time.time;
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public override void Fire(Vector3 aimDirection)
	{
		int damageLayers = 2816;
		Quaternion newRot = Quaternion.LookRotation(aimDirection);
		Vector3 relativeFrom = thisTransform.rotation * Vector3.up * 1.6f + thisTransform.position;
		// newRot times the zero vector is zero, so every ray starts 1.6 units along the bot's up
		// axis from its position.
		Vector3 currentDirection = newRot * Vector3.zero + relativeFrom;
		RaycastHit hit= default(RaycastHit);
		directions[0] = thisTransform.TransformDirection(new Vector3(Random.Range(-disaccuracy, disaccuracy), Random.Range(-disaccuracy, disaccuracy), 1));
		if (directions.Length > 1)
		{
			// The int Random.Range excludes its upper bound, so with shootRadius 14 the radius is
			// 11 to 16.
			radius = Random.Range(shootRadius - 3, shootRadius + 3);
			directions[1] = transform.TransformDirection(0, Random.Range(disaccuracy, 1), radius);
			directions[2] = transform.TransformDirection(0, Random.Range(-disaccuracy, -1), radius);
			directions[3] = transform.TransformDirection(Random.Range(disaccuracy, 1), 0.4f, radius);
			directions[4] = transform.TransformDirection(Random.Range(disaccuracy, 1), -0.4f, radius);
			directions[5] = transform.TransformDirection(Random.Range(-disaccuracy, -1), 0.4f, radius);
			directions[6] = transform.TransformDirection(Random.Range(-disaccuracy, -1), -0.4f, radius);
		}
		TurnCollidersOff();
		for (int i= 0; i < directions.Length; i++)
		{
			// aimDirection is the raw offset to the target, so a fixed offset bends the ray less
			// the farther away the target is. Each ray reaches only 3 units.
			if (!Physics.Raycast(currentDirection, aimDirection + directions[i], out hit, 3, damageLayers))
			{
				continue;
			}
			if (hit.collider.gameObject.layer == 9)
			{
				continue;
			}
			// Every ray that lands sends its own GetDamage with push force 20 and the current
			// damage, so several rays can hit one collider in a single shot.
			DamageParams damageParams = new DamageParams(thisTransform, hit.point, 20, damage);
			hit.collider.SendMessage("GetDamage", damageParams, SendMessageOptions.DontRequireReceiver);
		}
		TurnCollidersOn();
		TurnLightOn();
		if (weaponSound && sound)
		{
			sound.PlayOneShot(weaponSound);
		}
		bulletsInMag--;
		if (bulletsInMag < 1)
		{
			Reload();
		}
	}

	public override void Reload()
	{
		currentAction = Wait;
		if (navAgent.enabled)
		{
			navAgent.Stop();
		}
		thisAnimation.CrossFade(reloadAnimation.name, 0.2f);
		lastMoveTimer.Reset();
		currentAction = Reloading;
		// The magazine is refilled at the start of the reload, not when the clip ends.
		bulletsInMag = 2;
	}

	public override void Reloading()
	{
		if (lastMoveTimer.Seconds() <= thisAnimation[reloadAnimation.name].length)
		{
			return;
		}
		thisAnimation.Blend(reloadAnimation.name, 0, 0.2f);
		thisAnimation.Blend(aimAnimation.name, 0, 0.2f);
		Follow();
	}

	public override void TurnLightOn()
	{
		// CancelInvoke clears every pending Invoke on this bot before the 0.05 s TurnLightOff is
		// scheduled.
		CancelInvoke();
		flash.enabled = true;
		int rol = Random.Range(0, 360);
		Vector3 euler = muzzle.localEulerAngles;
		euler.z = rol;
		muzzle.localEulerAngles = euler;
		muzzleRenderer.enabled = true;
		Invoke("TurnLightOff", 0.05f);
	}

	public override void TurnLightOff()
	{
		flash.enabled = false;
		muzzleRenderer.enabled = false;
	}

	public override void MainRevive()
	{
		AssignAnimations();
		mainDamageRec.Revive();
		navAgent.enabled = true;
		shieldRef.SetActive(true);
		FindTarget();
		thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
		Follow();
	}
}
