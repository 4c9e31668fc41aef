using UnityEngine;
using System.Linq;

//This script manage events in ambush and spawns especific respawable enemies with livecycle
//Respawn depends on respawnCodes in LevelControl
[System.Serializable]
public class AmbushGenerator : MonoBehaviour {
	public Transform[] spawners ; 
	[System.NonSerialized]
	public int lastSpawnerId ; 
	[System.NonSerialized]
	public LevelControl levelControl ; 
	[System.NonSerialized]
	public MainDamageReciever damRec ; 
	// This game object will start after ambush is started.
	public GameObject objectToActivate ; 
	//Check if respawn is needed
	[System.NonSerialized]
	public Timer lastSpawnTimer ; 
	public float spawnTime =  5.0f; 
	public string spawnListName ; 
	[System.NonSerialized]
	public string spawnPathCode ; 
	[System.NonSerialized]
	public TextAsset spawnListFile ; 
	[System.NonSerialized]
	public string[] spawnList ; 
	[System.NonSerialized]
	public int nextSpawnId ; 
	[System.NonSerialized]
	public int randomSpawner ; 
	[System.NonSerialized]
	public bool ambushStarted ; 
	[Header("AmbushDoors")]
	public Transform[] doors ; 
	public cameraShowEvents cameraShow =  cameraShowEvents.StartAndEnd; 
	public Transform cameraTarget ; 
	public float cameraMoveTime =  1.0f; 
	public float cameraStayTime =  1.0f; 
	public AudioSource ambushAudio ; 
	public AudioClip closedDoorSound ; 

	public virtual void Start () 
	{
		ambushAudio = this.gameObject.AddComponent<AudioSource>();
		closedDoorSound = Resources.Load("Sounds/Assault/Noises/SteelDoorClose", typeof(AudioClip)) as AudioClip;
		lastSpawnTimer =  new Timer();
		levelControl =  GameObject.Find("_global").GetComponent<LevelControl>();
		SplitSettingsFile();// read list
	} 

	public virtual void Update () 
	{
		if ( ambushStarted)
		{
			// With a list of N lines, this runs while nextSpawnId is at most N; EndAmbush then
			// pushes it to N+1, so the ambush cannot run again.
			if ( nextSpawnId < spawnList.Length +1)
				CheckIfNeedRespawn();
			else
				EndAmbush();
		}
	}
	//Initializing list of enemies for spawn
	public virtual void SplitSettingsFile () 
	{
		spawnListFile =  Resources.Load("Settings/"+spawnListName, typeof(TextAsset)) as TextAsset;
		spawnList = spawnListFile.text.Split(new char[] {'\n', '\r'}, System.StringSplitOptions.RemoveEmptyEntries);
	}
	//What is happening when the guy step in to trigger
	public virtual void OnTriggerEnter ( Collider col) 
	{
		if ( col.gameObject.layer != 8) return;
		// The trigger disables itself so the ambush starts only once.
		gameObject.GetComponent<Collider>().enabled =  false;
		StartAction();
	}
	//Start the ambush by starting action song, camera swithc, closing doors, and generating the enemies
	public virtual void StartAction () 
	{
		LevelControl.musicPlayer.StartActionMusic();
		if ( objectToActivate) objectToActivate.SetActive(true);
		if ( cameraTarget)
		{
			if ( cameraShow == cameraShowEvents.StartAndEnd || cameraShow == cameraShowEvents.StartOnly)
				PlayerStateMachine.MoveCameraTo(cameraTarget,cameraMoveTime,cameraStayTime);
		}
		// The doors close as the camera arrives, and enemies appear after it has stayed.
		if ( doors.Length >0) Invoke("CloseAllDoors",cameraMoveTime);
		Invoke("FirstGeneration",cameraMoveTime+cameraStayTime);// + seconds for waiting
	}
	//End ambush
	public virtual void EndAmbush () 
	{
		LevelControl.musicPlayer.StopActionMusic();
		if ( cameraTarget)
		{
			if ( cameraShow == cameraShowEvents.StartAndEnd  || cameraShow == cameraShowEvents.EndOnly)
				PlayerStateMachine.MoveCameraTo(cameraTarget,cameraMoveTime,cameraStayTime);
		}
		if ( doors.Length>0) Invoke("OpenAllDoors",cameraMoveTime);
		nextSpawnId++;
		ambushStarted =  false;
	}
	//First generation of the enemies
	public virtual void FirstGeneration () 
	{
		ambushStarted =  true;
		// Resetting the counter before clearing enemies keeps earlier deaths from pulling entries
		// off the list.
		LevelControl.enemiesWaitingForRespawn =  0;
		levelControl.DestroyAllEnemies();
		if ( spawners.Length >0)
			levelControl.ManualPlaceEnemies(spawners);
	}
	//Check after certain amount of time is if respawning is needed and place enemy if it is
	public virtual void CheckIfNeedRespawn () 
	{
		//if we don't need to spawn anyone
		if ( nextSpawnId == spawnList.Length)
		{
			//waiting for last spawn to proceed check
			if ( lastSpawnTimer.Seconds() > spawnTime)
			{
				lastSpawnTimer.Reset();
				// check if all enemy are dead
				if ( AllEnemiesAreDead())
					EndAmbush();
			}
		}
		//if we need to spawn anyone
		if ( LevelControl.enemiesWaitingForRespawn > 0)
		{
			//waiting for last spawn to proceed check
			if ( lastSpawnTimer.Seconds() > spawnTime)
			{
				lastSpawnTimer.Reset();
				PlaceNewEnemyFromList();
			}
		}
	}

	public virtual void PlaceNewEnemyFromList () 
	{
		LevelControl.enemiesWaitingForRespawn --;
		spawnPathCode =  spawnList[nextSpawnId];
		nextSpawnId++;
		//Searching for the same enemy that can be respawned
		var respawnId =  0;
		var found =  false;
		// The enemy uses the current spawner, and the index then advances round-robin for the next
		// spawn.
		randomSpawner =  lastSpawnerId;
		NextSpawnerId();
		for ( var i =  0; i < levelControl.enemiesOnSector.Length; i++)
		{
			damRec =  levelControl.enemiesOnSector[i].GetComponent<MainDamageReciever>();
			if ( damRec.readyToRespawn)
			{
				// respawnId holds the last ready slot even without a path match, so that corpse is
				// the one replaced below.
				respawnId =  i;
				// Check if we found same enemy in the respawn codes
				if ( damRec.respawnPath ==  spawnPathCode)
				{
					found =  true;
					break;
				}
			}
		}
		//if (respawning enemy is found) respawn means reset pos, animation and so on
		if ( found)
		{
			levelControl.enemiesOnSector[respawnId].position =  spawners[randomSpawner].position;
			levelControl.enemiesOnSector[respawnId].rotation =  spawners[randomSpawner].rotation;
			levelControl.enemiesOnSector[respawnId].SendMessage("MainRevive");
		}
		else // if (no irispawnable enemy are found), spawning a new one on his place.
		{
			// If the prefab is missing, this stores null in the slot, which later loops then
			// dereference.
			var enemy =  GenerateNewEnemy(spawnPathCode);
			Destroy(levelControl.enemiesOnSector[respawnId].gameObject);
			levelControl.enemiesOnSector[respawnId] =  enemy;
		}
	}

	public virtual Transform GenerateNewEnemy ( string type) 
	{
		GameObject prefab =  ObjectPools.GetEnemyByType(type);
		if ( !prefab)
		{
			prefab =  Resources.Load("Prefabs/Enemies/"+type, typeof(GameObject)) as GameObject;
			Debug.LogWarning("Loading enemy from Resources. It's very drastic!");
			if ( !prefab)
			{
				Debug.LogWarning("Can't spawn enemy. Check spawn list");
				return null;
			}
		}
		// Spawns at spawners[randomSpawner], so that field must be set before calling.
		GameObject enemy =  Instantiate(prefab,spawners[randomSpawner].position, spawners[randomSpawner].rotation);
		return enemy.transform;
	}

	public virtual bool AllEnemiesAreDead () 
	{
		var allDead =  true;
		for ( var i =  0; i < levelControl.enemiesOnSector.Length; i++)
		{
			damRec =  levelControl.enemiesOnSector[i].GetComponent<MainDamageReciever>();
			if ( !damRec.dead)
			{
				allDead =  false;
				break;
			}
		}
		return allDead;
	}

	public virtual void NextSpawnerId () 
	{
		lastSpawnerId++;
		if ( lastSpawnerId == spawners.Length)
			lastSpawnerId =  0;
	}

	public virtual void OpenAllDoors () 
	{
		for ( var i =  0; i < doors.Length; i++)
			doors[i].SendMessage("OpenDoor");
	}

	public virtual void CloseAllDoors () 
	{
		ambushAudio.PlayOneShot(closedDoorSound,0.5f);
		//animation closing door
		for ( var i =  0; i < doors.Length; i++)
			doors[i].SendMessage("CloseDoor");
	}
}
