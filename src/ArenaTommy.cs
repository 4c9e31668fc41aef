/*
 * Drives a bot that aims before lobbing ZilGrenade projectiles. AimWeapon halts the nav agent,
 * starts the aim clip and hands control through currentAction to AimingProcess. AimingProcess
 * turns toward the target until the pose settles, then switches to InAiming. InAiming fires while
 * the target is in view and inside the attack radius, paced by CanShoot, and otherwise fades the
 * aim clip out and returns to Follow.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityScript.Lang;

[Serializable]
public class ArenaTommy : ArenaBot
{
    [Header("Tommy Guy Specials")]
    public AnimationClip aimAnimation;
    public AnimationClip shootAnimation;
    public Transform weapon;
    public AudioClip weaponSound;
    public AudioSource sound;
    [HideInInspector]
    public float canShoot;
    [HideInInspector]
    public float disaccuracy = 0.5f;
    [HideInInspector]
    public float lastShotTime = -10f;
    [NonSerialized]
    public float customFireRate = 1.5f;
    [Header("Grenade Setup")]
    public GameObject bulletPrefab;
    public Transform fireSpot;

    public override void LegacyAwake()
    {
        if (aimAnimation)
        {
            thisAnimation.AddClip(aimAnimation, aimAnimation.name);
            // Layers 5 and 6 sit above lower-layer clips, so the aim and shoot clips override them
            // while playing.
            thisAnimation[aimAnimation.name].layer = 5;
        }
        if (shootAnimation)
        {
            thisAnimation.AddClip(shootAnimation, shootAnimation.name);
            thisAnimation[shootAnimation.name].layer = 6;
        }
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
        // Waits 1.5 times the aim clip length before firing is allowed: a 0.8 s clip means 1.2 s.
        if (lastMoveTimer.Seconds() > thisAnimation[aimAnimation.name].length * 1.5f)
        {
            currentAction = InAiming;
        }
    }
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
                    thisAnimation.CrossFade(shootAnimation.name, 0);
                    MakeSingleShot();
                }
            }
        }
        else
        {
            thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
            Follow();
        }
    }
    public override bool CanShoot()
    {
        canShoot = Time.time - lastShotTime;

        // Only a passing check stamps lastShotTime, so failed checks never delay the next shot.
        // The initial -10 lets the first check pass at once.
        if (canShoot > customFireRate)
        {
            lastShotTime = Time.time;
            return true;
        }

        return false;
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

    public override void MakeSingleShot()
    {
        GameObject bullet = Instantiate(bulletPrefab, fireSpot.position, fireSpot.rotation);
        ZilGrenade bulletScript = bullet.GetComponent<ZilGrenade>();
        bulletScript.MakeActive();
        // The impulse of 10 along fireSpot's forward axis sets the throw; the grenade starts its
        // own fuse inside Throw.
        bulletScript.Throw(fireSpot.forward * 10f);
    }
}
