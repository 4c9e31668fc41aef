using UnityEngine;


[System.Serializable]
public class DamageReciever : MonoBehaviour {
	
	// flag
	public bool sendMessageMode = false; // int this mode object send all incoming commands to the main damage reciever
		// and completely ignor all communications with it (don't give it feedback etc)
	// main reciever
	public MainDamageReciever mainDamageRec;
	
	public float damageMultiplyer = 1.0f;
	// detach system
	public bool detachable = false; // if this part can be detached
	public float damageToDetach = 1.0f;
	
	[System.NonSerialized]
	public Timer damageTimer; // count time
	[System.NonSerialized]
	public float gainedDamage = 0;
	[System.NonSerialized]
	public float newForce;
	[System.NonSerialized]
	public Vector3 forceVector;
	[System.NonSerialized]
	public Rigidbody thisRigidbody;
	[System.NonSerialized]
	public Vector3 hitPoint;
	[System.NonSerialized]
	public GameObject bloodSplash; // blood effect
	[System.NonSerialized]
	public GameObject meatExplosion;	// detach meat effect
	
	// ignoring player damage for certain weapon(for grom special)
	public bool ignorePlayerDamage = false;
	public GameObject mainReciever; // if we are in send message mode, this reference will store a main reciever
	
	public virtual void  Start (){
		if(!sendMessageMode){
			mainDamageRec = transform.root.gameObject.GetComponent<MainDamageReciever>();
		}
		damageTimer = new Timer();
		damageTimer.Reset();
		
		bloodSplash= Resources.Load("Prefabs/Particles/BloodOrigin") as GameObject;
		meatExplosion= Resources.Load("Prefabs/Particles/MeatExplosion") as GameObject;
		thisRigidbody = GetComponent<Rigidbody>();
	}
	
	// rewrite function for send message
	public virtual void  GetDamage ( DamageParams damage  ){
		if(sendMessageMode){
			// if we ignore player damage and just get damage from him
			if(damage.shootSource.tag=="MainCamera" && ignorePlayerDamage) // camera tag will be changed, when someone use it
				return;
			
			// In this mode the blood, hit feedback and multiplier are skipped; only the main
			// reciever gets the raw damage.
			mainReciever.SendMessage("GetDamage", damage, SendMessageOptions.DontRequireReceiver);
		}
		else if(damage.shootSource.tag != transform.root.tag ){
			
			// if we ignore player damage and just get damage from him
			if(damage.shootSource.tag=="MainCamera" && ignorePlayerDamage) // camera tag will be changed, when someone use it
				return;
			
			
			
			// blood spash
			GameObject thisBlood = Instantiate(bloodSplash, damage.hitPoint, Quaternion.identity);
			Destroy(thisBlood, 5);
			
			// send feedback about hit
			transform.root.SendMessage("GetHit", damage.shootSource, SendMessageOptions.DontRequireReceiver);
			
			// modify source
			DamageParams multipliedDamage = new DamageParams(damage.shootSource,
																   damage.hitPoint,
																   damage.pushForce,
																   damage.damage*damageMultiplyer);
			// take damage
			mainDamageRec.GetDamage(multipliedDamage);
			
			hitPoint = damage.hitPoint;
			newForce = damage.pushForce;
			forceVector = transform.position-damage.shootSource.position;
		}
		// Detach damage builds up even when the hit was forwarded or filtered by tag, and uses the
		// raw amount, not the multiplied one.
		if(detachable)
			gainedDamage += damage.damage;
		
	}
	
	public virtual void  LateUpdate (){
		if(sendMessageMode){
			return;
		}
		
		
		// add force, when after kill
		if(mainDamageRec.dead && thisRigidbody){
			// VelocityChange ignores mass; newForce is zeroed so the push is applied once per hit,
			// not every frame.
			thisRigidbody.AddForce(forceVector.normalized*newForce,ForceMode.VelocityChange);
			newForce=0;
		}
		
		// if damage more then we need, detach this part
		if(gainedDamage>40*damageToDetach){
			Detach (hitPoint);
		}
		
		
		gainedDamage = 0;
	}
	
	// detach member
	public virtual void  Detach ( Vector3 pos  ){
		// activate main health kill, which will start ragdoll and other blahblah
		mainDamageRec.Kill();
		mainDamageRec.BloodyKillBonus();
		// The part is shrunk instead of destroyed, so its transform and joints stay in place.
		transform.localScale = new Vector3(0.01f,0.01f,1);
		GameObject thisMeatExplosion = Instantiate(meatExplosion, pos, Quaternion.identity);
		Destroy (thisMeatExplosion, 1);
	}
}
