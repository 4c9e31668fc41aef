/*
 * A support bot that fires bursts of raycasts, driven by the currentAction delegate. AimWeapon
 * leads to AimingProcess and then InAiming, which fires or else idles or follows the player. Each
 * shot uses one of 30 bullets. At zero, Fire calls Reload, and Reloading idles once the reload
 * clip has played.
 */
using UnityEngine;

[System.Serializable]
public class SupportStorm : SupportBot {
	public SupportStorm () {}

	public override void LegacyAwake () {
		bulletsLeft = 30;
	}

	public override void BotAttack () {
		AimWeapon ();
	}

	public override void AimWeapon () {
		currentAction = Wait;
		if (navAgent.enabled) {
			navAgent.Stop ();
		}
		thisAnimation.CrossFade (aimAnimation.name, 0.2f);
		lastMoveTimer.Reset ();
		currentAction = AimingProcess;
	}

	public override void AimingProcess () {
		RotateToTarget ();
		// Aiming is held for one and a half aim clip lengths, so a 0.4 s clip switches to InAiming
		// after 0.6 s.
		if (lastMoveTimer.Seconds () > thisAnimation [aimAnimation.name].length * 1.5f) {
			currentAction = InAiming;
		}
	}

	public override void InAiming () {
		if (turretMode || Vector3.Distance (thisTransform.position, followTarget.position) <= maxDistanceFromPlayer) {
			if (InStraightView ()) {
				lastMoveTimer.Reset ();
				if (InAttackRadius ()) {
					RotateToTarget ();
					if (CanShoot ()) {
						thisAnimation.CrossFade (shootAnimation.name, 0);
						Fire (targetObject.position - thisTransform.position);
					}
				} else {
					thisAnimation.Blend (aimAnimation.name, 0, 0.3f);
					Idle ();
				}
			} else {
				thisAnimation.Blend (aimAnimation.name, 0, 0.3f);
				Idle ();
			}
		} else {
			FollowPlayerPos ();
		}
	}

	public override bool CanShoot () {
		// canShoot holds the seconds since the last shot. With customFireRate 0.2 and a shot at
		// 5.0, a call at 5.25 sees 0.25, fires and records 5.25.
		canShoot = Time.time - lastShotTime;
		if (canShoot > customFireRate) {
			lastShotTime = Time.time;
			return true;
		}
		return false;
	}

	public override void Fire (Vector3 aimDirection) {
		if (bulletsLeft > 0) {
			// 10 * 256 is 2560, which sets bits 9 and 11, so rays can only hit layers 9 and 11,
			// and layer 9 hits are then skipped.
			int mask = 10 * 256;
			Quaternion rotation = Quaternion.LookRotation (aimDirection);
			Vector3 origin = thisTransform.rotation * new Vector3 (0, 1.6f, 0) + thisTransform.position;
			Vector3 position = rotation * new Vector3 (0, 0, 0) + origin;
			RaycastHit hit = new RaycastHit ();
			// Only the first direction gets a new random spread each shot. Each ray is cast along
			// aimDirection plus its entry.
			directions [0] = thisTransform.TransformDirection (new Vector3 (
				Random.Range (-disaccuracy, disaccuracy),
				Random.Range (-disaccuracy, disaccuracy),
				1
			));
			TurnCollidersOff ();
			for (int i = 0; i < directions.Length; i++) {
				if (Physics.Raycast (position, aimDirection + directions [i], out hit, 30, mask)) {
					if (hit.collider.gameObject.layer == 9) {
						continue;
					}
					DamageParams param = new DamageParams (thisTransform, hit.point, 20, damage);
					hit.collider.SendMessage ("GetDamage", param, SendMessageOptions.DontRequireReceiver);
				}
			}
			TurnCollidersOn ();
			TurnLightOn ();
			if (weaponSound && sound) {
				sound.PlayOneShot (weaponSound);
			}
			bulletsLeft--;
		}
		else {
			Reload ();
		}
	}

	public override void Reload () {
		if (weaponReloadSound && sound) {
			sound.PlayOneShot (weaponReloadSound, 0.5f);
		}
		thisAnimation.CrossFade (reloadAnimation.name);
		Animation weaponAnimation = weapon.GetComponent <Animation> ();
		if (weaponAnimation) {
			weaponAnimation.CrossFade ("Reload");
		}
		bulletsLeft = 30;
		lastActionTimer.Reset ();
		currentAction = Reloading;
	}

	public override void Reloading () {
		if (lastActionTimer.Seconds () > thisAnimation [reloadAnimation.name].length) {
			Idle ();
		}
	}

	public override void TurnLightOn () {
		// Cancelling the pending TurnLightOff keeps the flash lit for 0.05 s after the latest shot
		// in rapid fire.
		CancelInvoke ();
		flash.enabled = true;
		var angle = Random.Range (0, 360);
		muzzle.localEulerAngles = new Vector3 (
			muzzle.localEulerAngles.x,
			muzzle.localEulerAngles.y,
			angle);
		muzzleRenderer.enabled = true;
		Invoke ("TurnLightOff", 0.05f);
	}

	public override void TurnLightOff () {
		flash.enabled = false;
		muzzleRenderer.enabled = false;
	}
}
