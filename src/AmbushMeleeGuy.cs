/*
 * Melee bot that leaps at a target more than 1.5 units away and otherwise makes a simple attack.
 * The leap runs as the currentAction state until its clip ends, then hands back to Follow.
 */
using System;
using UnityEngine;

[Serializable]
public class AmbushMeleeGuy : ArenaBot
{
	[Header("Player Stab Animations")]
	public AnimationClip frontAni;
	public AnimationClip backAni;
	[Header("Melee Guy Specials")]
	public AnimationClip jumpAttackAnimation;
	public override void LegacyAwake()
	{
		if (jumpAttackAnimation)
		{
			thisAnimation.AddClip(jumpAttackAnimation, jumpAttackAnimation.name);
			thisAnimation[jumpAttackAnimation.name].layer = 10;
		}
	}

	public override void BotAttack()
	{
		// At 1.6 units the bot leaps, and at 1.2 units it strikes in place; unlike
		// AmbushLumberjack, no rage condition applies.
		if (Vector3.Distance(thisTransform.position, targetObject.position) > 1.5f)
		{
			MakeJumpAttack();
		}
		else
		{
			MakeSimpleAttack();
		}
	}

	public override void MakeJumpAttack()
	{
		navAgent.Stop();
		damageDone = false;
		soundManager.MeleeGuyJumpAttack();
		thisAnimation.CrossFade(jumpAttackAnimation.name, 0.1f);
		currentAction = AttackingInAir;
		lastMoveTimer.Reset();
	}

	public override void AttackingInAir()
	{
		navAgent.Move(transform.forward * 3 * Time.deltaTime);
		RotateToTarget();
		// Damage lands once, at 70% of the jump clip, and the jump ends after the full clip
		// length. Each call moves the bot forward by 3 times the frame's deltaTime.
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
}
