/*
 * Carryable sentry turret. While the turret is carried, Update runs SearchDropZone. Otherwise it
 * calls the currentAction delegate, which moves from Activating (waiting out the Open clip) to
 * CheckForEnemies and TrackEnemy, turning yAxis toward the nearest visible Gangster-tagged bot and
 * firing raycast shots. StartAction switches between picking up, which parents the turret to the
 * carrier's hand, and putting down, which restarts activation; Invoke timers sequence both.
 * Running out of bullets leads through DeactiveSeq to Kill, and losing all health leads straight
 * to Kill, which explodes and removes it.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaTurret : MonoBehaviour
{
	[NonSerialized] public WeaponController 	weaponController;	
				
	public AnimationClip 	pickAnimation;
	public AnimationClip 	putDownAnimation;
	
	[NonSerialized] public string			putDescr = "PUTSENTRY";				
	[NonSerialized] public string			cantPut = "CANTPUTSENTRY";
	[NonSerialized] public int 				itemsLayer = 10;
	[NonSerialized] public Collider 		thisCollider;
    [NonSerialized] public Transform 		player;
    [NonSerialized] public bool 			pickedUp;
    [NonSerialized] public bool				allowAction = true;	
    [NonSerialized] public bool				midAction;
    [NonSerialized] public bool				wasActive;			
    [NonSerialized] public Collider 		nearestCollider;			
    [NonSerialized] public Transform		objLigth;
	public Vector3			pointer;
	
	public Animation		thisAnimation;
	
	[NonSerialized] public Transform		yAxis;

	/// <summary>
	/// 8192 is 1 &lt;&lt; 13, so the overlap searches see only layer 13.
	/// </summary>
	[NonSerialized] public int 				onlyBots = 8192;
	
	[HideInInspector] public float 			disaccuracy = 0.5f;
	[NonSerialized] public float 			viewDistance = 20f;				
	[NonSerialized] public float 			viewAngle = 90f;				
	[NonSerialized] public float 			rotateMaxAngle = 50f;			
	[NonSerialized] public float 			rotateSpeed = 15f;				
	[NonSerialized] public int 				rotateSide = 1;				
	[NonSerialized] public Timer 			rotateTimer;					
	[HideInInspector] public float 			loudRadius;						
	[NonSerialized] public float 			rotationTime = 1f;				
	[NonSerialized] public Vector3 			relativePos;					
	[NonSerialized] public Quaternion 		lookToRot;						
	[NonSerialized] public MeshRenderer		muzzle;							
	[NonSerialized] public Light			flash;
	
	[NonSerialized] public float			damage = 10;
	/// <summary>
	/// Minimum seconds between shots. With at most one shot per Update, 0.05 allows up to 20 a
	/// second, so 300 bullets last about 15 s of steady fire.
	/// </summary>
	[NonSerialized] public float 			fireRate = 0.05f;				
	[HideInInspector] public float			lastShotTime = -10f;				
			
	
	public GameObject explosion;
	public GameObject sparks;

	[NonSerialized] public AudioSource		sound;
	public AudioClip			weaponSound;
	
	
	[NonSerialized] public Transform		targetObject;
	
	public int health = 200;
	public int bulletsLeft = 300;
	
	[NonSerialized] public Timer			lastActionTimer;
	
	public void Wait()
	{
	}
	
	/// <summary>
	/// State delegate that Update runs while the turret is not carried. The constructor sets it to
	/// Wait so it is never null.
	/// </summary>
	[NonSerialized] public System.Action	currentAction;
	
	public ArenaTurret()
	{
		currentAction = Wait;
	}
	
	public void Awake ()
	{
		lastActionTimer = new Timer ();
		thisAnimation = GetComponentInChildren<Animation>();					
		thisCollider = gameObject.GetComponent<Collider>();
		objLigth = transform.Find("ObjectiveLight");
	}

	public void Start ()
	{
		AssignTransforms ();
		ActivateTurret ();
	}

	public void StartAction (Transform owner)
	{
		if(!pickedUp && !midAction)
		{
			// The first pickup stores the carrier and translates the put-down messages once
			// PickUpAction has set weaponController. Later pickups reuse the stored player.
			if(! weaponController)
			{
				wasActive = true;
				player = owner;
				PickUpAction ();
				TranslateDescription();
			}
			else
			{
				PickUpAction();
			}
		}
		else if(allowAction && !midAction)
		{
			// Putting down needs a clear drop zone (allowAction, set by SearchDropZone) and no
			// animation in progress.
			PutDownAction ();
		}	
	}
	
	public void TranslateDescription()
	{
		putDescr = weaponController.state.inGameGui.GetMenuTranslatedString(putDescr);
		cantPut = weaponController.state.inGameGui.GetMenuTranslatedString(cantPut);
	}
	
	/// <summary>
	/// The order matters. CancelInvoke clears a pending TurnLightOff or Kill first, so the light is
	/// put out here. The turret then moves to the hand one tenth into the pick animation, and
	/// midAction clears when the animation ends.
	/// </summary>
	public void PickUpAction ()
	{
		thisAnimation.enabled = true;
		currentAction = Wait;
		if(wasActive)
		{
			thisAnimation.CrossFade("Close", 0);
		}
		
		CancelInvoke ();
		TurnLightOff ();
		midAction = true;
		weaponController = (WeaponController) player.GetComponent("WeaponController");
		weaponController.state.StartPickObject(pickAnimation);
		// Turns the carrier to face the turret over half of the pick clip.
		weaponController.state.RotateToOverTime (Quaternion.LookRotation(this.transform.position - player.position), pickAnimation.length * 0.5f);
		Invoke("AttachBattery", pickAnimation.length * 0.1f);
		Invoke("EndMidAction", pickAnimation.length);
		// Disabled while carried and restored in EndAction.
		thisCollider.enabled = false;
		
		weaponController.LockSearchAt (transform);
		
		pickedUp = true;
		objLigth.gameObject.SetActive(false);
	}
	
	public void AttachBattery ()
	{	
		// Parents the turret to the carrier's hand, then faces it along the carrier's forward with
		// a 90-degree yaw offset.
		transform.SetParent(weaponController.handTransform);		
		transform.localPosition = Vector3.zero;
		transform.rotation = Quaternion.LookRotation(weaponController.transform.forward, transform.up) * Quaternion.Euler(0, -90, 0);
	}

	public void PutDownAction ()
	{
		GentlyPut ();
	}

	public void GentlyPut ()
	{		
		midAction = true;
		weaponController.state.StartPutDownObject (putDownAnimation);
		// The turret is released at 80% of the clip, and new actions are accepted at 100%. With a
		// 1 s clip it drops at 0.8 s and can be picked up again from 1 s.
		Invoke ("EndAction", putDownAnimation.length * 0.8f);
		Invoke ("EndMidAction", putDownAnimation.length);
	}

	public void EndAction ()
	{
		transform.parent = null;
		weaponController.UnlockSearch();
		pickedUp = false;
		thisCollider.enabled = true;
		
		objLigth.gameObject.SetActive(true);
		// Restarts the Open animation and the activation wait before tracking resumes.
		ActivateTurret();
	}

	public void Update ()
	{
		if(pickedUp)
		{
			SearchDropZone();
		}
		else
		{
			currentAction();
		}
	}

	public void SearchDropZone ()
	{
		// The & 31 keeps the shift within 0..31, so itemsLayer 10 gives mask 1024.
		int mask = 1 << (itemsLayer & 31);
		// Any item-layer collider within 0.6 units of the carrier blocks putting down.
		Collider[] hitColliders = Physics.OverlapSphere(player.position, 0.6f, mask);
		if(hitColliders.Length == 0)
		{
			weaponController.state.inGameGui.SetMessageText(putDescr);
			allowAction = true; 
		}
		else
		{
			nearestCollider = hitColliders[0];
			// Keeps the hit collider nearest to the turret in nearestCollider.
			for(var i = 0; i < hitColliders.Length; i++)
			{
				if(Vector3.Distance (hitColliders[i].transform.position, transform.position) < Vector3.Distance (nearestCollider.transform.position, transform.position))
				{
					nearestCollider = hitColliders[i];
				}
			}
			weaponController.state.inGameGui.SetMessageText(cantPut);
			allowAction = false;
		}
	}

	public void EndMidAction ()
	{
		midAction = false;
	}

	public void AssignTransforms ()
	{
		// Expects these child paths under the turret; if Muzzle or Flash is missing, the
		// .gameObject access throws.
		yAxis = transform.Find("Mesh/Cube_009_003");
		muzzle = transform.Find("Mesh/Cube_009_003/Muzzle").gameObject.GetComponent<MeshRenderer>();
		flash = transform.Find("Mesh/Cube_009_003/Flash").gameObject.GetComponent<Light> ();
		sound = GetComponent<AudioSource>();
		rotateTimer = new Timer ();			
	}
	
	public void ActivateTurret ()
	{
		thisAnimation.CrossFade("Open", 0);
		lastActionTimer.Reset();
		currentAction = Activating;
	}

	public void Activating ()
	{
		// Waits until more than the Open clip's length has passed since ActivateTurret reset the
		// timer.
		if(lastActionTimer.Seconds () > thisAnimation["Open"].length)
		{
			currentAction = CheckForEnemies;
			// Stops the Animation component so it no longer plays on the turret while code rotates
			// yAxis.
			thisAnimation.enabled = false;		
		}
	}	
	
	public void CheckForEnemies ()
	{
		if(FoundEnemy ())
		{
			currentAction = TrackEnemy;
			rotateTimer.Reset ();
		}
	}
		
	public void TrackEnemy ()
	{
		// On losing the target the state switches back, but this frame still rotates and may fire.
		if(!FoundEnemy ())
		{
			currentAction = CheckForEnemies;
		}
		RotateAxisToEnemy ();

		if (Time.time - lastShotTime > fireRate)
		{
			Fire (-yAxis.right);
		}
	}

	public void RotateAxisToEnemy ()
	{
		if(targetObject == null)
			return;
		
		// Eases the aim point toward the target. At 60 fps, each frame closes about 8% of the
		// remaining gap.
		pointer = Vector3.Lerp (pointer, targetObject.position, Time.deltaTime * 5);
		
		// Aims 1.6 units above the target's position.
		relativePos = pointer + new Vector3(0,1.6f,0) - transform.position;
		
		Debug.DrawRay(yAxis.position, relativePos, Color.blue);
		lookToRot = Quaternion.LookRotation (relativePos) * Quaternion.Euler (0, 90, 0);

		// Only the yaw is copied, with a 90-degree offset, so yAxis keeps its pitch and roll.
		var targetY = lookToRot.eulerAngles.y;
		var axisRot = yAxis.rotation;
		var axisRotEul = axisRot.eulerAngles;
		axisRotEul.y = targetY;
		axisRot.eulerAngles = axisRotEul;
		yAxis.rotation = axisRot;
		return;
	}

	public bool FoundEnemy ()
	{
		var hitColliders = Physics.OverlapSphere(transform.position, viewDistance, onlyBots);			//find enemies in zone
		if (hitColliders.Length == 0)
		{
			// targetObject is cleared only when nothing is in range. If colliders exist but none
			// is visible, the previous target stays set while false is returned.
			targetObject = null;
			return false;			
		}

		// Starting at viewDistance rejects any candidate farther than 20 units, even if its
		// collider reaches into the sphere.
		float minDist = viewDistance;
		bool findedEnemy = false;
		
		for(var i = 0; i < hitColliders.Length; i++)
		{
			if (hitColliders[i].transform == transform)													//no self body
				continue;
			
			if (hitColliders [i].tag == "Gangster")														//if is gangster
			{
				var gangsterUpper = hitColliders [i].transform.position + new Vector3 (0, 1.5f, 0);	//head
				
				// 512 is 1 << 9. The head counts as seen if no layer-9 collider lies between it
				// and yAxis and the body is inside the view angle.
				if (!Physics.Linecast(gangsterUpper, yAxis.position, 512) && InViewAngle (hitColliders[i].transform))									//is head seen
				{							
					var currentDist = Vector3.Distance (hitColliders[i].transform.position, transform.position);
					
					if (currentDist < minDist)
					{
						minDist = currentDist;
						targetObject = hitColliders[i].transform;
						findedEnemy = true;
					}
				}
			}
		}
		return findedEnemy;																				//no head - no shot
	}

	public void Fire (Vector3 aimDirection)
	{
		int layerMask = 1 << 11;
				
		Quaternion aimRot = Quaternion.LookRotation (aimDirection);
		
		// The shot starts one unit along the turret's up axis. aimRot times the zero vector adds
		// nothing, so shotPoint equals aimStart.
		Vector3 aimStart = transform.rotation * new Vector3(0,1,0) + transform.position;
		
		Vector3 shotPoint = aimRot * new Vector3(0,0,0) + aimStart;

		RaycastHit hit = new RaycastHit();	
		
		Vector3 disaccurac = transform.TransformDirection (	new Vector3 (UnityEngine.Random.Range(-disaccuracy,disaccuracy), UnityEngine.Random.Range(-disaccuracy,disaccuracy), 1));
		
		// The ray spans viewDistance + 10 (30 units) against layer 11 only. Any hit sends the
		// damage to the current target, not to the collider struck.
		if (Physics.Raycast (shotPoint, aimDirection, out hit, viewDistance + 10, layerMask))
		{
			Debug.DrawRay(shotPoint, aimDirection, Color.red);
			
			var dmgParam = new DamageParams (transform, hit.point, 20, damage);
			if(targetObject)
			{			
				targetObject.SendMessage ("GetDamage", dmgParam, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		LoudSphere ();
		TurnLightOn ();
		
		if (weaponSound && sound)
		{
			sound.PlayOneShot (weaponSound);
		}
		
		lastShotTime = Time.time;
		bulletsLeft--;
		// This runs after TurnLightOn, whose CancelInvoke would otherwise cancel the Kill that
		// DeactiveSeq schedules.
		if (bulletsLeft < 1)
		{
			DeactiveSeq ();
		}
	}

	public void TurnLightOn ()
	{				
		// CancelInvoke cancels every pending Invoke on this component, not only TurnLightOff.
		CancelInvoke ();
		flash.enabled = true;
		
		
		// A random roll of 0..359 degrees, so that successive muzzle flashes differ.
		int rot = UnityEngine.Random.Range (0, 360);
		Vector3 locToRot = muzzle.transform.localEulerAngles;
		locToRot.z = rot;
		muzzle.transform.localEulerAngles = locToRot;		
		
		muzzle.enabled = true;
		
		Invoke ("TurnLightOff", 0.05f);
	}

	public void TurnLightOff ()
	{
		flash.enabled = false;
		muzzle.enabled = false;
	}

	public void LoudSphere ()
	{
		var sndParams = new SoundParemeters (transform, 1);
		
		// Every bot-layer collider within loudRadius gets HearSound; colliders without that
		// receiver are skipped.
		var hitColliders = Physics.OverlapSphere(transform.position, loudRadius, onlyBots);
		for(var i = 0; i < hitColliders.Length; i++)
		{
			hitColliders[i].SendMessage("HearSound", sndParams, SendMessageOptions.DontRequireReceiver);
		}
	}

	public bool InViewAngle (Transform enemyToSee)
	{
		var toVector = enemyToSee.position - transform.position;
		
		// Height is dropped so that only the horizontal direction is compared.
		var vectorFlat = new Vector3 (toVector.x, 0, toVector.z);
		
		Debug.DrawRay(transform.position, vectorFlat, Color.yellow);
		
		// Vector3.Angle returns 0..180, so with viewAngle 90 this accepts the whole half-plane in
		// front of -transform.right.
		float rayAngle = Vector3.Angle (-transform.right, vectorFlat);
		
		if (rayAngle < viewAngle)
		{
			return true;
		}
		return false;
	}

	public void GetDamage (DamageParams damage)
	{
		// A carried turret takes no damage.
		if (pickedUp)
			return;
		
		var source = damage.shootSource;
		// Shots from a source tagged like the turret's root are ignored.
		if (source.tag != transform.root.tag)
		{
			GameObject partEffect = Instantiate (sparks, damage.hitPoint, Quaternion.identity);
			Destroy (partEffect, 1f);
			
			// The result is truncated after subtracting: 200 - 12.7 = 187.3 becomes 187.
			health = (int) (health - damage.damage);
			if (health < 1)
			{
				Kill ();
			}
		}
	}

	public void BackStab (Transform shooter)
	{}

	public void FrontStab (Transform shooter)
	{}
	
	public void DeactiveSeq ()
	{
		thisAnimation.enabled = true;
		// midAction stays set, so the turret cannot be picked up while it closes.
		midAction = true;
		lastActionTimer.Reset ();
		thisAnimation.CrossFade("Close", 0);
		
		currentAction = Wait;
		// Explodes one second after the Close clip ends.
		Invoke("Kill", thisAnimation["Close"].length + 1);
	}

	public void Kill ()
	{
		GameObject explodEffect = Instantiate (explosion, transform.position, Quaternion.identity);
		Destroy (explodEffect, 1f);
		// Disabled at once and destroyed 10 s later; the effect object lasts 1 s.
		gameObject.SetActive(false);
		Destroy (gameObject, 10f);
		
		LoudSphere ();
	}
	
	public void Main(){}
}
