/*
 * On the first layer-8 entry into its trigger, sends smsCode as an MMS with pic when one is set,
 * otherwise as a plain SMS, then disables its own collider.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AddSmsTrigger : MonoBehaviour {

	public Sprite pic;
	public string smsCode;
	public bool objectiveAdded;

    public void OnTriggerEnter(Collider col) {
		
		if(col.gameObject.layer == 8 && !objectiveAdded)
		{
			objectiveAdded = true;
			if(pic != null){ SendMMS(); }else{ SendSMS(); }
			GetComponent<Collider>().enabled = false;
		}
		
	}
	
	public void SendSMS() {
		NoteHelper.AddSMS(smsCode);
	}
	
	public void SendMMS() {
		NoteHelper.AddMMS(smsCode, pic);
	}
}
