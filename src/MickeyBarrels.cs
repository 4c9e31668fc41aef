/*
 * Controls one barrel spawned by Mickey.BarrelON. While barActive is false, the barrel ignores the
 * player and collisions; Mickey.ThrowBarrel sets it once the barrel is thrown. When armed, it
 * bursts if the player comes within 2 units or if it hits anything, and it deals 30 damage to a
 * player in range. Three hits burst it at any time, and if Mickey stands within 2 units he loses a
 * quarter of his default health and plays his reaction.
 */
using UnityEngine;

[System.Serializable]
public class MickeyBarrels : MonoBehaviour {

public Transform player;

public PlayerDamageReciever playerDamg;
public DamageParams damg;
public GameObject particles;
public MainDamageReciever mickeyDamg;
public Transform mickey;
public Mickey mickeyScript;
public GameObject sparks;
public bool damaged;
public bool barActive;
/// <summary>
/// Hits left before bursting; each GetDamage call removes one.
/// </summary>
public int barrelHealth = 3;
public AudioSource barrelAudio;

public void Start () {
	player = LevelControl.player.transform;
	playerDamg = player.gameObject.GetComponent<PlayerDamageReciever>();
	
	damg = new DamageParams(transform, transform.position, 0, 30);
}

public void FixedUpdate () {
if (barActive==false){
	return;
}
if (Vector3.Distance(player.position, transform.position) < 2) {
	
	barrelAudio.gameObject.transform.parent = null;
	barrelAudio.Play();
	Destroy(barrelAudio.gameObject, 2);
	
	playerDamg.GetDamage(damg);
	// If health read after the 30-point hit is under 22, the player is killed outright.
	if (playerDamg.health < 22){
		playerDamg.Kill();
	}
	var explosion = Instantiate(particles, transform.position, Quaternion.identity);
	Destroy(explosion, 3);
	Destroy(gameObject);
	// Destroy is deferred, so the barrel is spent now: a collision in this physics step must not
	// burst it again.
	barActive = false;
	}
}

public void OnCollisionEnter(Collision collision) {
if (barActive==false){
	return;
}
	if (Vector3.Distance(player.position, transform.position) < 2) {
		playerDamg.GetDamage(damg);
		if (playerDamg.health < 22){
			playerDamg.Kill();
		}
		// The sound is unparented before the barrel is destroyed so it keeps playing, and it is
		// removed two seconds later.
		barrelAudio.gameObject.transform.parent = null;
		barrelAudio.Play();
		Destroy(barrelAudio.gameObject, 2);
	}
	var explosion = Instantiate(particles, transform.position, Quaternion.identity);
	Destroy(explosion, 3);
	Destroy(gameObject);
	barActive = false;
}



public void GetDamage (DamageParams damage) {
	// damaged stays true once the third hit bursts the barrel, so further hits before the deferred
	// Destroy do nothing.
	if (damaged == true) {
	}
	else {
	var sparksObj = Instantiate(sparks, transform.position + new Vector3(0 , 0.5f , 0), Quaternion.identity);	
	Destroy(sparksObj, 1f);
	barrelHealth -=1;
	
	if (barrelHealth < 1){
		damaged = true;
		barActive = false;
		
		var explosion = Instantiate(particles, transform.position, Quaternion.identity);
		barrelAudio.gameObject.transform.parent = null;
		barrelAudio.Play();	
		Destroy(barrelAudio.gameObject, 2);

		Destroy(explosion, 3);
		Destroy(gameObject);
		
		if (Vector3.Distance(mickey.position, transform.position) < 2){
		// A quarter of Mickey's default health, e.g. 125 of 500.
		var damageParams = new DamageParams(transform, transform.position, 0, mickeyDamg.defaultHealth * 0.25f);
		mickeyDamg.GetDamage(damageParams);
		
			mickeyScript = mickey.gameObject.GetComponent<Mickey>();
			mickeyScript.ReactToExplosion();
			if (mickeyDamg.dead == true){
				mickeyScript.explodeBody();
			}
		}
	}
	}
}
}
