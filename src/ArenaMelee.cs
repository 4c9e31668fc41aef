/*
 * Melee bot that leaps at targets farther than 1.5 units and swings at closer ones, relying on
 * ArenaBot for the plain attack.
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
public class ArenaMelee : ArenaBot
{
    [Header("Melee Guy Specials")]
    public AnimationClip jumpAttackAnimation;
    
    //Инициализация до старта
    public override void LegacyAwake()
    {
        if (jumpAttackAnimation)
        {
            // Layer 10 gives the jump clip weight priority over clips on lower layers while it
            // plays.
            thisAnimation.AddClip(jumpAttackAnimation, jumpAttackAnimation.name);
            thisAnimation[jumpAttackAnimation.name].layer = 10;
        }
    }

    //Атаковать цель
    public override void BotAttack()
    {
        if (Vector3.Distance(thisTransform.position, targetObject.position) > 1.5f)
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
        // A slower leap than the Lumberjack's, 3 units per second; damage lands once at 70% of the
        // clip, and after the full clip the bot resumes and follows, with attackDistance
        // untouched.
        navAgent.Move(transform.forward * 3 * Time.deltaTime);
        RotateToTarget();
        if (!damageDone && lastMoveTimer.Seconds() > thisAnimation[jumpAttackAnimation.name].length * 0.7f)
        {
            HurtTarget();
            damageDone = true;
        }
        else if (lastMoveTimer.Seconds() > thisAnimation[jumpAttackAnimation.name].length)
        {
            navAgent.Resume();
            Follow();
        }
    }
}
