/*
 * Shotgun-style weapon using weaponController's shell counter and shotgun cap. Each Fire builds
 * seven ray directions, one almost straight ahead and six offset around it, then casts them all
 * and damages a DamageReciever for every ray that hits, so one shot can deal damage up to seven
 * times. Awake finds the child objects and sizes the direction array that Fire fills.
 */
using UnityEngine;

public class PWDoublegun : ProtoWeapon
{
[System.NonSerialized]
public Collider lastHitCollider;
public override void Awake()
{
	weaponSpot = transform.Find("WeaponSpot");
	weaponSpot.gameObject.SetActive(false);
	
	// Seven slots: index 0 is the centre pellet, 1 to 6 form the ring around it.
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

// Ring vectors have z equal to radius, so a sideways offset of 1 at radius 30 tilts the ray about
// 1.9 degrees; a larger radius gives a tighter spread.
directions[1] = playerCam.TransformDirection(0, Random.Range(disaccuracy, 1.0f), radius);
directions[2] = playerCam.TransformDirection(0, Random.Range(-disaccuracy, -1.0f), radius);
directions[3] = playerCam.TransformDirection(Random.Range(disaccuracy, 1.0f), 0.4f, radius);
directions[4] = playerCam.TransformDirection(Random.Range(disaccuracy, 1.0f), -0.4f, radius);
directions[5] = playerCam.TransformDirection(Random.Range(-disaccuracy, -1.0f), 0.4f, radius);
directions[6] = playerCam.TransformDirection(Random.Range(-disaccuracy, -1.0f), -0.4f, radius);

// Integer Random.Range excludes its upper bound, so shootRadius 30 yields 27 to 32; the new value
// applies to the next call, since this call's directions already used the old radius.
radius = Random.Range(shootRadius-3, shootRadius+3);


	 if(bulletsInMag <= 0)
	 {weaponController.state.TryToReload();}
	 else if(time_ > fireRate)
	  {
	  	for(int i=0; i<directions.Length; i ++)
	  	{
		   	if( Physics.Raycast(playerCam.transform.position, directions[i], out hit, maxDistance, mask) ) 
		   	{
		   		// The receiver lookup runs only when the collider differs from the previous hit;
		   		// both fields persist across shots, so repeated hits on one collider reuse the
		   		// cached result.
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
}
