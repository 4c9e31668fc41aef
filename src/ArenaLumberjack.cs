/*
 * Melee bot with a timed rage mode on top of ArenaBot, whose currentAction field holds the step
 * the bot is running. LegacyUpdate compares health with rageHealth, a snapshot taken on entering
 * calm mode, and switches to rage, which raises speed, damage and attack distance. After 20
 * seconds on rageTimer, calm mode restores them and retakes the snapshot. In rage, targets beyond
 * 4.5 units get a leaping attack, others a plain swing.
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
public class ArenaLumberjack : ArenaBot
{
    [Header("Melee Guy Specials")]
    public AnimationClip jumpAttackAnimation;

    public bool rageMode;
    public float rageHealth;
    public Timer rageTimer;

    public override void LegacyAwake()
    {
        if (jumpAttackAnimation)
        {
            thisAnimation.AddClip(jumpAttackAnimation, jumpAttackAnimation.name);
            thisAnimation[jumpAttackAnimation.name].layer = 10;
        }
    }

    public override void setBotUp()
    {
        // rageTimer must exist before SetRageMode resets it.
        rageHealth = mainDamageRec.health;
        rageTimer = new Timer();
        FindTarget();
        SetCalmMode();
    }

    //Обновление состояния
    public override void LegacyUpdate()
    {
        if (!rageMode)
        {
            // Rage starts once health is more than a quarter of defaultHealth below rageHealth:
            // defaultHealth 100 and rageHealth 90 trigger below 65.
            if (mainDamageRec.health < rageHealth - mainDamageRec.defaultHealth * 0.25f)
            {
                SetRageMode();
            }
        }
        else if (rageTimer.Seconds() > 20)
        {
            SetCalmMode();
        }
    }

    //Когда тебя бьют
    public override void GetHit(Transform shooter)
    {
        if (mainDamageRec.dead)
        {
            return;
        }
        // Restarting lastMoveTimer mid-leap also restarts AttackingInAir's timing; currentAction
        // itself is left alone, so a hit does not interrupt an attack.
        lastMoveTimer.Reset();
        //Отыгрывание анимации получения урона
        thisAnimation.Blend(getHitAnimations[UnityEngine.Random.Range(0, getHitAnimations.Length)].name, 1f, 0.3f);
        soundManager.HitSound();
    }

         //Режим спокойствия
    public override void SetCalmMode()
    {
        rageHealth = mainDamageRec.health;
        navAgent.speed = walkSpeed;
        rageMode = false;
        damage = 20;
        attackDistance = 1.2f;
    }

    //Режим агрессии
    public override void SetRageMode()
    {
        navAgent.speed = runSpeed;
        rageMode = true;
        rageTimer.Reset();
        damage = 45;
        attackDistance = 5f;
    }
    
    //Атаковать цель
    public override void BotAttack()
    {
        if (Vector3.Distance(thisTransform.position, targetObject.position) > 4.5f && rageMode)
        {
            MakeJumpAttack();
        }
        else
        {
            MakeSimpleAttack();
        }
    }

    //Прыгнуть на врага
    public override void MakeJumpAttack()
    {
        navAgent.Stop();
        damageDone = false;
        soundManager.MeleeGuyJumpAttack();
        thisAnimation.CrossFade(this.jumpAttackAnimation.name, 0.1f);
        currentAction = AttackingInAir;
        lastMoveTimer.Reset();
    }

    //Действие когда прыгнул
    public override void AttackingInAir()
    {
        // 5 units per second forward while airborne.
        navAgent.Move(transform.forward * 5 * Time.deltaTime);
        RotateToTarget();
        // Damage lands once, at 70% of the jump clip on lastMoveTimer (0.7 s for a 1 s clip);
        // after the full clip the agent resumes and the bot follows.
        if (!damageDone && lastMoveTimer.Seconds() > thisAnimation[jumpAttackAnimation.name].length * 0.7f)
        {
            HurtTarget();
            damageDone = true;
        }
        else if (lastMoveTimer.Seconds() > thisAnimation[jumpAttackAnimation.name].length)
        {
            navAgent.Resume();
            Follow();
            // Set back to 1.2 here and in MakeSimpleAttack, so rage's 5-unit reach holds only
            // until the first attack after SetRageMode.
            attackDistance = 1.2f;
        }
    }

    public override void MakeSimpleAttack()
    {
        attackDistance = 1.2f;
        if (navAgent.enabled)
        {
            navAgent.Stop();
        }
        damageDone = false;
        int index = UnityEngine.Random.Range(0, attackAnimations.Length);
        //Звук удара
        soundManager.MeleeGuyAttack(0);
        thisAnimation.CrossFade(this.attackAnimations[index].name, 0.1f);
        currentAction = MakingSimpleAttack;
        lastActionTimer.Reset();
    }

    //Получить урон в спину
    public override IEnumerator BackStab(Transform shooter)
    {
        // FrontStab has no yield, so its body runs at this call; the same reaction serves hits
        // from behind.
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
            // The agent stays disabled until EndStab, due at 90% of the stab clip, turns it back
            // on.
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
