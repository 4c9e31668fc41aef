/*
 * A launched grenade that explodes on trigger contact. It plays its sound, lights a flash for 0.1
 * s and alerts nearby listeners. It then spawns particles that last two seconds and damages
 * colliders in range, with force and damage falling off with distance. Finally it hides itself and
 * is destroyed five seconds later.
 */
using System;

[System.Serializable]
public class LauncherGrenade : UnityEngine.MonoBehaviour
{
	public UnityEngine.Rigidbody thisRigidbody;

	public float explosionRadius;

	public UnityEngine.GameObject explosionParticles;

	public UnityEngine.Transform lightObj;

	public UnityEngine.MeshRenderer grenadeRenderer;

	[NonSerialized]
	public float explosionFalloff;

	[NonSerialized]
	public int layer;

	public UnityEngine.AudioSource audSrc;

	public UnityEngine.Collider thisCollider;

	public LauncherGrenade()
	{
		explosionRadius = 5f;
		explosionFalloff = 1.5f;
		// 6400 sets bits 8, 11 and 12, so only colliders on those layers take blast damage.
		layer = 6400;
	}

	public virtual void Start()
	{
	}

	public virtual void OnTriggerEnter(UnityEngine.Collider col)
	{
		// Any contact sets it off but a walk-in trigger's (layer 1), which the player's shots pass.
		if (col.gameObject.layer == 1) return;
		Explode();
	}

	public virtual void Explode()
	{
		audSrc.Play();
		lightObj.gameObject.SetActive(true);
		Invoke("LightOff", 0.1f);
		LoudSphere();
		UnityEngine.GameObject explosion = UnityEngine.Object.Instantiate(explosionParticles, transform.position, UnityEngine.Quaternion.identity);
		UnityEngine.Object.Destroy(explosion, 2);
		UnityEngine.Collider[] neighbourObjects = UnityEngine.Physics.OverlapSphere(transform.position, explosionRadius, layer);
		for (int i = 0; i < neighbourObjects.Length; i++)
		{
			float distance = UnityEngine.Vector3.Distance(neighbourObjects[i].transform.position, transform.position);
			// Force is 10 / distance and damage is 150 / (distance × 1.5). At 2 units that gives 5
			// and 50; at 5 units it gives 2 and 20.
			DamageParams damageParams = new DamageParams(transform, neighbourObjects[i].transform.position, 10 / distance, 150 / (distance * explosionFalloff));
			// DontRequireReceiver lets objects without a GetDamage method be caught in the blast
			// without an error.
			neighbourObjects[i].gameObject.SendMessage("GetDamage", damageParams, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
		MakeFullyInactive();
	}

	public virtual void LightOff()
	{
		lightObj.gameObject.SetActive(false);
	}

	public virtual void MakeFullyInactive()
	{
		grenadeRenderer.enabled = false;
		thisCollider.enabled = false;
		// Hiding the grenade and disabling its collider, instead of destroying it at once, keeps
		// the object alive for the pending LightOff call and the explosion sound.
		UnityEngine.Object.Destroy(gameObject, 5);
	}

	public virtual void LoudSphere()
	{
		SoundParemeters sound = new SoundParemeters(transform, 20);
		int layerMask = 8192;
		// 8192 is bit 13. Listeners are searched at twice the blast radius, which is 10 units by
		// default.
		UnityEngine.Collider[] neighbourObjects = UnityEngine.Physics.OverlapSphere(transform.position, explosionRadius * 2, layerMask);
		for (int i = 0; i < neighbourObjects.Length; i++)
		{
			neighbourObjects[i].gameObject.SendMessage("HearSound", sound, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void Main()
	{
	}
}
