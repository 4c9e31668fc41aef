/*
 * Runs the arena mode as a small state machine. Update calls whatever method currentAction holds.
 * That moves from CountdownToStart to UpdateWave, back to CountdownToStart between waves, and at
 * the end to InitiateEndSequence and the idle Wait. Each wave's enemy list is a text asset with
 * one enemy type per line, and respawns either revive a ready enemy of the same type or replace a
 * ready slot with a new instance, cycling through the spawners. The static fields let EnemyKilled
 * and OpenTerminal work without an instance, and InitWaveGen must run before any state reads the
 * timers or lists.
 */
using UnityEngine;

[System.Serializable] public class ArenaWaveGenerator : MonoBehaviour 
{
	[System.NonSerialized]
	[Header("Wave Gen Settings")]
	public float startTime 		= 20;
	[System.NonSerialized]
	public Timer arenaTimer;
	[System.NonSerialized]
	public Timer lastSpawnTimer;
	[System.NonSerialized]
	public	float midWaveTime 	= 40;

	public  int startFromWave;
	
	
	[System.NonSerialized]
	public static int nextWave;
	[System.NonSerialized]
	public float spawnTime 		= 3;	
	[System.NonSerialized]
	public int waveCount 		= 10;	
	[System.NonSerialized]
	public TextAsset[] waveLists;
	public Transform[] spawners;
	
	public delegate void Action();
	public Action currentAction;
	[System.NonSerialized]
	public static int enemiesOnWave;
	
	
	
	[System.NonSerialized]
	public TextAsset spawnListFile;
	[System.NonSerialized]
	public LevelControl levelControl;
	[System.NonSerialized]
	public MainDamageReciever damRec;
	[System.NonSerialized]
	public string[] spawnList;
	[System.NonSerialized]
	public int randomSpawner;
	
	
	
	[System.NonSerialized]
	public int nextSpawnId;
	[System.NonSerialized]
	public int lastSpawnerId;
	[System.NonSerialized]
	public static bool waveInProcess;
	
	[System.NonSerialized]
	public Transform terminal;
	
	[System.NonSerialized]
	public static Transform supportSpawn;
	
	public ArenaWaveGenerator()
	{
		currentAction = new Action(CountdownToStart);
	}
	
	public virtual void Start()
	{
		InitWaveGen ();
	}
	public virtual void InitWaveGen()
	{
		if(startFromWave > 0)
		{
			nextWave = startFromWave;
		}
		else
		{
			nextWave = 0;	
		}
		
		waveInProcess = false;
		arenaTimer =  new Timer();
		lastSpawnTimer = new Timer();
		arenaTimer.Reset();
		
		levelControl = GameObject.Find("_global").GetComponent<LevelControl>();
		terminal = transform.Find("Terminal");
		
		nextSpawnId = spawners.Length;	
		InGameGUI.waveText.fontSize = 30;
		
		LoadWaveList();
		
		supportSpawn = transform.Find("SupportSpawn");
	}	
	public virtual void LoadWaveList()
	{	
		// Loads Wave0 through Wave{waveCount-1}, so the default of 10 gives Wave0 to Wave9;
		// Resources.Load leaves a slot null when that asset is absent.
		waveLists = new TextAsset[waveCount];		
		for(int i = 0; i < waveLists.Length; i++)
		{
			waveLists[i] = (TextAsset)Resources.Load("Settings/ArenaWaves/Wave"+i, typeof(TextAsset));
		}		
	}
	public virtual void LoadNextWaveSpawnList()
	{
		InGameGUI.waveText.fontSize = 17;
		// The wave number is shown 1-based against a fixed total of 10, regardless of waveCount;
		// e.g. nextWave 2 displays "3/10".
		InGameGUI.waveText.text = "wave"+"\n"+(nextWave+1)+"/10";		
		spawnList = waveLists[nextWave].text.Split(new char[] {'\n', '\r'}, System.StringSplitOptions.RemoveEmptyEntries);
		// Every line counts as an enemy; a '\r' or a final newline makes none.
		enemiesOnWave = spawnList.Length;
		UpdateEnemyCount();
	}
	public virtual void Update()
	{
		currentAction();
		
		if(Input.GetKey("m"))
		{
			Cred c = new Cred(100);		//EXP
			Exp.GainExp(0, c);
		}
		if(Input.GetKeyDown("b"))
		{
			Debug.Break();	
		}
	}
	public virtual void CountdownToStart()
	{
		if(arenaTimer.Seconds() < startTime)
		{
			InGameGUI.waveText.text = System.Math.Round(startTime-arenaTimer.Seconds(),0) + string.Empty;
		}
		else
		{
			StartNextWave();
		}
	}
	public virtual void StartNextWave()
	{
		InGameGUI.MakeWaveMessage(GetTranslate.ByCode("WAVEBEG"), 0);		
		ArenaStore.CloseStore();		
		terminal.SendMessage("CloseAcess");		
		waveInProcess = true;  
		// Zeroed before FirstGeneration, so CheckIfNeedRespawn places nothing until LevelControl
		// raises the count again.
		LevelControl.enemiesWaitingForRespawn = 0;
		LoadNextWaveSpawnList();
		FirstGeneration();
		
		currentAction = new Action(UpdateWave);
	}
	public virtual void FirstGeneration()
	{
		levelControl.DestroyAllEnemies();
		if(spawners.Length > 0)
		{
			levelControl.ManualPlaceEnemies(spawners);
		}
	}
	public virtual void UpdateWave()
	{
		// Stays in this branch while nextSpawnId is at most spawnList.Length; the wave normally
		// ends through CheckIfNeedRespawn once nextSpawnId reaches spawnList.Length and
		// enemiesOnWave reaches zero.
		if(nextSpawnId < spawnList.Length+1)
		{			
			CheckIfNeedRespawn();
		}
		else
		{
			WaitForNextWave();
		}	
	}
	public virtual void CheckIfNeedRespawn()
	{
		if(nextSpawnId == spawnList.Length && lastSpawnTimer.Seconds() > spawnTime)
		{
			lastSpawnTimer.Reset();			
			if(enemiesOnWave == 0)
			{
				WaitForNextWave();
			}
		}
		if(LevelControl.enemiesWaitingForRespawn > 0)
		{
			// Respawns are throttled to one per spawnTime even when several enemies are waiting,
			// and both branches share this timer.
			if(lastSpawnTimer.Seconds() > spawnTime)
			{
				lastSpawnTimer.Reset();
				PlaceNewEnemyFromList();
			}
		}	
	}	
	public virtual void PlaceNewEnemyFromList()
	{	
		LevelControl.enemiesWaitingForRespawn --;
		string nextEnemyToSpawnType = spawnList[nextSpawnId];		
		nextSpawnId ++;
		int respawnId = 0;
		bool findMatch = false;
		
		// The enemy uses the spawner picked on the previous call, and then NextSpawnerId advances
		// the round-robin; e.g. with 3 spawners and lastSpawnerId 0, successive placements use 0,
		// 1, 2, 0.
		randomSpawner = lastSpawnerId;
		NextSpawnerId();
		
		// respawnId ends as the ready slot whose respawnPath matches, or else the last ready slot
		// scanned; if no slot is ready it stays 0.
		for(int i = 0; i < levelControl.enemiesOnSector.Length; i++)	//enemiesOnSector
		{
			damRec = levelControl.enemiesOnSector[i].GetComponent<MainDamageReciever>();
			if(damRec.readyToRespawn)
			{
				respawnId = i;
				if(damRec.respawnPath == nextEnemyToSpawnType)	 //если уже есть моб такого типа
				{
					findMatch = true;
					break;
				}
			}
		}
		
		if(findMatch)
		{
			levelControl.enemiesOnSector[respawnId].position = spawners[randomSpawner].position;
			levelControl.enemiesOnSector[respawnId].rotation = spawners[randomSpawner].rotation;
			levelControl.enemiesOnSector[respawnId].SendMessage("MainRevive"); 
		}
		else	//если моба такого типа нет
		{
			Transform newEnemy = GenerateNewEnemy(nextEnemyToSpawnType);
			// The ready slot's object is destroyed and the slot now holds the new enemy, which is
			// null when GenerateNewEnemy found no prefab.
			Object.Destroy(levelControl.enemiesOnSector[respawnId].gameObject);
			levelControl.enemiesOnSector[respawnId] = newEnemy;			
		}
	}
	public virtual Transform GenerateNewEnemy(string type)
	{
		GameObject prefab = ObjectPools.GetEnemyByType(type);
		
		if (!prefab)
		{
			prefab = (GameObject) Resources.Load("Prefabs/Enemies/"+type, typeof(GameObject));
			Debug.LogWarning("Loading enemy from Resources. It's very drastic!");
			if (!prefab)
			{
				Debug.LogWarning("Can't spawn enemy. Check spawn list");
				return null;
			}
		}
		
		GameObject newEnemy =Object.Instantiate(prefab, spawners[randomSpawner].position, spawners[randomSpawner].rotation);
		return newEnemy.transform;
	}
	public virtual void NextSpawnerId()
	{
		lastSpawnerId ++;
		if(lastSpawnerId == spawners.Length)
		{
			lastSpawnerId = 0;
		}
	}
	public virtual void WaitForNextWave()
	{
		Exp.SaveExp();		
		nextWave ++;
		
		// After the final wave nextWave equals waveCount, e.g. 10 after wave index 9, and the end
		// sequence starts instead of another countdown.
		if(nextWave == waveCount)		//game ended
		{
			InGameGUI.MakeWaveMessage(GetTranslate.ByCode("SURVIVEDMES"), 1);
			currentAction = new Action(InitiateEndSequence);
			arenaTimer.Reset();
		}
		else
		{
			InGameGUI.MakeWaveMessage(GetTranslate.ByCode("FINDTERM"), 0);
			terminal.SendMessage("OpenAcess");
			
			waveInProcess = false;
			arenaTimer.Reset();
			
			InGameGUI.waveText.fontSize = 30;
			
			// Later countdowns use midWaveTime, so only the first wave waits the initial
			// startTime.
			startTime = midWaveTime;
			currentAction = new Action(CountdownToStart);
			nextSpawnId = spawners.Length;			
		}		
	}
	public static void EnemyKilled()
	{
		enemiesOnWave --;
		UpdateEnemyCount();
	}
	public static void UpdateEnemyCount()
	{
		InGameGUI.enemyLeftText.text = enemiesOnWave + string.Empty;
	}
	
	
	public static void OpenTerminal()
	{
		// The store opens only between waves; during a wave this call does nothing.
		if(!waveInProcess)
		{
			ArenaStore.OpenStore();	
		}	
	}
	public virtual void InitiateEndSequence()
	{
		// Waits more than 3 seconds after the final wave, then switches to Wait so the win-screen
		// coroutine starts only once.
		if(arenaTimer.Seconds() > 3)
		{		
			currentAction = new Action(Wait);
		
			StartCoroutine(LevelControl.gameGui.SetWinScreen());
		}
	}
	
	public virtual void Wait()
	{
	}
}
