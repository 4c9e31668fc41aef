/*
 * A carriable battery: StartAction picks it up into the player's hand. While it is carried, Update
 * scans nearby item-layer colliders to choose how the next StartAction puts it down: a plain
 * put-down, a drop into a DropZone, or installing at a BatteryPlace. Each action starts a player
 * animation and schedules its follow-up steps with Invoke, and midAction blocks new input until
 * the clip ends. The zone object receives InteractAction when the battery lands in it, and
 * Uninstall when an installed battery is picked up again.
 */
using UnityEngine;

[System.Serializable]
public class Battery : MonoBehaviour {
	[System.NonSerialized]
	public	 WeaponController 	weaponController;
    public 	 AnimationClip 		pickAnimation;
    public 	 AnimationClip 		putDownAnimation;
    public 	 AnimationClip 		dropAnimation;
	[System.NonSerialized]
    public   Collider  			thisCollider;
	[System.NonSerialized]
    public 	 Transform	 		player;
	[System.NonSerialized]
	public   string				pickDescr = "PICKUPBATTERY";
	[System.NonSerialized]
	public   string				putDescr = "PUTBATTERY";
	[System.NonSerialized]
	public   string				dropDescr = "BREAKFLOOR";
	[System.NonSerialized]
	public   string				installDescr = "INSTALLBATT";
	[System.NonSerialized]
	public	 string				cantPut = "CANTPUTHERE";
	[System.NonSerialized]
	public	 int				itemsLayer = 10;
	[System.NonSerialized]
	public 	 bool				pickedUp;
	[System.NonSerialized]
	public 	 bool				dropAction;
	[System.NonSerialized]
	public 	 bool				batteryAtPlace;
	/// <summary>
	/// False while the nearest zone is neither DropZone nor BatteryPlace, which blocks putting the
	/// battery down.
	/// </summary>
	public 	 bool				allowAction = true;
	public 	 bool				midAction;
	[System.NonSerialized]
	public 	 Collider			nearestCollider;
	[System.NonSerialized]
	public 	 GameObject			interactObject;
	[System.NonSerialized]
	public   Transform			objLigth;

	public void Start () {
		thisCollider = gameObject.GetComponent<Collider>();
		objLigth = transform.Find("ObjectiveLight");
	}
	
	public void StartAction(Transform owner) {
		if(!pickedUp && !midAction)
		{
			// First pickup only: the player is stored and the text keys are translated once, after
			// PickUpAction has assigned weaponController; later pickups reuse the stored player.
			if(!weaponController)
			{
				player = owner;
				PickUpAction();
				TranslateDescription();
			}else{
				PickUpAction();
			}
		}else{
			if(allowAction && !midAction){ PutDownAction(); }
		}
	}

	/// <summary>
	/// Replaces each key with its translation, so the keys are gone after the first run.
	/// </summary>
	public void TranslateDescription() {
		pickDescr = weaponController.state.inGameGui.GetMenuTranslatedString(pickDescr);
		putDescr = weaponController.state.inGameGui.GetMenuTranslatedString(putDescr);
		dropDescr = weaponController.state.inGameGui.GetMenuTranslatedString(dropDescr);
		installDescr = weaponController.state.inGameGui.GetMenuTranslatedString(installDescr);
		cantPut = weaponController.state.inGameGui.GetMenuTranslatedString(cantPut);
	}

	public void PickUpAction() {
        // Drops any pending steps from an earlier put-down, such as EndAction or EndMidAction.
        CancelInvoke();
		midAction = true;
		// An installed battery keeps batteryAtPlace and interactObject from its last scan, so
		// picking it back up sends Uninstall to that slot.
		if(batteryAtPlace){ interactObject.SendMessage("Uninstall"); }
		weaponController = (WeaponController)player.GetComponent("WeaponController");
		weaponController.state.StartPickObject(pickAnimation);
		weaponController.state.RotateToOverTime(Quaternion.LookRotation(transform.position - player.position), pickAnimation.length * 0.5f);
		// Example: a 2 s clip attaches the battery to the hand at 0.2 s, finishes the turn at 1 s
		// and clears midAction at 2 s.
		Invoke("AttachBattery", pickAnimation.length * 0.1f);
		Invoke("EndMidAction", pickAnimation.length);
		thisCollider.enabled = false;
		weaponController.LockSearchAt(transform);
		pickedUp = true;
		objLigth.gameObject.SetActive(false);
	}
	
	public void AttachBattery() {
		// Snaps to the hand's origin; the rotation set is world identity, not relative to the
		// hand.
		transform.SetParent(weaponController.handTransform);
		transform.localPosition = Vector3.zero;
		transform.rotation = Quaternion.identity;
	}
	
	public void PutDownAction() {
		// Flags come from the latest SearchDropZone scan; a DropZone takes priority over a
		// BatteryPlace, and otherwise the battery is put down normally.
		if(dropAction){
			FuckingDrop();
		}else if(batteryAtPlace){
			InstallBattery();
		}else{
			GentlyPut();
		}
	}

	public void GentlyPut() {
		midAction = true;
		weaponController.state.StartPutDownObject(putDownAnimation);
		// The battery is released at 80% of the clip, while midAction clears only at the full
		// length.
		Invoke("EndAction", putDownAnimation.length * 0.8f);
		Invoke("EndMidAction", putDownAnimation.length);
	}

	public void EndAction() {
		transform.parent = null;
		weaponController.UnlockSearch();
		pickedUp = false;
		thisCollider.enabled = true;
		objLigth.gameObject.SetActive(true);
	}
	
	public void FuckingDrop() {
		midAction = true;
		weaponController.state.StartPutDownObject(dropAnimation);
		Invoke("EndDropAction", dropAnimation.length);
		Invoke("EndMidAction", dropAnimation.length);
		objLigth.gameObject.SetActive(false);
	}
	
	public void EndDropAction() {
		transform.parent = null;
		pickedUp = false;
		// Unlike the other put-downs, the collider stays off here, and FuckingDrop has already
		// turned the light off.
		SetToActionZone();
		thisCollider.enabled = false;
		weaponController.UnlockSearch();
	}
	
	public void InstallBattery() {
		midAction = true;
		weaponController.state.StartPutDownObject(putDownAnimation);
		Invoke("EndInstallAction", putDownAnimation.length * 0.8f);
		Invoke("EndMidAction", putDownAnimation.length);
		weaponController.state.RotateToOverTime(Quaternion.LookRotation(nearestCollider.transform.position - player.position), pickAnimation.length * 0.5f);
	}

	public void EndInstallAction() {
		transform.parent = null;
		weaponController.UnlockSearch();
		pickedUp = false;
		SetToActionZone();
		thisCollider.enabled = true;
		objLigth.gameObject.SetActive(true);
	}

	public void SetToActionZone() {
		interactObject.SendMessage("InteractAction", transform);
	}

	public void Update () {		
		if(pickedUp){ SearchDropZone(); }
	}
	
	public void SearchDropZone() {
		// The mask selects only layer 10: 1 << 10 = 1024.
		int layerMask = 1 << itemsLayer;

		// Radius 0.6 around the player, not around the battery.
		Collider[] hitColliders = Physics.OverlapSphere(player.position, 0.6f, layerMask);
		if(hitColliders.Length == 0)
		{
			weaponController.state.inGameGui.SetMessageText(putDescr);
			dropAction = false;
			batteryAtPlace = false;
			interactObject = null;
			allowAction = true;
		}else{
			// Starts from the first hit and keeps whichever collider is closest to the battery
			// itself.
			nearestCollider = hitColliders[0];
			int i = 0;
			while (i < hitColliders.Length)
			{
	            if(Vector3.Distance(hitColliders[i].transform.position, transform.position) < Vector3.Distance(nearestCollider.transform.position, transform.position))
	            {
	            	nearestCollider = hitColliders[i];
	            }
	        	i++;
			}
			
			if(nearestCollider.name == "DropZone")
			{
				weaponController.state.inGameGui.SetMessageText(dropDescr);
				dropAction = true;
				batteryAtPlace = false;
				interactObject = nearestCollider.gameObject;
				allowAction = true;
			}else if(nearestCollider.name == "BatteryPlace")
			{
				batteryAtPlace = true;
				dropAction = false;
				weaponController.state.inGameGui.SetMessageText(installDescr);
				interactObject = nearestCollider.gameObject;
				allowAction = true;
			}else{
				// In this branch dropAction, batteryAtPlace and interactObject keep their previous
				// values; only allowAction changes.
				weaponController.state.inGameGui.SetMessageText(cantPut);
				allowAction = false;
			}
		}
	}
	
	public void EndMidAction() {
		midAction = false;
	}
}
