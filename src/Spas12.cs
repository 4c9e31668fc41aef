/*
 * Drives a seven-pellet shotgun that lives on a character. Setup attaches it to the owner's hand,
 * takes the WeaponController from the root object and fills the magazine from the controller's
 * shared shell count. Disable hangs it on the back holder. Fire casts seven rays from the camera,
 * damages each hit through its DamageReciever, then spends one shell and triggers sound, GUI,
 * animation, muzzle flash and camera shake. Reload starts a timer that Update polls through
 * CheckReloading, which refills the magazine once the timer runs out. Lying in the world, the
 * weapon serves as an ammo pickup through PickAmmo, Renew and PrepareToLoad.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
[System.Serializable]
public class Spas12 : MonoBehaviour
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
	public float damage = 20.0f;
	[NonSerialized]
	public float fireRate = 0.7f;
	[NonSerialized]
	public int magazineSize = 8;
	[NonSerialized]
	public float disaccuracy = 0.5f;
	[NonSerialized]
	public float maxDistance = 20.0f;
	/// <summary>
	/// Cache of the last collider hit and its DamageReciever, so GetComponent runs only when a ray
	/// hits a different collider than before.
	/// </summary>
	[NonSerialized]
	public Collider lastHitCollider;
	[NonSerialized]
	public DamageReciever damageRec;
	/// <summary>
	/// Seconds cut from the reload wait, set in Reload from the shells still in the magazine.
	/// </summary>
	public float reloadingTimeFix = 0;
	public Transform weaponSpot;
	public AnimationClip stayAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip reloadAnimation;
	public Texture2D weaponIcon;
	/// <summary>
	/// Magazine count captured at the start of Fire, before the shot spends a shell.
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
	/// <summary>
	/// Starts as 256, the bit for layer 8, and Awake inverts it into a raycast mask that hits every
	/// layer except layer 8.
	/// </summary>
	[NonSerialized]
	public int ignoreWpSplitter = 256;
	public RaycastHit hit;
	/// <summary>
	/// Seven pellet directions, sized in Awake and rebuilt on every Fire call.
	/// </summary>
	public Vector3[] directions;
	/// <summary>
	/// Centre of the random range for radius, the forward length the side pellets' lateral offsets
	/// are set against; a larger value gives a tighter spread.
	/// </summary>
	public int shootRadius = 30;
	[NonSerialized]
	public int radius = 30;
	[NonSerialized]
	public int loudRadius = 30;
	/// <summary>
	/// After LoadBullets, bulletsInMag plus totalBulletsOfType equals weaponController.shells.
	/// </summary>
	[NonSerialized]
	public int bulletsToAdd;
	[NonSerialized]
	public int bulletsInMag;
	[NonSerialized]
	public int totalBulletsOfType;
	/// <summary>
	/// Shells this weapon gives when picked up from the world; Setup zeroes it and Renew restores
	/// 5.
	/// </summary>
	[NonSerialized]
	public int bulletsToPickUp = 5;

	public AudioClip weaponSound;
	public AudioClip weaponReloadSound;
    public virtual void Awake()
	{
		// Children are looked up by name and used at once, so each named child has to exist.
		weaponSpot  = transform.Find("WeaponSpot");
		weaponSpot.gameObject.SetActive(false);
		ignoreWpSplitter = ~ignoreWpSplitter;
		directions = new Vector3[7];
		ammoIcon = transform.FindChild("AmmoIcon");
		fleshLight = transform.FindChild("Flash");
		flash = fleshLight.GetComponent<Light>();
		muzzle = transform.FindChild("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
	}


	public virtual void Update()
	{
		// While a reload is active, completion is checked every frame.
		if(reloading)
		{
			CheckReloading();
		}
	}
	public virtual void Setup()
	{
		weaponSpot.gameObject.SetActive(false);

		mesh = transform.Find("Mesh");
		meshAni = mesh.GetComponent<Animation>();

		owner = transform.root;
		// The controller has to be assigned before LoadBullets, which reads its shell count.
		weaponController = owner.GetComponent("WeaponController") as WeaponController;
		weaponController.state.inGameGui.SetNewWeaponIcon(weaponIcon);

		transform.parent = weaponController.handTransform;
		transform.localPosition = new Vector3(0, 0, 0);
		var angle = new Vector3(0, 90, 90);
		var quaternion = transform.localRotation;
		// The rotation is edited through a copy because localRotation returns a struct, giving
		// Euler (0, 90, 90) in the hand.
		quaternion.eulerAngles = angle;
		transform.localRotation = quaternion;

		playerCam = MotorMotionInput.cameraHolder;
		weaponController.SetAimToShooting();

		weaponController.state.aniCont.ReplaceAnimations(stayAnimation, walkAnimation, runAnimation, aimAnimation, shootAnimation, reloadAnimation);

		// Stored so that Disable can move the weapon to the back.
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
		transform.localPosition = new Vector3(0, 0, -0.07f);
		var angle = new Vector3(0, 0, 0);
		var quaternion = transform.localRotation;
		quaternion.eulerAngles = angle;
		transform.localRotation = quaternion;
	}


	public virtual void Fire()
	{
		// lastShotTime starts at -10, so the first shot is not held back by the 0.7 s cooldown.
		float dt = Time.time - lastShotTime;
		lasH = bulletsInMag;

		// Pellet 0 flies almost straight ahead. The other six use a lateral offset of up to 1
		// against a forward component of radius: x = 1 with radius 30 turns the ray about 1.9
		// degrees. Pellets 3 to 6 also rise or drop by 0.4.
		directions[0] = playerCam.TransformDirection(new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.01f, 0.01f), 1));
		directions[1] = playerCam.TransformDirection(0,Random.Range(disaccuracy, 1),radius);
		directions[2] = playerCam.TransformDirection(0,Random.Range(-disaccuracy, -1),radius);
		directions[3] = playerCam.TransformDirection(Random.Range(disaccuracy, 1),0.4f,radius);
		directions[4] = playerCam.TransformDirection(Random.Range(disaccuracy, 1),-0.4f,radius);
		directions[5] = playerCam.TransformDirection(Random.Range(-disaccuracy, -1),0.4f,radius);
		directions[6] = playerCam.TransformDirection(Random.Range(-disaccuracy, -1),-0.4f,radius);

		// Chosen after the directions, so the new value affects only the next shot; the int
		// overload excludes the upper bound, giving 27 to 32.
		radius = Random.Range(shootRadius - 3, shootRadius + 3);

		if(bulletsInMag >0)
		{
			// With a shot at 10.0, a call at 10.5 does nothing and a call at 10.8 fires.
			if(dt > fireRate)
			{
				for(int i=0; i< directions.Length; i++)
				{
					// Each pellet is cast on its own, so a target struck by all seven rays takes 7
					// × 20 × overallDamage.
					if(Physics.Raycast(playerCam.transform.position, directions[i], out hit, maxDistance, ignoreWpSplitter))
					{
						if(hit.collider != lastHitCollider)
						{
							damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
							lastHitCollider = hit.collider;
						}
						if(damageRec)
						{
							var dam = new DamageParams(playerCam, hit.point, 20, damage * weaponController.overallDamage);
							damageRec.GetDamage(dam);
						}
					}
				}
				weaponController.LoudSphere(loudRadius, 15);
				lastShotTime = Time.time;
				weaponController.sound.PlayOneShot(weaponSound);
				bulletsInMag--;
				 // shells counts loaded rounds too, so it drops together with the magazine.
				 weaponController.shells =  weaponController.shells - 1;
				UpdateBulletGui();
				weaponController.state.aniCont.AnimateFire();
				TurnLightOn();
				Recoil();
			}
		}
		else
		{
			// Trying to fire with an empty magazine asks the state to reload instead.
			weaponController.state.TryToReload();
		}
	}


	public virtual void CheckBullets()
	{ 
		// A reload is requested only when reserve shells exist and the magazine has room.
		if(totalBulletsOfType > 0 && bulletsInMag < magazineSize)
		{
			weaponController.state.ReloadState();
		}
	}
	public virtual void UpdateTotalBullets()
	{
		totalBulletsOfType = weaponController.shells - bulletsInMag;
		// The reserve is total shells minus loaded ones, clamped to 0 through the shotgun maximum;
		// 13 shells with 8 loaded leaves 5.
		totalBulletsOfType = (int)Mathf.Clamp(totalBulletsOfType, 0, weaponController.maximumBullets.shotgunBullets);
		UpdateBulletGui();
	}
	public virtual void Reload()
	{
		// The guard keeps a second call from restarting the timer.
		if(!reloading)
		{
			weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
			// Each loaded shell takes 0.2 s off the wait, capped at 3 s; 4 loaded shells take off
			// 0.8 s.
			reloadingTimeFix = bulletsInMag * 0.2f;
			reloadingTimeFix = Mathf.Clamp(reloadingTimeFix, 0, 3);
			lastRealodTime = Time.time;
			reloading = true;
		}
	}

	public virtual void CheckReloading()
	{
		var dt = Time.time - lastRealodTime;
		// With a 2.5 s clip and a 0.8 s cut, the reload ends 1.7 s after it started.
		if(dt > reloadAnimation.length - reloadingTimeFix)
		{
			weaponController.state.EndReloading();
			reloading = false;
			// The whole magazine is refilled at once from the shell total.
			LoadBullets();
		}
	}
	public virtual void LoadBullets()
	{
		bulletsToAdd = magazineSize;
		// The magazine size is capped by shells: 13 shells give 8 loaded and 5 in reserve, 3
		// shells give 3 and 0.
		bulletsToAdd = Mathf.Clamp(bulletsToAdd, 0, weaponController.shells);

		bulletsInMag = bulletsToAdd;
		totalBulletsOfType = weaponController.shells - bulletsToAdd;
		UpdateBulletGui();
	}


	public virtual void UpdateBulletGui()
	{
		weaponController.state.inGameGui.SetWeaponBulletText(bulletsInMag, totalBulletsOfType);
	}

	public virtual void PickAmmo(GameObject picker)
	{
		if(bulletsToPickUp > 0)
		{
			// The picker's controller replaces the stored one before the capacity check.
			weaponController = picker.GetComponent<WeaponController>();
			// Ammo is given only below the shotgun maximum; the pickup is then emptied, its icon
			// hidden and the weapon spot shown.
			if(weaponController.shells < weaponController.maximumBullets.shotgunBullets)
			{
				weaponController.AddShells(bulletsToPickUp);
				bulletsToPickUp = 0;
				ammoIcon.gameObject.SetActive(false);
				weaponSpot.gameObject.SetActive(true);
			}
		}
	}
	public	virtual void PrepareToLoad()
	{
		bulletsToPickUp = 0;
		ammoIcon.gameObject.SetActive(false);
		weaponSpot.gameObject.SetActive(false);
	}


	// светит
	public virtual void TurnLightOn()
	{
		// CancelInvoke drops a pending TurnLightOff, along with any other Invoke on this
		// component, so each new flash lasts the full 0.05 s.
		CancelInvoke();
		flash.enabled = true;
		
		// The int overload gives a roll of 0 to 359 degrees for the muzzle.
		var randomZ = Random.Range(0, 360);
		var muzzleAngles = muzzle.localEulerAngles;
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
		// Turns the weapon back into a pickup worth 5 shells.
		bulletsToPickUp = 5;
	}
	public virtual void Recoil()
	{
		var duration = 20f;
		var upDown = 0.7f;
		var lefRight = 0.8f;
		var pitch = 0.3f;
		// The shotgun shakes the camera harder and longer than the automatic weapon does.
		weaponController.motionInput.ShakeCamera(duration, upDown, lefRight, pitch);
		if(lasH < bulletsInMag)
		{
			weaponController.SelectWeapon(0);
		}
	}

	public virtual void Main(){}
}
