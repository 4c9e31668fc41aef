/*
 * Any collider entering turns on every toActivate object, then turns off every toDeactivate
 * object, then disables this trigger, so it acts once.
 */
using UnityEngine;


[System.Serializable]
public class Activator : MonoBehaviour
{
  
public Transform[] toActivate;
public Transform[] toDeactivate;

public void OnTriggerEnter (Collider col) {
	if (toActivate.Length > 0) {
		for (int i=0; i<toActivate.Length;i++) {
			toActivate[i].gameObject.SetActive(true);
		}
	}
	if (toDeactivate.Length > 0) {
		for (int j=0; j<toDeactivate.Length;j++) {
			toDeactivate[j].gameObject.SetActive(false);
		}
	}
	
	gameObject.SetActive(false);
}
}
