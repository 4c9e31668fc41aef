/*
 * Per-scene settings whose Awake publishes arena status through a static flag, loads the ammo caps
 * from Exp in arenas, and records progress and volume in PlayerPrefs. A missing scene name or an
 * empty sector list is only logged as an error, and the scene still loads. Start hands the level
 * and action clips to MusicPlayer.
 */
using UnityEngine;

[System.Serializable]
public class SceneParams : MonoBehaviour {
	public bool levelIsArena;
	[System.NonSerialized]
	public static bool arenaStatus = false;
	public string sceneName;
	public GameObject[]	sectorModules;
	public Transform[] playerSpawners;
	public spawnTypes respawnType = spawnTypes.random;
	public float respawnTime = 10;
	public bool spawnByFurtherSpawner = true;

	public int givePrimaryWeapon = 0;
	public int giveSecondaryWeapon = 0;
	public int startshells;
	public int startmm42;
	public int startbullets;
	public int startArrows;
	public int startSubGrenades;
	public int maxMm42 = 40;
	public int maxShells = 20;
	public int maxBullets = 50;
	public int maxGrenades = 2;
	public Transform levelPatrolPoints;
	public AudioClip levelMusic;
	public AudioClip actionMusic;

	
	public virtual void Awake () {
		arenaStatus = levelIsArena;
		if (levelIsArena) {
			LoadArenaExp();
		}
		// A DryStart flag of 1 wipes this scene's saved data once; the flag is then removed so
		// later loads keep their saves.
		if (PlayerPrefs.HasKey("DryStart") && PlayerPrefs.GetInt("DryStart") == 1) {
			PlayerPrefs.DeleteKey(sceneName + "SavedData");
			PlayerPrefs.DeleteKey("DryStart");
		}
		if (sceneName.Length == 0) {
			Debug.LogError("Scene name doesn't exist. Scene can't be played");
		}
		if (sectorModules.Length == 0 || sectorModules[ 0 ].gameObject == null) {
			Debug.LogError("Scene sectors doesn't setup well. Scene can't be played");
		}
		if (!levelIsArena) {
			// Keys embed the build index, e.g. index 3 writes Level3IsOpened = 1.
			PlayerPrefs.SetInt("Level" + Application.loadedLevel + "IsOpened", 1);
		}
		if (!levelIsArena) {
			PlayerPrefs.SetInt("LastPlayedLevel", Application.loadedLevel);
		}
		if (!PlayerPrefs.HasKey("GlobalVolume")) {
			// Volume defaults to full until a GlobalVolume value has been saved.
			AudioListener.volume = 1;
		} else {
			AudioListener.volume = PlayerPrefs.GetFloat("GlobalVolume");
		}
	}
	
	public virtual void Start () {
		if (levelMusic) {
			// Action music is registered only when both clips exist; the level clip plays either
			// way.
			if (actionMusic) {
				MusicPlayer.LoadMusic(levelMusic, actionMusic);
			}
			MusicPlayer.PlayMusic(levelMusic);
		}
	}
	
	public virtual void LoadArenaExp (){
		// The cache is cleared before LoadExpData, and the loaded caps replace the inspector
		// values.
		Exp.cache = 0;
		Exp.LoadExpData();
		maxMm42 = Exp.maxPR;
		maxShells = Exp.maxSS;
		maxBullets = Exp.maxBL;
		maxGrenades = Exp.maxGN;
	}

}
