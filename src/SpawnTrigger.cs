/*
 * A layer-8 entry spawns enemies once. With complexGeneration it works through LevelControl: it
 * optionally calls DestroyAllEnemies or CleanEnemyArray first, then places a wave for each
 * non-empty spawner group. Otherwise each spawner's EnemySpawner makes one enemy. Both paths then
 * deactivate the trigger.
 */
using UnityEngine;


[System.Serializable]
public class SpawnTrigger : MonoBehaviour
{
  
public bool complexGeneration = true;
public bool destroyLastGeneration;
public bool saveLastGeneration;

public Transform[] spawners;
public Transform[] spawners2;
public Transform[] spawners3;

public LevelControl levelControl;

public void Start () {
	levelControl = GameObject.Find("_global").GetComponent<LevelControl>();
}

public void OnTriggerEnter (Collider col) {
	if (col.gameObject.layer != 8) return;
	
	if (complexGeneration == true) {
		
		GenerateByLevelControl();
	}else{
		SimpleGeneration();
	}
}

public void GenerateByLevelControl() {
	// The clearing steps run before any placing, so they cannot touch enemies placed by this call.
	if (destroyLastGeneration == true) {
		levelControl.DestroyAllEnemies();
	}
    
	if (saveLastGeneration == true) {
		levelControl.CleanEnemyArray();
	}
	
	if(spawners.Length > 0) {
		
		levelControl.ManualPlaceEnemies(spawners);
	}
	
	if(spawners2.Length > 0) {
		
		levelControl.ManualPlaceEnemies(spawners2);
	}
	
	if(spawners3.Length > 0) {
		
		levelControl.ManualPlaceEnemies(spawners3);
	}
	
	//just deactivate it
	gameObject.SetActive(false);
}

public void SimpleGeneration() {
	// Every spawners entry must carry an EnemySpawner component; this path does not use spawners2
	// or spawners3.
	for(int i=0;i<spawners.Length;i++) {
		EnemySpawner spawner = spawners[i].GetComponent<EnemySpawner>();
		spawner.GenerateNewEnemy();
	}
	
	gameObject.SetActive(false);
}
}
