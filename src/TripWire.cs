/*
 * Runs a placeable trap: StartAction plays the owner's action animation once, EndAction spends a
 * grenade, shows the mesh and arms the trap, and a trigger entry by a Player-layer collider then
 * explodes it. Explode flashes a light briefly, alerts listeners within twice the radius, spawns
 * particles and sends distance-scaled damage to colliders in the damage mask, then disarms through
 * Reset.
 */
using UnityEngine;

[System.Serializable]
public class TripWire : MonoBehaviour
{
	public MeshRenderer thisRenderer;

	[System.NonSerialized]
	public WeaponController weaponController;

	[HideInInspector]
	public int damage = 100;
	[HideInInspector]
	public int explosionRadius = 5;
	
	public GameObject explosionParticles;
	
	public AnimationClip actionAnimation;
	public bool actionStarted = false;

	[System.NonSerialized]
	public float explosionFalloff = 1.5f;

	
	public Transform lightObj;
	
	[System.NonSerialized]
	public int damageMask = 6400;
	
	public bool ready = false;
	
	//Called on object instantiation
	public virtual void Awake()
	{
		lightObj = transform.Find("Light");
		
		explosionParticles = (GameObject)Resources.Load("Prefabs/Particles/GrenadeExplosion");
	}

	//Called by grenade weapon controller
	public virtual void StartAction(Transform owner)
	{
		// Blocks a restart while the animation is already playing or once the trap is armed.
		if (!actionStarted && !ready)
		{
			weaponController = (WeaponController) owner.GetComponent("WeaponController");			
			weaponController.state.ExternalAction(actionAnimation, actionAnimation.length, this.gameObject, true);
			actionStarted = true;
		}
	}
	
	//Called by grenade weapon controller
	public virtual void EndAction()
	{
		// Relies on weaponController having been set in StartAction; it stays null until then.
		weaponController.grenades--;
		weaponController.state.inGameGui.SetGrenadeGui(weaponController.grenades);
		weaponController.state.EndExternalAction(true);
		
		SetTripwire();
			
		actionStarted = false;
		ready = true;
		weaponController.state.aniCont.thisAnimation.Blend(actionAnimation.name, 0, 0.2f);
	}
	
	public virtual void SetTripwire()
	{
		thisRenderer = GetComponent<MeshRenderer>();
		thisRenderer.enabled = true;
		
		ready = true;
		gameObject.layer = 19;
	}

	public virtual void OnTriggerEnter(Collider col)
	{	
		// Only an armed trap reacts, and only to colliders on the layer named Player.
		if (ready && col.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			//blow up
			Explode();
		}
	}
	
	//Custom explosion damage calculation
	public virtual void Explode()
	{
		thisRenderer.enabled = false;
		lightObj.gameObject.SetActive(true);
		// LightOff switches the light back off a tenth of a second later.
		Invoke("LightOff", 0.1f);

		LoudSphere();

		GameObject particles = Instantiate(explosionParticles, transform.position, Quaternion.identity);
		Destroy(particles, 2);

		// damageMask is passed as a layer mask, not a layer index.
		Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius, damageMask);
		
		float dist;
		
		foreach (Collider hit in colliders)
		{
			// Damage falls off with distance: with damage 100 and falloff 1.5, a hit 2 units away
			// gets 100 / (2 * 1.5) ≈ 33.3, and the third argument is 10 / 2 = 5.
			dist = Vector3.Distance(hit.transform.position, transform.position);
			
			//Inverse damage
			hit.SendMessage("GetDamage", new DamageParams(transform, hit.transform.position, 10 / dist, damage / (dist * explosionFalloff)), SendMessageOptions.DontRequireReceiver);
		}
		
		// Clears ready, so later trigger entries do nothing until SetTripwire runs again.
		Reset();
	}

	public virtual void LightOff()
	{
		lightObj.gameObject.SetActive(false);
	}

	public virtual void LoudSphere()
	{
		//Distractions
		SoundParemeters sound = new SoundParemeters(transform, 20);

		int listenerMask = 8192; //Light
		Collider[] listeners = Physics.OverlapSphere(transform.position, explosionRadius * 2, listenerMask);
		
		foreach (Collider listener in listeners)
		{
			listener.SendMessage("HearSound", sound, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	//Reset values after explosion
	public virtual void Reset()
	{
		gameObject.layer = 10;
		
		ready = false;
	}
}
