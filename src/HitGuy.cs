/*
 * Melee enemy behaviour built on Ubot. Its methods move the bot between patrol, pursuit, timed
 * attacks, turning and waiting by setting currentAction to the method for the next state.
 * OnFirstStart wires up the UbotAnimation rig, NavMeshAgent, timers and sound manager, and Start's
 * attack-clip setup relies on that being done. Each attack picks a random clip. HurtTarget damages
 * a target at close range and alerts nearby listeners through LoudSphere. KillMain, MainRevive and
 * the FrontStab coroutine handle death, revival and being stabbed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public partial class HitGuy : Ubot
{
    /// <summary>
    /// Reset to false when each attack starts, so a value from one attack doesn't carry into the
    /// next.
    /// </summary>
    [HideInInspector]
    public bool damageDone;

    /// <summary>
    /// Passed as the last DamageParams argument on each hit that HurtTarget lands.
    /// </summary>
    public int damage = 30;

    /// <summary>
    /// Each clip is registered on animation layer 16 under its own name and chosen at random per
    /// attack; its index also picks the attack sound.
    /// </summary>
    public AnimationClip[] attackAnimations;

    /// <summary>
    /// Length in seconds of the attack clip now playing; MakingSimpleAttack waits this long before
    /// resuming pursuit.
    /// </summary>
    public float animationTime;

    public override void OnFirstStart()
    {
        gameObject.tag = "Gangster";
        aniManager = GetComponent<UbotAnimation>();
        aniManager.walkSpeed = walkSpeed;
        aniManager.runSpeed = runSpeed;
        // Rig bones are found by fixed paths under metarig, so a model with another hierarchy
        // leaves these transforms null.
        aniManager.lLeg = transform.Find("metarig/Hips/LeftUpLeg");
        aniManager.rLeg = transform.Find("metarig/Hips/RightUpLeg");
        aniManager.spine = transform.Find("metarig/Hips/Spine");
        aniManager.head = transform.Find("metarig/Hips/Spine/Spine1/Spine2/Neck/Head");
        // ManualSetupLegacy keeps the bones assigned above and registers the standard clips;
        // GetTurnTime reads one of those clips, so this call must come first.
        aniManager.ManualSetupLegacy();
        completeTurnTime = aniManager.GetTurnTime();
        blobShadow = transform.Find("metarig/BlobShadowProjector");
        head = transform.Find("metarig/Hips/Spine/Spine1/Spine2/Neck/Head");
        mainDamageRec = GetComponent<MainDamageReciever>();
        mainDamageRec.wasBornInEditor = wasBornInEditor;
        navAgent = GetComponent<NavMeshAgent>();
        lastMoveTimer = new Timer();
        lastMoveTimer.Reset();
        lastTimeEnemyWasSeen = new Timer();
        lastStuckTime = new Timer();
        // With patrol points, the first target is a random child: Random.Range with int arguments
        // excludes the upper bound, so any index from 0 to childCount - 1 can come up.
        if(!patrolPoints)
        {
            Debug.Log("there is no patrol points. Using random points");
        }
        else
        {
            targetObject = patrolPoints.transform.GetChild(UnityEngine.Random.Range(0, patrolPoints.transform.childCount));
        }

        soundManager = GetComponent<AISoundManager>();
        path = new NavMeshPath();
        testPath = new NavMeshPath();
        // When waitAtStart is set, no initial state is entered here.
        if(!waitAtStart)
        {
            Idle();
        }
    }

    /// <summary>
    /// Only registers the attack clips; aniManager and its Animation component must already be set
    /// up by OnFirstStart.
    /// </summary>
    public override void Start()
    {
        AddCustomAnimations();
    }

    public override void AddCustomAnimations()
    {
        // Clips are keyed by name, so two clips with the same name would share one animation
        // state.
        for(int i = 0; i < attackAnimations.Length; i++)
        {
            aniManager.AssignCustomAnimation(attackAnimations[i], 16);
        }
    }

    public override void Patroling()
    {
        if(FoundEnemy())
        {
            StartPursuit();
        }
        else if(ArrivedAtPosition(3f))
        {
            // Within 3 units of the goal: more than 10 seconds after the last disturbance the bot
            // settles into Idle, otherwise it picks a new patrol point.
            if(lastDisturbTime.Seconds() > 10f)
            {
                // Moving faster than walking pace (e.g. above 1.5 with walkSpeed 1) counts as
                // running, so the stop animation plays first and Idle is queued in nextAction
                // instead of being entered at once.
                if(navAgent.velocity.magnitude > walkSpeed + 0.5f)
                {
                    StopFromRun();
                    nextAction = Idle;
                }
                else
                {
                    Idle();
                }
            }
            else
            {
                StartPatrol();
            }
        }
    }

    public override void StartPursuit()
    {
        // With enemyMustRun the bot chases the player's current position; otherwise it heads for
        // whatever destinationPosition already holds.
        if(enemyMustRun)
        {
            targetObject = LevelControl.player.transform;
            destinationPosition = targetObject.position;
        }

        enemyIsWaitingAtPlace = false;
        // Re-enabled because TurnToTarget, FrontStab and KillMain switch the agent off, and a
        // disabled NavMeshAgent can't navigate.
        navAgent.enabled = true;
        currentAction = Pursuiting;
        navAgent.speed = runSpeed;
        Navigate(destinationPosition);
    }

    public override void MakeSimpleAttack()
    {
        damageDone = false;
        int attackId;
        // Int Range excludes the top, so attackId is a valid index; the same id selects the
        // matching attack sound.
        attackId = UnityEngine.Random.Range(0, attackAnimations.Length);
        soundManager.MeleeGuyAttack(attackId);
        aniManager.thisAnimation.CrossFade(attackAnimations[attackId].name, 0.1f);
        animationTime = attackAnimations[attackId].length;
        currentAction = MakingSimpleAttack;
        // Restarted so MakingSimpleAttack measures time since this attack began, e.g. a 1.2 s clip
        // returns to pursuit on the first check after 1.2 s.
        lastMoveTimer.Reset();
    }

    public override void MakingSimpleAttack()
    {
        RotateToTarget();
        if(lastMoveTimer.Seconds() > animationTime)
        {
            StartPursuit();
        }
    }

    public override void HurtTarget()
    {
        // Damage only lands if the target is still under 2 units away when this runs, so a target
        // that stepped back is missed.
        if(Vector3.Distance(transform.position, targetObject.position) < 2)
        {
            soundManager.MeleeHit();
            // The hit point is raised 1.5 units above the target's origin.
            DamageParams damageData = new DamageParams(transform, targetObject.position + new Vector3(0f, 1.5f, 0f), 50, damage);
            targetObject.SendMessage("GetDamage", damageData);
            // A landed hit also alerts listeners within 5 units with panic force 1.
            LoudSphere(5, 1);
        }
    }

    public override void LoudSphere(float radius, float panicForce)
    {
        SoundParemeters soundParams = new SoundParemeters(transform, panicForce);
        int layerMask;
        // The mask limits the overlap test to the layers whose bits are set, so colliders on other
        // layers never hear the sound.
        layerMask = 8192;
        Collider[] hittedColliders;
        hittedColliders = Physics.OverlapSphere(transform.position, radius, layerMask);
        for(int i = 0; i < hittedColliders.Length; i++)
        {
            Collider col = hittedColliders[i];
            // DontRequireReceiver skips colliders with no HearSound handler without an error; an
            // object with several colliders in range gets the message once per collider.
            col.SendMessage("HearSound", soundParams, SendMessageOptions.DontRequireReceiver);
        }
    }

    public override void Disaim()
    {
    }

    public override void KillMain()
    {
        // Guarded so a bot already marked dead doesn't replay the death sound or tear down again.
        if(!mainDamageRec.dead)
        {
            aniManager.headTarget = null;
            soundManager.DieSound();
            currentAction = Wait;

            navAgent.enabled = false;
            // CancelInvoke with no arguments cancels every pending Invoke on this component.
            CancelInvoke();
            currentAction = Wait;
            blobShadow.gameObject.SetActive(false);
        }
    }

    public override void TurnToTarget(Transform newTarget)
    {
        // The agent is switched off so it doesn't keep steering while the bot turns in place;
        // StartPursuit turns it back on.
        navAgent.enabled = false;
        lastMoveTimer.Reset();
        targetObject = newTarget;
        currentAction = TurningToTarget;
    }

    public override void MainRevive()
    {
        // Undoes KillMain: restores patrol points, the damage receiver, agent and shadow, then
        // re-registers the standard clips and returns the animator to its Free routine before
        // Idle.
        SetPatrolPoints();
        mainDamageRec.Revive();
        navAgent.enabled = true;
        blobShadow.gameObject.SetActive(true);
        aniManager.AssignAnimations();
        aniManager.ReviveAnimations();
        Idle();
    }

    public override IEnumerator FrontStab(Transform shooter)
    {
        // A bot already dead ends the coroutine at once without playing anything.
        if(!mainDamageRec.dead)
        {
            aniManager.thisAnimation.Stop();
            aniManager.ReleaseHeadTarget();
            currentAction = Wait;
            // Stop is called only on an enabled agent, then the agent is switched off so it can't
            // move the bot during the stab animation.
            if(navAgent.enabled)
            {
                navAgent.Stop();
            }

            navAgent.enabled = false;
            aniManager.AnimateFrontStab();
            LerpPosRotInv(shooter);
            // Waits 90% of the FrontStab clip, e.g. 1.8 s for a 2 s clip, before resolving the
            // stab.
            yield return new WaitForSeconds(aniManager.thisAnimation["FrontStab"].length * 0.9f);
            // Reactions that include the front kill the bot; any other reaction survives, restores
            // navigation and turns toward the shooter.
            if(stabReaction == StabReactions.BothSides || stabReaction == StabReactions.FrontOnly)
            {
                aniManager.thisAnimation.Stop();
                mainDamageRec.Kill();
                mainDamageRec.GenerateBlood();
                aniManager.ReviveAnimations();
            }
            else
            {
                // The agent has to be enabled again before Resume.
                navAgent.enabled = true;
                navAgent.Resume();
                aniManager.ReviveAnimations();
                TurnToTarget(shooter);
                yield break;
            }
            yield break;
        }
    }
}
