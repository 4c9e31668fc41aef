/*
 * Pistol on the default holder whose ammo always reads 99, discarding writes.
 */
using UnityEngine;

public class PX4Storm : ProtoWeapon
{
public override void HideInPocket(){weaponHolder = weaponController.defaultPistolHolder;}
public override int GetAmmoCount(){return 99;}
public override void SetAmmoCount(int newVal)
{}
public override int GetMaximumBullets(){return 99;}
}
