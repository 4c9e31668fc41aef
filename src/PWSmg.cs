/*
 * Submachine gun that holsters on a free back holder and keeps ammo in weaponController's bullets
 * counter, capped by autoBullets.
 */
using UnityEngine;

public class PWSmg : ProtoWeapon
{
public override void HideInPocket(){weaponHolder = weaponController.GetFreeBackholder();}
public override int GetAmmoCount(){return weaponController.bullets;}
public override void SetAmmoCount(int newVal){weaponController.bullets = newVal;}
public override int GetMaximumBullets(){return (int)weaponController.maximumBullets.autoBullets;}
public override void AddAmmoCount(int count){weaponController.AddBullets(count);}
}
