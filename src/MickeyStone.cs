/*
 * A thrown stone that bursts when it comes within 1.5 units of the player. It deals 30 damage and
 * kills outright if the player's remaining health is under 7.
 */
using UnityEngine;

[System.Serializable]
public class MickeyStone : MonoBehaviour {

public Transform player;

public PlayerDamageReciever playerDamg;
public DamageParams damg;
public GameObject particles;

/// <summary>
/// Set in Awake so the references exist right after Instantiate.
/// </summary>
public void Awake () {
	player = LevelControl.player.transform;
	
	playerDamg = player.gameObject.GetComponent<PlayerDamageReciever>();
	
	damg = new DamageParams(transform, transform.position, 0, 30);
	
}

public void FixedUpdate () {
	if (Vector3.Distance(player.position, transform.position) < 1.5f) {
		playerDamg.GetDamage(damg);
		if (playerDamg.health < 7){
			playerDamg.Kill();
		}
		var explosion = Instantiate(particles, transform.position, Quaternion.identity);
		Destroy(explosion, 3);
		Destroy(gameObject);
	}
}
}
