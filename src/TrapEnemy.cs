/*
 * Destroys a trap when it takes damage. It spawns sparks that last one second, disables the DamRec
 * and Trigger child colliders, plays the trap animation and removes the object after 10 seconds.
 */
using UnityEngine;

[System.Serializable]
public class TrapEnemy : MonoBehaviour
{	
	public GameObject sparks;
	public Animation trapAnimation;
	public Collider thisCollider;
	public Collider triggerCollider;
	public AudioSource trapAudio;

	public virtual void GetDamage(DamageParams damage)
	{
		GameObject instSparcs = Instantiate(sparks,transform.position,Quaternion.identity);
		Destroy(instSparcs,1);
		
		trapAnimation = GetComponentInChildren<Animation>();
		KillTrap();
	}
	
	public virtual void KillTrap()
	{
		// KillTrap relies on trapAnimation already being set, which GetDamage does just before
		// calling it.
		trapAudio.Play();
		thisCollider = transform.Find("DamRec").gameObject.GetComponent<Collider>();
		thisCollider.enabled = false;
		triggerCollider = transform.Find("Trigger").gameObject.GetComponent<Collider>();
		triggerCollider.enabled = false;
		trapAnimation.Play();
		Destroy(gameObject,10);
	}
}
