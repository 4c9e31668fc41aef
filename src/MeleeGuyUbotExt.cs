/*
 * Implements a melee enemy on top of Ubot by overriding setup, patrol, pursuit, attack, death and
 * revive hooks. Each behaviour is a state method assigned to currentAction and timed by
 * lastMoveTimer against the length of the playing clip. Damage is dealt at a fraction of the clip,
 * and pursuit resumes when the clip ends. Each simple attack rolls whether the next attack becomes
 * a jump attack. A front stab is survived with a 50-health penalty while health is above 50, and
 * kills otherwise.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections;

[System.Serializable]
public class MeleeGuyUbotExt : Ubot
{
    [HideInInspector]
    public bool inMoodToJump;
    [HideInInspector]
    public bool damageDone;
    [HideInInspector]
    public int attackIndex = 1;
    public int damage = 10;
    public AnimationClip jumpAttackAnimation;
    public AnimationClip simpleAttackAnimation01;
    public AnimationClip simpleAttackAnimation02;
    public AnimationClip frontStabDodgeAnimation;
    public AnimationClip playerStabDodgeAnimation;

    /// <summary>
    /// Configures the animation manager before reading completeTurnTime from it. Also sets up
    /// components, timers, nav paths, a random mask and a random patrol target, then idles unless
    /// waitAtStart is set.
    /// </summary>
    public override void OnFirstStart()
    {
        gameObject.tag = @"Gangster";
        aniManager = GetComponent<UbotAnimation>();
        aniManager.walkSpeed = walkSpeed;
        aniManager.runSpeed = runSpeed;
        aniManager.ManualSetup();
        completeTurnTime = aniManager.GetTurnTime();
        blobShadow = transform.Find("metarig/BlobShadowProjector");
        head = transform.Find("metarig/hips/spine/chest/neck/head");
        if (randomPart)
        {
            randomPartMeshFilter = randomPart.GetComponent<MeshFilter>();
            // The integer Random.Range excludes its upper bound, so any mask index from 0 to
            // Length-1 can be picked.
            randomPartMeshFilter.mesh = mask[Random.Range(0, mask.Length)];
        }
        mainDamageRec = GetComponent<MainDamageReciever>();
        mainDamageRec.weapon = randomPart;
        mainDamageRec.wasBornInEditor = wasBornInEditor;
        navAgent = GetComponent<NavMeshAgent>();
        lastMoveTimer = new Timer();
        lastMoveTimer.Reset();
        lastTimeEnemyWasSeen = new Timer();
        lastStuckTime = new Timer();
        // Without patrol points, this only logs, and targetObject is left as it was.
        if (!patrolPoints)
        {
            Debug.Log(@"there is no patrol points. Using random points");
        }
        else
        {
            targetObject = patrolPoints.transform.GetChild(Random.Range(0, patrolPoints.transform.childCount));
        }
        soundManager = GetComponent<AISoundManager>();
        path = new NavMeshPath();
        testPath = new NavMeshPath();
        if (!waitAtStart)
        {
            Idle();
        }
    }

    public override void Start()
    {
        // Start only registers the custom clips; the rest of the setup lives in OnFirstStart.
        AddCustomAnimations();
    }

    public override void AddCustomAnimations()
    {
        aniManager.AssignCustomAnimation(jumpAttackAnimation, 16);
        aniManager.AssignCustomAnimation(simpleAttackAnimation01, 16);
        aniManager.AssignCustomAnimation(simpleAttackAnimation02, 16);
        aniManager.AssignCustomAnimation(frontStabDodgeAnimation, 20);
    }

    public override void Patroling()
    {
        if (FoundEnemy())
        {
            StartPursuit();
        }
        else
        {
            // On arrival within 3 units, the enemy idles only if it has not been disturbed for
            // more than 10 s. Otherwise it picks a new patrol.
            if (ArrivedAtPosition(3))
            {
                if (!(lastDisturbTime.Seconds() <= 10))
                {
                    // Above walkSpeed + 0.5 (2.5 for walkSpeed 2), the enemy is treated as
                    // running, so it plays a stop first and queues Idle.
                    if (!(navAgent.velocity.magnitude <= walkSpeed + 0.5f))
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
    }

    public override void StartPursuit()
    {
        // Without enemyMustRun, the enemy chases whatever destinationPosition already holds.
        if (enemyMustRun)
        {
            targetObject = LevelControl.player.transform;
            destinationPosition = targetObject.position;
        }
        enemyIsWaitingAtPlace = false;
        navAgent.enabled = true;
        currentAction = Pursuiting;
        navAgent.speed = runSpeed;
        Navigate(destinationPosition);
    }

    public virtual void MakeJumpAttack()
    {
        // Pathing is stopped, but AttackingInAir still pushes the agent forward at 3 units per
        // second.
        navAgent.Stop();
        damageDone = false;
        soundManager.MeleeGuyJumpAttack();
        aniManager.thisAnimation.CrossFade(@"MgJumpAttack", 0.1f);
        currentAction = AttackingInAir;
        lastMoveTimer.Reset();
    }

    public virtual void AttackingInAir()
    {
        navAgent.Move(transform.forward * 3 * Time.deltaTime);
        RotateToTarget();
        // The hit lands at 70% of the clip and pursuit resumes at its end. For a 1 s clip, that is
        // 0.7 s and 1.0 s. The else-if skips the end check on the frame the hit lands.
        if (!damageDone && !(lastMoveTimer.Seconds() <= aniManager.thisAnimation[@"MgJumpAttack"].length * 0.7f))
        {
            HurtTarget();
            damageDone = true;
        }
        else if (!(lastMoveTimer.Seconds() <= aniManager.thisAnimation[@"MgJumpAttack"].length))
        {
            navAgent.Resume();
            StartPursuit();
        }
    }

    public override void MakeSimpleAttack()
    {
        // The mood rolled by the last attack makes this one a leap.
        if (inMoodToJump)
        {
            inMoodToJump = false;
            MakeJumpAttack();
            return;
        }
        damageDone = false;
        // The integer Random.Range(-1, 1) yields -1 or 0, so a jump attack is queued half the
        // time. The attackIndex roll yields 1 or 2, choosing Attack01 or Attack02.
        inMoodToJump = 0 > Random.Range(-1, 1);
        attackIndex = Random.Range(1, 3);
        soundManager.MeleeGuyAttack(attackIndex);
        aniManager.thisAnimation.CrossFade(@"Attack0" + attackIndex, 0.2f);
        currentAction = MakingSimpleAttack;
        lastMoveTimer.Reset();
    }

    public virtual void MakingSimpleAttack()
    {
        RotateToTarget();
        // Timing uses the length of the attack clip that was picked.
        if (!damageDone && !(lastMoveTimer.Seconds() <= aniManager.thisAnimation[@"Attack0" + attackIndex].length * 0.5f))
        {
            HurtTarget();
            damageDone = true;
        }
        else if (!(lastMoveTimer.Seconds() <= aniManager.thisAnimation[@"Attack0" + attackIndex].length))
        {
            StartPursuit();
        }
    }

    public virtual void HurtTarget()
    {
        // Only targets closer than 2 units are hurt. The target must have a GetDamage receiver,
        // because this SendMessage requires one.
        if (!(Vector3.Distance(transform.position, targetObject.position) >= 2))
        {
            soundManager.MeleeHit();
            DamageParams damageParams = new DamageParams(transform, targetObject.position + new Vector3(0, 1.5f, 0), 50, damage);
            targetObject.SendMessage(@"GetDamage", damageParams);
            LoudSphere(5, 1);
        }
    }

    public virtual void LoudSphere(float radius, float panicForce)
    {
        SoundParemeters soundParams = new SoundParemeters(transform, panicForce);
        // 8192 is layer 13 only. Every collider on that layer within the radius is sent HearSound
        // with the given panic force.
        int layerMask = 8192;
        Collider[] colliders = Physics.OverlapSphere(transform.position, radius, layerMask);
        int index = 0;
        int count = colliders.Length;
        for (; index < count; ++index)
        {
            Collider collider = colliders[index];
            collider.SendMessage(@"HearSound", soundParams, SendMessageOptions.DontRequireReceiver);
        }
    }

    public override void Disaim()
    {
    }

    public virtual void KillMain()
    {
        // Acts only while alive: it cancels pending Invoke calls, stops navigation and hides the
        // shadow.
        if (!mainDamageRec.dead)
        {
            aniManager.headTarget = null;
            soundManager.DieSound();
            currentAction = Wait;
            navAgent.enabled = false;
            CancelInvoke();
            currentAction = Wait;
            blobShadow.gameObject.SetActive(false);
        }
    }

    public override void TurnToTarget(Transform newTarget)
    {
        // Disabling the agent hands movement control fully to TurningToTarget.
        navAgent.enabled = false;
        lastMoveTimer.Reset();
        targetObject = newTarget;
        currentAction = TurningToTarget;
    }

    public override IEnumerator FrontStab(Transform shooter)
    {
        // Above 50 health, the enemy dodges and loses 50 after the clip. Example: 120 goes to 70,
        // then to 20, and the third front stab kills.
        if (!(mainDamageRec.health <= 50))
        {
            soundManager.HitSound();
            currentAction = Wait;
            navAgent.enabled = false;
            // Resets the clip to its start so a repeat dodge plays from the beginning.
            aniManager.thisAnimation[@"MgFrontStabDodge"].normalizedTime = 0;
            aniManager.thisAnimation.CrossFade(@"MgFrontStabDodge", 0.2f);
            LerpPosRotInv(shooter);
            yield return new WaitForSeconds(aniManager.thisAnimation[@"MgFrontStabDodge"].length);
            mainDamageRec.health = mainDamageRec.health - 50;
            mainDamageRec.GenerateBlood();
            // Fades the dodge clip out over 0.2 s before pursuit resumes.
            aniManager.thisAnimation.Blend(@"MgFrontStabDodge", 0, 0.2f);
            navAgent.enabled = true;
            StartPursuit();
        }
        else
        {
            currentAction = Wait;
            navAgent.enabled = false;
            aniManager.headTarget = null;
            aniManager.AnimateFrontStab();
            LerpPosRotInv(shooter);
            yield return new WaitForSeconds(aniManager.thisAnimation[@"FrontStab"].length);
            mainDamageRec.Kill();
            mainDamageRec.GenerateBlood();
            aniManager.ReviveAnimations();
        }
    }

    public override AnimationClip ReturnFrontstabAnimation()
    {
        // Uses the same 50-health threshold as FrontStab, so the clip returned here matches the
        // enemy's reaction.
        return mainDamageRec.health <= 50 ? aniManager.standartAnimations.playerFrontStabAni : playerStabDodgeAnimation;
    }

    public override void MainRevive()
    {
        // Reviving picks new patrol points and a fresh mask, restores health state and animations,
        // then idles.
        SetPatrolPoints();
        if (randomPart)
        {
            randomPartMeshFilter.mesh = mask[Random.Range(0, mask.Length)];
        }
        mainDamageRec.Revive();
        blobShadow.gameObject.SetActive(true);
        aniManager.AssignAnimations();
        aniManager.ReviveAnimations();
        Idle();
    }

}
