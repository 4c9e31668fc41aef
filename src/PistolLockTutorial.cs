/*
 * A shootable lock. Each hit spawns one-second sparks and lowers health, and once health falls
 * below zero the lock breaks, unlocks two doors and deactivates itself.
 */
using System;

[System.Serializable]
public class PistolLockTutorial : UnityEngine.MonoBehaviour
{
	[NonSerialized]
	public int health;

	public UnityEngine.GameObject breakParticles;

	public UnityEngine.GameObject sparks;

	public GenericDoor[] doors;

	public PistolLockTutorial()
	{
		health = 2;
	}

	public virtual void GetDamage(DamageParams damage)
	{
		UnityEngine.GameObject sparksInstance = UnityEngine.Object.Instantiate(sparks, transform.position, UnityEngine.Quaternion.identity);
		UnityEngine.Object.Destroy(sparksInstance, 1f);
		// Health starts at 2 and the lock breaks below zero, so the third hit breaks it.
		health--;
		if (health < 0)
		{
			KillTheLock();
		}
	}

	public virtual void KillTheLock()
	{
		UnityEngine.GameObject breakInstance = UnityEngine.Object.Instantiate(breakParticles, transform.position, UnityEngine.Quaternion.identity);
		UnityEngine.Object.Destroy(breakInstance, 2f);
		// doors must hold at least two entries, and any entries beyond the second stay locked.
		doors[0].UnlockDoor();
		doors[1].UnlockDoor();
		gameObject.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
