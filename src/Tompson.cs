/*
 * Drives a single-ray automatic weapon with the same life cycle as the shotgun component. Setup
 * mounts it in the owner's hand and loads the magazine from the WeaponController's shared bullet
 * count, and Disable hangs it on the back holder. Fire casts one slightly randomized ray per shot,
 * damages the hit's DamageReciever, spends one bullet and triggers sound, GUI, flash and camera
 * shake. Reload plays the mesh's Reload animation and starts a timer that Update checks each
 * frame; CheckReloading refills the magazine once the character's reload clip length has passed.
 * PickAmmo, Renew and PrepareToLoad let the weapon serve as an ammo pickup in the world.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
[System.Serializable]
public class Tompson : MonoBehaviour
{
	[NonSerialized]
	public Transform owner;
	[NonSerialized]
	public WeaponController weaponController;
	[NonSerialized]
	public Transform playerCam;
	[NonSerialized]
	public Transform weaponHolder;
	[NonSerialized]
	public float damage = 25.0f;
	[NonSerialized]
	public float fireRate = 0.11f;
	[NonSerialized]
	public int magazineSize = 50;
	[NonSerialized]
	public float disaccuracy = 0.05f;
	[NonSerialized]
	public float maxDistance = 20.0f;
	/// <summary>
	/// Cache of the last collider hit and its DamageReciever, so GetComponent runs only when the
	/// ray hits a new collider.
	/// </summary>
	[NonSerialized]
	public Collider lastHitCollider;
	[NonSerialized]
	public DamageReciever damageRec;
	public Transform weaponSpot;
	public AnimationClip stayAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip reloadAnimation;
	public Texture2D weaponIcon;
	/// <summary>
	/// Magazine count captured at the start of Fire; TurnLightOn compares it with the count after
	/// the shot.
	/// </summary>
	public int lasH;
	[NonSerialized]
	public Transform mesh;
	[NonSerialized]
	public Animation meshAni;
	[NonSerialized]
	public float lastShotTime = -10.0f;
	[NonSerialized]
	public float lastRealodTime = -10.0f;
	[NonSerialized]
	public bool reloading = false;

	[NonSerialized]
	public Transform fleshLight;
	[NonSerialized]
	public Light flash;
	[NonSerialized]
	public  Transform muzzle;
	[NonSerialized]
	public Renderer muzzleRenderer;
	[NonSerialized]
	public Transform ammoIcon;
	[NonSerialized]
	public int loudRadius = 35;

    public AudioClip weaponSound;
    public AudioClip weaponReloadSound;
	[NonSerialized]
	public int bulletsToAdd;
	[NonSerialized]
	public int bulletsInMag;
	[NonSerialized]
	public int totalBulletsOfType;
	/// <summary>
	/// Serialized unlike the other counters, so the inspector can set the starting pickup amount;
	/// Setup zeroes it and Renew sets 8.
	/// </summary>
	public int bulletsToPickUp = 15;


    public virtual void Awake()
	{
		// Children are looked up by name and used at once, so each named child has to exist.
		weaponSpot  = transform.Find("WeaponSpot");
		weaponSpot.gameObject.SetActive(false);
		fleshLight = transform.FindChild("Flash");
		flash = fleshLight.GetComponent<Light>();
		muzzle = transform.FindChild("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		ammoIcon = transform.FindChild("AmmoIcon");
	}


	public virtual void Update()
	{
		if(reloading)
		{
			// While a reload is active, completion is checked every frame.
			CheckReloading();
		}
	}
	public virtual void Setup()
	{
		weaponSpot.gameObject.SetActive(false);

		mesh = transform.Find("Mesh");
		meshAni = mesh.GetComponent<Animation>();

		owner = transform.root;
		// The controller has to be assigned before LoadBullets, which reads its bullet count.
		weaponController = owner.GetComponent("WeaponController") as WeaponController;
		weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);

		transform.parent = weaponController.handTransform;
		transform.localPosition = new Vector3(0, 0, 0);
		var angle = new Vector3(0, 90, 90);
		var quaternion = transform.localRotation;
		quaternion.eulerAngles = angle;
		// The rotation is edited through a copy because localRotation returns a struct.
		transform.localRotation = quaternion;

		playerCam = MotorMotionInput.cameraHolder;
		weaponController.SetAimToShooting();

		weaponController.state.aniCont.ReplaceAnimations(stayAnimation, walkAnimation, runAnimation, aimAnimation, shootAnimation, reloadAnimation);

		weaponHolder = weaponController.backHolder;

		GetComponent<Collider>().enabled = false;
		LoadBullets();
		UpdateBulletGui();
		// PrepareToLoad runs last, so the held weapon no longer offers ammo as a pickup.
		PrepareToLoad();
	}


	public virtual void Disable()
	{
		transform.parent = weaponHolder;
		transform.localPosition = new Vector3(0,0,0);
		var angle = new Vector3(0, 0, 0);
		var quaternion = transform.localRotation;
		quaternion.eulerAngles = angle;
		transform.localRotation = quaternion;
	}


	public virtual void Fire()
	{
		// The mask is built on each call; inverting 256 leaves layer 8 out of the ray.
		var ignoreWpSplitter = 256;
		ignoreWpSplitter = ~ignoreWpSplitter;

		float dt = Time.time - lastShotTime;
		lasH = bulletsInMag;
		 
		// A spread of ±0.05 on x and y against a forward component of 1 turns the ray by up to
		// about 2.9 degrees per axis.
		var directionFirst = playerCam.TransformDirection(new Vector3(Random.Range(-disaccuracy, disaccuracy),Random.Range(-disaccuracy, disaccuracy), 1));

		RaycastHit hit;

		if(bulletsInMag >0)
		{
			// Calls within 0.11 s of the previous shot do nothing, so holding fire gives at most
			// about 9 shots per second.
			if(dt > fireRate)
			{
				if(Physics.Raycast(playerCam.position, directionFirst, out hit, maxDistance, ignoreWpSplitter))
				{
					if(hit.collider != lastHitCollider)
					{
						damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
						lastHitCollider = hit.collider;
					}
					if(damageRec)
					{
						// Each hit deals 25 × overallDamage.
						var dam = new DamageParams(playerCam, hit.point, 15, damage * weaponController.overallDamage);
						damageRec.GetDamage(dam);
					}
				}
				weaponController.LoudSphere(loudRadius, 5);
				lastShotTime = Time.time;
				weaponController.sound.PlayOneShot(weaponSound);
				bulletsInMag--;
				// bullets counts loaded rounds too, so it drops together with the magazine.
				weaponController.bullets = weaponController.bullets - 1;
				UpdateBulletGui();
				weaponController.state.aniCont.AnimateFire();
				TurnLightOn();
				Recoil();

			}
		}
		else//auto reload
		{
			// Trying to fire with an empty magazine asks the state to reload instead.
			weaponController.state.TryToReload();
		}
	}


	public virtual void CheckBullets()
	{ 
		// A reload is requested only when reserve bullets exist and the magazine has room.
		if(totalBulletsOfType > 0 && bulletsInMag < magazineSize)
		{
			weaponController.state.ReloadState();
		}
	}
	public virtual void Reload()
	{
		if(!reloading)
		{
			weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
			// Rewinding before CrossFade restarts the mesh's Reload clip from its first frame,
			// even while it is still playing.
			meshAni["Reload"].normalizedTime = 0;
			meshAni.CrossFade("Reload", 0.2f);
			lastRealodTime = Time.time;
			reloading = true;
		}
	}

	public virtual void CheckReloading()
	{
		var dt = Time.time - lastRealodTime;
		// There is no time cut here; the reload ends once the character's reload clip length has
		// elapsed.
		if(dt > reloadAnimation.length)
		{
			weaponController.state.EndReloading();
			reloading = false;
			LoadBullets();
		}
	}
	public virtual void LoadBullets()
	{
		bulletsToAdd = magazineSize;
		// 70 bullets give 50 loaded and 20 in reserve; 30 bullets give 30 and 0.
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, weaponController.bullets);

		bulletsInMag = bulletsToAdd;
		totalBulletsOfType = weaponController.bullets - bulletsToAdd;
		UpdateBulletGui();
	}


	public virtual void UpdateBulletGui()
	{
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
	}

	public virtual void UpdateTotalBullets()
	{
		totalBulletsOfType = weaponController.bullets - bulletsInMag;
		// The reserve is clamped to 0 through the automatic-weapon maximum.
		totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0, weaponController.maximumBullets.autoBullets);
		UpdateBulletGui();
	}
	public virtual void PickAmmo(GameObject picker)
	{
		if(bulletsToPickUp > 0)
		{
			weaponController = picker.GetComponent<WeaponController>();
			// Ammo is given only below the automatic maximum; the pickup is then emptied, its icon
			// hidden and the weapon spot shown.
			if(weaponController.bullets < weaponController.maximumBullets.autoBullets)
			{
				weaponController.AddBullets(bulletsToPickUp);
				bulletsToPickUp = 0;
				ammoIcon.gameObject.SetActive(false);
				weaponSpot.gameObject.SetActive(true);
			}
		}
	}
	public virtual void PrepareToLoad()
	{
		bulletsToPickUp = 0;
		ammoIcon.gameObject.SetActive(false);
		weaponSpot.gameObject.SetActive(false);
	}


	// светит
	public virtual void TurnLightOn()
	{
		if(lasH < bulletsInMag)
		{
			transform.localScale = transform.localScale + new Vector3(0.01f, 0.01f, 0.01f);
		}
		// CancelInvoke drops a pending TurnLightOff, along with any other Invoke on this
		// component, so each flash lasts the full 0.05 s.
		CancelInvoke();
		flash.enabled = true;
		
		var randomZ = Random.Range(0, 360);
		var muzzleAngles = muzzle.localEulerAngles;
		muzzleAngles.z = randomZ;
		muzzle.localEulerAngles = muzzleAngles;

		muzzleRenderer.enabled = true;
		// At 0.11 s between shots, the 0.05 s flash is off again before the next shot.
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
		// Turns the weapon back into a pickup worth 8 bullets, fewer than the starting 15.
		bulletsToPickUp = 8;
	}
	public virtual void Recoil()
	{
		var duration = 15f;
		var upDown = 0.2f;
		var lefRight = 0.3f;
		var pitch = 0.3f;
		// A lighter, shorter shake than the shotgun's, matching the faster fire rate.
		weaponController.motionInput.ShakeCamera(duration, upDown, lefRight, pitch);
	}

	public virtual void Main(){}
}
