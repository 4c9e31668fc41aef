/*
 * Runs an automatic single-ray gun. Setup equips it in the owner's hand and loads the magazine
 * from the controller's shared mm42 pool. Fire casts one jittered ray per call, at most once every
 * fireRate seconds. Reload, with CheckReloading polled from Update, refills the magazine after the
 * reload clip's length. The flash and muzzle are cached in Setup, so Setup must run before Fire or
 * TurnLightOn. totalBulletsOfType is mm42 minus bulletsInMag, and PickAmmo and Renew let the gun
 * serve as an 8-round mm42 pickup.
 */
using UnityEngine;

[System.Serializable]
public class MicroUZI : MonoBehaviour
{
	[System.NonSerialized]	public Transform owner;
	[System.NonSerialized]	public WeaponController weaponController;
	[System.NonSerialized]	public Transform playerCam;
	[System.NonSerialized]	public Transform weaponHolder;
	[System.NonSerialized]	public float damage = 20.0f;
	[System.NonSerialized]	public float fireRate = 0.05f;
	[System.NonSerialized]	public int magazineSize = 20;
	[System.NonSerialized]	public float disaccuracy = 0.07f;
	[System.NonSerialized]	public float maxDistance = 20.0f;
	public AnimationClip stayAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip reloadAnimation;
	public Texture2D weaponIcon;
	public int lasH;
	[System.NonSerialized]	public Transform mesh;
	[System.NonSerialized]	public Animation meshAni;
	/// <summary>
	/// Starts at -10 so the first shot always passes the fireRate check.
	/// </summary>
	[System.NonSerialized]	public float lastShotTime = -10.0f;
	[System.NonSerialized]	public float lastRealodTime = -10.0f;
	[System.NonSerialized]	public bool reloading;
	[System.NonSerialized]	public Transform fleshLight;
	[System.NonSerialized]	public Light flash;
	[System.NonSerialized]	public Transform muzzle;
	[System.NonSerialized]	public Renderer muzzleRenderer;
	[System.NonSerialized]	public int loudRadius = 2;
	public AudioClip weaponSound;
	public AudioClip weaponReloadSound;
	[System.NonSerialized]	public int bulletsToAdd;
	[System.NonSerialized]	public int bulletsInMag;
	[System.NonSerialized]	public int totalBulletsOfType;
	/// <summary>
	/// Rounds given by PickAmmo. The value is zeroed by PrepareToLoad or by a pickup, and Renew
	/// sets it back to 8.
	/// </summary>
	[System.NonSerialized]	public int bulletsToPickUp = 8;
	
	
	public void Update ()
	{
		if (reloading)
		{
			CheckReloading();
		}
	}
	
	public void Setup ()
	{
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
		// Stored so Disable can stow the gun on the pistol holder.
		weaponHolder = weaponController.pistolHolder;
		fleshLight = transform.FindChild("Flash");
		flash = fleshLight.GetComponent<Light>();
		muzzle = transform.FindChild("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		GetComponent<Collider>().enabled = false;
		LoadBullets();
		UpdateBulletGui();
		PrepareToLoad();
	}
	
	public void Disable ()
	{
		transform.parent = weaponHolder;
		transform.localPosition = new Vector3(0, 0, 0);
		Quaternion rotation = transform.localRotation;
		rotation.eulerAngles = new Vector3(0, 0, 0);
		transform.localRotation = rotation;
	}
	
	/// <summary>
	/// Fires only when the magazine holds a round and more than fireRate seconds have passed. A
	/// call during the cooldown does nothing, and an empty magazine asks the state to reload.
	/// </summary>
	public void Fire ()
	{
		// Layer mask for every layer except layer 8, rebuilt on each call.
		int ignores = 256;
		ignores = ~ignores;
		float timeAfterShot = Time.time - lastShotTime;
		lasH = bulletsInMag;
		// Jitter of up to ±disaccuracy per unit forward, which is about ±4 degrees for 0.07.
		Vector3 direction = playerCam.TransformDirection(new Vector3(Random.Range(-disaccuracy, disaccuracy), Random.Range(-disaccuracy, disaccuracy), 1));
		RaycastHit hit;
		if (bulletsInMag > 0)
		{
			if (timeAfterShot > fireRate)
			{
				if (Physics.Raycast(playerCam.position, direction, out hit, maxDistance, ignores))
				{
					// A hit on something without a DamageReciever still spends the round and does
					// no damage.
					DamageReciever damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
					if (damageRec)
					{
						// Damage is 20 scaled by the controller's multiplier, for example 20 * 1.5
						// = 30.
						DamageParams dParams = new DamageParams(playerCam, hit.point, 10, (damage * weaponController.overallDamage));
						damageRec.GetDamage(dParams);
					}
				}
				weaponController.LoudSphere(loudRadius, 2);
				lastShotTime = Time.time;
				weaponController.sound.PlayOneShot(weaponSound);
				// The magazine and the mm42 pool both drop by one, so their difference stays the
				// spare count.
				bulletsInMag--;
				weaponController.mm42 = weaponController.mm42 - 1;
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
	
	public void CheckBullets ()
	{
		// Enters the reload state only with spare rounds available and a magazine below 20.
		if (totalBulletsOfType > 0 && bulletsInMag < magazineSize)
		{
			weaponController.state.ReloadState();
		}
	}
	
	public void Reload ()
	{
		// Calls made while already reloading are ignored, so the timer isn't reset.
		if (!reloading)
		{
			weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
			meshAni["Reload"].normalizedTime = 0;
			meshAni.CrossFade("Reload", 0.2f);
			lastRealodTime = Time.time;
			reloading = true;
		}
	}
	
	public void CheckReloading()
	{
		// The reload completes once the character's reloadAnimation length has elapsed, then
		// refills the magazine.
		float checkReload = Time.time - lastRealodTime;
		if (checkReload > reloadAnimation.length)
		{
			weaponController.state.EndReloading();
			reloading = false;
			LoadBullets();
		}
	}
	
	/// <summary>
	/// Loads min(20, mm42) rounds. With 35 in the pool it loads 20 and shows 15 spare; with 7 it
	/// loads 7 and shows 0.
	/// </summary>
	public void LoadBullets ()
	{
		bulletsToAdd = magazineSize;
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, weaponController.mm42);
		bulletsInMag = bulletsToAdd;
		totalBulletsOfType = weaponController.mm42 - bulletsToAdd;
		UpdateBulletGui();
	}
	
	public void UpdateBulletGui ()
	{
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
	}
	
	/// <summary>
	/// Spare count clamped between 0 and the pistol maximum.
	/// </summary>
	public void UpdateTotalBullets ()
	{
		totalBulletsOfType = weaponController.mm42 - bulletsInMag;
		totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0f, weaponController.maximumBullets.pistolBullets);
		UpdateBulletGui();
	}
	
	/// <summary>
	/// Adds 8 mm42 rounds only when the picker is below the pistol maximum, and replaces
	/// weaponController with the picker's controller.
	/// </summary>
	public void PickAmmo (GameObject picker)
	{
		if (bulletsToPickUp > 0)
		{
			weaponController = picker.GetComponent<WeaponController>();
			if (weaponController.mm42 < weaponController.maximumBullets.pistolBullets)
			{
				weaponController.AddMm42(bulletsToPickUp);
				bulletsToPickUp = 0;
			}
		}
	}
	
	public void PrepareToLoad ()
	{
		// Setup calls this so an equipped gun offers no ammo.
		bulletsToPickUp = 0;
	}
	
	public void TurnLightOn()
	{
		// Cancels the previous shot's pending TurnLightOff, so at this fire rate the flash stays
		// lit across rapid shots.
		CancelInvoke();
		flash.enabled = true;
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
	
	public void Renew()
	{
		// Rearms the gun as an 8-round pickup.
		bulletsToPickUp = 8;
	}
	
	/// <summary>
	/// Shakes the camera after each shot with fixed, small settings.
	/// </summary>
	public void Recoil () 
	{
		float shakeAmount = 4.0f;
		float shakeDecreaseTime = 0.3f;
		float shakeSpeed = 1.0f;
		float shakeDelay;
		if (lasH < bulletsInMag)
		{
			float currentZScale = owner.localScale.z * 0.95f;
			Vector3 ownerScale = owner.localScale;
			ownerScale.z = currentZScale;
			owner.localScale = ownerScale;
		}
		shakeDelay = 0.2f;
		weaponController.motionInput.ShakeCamera(shakeAmount, shakeDecreaseTime, shakeSpeed, shakeDelay);
	}
}
