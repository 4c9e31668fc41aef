/*
 * Adds a pickup's ammo to the picker's WeaponController and deactivates the pickup once it is
 * taken. Pistol, shotgun and rifle ammo is taken only while the matching count is below its
 * MaxBullets cap, so a player at the cap leaves the pickup in place. Crossbow, sub-grenade and
 * ammo-pack pickups are taken on every call.
 */
using UnityEngine;

[System.Serializable]
public enum ammoTypes{ pistol, shotgun, rifle, crossbow, subGrenade, ammoPack }
[System.Serializable]
public class AmmoPickup : MonoBehaviour 
{

	public ammoTypes 	ammoType;
	public int 			ammoCount;
	
	/// <summary>
	/// Default type and count; serialized inspector values replace these on load.
	/// </summary>
	public AmmoPickup() {
		ammoType = ammoTypes.pistol;
		ammoCount = 15;
	}
	
	public void Start () {
	}
	
	public void Update () {
	}
	
	public void PickAmmo( GameObject picker ) {
		WeaponController wControl = picker.GetComponent<WeaponController>();
		
		if(ammoType == ammoTypes.pistol)
		{
			if(wControl.mm42 < wControl.maximumBullets.pistolBullets)
			{
				wControl.AddMm42(ammoCount);
				gameObject.SetActive(false);
			}
		}else if(ammoType == ammoTypes.shotgun)
		{
			if(wControl.shells < wControl.maximumBullets.shotgunBullets)
			{
				wControl.AddShells(ammoCount);
				gameObject.SetActive(false);
			}
		}else if(ammoType == ammoTypes.rifle)
		{
			if(wControl.bullets < wControl.maximumBullets.autoBullets)
			{
				wControl.AddBullets(ammoCount);
				gameObject.SetActive(false);
			}
		}else if(ammoType == ammoTypes.crossbow)
		{
			wControl.AddArrows(ammoCount);
			gameObject.SetActive(false);
		}else if(ammoType == ammoTypes.subGrenade)
		{
			wControl.AddSubGrenades(ammoCount);
			gameObject.SetActive(false);
		}else if(ammoType == ammoTypes.ammoPack)
		{
			wControl.AddAmmoPack(ammoCount);
			gameObject.SetActive(false);
		}
	}
}
