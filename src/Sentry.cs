/*
 * Runs a turret as a per-frame state machine: Update calls whatever delegate currentAction holds,
 * starting with CheckForEnemies, which sweeps the yaw axis back and forth until FoundEnemy picks a
 * visible target. The turret then turns toward that target over a time scaled by the angle to it.
 * After that it tracks the target and fires on a rate limit until FoundEnemy fails, which sends it
 * back to sweeping. Targeting reads targetObject and the enemyTags chosen by AssignEnemies, so
 * Start must have run before the first Update. Damage arrives through message-style calls and ends
 * in Kill once health drops below 1.
 */
using UnityEngine;

[System.Serializable]
public class Sentry : MonoBehaviour {
 	[System.NonSerialized]
	public Transform yAxis;
 	[System.NonSerialized]
	public Transform xAxis;
	
 	[System.NonSerialized]
	public int currentEnemies = 8448;
	[System.NonSerialized]
	public int allEnemies = 8448;
	[System.NonSerialized]
	public int onlyBots = 8192;
	[System.NonSerialized]
	public float viewDistance = 20;
	[System.NonSerialized]
	public float viewAngle = 60;
	[System.NonSerialized]
	public float rotateMaxAngle=50;
	[System.NonSerialized]
	public float rotateSpeed = 15;
	[System.NonSerialized]
	public int rotateSide = 1; // 1 - right, 0 - left

	[System.NonSerialized]
	public Timer rotateTimer;
 	[System.NonSerialized]
	public float rotationTime = 1;
	/// <summary>
	/// Filled by CalculateRotationTime and read by RotateToTargetOverTime; RotateAxisToEnemy
	/// overwrites relativePos and lookToRot every frame while tracking.
	/// </summary>
	public Vector3 relativePos;
	public Quaternion lookToRot;
	public Quaternion lastRotation;

//Combat
  	[System.NonSerialized]
	public MeshRenderer muzzle;
  	[System.NonSerialized]
	public Light flash;
 	[System.NonSerialized]
	public Light redLight;

  	[HideInInspector]
  	public float disaccuracy=0.5f;
 	[HideInInspector]
	public float loudRadius;
 	[HideInInspector]
	public float lastShotTime=-10;
 	[HideInInspector]
	public float damage=1;
	[System.NonSerialized]
	public float fireRate = 0.05f;
 	public GameObject explosion;
 	public GameObject sparks;
 	public AudioSource sound;
 	public AudioClip weaponSound;
 	public bool reprogrammed;
 	/// <summary>
 	/// Used when not reprogrammed; FoundEnemy reads entries 0 and 1, so whichever array
 	/// AssignEnemies picks needs at least two entries or the lookup throws.
 	/// </summary>
 	public string[] allEnemiesTags;
 	public string[] onlyBotTags;
 	[System.NonSerialized]
	public string[] enemyTags;

  	[System.NonSerialized]
	public Transform targetObject;
  	
  	public int health = 100;
  	[System.NonSerialized]
	public System.Action currentAction;
  	
/////	
	
	public Sentry() {
		currentAction = CheckForEnemies;
	}
	
	public virtual void Start () {	
		AssignTransforms();
		AssignEnemies();
	}
	
	public virtual void AssignTransforms(){
		// Child path lookups: if a named child is missing, Find returns null and the next access
		// throws, so the prefab hierarchy must use these names.
		yAxis = transform.Find("Tripod/YAxis");
		xAxis = yAxis.Find("XAxis");
		muzzle = xAxis.Find("Muzzle").gameObject.GetComponent<MeshRenderer>();
		flash = xAxis.Find("Flash").gameObject.GetComponent<Light>();
		redLight = xAxis.Find("Redlight").gameObject.GetComponent<Light>();
		sound = GetComponent<AudioSource>();
		rotateTimer = new Timer();
		
	}
	
	public virtual void AssignEnemies(){
		// This array is replaced in both branches, so enemyTags ends up referring to the inspector
		// array itself.
		enemyTags = new string[2];
		// A reprogrammed sentry targets only the bot tags and takes the one tag that the
		// FoundEnemy tag check of every sentry accepts.
		if (reprogrammed){
			enemyTags = onlyBotTags; 
			redLight.color = Color.green;
			tag = "EveryonesEnemy";
		} else {
			enemyTags = allEnemiesTags; 
			redLight.color = Color.red;
			tag = "Swat";
		}//reaprogram
	}
	
	public virtual void Update(){
		currentAction();
	}
	
	public virtual void CheckForEnemies(){
		RotateTurret();
		if (FoundEnemy()){
			// Order matters: the start and target rotations are captured before the state
			// switches, and the timer is reset so the lerp fraction starts at zero.
			CalculateRotationTime();
			currentAction = RotateToTargetOverTime;
			rotateTimer.Reset();
		}
	}//check for enemies
	
	public virtual void CalculateRotationTime(){
		 // Aims 1.6 units above the target's pivot.
		 relativePos = (targetObject.position+ new Vector3(0,1.6f,0) - xAxis.position);  
		lookToRot = Quaternion.LookRotation(relativePos);
		  lastRotation = yAxis.rotation;	
		float angle = Vector3.Angle(relativePos, -xAxis.up);
		// Equal to 5 * angle / 360, so a full turn would take 5 seconds; angle 72 gives 360/72 = 5
		// and a rotationTime of 1 second, and angle 180 gives 2.5 seconds.
		rotationTime = 5/(360/angle);
	}//CalculateRotationTime
	
	public virtual void RotateToTargetOverTime(){
		// Fraction of rotationTime elapsed; once it reaches 1 the turn counts as finished and
		// tracking starts.
		if (rotateTimer.Seconds() / rotationTime < 1) {
			Quaternion rotation = Quaternion.Lerp (lastRotation, lookToRot, rotateTimer.Seconds() / rotationTime);
			Quaternion yAxisRotation = yAxis.rotation;
			// Only the yaw (euler y) of the interpolated rotation is copied, so the yaw axis never
			// pitches or rolls here.
			Vector3 euler = yAxisRotation.eulerAngles;
			euler.y = rotation.eulerAngles.y;
			yAxisRotation.eulerAngles = euler;
			yAxis.rotation = yAxisRotation;
		} else {
			currentAction = TrackEnemy; 
		}
	}
//End rotate to target over time
	
	public virtual void TrackEnemy(){
		// After switching back, this call still rotates and may fire once in the same frame.
		if (!FoundEnemy()){
			currentAction = CheckForEnemies;
		}
		RotateAxisToEnemy();
		
		// With fireRate 0.05 there is at most one shot per 0.05 s, and never more than one per
		// frame, because Fire runs at most once per Update.
		if (Time.time - lastShotTime > fireRate) {
			Fire (-xAxis.up);
		}
	}
//End TrackEnemy
	
	public virtual void RotateAxisToEnemy(){
		// FoundEnemy sets targetObject to null when an enemy is outside the view angle, so this
		// can be reached with no target.
		if (targetObject == null) {
			 return;
		}
		relativePos = (targetObject.position+ new Vector3(0,1.6f,0) - xAxis.position);  
		lookToRot = Quaternion.LookRotation(relativePos);
		  
		// Each frame covers a fraction Time.deltaTime*5 of the remaining turn, about 0.083 at 60
		// fps, so the turret eases toward the target instead of snapping.
		Quaternion rotation = Quaternion.Lerp(yAxis.rotation, lookToRot, Time.deltaTime * 5);
		Quaternion yAxisRotation = yAxis.rotation;
		Vector3 euler = yAxisRotation.eulerAngles;
		euler.y = rotation.eulerAngles.y;
		yAxisRotation.eulerAngles = euler;
		yAxis.rotation = yAxisRotation;
	}
//End RotateAxisToEnemy
	
	public virtual void RotateTurret(){
		// The sweep flips when the angle between transform.right and -yAxis.up leaves a band
		// around 90 degrees; with rotateMaxAngle 50 that band is 40 to 140 degrees. A rotateSide
		// other than 0 or 1 stops the sweep.
		if (rotateSide == 1){
			float yAxisYRotation = yAxis.rotation.eulerAngles.y + rotateSpeed*Time.deltaTime;			
			Quaternion rotation = yAxis.rotation;
			Vector3 euler = rotation.eulerAngles;
			euler.y = yAxisYRotation;
			rotation.eulerAngles = euler;
		
			yAxis.rotation = rotation;	
			if (Vector3.Angle(transform.right, -yAxis.up) < 90 - rotateMaxAngle){
				rotateSide = 0;
			}
		} else if (rotateSide == 0) {
			float yAxisYRotation = yAxis.rotation.eulerAngles.y - rotateSpeed*Time.deltaTime;	
			Quaternion rotation = yAxis.rotation;
			Vector3 euler = rotation.eulerAngles;
			euler.y = yAxisYRotation;
			rotation.eulerAngles = euler;

			yAxis.rotation = rotation;			
		 	if (Vector3.Angle(transform.right, -yAxis.up) > 90 + rotateMaxAngle){
				rotateSide = 1;
			}
		}
	}
//End RotateTurret	

	
	public virtual bool FoundEnemy(){
		Collider[] closeObjects = Physics.OverlapSphere(xAxis.position, viewDistance, currentEnemies);
		// Starts at viewDistance, so the distance test rejects an enemy whose collider reaches
		// into the sphere but whose pivot lies farther away.
		float closestDistance = viewDistance;
        for (int i=0; i< closeObjects.Length; i++){
			if (closeObjects[i].transform == transform){	//чтобы самого себя не находил
				continue;
			}
			// EveryonesEnemy passes regardless of enemyTags.
			if (closeObjects[i].tag == enemyTags[0] || closeObjects[i].tag == "EveryonesEnemy" || closeObjects[i].tag == enemyTags[1] ){
				float distanceToEnemy = Vector3.Distance(closeObjects[i].transform.position, xAxis.position);
				if (distanceToEnemy < closestDistance){ // within view distance
					// targetObject is set before the visibility check, so when no enemy is found it
					// can hold one that is blocked by cover. The first enemy both in sight and in
					// the view angle is taken, which need not be the nearest.
					targetObject = closeObjects[i].transform;
					Vector3 destinationPos = closeObjects[i].transform.position;
					// The line runs from the enemy back to the pivot; any hit counts as blocked,
					// and the next collider is tried.
					if (!Physics.Linecast(destinationPos, xAxis.position, 512)){ // 512 - Layer NO weapon collide
						if (InViewAngle(closeObjects[i].transform)){	//если в угле обзора
							closestDistance = distanceToEnemy;
							return true;
							} else {
								targetObject = null;
								continue;
							}
					}//enemy visibility	
				}//within view distance	
			}//enemy tag
		}//for closeObjsct
		return false;
	} 
// End FoundEnemy	
	
	public virtual void Fire(Vector3 aimDirection){
		int playerAndNPCMask = 1 << 11 | 1 << 8;
		Quaternion rotation = Quaternion.LookRotation(aimDirection); 
		// The ray starts one unit along the sentry's own up direction; rotation times the zero
		// vector adds nothing, so rotatedPosition equals localPosition.
		Vector3 localPosition = transform.rotation*new Vector3(0,1,0) + transform.position; //local position of the fire point 
		Vector3 rotatedPosition = rotation*new Vector3(0, 0, 0) + localPosition;
		
		RaycastHit hit = new RaycastHit();
		Vector3 bulletDirection = transform.TransformDirection(new Vector3(Random.Range(-disaccuracy,disaccuracy),Random.Range(-disaccuracy,disaccuracy), 1));
		
		// Damage reaches the tracked target only when the ray, on layers 8 or 11 within
		// viewDistance+10, hits one of the target's own colliders.
		if (Physics.Raycast(rotatedPosition, aimDirection, out hit, viewDistance+10, playerAndNPCMask) ){
			Debug.DrawRay(rotatedPosition, aimDirection, Color.red);
			DamageParams damageParams = new DamageParams(transform, hit.point, 20, damage);
			// IsChildOf is also true when the hit collider belongs to targetObject itself.
			if (targetObject && hit.collider.transform.IsChildOf(targetObject)) {//если никаких препятствий нет вдруг
				targetObject.SendMessage("GetDamage", damageParams, SendMessageOptions.DontRequireReceiver);
			}
		}//if raycast
		// Noise, flash and sound happen on every shot, hit or miss.
		LoudSphere();
		TurnLightOn();
		if (weaponSound && sound){ 
						sound.PlayOneShot(weaponSound); 
					}
		lastShotTime = Time.time;
	}
// end Fire	

	public virtual void TurnLightOn(){
		// Cancels any pending Invoke on this component, including an earlier TurnLightOff, so
		// during rapid fire the flash stays on and the 0.05 s timer restarts from the latest shot.
		CancelInvoke();
		flash.enabled = true;
		
		// Random roll of the muzzle mesh on each shot; the integer Range excludes 360.
		int angle = UnityEngine.Random.Range(0, 360);
		var euler = muzzle.transform.localEulerAngles; 
		euler.z = angle;
		muzzle.transform.localEulerAngles = euler;			
		muzzle.enabled = true;
		Invoke("TurnLightOff", 0.05f);
	}
		
	public virtual void TurnLightOff(){
		flash.enabled = false;
		muzzle.enabled = false;
	}
	
	public virtual void LoudSphere(){
		SoundParemeters soundParams = new SoundParemeters(transform, 1);
		int hearingLayer = 8192; // Player only layer
		// loudRadius has no initialiser and is hidden from the Inspector, so it is 0 until
		// assigned from code.
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, loudRadius, hearingLayer);
		for (int i=0; i< hitColliders.Length; i++){
			hitColliders[i].SendMessage("HearSound", soundParams, SendMessageOptions.DontRequireReceiver);
		}
	}
		
	public virtual bool InViewAngle(Transform enemyToSee){
		Vector3 direction = enemyToSee.position - xAxis.position; //вектор направления к врагу
		float angle = Vector3.Angle(-xAxis.up, direction); 
		// Strict test against a half-angle around the barrel direction -xAxis.up: a viewAngle of
		// 60 gives a 120 degree cone.
		return (angle < viewAngle);
	}

	
	public virtual void GetDamage(DamageParams damage){
		// A source whose tag equals this object's root tag does no damage.
		if (damage.shootSource.tag != transform.root.tag){
			GameObject effect = Instantiate(sparks, damage.hitPoint, Quaternion.identity);
			Destroy(effect, 1);
			// The result truncates toward zero: 100 - 1.5 = 98.5 becomes 98.
			health = (int)(health - damage.damage);
			if (health < 1){
				Kill();
			}
		}
	}
	
	/// <summary>
	/// Stabs skip the tag check and cost a fixed 30, so from 100 the fourth stab (10 to -20) kills.
	/// </summary>
	public virtual void BackStab(Transform shooter){
		GameObject effect = Instantiate(sparks, xAxis.position, Quaternion.identity);
		Destroy(effect, 1);
		health -= 30;
		if (health < 1){
			Kill();
		}	
	}
	
	/// <summary>
	/// At 10 per stab, ten stabs from 100 reach 0, which is below 1 and kills.
	/// </summary>
	public virtual void FrontStab(Transform shooter){
		GameObject effect = Instantiate(sparks, xAxis.position, Quaternion.identity);
		Destroy(effect, 1);
		health -= 10;
		if (health < 1){
			Kill();
		}	
	}
	
	public virtual void Kill(){
		GameObject effect = Instantiate(explosion, xAxis.position, Quaternion.identity);
		Destroy(effect, 1);
		// Deactivated at once and destroyed 10 seconds later; LoudSphere below still runs, because
		// it is a plain method call.
		gameObject.SetActive(false);
		Destroy(gameObject, 10);
		LoudSphere();
	}

	public virtual void Main () {
	
	}
}
