/*
 * Runs a door-locked ambush: a layer-8 entry closes the sector door and every cell door, clears
 * the sector, places the first wave and shows a boss bar at 0. Update then places one spawn-list
 * enemy per spawnTime seconds while LevelControl counts enemies waiting, at a random spawner,
 * reviving a ready enemy of the same path when one exists. Once the list is used up and all
 * enemies are dead, the doors reopen and the bar hides.
 */
using UnityEngine;


[System.Serializable]
public class SawmillAutospawn : MonoBehaviour
{
    public Transform[] cellDoors;
    public SectorDoor sectorDoor;
    
    public Transform[] spawners;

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
    /// One spawn path per non-empty line of the Settings text asset; nextSpawnId indexes it and
    /// advances once per placed enemy.
    /// </summary>
    public string[] spawnList;
    [System.NonSerialized]
    public int nextSpawnId;
    [System.NonSerialized]
    public int randomSpawner;
    
    public Sprite bossImage;
    public string bossNameCode;
    public bool ambushStarted;
    
    //-------------MAIN
    
public void Start () {
    lastSpawnTimer = new Timer();
    levelControl = GameObject.Find("_global").GetComponent<LevelControl>();
    
    bossNameCode = LevelControl.gameGui.GetMenuTranslatedString(bossNameCode);
    
    SplitSettingsFile();
}

public void Update () {
    if (ambushStarted == true) {
        // When nextSpawnId equals Length it still gets a pass for the last-wave check; EndAmbush
        // pushes it to Length+1, which ends the passes.
        if (nextSpawnId < spawnList.Length+1) {
            CheckIfNeedRespawn();
        }
    }
}

public void SplitSettingsFile () {
    spawnListFile = Resources.Load<TextAsset>("Settings/" + spawnListName);
    spawnList = spawnListFile.text.Split(new char[] {'\n', '\r'}, System.StringSplitOptions.RemoveEmptyEntries);
}

public void OnTriggerEnter (Collider col) {
    if (col.gameObject.layer != 8) return;
    gameObject.GetComponent<Collider>().enabled = false;
    StartAction();
}

public void StartAction () {
    CloseSectorDoor();
    CloseCellDoors();
    
    LevelControl.gameGui.SetBossHealthBar(bossImage, bossNameCode);
	// The bar starts at 0, and nothing in this class changes it afterward.
	LevelControl.gameGui.UpdateBossHealth(0);
    
    FirstGeneration();
    
    ambushStarted = true;
    // Zeroed so list placement waits until this count goes above 0 again.
    LevelControl.enemiesWaitingForRespawn = 0;
}

public void EndAmbush () {
    OpenSectorDoor();
    OpenCellDoors();
    // Taking nextSpawnId past Length stops Update's calls; with 6 entries, 6 becomes 7 and 7 < 7
    // fails.
    nextSpawnId++;
 
    LevelControl.gameGui.HideBossHealthBar();
    //allow next end ambush trigger
    ambushStarted = false;
}

public void OpenCellDoors () {
    // Both door helpers do nothing when no cell doors or no sectorDoor are linked.
    if (cellDoors.Length == 0) return;
    foreach (Transform cellDoor in cellDoors) {
        cellDoor.SendMessage("OpenDoor");
    }
}

public void CloseCellDoors () {
    if (cellDoors.Length == 0) return;
    foreach (Transform cellDoor in cellDoors) {
        cellDoor.SendMessage("CloseDoor");
    }
}

public void OpenSectorDoor () {
    if (sectorDoor) {
        sectorDoor.OpenSectorDoor();
    }
}

public void CloseSectorDoor () {
    if (sectorDoor) {
        sectorDoor.CloseDoorFast();
    }
}

public void FirstGeneration () {
    //destroy all enemies
	levelControl.DestroyAllEnemies();
	if(spawners.Length > 0) {
		levelControl.ManualPlaceEnemies(spawners);
	}
}

public void CheckIfNeedRespawn () {
    // The last-wave check and the placement below both test and reset lastSpawnTimer.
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
    
    // The int overload of Random.Range excludes the upper bound, so with 3 spawners this picks 0,
    // 1 or 2.
    randomSpawner = Random.Range(0,spawners.Length);//random
    
    // respawnId ends on the first ready enemy whose path matches, else on the last ready one met,
    // else 0; ready slots 0 and 2 with no match give 2.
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
    
        // A ready enemy of the same path is moved to the chosen spawner and revived instead of a
        // new one being created.
        levelControl.enemiesOnSector[respawnId].position = spawners[randomSpawner].position;
        levelControl.enemiesOnSector[respawnId].rotation = spawners[randomSpawner].rotation;
        
        levelControl.enemiesOnSector[respawnId].SendMessage("MainRevive");
        levelControl.enemiesOnSector[respawnId].SendMessage("makeEnemyRun");
        
    }else{//way tee-34
    
		// The new enemy gets makeEnemyRun before the old object in slot respawnId is destroyed and
		// the slot points at it.
		Transform newguy = GenerateNewEnemy(path);
		
		//404 PATCH
		newguy.SendMessage("makeEnemyRun");
		
		Destroy(levelControl.enemiesOnSector[respawnId].gameObject);
		levelControl.enemiesOnSector[respawnId] = newguy;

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
    
    // Returns false at the first enemy that is not dead; an empty sector counts as all dead.
    for (int i=0;i<levelControl.enemiesOnSector.Length;i++) {
        damRec = levelControl.enemiesOnSector[i].GetComponent<MainDamageReciever>();
        if(!damRec.dead) {
            allDead = false;
            break;
        }
    }
    
    return allDead;
}
}
