/*
 * Lets this enemy lose its shield and stop instead of dying. KillMain acts only while the main
 * damage receiver is not dead. It leaves a separate shield copy at the held shield's pose, which
 * is destroyed after 50 seconds. It then hides the held shield, halts navigation and scheduled
 * invokes, and sends a radius-4 sound. MainRevive reverses this, picks the nearest patrol group
 * again and returns to Idle.
 */
using UnityEngine;

[System.Serializable]
public class ShieldGuy : Ubot {

	public GameObject shieldRef;
	public GameObject newShieldPref;
	//speciális viselkedés mikor véget ér az alap ellenség viselkedés
	public override void KillMain(){
		if(!mainDamageRec.dead){
            
            GameObject newShield = Instantiate(newShieldPref, shieldRef.transform.position, shieldRef.transform.rotation);
            Destroy(newShield, 50);
            shieldRef.SetActive(false);
            aniManager.ReleaseHeadTarget();
            soundManager.DieSound();

            patrolPoints = null;
            currentAction = Wait;
            // Stop is only sent to an active agent, and the agent is disabled afterwards in either
            // case.
            if (navAgent.isActiveAndEnabled)
            {
                navAgent.Stop();
            }
            navAgent.enabled = false;
            CancelInvoke();
            blobShadow.gameObject.SetActive(false);

            LoudSphere(4);
        }
		
	}
	//speciális viselkedés mikor feltámad az alap ellenség
	public override void MainRevive(){
		mainDamageRec.Revive();
		weaponScript.Reload();
		// KillMain cleared patrolPoints, so they must be chosen again before the lines below read
		// their children.
		SetPatrolPoints();
        shieldRef.SetActive(true);
        targetObject =  patrolPoints.transform.GetChild(Random.Range(0, patrolPoints.transform.childCount));
        targetObject = AIHelper.GetNextPatrolPoint(patrolPoints, thisTransform);
        destinationPosition = targetObject.position;
        blobShadow.gameObject.SetActive(true);
        aniManager.AssignAnimations();
        aniManager.ReviveAnimations();
        Idle();
	}
	//a belépő ősosztály egyik belépőfüggvénye, ami üresen van hagyva hogy a leszármazott felülírhassa
    public override void Main(){
	}

}
