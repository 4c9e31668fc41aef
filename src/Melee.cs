/*
 * Setup shows the melee weapon, parents it to the owner's hand with a 90-degree roll and switches
 * the controller's aim to melee. Disable only hides its renderer and leaves it parented where it
 * was.
 */
using UnityEngine;

[System.Serializable]
public class Melee : MonoBehaviour
{
	[System.NonSerialized]	public Transform owner;
	[System.NonSerialized]	public WeaponController weaponController;
	public float damage = 2.0f;
	[System.NonSerialized]	public float lastShotTime = -10.0f;
	
	
	public void Setup ()
	{
		GetComponent<Renderer>().enabled = true;
		owner = transform.root;
		weaponController = (WeaponController)owner.GetComponent("WeaponController");
		transform.parent = weaponController.handTransform;
		transform.localPosition = new Vector3(0, 0, 0);
		Quaternion rotation = transform.localRotation;
		rotation.eulerAngles = new Vector3(0, 0, 90);
		transform.localRotation = rotation;
		weaponController.SetAimToMelee();
	}
	
	public void Disable ()
	{
		GetComponent<Renderer>().enabled = false;
	}
}
