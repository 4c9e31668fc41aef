/*
 * Ranged bot with the same aim, fire-rate and flash cycle as the pistol bot, plus a seven-ray
 * spread and a two-shot magazine. Fire spends one shell per call while bulletsLeft is positive.
 * Once it is zero, the next call reloads instead of shooting: it refills bulletsLeft at once and
 * switches currentAction to Reloading, which waits out the reload clip before following again.
 * Hits from behind and the front share one stagger that disables navAgent until EndStab.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UnityScript.Lang;

[Serializable]
public class ArenaShotgunGuy : ArenaBot
{
    [Header("Pistol Guy Specials")]
    public AnimationClip aimAnimation;

    public AnimationClip shootAnimation;

    public AnimationClip reloadAnimation;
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
    public AudioClip weaponReloadSound;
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
    [HideInInspector]
    public int radius;
    [HideInInspector]
    public int shootRadius;
    [NonSerialized]
    public int bulletsLeft;

    public ArenaShotgunGuy()
    {
        disaccuracy = 0.5f;
        lastShotTime = -10f;
		// 1.5 s between shots; shootRadius sets the forward reach of the side pellets, and radius
		// is rerolled from it on every shot.
		customFireRate = 1.5f;
        radius = 14;
        shootRadius = 14;
        bulletsLeft = 2;
    }

    //Инициализация до старта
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
			// The reload clip gets layer 7, above aim (5) and shoot (6).
			thisAnimation[reloadAnimation.name].layer = 7;
		}
		// Seven entries: index 0 is the jittered centre ray and 1 to 6 are the fixed-pattern
		// pellets filled in Fire.
		directions = new Vector3[7];
		muzzle = weapon.Find("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		fleshLight = weapon.Find("Flash");
		flash = fleshLight.GetComponent<Light>();
		sound = GetComponent<AudioSource>();
    }

    //Атаковать цель
    public override void BotAttack()
    {
        AimWeapon();
    }

    //Прицелиться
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

    //Прицеливание
    public override void AimingProcess()
    {
        RotateToTarget();
        // Turning lasts 1.5 times the aim clip length before InAiming takes over.
        if (lastMoveTimer.Seconds() > thisAnimation[aimAnimation.name].length * 1.5f)
        {
            currentAction = InAiming;
        }
    }

    //Процесс прицеливания
    public override void InAiming()
    {
        if (InStraightView())
        {
            lastMoveTimer.Reset();
            // Seen but out of range drops the aim pose and goes back to following, as does losing
            // sight.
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
                    thisAnimation.CrossFade(shootAnimation.name, 0f);
                    Fire(targetObject.position - thisTransform.position);
                }
            }
        }
        else
        {
            thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
            Follow();
        }
    }

    //Может ли стрельнуть
    public override bool CanShoot()
    {
        // Stamps lastShotTime on success, so the fire-rate clock restarts even when Fire then
        // reloads instead of shooting.
        canShoot = Time.time - lastShotTime;
        if (canShoot > customFireRate)
        {
            lastShotTime = Time.time;
            return true;
        }
        return false;
    }

    //Выстрелить
    public override void Fire(Vector3 aimDirection)
    {
		// With two shells and 1.5 s between allowed shots, shots fire at about 0 and 1.5 s, and
		// the third allowed call, near 3 s, reloads instead.
		if (bulletsLeft > 0)
		{
	        int layerMask = 1 << 11 | 1 << 9 | 1 << 8;
	        Quaternion forwardDir = Quaternion.LookRotation(aimDirection);
	        Vector3 pos = thisTransform.rotation * new Vector3(0f, 1.6f, 0f) + thisTransform.position;
	        Vector3 finalPos = forwardDir * new Vector3(0f, 0f, 0f) + pos;
	        RaycastHit hit = new RaycastHit();
	        directions[0] = thisTransform.TransformDirection(new Vector3(UnityEngine.Random.Range(-disaccuracy, disaccuracy), UnityEngine.Random.Range(-disaccuracy, disaccuracy), 1f));
	        TurnCollidersOff();
	        if (directions.Length > 1)
	        {
                // Integer Random.Range excludes the maximum, so with shootRadius 14 radius is 11
                // to 16.
                radius = UnityEngine.Random.Range(shootRadius - 3, shootRadius + 3);
	        	// Each pellet offset has a large forward part (radius) and a small side part: up,
	        	// down, and four diagonals at ±0.4 height. With the bot facing a target 10 units
	        	// away and radius 14, pellet 1 is about (0, 0.5..1, 24), tilting up roughly 1 to
	        	// 2.4 degrees.
	        	directions[1] = gameObject.transform.TransformDirection(0, UnityEngine.Random.Range(disaccuracy, 1), radius);
	        	directions[2] = gameObject.transform.TransformDirection(0, UnityEngine.Random.Range(-disaccuracy, -1), radius);
	        	directions[3] = gameObject.transform.TransformDirection(UnityEngine.Random.Range(disaccuracy, 1), 0.4f, radius);
	        	directions[4] = gameObject.transform.TransformDirection(UnityEngine.Random.Range(disaccuracy, 1), -0.4f, radius);
	        	directions[5] = gameObject.transform.TransformDirection(UnityEngine.Random.Range(-disaccuracy, -1), 0.4f, radius);
	        	directions[6] = gameObject.transform.TransformDirection(UnityEngine.Random.Range(-disaccuracy, -1), -0.4f, radius);
			}
	        for (int i = 0; i < directions.Length; i++)
	        {
	            if (Physics.Raycast(finalPos, aimDirection + directions[i], out hit, 30, layerMask))
	            {
	                // A layer 9 hit stops that pellet without damage; the other pellets are still
	                // cast.
	                if (hit.collider.gameObject.layer == 9)
	                {
	                    continue;
	                }
	                DamageParams dmg = new DamageParams(thisTransform, hit.point, 20, damage);
	                hit.collider.SendMessage("GetDamage", dmg, SendMessageOptions.DontRequireReceiver);
	            }
	        }
	        TurnCollidersOn();
	        TurnLightOn();
	        if (weaponSound && sound)
			{
				sound.PlayOneShot(weaponSound);
			}
			// A shell is used even when every ray misses.
			bulletsLeft--;
		}
		else
		{
			// The shoot clip InAiming just started is replaced by the reload crossfade.
			Reload();
		}
    }

    //Перезарядить
    public override void Reload()
    {
        if (weaponReloadSound && sound)
        {
            sound.PlayOneShot(weaponReloadSound, 0.5f);
        }
        thisAnimation.CrossFade(reloadAnimation.name);
        Animation weaponAnimation = this.weapon.GetComponent<Animation>();
        if (weaponAnimation)
        {
            weaponAnimation.CrossFade("Reload");
        }
        // Refilled at the start of the reload, so bulletsLeft is already 2 while the clip still
        // plays.
        bulletsLeft = 2;
        lastActionTimer.Reset();
        currentAction = Reloading;
    }

    //Перезаряжаемся
    public override void Reloading()
    {
        // lastActionTimer was reset in Reload, so this waits the reload clip's length before
        // resuming pursuit.
        if (lastActionTimer.Seconds() > thisAnimation[reloadAnimation.name].length)
        {
            Follow();
        }
    }

    public override void TurnLightOn()
    {
        // Cancels every pending Invoke on this component, so the flash lasts 0.05 s from the
        // latest shot.
        CancelInvoke();
        flash.enabled = true;
        int rnd = UnityEngine.Random.Range(0, 360);
        Vector3 euler = muzzle.localEulerAngles;
        euler.z = rnd;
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
        FindTarget();
        thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
        Follow();
    }

    //Получить урон в спину
    public override IEnumerator BackStab(Transform shooter)
    {
        // FrontStab has no yield, so its body runs at this call and StartCoroutine only gets its
        // empty enumerator.
        StartCoroutine(FrontStab(shooter));
        return UnityRuntimeServices.EmptyEnumerator;
    }

    //Получить урон спереди
    public override IEnumerator FrontStab(Transform shooter)
    {
        if (!mainDamageRec.dead)
        {
            currentAction = Wait;
            if (navAgent.enabled)
            {
                navAgent.Stop();
            }
            navAgent.enabled = false;
            thisAnimation.CrossFade(this.frontStabAnimation.name, 0.2f);
            // EndStab runs at 90% of the stab clip, re-enabling and resuming the agent, restoring
            // animations and following.
            Invoke("EndStab", thisAnimation[frontStabAnimation.name].length * 0.9f);
        }
        return UnityRuntimeServices.EmptyEnumerator;
    }

    //Закончить проигрывае анимации попадания
    public override void EndStab()
    {
        thisAnimation.Blend(frontStabAnimation.name, 0, 0.3f);
        navAgent.enabled = true;
        navAgent.Resume();
        ReviveAnimations();
        Follow();
    }
}
