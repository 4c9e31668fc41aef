/*
 * Hitscan weapon whose holster and ammo cap come from the controller's pistol fields, and whose
 * rounds come from the owner's shared mm42 counter. Setup runs once the weapon sits under a player
 * root: it finds its children, parents itself to the hand, swaps the owner's animations and fills
 * the magazine. Fire raycasts from the shared camera holder, damages any DamageReciever it hits,
 * spends one round, flashes the muzzle and kicks the camera; an empty magazine requests a reload
 * instead. Update finishes a reload once reloadAnimation's length has passed.
 */
using UnityEngine;

[System.Serializable]
public class ProtoWeapon : MonoBehaviour {
	[System.NonSerialized]
	public Transform owner;
	[System.NonSerialized]
	public WeaponController weaponController;
	[System.NonSerialized]
	public Transform playerCam;
	[System.NonSerialized]
	public Transform weaponHolder;
	[Header ("Weapon Settings")]
	public float damage = 35.0f;
	public float fireRate = 0.33f; 
	public int magazineSize = 12;
	public float disaccuracy = 0.01f;
	public float pushForce = 10.0f;
	public float maxDistance = 70.0f;
	public int loudRadius = 2;
	public Texture2D weaponIcon;
	[System.NonSerialized]
	public Transform weaponSpot;
	[Header ("Weapon Animations")]
	public AnimationClip stayAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip reloadAnimation;
	[System.NonSerialized]
	public Transform mesh;
	[System.NonSerialized]
	public Animation meshAni;
	[System.NonSerialized]
	public float lastShotTime = -10;
	[System.NonSerialized]
	public float lastRealodTime = -10;
	[System.NonSerialized]
	public bool reloading = false;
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
	public AudioClip weaponSound;
	public AudioClip weaponReloadSound;
	[Header ("Save info")]
	public int id = 0;
	[Header ("Recoil Parameters")]
	public Recoil recoil;
	[System.NonSerialized]
	public int bulletsToAdd;
	[System.NonSerialized]
	public int bulletsInMag;
	[System.NonSerialized]
	public int totalBulletsOfType;
	[System.NonSerialized]
	public int bulletsToPickUp = 8;

	public virtual void Awake () {
		weaponSpot = transform.Find ("WeaponSpot");
		// The spot marker stays hidden until PickAmmo has spent this object's pickup rounds.
		weaponSpot.gameObject.SetActive(false);
		ammoIcon = transform.FindChild ("AmmoIcon");
	}
	
	public virtual void Update(){
		if (reloading) {
			CheckReloading ();
		}
	}

	public virtual void  Setup (){
		weaponSpot.gameObject.SetActive(false);
		mesh = transform.Find ("Mesh");
		meshAni = mesh.GetComponent ("Animation") as Animation;
		owner = transform.root;
		weaponController = owner.GetComponent ("WeaponController") as WeaponController;
		weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);
		HideInPocket ();
		transform.parent = weaponController.handTransform;
		transform.localPosition = new Vector3 (0, 0, 0);
		transform.localRotation = Quaternion.Euler(0, 90, 90);
		// Aim rays start from the holder set in MotorMotionInput.Awake, so that Awake must already
		// have run.
		playerCam = MotorMotionInput.cameraHolder;
		weaponController.SetAimToShooting ();
		weaponController.state.aniCont.ReplaceAnimations (stayAnimation, walkAnimation, runAnimation,
													         aimAnimation,  shootAnimation, reloadAnimation);
		fleshLight = transform.FindChild ("Flash");
		flash = fleshLight.GetComponent <Light>();
		muzzle = transform.FindChild ("Muzzle");
		muzzleRenderer = muzzle.GetComponent <Renderer>();
		GetComponent<Collider>().enabled = false;

		LoadBullets ();
		UpdateBulletGui ();
		// Zeroes bulletsToPickUp so a held weapon can no longer be collected as ammo.
		PrepareToLoad ();
	}

	public virtual void Disable (){
		HideInPocket ();
		transform.parent = weaponHolder;
		transform.localPosition = new Vector3(0, 0, 0);
		transform.localRotation = Quaternion.Euler(0, 0, 0);
	}

	public virtual void Fire (){
		// Rays ignore layers 1, 8 and 10.
		int maskLayers = 	(1 << 8)		 
							|	(1 << 1)
							|   (1 << 10);
			maskLayers = ~maskLayers;
		float curTime = Time.time - lastShotTime;
		// Adds up to ±disaccuracy to x and y of a unit forward vector; at 0.01 that is under 0.6
		// degrees per axis.
		Vector3 direction = playerCam.TransformDirection(new Vector3 (Random.Range (-disaccuracy, disaccuracy), Random.Range (-disaccuracy, disaccuracy), 1));
		RaycastHit hit = new RaycastHit ();
		if (bulletsInMag > 0) {
		// With rounds left but less than fireRate seconds since the last shot, nothing happens;
		// 0.33 allows about three shots per second.
		if (curTime > fireRate) {
			if (Physics.Raycast (playerCam.position, direction, out hit, maxDistance, maskLayers)) {
				DamageReciever dr = hit.collider.gameObject.GetComponent<DamageReciever>();
				if (dr) {
					DamageParams damPar = new DamageParams(playerCam, hit.point, pushForce, damage * weaponController.overallDamage);
					dr.GetDamage(damPar);
				}
			}
			weaponController.LoudSphere (loudRadius, 2);
			lastShotTime = Time.time;
			weaponController.sound.PlayOneShot(weaponSound);
			bulletsInMag --;
			// The shared counter holds the magazine plus the reserve, so it drops along with
			// bulletsInMag.
			SetAmmoCount(GetAmmoCount() - 1);
			UpdateBulletGui();
			weaponController.state.aniCont.AnimateFire ();
			TurnLightOn ();
			Recoil ();
		}
		} else {
			weaponController.state.TryToReload ();
		}
	}

	public virtual void CheckBullets (){
		// Asks for a reload only when reserve rounds exist and the magazine is not full.
		if (totalBulletsOfType > 0 && bulletsInMag < magazineSize) {
			weaponController.state.ReloadState ();
		}
	}

	public virtual void Reload (){
		if (!reloading) {
			weaponController.sound.PlayOneShot (weaponReloadSound, 0.5f);
			// Rewinding normalizedTime restarts the clip even if it is still playing.
			meshAni["Reload"].normalizedTime = 0;
			meshAni.CrossFade ("Reload", 0.2f);
			lastRealodTime = Time.time;
			reloading = true;
		}
	}
	public virtual void CheckReloading (){
		float curTime = Time.time - lastRealodTime;
		// Timing follows reloadAnimation's length, not the mesh's Reload clip.
		if (curTime > reloadAnimation.length) {
			weaponController.state.EndReloading ();
			reloading = false;
			LoadBullets ();
		}
	}
	public virtual void LoadBullets (){
		bulletsToAdd = magazineSize;
		// Magazine gets min(magazineSize, shared count), e.g. 12 and 20 give 12 in the magazine
		// and 8 in reserve, while a count of 5 gives 5 and 0.
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, GetAmmoCount());
		bulletsInMag = bulletsToAdd;
		totalBulletsOfType =  GetAmmoCount() - bulletsToAdd;
		UpdateBulletGui ();
	}

	public virtual void  UpdateBulletGui (){
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
	}
	
	public virtual void  UpdateTotalBullets () {
		totalBulletsOfType =  GetAmmoCount() - bulletsInMag;
		// Reserve is capped at the pistol maximum.
		totalBulletsOfType = Mathf.Clamp (totalBulletsOfType, 0, GetMaximumBullets ());
		UpdateBulletGui();
	}

	public virtual void PickAmmo (GameObject picker){
		// Rounds pass over only while this pickup still holds some and the picker is below its
		// maximum; the full amount goes to AddMm42.
		if (bulletsToPickUp > 0) {
			// Counts and caps below are read from the picker's controller.
			weaponController = picker.GetComponent<WeaponController>();
			if (GetAmmoCount() < GetMaximumBullets()) {
				AddAmmoCount(bulletsToPickUp);
				bulletsToPickUp = 0;
				ammoIcon.gameObject.SetActive(false);
				weaponSpot.gameObject.SetActive(true);
			}
		}
	}

	public virtual void PrepareToLoad (){
		bulletsToPickUp = 0;
		ammoIcon.gameObject.SetActive(false);
		weaponSpot.gameObject.SetActive(false);
	}
	
	public virtual void TurnLightOn (){
		// Drops a pending TurnLightOff, so the flash stays lit for 0.05 s after the latest shot.
		CancelInvoke();
		flash.enabled =true;
		// Integer range gives a whole-degree roll from 0 to 359 for the muzzle sprite.
		int rndAngleZ = Random.Range(0, 360);
		Vector3 muzzleAngles = muzzle.localEulerAngles;
		muzzleAngles.z = rndAngleZ;
		muzzle.localEulerAngles = muzzleAngles;
		muzzleRenderer.enabled = true;
		Invoke ("TurnLightOff", 0.05f);
	}

	public virtual void TurnLightOff(){
		flash.enabled = false;
		muzzleRenderer.enabled = false;
	}

	public virtual void Renew(){
		ammoIcon.gameObject.SetActive(true);
		// Refills the pickup with the same 8 rounds a new instance starts with.
		bulletsToPickUp = 8;
	}

	public virtual void Recoil (){
		weaponController.motionInput.ShakeCamera(recoil.force, recoil.time, recoil.returnNormalized, recoil.shakePart);
	}

	public virtual void HideInPocket (){
		weaponHolder = weaponController.pistolHolder;
	}
	
	public virtual int GetAmmoCount (){
		return weaponController.mm42;
	}
	
	public virtual void SetAmmoCount (int newVal){
		weaponController.mm42 = newVal;
	}
	
	public virtual void AddAmmoCount (int count){
		weaponController.AddMm42(count);
	}	

	public virtual int GetMaximumBullets (){
		return (int)weaponController.maximumBullets.pistolBullets;
	}

}
