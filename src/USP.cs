/*
 * Pistol behaviour that Setup places in the owner's hand and that fires single hitscan rounds from
 * the camera. Ammo is shared with weaponController.mm42, which counts the loaded magazine too:
 * LoadBullets fills the magazine from it and shows the rest as reserve, and each shot lowers both.
 * Update polls reloading until the reload clip's length has passed. Renew offers 8 rounds that
 * PickAmmo hands to a picker once, and PrepareToLoad clears that offer when Setup equips the
 * weapon.
 */
using UnityEngine;

public class USP : MonoBehaviour
{
	[System.NonSerialized]
	public Transform owner;
	[System.NonSerialized]
	public WeaponController weaponController;
	[System.NonSerialized]
	public Transform playerCam;
	[System.NonSerialized]
	public Transform weaponHolder;
	public Transform weaponSpot;
	[System.NonSerialized]
	public float damage = 35.0f;
	[System.NonSerialized]
	public float fireRate = 0.33f;
	[System.NonSerialized]
	public int magazineSize = 12;
	[System.NonSerialized]
	public float disaccuracy = 0.01f;
	[System.NonSerialized]
	public float maxDistance = 70.0f;
	[System.NonSerialized]
	public Transform mesh;
	[System.NonSerialized]
	public Animation meshAni;
	public AnimationClip stayAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip reloadAnimation;
	[System.NonSerialized]
	public float lastShotTime = -10.0f;
	[System.NonSerialized]
	public float lastRealodTime = -10.0f;
	[System.NonSerialized]
	public bool reloading;
	public Texture2D weaponIcon;

	/// <summary>
	/// Magazine count captured at the start of each Fire call, before any round is spent; Recoil
	/// compares it with bulletsInMag.
	/// </summary>
	public int lasH;

	[System.NonSerialized]
	public Transform fleshLight;
	[System.NonSerialized]
	public Light flash;

	[System.NonSerialized]
	public Transform muzzle;
	[System.NonSerialized]
	public Renderer muzzleRenderer;

	[System.NonSerialized]
	public Transform ammoIcon;
	[System.NonSerialized]
	public int loudRadius = 2;
	public AudioClip weaponSound;
	public AudioClip weaponReloadSound;
	[System.NonSerialized]
	public int bulletsToAdd;
	[System.NonSerialized]
	public int bulletsInMag;
	[System.NonSerialized]
	public int totalBulletsOfType;
	/// <summary>
	/// Rounds still offered as a pickup; 0 means none are left.
	/// </summary>
	[System.NonSerialized]
	public int bulletsToPickUp = 8;

	public virtual void Awake()
	{
		weaponSpot = transform.Find("WeaponSpot");
		weaponSpot.gameObject.SetActive(false);
		ammoIcon = transform.FindChild("AmmoIcon");
	}

	public virtual void Update()
	{
		// Reload sets this flag and CheckReloading clears it, so progress is polled every frame in
		// between.
		if(reloading)
		{CheckReloading();}
	}

	public virtual void Setup()
	{
		weaponSpot.gameObject.SetActive(false);

		
		mesh = transform.Find("Mesh");
		meshAni = mesh.GetComponent("Animation") as Animation;

		// The controller is read from the hierarchy root, so the weapon must already sit under its
		// owner when Setup runs.
		owner = transform.root;
		weaponController = owner.GetComponent("WeaponController") as WeaponController;
		weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);

		transform.parent = weaponController.handTransform;
		
		transform.localPosition = new Vector3(0,0,0);
		
		Vector3 targetAngles = new Vector3(0,90,90);
		transform.localRotation = Quaternion.Euler(targetAngles);
		
		playerCam = MotorMotionInput.cameraHolder;
		
		weaponController.SetAimToShooting();
		
		weaponController.state.aniCont.ReplaceAnimations(stayAnimation, 
														walkAnimation, 
														runAnimation, 
														aimAnimation, 
														shootAnimation, 
														reloadAnimation);
		
		weaponHolder = weaponController.pistolHolder;
		
		fleshLight = transform.FindChild("Flash");
		flash = fleshLight.GetComponent<Light>();
		
		muzzle = transform.FindChild("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		
		// The collider is off while the weapon is held.
		transform.GetComponent<Collider>().enabled = false;
		
		// The magazine is filled before PrepareToLoad zeroes the pickup offer, so an equipped
		// weapon gives PickAmmo nothing to hand out.
		LoadBullets();
		UpdateBulletGui();
		PrepareToLoad();
	}

	public virtual void Disable()
	{
		transform.parent = weaponHolder;
		
		transform.localPosition = new Vector3(0,0,0);
		
		Vector3 targetAngles = new Vector3(0,0,0);
		transform.localRotation = Quaternion.Euler(targetAngles);
	}

	public virtual void Fire()
	{
		int mask = 1 << 8;
		mask = ~mask;

		float time_ = Time.time - lastShotTime;
		 
		lasH = bulletsInMag;
		
		Vector3 direction = playerCam.TransformDirection(new Vector3(
								Random.Range(-disaccuracy, disaccuracy), 
								Random.Range(-disaccuracy, disaccuracy), 
								1 
								));
		
		RaycastHit hit;
		
		 // An empty magazine only requests a reload; otherwise a shot needs more than fireRate
		 // seconds since the last, e.g. after a shot at 5.0 s with 0.33 the next is allowed after
		 // 5.33 s.
		 if(bulletsInMag<=0)
		 {
		 	weaponController.state.TryToReload();
		 }
		 else if(time_ > fireRate)
		  {
		   	if(Physics.Raycast(playerCam.position, direction, out hit, maxDistance, mask)) 
		   	{
		   		DamageReciever thisReciever = hit.collider.gameObject.GetComponent("DamageReciever") as DamageReciever;
		   		
		   		if(thisReciever)
			   	{
			   		//parameters of a damage
			   		Transform whoDID = playerCam;
			   		Vector3 _point = hit.point;
			   		float _pushForce = 10.0f;
			   		float _damage = damage*weaponController.overallDamage;
			   		DamageParams thisParams = new DamageParams(whoDID, _point, _pushForce, _damage);
			   		thisReciever.GetDamage(thisParams);
			   	}
		   	}
		   	weaponController.LoudSphere(loudRadius, 2);
		   	lastShotTime = Time.time;
		   	
		   	weaponController.sound.PlayOneShot(weaponSound);
		   	
		   	bulletsInMag--;
		   	// The shared counter drops with the magazine because mm42 includes loaded rounds.
		   	weaponController.mm42 = weaponController.mm42 - 1;
		   	
		   	UpdateBulletGui();
		   	
		   	weaponController.state.aniCont.AnimateFire();
				
		  	TurnLightOn();
		   	
		   	Recoil();
		  }
	}

	public virtual void CheckBullets()
	{
		// A reload is requested only with reserve left and the magazine below magazineSize; 12 of
		// 12 loaded never reloads.
		if(totalBulletsOfType>0 && bulletsInMag<magazineSize)
		{weaponController.state.ReloadState();}
	}

	public virtual void Reload()
	{
		if(!reloading)
		{
			weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
			

			// Rewinding to 0 restarts the clip even if it was mid-play.
			meshAni["Reload"].normalizedTime = 0.0f;
			meshAni.CrossFade("Reload", 0.2f);
			
			lastRealodTime = Time.time;
			reloading = true;
		}
	}

	public virtual void CheckReloading()
	{
		float time_ = Time.time - lastRealodTime;

		// Completion is timed by the reloadAnimation clip length, not by the Reload state played
		// on the mesh.
		float _length = reloadAnimation.length;
			
		if(time_ > _length )
		{
			weaponController.state.EndReloading();
			reloading = false;
			LoadBullets();
		}
	}

	public virtual void LoadBullets()
	{
		bulletsToAdd = magazineSize;
		
		// The magazine gets at most what mm42 holds: with 5 rounds it loads 5 and reserve is 0;
		// with 30 it loads 12 and reserve is 18.
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, weaponController.mm42);
		
		bulletsInMag = bulletsToAdd + 0;
		
		totalBulletsOfType = weaponController.mm42 - bulletsToAdd;
		
		UpdateBulletGui();
	}

	public virtual void UpdateBulletGui()
	{weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);}

	public virtual void UpdateTotalBullets()
	{totalBulletsOfType = weaponController.mm42 - bulletsInMag;
	// Reserve excludes loaded rounds and stays between 0 and the pistol cap.
	totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0, weaponController.maximumBullets.pistolBullets);

	UpdateBulletGui();}

	public virtual void PickAmmo(GameObject picker)
	{
		if(bulletsToPickUp>0)
		{
			// The picker's controller replaces the stored one, and nothing is taken while the
			// picker is at the pistol cap, so the offer remains.
			weaponController = picker.GetComponent("WeaponController") as WeaponController;
			
			if(weaponController.mm42 >= weaponController.maximumBullets.pistolBullets)
			{
				return;
			}
			
			weaponController.AddMm42(bulletsToPickUp);
			bulletsToPickUp = 0;
			
			ammoIcon.gameObject.SetActive(false);
			weaponSpot.gameObject.SetActive(true);
		}
	}

	public virtual void PrepareToLoad()
	{
		bulletsToPickUp = 0;
		ammoIcon.gameObject.SetActive(false);
		weaponSpot.gameObject.SetActive(false);
	}

	public virtual void TurnLightOn()
	{
		// Cancelling a pending TurnLightOff lets each shot keep the flash on for a full 0.05 s.
		CancelInvoke ();
		flash.enabled = true;
		
		// A random whole-degree roll from 0 to 359 varies the muzzle each shot.
		int _angle = Random.Range(0, 360);
		Vector3 muzzleAngles = muzzle.localEulerAngles;
		muzzleAngles.z = _angle;
		muzzle.localEulerAngles = muzzleAngles;
		muzzleRenderer.enabled = true;
		
		Invoke("TurnLightOff", 0.05f);
	}

	public virtual void TurnLightOff()
	{
		flash.enabled = false;
		muzzleRenderer.enabled = false;
	}

	public virtual void Renew()
	{
		ammoIcon.gameObject.SetActive(true);
		bulletsToPickUp = 8;
	}


	public virtual void Recoil()
	{
		float _force = 6.0f;
		float _time = 0.3f;
		float _returnNormalized = 1.0f;
		
		if(lasH < bulletsInMag)
		{
			Vector3 ownerScale = owner.localScale;
			ownerScale.z = owner.localScale.z*0.95f;
			owner.localScale = ownerScale;
		}
		
		float _shakePart = 0.2f;
		
		// These shake values match the Recoil class defaults.
		weaponController.motionInput.ShakeCamera(_force, _time, _returnNormalized, _shakePart);
	}
}
