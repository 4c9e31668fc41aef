/*
 * Runs a timed ambush: a layer-8 entry clears the sector, places the first wave and shows a boss
 * bar that drains as ambushTime passes. While it runs, Update places one spawn-list enemy per
 * spawnTime seconds whenever LevelControl counts enemies waiting, cycling spawners in order and
 * reviving a ready enemy of the same path when one exists. The ambush ends and loads levelToLoad
 * when ambushTime passes, or when the list is used up and all sector enemies are dead.
 */
using UnityEngine;


[System.Serializable]
public class GasStationAutospawn : MonoBehaviour
{
  
public Transform[] spawners;
/// <summary>
/// Round-robin cursor into spawners; it keeps its value between placements and wraps to 0 at
/// spawners.Length.
/// </summary>
public int lastSpawnerId;

[System.NonSerialized]
public LevelControl levelControl;
[System.NonSerialized]
public MainDamageReciever damRec;

[System.NonSerialized]
public Timer lastSpawnTimer;
public float spawnTime = 5;
public string spawnListName;
[System.NonSerialized]
public string spawnPathCode;
[System.NonSerialized]
public TextAsset spawnListFile;
/// <summary>
/// One spawn path per line of the Settings text asset; nextSpawnId indexes it and advances once per
/// placed enemy.
/// </summary>
public string[] spawnList;
[System.NonSerialized]
public int nextSpawnId;
[System.NonSerialized]
public int randomSpawner;

public Sprite bossImage;
public string bossNameCode;
[System.NonSerialized]
public bool ambushStarted;
public float ambushTime = 120;
[System.NonSerialized]
public Timer ambushTimer;
public int levelToLoad = 5;

//-------------MAIN

public void Start () {
	lastSpawnTimer = new Timer();
	levelControl = GameObject.Find("_global").GetComponent<LevelControl>();
	
	bossNameCode = LevelControl.gameGui.GetMenuTranslatedString(bossNameCode);
	
	SplitSettingsFile();
	ambushTimer = new Timer();
}

public void Update () {
	if (ambushStarted == true) {
		// Length+1 still lets a pass run when nextSpawnId equals Length, so the last-wave check
		// happens; EndAmbush pushes it past this bound.
		if (nextSpawnId < spawnList.Length+1) {
			CheckIfNeedRespawn();
		}
		if(ambushTimer.Seconds() >= ambushTime) {
			//end ambush
			EndAmbush();
		}else{
			//refresh status
			float val = (ambushTime - ambushTimer.Seconds());
			// Example: with ambushTime 120 and 30 s elapsed, (120-30)/120 = 0.75 goes to the bar.
			val/=ambushTime;
			LevelControl.gameGui.UpdateBossHealth(val);
		}
	}
}

public void SplitSettingsFile () {
	spawnListFile = Resources.Load<TextAsset>("Settings/" + spawnListName);
	// Splitting on both line ends and dropping empty entries keeps a '\r' or a final newline out of
	// the list.
	spawnList = spawnListFile.text.Split(new char[] {'\n', '\r'}, System.StringSplitOptions.RemoveEmptyEntries);
}

public void OnTriggerEnter (Collider col) {
	if (col.gameObject.layer != 8) return;
	gameObject.GetComponent<Collider>().enabled = false;
	StartAction();
}

public void StartAction () {
	LevelControl.gameGui.SetBossHealthBar(bossImage, bossNameCode);
	LevelControl.gameGui.UpdateBossHealth(1);
	
	FirstGeneration();
	ambushTimer.Reset();
	ambushStarted = true;
	// Zeroed so no list placement happens until this count rises above 0 again.
	LevelControl.enemiesWaitingForRespawn = 0;
}

public void EndAmbush () {
	// Taking nextSpawnId past Length stops Update's calls; with 4 entries, 4 becomes 5 and 5 < 5
	// fails.
	nextSpawnId++;
	
	LevelControl.gameGui.HideBossHealthBar();
	
	//allow next end ambush trigger
	ambushStarted = false;
	
	Application.LoadLevel(levelToLoad);
}

public void FirstGeneration () {
	//destroy all enemies
	levelControl.DestroyAllEnemies();
	if(spawners.Length > 0) {
		levelControl.ManualPlaceEnemies(spawners);
	}
}

public void CheckIfNeedRespawn () {
	
	if(nextSpawnId == spawnList.Length) {
		//manual respawn controll for last wave
		//wait for all dead
		if (lastSpawnTimer.Seconds() > spawnTime) {
			lastSpawnTimer.Reset();
		
			if(AllEnemiesAreDead()) {
				EndAmbush();
			}
		}
	}
	
	
	
	if(LevelControl.enemiesWaitingForRespawn > 0) {//some slow respawn
		if (lastSpawnTimer.Seconds() > spawnTime) {
			lastSpawnTimer.Reset();
			
			PlaceNewEnemyFromList();
		}
	}
}

public void PlaceNewEnemyFromList() {
	
	LevelControl.enemiesWaitingForRespawn--;
	string path = spawnList[nextSpawnId];
	spawnPathCode = path;
	nextSpawnId++;
	
	int respawnId = 0;
	bool foundPosition = false;
	
	// Uses the cursor, then advances it: with 3 spawners and lastSpawnerId 2, this spawn uses
	// spawner 2 and the cursor wraps to 0.
	randomSpawner = lastSpawnerId;//straight
	NextSpawnerId();
	
	// respawnId ends on the first ready enemy whose path matches, else on the last ready one met,
	// else stays 0; ready slots 1 and 3 with no match give 3.
	for (int i=0;i<levelControl.enemiesOnSector.Length;i++) {
		damRec = levelControl.enemiesOnSector[i].GetComponent<MainDamageReciever>();
		if (damRec.readyToRespawn == true) {
			
			respawnId = i;
			if (damRec.respawnPath == path) {
				foundPosition = true;
				break;
			}
		}
	}
	
	if (foundPosition == true) {//way panther
	
		levelControl.enemiesOnSector[respawnId].position = spawners[randomSpawner].position;
		levelControl.enemiesOnSector[respawnId].rotation = spawners[randomSpawner].rotation;
		
		levelControl.enemiesOnSector[respawnId].SendMessage("MainRevive");
		levelControl.enemiesOnSector[respawnId].SendMessage("makeEnemyRun");
		
	}else{//way tee-34
	
		// With no match, a new enemy of this path takes over slot respawnId, and the object that
		// was there is destroyed.
		Transform newguy = GenerateNewEnemy(path);
		Destroy(levelControl.enemiesOnSector[respawnId].gameObject);
		levelControl.enemiesOnSector[respawnId] = newguy;
		
		newguy.SendMessage("makeEnemyRun");

	}
	
}

public Transform GenerateNewEnemy(string type) {
	
	GameObject prefab = ObjectPools.GetEnemyByType(type);
	if(!prefab) {
		prefab = Resources.Load<GameObject>("Prefabs/Enemies/" + type);
		
		Debug.LogWarning("Loading enemy from Resources. It's very drastic!");
		if (!prefab){
			Debug.LogWarning("Can't spawn enemy. Check spawn list");
			return null;
		}
	}
	
	GameObject enemy = Instantiate(prefab, spawners[randomSpawner].position, spawners[randomSpawner].rotation);
	return enemy.transform;
}

public bool AllEnemiesAreDead () {
	bool allDead = true; 
	
	// Stops at the first enemy not marked dead; an empty sector counts as all dead.
	for (int i=0;i<levelControl.enemiesOnSector.Length;i++) {
		damRec = levelControl.enemiesOnSector[i].GetComponent<MainDamageReciever>();
		if(!damRec.dead) {
			allDead = false;
			break;
		}
	}
	
	return allDead;
}

public void NextSpawnerId () {
	lastSpawnerId++;
	if (lastSpawnerId == spawners.Length) {
		lastSpawnerId = 0;
	}
}
}
