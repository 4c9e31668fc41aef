/*
 * Holds a character's health and switches its body between animation and physics. Damage arrives
 * in GetDamage, is scaled for grenade sources, and Hurt calls Kill at zero health. Kill messages
 * KillMain to the GameObject, hands the child rigidbodies to physics, hides the weapon and
 * schedules a respawn flag. Revive reverses this.
 */
using UnityEngine;

#pragma warning disable 618

[System.Serializable]
public class MainDamageReciever : MonoBehaviour {

	[System.NonSerialized]
	public Animation thisAni;
	[System.NonSerialized]
	public Transform weapon;
	[System.NonSerialized]
	public LevelControl levelControl;
	public GameObject bloodSplash;
	public string respawnPath;
	public float health = 100;
	/// <summary>
	/// Revive restores health to this value.
	/// </summary>
	public float defaultHealth;
	[System.NonSerialized]
	public bool dead;
	[System.NonSerialized]
	public bool readyToRespawn;
	public bool wasBornInEditor;
	public bool ignoreGrenades;
	public bool ignorePlayerDamage;
	public float grenadeDamage = 1f;
	// Use this for initialization
	public virtual void Start () {
		thisAni = GetComponent<Animation>();
		// Loaded in Start, replacing any prefab set in the inspector.
		bloodSplash = (GameObject)Resources.Load ("Prefabs/Particles/BloodOrigin");
		SetPhysicsOff();
	}
	
	// Hurt
	public virtual void Hurt (float damage) {
		health -= damage;
		// Further damage after death calls Kill again. The KillMain handler and the respawn Invoke
		// guard against repeats.
		if (health <= 0) {
			Kill();
		}
	}

	// Revive
	public virtual void Revive () {
		FindAndDestroyArrows();
		readyToRespawn = false;
		health = defaultHealth;
		dead = false;
		if(weapon){
			weapon.gameObject.SetActive(true);
		}
		SetPhysicsOff();
	}

	// Kill
	public virtual void Kill () {
		// Sent while dead is still false, so the handler can tell a first kill from a repeat.
		SendMessage("KillMain");
		SetPhysicsOn();
		if(weapon){
			weapon.gameObject.SetActive(false);
		}
		if(!dead)Invoke("SetToRespawn", 2);
		dead = true;
	}

	// Bloody kill
	public virtual void BloodyKillBonus () {
		SendMessage("BloodyKill", SendMessageOptions.DontRequireReceiver);
	}

	// Set to respawning mode
	public virtual void SetToRespawn () {
		// Objects flagged wasBornInEditor never get the respawn line or readyToRespawn.
		if(!wasBornInEditor){
			LevelControl.SetToRespawnLine();
			readyToRespawn = true;
		}
	}

	// Set the physics off
	public virtual void SetPhysicsOff () {
		gameObject.layer = 13;
		Component[] parts = transform.GetComponentsInChildren(typeof(Transform));
		foreach(Transform part in parts){
			// Child rigidbodies become kinematic triggers so the Animation drives the body.
			// ignorePlayerDamage is also copied to every child DamageReciever.
			if(part.gameObject.GetComponent(typeof(Rigidbody))){
				part.gameObject.GetComponent<Rigidbody>().useGravity = false;
				part.gameObject.GetComponent<Rigidbody>().isKinematic = true;
				part.gameObject.GetComponent<Collider>().isTrigger = true;
				part.gameObject.layer = 11;
			}
			if(part.gameObject.GetComponent<DamageReciever>()){part.gameObject.GetComponent<DamageReciever>().ignorePlayerDamage = ignorePlayerDamage;}
		}
		// Fetched again so thisAni is set even when this runs before Start.
		thisAni = GetComponent<Animation>();
		thisAni.enabled = true;
	}

	// Set the physics On
	public virtual void SetPhysicsOn () {
		// The Animation is disabled first so it no longer overrides the rigidbodies, which then
		// fall under gravity.
		thisAni.enabled = false;
		gameObject.layer = 12;
		Component[] parts = transform.GetComponentsInChildren(typeof(Transform));
		foreach(Transform part in parts){
			if(part.gameObject.GetComponent(typeof(Rigidbody))){
				part.gameObject.GetComponent<Rigidbody>().useGravity = true;
				part.gameObject.GetComponent<Rigidbody>().isKinematic = false;
				part.gameObject.GetComponent<Collider>().isTrigger = false;
				part.gameObject.layer = 12;
			}
		}
	}

	// Generate blood
	public virtual void GenerateBlood () {
		// The splash appears 1.2 units above the origin and is destroyed after one second.
		GameObject blood = Instantiate (bloodSplash, transform.position + new Vector3(0, 1.2f, 0), Quaternion.identity);
		Destroy(blood, 1.0f);
	}

	// Get damaged and let it know from whar direction
	public virtual void GetDamage (DamageParams damage) {
		if(ignoreGrenades){
			// With ignoreGrenades on, only a source carrying ZilGrenade deals nothing, and
			// everything else deals full damage. Otherwise sources on layer 20 or carrying Grenade
			// are scaled by grenadeDamage, so 40 × 0.5 gives 20.
			if(damage.shootSource.GetComponent<ZilGrenade>()){
			} else {
				Hurt(damage.damage);
			}
		} else {
			if(damage.shootSource.gameObject.layer == 20){
				Hurt(damage.damage * grenadeDamage);
			} else if(damage.shootSource.GetComponent<Grenade>()){
				Hurt(damage.damage * grenadeDamage);
			} else {
				Hurt(damage.damage);
			}
		}
	}

	// Find bleed arrows and destroy them
	public virtual void FindAndDestroyArrows ()
	{
		// Searches this object and its children, and destroys the whole GameObject of each
		// ArrowBleed.
		Component[] arrows = transform.GetComponentsInChildren(typeof(ArrowBleed));
		foreach (ArrowBleed arrow in arrows) {
			Destroy(arrow.gameObject);
		}
	}
	
	public virtual void Main () {
		
	}
}
