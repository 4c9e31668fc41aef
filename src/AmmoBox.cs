/*
 * A breakable box: each call to GetDamage spawns sparks and plays Hit until the sixth hit opens
 * it. KillBox then disables its colliders, nav obstacle and light, plays Open and activates the
 * hidden toSpawn object.
 */
using UnityEngine;

using UnityEngine.UI;

[System.Serializable]
public class AmmoBox : MonoBehaviour {
	
	public  GameObject 			sparks, smoke, objLight;
	public 	bool 				showObjectLight;
    public 	Animation 			boxAnimation;
    public 	Collider			thisCollider;
    public 	Collider			triggerCollider;
    public 	NavMeshObstacle		navOb;
    public 	int 				damageDone;
    
    [Header("Spawn")]
    public GameObject 			toSpawn;
	public 	bool				opened;
	
    public void Awake() {
		objLight.SetActive(showObjectLight);
    	boxAnimation = GetComponentInChildren<Animation>();
    	// Requires a direct child named DamRec; without it this line throws.
    	triggerCollider = transform.Find("DamRec").gameObject.GetComponent<Collider>();
    	thisCollider = gameObject.GetComponent<Collider>();
    	navOb = gameObject.GetComponent<NavMeshObstacle>();
    	// toSpawn stays hidden until KillBox activates it.
    	toSpawn.SetActive(false);
    }

    public void GetDamage(DamageParams damage) {
    	if(opened){ /* do nothing */ }else{
	    	var newSpark = Instantiate(sparks, transform.position + new Vector3(0, .5f, 0), Quaternion.identity);
	    	boxAnimation.CrossFade("Hit", 0);
	    	Destroy(newSpark, 1);
	    	damageDone++;
	    	// The counter starts at 0, so hits 1 to 5 only flinch; the sixth makes damageDone 6,
	    	// which is greater than 5, and opens the box.
	    	if(damageDone > 5){ KillBox(); }
		}
    }
    
    public void KillBox() {
    	opened = true;
    	GameObject newSmoke = Instantiate(smoke, transform.position, Quaternion.identity);
    	Destroy(newSmoke, 2);
    	objLight.SetActive(false);
        triggerCollider.enabled = false;
        thisCollider.enabled = false;
        navOb.enabled = false;
        boxAnimation.Blend("Hit", 0, 0);
    	boxAnimation.CrossFade("Open", 0);
    	toSpawn.SetActive(true);
    }
}
