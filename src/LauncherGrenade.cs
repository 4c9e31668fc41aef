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
		// Bitmask for the OverlapSphere damage search.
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
		((UnityEngine.Component)lightObj).gameObject.SetActive(true);
		Invoke("LightOff", 0.1f);
		LoudSphere();
		UnityEngine.GameObject gameObject = (UnityEngine.GameObject)(object)UnityEngine.Object.Instantiate((UnityEngine.Object)explosionParticles, ((UnityEngine.Component)this).transform.position, UnityEngine.Quaternion.identity);
		UnityEngine.Object.Destroy((UnityEngine.Object)gameObject, (float)2);
		// Damage shrinks with distance: at 2 units, force 10/2 = 5 and damage 150/(2*1.5) = 50. At
		// a distance of 0 the divisions give infinity.
		UnityEngine.Collider[] array = UnityEngine.Physics.OverlapSphere(((UnityEngine.Component)this).transform.position, explosionRadius, layer);
		float num = default(float);
		int num2 = default(int);
		int num3 = default(int);
		for (num2 = 0; num2 < array.Length; num2++)
		{
			num3 = num2;
			UnityEngine.Component component = array[num2];
			UnityEngine.Transform transform = component.transform;
			UnityEngine.Transform transform2 = ((UnityEngine.Component)this).transform;
			num = UnityEngine.Vector3.Distance(transform.position, transform2.position);
			gameObject = array[num3].gameObject;
			DamageParams obj = new DamageParams(((UnityEngine.Component)this).transform, array[num3].transform.position, 10 / num, 150 / (num * explosionFalloff));
			gameObject.SendMessage("GetDamage", (object)obj, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
		// Hidden and collider off at once, with the object removed after five seconds so the sound
		// and light can finish.
		MakeFullyInactive();
	}

	public virtual void LightOff()
	{
		((UnityEngine.Component)lightObj).gameObject.SetActive(false);
	}

	public virtual void MakeFullyInactive()
	{
		((UnityEngine.Renderer)grenadeRenderer).enabled = false;
		thisCollider.enabled = false;
		// The delay must outlast the 0.1 s LightOff invoke and the explosion sound.
		UnityEngine.Object.Destroy((UnityEngine.Object)((UnityEngine.Component)this).gameObject, (float)5);
	}

	public virtual void LoudSphere()
	{
		SoundParemeters obj = new SoundParemeters(((UnityEngine.Component)this).transform, 20);
		int num = 8192;
		// Alerts reach twice the damage radius, 10 units with the default 5.
		UnityEngine.Collider[] array = UnityEngine.Physics.OverlapSphere(((UnityEngine.Component)this).transform.position, explosionRadius * 2, num);
		int num2 = default(int);
		int num3 = default(int);
		for (num2 = 0; num2 < array.Length; num2++)
		{
			num3 = num2;
			array[num3].gameObject.SendMessage("HearSound", (object)obj, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void Main()
	{
	}
}
