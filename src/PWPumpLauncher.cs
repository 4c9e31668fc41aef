/*
 * Launcher that draws from the subGrenades counter, capped at 99. Instead of hitting by ray, Fire
 * spawns a grenade prefab at starter and pushes it forward; ammo, noise, sound, GUI, animation and
 * recoil then update as in the other weapons.
 */
using UnityEngine;

public class PWPumpLauncher : ProtoWeapon
{
public GameObject grenade;
public Transform starter;
public override void HideInPocket(){weaponHolder = weaponController.GetFreeBackholder();}
public override int GetAmmoCount(){return weaponController.subGrenades;}
public override void SetAmmoCount(int newVal){weaponController.subGrenades = newVal;}
public override int GetMaximumBullets(){return 99;}
public override void AddAmmoCount(int count){weaponController.AddSubGrenades(count);}
public override void Fire(){
int mask = 1 << 8;
mask = ~mask;

float time_ = Time.time - lastShotTime;
	 
Vector3 direction = playerCam.TransformDirection(new Vector3(
						Random.Range(-disaccuracy, disaccuracy), 
						Random.Range(-disaccuracy, disaccuracy), 
						1 
						));
	
RaycastHit hit;
	
	 if(bulletsInMag<=0){weaponController.state.TryToReload();}
	 else if(time_ > fireRate)
	  {
	   	GameObject _grenade = Instantiate(grenade, starter.position, starter.rotation);
	   	Rigidbody rb = _grenade.GetComponent<Rigidbody>();
	   	
	   	// An impulse changes velocity at once, so the launch speed is 4 divided by the grenade's
	   	// mass, e.g. 8 for a mass of 0.5.
	   	rb.AddForce(playerCam.forward * 4, ForceMode.Impulse);
	   		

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
