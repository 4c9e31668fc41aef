/*
 * Melee weapon: Setup parents it to the controller's hand at zero offset with a 90 degree z roll
 * and switches to melee aim, while Awake and Disable do nothing.
 */
using UnityEngine;

public class PWMelee : ProtoWeapon
{

public override void Awake(){}
public override void Setup()
{
	owner = transform.root;
	weaponController = owner.GetComponent("WeaponController") as WeaponController;

	transform.parent = weaponController.handTransform;
	
	transform.localPosition = new Vector3(0,0,0);
	Vector3 targetAngles = new Vector3(0,0,90);
	transform.localRotation = Quaternion.Euler(targetAngles);
	
	weaponController.SetAimToMelee();

}
public override void Disable(){}
}
