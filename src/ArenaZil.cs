/*
 * Drives a bot that punches a target within 1.5 units and otherwise plays a shoot clip while
 * turning to face it, returning to Follow when the clip ends. Punches, whether from close range or
 * in reply to a stab, go through HitPlayer and BreakingOutProcess and are timed by
 * lastActionTimer. Shooting is timed by lastMoveTimer. Stabs cost 30 health and each grenade throw
 * costs 10, with death only once health drops below zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityScript.Lang;

[Serializable]
public class ArenaZil : ArenaBot
{
    [Header("Zil Specials")]
    public AnimationClip shootAnimation;
    public AnimationClip punchAnimation;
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
        if (shootAnimation)
        {
            thisAnimation.AddClip(shootAnimation, shootAnimation.name);
            thisAnimation[shootAnimation.name].layer = 6;
        }
        if (punchAnimation)
        {
            thisAnimation.AddClip(punchAnimation, punchAnimation.name);
            thisAnimation[punchAnimation.name].layer = 7;
        }
        sound = GetComponent<AudioSource>();
    }

    public override void BotAttack()
    {
        ShootAction();
    }

    public override void ShootAction()
    {
        // At under 1.5 units the punch replaces the shot and the rest of this method is skipped.
        if (Vector3.Distance(thisTransform.position, targetObject.position) < 1.5f)
        {
            HitPlayer();
            return;
        }

        thisAnimation.CrossFade(shootAnimation.name, 0.1f);
        if (navAgent.enabled)
        {
            navAgent.Stop();
        }
        lastMoveTimer.Reset();
        currentAction = ShootProcess;
    }

    public override void ShootProcess()
    {
        RotateToTarget();
        // Waits exactly one length of the shoot clip before resuming pursuit.
        if (lastMoveTimer.Seconds() > thisAnimation[shootAnimation.name].length)
        {
            Follow();
        }
    }

    public override bool CanShoot()
    {
        canShoot = Time.time - lastShotTime;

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
        Follow();
    }

    public override void GetHit(Transform shooter)
    {
        if (mainDamageRec.dead)
        {
            return;
        }
        // Random.Range with integers excludes its upper bound, so every entry of getHitAnimations
        // can be chosen. The array needs at least one clip.
        thisAnimation.CrossFade(getHitAnimations[UnityEngine.Random.Range(0, getHitAnimations.Length)].name, 0.1f);
        soundManager.HitSound();
    }

    public override IEnumerator FrontStab(Transform shooter)
    {
        // BackStab has no yield, so its whole body runs during this call, and a front stab costs
        // the same 30 health as a back stab.
        StartCoroutine(BackStab(shooter));
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public override IEnumerator BackStab(Transform shooter)
    {
        if (navAgent.enabled)
        {
            navAgent.Stop();
        }
        mainDamageRec.health -= 30f;
        // The test is strictly below zero. At 30 health the bot drops to 0, survives and punches
        // back; at 20 it drops to -10 and dies.
        if (mainDamageRec.health < 0)
        {
            mainDamageRec.Kill();
        } else
        {
            HitPlayer();
        }
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public override void HitPlayer()
    {
        thisAnimation.CrossFade(punchAnimation.name, 0.2f);
        lastActionTimer.Reset();
        currentAction = BreakingOutProcess;
    }

    public override void BreakingOutProcess()
    {
        RotateToTarget();
        if (lastActionTimer.Seconds() > thisAnimation[punchAnimation.name].length)
        {
            Follow();
        }
    }

    public override void MakeSingleShot()
    {
        // Each throw costs the bot 10 of its own health and can kill it, after which the grenade
        // is still spawned.
        mainDamageRec.health -= 10f;
        if (mainDamageRec.health < 0)
        {
            mainDamageRec.Kill();
        }
        GameObject bullet = Instantiate(bulletPrefab, fireSpot.position, fireSpot.rotation);
        ArenaZilGrenade bulletScript = bullet.GetComponent<ArenaZilGrenade>();
        bulletScript.MakeActive();
        bulletScript.Throw(fireSpot.forward * 7f);
    }
}
