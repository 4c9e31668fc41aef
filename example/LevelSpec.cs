using UnityEngine;

// What a level scene sets in its _SceneParameters (SceneParams) and in its player: the scene name that
// names its save, its enemy list and its text table, the loadout and ammunition caps, the respawn mode,
// the music, and where the player starts. LevelScene builds the scene from one of these; the arena
// builder makes its own (levelIsArena = true).
public class LevelSpec
{
	public int buildIndex;
	public string sceneName;
	public bool levelIsArena;

	// loadout: ids are lines of Settings/WeaponLoadInfo (0 = none), ammunition counts and caps
	public int givePrimaryWeapon;
	public int giveSecondaryWeapon;
	public int startshells;
	public int startmm42;
	public int startbullets;
	public int startArrows;
	public int startSubGrenades;
	public int maxMm42 = 40;
	public int maxShells = 20;
	public int maxBullets = 50;
	public int maxGrenades = 2;

	// how LevelControl brings dead enemies back, from the start and past the portal (MidSectorPortal)
	public spawnTypes respawnType = spawnTypes.random;
	public float respawnTime = 10;
	public bool spawnByFurtherSpawner = true;

	// the level's end past the exit (LevelScene.BuildLevelEnd): the scene it loads next, by a movie
	// (VideoCutscene) or by a cutscene (CutsceneStartTrigger)
	public int nextLevel;
	public bool endsWithMovie;

	// the player's pose at the start of sector 1 (the scene's own placement of "Player")
	public Vector3 playerPosition = Vector3.zero;
	public float playerYaw;

	// blank placeholder clips: the music is art
	public string levelMusic;
	public string actionMusic;

	// the enemies each sector's spawners make first (LevelStory): per sector module, the kind of
	// Spawner1, Spawner2, ... (firstGen.None or a missing entry: that spawner makes none)
	public firstGen[][] sectorEnemies = new firstGen[0][];

	/// <summary>The settings of story level 1..6, as the scene files hold them.</summary>
	public static LevelSpec Story(int index)
	{
		var spec = new LevelSpec
		{
			buildIndex = index,
			sceneName = "Level" + index,
			givePrimaryWeapon = 1,
			startmm42 = 36,
			levelMusic = "Level" + index + "Music",
			actionMusic = "Level" + index + "Action",
			// the second sector holds a gangster soldier and a square-head
			sectorEnemies = new[] { new firstGen[0], new[] { firstGen.Ubot, firstGen.SquareHead } },
			// the chapters follow each other; the last one ends in the final movie
			nextLevel = index < 6 ? index + 1 : Scenes.FinalMovie,
			endsWithMovie = index % 2 == 0,
		};
		// level 5 brings all its dead back at once, every 30 seconds
		if (index == 5)
		{
			spec.respawnType = spawnTypes.burst;
			spec.respawnTime = 30;
		}
		// later chapters hand out the second pistol and more ammunition
		if (index >= 3)
		{
			spec.giveSecondaryWeapon = 2;
			spec.startmm42 = 40;
			spec.startbullets = 30;
			spec.startshells = 8;
		}
		return spec;
	}
}
