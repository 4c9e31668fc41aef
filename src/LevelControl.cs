/*
 * Runs one level of the game: on load it reads the scene's settings object, wires up the player's
 * components, picks where the player starts (saved session, a chosen sector, or scene defaults),
 * shows only that sector's module, sorts its spawners and fills it with enemies. Each frame it
 * calls the chosen respawn delegate, which revives dead enemies at spawners of their type once the
 * respawn timer has run out. Most player and GUI references are static, so other scripts can reach
 * them. Awake must finish (scene params, then player) before Start, because every load path reads
 * @params and playerWeapon.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class LevelControl : MonoBehaviour
{
	/// <summary>
	/// Static, so it survives a scene reload; Start sets it back to true after use, so only the one
	/// load that follows SetStartingSector skips the saved session.
	/// </summary>
	public static bool loadAtStart = true;
	[System.NonSerialized] public int maxEnemiesInSector = 5;
	[System.NonSerialized] public string currentLevelCodename = "Unknown";
	/// <summary>
	/// Indexes sectorModules directly, so sector 0 is the first module.
	/// </summary>
	[System.NonSerialized] public int currentSector=0;
	[System.NonSerialized] public Transform currentSectorModule;
	public static GameObject currentPatrolPoints;
	[System.NonSerialized] public Transform [] spawners;
	[System.NonSerialized] public Transform [] specSpawners;
	[System.NonSerialized] public Transform [] thugSpawners;
	[System.NonSerialized] public Transform [] neutralSpawners;
	[System.NonSerialized] public EnemySpawner spawnScript;
	public Transform[] enemiesOnSector;
	public static Camera playerCamera;
	public static GameObject player;
	public static PlayerStateMachine playerStateMachine;
	public static WeaponController playerWeapon;
	public static PlayerDamageReciever playerDamage;
	public static ObjectPools objPools;
	public static InGameGUI gameGui;
	public static MusicPlayer musicPlayer;
	public static Transform guiHolder;
	[System.NonSerialized] public MotorMotionInput motionInput;
	[System.NonSerialized] public UniversalJoystick joystick;
	/// <summary>
	/// Nothing in this class writes it; getUiData returns health instead.
	/// </summary>
	public static float uiData;
	
	/// <summary>
	/// Static count of dead enemies waiting to come back; incremented through SetToRespawnLine,
	/// decremented on each revive, reset to 0 whenever a sector is set up.
	/// </summary>
	public static int enemiesWaitingForRespawn=0;
	[System.NonSerialized] public Timer respawnTimer;
	[System.NonSerialized] public Transform[] spawnerOfType;
	/// <summary>
	/// Remembered by the farthest-spawner search so the same spawner is not chosen twice in a row.
	/// </summary>
	[System.NonSerialized] public Transform lastSpawner;
	/// <summary>
	/// Round-robin cursor shared by all three spawner types, so switching type continues from
	/// wherever another type left it.
	/// </summary>
	[System.NonSerialized] public int lastSpawnerId = 0;
	[System.NonSerialized] public SkinnedMeshRenderer skinnedMesh;
	[System.NonSerialized] public spawnTypes respawnType = spawnTypes.random;
	[System.NonSerialized] public bool spawnByFurtherSpawner=true;
	[System.NonSerialized] public float respawnTime = 10;
	public delegate void SpawnMethodHandler();
	public SpawnMethodHandler spawnMethod;
	
	//further is variables used for storing data
	[System.NonSerialized] public Transform[] playerSpawners;
	[System.NonSerialized] public GameObject[] sectorModules;
	/// <summary>
	/// One-based: sector n puts the player at playerSpawners[n-1], while 0 means no chosen sector.
	/// </summary>
	public static int startFromSector = 0;
	
	public SceneParams @params;
	
	public static bool allowPause = true;

	public LevelControl ()
	{
		// Gives Update a delegate to call even before LoadSceneParameters configures one.
		spawnMethod = new SpawnMethodHandler(SpawnByRandom);
	}

	public virtual void Awake ()
	{
        allowPause = true;
         
		musicPlayer = GetComponentInChildren<MusicPlayer>();
		// Must come before AssignPlayer, which copies the ammo and grenade limits from @params.
		LoadSceneParameters();
		AssignPlayer();
	}
	
	public virtual void Start ()
	{
		if (loadAtStart)
		{
			// A saved sector of 0 restores position, rotation and health but leaves the weapon and
			// ammo lines unread.
			LoadLastSession();
		}
		else if (startFromSector != 0)
		{
			StartFromSector(startFromSector);
		}
		else
		{
			LoadFromSceneParams();
		}

        // These three steps rely on currentSector having been set by whichever load path ran
        // above.
        RevealCurrentSector();
		AssignCurrentSectorVariables();
		GenerateEnemies();
		
		// Resets the one-shot override so a later reload goes back to the saved session.
		loadAtStart = true;	
	}

	public virtual void ConfigureSpawnMethod (spawnTypes type, float inSpawnTime, bool enableFurtherSpawner)
	{
		respawnType = type;
		
		// A type other than the three handled keeps the previous delegate, but its time and
		// spawner mode are still stored.
		if (respawnType == spawnTypes.random)
		spawnMethod = new SpawnMethodHandler(SpawnByRandom);
		else if (respawnType == spawnTypes.burst)
		{
			if (inSpawnTime < 30)
            {
                Debug.LogWarning("seem like respawn time too short for burst mode. Please, check sector-portal settings");
            }

			spawnMethod =	new SpawnMethodHandler(BurstSpawn);
		}

        else if (respawnType == spawnTypes.manual)
		spawnMethod = new SpawnMethodHandler(ManualSpawn);
		
		respawnTime = inSpawnTime;
		spawnByFurtherSpawner = enableFurtherSpawner;
		
	}
	
	public virtual void SetStartingSector ( int number  )
	{
		// The statics keep these values through the restart, so the next Start takes the
		// StartFromSector branch.
		startFromSector = number;
		loadAtStart = false;
		gameGui.RestartLevel();
	}
	
	
	public virtual void Update ()
	{
		// Runs every frame; the delegate itself checks the timer, so most calls do nothing.
		spawnMethod();
		
		// Keys N and M save and reload the session at any time during play.
		if (Input.GetKeyDown("n")) SaveLevelData();
		if (Input.GetKeyDown("m")) LoadLastSession();
		
		
	}
	
	
	public virtual void SpawnByRandom ()
	{
		// Example: respawnTime 10 and three enemies waiting gives at most one revive about every
		// 10 seconds, as FindEnemyToRespawn restarts the timer even when no enemy qualifies.
		if (respawnTimer.Seconds() > respawnTime && (enemiesWaitingForRespawn > 0)) 
		{
		FindEnemyToRespawn();
		
		}

	}
	
	public virtual void BurstSpawn ()
	{
		// Unlike random mode, this revives every ready enemy at once, visible to the camera or
		// not.
		if (respawnTimer.Seconds() > respawnTime && (enemiesWaitingForRespawn > 0)) 
		{
			ReviveAllDead();	
		}

	}
	
	/// <summary>
	/// Does nothing each frame; in this mode enemies come back only through ManualPlaceEnemies.
	/// </summary>
	public virtual void ManualSpawn ()
	{
		
	}
	
	public virtual void LoadSceneParameters (){
		// Needs a scene object named "_SceneParameters" carrying a SceneParams component.
		@params = GameObject.Find("_SceneParameters").GetComponent<SceneParams>();
		currentLevelCodename = @params.sceneName;
		sectorModules = @params.sectorModules;
		playerSpawners = @params.playerSpawners;
		respawnType = @params.respawnType;
		respawnTime = @params.respawnTime;
		spawnByFurtherSpawner = @params.spawnByFurtherSpawner;
		
		ConfigureSpawnMethod (respawnType, respawnTime, spawnByFurtherSpawner);
		 
	}
	
	public virtual void AssignPlayer ()
	{
		// Found by name, so the scene's player object must be called "Player".
		player = GameObject.Find("Player");
        playerStateMachine = player.GetComponent<PlayerStateMachine>();
		playerWeapon = player.GetComponent<WeaponController>();
		playerDamage = player.GetComponent<PlayerDamageReciever>();
		playerWeapon.ForceStart();
		objPools = GetComponent<ObjectPools>();
		motionInput = player.GetComponent<MotorMotionInput>();
        joystick = gameObject.GetComponentInChildren<UniversalJoystick>();
		
		playerWeapon.maximumBullets.autoBullets = @params.maxBullets;
		playerWeapon.maximumBullets.pistolBullets = @params.maxMm42;
		playerWeapon.maximumBullets.shotgunBullets = @params.maxShells;
		
		playerWeapon.maxGrenades = @params.maxGrenades;
		
		gameGui = GetComponent<InGameGUI>();
		// A path starting with "/" is searched from the scene root, not under the GUI's own
		// transform.
		guiHolder = gameGui.transform.Find ("/_global/Gui");
		
	}
	
	public virtual void StartFromSector (object sectorNumber)
	{
		// Unboxing: the argument must be a boxed int.
		currentSector = (int)sectorNumber;
		int spawnerIndex = currentSector-1;
		
		player.transform.position = playerSpawners[spawnerIndex].position;
		// Adds a 90 degree turn about the spawner's own x axis before the rotation goes to the
		// player and the camera.
		Quaternion rotation = playerSpawners[spawnerIndex].rotation * Quaternion.Euler(90,0,0);
		player.transform.rotation = rotation;
		motionInput.SetCameraRotation(rotation);
        joystick.SetAimingData();
		
		// A chosen sector always starts with the scene's default loadout, never with saved ammo.
		LoadFromSceneParams();
		
	}
	
	/// <summary>
	/// Order matters: LoadLastSession sets currentSector, then the old sector's enemies go before
	/// the new module is shown and filled.
	/// </summary>
	public virtual void ForceLoad ()
	{
		LoadLastSession();
		DestroyLastSector ();
		RevealCurrentSector ();
		AssignCurrentSectorVariables();
		GenerateEnemies();
		
	}
	
	public virtual void LoadLastSession ()
	{

		// The key carries the level codename, so each level keeps one save slot; the codename must
		// be loaded first.
		if (PlayerPrefs.HasKey (currentLevelCodename + "SavedData"))
		{
			string savedData = PlayerPrefs.GetString(currentLevelCodename + "SavedData");
			
			// Colon-separated fields as written by SaveLevelData: 0-2 position, 3-6 rotation
			// x,y,z,w, 7 sector, 8 and 9 weapon ids, 10 selected weapon, 11 grenades, 12 shells,
			// 13 mm42, 14 bullets, 15 health, 16 health pack flag, 17 arrows, 18 sub-grenades.
			string[] data = savedData.Split(':');
			player.transform.position = new Vector3(float.Parse(data[0]), float.Parse(data[1]), float.Parse(data[2]));
			Quaternion rotation = new Quaternion(float.Parse(data[3]), float.Parse(data[4]), float.Parse(data[5]), float.Parse(data[6]));
			playerDamage.health = float.Parse(data[15]);
			
			gameGui.UpdateHealthText(playerDamage.health);
			
			player.transform.rotation = rotation;
			motionInput.SetCameraRotation(rotation);
            joystick.SetAimingData();
			currentSector = int.Parse(data[7]);
			
			// Only the value 1 grants the pack; any other number leaves it off.
			if (int.Parse(data[16])==1)
			playerWeapon.AddHealthPack();
			
			
			if (currentSector != 0)
			{
				playerWeapon.shells = int.Parse(data[12]);
				playerWeapon.mm42 = int.Parse(data[13]);
				playerWeapon.bullets = int.Parse(data[14]);
				
				playerWeapon.arrows = int.Parse(data[17]);
				playerWeapon.subGrenades = int.Parse(data[18]);
				
				if (int.Parse(data[8])!=0)
				{
					// Field 8 holds the id from weapon slot 2; field 9, from slot 3, is only
					// loaded when field 8 is non-zero, and selecting a weapon happens only then.
					playerWeapon.LoadWeapon(WeaponLoader.GetWeaponById(int.Parse(data[8])));
					
					if (int.Parse(data[9])!=0)
					{
						playerWeapon.LoadWeapon(WeaponLoader.GetWeaponById(int.Parse(data[9])));
						playerWeapon.SelectWeapon(int.Parse(data[10]));
					}
				}
				// Zero grenades skips both the count and the GUI update, so the current count
				// stays.
				if (int.Parse(data[11])!=0)
				{
					playerWeapon.grenades = int.Parse(data[11]);
					playerWeapon.state.inGameGui.SetGrenadeGui (playerWeapon.grenades);
				}
			}
		}
		else
		{
			LoadFromSceneParams();
		}
		
	}
	
	public virtual void LoadFromSceneParams ()
	{
		playerWeapon.shells = @params.startshells;
		playerWeapon.mm42 = @params.startmm42;
		playerWeapon.bullets = @params.startbullets;
		
		playerWeapon.arrows = @params.startArrows;
		playerWeapon.subGrenades = @params.startSubGrenades;
		playerWeapon.maxGrenades = @params.maxGrenades;
		
		// An id of 0 means no weapon; the secondary is given only together with a primary.
		if (@params.givePrimaryWeapon != 0)
		{
			playerWeapon.LoadWeapon(WeaponLoader.GetWeaponById(@params.givePrimaryWeapon));
			
			
			if (@params.giveSecondaryWeapon != 0)
			{
				playerWeapon.LoadWeapon(WeaponLoader.GetWeaponById(@params.giveSecondaryWeapon));
			}
		}
		
	}
	
	public virtual void SaveLevelData ()
	{
		string secondary, primary ;
		// The saved id comes from the component on weapon slot 2 (written as secondary), then slot
		// 3 (written as primary); slot 3 is ignored if slot 2 is empty.
		if (playerWeapon.weapons[2])
		{
			
			secondary = ""+playerWeapon.weapons[2].GetComponent<ProtoWeapon>().id+"";
			if (playerWeapon.weapons[3])
				primary = ""+playerWeapon.weapons[3].GetComponent<ProtoWeapon>().id+"";
			else
				primary = "0";
			
		}
		else 
		{
			print ("player have no weapon");
			secondary = "0";
			primary = "0";
			}
		string savedData ;
		Vector3 position = player.transform.position;
		// Position and rotation are rounded to two decimals, so a reload lands close to, not
		// exactly at, the saved pose; the field order must match the indexes read in
		// LoadLastSession.
		savedData = "" + System.Math.Round(position.x,2) +  ":" +  System.Math.Round(player.transform.position.y,2)  + ":"  + System.Math.Round(player.transform.position.z,2)  + ":"
		+  System.Math.Round(player.transform.rotation.x,2) +  ":"  + System.Math.Round(player.transform.rotation.y,2) + ":"  + System.Math.Round(player.transform.rotation.z,2) + ":" 
		+  System.Math.Round(player.transform.rotation.w,2) +  ":" +  currentSector + ":" + secondary + ":" + primary + ":" + playerWeapon.currentWeapon + ":" + playerWeapon.grenades + ":"
		+ playerWeapon.shells + ":" + playerWeapon.mm42+ ":" + playerWeapon.bullets+ ":" + playerDamage.health+ ":" + playerWeapon.gotHealthPack + ":"
		+ playerWeapon.arrows + ":" +   playerWeapon.subGrenades;
		
		PlayerPrefs.SetString (currentLevelCodename + "SavedData" , savedData);
		
		print ("game saved with data " + savedData);
	}
	
	public virtual void AutoloadSwitch (bool val)
	{
		loadAtStart = val;
		// Stored as 1 or 0 under the key "Autoload".
		PlayerPrefs.SetInt("Autoload", val==true ? 1 : 0);
		
	}
	
	public static void SetToRespawnLine ()
	{
	enemiesWaitingForRespawn ++;
	
	}

	
	public virtual void RevealCurrentSector ()
	{
		// Exactly one module is active afterwards; if currentSector is past the end of the array,
		// all are hidden.
		for (int i=0;i<sectorModules.Length;i++)
		{
			if (i==currentSector)
			{
				sectorModules[i].gameObject.SetActive(true);
			}
			else
				sectorModules[i].gameObject.SetActive(false);
		}

	}
	
	public virtual void DestroyLastSector ()
	{
		// Destroys the enemy objects but leaves the array with its old length.
		for (int i=0;i<enemiesOnSector.Length;i++)
		{
			Destroy (enemiesOnSector[i].gameObject);
		}
		currentPatrolPoints = null;	
	}
	
	
	public virtual void DestroyAllEnemies ()
	{
		for (int i=0;i<enemiesOnSector.Length;i++)
		{
			Destroy (enemiesOnSector[i].gameObject);
		}
		enemiesOnSector = new Transform[0];	
	}
	
	
	public virtual void CleanEnemyArray ()
	{
		// Enemies stay in the scene under the sector module, so they are hidden with it when
		// another sector is revealed, but are no longer tracked here.
		for (int i=0;i<enemiesOnSector.Length;i++)
		{
			enemiesOnSector[i].gameObject.transform.parent = currentSectorModule.transform;
		}
		enemiesOnSector = new Transform[0];

	}
	
	public virtual void AssignCurrentSectorVariables ()
	{
		playerCamera = GameObject.Find("PlayerCamera").GetComponent<Camera>();
		// A fresh timer per sector, so respawns in the new sector wait a full respawnTime first.
		respawnTimer = new Timer();
		respawnTimer.Reset();
		enemiesWaitingForRespawn=0;
	
		currentSectorModule = sectorModules[currentSector].transform;
		if (currentSectorModule == null)
		{
			Debug.Log(currentSector+" does not exist");
		}

		// Patrol points are looked up as a child named by the sector number, e.g. "2" for sector
		// 2.
		currentPatrolPoints = @params.levelPatrolPoints.Find(""+currentSector+"").gameObject;
		print ("current patrol points is "+currentPatrolPoints.name);

        Transform spawnersParent = currentSectorModule.Find("Spawners");
		if (spawnersParent)
		{
			// Only sized here; filled in the loop below.
			spawners = new Transform[spawnersParent.childCount];
		}
		else
		{
		Debug.LogError ("There in no spawners on sector "+currentSector+".\nCall your system administrator a faggot");
		return;
		}
		

		
		Array takeSpecSpawners = new Array();
		Array takeThugSpawners = new Array();

        Array takeNeutralSpawners = new Array();
        for (int i = 0; i < spawners.Length; i++)
		{
			spawners[i] = spawnersParent.GetChild(i);
            spawnScript = spawners[i].gameObject.GetComponent<EnemySpawner>();
			// Spawners marked generateOnly still go into spawners for first generation but join
			// none of the respawn lists.
			if (spawnScript.generationType == gType.Spec && spawnScript.generateOnly == false)
				takeSpecSpawners.Push (spawnersParent.GetChild(i));
			else if (spawnScript.generationType == gType.Thug && spawnScript.generateOnly == false)
				takeThugSpawners.Push (spawnersParent.GetChild(i));
			else if (spawnScript.generationType == gType.Neutral && spawnScript.generateOnly == false)
				takeNeutralSpawners.Push (spawnersParent.GetChild(i));
			else if (spawnScript.generationType == gType.Arena && spawnScript.generateOnly == false)
				takeThugSpawners.Push (spawnersParent.GetChild(i));
			else if (spawnScript.generationType == gType.Ambush && spawnScript.generateOnly == false)
				takeThugSpawners.Push (spawnersParent.GetChild(i));
			else if (spawnScript.generateOnly == false)
                {
                    Debug.LogWarning ("Can't get spawn type of spawner "+spawners[i].name);
                    // Returning here leaves the spec, thug and neutral arrays as they were from
                    // the previous sector.
                    return;
                }
            
		}
		
		specSpawners = takeSpecSpawners.ToBuiltin(typeof(Transform)) as Transform[];
		thugSpawners = takeThugSpawners.ToBuiltin(typeof(Transform)) as Transform[];
        neutralSpawners = takeNeutralSpawners.ToBuiltin(typeof(Transform)) as Transform[];
        print ("spec spawners on map: "+specSpawners.Length+" | thug spawners on map: "+
			thugSpawners.Length+" | neutral spawners on map: "+ neutralSpawners.Length);
		
	}
	
	public virtual void GenerateEnemies ()
	{
		EnemySpawner spawnScript=null;
		int id=0;
		int maxEnemies =0;
		Array firstGenSpawners = new Array ();
		
		// First pass: sums generationLimit over spawners whose firstGeneration is not None, e.g.
		// limits 2 and 3 give 5 slots.
		for (int i=0;i<spawners.Length;i++)
		{
			
			spawnScript = spawners[i].gameObject.GetComponent(typeof(EnemySpawner)) as EnemySpawner;
			
			if (spawnScript.firstGeneration == firstGen.None) continue;
			
			maxEnemies += spawnScript.generationLimit;
			firstGenSpawners.Push (spawners[i]);
		}
		maxEnemiesInSector = maxEnemies;
		enemiesOnSector = new Transform[maxEnemiesInSector];
		
		Transform[] availableSpawners = firstGenSpawners.ToBuiltin(typeof(Transform)) as Transform[];
		
		
		// Second pass fills the slots in order, so ids 0 to 4 in that example; the wrap in
		// ChangeToNextId only comes after the last one.
		for (int i=0;i<availableSpawners.Length;i++)
		{
			spawnScript = availableSpawners[i].gameObject.GetComponent(typeof(EnemySpawner)) as EnemySpawner;
			for (int j=0;j<spawnScript.generationLimit;j++){
				Transform enemy = availableSpawners[i].gameObject.GetComponent<EnemySpawner>().GenerateNewEnemy ();
			
				enemy.gameObject.GetComponent<MainDamageReciever>().levelControl = gameObject.GetComponent<LevelControl>();
				// The suffix is the spawner's index in availableSpawners, so enemies from one
				// spawner share it.
				enemy.gameObject.name += " no "+i;
				enemiesOnSector[id] = enemy;
				id = ChangeToNextId (id, maxEnemiesInSector);
			
			}
		}
		
	}
	
	
	public virtual Transform GenerateEnemyAtRuntime (Transform spawner)
	{
		EnemySpawner spawnScript=null;
		
		spawnScript = spawner.gameObject.GetComponent(typeof(EnemySpawner)) as EnemySpawner;
		
		Transform enemy = spawnScript.GenerateNewEnemy ();
		enemy.gameObject.GetComponent<MainDamageReciever>().levelControl = gameObject.GetComponent<LevelControl>();
		
		// Copies the array into a list and back, so each call grows enemiesOnSector by one.
		Array enemyList = new Array ();
		
		for (int i = 0; i<enemiesOnSector.Length;i++)
		enemyList.Add (enemiesOnSector[i]);
		
		enemyList.Add(enemy);
		
		enemiesOnSector = enemyList.ToBuiltin(typeof(Transform)) as Transform[];
		
		return enemy;
	}
	
	
	public virtual void FindEnemyToRespawn ()
	{
		respawnTimer.Reset();
		// Picks the first enemy that is ready, out of view and has a spawner of its type; the
		// break revives at most one per call.
		for (int i=0;i<enemiesOnSector.Length;i++)
		{
			MainDamageReciever damage = enemiesOnSector[i].gameObject.GetComponent(typeof(MainDamageReciever)) as MainDamageReciever;
			
			if (damage.readyToRespawn==true && IsVisibleByCamera(playerCamera, enemiesOnSector[i].gameObject)==false)
			{	
				Transform spawner = FindBestSpawnerOfType (enemiesOnSector[i].tag);
				if (spawner == null) continue;
				
				enemiesOnSector[i].position = spawner.position;
				enemiesOnSector[i].rotation = spawner.rotation;
				
				enemiesOnSector[i].SendMessage("MainRevive");
				enemiesWaitingForRespawn--;
				break;
			}
			
		}
	}

	
	public virtual void ReviveAllDead ()
	{
		respawnTimer.Reset();
		for (int i=0;i<enemiesOnSector.Length;i++)
		{
			MainDamageReciever damage = enemiesOnSector[i].gameObject.GetComponent(typeof(MainDamageReciever)) as MainDamageReciever;
			if (damage.readyToRespawn==true)
			{	
				Transform spawner = FindBestSpawnerOfType (enemiesOnSector[i].tag);
				if (spawner == null) continue;
				
				enemiesOnSector[i].position = spawner.position;
				enemiesOnSector[i].rotation = spawner.rotation;
				
				enemiesOnSector[i].SendMessage("MainRevive");
				enemiesWaitingForRespawn--;
			}
			
		}
	}


    public virtual bool IsVisibleByCamera(Camera cam, GameObject target)
    {
        // Tests the camera frustum only, not walls, so an enemy behind cover but inside the view
        // still counts as visible.
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);
        // Uses the first SkinnedMeshRenderer on the enemy or its children and keeps it in the
        // skinnedMesh field.
        skinnedMesh = target.GetComponentsInChildren<SkinnedMeshRenderer>()[0];


        return GeometryUtility.TestPlanesAABB(planes, skinnedMesh.bounds);
    }


	public virtual Transform FindBestSpawnerOfType (string enemyTag)
	{
		Transform optimalSpawner;	
		// Tag "Swat" maps to spec spawners, "EveryonesEnemy" and "EveryonesEnemyInactive" to
		// neutral, any other tag to thug spawners.
		if (enemyTag == "Swat")
		spawnerOfType = specSpawners;
		else if (enemyTag == "EveryonesEnemy" || enemyTag == "EveryonesEnemyInactive")
		spawnerOfType = neutralSpawners;
		else
		spawnerOfType = thugSpawners;
		
		// An empty list of the wanted type gives null, and the callers leave that enemy dead.
		if (spawnerOfType.Length==0)
		{
			Debug.LogWarning("Can't copy array. May Be it's empty");
			return null;
			
		}
		else if (spawnerOfType.Length == 1)
			return spawnerOfType[0];
		
		if (spawnByFurtherSpawner == true)
		{
			// Index 0 is the starting choice; only indices from 1 are compared with lastSpawner.
			// Example: distances 5, 12, 8 pick index 1; if index 1 was last, 8 beats 5 and index 2
			// wins. Ties keep the earlier spawner.
			optimalSpawner = spawnerOfType[0];
			
			for (int i=1;i<spawnerOfType.Length;i++)
			{
				if (spawnerOfType[i] == lastSpawner) continue;
				float optimalDistance = Vector3.Distance(player.transform.position, optimalSpawner.position );
                float distance = Vector3.Distance(player.transform.position, spawnerOfType[i].position );
				if (optimalDistance>=distance) continue;
				
				optimalSpawner = spawnerOfType[i];
			}
		}
		else
		{
			// Needed because the shared cursor may come from a longer list of another type.
			if (lastSpawnerId >= spawnerOfType.Length) lastSpawnerId = 0;
			optimalSpawner = spawnerOfType[lastSpawnerId];
			// Example with three spawners: 0, 1, 2, 0, ...
			lastSpawnerId = ChangeToNextId (lastSpawnerId, spawnerOfType.Length);
			
			
		}
		
		lastSpawner = optimalSpawner;
		return optimalSpawner;
		
	}


	/// <summary>
	/// Wraps one spawner into an array so both forms share one path.
	/// </summary>
	public virtual void ManualPlaceEnemies (Transform spawner)
	{
		Transform[] spawners = new Transform[1];
		spawners[0] = spawner;
	
		ManualPlaceEnemies (spawners);

	}

	public virtual void ManualPlaceEnemies (Transform[] spawners)
	{
		// The first spawner's generationTag decides which enemies are used for every spawner in
		// the call.
		EnemySpawner firstSpawner = spawners[0].gameObject.GetComponent (typeof(EnemySpawner)) as EnemySpawner;
		int numberToRespawn = spawners.Length;
		Array allNewEnemies = new Array();
		Array allCleanedEnemies = new Array();
		
		// With no tracked enemies, new ones are generated and the method returns without the
		// placement and revive steps below.
		if (enemiesOnSector.Length == 0)
		{
			for (int i = 0; i<spawners.Length;i++)
			{
				GenerateEnemyAtRuntime (spawners[i]);
				
			}
			return;
		}
		
		for (int i=0;i<enemiesOnSector.Length;i++)
		{
			// One enemy per spawner: dead, ready enemies of the tag come first and lower the
			// waiting count; living ones of the tag are kept as a fallback.
			if (numberToRespawn == 0) break;

			if (enemiesOnSector[i].tag != firstSpawner.generationTag) continue;
			
			MainDamageReciever damage = enemiesOnSector[i].gameObject.GetComponent(typeof(MainDamageReciever)) as MainDamageReciever;
			
			
			if (damage.readyToRespawn == true)
			{
				allNewEnemies.Add (enemiesOnSector[i]);
				numberToRespawn--;
				enemiesWaitingForRespawn--;
			}
			else
			allCleanedEnemies.Add (enemiesOnSector[i]);
			
		}
		
		//Additional check to make sure that we have all enemies
		if (numberToRespawn>0)
		{
			for (int i = 0; i<allCleanedEnemies.length;i++)
			{
				if (allCleanedEnemies.length == 0) break;
				if (numberToRespawn == 0) break;
				allNewEnemies.Add (allCleanedEnemies[i]);
				numberToRespawn--;
			}
		}
		
		// New enemies are made at the first spawner for the places still left.
		if (numberToRespawn>0)
		{
			int numberOfEnemiesToSpawn = numberToRespawn;
			for (int i = 0;i<numberOfEnemiesToSpawn;i++)
			{
				// GenerateEnemyAtRuntime also appends each new enemy to enemiesOnSector. Example:
				// 3 spawners, 1 ready and 1 living match give one new enemy.
				Transform newEnemy = GenerateEnemyAtRuntime (spawners[0]);
				allNewEnemies.Add(newEnemy);
				
				numberToRespawn--;
				
			}
		}
		
		Transform[] enemiesReadyToPlace = allNewEnemies.ToBuiltin(typeof(Transform)) as Transform[];
		
		for (int i = 0;i<spawners.Length;i++)
		{
			NavMeshAgent nav = enemiesReadyToPlace[i].GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
			// The agent is switched off before the move so setting position directly is not
			// overridden by navigation.
			nav.enabled = false;
			enemiesReadyToPlace[i].position = spawners[i].position;
			enemiesReadyToPlace[i].rotation = spawners[i].rotation;
			enemiesReadyToPlace[i].SendMessage ("MainRevive");
		}
	}
	


	public virtual int ChangeToNextId (int id, int limit)
	{
		// Only the local copy of id changes. Example: (2, 5) gives 3 and (4, 5) gives 0; it wraps
		// only when the result equals limit exactly.
		int newId =(id +=1);
		if (newId == limit) newId=0;
		return newId;
	}


    public virtual float getUiData ()
    {

        return playerDamage.health;

    }
	
	public virtual void Main (){
	}
}
