/*
 * A door that gives way after enough hits. Every hit spawns sparks for a second, and once health
 * drops below zero it spawns break particles, plays the door animation and deactivates itself.
 */
using System;

[System.Serializable]
public class ShootDoor : UnityEngine.MonoBehaviour
{
	[NonSerialized]
	public int health;

	public UnityEngine.GameObject breakParticles;

	public UnityEngine.GameObject sparks;

	public UnityEngine.Animation doorAnimation;

	public ShootDoor()
	{
		health = 10;
	}

	public virtual void GetDamage(DamageParams damage)
	{
		UnityEngine.GameObject sparksInstance = UnityEngine.Object.Instantiate(sparks, transform.position, UnityEngine.Quaternion.identity);
		UnityEngine.Object.Destroy(sparksInstance, 1f);
		// Health starts at 10, so it goes negative on the eleventh hit.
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
		doorAnimation.Play();
		gameObject.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
