/*
 * Shotgun using weaponController's shell counter. Fire casts seven rays, a near-straight centre
 * pellet plus six offset around it, and damages a DamageReciever for each hit. Reload and
 * CheckReloading shorten the reload the more shells are still loaded, and at the end LoadBullets
 * refills the magazine.
 */
using UnityEngine;

public class PWShotgun : ProtoWeapon
{
public override void Awake()
{
	weaponSpot = transform.Find("WeaponSpot");
	weaponSpot.gameObject.SetActive(false);
	
	// Seven slots: index 0 is the centre pellet, 1 to 6 form the ring.
	directions = new Vector3[7];
	
	ammoIcon = transform.FindChild("AmmoIcon");
	
	fleshLight = transform.FindChild("Flash");
	flash = fleshLight.GetComponent<Light>();
	
	muzzle = transform.FindChild("Muzzle");
	muzzleRenderer = muzzle.GetComponent<Renderer>();
}
[Header("Shotgun Settings")]
public Vector3[] directions;
public int shootRadius = 30;

public int radius = 30;

[System.NonSerialized]
public Collider lastHitCollider;
[System.NonSerialized]
public DamageReciever damageRec;

[System.NonSerialized]
public float reloadingTimeFix;

public override void HideInPocket(){weaponHolder = weaponController.GetFreeBackholder();}
public override int GetAmmoCount(){return weaponController.shells;}
public override void SetAmmoCount(int newVal){weaponController.shells = newVal;}
public override int GetMaximumBullets(){return (int)weaponController.maximumBullets.shotgunBullets;}

public override void AddAmmoCount(int count){weaponController.AddShells(count);}
public override void Fire(){
float time_ = Time.time - lastShotTime;
	

int mask = (1 << 8) | (1 << 1);
mask = ~mask;
RaycastHit hit;

directions[0] = playerCam.TransformDirection(new Vector3(
						Random.Range(-0.01f, 0.01f), 
						Random.Range(-0.01f, 0.01f), 
						1 
						));

directions[1] = playerCam.TransformDirection(0, Random.Range(disaccuracy, 1.0f), radius);
directions[2] = playerCam.TransformDirection(0, Random.Range(-disaccuracy, -1.0f), radius);
directions[3] = playerCam.TransformDirection(Random.Range(disaccuracy, 1.0f), 0.4f, radius);
directions[4] = playerCam.TransformDirection(Random.Range(disaccuracy, 1.0f), -0.4f, radius);
directions[5] = playerCam.TransformDirection(Random.Range(-disaccuracy, -1.0f), 0.4f, radius);
directions[6] = playerCam.TransformDirection(Random.Range(-disaccuracy, -1.0f), -0.4f, radius);

// Integer Random.Range excludes the top value, giving 27 to 32 for shootRadius 30; it takes effect
// on the next shot.
radius = Random.Range(shootRadius-3, shootRadius+3);


	 if(bulletsInMag <= 0)
	 {weaponController.state.TryToReload();}
	 else if(time_ > fireRate)
	  {
	  	for(int i=0; i<directions.Length; i ++)
	  	{
		   	if( Physics.Raycast(playerCam.transform.position, directions[i], out hit, maxDistance, mask) ) 
		   	{
		   		// The lookup runs only when a different collider is hit; otherwise the receiver
		   		// cached from an earlier hit, even from an earlier shot, is reused.
		   		if(hit.collider != lastHitCollider)
		   		{
		   			damageRec = hit.collider.gameObject.GetComponent("DamageReciever") as DamageReciever;
		   			lastHitCollider = hit.collider;
		   		}
		   		
		   		if(damageRec)
		   		{
			   		//parameters of a damage
			   		Transform whoDID = playerCam;
			   		Vector3 _point = hit.point;
			   		float _damage = damage*weaponController.overallDamage;
			   		DamageParams thisParams = new DamageParams(whoDID, _point, pushForce, _damage);
			   		damageRec.GetDamage(thisParams);
		   		}
		   	}
	   	}
	   	weaponController.LoudSphere(loudRadius, 15);
	   	
	   	lastShotTime = Time.time;
	   	
	   	weaponController.sound.PlayOneShot(weaponSound);
	   	
	   	bulletsInMag--;
	   	SetAmmoCount(GetAmmoCount() - 1);
	   	
	   	UpdateBulletGui();
	   	
	   	weaponController.state.aniCont.AnimateFire();
			
	  	TurnLightOn();
	   	
	   	Recoil();
	  }
}

public override void Reload()
{
	if(!reloading)
	{
		weaponController.sound.PlayOneShot(weaponReloadSound, 0.5f);
		
		// Each loaded shell takes 0.2 s off the wait, up to 3 s: 4 shells give 0.8 s, while 20
		// shells reach the 3 s cap.
		reloadingTimeFix = bulletsInMag*0.2f;
		reloadingTimeFix = Mathf.Clamp(reloadingTimeFix, 0, 3.0f);
		
		lastRealodTime = Time.time;
		reloading = true;
	}
}

public override void CheckReloading()
{
	float time_ = Time.time - lastRealodTime;
	
	// the reload takes less time the more shells are still in the magazine
	float _length = reloadAnimation.length - reloadingTimeFix;
		
	// With a 2 s clip and 0.8 s taken off, reloading ends once 1.2 s have passed; if the reduction
	// exceeds the clip length it ends on the next check.
	if(time_ > _length )
	{
		weaponController.state.EndReloading();
		reloading = false;
		LoadBullets();
	}
}
}
