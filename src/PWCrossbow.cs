/*
 * Crossbow weapon that takes arrows from weaponController's arrow counter, capped at 99. Fire
 * casts one ray with random spread, sticks a spawned arrow at the hit point and damages any
 * DamageReciever there, then updates noise, sound, ammo, GUI, animation and recoil.
 */
using UnityEngine;

public class PWCrossbow : ProtoWeapon
{
public GameObject arrow;
public override void HideInPocket(){weaponHolder = weaponController.GetFreeBackholder();}
public override int GetAmmoCount(){return weaponController.arrows;}
public override void SetAmmoCount(int newVal){weaponController.arrows = newVal;}
public override int GetMaximumBullets(){return 99;}
public override void AddAmmoCount(int count){weaponController.AddArrows(count);}
public override void Fire(){
// The ray skips layers 1 and 8 and can hit every other layer.
int mask = (1 << 8) | (1 << 1);
mask = ~mask;

float time_ = Time.time - lastShotTime;
	 
Vector3 direction = playerCam.TransformDirection(new Vector3(
						Random.Range(-disaccuracy, disaccuracy), 
						Random.Range(-disaccuracy, disaccuracy), 
						1 
						));
	
RaycastHit hit;
	
	 // An empty magazine requests a reload and nothing fires; otherwise a shot needs more than
	 // fireRate seconds since lastShotTime.
	 if(bulletsInMag<=0){weaponController.state.TryToReload();}
	 else if(time_ > fireRate)
	  {
		meshAni.CrossFade("Shoot", 0.0f);

	   	if(Physics.Raycast(playerCam.position, direction, out hit, maxDistance, mask)) 
	   	{
	 		// Parenting the arrow to the struck transform makes it move with whatever it hit.
	 		GameObject _arrow = Instantiate(arrow, hit.point, transform.rotation);
	 		_arrow.transform.parent = hit.transform;
	 		
	   		DamageReciever thisReciever = hit.collider.gameObject.GetComponent("DamageReciever") as DamageReciever;
	   		
	   		if(thisReciever)
		   	{//parameters of a damage
		   	Transform whoDID = playerCam;
		   	Vector3 _point = hit.point;
		   	// Damage scales by the controller's multiplier, e.g. 40 times 1.5 gives 60.
		   	float _damage = damage*weaponController.overallDamage;
		   	DamageParams thisParams = new DamageParams(whoDID, _point, pushForce, _damage);
		   	thisReciever.GetDamage(thisParams);
		   	}
	   	}
	   	weaponController.LoudSphere(loudRadius, 2);
	   	lastShotTime = Time.time;
	   	
	   	weaponController.sound.PlayOneShot(weaponSound);
	   	
	   	bulletsInMag--;
	   	SetAmmoCount(GetAmmoCount() - 1);
	   	UpdateBulletGui();
	   	weaponController.state.aniCont.AnimateFire();
	  	
	  	Recoil();
	  }
}
}
