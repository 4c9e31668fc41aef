/*
 * Unity finds Awake, Start, Update and OnDisable by name, and declaring them virtual here lets a
 * subclass replace them with override instead of hiding them. Every bool query answers false,
 * GetYAngle answers 0, and the stab and confusion hooks return an empty enumerator. A subclass
 * that skips one of these therefore gets an inert answer.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Base enemy type whose stab lookups return null, meaning the enemy has no stab animation.
/// It declares, empty, every member that the enemy kinds override, so that each kind fills in its own.
/// </summary>
[Serializable]
public class ProtoEnemy : MonoBehaviour
{
	public virtual void Awake()
	{
	}

	public virtual AnimationClip ReturnBackstabAnimation()
	{
		return null;
	}

	public virtual AnimationClip ReturnFrontstabAnimation()
	{
		return null;
	}

	public virtual void AddCustomAnimations()
	{
	}

	public virtual void AimingProcess()
	{
	}

	public virtual void AimWeapon()
	{
	}

	public virtual bool ArrivedAtPosition(float distance)
	{
		return false;
	}

	public virtual void AssignAnimations()
	{
	}

	public virtual void AssignOwnVariables()
	{
	}

	public virtual void AttackingInAir()
	{
	}

	/// <summary>
	/// This is not an iterator, so the body runs when called, and StartCoroutine on the result
	/// finishes at once.
	/// </summary>
	public virtual IEnumerator BackStab(Transform shooter)
	{
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual void BloodyKill()
	{
	}

	public virtual void BotAttack()
	{
	}

	public virtual bool BotIsInvisible()
	{
		return false;
	}

	public virtual void BreakingOutProcess()
	{
	}

	public virtual void CalculateProbablisticVector()
	{
	}

	/// <summary>
	/// Returns false by default, so shot logic built on CanShoot cannot fire until a subclass
	/// overrides it.
	/// </summary>
	public virtual bool CanShoot()
	{
		return false;
	}

	public virtual void CheckIfStuck()
	{
	}

	public virtual void Confusion()
	{
	}

	public virtual void ContinuePursuit()
	{
	}

	public virtual void Disaim()
	{
	}

	public virtual void EndStab()
	{
	}

	public virtual void EndThrowingGrenade()
	{
	}

	public virtual void FindFollowTarget()
	{
	}

	public virtual void FindingReloadPlace()
	{
	}

	public virtual void FindPlaceToHide()
	{
	}

	public virtual void FindPlaceToReload()
	{
	}

	public virtual void FindSafePlace()
	{
	}

	public virtual void FindTarget()
	{
	}

	public virtual void Fire(Vector3 aimDirection)
	{
	}

	public virtual void Follow()
	{
	}

	public virtual void Following()
	{
	}

	public virtual void FollowingPlayer()
	{
	}

	public virtual void FollowPlayerPos()
	{
	}

	public virtual void FollowTarget()
	{
	}

	public virtual bool FoundEnemy()
	{
		return false;
	}

	public virtual bool FoundEnemyToPursuit()
	{
		return false;
	}

	/// <summary>
	/// Same shape as BackStab: overrides do their work synchronously and return this empty
	/// enumerator.
	/// </summary>
	public virtual IEnumerator FrontStab(Transform shooter)
	{
		return UnityRuntimeServices.EmptyEnumerator;
	}

	/// <summary>
	/// Also returns the empty enumerator; the base type starts no confusion.
	/// </summary>
	public virtual IEnumerator GetConfused()
	{
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual void GetHit(Transform shooter)
	{
	}

	public virtual void GettingHit()
	{
	}

	/// <summary>
	/// The base answer is 0 degrees, whatever from and to are.
	/// </summary>
	public virtual float GetYAngle(Vector3 from, Vector3 to)
	{
		return 0f;
	}

	public virtual void HearSound(SoundParemeters sound)
	{
	}

	public virtual void Hiding()
	{
	}

	public virtual void HitPlayer()
	{
	}

	public virtual void HurtTarget()
	{
	}

	public virtual void Idle()
	{
	}

	public virtual void Idling()
	{
	}

	public virtual void IdlingProcess()
	{
	}

	public virtual void InAiming()
	{
	}

	public virtual bool InAttackRadius()
	{
		return false;
	}

	public virtual bool InStraightView()
	{
		return false;
	}

	public virtual void KillMain()
	{
	}

	public virtual void LegacyAwake()
	{
	}

	public virtual void LegacyStart()
	{
	}

	public virtual void LegacyUpdate()
	{
	}

	public virtual void LerpingPosRot()
	{
	}

	public virtual void LerpPosRot(Transform target)
	{
	}

	/// <summary>
	/// No-op here; AmbushLumberjack's FrontStab calls it to line up with the stabber before playing
	/// the stab clip.
	/// </summary>
	public virtual void LerpPosRotInv(Transform target)
	{
	}

	public virtual bool LostEnemy()
	{
		return false;
	}

	/// <summary>
	/// There are two overloads, with and without panicForce, and overriding one does not change the
	/// other.
	/// </summary>
	public virtual void LoudSphere(float radius)
	{
	}

	public virtual void LoudSphere(float radius, float panicForce)
	{
	}

	public virtual void MainRevive()
	{
	}

	public virtual void makeEnemyRun()
	{
	}

	public virtual void makeEnemyWait()
	{
	}

	public virtual void MakeJumpAttack()
	{
	}

	/// <summary>
	/// Empty here; AmbushLumberjack's override sets currentAction to MakingSimpleAttack, which is
	/// declared below as an empty state.
	/// </summary>
	public virtual void MakeSimpleAttack()
	{
	}

	public virtual void MakeSingleShot()
	{
	}

	public virtual void MakingSimpleAttack()
	{
	}

	public virtual void Navigate(Vector3 destination)
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual void OnFirstStart()
	{
	}

	public virtual void OpenDoors()
	{
	}

	public virtual void Patroling()
	{
	}

	public virtual void Pursuiting()
	{
	}

	public virtual void ReactToExplosion()
	{
	}

	public virtual void Reload()
	{
	}

	public virtual void Reloading()
	{
	}

	public virtual void ReloadWeapon()
	{
	}

	public virtual void ReviveAnimations()
	{
	}

	/// <summary>
	/// Returns false here; the Ambush bots call it for its turning and ignore the result.
	/// </summary>
	public virtual bool RotateToTarget()
	{
		return false;
	}

	public virtual void RunFromGrenade(Transform grenade)
	{
	}

	public virtual void RunningToSoundSource()
	{
	}

	public virtual void RunOnProbablisticVector()
	{
	}

	public virtual void RunOnSound()
	{
	}

	/// <summary>
	/// setBotUp, makeEnemyRun and makeEnemyWait start in lowercase, and C# is case-sensitive, so
	/// overrides must match that spelling exactly.
	/// </summary>
	public virtual void setBotUp()
	{
	}

	public virtual void SetCalmMode()
	{
	}

	public virtual void SetPatrolPoints()
	{
	}

	public virtual void SetRageMode()
	{
	}

	public virtual void SetRandomActionTime(float min, float max)
	{
	}

	public virtual void SetTurningData()
	{
	}

	public virtual void ShootAction()
	{
	}

	public virtual void ShootProcess()
	{
	}

	/// <summary>
	/// Unity calls Start once before the first Update; here it does nothing unless overridden.
	/// </summary>
	public virtual void Start()
	{
	}

	public virtual void StartPatrol()
	{
	}

	public virtual void StartPursuit()
	{
	}

	public virtual void StayAndShoot()
	{
	}

	public virtual void StopFromRun()
	{
	}

	public virtual void StoppingFromRun()
	{
	}

	public virtual void SwitchTag(bool active)
	{
	}

	public virtual void ThrowGrenade(float speed)
	{
	}

	public virtual void ThrowingGrenade()
	{
	}

	/// <summary>
	/// Empty here; the Ambush shooters bracket their raycasts with TurnCollidersOff and
	/// TurnCollidersOn.
	/// </summary>
	public virtual void TurnCollidersOff()
	{
	}

	public virtual void TurnCollidersOn()
	{
	}

	public virtual bool TurnedToPath()
	{
		return false;
	}

	public virtual void TurningToPath()
	{
	}

	public virtual void TurningToTarget()
	{
	}

	public virtual void TurnLightOff()
	{
	}

	public virtual void TurnLightOn()
	{
	}

	public virtual void TurnToTarget(Transform target)
	{
	}

	public virtual void TurretMode()
	{
	}

	/// <summary>
	/// Unity calls Update once per frame on an enabled component. It is empty here, so any
	/// per-frame work lives in overrides.
	/// </summary>
	public virtual void Update()
	{
	}

	/// <summary>
	/// Empty here; the Ambush bots assign Wait to currentAction to park the bot during stabs,
	/// death, aiming and reloads.
	/// </summary>
	public virtual void Wait()
	{
	}

	public virtual void WalkAnimationController()
	{
	}

	public virtual void WalkAround()
	{
	}

	public virtual void WalkAroundProcess()
	{
	}

	public virtual void Main()
	{
	}
}
