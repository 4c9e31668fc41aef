/*
 * On the first trigger entry by a layer 8 collider, this disables its own collider and shows that
 * object's current weapon and the weapon icon.
 */
using UnityEngine;

[System.Serializable]
public class RevealWeapon : MonoBehaviour {
	
	
	public new void  OnTriggerEnter ( Collider col   ){ 
		if (col.gameObject.layer != 8)
			return;
		
		gameObject.GetComponent<Collider>().enabled = false;
		WeaponController weaponControl = col.gameObject.GetComponent<WeaponController>();
		weaponControl.weapons[weaponControl.currentWeapon].gameObject.SetActive(true);
		
		LevelControl.gameGui.weaponIcon.gameObject.SetActive(true);
	}
}
