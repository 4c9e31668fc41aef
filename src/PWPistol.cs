/*
 * Pistol that holsters in the pistol holder and reads, writes and adds ammo through
 * weaponController's mm42 counter, capped by pistolBullets.
 */
using UnityEngine;

public class PWPistol : ProtoWeapon
{
public override void HideInPocket(){weaponHolder = weaponController.pistolHolder;}
public override int GetAmmoCount(){return weaponController.mm42;}
public override void SetAmmoCount(int newVal){weaponController.mm42 = newVal;}
public override int GetMaximumBullets(){return (int)weaponController.maximumBullets.pistolBullets;}
public override void AddAmmoCount(int count){weaponController.AddMm42(count);}
}
