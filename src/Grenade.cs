/*
 * Reusable grenade that is hidden between throws instead of destroyed. Throw resets its motion,
 * launches it with an impulse and spin, and schedules WarnSphere after 1 second and Explode after
 * 1.5 seconds. Explode flashes a light, alerts bots within twice the radius, damages colliders in
 * range and hides the grenade, so MakeActive must run before the next throw.
 */
using UnityEngine;

[System.Serializable]
public class Grenade : MonoBehaviour {// grenade for grom special
	
	public Rigidbody thisRigidbody;
	public float explosionRadius = 5f;
	public GameObject explosionParticles;
	public Transform lightObj;
	public MeshRenderer grenadeRenderer;
	public Transform grenadeSpot;
	
	[System.NonSerialized]
	public float explosionFalloff = 1.5f; 
	[System.NonSerialized]
	public int layer = 6400; // grenade effective layers
	// sounds
	public AudioSource audSrc;
	
	public virtual void Awake (){
		lightObj = transform.Find("Light");
		grenadeRenderer = GetComponent<MeshRenderer>();
		grenadeSpot = transform.Find("Spotter");
		
		
		// recive precached particles
		explosionParticles = Resources.Load("Prefabs/Particles/GrenadeExplosion") as GameObject;
		
		thisRigidbody = GetComponent<Rigidbody>();
		// get cached audio source
		audSrc = GetComponent<AudioSource>();
	}
	
	public virtual void Start (){
		grenadeRenderer = GetComponent<MeshRenderer>();
		
	}
	
	public virtual void Update (){
		
	}
	
	// grom throw function
	public virtual void Throw (  Vector3 dir  ){
		// Cancels any WarnSphere, Explode or LightOff still pending from an earlier throw, so a
		// rethrow restarts the fuse.
		CancelInvoke();
		// zero velocity
		thisRigidbody.velocity = Vector3.zero;
		thisRigidbody.AddForce(dir,ForceMode.Impulse);
		thisRigidbody.AddTorque(transform.forward*-180);
		Invoke ("WarnSphere",1);
		Invoke ("Explode", 1.5f);
	}
	
	public virtual void Explode (){
		audSrc.Play();
		// lights
		lightObj.gameObject.SetActive(true);
		// Gives the explosion light a 0.1 second flash.
		Invoke("LightOff", 0.1f);
		// send loud sounds
		LoudSphere();
		
		// particles
		GameObject expPartPref = Instantiate(explosionParticles, transform.position, Quaternion.identity);
		Destroy(expPartPref, 2);
		
		// make damage to every object in radius
		Collider[] neighbourObjects = Physics.OverlapSphere(transform.position, explosionRadius, layer);
		for(int i=0 ; i<neighbourObjects.Length ; i++){
			// Damage falls off with distance: at 2 units the push is 10/2 = 5 and the damage is
			// 150/(2*1.5) = 50.
			float distance = Vector3.Distance(neighbourObjects[i].transform.position, transform.position);
			DamageParams _newDamageParams = new DamageParams( transform,
																  neighbourObjects[i].transform.position,
																  10/distance,
																  150/(distance*explosionFalloff));
			neighbourObjects[i].SendMessage("GetDamage", _newDamageParams, SendMessageOptions.DontRequireReceiver);
		}
		// Hides the grenade without destroying it, so the same object can be thrown again.
		MakeFullyInactive();
		
		
	}
	
	public virtual void LightOff (){
		lightObj.gameObject.SetActive(false);
	}
	
	public virtual void MakeFullyInactive (){
		grenadeSpot.gameObject.SetActive(false);
		grenadeRenderer.enabled = false;
		
	}
	
	public virtual void MakeActive (){
		
		grenadeSpot.gameObject.SetActive(true);
		
		grenadeRenderer.enabled = true;
	}
	
	public virtual void Renew (){
		
	}
	
	public virtual void LoudSphere (){
		SoundParemeters _sound = new SoundParemeters(transform, 20);
		int _layerMask = 8192; // bot only layer
		// Bots hear the blast at twice the damage radius, 10 units with the default radius of 5.
		Collider[] neighbourObjects = Physics.OverlapSphere(transform.position, explosionRadius*2, _layerMask);
		for(int i=0 ; i<neighbourObjects.Length; i++){
			
			neighbourObjects[i].SendMessage ("HearSound", _sound, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	public virtual void WarnSphere (){
		// send run messages to swat
		int _layerMask = 8192; // bot only layer
		Collider[] neighbourObjects = Physics.OverlapSphere(transform.position, explosionRadius, _layerMask);
		for(int i=0 ; i<neighbourObjects.Length; i++){
			// Only colliders tagged Swat are told to flee, half a second before the explosion.
			if(neighbourObjects[i].tag == "Swat")
				neighbourObjects[i].SendMessage ("RunFromGrenade", transform, SendMessageOptions.DontRequireReceiver );
		}
	}
}
