/*
 * Equips, fires and reloads a raycast automatic weapon that attaches to a player carrying a
 * WeaponController. Awake caches the flash, muzzle and ammo icon children, and Setup must then run
 * before Fire or Reload, because it resolves the controller, camera and mesh animation that those
 * methods use. Fire spends one bullet from both the magazine and the controller's shared count.
 * Reload starts a timed state that Update polls through CheckReloading until LoadBullets refills
 * the magazine. PickAmmo, Renew and PrepareToLoad control a one-time grant of ammo from the weapon
 * while it lies in the world.
 */
using UnityEngine;

[System.Serializable]
public class Mp5 : MonoBehaviour {
	[System.NonSerialized]
	public Transform owner;
	[System.NonSerialized]
	public WeaponController weaponController;
	[System.NonSerialized]
	public Transform playerCam;
	[System.NonSerialized]
	public Transform weaponHolder;
	[System.NonSerialized]
	public float damage = 20.0f;
	/// <summary>
	/// Minimum seconds between shots; 0.07 allows at most about 14 shots per second.
	/// </summary>
	[System.NonSerialized]
	public float fireRate = 0.07f;
	[System.NonSerialized]
	public int magazineSize = 30;
	/// <summary>
	/// Half-width of the random spread added to the camera's forward axis; 0.03 tilts a shot by up
	/// to about 1.7 degrees per axis.
	/// </summary>
	[System.NonSerialized]
	public float dis = 0.03f;
	[System.NonSerialized]
	public float force = 3.0f;
	[System.NonSerialized]
	public float maxDistance = 40.0f;
	public Transform weaponSpot;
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
	[System.NonSerialized]
	public Transform ammoIcon;
	[System.NonSerialized]
	public Collider lastHitCollider;
	[System.NonSerialized]
	public DamageReciever damageRec;
	[System.NonSerialized]
	public int loudRadius = 20;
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
	public virtual void Awake() {
		weaponSpot = transform.Find("WeaponSpot");
		weaponSpot.gameObject.SetActive(false);
		fleshLight = transform.FindChild("Flash");
		flash = fleshLight.GetComponent<Light>();
		muzzle = transform.FindChild("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		ammoIcon = transform.FindChild("AmmoIcon");
	}
	public virtual void Update() {
		if (reloading) {
			CheckReloading();
		}
	}
	/// <summary>
	/// Attaches the weapon to the owner's hand at a fixed (0, 90, 90) local rotation. It swaps in
	/// this weapon's animation clips and fills the magazine from the controller's bullets.
	/// PrepareToLoad then ensures a held weapon offers no pickup ammo.
	/// </summary>
	public virtual void Setup() {
		weaponSpot.gameObject.SetActive(false);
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
		GetComponent<Collider>().enabled = false;
		LoadBullets();
		UpdateBulletGui();
		PrepareToLoad();
	}
	/// <summary>
	/// Moves the weapon to the back holder saved by Setup, with zero local position and rotation;
	/// call it only after Setup.
	/// </summary>
	public virtual void Disable() {
		transform.parent = weaponHolder;
		transform.localPosition = new Vector3(0, 0, 0);
		Vector3 rot = new Vector3(0, 0, 0);
		Quaternion localRot = transform.localRotation;
		localRot.eulerAngles = rot;
		transform.localRotation = localRot;
	}
	public virtual void Fire() {
		// Inverting the single bit makes the raycast hit every layer except layer 8.
		int layerMask = 1 << 8;
		layerMask = ~layerMask;
		float deltaShotTime = Time.time - lastShotTime;
		// Builds a direction in camera space with a z of 1 and small random x and y, then converts
		// it to world space to scatter shots around the view center.
		Vector3 dir = playerCam.TransformDirection(new Vector3(Random.Range(-dis, dis), Random.Range(-dis, dis), 1));
		lasH = bulletsInMag;
		RaycastHit hit = new RaycastHit();
		if (bulletsInMag > 0) {
			if (deltaShotTime > fireRate) {
				if (Physics.Raycast(playerCam.position, dir, out hit, maxDistance, layerMask)) {
					// The DamageReciever lookup runs only when the collider differs from the
					// previous hit.
					if (hit.collider != lastHitCollider) {
						damageRec = (DamageReciever)hit.collider.gameObject.GetComponent<DamageReciever>();
						lastHitCollider = hit.collider;
					}
					if (damageRec) {
						// Damage scales by the controller's multiplier; for example 20 * 1.5 gives
						// 30.
						DamageParams damageParams = new DamageParams(playerCam, hit.point, 10, damage * weaponController.overallDamage);
						damageRec.GetDamage(damageParams);
					}
				}
				weaponController.LoudSphere(loudRadius, 2);
				lastShotTime = Time.time;
				weaponController.sound.PlayOneShot(weaponSound);
				bulletsInMag--;
				// The controller's count holds magazine and reserve together, so each shot lowers
				// both.
				weaponController.bullets = weaponController.bullets - 1;
				UpdateBulletGui();
				weaponController.state.aniCont.AnimateFire();
				TurnLightOn();
				if (lasH < bulletsInMag) {
					force *= 1.03f;
				}
				Recoil();
			}
		} else {
			// An empty magazine hands control to the player state to try a reload instead of
			// firing.
			weaponController.state.TryToReload();
		}
	}
	public virtual void UpdateBulletGui() {
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
	}
	public virtual void UpdateTotalBullets() {
		// Reserve equals the controller's total minus the magazine, clamped to 0 through the
		// autoBullets cap; for example 50 total with 30 loaded gives 20.
		totalBulletsOfType = weaponController.bullets - bulletsInMag;
		totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0, weaponController.maximumBullets.autoBullets);
		UpdateBulletGui();
	}
	public virtual void Reload() {
		if (!reloading) {
			weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
			// Rewinds the mesh's Reload animation so each reload plays from the start; the
			// reloading flag keeps repeated calls from restarting it.
			meshAni["Reload"].normalizedTime = 0;
			meshAni.CrossFade("Reload", 0.2f);
			lastRealodTime = Time.time;
			reloading = true;
		}
	}
	public virtual void CheckBullets() {
		if (totalBulletsOfType > 0 && bulletsInMag < magazineSize) {
			weaponController.state.ReloadState();
		}
	}
	public virtual void CheckReloading() {
		float deltaReloadTime = Time.time - lastRealodTime;
		// Reload ends once more time than the reload clip's length has passed since Reload.
		if (!(deltaReloadTime <= reloadAnimation.length)) {
			weaponController.state.EndReloading();
			reloading = false;
			LoadBullets();
		}
	}
	public virtual void LoadBullets() {
		// Fills the magazine with the smaller of magazineSize and the controller's bullets. For
		// example, 45 bullets gives 30 loaded and 15 reserve, and 12 bullets gives 12 loaded and 0
		// reserve.
		bulletsToAdd = magazineSize;
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, weaponController.bullets);
		bulletsInMag = bulletsToAdd;
		totalBulletsOfType = weaponController.bullets - bulletsToAdd;
		UpdateBulletGui();
	}
	public virtual void PickAmmo(GameObject picker) {
		if (bulletsToPickUp > 0) {
			// Replaces the stored controller with the picker's controller before checking its ammo
			// cap.
			weaponController = picker.GetComponent<WeaponController>();
			if (!(weaponController.bullets >= weaponController.maximumBullets.autoBullets)) {
				weaponController.AddBullets(bulletsToPickUp);
				bulletsToPickUp = 0;
				ammoIcon.gameObject.SetActive(false);
				weaponSpot.gameObject.SetActive(true);
			}
		}
	}
	public virtual void PrepareToLoad() {
		bulletsToPickUp = 0;
		ammoIcon.gameObject.SetActive(false);
		weaponSpot.gameObject.SetActive(false);
	}
	public virtual void TurnLightOn() {
		// Cancelling the pending TurnLightOff keeps the flash lit during rapid fire, so it goes
		// dark 0.05 seconds after the last shot.
		CancelInvoke();
		flash.enabled = true;
		// With integer arguments this yields a whole angle from 0 to 359, which spins the muzzle
		// sprite for variety.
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
		// Makes the dropped weapon offer its 8 bullets again and shows the ammo icon.
		ammoIcon.gameObject.SetActive(true);
		bulletsToPickUp = 8;
	}
	public virtual void Recoil() {
		float time = 0.3f;
		float amount = 1.0f;
		float delay = 0.2f;
		// Shakes the camera with the current force value, for 0.3 seconds after a 0.2-second
		// delay.
		weaponController.motionInput.ShakeCamera(force, time, amount, delay);
	}
	public virtual void Main() {
	}
}
