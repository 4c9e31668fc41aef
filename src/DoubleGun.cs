/*
 * Runs a two-shot scatter gun. Setup puts it in the owner's hand and loads the magazine from the
 * controller's shared shell pool. Fire casts seven rays from the player camera and damages any
 * DamageReciever they hit. Reload, with CheckReloading polled from Update, refills the magazine
 * once the reload clip's length has passed. totalBulletsOfType is kept as shells minus
 * bulletsInMag for the GUI. PickAmmo and Renew let a stowed gun act as a shell pickup. Awake
 * caches the children that Setup and Fire rely on.
 */
using UnityEngine;

[System.Serializable]
public class DoubleGun : MonoBehaviour
{
	[System.NonSerialized]	public Transform owner;
	[System.NonSerialized]	public WeaponController weaponController;
	[System.NonSerialized]	public Transform playerCam;
	[System.NonSerialized]	public Transform weaponHolder;
	[System.NonSerialized]	public float damage = 50.0f;
	[System.NonSerialized]	public float fireRate = 0.5f;
	[System.NonSerialized]	public int magazineSize = 2;
	[System.NonSerialized]	public float disaccuracy = 0.5f;
	[System.NonSerialized]	public float maxDistance = 20.0f;
	public Transform weaponSpot;
	public AnimationClip stayAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip reloadAnimation;
	public Texture2D weaponIcon;
	public int lasH;
	[System.NonSerialized]	public Collider lastHitCollider;
	[System.NonSerialized]	public Transform mesh;
	[System.NonSerialized]	public Animation meshAni;
	[System.NonSerialized]	public DamageReciever damageRec;
	/// <summary>
	/// Starts at -10 so the first shot always passes the fireRate check, since Time.time is never
	/// negative.
	/// </summary>
	[System.NonSerialized]	public float lastShotTime = -10.0f;
	[System.NonSerialized]	public float lastRealodTime = -10.0f;
	[System.NonSerialized]	public bool reloading;
	[System.NonSerialized]	public Transform fleshLight;
	[System.NonSerialized]	public Light flash;
	[System.NonSerialized]	public Transform muzzle;
	[System.NonSerialized]	public Renderer muzzleRenderer;
	[System.NonSerialized]	public Transform ammoIcon;
	/// <summary>
	/// Layer mask: 256 is the bit for layer 8, and Awake inverts it so the pellet raycasts test
	/// every layer except layer 8.
	/// </summary>
	[System.NonSerialized]	public int ignoreWpSplitter = 256;
	public RaycastHit hit;
	/// <summary>
	/// One ray direction per pellet, refilled on every Fire call; Awake sizes it to seven.
	/// </summary>
	public Vector3[] directions;
	/// <summary>
	/// Centre of the forward length of the six outer pellet rays. Fire draws radius from
	/// shootRadius-3 up to shootRadius+2, because the int Random.Range excludes its maximum: 11 to
	/// 16 for the default 14.
	/// </summary>
	public int shootRadius = 14;
	[System.NonSerialized]	public int radius = 14;
	[System.NonSerialized]	public int loudRadius = 40;
	[System.NonSerialized]	public int bulletsToAdd;
	[System.NonSerialized]	public int bulletsInMag;
	[System.NonSerialized]	public int totalBulletsOfType;
	public AudioClip weaponSound;
	public AudioClip weaponReloadSound;
	/// <summary>
	/// Shells handed over by PickAmmo. The value is zeroed once taken or while the gun is equipped,
	/// and Renew sets it back to 10.
	/// </summary>
	public int bulletsToPickUp = 10;
	
	
	public void Awake ()
	{
		weaponSpot = transform.Find("WeaponSpot");
		weaponSpot.gameObject.SetActive(false);
		// The inversion must happen exactly once, because a second run would flip the mask back to
		// selecting only layer 8.
		ignoreWpSplitter = ~ignoreWpSplitter;
		directions = new Vector3[7];
		ammoIcon = transform.FindChild("AmmoIcon");
		fleshLight = transform.FindChild("Flash");
		flash = fleshLight.GetComponent<Light>();
		muzzle = transform.FindChild("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
	}
	
	public void Update ()
	{
		// Reload progress is polled every frame only while a reload is under way.
		if (reloading)
		{
			CheckReloading();
		}
	}
	
	/// <summary>
	/// Equips the gun. The owner's WeaponController must be fetched first, because the icon,
	/// animation swap and LoadBullets all read it. PrepareToLoad runs last and zeroes the pickup,
	/// so the held gun offers no ammo.
	/// </summary>
	public void Setup ()
	{
		weaponSpot.gameObject.SetActive(false);
		mesh = transform.Find("Mesh");
		meshAni = (Animation)mesh.GetComponent("Animation");
		owner = transform.root;
		weaponController = (WeaponController)owner.GetComponent("WeaponController");
		weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);
		transform.parent = weaponController.handTransform;
		transform.localPosition = new Vector3(0, 0, 0);
		Quaternion rotation = transform.localRotation;
		rotation.eulerAngles = new Vector3(0, 90, 90);
		transform.localRotation = rotation;
		playerCam = MotorMotionInput.cameraHolder;
		weaponController.SetAimToShooting();
		weaponController.state.aniCont.ReplaceAnimations(stayAnimation, walkAnimation, runAnimation, aimAnimation, shootAnimation, reloadAnimation);
		weaponHolder = weaponController.backHolder;
		GetComponent<Collider>().enabled = false;
		LoadBullets();
		UpdateBulletGui();
		PrepareToLoad();
	}
	
	/// <summary>
	/// Stows the gun on the back holder cached by Setup, so Setup must have run first.
	/// </summary>
	public void Disable ()
	{
		transform.parent = weaponHolder;
		transform.localPosition = new Vector3(0, 0, -0.07f);
		Quaternion rotation = transform.localRotation;
		rotation.eulerAngles = new Vector3(0, 0, 0);
		transform.localRotation = rotation;
	}
	
	/// <summary>
	/// All seven pellets are aimed on every call, but the gun fires only when the magazine holds a
	/// round and more than fireRate seconds have passed since the last shot. A call during the
	/// cooldown does nothing, and an empty magazine asks the state to reload instead.
	/// </summary>
	public void Fire ()
	{
		float timeAfterShot = Time.time - lastShotTime;
		// Snapshot of the loaded rounds taken before this shot's decrement.
		lasH = bulletsInMag;
		radius = Random.Range(shootRadius - 3, shootRadius + 3);
		// The first pellet flies almost along the camera's forward axis, with at most 0.01
		// sideways jitter per unit forward.
		directions[0] = playerCam.TransformDirection(new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f), 1));
		// The other six get a sideways offset between disaccuracy and 1 against a forward length
		// of radius, so they fan out at small angles. For example, an offset of 1 over a radius of
		// 11 is about 5 degrees.
		directions[1] = playerCam.TransformDirection(0, Random.Range(disaccuracy, 1f), radius);
		directions[2] = playerCam.TransformDirection(0, Random.Range(-disaccuracy, -1f), radius);
		directions[3] = playerCam.TransformDirection(Random.Range(disaccuracy, 1f), 0.4f, radius);
		directions[4] = playerCam.TransformDirection(Random.Range(disaccuracy, 1f), -0.4f, radius);
		directions[5] = playerCam.TransformDirection(Random.Range(-disaccuracy, -1f), 0.4f, radius);
		directions[6] = playerCam.TransformDirection(Random.Range(-disaccuracy, -1f), -0.4f, radius);
		if (bulletsInMag > 0)
		{
			if (timeAfterShot > fireRate)
			{
				for (int i = 0; i < directions.Length; i++)
				{
					// Each ray is tested on its own, so a receiver struck by several pellets takes
					// damage once per pellet. A ray that hits nothing within maxDistance is
					// skipped.
					if (Physics.Raycast(playerCam.transform.position, directions[i], out hit, maxDistance, ignoreWpSplitter))
					{
						damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
						if (damageRec)
						{
							// Per-pellet damage is scaled by the controller's multiplier, for
							// example 50 * 1.5 = 75.
							DamageParams dParams = new DamageParams(playerCam, hit.point, 30, (damage * weaponController.overallDamage));
							damageRec.GetDamage(dParams);
						}
					}
				}
				weaponController.LoudSphere(loudRadius, 30);
				lastShotTime = Time.time;
				weaponController.sound.PlayOneShot(weaponSound);
				// The magazine and the shared shell pool both drop by one, which keeps
				// totalBulletsOfType equal to their difference without recomputing it.
				bulletsInMag--;
				weaponController.shells = weaponController.shells - 1;
				UpdateBulletGui();
				weaponController.state.aniCont.AnimateFire();
				TurnLightOn();
				Recoil();
			}
		}
		else
		{
			weaponController.state.TryToReload();
		}
	}
	
	/// <summary>
	/// Enters the reload state only when spare shells exist and the magazine isn't full. With 0
	/// spare, or 2 of 2 loaded, it does nothing.
	/// </summary>
	public void CheckBullets ()
	{
		if (totalBulletsOfType > 0 && bulletsInMag < magazineSize)
		{
			weaponController.state.ReloadState();
		}
	}
	
	public void Reload ()
	{
		// Repeated calls during a reload are ignored, so the sound and the timer don't restart.
		if (!reloading)
		{
			weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
			// Rewinds the mesh's Reload clip so the crossfade plays it from the start even if it
			// has run before.
			meshAni["Reload"].normalizedTime = 0;
			meshAni.CrossFade("Reload", 0.2f);
			lastRealodTime = Time.time;
			reloading = true;
		}
	}
	
	/// <summary>
	/// The reload ends by elapsed time measured against the character's reloadAnimation length, not
	/// when the mesh clip finishes. It then leaves the reload state and refills through
	/// LoadBullets.
	/// </summary>
	public void CheckReloading()
	{
		float checkReload = Time.time - lastRealodTime;
		if (checkReload > reloadAnimation.length)
		{
			weaponController.state.EndReloading();
			reloading = false;
			LoadBullets();
		}
	}
	
	/// <summary>
	/// The shell pool already counts loaded rounds, so the magazine takes min(2, shells) and the
	/// rest is spare. With 5 shells it loads 2 and shows 3 spare; with 1 shell it loads 1 and shows
	/// 0.
	/// </summary>
	public void LoadBullets ()
	{
		bulletsToAdd = magazineSize;
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, weaponController.shells);
		bulletsInMag = bulletsToAdd;
		totalBulletsOfType = weaponController.shells - bulletsToAdd;
		UpdateBulletGui();
	}
	
	public void UpdateBulletGui ()
	{
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
	}
	
	/// <summary>
	/// Recomputes the spare count after the pool changes elsewhere, clamped between 0 and the
	/// shotgun maximum. For example, 12 shells with 2 loaded shows 10.
	/// </summary>
	public void UpdateTotalBullets ()
	{
		totalBulletsOfType = weaponController.shells - bulletsInMag;
		totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0f, weaponController.maximumBullets.shotgunBullets);
		UpdateBulletGui();
	}
	
	/// <summary>
	/// Gives shells only while the gun still holds some and the picker is below the shotgun
	/// maximum. It then hides the ammo icon and shows the weapon spot. It also replaces
	/// weaponController with the picker's controller.
	/// </summary>
	public void PickAmmo (GameObject picker)
	{
		if (bulletsToPickUp > 0)
		{
			weaponController = picker.GetComponent<WeaponController>();
			if (weaponController.shells < weaponController.maximumBullets.shotgunBullets)
			{
				weaponController.AddShells(bulletsToPickUp);
				bulletsToPickUp = 0;
				ammoIcon.gameObject.SetActive(false);
				weaponSpot.gameObject.SetActive(true);
			}
		}
	}
	
	public void PrepareToLoad ()
	{
		bulletsToPickUp = 0;
		ammoIcon.gameObject.SetActive(false);
		weaponSpot.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the flash light and muzzle sprite for 0.05 s. CancelInvoke drops the previous shot's
	/// pending TurnLightOff, so each rapid shot gets the full window.
	/// </summary>
	public void TurnLightOn()
	{
		if (lasH < bulletsInMag)
		{
			weaponController.motionInput.springCamera = true;
			weaponController.motionInput.springCameraSpeed = weaponController.motionInput.springCameraSpeed - 2;
		}
		CancelInvoke();
		flash.enabled = true;
		// A random roll of the muzzle sprite makes successive flashes look different.
		int randRotation = Random.Range(0, 360);
		Vector3 muzzleAngles = muzzle.localEulerAngles;
		muzzleAngles.z = randRotation;
		muzzle.localEulerAngles = muzzleAngles;
		muzzleRenderer.enabled = true;
		Invoke("TurnLightOff", 0.05f);
	}

	public void TurnLightOff ()
	{
		flash.enabled = false;
		muzzleRenderer.enabled = false;
	}
	
	/// <summary>
	/// Rearms the gun as a pickup with 10 shells and shows its ammo icon.
	/// </summary>
	public void Renew()
	{
		ammoIcon.gameObject.SetActive(true);
		bulletsToPickUp = 10;
	}
	
	public void Recoil () 
	{
		float ammount = 30.0f;
		float decreaseTime = 1.0f;
		float speed = 0.9f;
		float delay = 0.3f;
		weaponController.motionInput.ShakeCamera(ammount, decreaseTime, speed, delay);
	}
}
