/*
 * Drives a raycast automatic weapon much like Mp5, with higher damage, tighter spread, a shorter
 * range and a smaller noise radius. It has no Awake, so Setup both attaches the weapon to the
 * owner's hand and caches the flash and muzzle; TurnLightOn and Fire rely on Setup having run.
 * Each shot draws from a magazine and from the controller's shared bullet count. Reloading is a
 * timed state polled by Update and ends with LoadBullets. Pickup ammo is tracked only as a count,
 * with no icon or spot objects.
 */
using UnityEngine;

[System.Serializable]
public class ScarL : MonoBehaviour {
	[System.NonSerialized]
	public Transform owner;
	[System.NonSerialized]
	public WeaponController weaponController;
	[System.NonSerialized]
	public Transform playerCam;
	[System.NonSerialized]
	public Transform weaponHolder;
	[System.NonSerialized]
	public float damage = 40.0f;
	/// <summary>
	/// At least 0.07 seconds must pass between shots, so the first shot is allowed because
	/// lastShotTime starts at -10.
	/// </summary>
	[System.NonSerialized]
	public float fireRate = 0.07f;
	[System.NonSerialized]
	public int magazineSize = 30;
	/// <summary>
	/// Random offset on the camera's x and y axes; 0.01 gives up to about 0.6 degrees of spread.
	/// </summary>
	[System.NonSerialized]
	public float disaccuracy = 0.01f;
	[System.NonSerialized]
	public float maxDistance = 20.0f;
	public AnimationClip stayAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip reloadAnimation;
	public Texture2D weaponIcon;
	public int lasH;
	[System.NonSerialized]
	public Transform mesh;
	[System.NonSerialized]
	public Animation meshAni;
	[System.NonSerialized]
	public float lastShotTime = -10.0f;
	[System.NonSerialized]
	public float lastRealodTime = -10.0f;
	[System.NonSerialized]
	public bool reloading;
	[System.NonSerialized]
	public Transform fleshLight;
	[System.NonSerialized]
	public Light flash;
	[System.NonSerialized]
	public Transform muzzle;
	[System.NonSerialized]
	public Renderer muzzleRenderer;
	/// <summary>
	/// Radius passed to LoudSphere on every shot.
	/// </summary>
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
	[System.NonSerialized]
	public int bulletsToPickUp = 8;
	public virtual void Update() {
		if (reloading) {
			CheckReloading();
		}
	}
	/// <summary>
	/// Parents the weapon to the hand with local rotation (0, 90, 90) and replaces the character
	/// animations with this weapon's clips. It caches the flash light and muzzle renderer, turns
	/// off the collider and fills the magazine.
	/// </summary>
	public virtual void Setup() {
		mesh = transform.Find("Mesh");
		meshAni = (Animation)mesh.GetComponent("Animation");
		owner = transform.root;
		weaponController = (WeaponController)owner.GetComponent("WeaponController");
		weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);
		transform.parent = weaponController.handTransform;
		transform.localPosition = new Vector3(0, 0, 0);
		Vector3 rot = new Vector3(0, 90, 90);
		Quaternion localRot = transform.localRotation;
		localRot.eulerAngles = rot;
		transform.localRotation = localRot;
		playerCam = MotorMotionInput.cameraHolder;
		weaponController.SetAimToShooting();
		weaponController.state.aniCont.ReplaceAnimations(stayAnimation, walkAnimation, runAnimation, aimAnimation, shootAnimation, reloadAnimation);
		weaponHolder = weaponController.backHolder;
		fleshLight = transform.FindChild("Flash");
		flash = fleshLight.GetComponent<Light>();
		muzzle = transform.FindChild("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		GetComponent<Collider>().enabled = false;
		LoadBullets();
		UpdateBulletGui();
		PrepareToLoad();
	}
	public virtual void Disable() {
		transform.parent = weaponHolder;
		transform.localPosition = new Vector3(0, 0, 0);
		Vector3 rot = new Vector3(0, 0, 0);
		Quaternion localRot = transform.localRotation;
		localRot.eulerAngles = rot;
		transform.localRotation = localRot;
	}
	public virtual void Fire() {
		int layerMask = 1 << 8;
		// Excludes only layer 8 from the raycast.
		layerMask = ~layerMask;
		float deltaShotTime = Time.time - lastShotTime;
		lasH = bulletsInMag;
		Vector3 dir = playerCam.TransformDirection(new Vector3(Random.Range(-disaccuracy, disaccuracy), Random.Range(-disaccuracy, disaccuracy), 1));
		RaycastHit hit = new RaycastHit();
		if (bulletsInMag > 0) {
			if (deltaShotTime > fireRate) {
				if (Physics.Raycast(playerCam.position, dir, out hit, maxDistance, layerMask)) {
					// Looks up a DamageReciever on every hit, with no caching between shots.
					DamageReciever damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
					if (damageRec) {
						// Final damage is 40 times the controller's overallDamage multiplier.
						DamageParams damageParams = new DamageParams(playerCam, hit.point, 10, damage * weaponController.overallDamage);
						damageRec.GetDamage(damageParams);
					}
				}
				weaponController.LoudSphere(loudRadius, 2);
				lastShotTime = Time.time;
				weaponController.sound.PlayOneShot(weaponSound);
				bulletsInMag--;
				// Keeps the controller's total, which includes the loaded magazine, in step with
				// the magazine.
				weaponController.bullets = weaponController.bullets - 1;
				UpdateBulletGui();
				weaponController.state.aniCont.AnimateFire();
				TurnLightOn();
				Recoil();
			}
		} else {
			weaponController.state.TryToReload();
		}
	}
	public virtual void CheckBullets() {
		// A reload is requested only when reserve ammo exists and the magazine is not full.
		if (totalBulletsOfType > 0 && bulletsInMag < magazineSize) {
			weaponController.state.ReloadState();
		}
	}
	public virtual void Reload() {
		if (!reloading) {
			weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
			meshAni["Reload"].normalizedTime = 0;
			meshAni.CrossFade("Reload", 0.2f);
			lastRealodTime = Time.time;
			reloading = true;
		}
	}
	public virtual void CheckReloading() {
		float deltaReloadTime = Time.time - lastRealodTime;
		// Finishes the reload after the reload clip's full length, then refills the magazine from
		// the controller's total.
		if (!(deltaReloadTime <= reloadAnimation.length)) {
			weaponController.state.EndReloading();
			reloading = false;
			LoadBullets();
		}
	}
	public virtual void LoadBullets() {
		bulletsToAdd = magazineSize;
		// Loads min(30, controller bullets); for example 18 bullets gives 18 loaded and 0 reserve.
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, weaponController.bullets);
		bulletsInMag = bulletsToAdd;
		totalBulletsOfType = weaponController.bullets - bulletsToAdd;
		UpdateBulletGui();
	}
	public virtual void UpdateBulletGui() {
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
	}
	public virtual void UpdateTotalBullets() {
		// Reserve is the total minus the loaded rounds, clamped from 0 to the pistolBullets cap.
		totalBulletsOfType = weaponController.bullets - bulletsInMag;
		totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0, weaponController.maximumBullets.pistolBullets);
		UpdateBulletGui();
	}
	/// <summary>
	/// Ammo is given at most once per Renew, and only while the picker is below the autoBullets
	/// cap.
	/// </summary>
	public virtual void PickAmmo(GameObject picker) {
		if (bulletsToPickUp > 0) {
			weaponController = picker.GetComponent<WeaponController>();
			if (!(weaponController.bullets >= weaponController.maximumBullets.autoBullets)) {
				weaponController.AddBullets(bulletsToPickUp);
				bulletsToPickUp = 0;
			}
		}
	}
	public virtual void PrepareToLoad() {
		// Clears pickup ammo so an equipped weapon gives none away.
		bulletsToPickUp = 0;
	}
	public virtual void TurnLightOn() {
		// Cancels any pending TurnLightOff so the flash stays on until 0.05 seconds after the
		// latest shot.
		CancelInvoke();
		flash.enabled = true;
		float ran = Random.Range(0, 360);
		Vector3 muzzleAngles = muzzle.localEulerAngles;
		muzzleAngles.z = ran;
		muzzle.localEulerAngles = muzzleAngles;
		muzzleRenderer.enabled = true;
		Invoke("TurnLightOff", 0.05f);
	}
	public virtual void TurnLightOff() {
		flash.enabled = false;
		muzzleRenderer.enabled = false;
	}
	public virtual void Renew() {
		// Restores the 8 bullets the weapon can give through PickAmmo.
		bulletsToPickUp = 8;
	}
	public virtual void Recoil() {
		float backForce = 4.0f;
		float time = 0.3f;
		float amount = 1.0f;
		if (lasH < bulletsInMag) {
			float newX = owner.localScale.z * 0.95f;
			Vector3 local = owner.localScale;
			local.z = newX;
			owner.localScale = local;
		}
		float delay = 0.2f;
		// Shakes the camera with a fixed force of 4 for 0.3 seconds, starting after 0.2 seconds.
		weaponController.motionInput.ShakeCamera(backForce, time, amount, delay);
	}
	public virtual void Main() {
	}
}
