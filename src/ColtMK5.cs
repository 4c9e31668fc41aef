/*
 * Runs a six-round pistol for whoever holds it. Setup attaches it to the owner's hand, swaps in
 * its animations and fills the magazine. Fire raycasts from the camera and spends a round from
 * both the magazine and the controller's mm42 count. Reload starts a timed reload that Update
 * finishes through CheckReloading, and the magazine is refilled from mm42, which counts every
 * pistol round including the loaded ones. While lying unequipped, it instead acts as an ammo
 * pickup through PickAmmo, Renew and PrepareToLoad.
 */
using System;

[System.Serializable]
public class ColtMK5 : UnityEngine.MonoBehaviour
{
	[NonSerialized]
	public UnityEngine.Transform owner;

	[NonSerialized]
	public WeaponController weaponController;

	[NonSerialized]
	public UnityEngine.Transform playerCam;

	[NonSerialized]
	public UnityEngine.Transform weaponHolder;

	[NonSerialized]
	public float damage;

	[NonSerialized]
	public float fireRate;

	[NonSerialized]
	public int magazineSize;

	[NonSerialized]
	public float dis;

	[NonSerialized]
	public float maxDistance;

	public UnityEngine.Transform weaponSpot;

	public UnityEngine.AnimationClip stayAnimation;

	public UnityEngine.AnimationClip walkAnimation;

	public UnityEngine.AnimationClip runAnimation;

	public UnityEngine.AnimationClip aimAnimation;

	public UnityEngine.AnimationClip shootAnimation;

	public UnityEngine.AnimationClip reloadAnimation;

	public UnityEngine.Texture2D weaponIcon;

	/// <summary>
	/// Fire sets this to the magazine count just before a round is spent.
	/// </summary>
	public int lasH;

	[NonSerialized]
	public UnityEngine.Transform mesh;

	[NonSerialized]
	public UnityEngine.Animation meshAni;

	[NonSerialized]
	public float lastShotTime;

	[NonSerialized]
	public float lastRealodTime;

	[NonSerialized]
	public bool reloading;

	[NonSerialized]
	public UnityEngine.Transform fleshLight;

	[NonSerialized]
	public UnityEngine.Light flash;

	[NonSerialized]
	public UnityEngine.Transform muzzle;

	[NonSerialized]
	public UnityEngine.Renderer muzzleRenderer;

	[NonSerialized]
	public UnityEngine.Transform ammoIcon;

	[NonSerialized]
	public int loudRadius;

	[NonSerialized]
	public int bulletsToAdd;

	[NonSerialized]
	public int bulletsInMag;

	[NonSerialized]
	public int totalBulletsOfType;

	public int bulletsToPickUp;

	public UnityEngine.AudioClip weaponSound;

	public UnityEngine.AudioClip weaponReloadSound;

	public ColtMK5()
	{
		damage = 70f;
		fireRate = 0.33f;
		magazineSize = 6;
		// This is the spread half-width in camera space. With 0.01 against a forward component of
		// 1, a shot tilts by at most about 0.57 degrees on each axis.
		dis = 0.01f;
		maxDistance = 70f;
		// Both timestamps start at -10 so that the first shot passes the fire-rate check even
		// while Time.time is still near zero.
		lastShotTime = -10f;
		lastRealodTime = -10f;
		loudRadius = 30;
		bulletsToPickUp = 15;
	}

	public virtual void Awake()
	{
		// These lookups are made in Awake because the pickup methods need them before any Setup.
		// The loaded clip replaces any weaponSound assigned in the inspector.
		weaponSpot = transform.Find("WeaponSpot");
		weaponSpot.gameObject.SetActive(false);
		ammoIcon = transform.FindChild("AmmoIcon");
		weaponSound = (UnityEngine.AudioClip)UnityEngine.Resources.Load("Sounds/Weapons/PistolShot");
	}

	public virtual void Update()
	{
		if (reloading)
		{
			CheckReloading();
		}
	}

	public virtual void Setup()
	{
		weaponSpot.gameObject.SetActive(false);
		mesh = transform.Find("Mesh");
		meshAni = (UnityEngine.Animation)mesh.GetComponent("Animation");
		owner = transform.root;
		// Everything below reads through weaponController, so it must be found first: the GUI
		// icon, the hand parenting, the animations, pistolHolder and LoadBullets.
		weaponController = (WeaponController)owner.GetComponent("WeaponController");
		weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);
		transform.parent = weaponController.handTransform;
		transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
		UnityEngine.Vector3 eulerAngles = new UnityEngine.Vector3(0f, 90f, 90f);
		transform.localRotation = new UnityEngine.Quaternion
		{
			eulerAngles = eulerAngles
		};
		playerCam = MotorMotionInput.cameraHolder;
		weaponController.SetAimToShooting();
		weaponController.state.aniCont.ReplaceAnimations(stayAnimation, walkAnimation, runAnimation, aimAnimation, shootAnimation, reloadAnimation);
		weaponHolder = weaponController.pistolHolder;
		fleshLight = transform.FindChild("Flash");
		flash = fleshLight.GetComponent<UnityEngine.Light>();
		muzzle = transform.FindChild("Muzzle");
		muzzleRenderer = muzzle.GetComponent<UnityEngine.Renderer>();
		// Once held, the pistol's collider is switched off. PrepareToLoad at the end zeroes the
		// pickup amount so the held pistol gives no further ammo.
		GetComponent<UnityEngine.Collider>().enabled = false;
		LoadBullets();
		UpdateBulletGui();
		PrepareToLoad();
	}

	public virtual void Disable()
	{
		// Parks the pistol on the pistolHolder stored by Setup, so Disable assumes Setup has
		// already run.
		transform.parent = weaponHolder;
		transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
		UnityEngine.Vector3 eulerAngles = new UnityEngine.Vector3(0f, 0f, 0f);
		transform.localRotation = new UnityEngine.Quaternion
		{
			eulerAngles = eulerAngles
		};
	}

	public virtual void Fire()
	{
		// 256 is bit 8, so after the inversion the ray can hit every layer except layer 8.
		int layerMask = 256;
		layerMask = ~layerMask;
		float sinceLastShot = UnityEngine.Time.time - lastShotTime;
		lasH = bulletsInMag;
		// A random x and y in [-dis, dis] with z = 1 is turned from camera space into a world
		// direction, giving a slightly scattered shot.
		UnityEngine.Vector3 direction = playerCam.TransformDirection(new UnityEngine.Vector3(UnityEngine.Random.Range(0f - dis, dis), UnityEngine.Random.Range(0f - dis, dis), 1f));
		UnityEngine.RaycastHit hit = default(UnityEngine.RaycastHit);
		if (bulletsInMag > 0)
		{
			// With a fireRate of 0.33, a call 0.2 s after the last shot does nothing, while a call
			// at 0.4 s fires.
			if (!(sinceLastShot <= fireRate))
			{
				if (UnityEngine.Physics.Raycast(playerCam.position, direction, out hit, maxDistance, layerMask))
				{
					DamageReciever damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
					if (damageRec != null)
					{
						// Damage scales with the controller's multiplier: 70 with an overallDamage
						// of 1.5 gives 105.
						DamageParams damageParams = new DamageParams(playerCam, hit.point, 30, damage * weaponController.overallDamage);
						damageRec.GetDamage(damageParams);
					}
				}
				// The noise is raised for every shot fired, whether the ray hit anything or not.
				weaponController.LoudSphere(loudRadius, 2);
				lastShotTime = UnityEngine.Time.time;
				this.weaponController.sound.PlayOneShot(weaponSound);
				bulletsInMag--;
				// mm42 holds all pistol ammo including the loaded rounds, so it drops with each
				// shot. LoadBullets relies on this to refill without double counting.
				this.weaponController.mm42--;
				if (lasH < bulletsInMag)
				{
					dis *= 1.1f;
				}
				UpdateBulletGui();
				this.weaponController.state.aniCont.AnimateFire();
				TurnLightOn();
				this.Recoil();
			}
		}
		else
		{
			// With an empty magazine, the call hands over to the state's reload attempt instead of
			// firing.
			weaponController.state.TryToReload();
		}
	}

	public virtual void CheckBullets()
	{
		// Reload is entered only when there are spare rounds and the magazine is not full. For
		// example, a full 6 or 0 spare does nothing.
		if (totalBulletsOfType > 0)
		{
			if (bulletsInMag < magazineSize)
			{
				weaponController.state.ReloadState();
			}
		}
	}

	public virtual void Reload()
	{
		if (!reloading)
		{
			weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
			// Rewinding the clip to 0 before the crossfade restarts it even if it was mid-play.
			// The reloading flag blocks a second start until CheckReloading clears it.
			meshAni["Reload"].normalizedTime = 0f;
			meshAni.CrossFade("Reload", 0.2f);
			lastRealodTime = UnityEngine.Time.time;
			reloading = true;
		}
	}

	public virtual void CheckReloading()
	{
		float sinceReloadStart = UnityEngine.Time.time - lastRealodTime;
		// The reload ends once more time than the reload clip's length has passed since Reload,
		// and only then are rounds loaded.
		if (!(sinceReloadStart <= reloadAnimation.length))
		{
			weaponController.state.EndReloading();
			reloading = false;
			LoadBullets();
		}
	}

	public virtual void LoadBullets()
	{
		// The magazine gets min(magazineSize, mm42) and the rest counts as spare. With mm42 at 14
		// that is 6 loaded and 8 spare; with mm42 at 4 it is 4 and 0.
		bulletsToAdd = magazineSize;
		bulletsToAdd = UnityEngine.Mathf.Clamp(bulletsToAdd, 0, weaponController.mm42);
		bulletsInMag = bulletsToAdd;
		totalBulletsOfType = weaponController.mm42 - bulletsToAdd;
		UpdateBulletGui();
	}

	public virtual void UpdateBulletGui()
	{
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
	}

	public virtual void UpdateTotalBullets()
	{
		// Spare is recomputed from mm42 and capped at the controller's pistol maximum, so a larger
		// count shows only the cap.
		totalBulletsOfType = weaponController.mm42 - bulletsInMag;
		totalBulletsOfType = (int)UnityEngine.Mathf.Clamp(totalBulletsOfType, 0f, weaponController.maximumBullets.pistolBullets);
		UpdateBulletGui();
	}

	public virtual void PickAmmo(UnityEngine.GameObject picker)
	{
		if (bulletsToPickUp > 0)
		{
			// The picker's controller replaces the stored one. Ammo is taken only while that
			// controller is below its pistol maximum; after that the pickup is spent, its icon is
			// hidden and the weapon spot is shown.
			weaponController = picker.GetComponent<WeaponController>();
			if (weaponController.mm42 < weaponController.maximumBullets.pistolBullets)
			{
				weaponController.AddMm42(bulletsToPickUp);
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

	public virtual void TurnLightOn()
	{
		// CancelInvoke drops the pending TurnLightOff from an earlier shot, so the flash stays lit
		// until 0.05 s after the latest shot.
		CancelInvoke();
		flash.enabled = true;
		// The integer range rolls the muzzle by 0 to 359 degrees, so consecutive flashes differ.
		int randomZ = UnityEngine.Random.Range(0, 360);
		UnityEngine.Vector3 muzzleAngles = muzzle.localEulerAngles;
		muzzleAngles.z = randomZ;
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
		// Renew makes a lying pistol a pickup again, but with 5 rounds instead of the 15 it starts
		// with.
		bulletsToPickUp = 5;
	}

	public virtual void Recoil()
	{
		float duration = 10f;
		float steep = 0.5f;
		float recoilControl = 0.9f;
		float recoilUp = 0.3f;
		weaponController.motionInput.ShakeCamera(duration, steep, recoilControl, recoilUp);
	}

	public virtual void Main()
	{
	}
}
