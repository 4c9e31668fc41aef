/*
 * Ranged bot that stops and turns toward its target for an aiming delay, then fires single hitscan
 * shots at a fixed rate while the target stays in straight view and attack range; losing either
 * sends it back to following. Each shot is one raycast with random spread, then a muzzle flash
 * that TurnLightOff clears 0.05 s later, plus an optional sound.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UnityScript.Lang;

[Serializable]
public class ArenaPistolGuy : ArenaBot
{
    [Header("Pistol Guy Specials")]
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

    public ArenaPistolGuy()
    {
        disaccuracy = 0.5f;
        // -10 lets the first CanShoot call pass at once.
        lastShotTime = -10f;
		customFireRate = 0.7f;
    }

    //Инициализация до старта
    public override void LegacyAwake()
    {
        if (aimAnimation)
		{
			thisAnimation.AddClip(aimAnimation, aimAnimation.name);
			// Layers 5 and 6 put the shoot clip above the aim clip when both play.
			thisAnimation[aimAnimation.name].layer = 5;
		}
		if (shootAnimation)
		{
			thisAnimation.AddClip(shootAnimation, shootAnimation.name);
			thisAnimation[shootAnimation.name].layer = 6;
		}
		directions = new Vector3[1];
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
        // Aiming takes 1.5 times the aim clip: a 0.4 s clip gives 0.6 s of turning before
        // InAiming.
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
        // A true result stamps lastShotTime, so the call itself spends the shot; with
        // customFireRate 0.7, shots are more than 0.7 s apart.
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
        int layerMask = 1 << 11 | 1 << 9 | 1 << 8;
        Quaternion forwardDir = Quaternion.LookRotation(aimDirection);
        // The ray starts 1.6 units along the bot's local up axis from its position.
        Vector3 pos = thisTransform.rotation * new Vector3(0f, 1.6f, 0f) + thisTransform.position;
        Vector3 finalPos = forwardDir * new Vector3(0f, 0f, 0f) + pos;
        RaycastHit hit = new RaycastHit();
        // Adds the bot's forward plus up to 0.5 of side and vertical jitter to the unnormalised
        // aimDirection, so spread narrows with distance: a target 10 units ahead gives about
        // (±0.5, ±0.5, 11), under 3 degrees off.
        directions[0] = thisTransform.TransformDirection(new Vector3(UnityEngine.Random.Range(-disaccuracy, disaccuracy), UnityEngine.Random.Range(-disaccuracy, disaccuracy), 1f));
        TurnCollidersOff();
        for (int i = 0; i < directions.Length; i++)
        {
            if (Physics.Raycast(finalPos, aimDirection + directions[i], out hit, 30, layerMask))
            {
                // Raycast stops at the first hit on layers 11, 9 or 8; a layer 9 hit takes the
                // shot with no damage.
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
    }

    public override void TurnLightOn()
    {
        // Clears every pending Invoke on this component, so an earlier shot's TurnLightOff cannot
        // cut this flash short.
        CancelInvoke();
        flash.enabled = true;
        int rnd = UnityEngine.Random.Range(0, 360);
        Vector3 euler = muzzle.localEulerAngles;
        // A random 0 to 359 degree roll of the muzzle on each shot.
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
}
