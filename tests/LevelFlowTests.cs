using System.Linq;
using UnityEngine;
using Xunit;

// A story level as the example builds it (LevelScene with LevelStory): what the level's own steps
// reach through the player's input, the triggers and the real messages.
public abstract class LevelTest : EngineTest
{
	// sector 1 reached at its start (x = 0, z = 22) facing +z, with the USP
	protected const string SavedInSector1 = "0:0:22:0:0:0:1:1:1:0:2:0:0:36:0:100:0:0:0";

	protected static void Run(float seconds) { Host.Run(seconds, 0.02f); }

	protected static void StartLevel(LevelSpec spec = null, string save = null)
	{
		Scenes.Register();
		if (spec != null) Host.RegisterScene(1, "Level1", () => LevelScene.Build(spec));
		if (save != null) PlayerPrefs.SetString("Level1SavedData", save);
		Host.LoadScene(1);
		Run(0.1f);
	}

	protected static void Walk(string key, float seconds)
	{
		Input.HoldKey(key);
		Run(seconds);
		Input.ReleaseKey(key);
	}

	protected static void Press(string key, float seconds = 0.02f)
	{
		Input.PressKey(key);
		Run(seconds);
	}

	protected static Transform Player { get { return LevelControl.player.transform; } }
	protected static LevelControl Level { get { return LevelScene.levelControl; } }
	protected static InGameGUI Gui { get { return LevelScene.gameGui; } }
	protected static WeaponController Weapons { get { return LevelControl.playerWeapon; } }

	protected static string[] Inbox()
	{
		return Gui.messagesScroll.Cast<Transform>().Where(t => t.gameObject)
			.Select(t => t.GetComponentInChildren<UnityEngine.UI.Text>(true).text).ToArray();
	}

	protected static Transform Find(string path) { return GameObject.Find(path).transform; }

	protected static GameObject Enemy(string kind) { return Level.enemiesOnSector.First(e => e.name.StartsWith(kind)).gameObject; }

	protected static void Kill(GameObject enemy) { enemy.SendMessage("Hurt", 1000f); }

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", was " + actual);
	}
}

public class LevelFlowTests : LevelTest
{
	[Fact]
	public void ALevelStartRestoresTheSavedSessionShowsItsSectorAndMakesItsEnemies()
	{
		PlayerPrefs.SetFloat("GlobalVolume", 0.4f);
		PlayerPrefs.SetFloat("MusicVolume", 0.5f);
		// sector 1, facing -z, the Colt and the USP (the USP in hand), 1 grenade, 8/20/30 rounds,
		// 87.5 health, a health pack
		StartLevel(save: "2.5:0:30:0:1:0:0:1:2:1:3:1:8:20:30:87.5:1:0:0");

		Assert.Empty(Host.errors);
		Near(new Vector3(2.5f, 0, 30), Player.position);
		Assert.Equal(180, Player.eulerAngles.y, 1);
		Assert.False(LevelScene.sectors[0].activeSelf);
		Assert.True(LevelScene.sectors[1].activeSelf);
		Assert.Equal("1", LevelControl.currentPatrolPoints.name);
		Assert.Equal(new[] { "Colt MK5", "USP Tactical" }, new[] { Weapons.weapons[2].name, Weapons.weapons[3].name });
		Assert.Equal(3, Weapons.currentWeapon);
		Assert.Equal(new[] { 8, 20, 30, 1 }, new[] { Weapons.shells, Weapons.mm42, Weapons.bullets, Weapons.grenades });
		Assert.Equal("1", Gui.grenadeIconTextGui.text);
		Assert.True(Gui.grenadeIconTextGui.enabled);
		Assert.Equal("hp: 88", Gui.healthTextGui.text);
		Assert.Equal("HealthPack", Gui.healthBackGui.texture.name);
		Assert.Equal(new[] { "Spawner1", "Spawner4" }, Level.thugSpawners.Select(s => s.name));
		Assert.Equal(new[] { "Spawner2" }, Level.neutralSpawners.Select(s => s.name));
		Assert.Empty(Level.specSpawners);
		Assert.Equal(2, Level.enemiesOnSector.Length);
		Assert.EndsWith(" no 0", Enemy("Ubot").name);
		Assert.EndsWith(" no 1", Enemy("SquareHead").name);
		Near(LevelScene.sectors[1].transform.Find("Spawners/Spawner2").position, Enemy("SquareHead").transform.position);
		Assert.All(Level.enemiesOnSector, e => Assert.Same(Level, e.GetComponent<MainDamageReciever>().levelControl));
		Assert.Equal(1, PlayerPrefs.GetInt("Level1IsOpened"));
		Assert.Equal(1, PlayerPrefs.GetInt("LastPlayedLevel"));
		Assert.Equal(0.4f, AudioListener.volume);
		Assert.Equal("Level1Music", MusicPlayer.aud.clip.name);
		Assert.True(MusicPlayer.aud.isPlaying);
		Assert.Equal(0.5f, MusicPlayer.aud.volume);
	}

	[Fact]
	public void ADryStartWipesTheLevelsSaveOnceAndTheLevelStartsFromItsLoadout()
	{
		PlayerPrefs.SetInt("DryStart", 1);
		StartLevel(save: SavedInSector1);

		Assert.False(PlayerPrefs.HasKey("Level1SavedData"));
		Assert.False(PlayerPrefs.HasKey("DryStart"));
		Assert.Equal(0, Level.currentSector);
		Assert.True(LevelScene.sectors[0].activeSelf);
		Assert.Empty(Level.enemiesOnSector);
		PlayerPrefs.SetString("Level1SavedData", SavedInSector1);
		Host.LoadScene(1);
		Run(0.1f);
		Assert.Equal(1, Level.currentSector);
	}

	[Fact]
	public void ThePortalSwitchesTheDoorsReplacesTheEnemiesClearsTheNotesAndSavesForTheNextStart()
	{
		var spec = LevelSpec.Story(1);
		spec.sectorEnemies = new[] { new[] { firstGen.Ubot }, spec.sectorEnemies[1] };
		StartLevel(spec);
		LevelControl.playerDamage.InvSet(true);
		GameObject first = Enemy("Ubot");
		NoteHelper.AddSMS("SMSHELLO");

		Walk("w", 4.6f);

		Assert.Empty(Host.errors);
		Assert.Equal(1, Level.currentSector);
		Assert.True(LevelScene.sectors[1].activeSelf);
		Assert.False(LevelScene.sectors[0].activeSelf);
		Assert.True(LevelScene.doors[0].thisAnimation.IsPlaying("BigDoorClose"));
		Assert.True(LevelScene.doors[1].thisAnimation.IsPlaying("BigDoorOpen"));
		Assert.True(first == null);
		Assert.Equal(new[] { "Ubot", "SquareHead" }, Level.enemiesOnSector.Select(e => e.name.Substring(0, e.name.IndexOf('('))));
		// the notes (the objective, the passage note) are gone; the message stays
		Assert.Equal(new[] { "Hi, it's me. Call me when you get out of there." }, Inbox());
		string[] save = PlayerPrefs.GetString("Level1SavedData").Split(':');
		Assert.Equal(new[] { "1", "1", "0", "2" }, save.Skip(7).Take(4));

		Vector3 saved = new Vector3(float.Parse(save[0]), float.Parse(save[1]), float.Parse(save[2]));
		Host.LoadScene(1);
		Run(0.1f);
		Assert.Equal(1, Level.currentSector);
		Near(saved, Player.position);
		Assert.Equal("USP Tactical", Weapons.weapons[2].name);
	}

	[Fact]
	public void TheSaveKeysWriteEveryFieldAndReadItBackAndSector0KeepsTheAmmunition()
	{
		var spec = LevelSpec.Story(1);
		spec.givePrimaryWeapon = 0;
		StartLevel(spec);
		Run(7);
		Player.position = new Vector3(2, 0, 3);
		Press("n");
		string[] save = PlayerPrefs.GetString("Level1SavedData").Split(':');
		Near(new Vector3(2, 0, 3), new Vector3(float.Parse(save[0]), float.Parse(save[1]), float.Parse(save[2])));
		// rotation, sector 0, no weapons beyond the default ones, slot 1 in hand, no grenades, 0/36/0
		// rounds, full health, no health pack, no arrows or launcher grenades
		Assert.Equal("0:0:0:1:0:0:0:1:0:0:36:0:100:0:0:0", string.Join(":", save.Skip(3)));
		Weapons.mm42 = 10;
		Player.position = new Vector3(-2, 0, 5);
		Press("m");
		Near(new Vector3(2, 0, 3), Player.position);
		Assert.Equal(10, Weapons.mm42);

		// through the portal: sector 1 saved with the default weapons only, and "Game saved"
		Player.position = new Vector3(0, 0, 21);
		Run(0.1f);
		Assert.Equal("Game saved", Gui.logMessageGui.text);
		Assert.Equal("0:0:0:1:1:0:0:1:0:0:10:0:100:0:0:0", string.Join(":", PlayerPrefs.GetString("Level1SavedData").Split(':').Skip(3)));
		Weapons.mm42 = 3;
		Weapons.shells = 4;
		LevelControl.playerDamage.health = 40;
		Press("m");
		Assert.Equal(10, Weapons.mm42);
		Assert.Equal(0, Weapons.shells);
		Assert.Equal("hp: 100", Gui.healthTextGui.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void APortalPassedWithHealthAboveTheNormalMaximumSwitchesTheDoorsButNeitherAdvancesNorSaves()
	{
		StartLevel();
		LevelControl.playerDamage.health = 150;
		Player.position = new Vector3(0, 0, 21);
		Run(0.1f);

		Assert.Equal(0, Level.currentSector);
		Assert.True(LevelScene.doors[0].thisAnimation.IsPlaying("BigDoorClose"));
		Assert.False(PlayerPrefs.HasKey("Level1SavedData"));
	}

	// sector 1 with its gangster soldier (Spawner1) and square-head (Spawner2), the player immortal
	static void StartInSector1(spawnTypes mode, float period)
	{
		var spec = LevelSpec.Story(1);
		spec.respawnType = mode;
		spec.respawnTime = period;
		StartLevel(spec, SavedInSector1);
		LevelControl.playerDamage.InvSet(true);
	}

	static Vector3 SpawnerAt(string name) { return LevelScene.sectors[1].transform.Find("Spawners/" + name).position; }

	[Fact]
	public void RandomRespawnRevivesOneDeadEnemyAPeriodOutOfSightAtTheFurthestSpawnerButTheLastUsed()
	{
		StartInSector1(spawnTypes.random, 10);
		GameObject bot = Enemy("Ubot");
		Kill(bot);
		Run(2.1f);
		Assert.True(bot.GetComponent<MainDamageReciever>().readyToRespawn);
		Assert.Equal(1, LevelControl.enemiesWaitingForRespawn);
		Run(10);
		// it lies in the camera's view: still dead
		Assert.True(bot.GetComponent<MainDamageReciever>().dead);

		Level.motionInput.SetCameraRotation(Quaternion.Euler(0, 180, 0));
		Run(10);
		MainDamageReciever damage = bot.GetComponent<MainDamageReciever>();
		Assert.False(damage.dead);
		Assert.Equal(0, LevelControl.enemiesWaitingForRespawn);
		// Spawner4 (16 units from the player) before Spawner1 (10 units)
		Near(SpawnerAt("Spawner4"), bot.transform.position, 0.5f);

		Kill(bot);
		Run(12.1f);
		Assert.False(damage.dead);
		Near(SpawnerAt("Spawner1"), bot.transform.position, 0.5f);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(spawnTypes.burst, true)]
	[InlineData(spawnTypes.manual, false)]
	public void BurstRespawnRevivesEveryDeadEnemyAtOnceInSightOrNotAndManualNone(spawnTypes mode, bool revived)
	{
		StartInSector1(mode, 30);
		foreach (Transform enemy in Level.enemiesOnSector) Kill(enemy.gameObject);
		Run(32.1f);

		Assert.All(Level.enemiesOnSector, e => Assert.Equal(!revived, e.GetComponent<MainDamageReciever>().dead));
		Assert.Equal(revived ? 0 : 2, LevelControl.enemiesWaitingForRespawn);
		if (revived) Near(SpawnerAt("Spawner2"), Enemy("SquareHead").transform.position, 0.5f);
	}

	[Fact]
	public void WithoutTheFurthestChoiceRespawnsGoRoundTheSpawnersOfTheType()
	{
		var spec = LevelSpec.Story(1);
		spec.respawnType = spawnTypes.burst;
		spec.respawnTime = 30;
		spec.spawnByFurtherSpawner = false;
		StartLevel(spec, SavedInSector1);
		LevelControl.playerDamage.InvSet(true);
		GameObject bot = Enemy("Ubot");
		Kill(bot);
		Run(32.1f);
		Near(SpawnerAt("Spawner1"), bot.transform.position, 0.5f);
		Kill(bot);
		Run(32.1f);
		Near(SpawnerAt("Spawner4"), bot.transform.position, 0.5f);
	}

	[Fact]
	public void Level5sPortalPassesOnItsBurstRespawnWhichBringsItsDeadBackAllAtOnceAfterItsTime()
	{
		Scenes.Register();
		Host.LoadScene(5);
		Run(0.1f);
		LevelControl.playerDamage.InvSet(true);
		Player.position = new Vector3(0, 0, 21);
		Run(0.1f);
		foreach (Transform enemy in Level.enemiesOnSector) Kill(enemy.gameObject);
		Run(29.5f);
		Assert.All(Level.enemiesOnSector, e => Assert.True(e.GetComponent<MainDamageReciever>().dead));
		Run(0.5f);
		Assert.All(Level.enemiesOnSector, e => Assert.False(e.GetComponent<MainDamageReciever>().dead));
	}

	[Fact]
	public void TheExitsPitsHurtAndKillAndTheFloorsEdgesHoldThePlayer()
	{
		StartLevel(save: SavedInSector1);
		Level.DestroyAllEnemies();
		Player.position = new Vector3(0, 0, 43);
		Walk("d", 4);
		Assert.Equal(14.65f, Player.position.x, 2);

		Player.position = new Vector3(-4.5f, 0, 50);
		Walk("a", 1);
		Run(2);
		Assert.Equal(-8, Player.position.y, 1);
		Assert.InRange(LevelControl.playerDamage.health, 60, 90);
		Assert.False(LevelControl.playerDamage.dead);

		Player.position = new Vector3(4.5f, 0, 50);
		Walk("d", 1);
		Run(3);
		Assert.Equal(-30, Player.position.y, 1);
		Assert.True(LevelControl.playerDamage.dead);
	}

	[Fact]
	public void TheAmbushTriggerRevivesTheDeadGangsterAtItsFirstSpotAndMakesANewOneForTheSecond()
	{
		StartInSector1(spawnTypes.manual, 10);
		GameObject bot = Enemy("Ubot");
		Kill(bot);
		Run(2.1f);

		Player.position = new Vector3(10, 0, 28);
		Run(0.1f);

		Assert.Empty(Host.errors);
		Assert.False(LevelStory.ambush.gameObject.activeSelf);
		Assert.False(bot.GetComponent<MainDamageReciever>().dead);
		Assert.Equal(0, LevelControl.enemiesWaitingForRespawn);
		Transform spots = LevelScene.sectors[1].transform.Find("Ambush");
		Near(spots.Find("Spot1").position, bot.transform.position, 0.5f);
		Assert.Equal(3, Level.enemiesOnSector.Length);
		Transform made = Level.enemiesOnSector[2];
		Assert.StartsWith("Ubot", made.name);
		Near(spots.Find("Spot2").position, made.position, 0.5f);
	}

	[Fact]
	public void ThePoolsPreloadTheLevelsEnemyListAndAnEnemyOffTheListComesFromResources()
	{
		StartLevel();
		Assert.Equal(new[] { "Thug/Ubot", "Neutral/SquareHead", "Thug/MeleeGuy" }, ObjectPools.enemyPathList);
		Assert.Same(Resources.Load("Prefabs/Enemies/Thug/Ubot", typeof(GameObject)), ObjectPools.GetEnemyByType("Thug/Ubot"));
		Assert.Null(ObjectPools.GetEnemyByType("Spec/Ubot"));

		EnemySpawner spawner = LevelScene.sectors[0].transform.Find("Spawners/Spawner2").GetComponent<EnemySpawner>();
		spawner.firstGeneration = firstGen.Ubot;
		spawner.enemyStartsFrom = startAction.Run;
		Transform spec = spawner.GenerateNewEnemy();
		Assert.Equal("Swat", spec.tag);
		Near(spawner.transform.position, spec.position);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AGangsterSoldierDroppingDeadLeavesAPooledColtWhereItFell()
	{
		StartInSector1(spawnTypes.manual, 10);
		GameObject bot = Enemy("Ubot");
		ObjectPools pools = LevelScene.global.GetComponent<ObjectPools>();
		Kill(bot);
		Run(0.1f);

		Assert.Equal("Colt MK5", pools.colts[0].name);
		Near(bot.transform.position + new Vector3(0, 0.1f, 0), pools.colts[0].transform.position, 0.3f);
		Assert.Equal(1, pools.weaponIds[1]);
		Assert.True(pools.colts[1].transform.position.y < -50);
	}

	[Fact]
	public void TheSplashFadesOutAtTheStartAndToBlackBeforeARestartOrTheNextLevel()
	{
		StartLevel();
		var splash = LevelScene.loadScreen.GetComponent<SplashScreen>();
		Assert.True(splash.black.gameObject.activeSelf);
		Assert.Equal("Loading...", splash.text.text);
		Press("escape");
		Assert.False(Gui.pauseStatus);
		Run(1);
		Assert.Equal(0.5f, splash.blackImg.color.a, 1);
		Run(1);
		Assert.False(splash.black.gameObject.activeSelf);
		Assert.True(LevelControl.allowPause);

		Press("escape");
		Commands.Click("_global/Menu Canvas/MainPanel/Buttons/Restart");
		Assert.False(Gui.pauseStatus);
		Assert.True(splash.black.gameObject.activeSelf);
		GameObject player = LevelScene.player;
		Run(0.96f);
		Assert.True(splash.picture.color.a > 0.9f);
		Run(0.06f);
		Assert.True(player == null);
		Assert.Equal(1, Application.loadedLevel);

		Run(2.1f);
		Press("escape");
		Commands.Click("_global/Menu Canvas/MainPanel/Buttons/Debug");
		Commands.Click("_global/Menu Canvas/MainPanel/MenuDescription/Debug/ScrollContent/NextLevel");
		splash = LevelScene.loadScreen.GetComponent<SplashScreen>();
		Assert.Equal("Splash2", splash.picture.sprite.name);
		Run(1.02f);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal("Level2", LevelScene.sceneParams.sceneName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheConveyorCarriesThePlayerIntoTheRestartZoneWhichFadesOutAndRestartsTheLevel()
	{
		StartLevel();
		Run(2);
		Player.position = new Vector3(-9, 0, 9.5f);
		Run(1);
		Near(new Vector3(-10.5f, 0, 9.5f), Player.position, 0.1f);

		// in the zone 2.9 s after the start; the restart is asked for 5 s later, the splash takes 1 s
		Run(2.5f);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.False(Level.motionInput.enabled);
		Run(4.3f);
		Assert.True(Gui.blackScreenGui.color.a > 0.95f);
		GameObject player = LevelScene.player;
		Run(1.4f);
		Assert.True(player == null);
		Near(Vector3.zero, Player.position);
		Assert.Empty(Host.errors);
	}
}
