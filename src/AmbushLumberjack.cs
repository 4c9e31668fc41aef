/*
 * Melee bot that enters a timed rage after losing enough health, and in rage leaps at distant
 * targets. LegacyUpdate switches modes using the rageHealth baseline and rageTimer. Each mode sets
 * speed, damage and attackDistance, which BotAttack reads to choose between a jump and a simple
 * attack. Attacks and stabs hand off control by storing the next state method in currentAction.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class AmbushLumberjack : ArenaBot
{
	[Header("Lumberjack Specials")]
	public AnimationClip jumpAttackAnimation;
	public bool rageMode;
	/// <summary>
	/// Rage starts once health falls more than a quarter of defaultHealth below this baseline. For
	/// example, with defaultHealth 100 and a baseline of 80, rage triggers below 55. SetCalmMode
	/// resets the baseline to the current health.
	/// </summary>
	public float rageHealth;
	public Timer rageTimer;
	[Header("Player Stab Animations")]
	public AnimationClip frontAni;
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
		rageHealth = mainDamageRec.health;
		rageTimer = new Timer();
		FindTarget();
		SetCalmMode();
	}

	public override void LegacyUpdate()
	{
		if (!rageMode)
		{
			if (mainDamageRec.health < rageHealth - mainDamageRec.defaultHealth * 0.25f)
			{
				SetRageMode();
			}
		}
		else if (rageTimer.Seconds() > 10)
		{
			SetCalmMode();
		}
	}

	public override void GetHit(Transform shooter)
	{
		if (mainDamageRec.dead)
		{
			return;
		}
		// This restarts the timer that AttackingInAir measures, so a hit in mid-jump delays both
		// the damage moment and the landing.
		lastMoveTimer.Reset();
		soundManager.HitSound();
	}

	public override void SetCalmMode()
	{
		rageHealth = mainDamageRec.health;
		navAgent.speed = walkSpeed;
		rageMode = false;
		damage = 20;
		attackDistance = 1.2f;
	}

	public override void SetRageMode()
	{
		navAgent.speed = runSpeed;
		rageMode = true;
		rageTimer.Reset();
		damage = 45;
		attackDistance = 5f;
	}

	public override void BotAttack()
	{
		if (rageMode && Vector3.Distance(thisTransform.position, targetObject.position) > 4.5f)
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
		navAgent.Move(transform.forward * 5 * Time.deltaTime);
		RotateToTarget();
		// Damage lands once, at 70% of the clip (0.7 s into a 1 s clip). After the full clip
		// length the jump ends, and attackDistance drops back to melee range even while rage is
		// still on.
		if (!damageDone && lastMoveTimer.Seconds() > thisAnimation[jumpAttackAnimation.name].length * 0.7f)
		{
			HurtTarget();
			damageDone = true;
		}
		else if (lastMoveTimer.Seconds() > thisAnimation[jumpAttackAnimation.name].length)
		{
			navAgent.Resume();
			Follow();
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
		int index = Random.Range(0, attackAnimations.Length);
		soundManager.MeleeGuyAttack(0);
		thisAnimation.CrossFade(attackAnimations[index].name, 0.1f);
		currentAction = MakingSimpleAttack;
		lastActionTimer.Reset();
	}

	public override System.Collections.IEnumerator BackStab(Transform shooter)
	{
		// Back stabs reuse the front stab. FrontStab has no yield, so its body runs at this call
		// and StartCoroutine only receives an empty enumerator.
		StartCoroutine(FrontStab(shooter));
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	public override System.Collections.IEnumerator FrontStab(Transform shooter)
	{
		if (!mainDamageRec.dead)
		{
			LerpPosRotInv(shooter);
			currentAction = Wait;
			if (navAgent.enabled)
			{
				navAgent.Stop();
			}
			navAgent.enabled = false;
			thisAnimation.CrossFade(frontStabAnimation.name, 0.2f);
			// EndStab runs at 90% of the stab clip, for example 1.8 s into a 2 s clip.
			Invoke("EndStab", thisAnimation[frontStabAnimation.name].length * 0.9f);
		}
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	public override void EndStab()
	{
		thisAnimation.Blend(frontStabAnimation.name, 0, 0.3f);
		navAgent.enabled = true;
		navAgent.Resume();
		ReviveAnimations();
		Follow();
	}

	public override AnimationClip ReturnBackstabAnimation()
	{
		return frontAni;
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
			// This stops a pending EndStab from re-enabling the agent of a dead bot.
			CancelInvoke();
		}
	}

	public override void BloodyKill()
	{
	}
}
