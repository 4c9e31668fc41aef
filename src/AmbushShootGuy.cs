/*
 * Ranged bot that aims, then fires single ray shots at most once per 0.7 s. BotAttack starts
 * AimWeapon, which hands control to AimingProcess through currentAction to wait out the aim clip.
 * InAiming then fires while the target is in view and within the attack radius, and falls back to
 * Follow otherwise. Each shot casts one jittered ray and shows a brief muzzle flash.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class AmbushShootGuy : ArenaBot
{
	[Header("Player Stab Animations")]
	public AnimationClip frontAni;
	public AnimationClip backAni;
	[Header("Shoot Guy Specials")]
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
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
	[NonSerialized]
	public float customFireRate;
	[HideInInspector]
	public Vector3[] directions;
	public AmbushShootGuy()
	{
		disaccuracy = 0.5f;
		// Starting at -10 makes the first CanShoot pass, since Time.time plus 10 already exceeds
		// the 0.7 s rate.
		lastShotTime = -10f;
		customFireRate = 0.7f;
	}

	public override AnimationClip ReturnBackstabAnimation()
	{
		return backAni;
	}

	public override AnimationClip ReturnFrontstabAnimation()
	{
		return frontAni;
	}

	public override void KillMain()
	{
		if (!mainDamageRec.dead)
		{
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

	public override void BloodyKill()
	{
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
		// The single slot means Fire casts one ray per shot, unlike the seven rays of
		// AmbushShieldGuy.
		directions = new Vector3[1];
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
				// CanShoot stamps lastShotTime when it passes, so it should only be called when a
				// shot will follow.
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
		// The ray starts 1.6 units up the bot's up axis, since newRot times the zero vector is
		// zero. The jitter is added to the unnormalized target offset. For example, a target 10
		// units ahead plus a sideways jitter of 0.5 gives a direction of about (0.5, 0, 11), under
		// 3 degrees off.
		Vector3 currentDirection = newRot * Vector3.zero + relativeFrom;
		RaycastHit hit= default(RaycastHit);
		directions[0] = thisTransform.TransformDirection(new Vector3(Random.Range(-disaccuracy, disaccuracy), Random.Range(-disaccuracy, disaccuracy), 1));
		TurnCollidersOff();
		for (int i= 0; i < directions.Length; i++)
		{
			// Rays reach 30 units and test only the layers in damageLayers; hits on layer 9 are
			// skipped.
			if (!Physics.Raycast(currentDirection, aimDirection + directions[i], out hit, 30, damageLayers))
			{
				continue;
			}
			if (hit.collider.gameObject.layer == 9)
			{
				continue;
			}
			DamageParams damageParams = new DamageParams(thisTransform, hit.point, 20, damage);
			hit.collider.SendMessage("GetDamage", damageParams, SendMessageOptions.DontRequireReceiver);
		}
		TurnCollidersOn();
		TurnLightOn();
		if (weaponSound && sound)
		{
			sound.PlayOneShot(weaponSound);
		}
	}

	public override void TurnLightOn()
	{
		// CancelInvoke clears all pending Invoke calls on this bot, so rapid shots keep a single
		// TurnLightOff scheduled, 0.05 s after the latest shot.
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
		// Animations are rebuilt before reviving. The agent that KillMain disabled is then
		// re-enabled, the aim clip is faded out, and the bot returns to Follow.
		AssignAnimations();
		mainDamageRec.Revive();
		navAgent.enabled = true;
		FindTarget();
		thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
		Follow();
	}
}
