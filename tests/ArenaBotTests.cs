/*
 * Plays arena bots, ambush parts and bosses through the running engine. Each test loads a scene,
 * moves bots or the player into place and sends real damage messages or key presses. It then
 * advances simulated time with Run or Host.Frame and asserts on the bot's current action name, its
 * animations, its health and the level's state. The helpers read the static LevelControl and
 * LevelScene state, so a test must load its scene through StartWave, WaveBot or Enter before
 * touching the player or enemies. Every test ends by checking that Host.errors is empty, so any
 * error logged during play fails it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The arena bots as the arena's waves bring them in, the ambushes and the bosses in a story level
// scene with the example's builders (AmbushParts), each bot made from its prefab under
// Resources/Prefabs/Enemies; hits, stabs and the player's keys reach them as in play.
public class ArenaBotTests : EngineTest
{
	static Transform Player { get { return LevelControl.player.transform; } }

	static float PlayerHealth { get { return LevelControl.playerDamage.health; } }

	/// <summary>
	/// Sends GetDamage to a child bone found by path rather than to the root, so the hit goes
	/// through that body part's receiver as a bullet would. The default path fits the arena rigs;
	/// the gangster boss needs "metarig/hips/spine/chest". If the path is missing, Transform.Find
	/// returns null and the call throws.
	/// </summary>
	static void Shoot(Component target, float damage, string part = "metarig/Hips/Chest")
	{
		target.transform.Find(part).SendMessage("GetDamage", new DamageParams(Player, target.transform.position, 10, damage));
	}

	/// <summary>
	/// Names the method the bot's currentAction delegate points at, so tests compare states by
	/// names such as "Following" or "GettingHit". Renaming such a method breaks these assertions.
	/// </summary>
	static string Action(ArenaBot bot) { return bot.currentAction.Method.Name; }

	static bool Playing(Component c, string clip) { return c.GetComponent<Animation>().IsPlaying(clip); }

	/// <summary>
	/// Presses the right mouse button and advances a single 0.02 s frame, so the stab has started
	/// before the next assertion. Callers first place the bot 1.2 units ahead of the player.
	/// </summary>
	static void Stab()
	{
		Input.PressKey("mouse 1");
		Host.Frame(0.02f);
	}

	/// <summary>
	/// Resets the player to 100 so that a later "PlayerHealth &lt; 100" check sees only new damage.
	/// </summary>
	static void Heal() { LevelControl.playerDamage.health = 100; }

	static Transform[] OnSector { get { return LevelScene.levelControl.enemiesOnSector; } }

	/// <summary>The arena as the program loads it, from the wave given (its wave generator's
	/// startFromWave): after the countdown the wave places a knifeman at each spawner; each one that
	/// dies brings in the next bot of the wave's list (Settings/ArenaWaves) at a spawner.</summary>
	static ArenaMelee[] StartWave(int wave)
	{
		// Registration comes before LoadScene so that Scenes.Arena resolves.
		Scenes.Register();
		Host.LoadScene(Scenes.Arena);
		// Set after the load but before any frame runs, so the wave generator starts from this
		// wave.
		ArenaScene.waves.startFromWave = wave;
		// 20.2 s runs just past the 20 s countdown that the arena HUD shows, so the wave's first
		// knifemen are already on the sector.
		Run(20.2f);
		return OnSector.Select(e => e.GetComponent<ArenaMelee>()).ToArray();
	}

	/// <summary>The first living bot of that kind the wave has brought in, stood z ahead of the player,
	/// facing him.</summary>
	static T Next<T>(float z) where T : ArenaBot
	{
		T bot = null;
		// Polls for at most 400 frames of 0.02 s, which is 8 s of play. The exact GetType check
		// skips subclasses of T, and dead bots are ignored. If none appears, bot stays null and
		// the next line throws.
		for (int i = 0; i < 400 && bot == null; i++)
		{
			Host.Frame(0.02f);
			bot = OnSector.Select(e => e.GetComponent<T>()).FirstOrDefault(b => b != null && b.GetType() == typeof(T) && !b.mainDamageRec.dead);
		}
		bot.transform.position = new Vector3(0, 0, z);
		// Euler(0, 180, 0) turns the bot's forward to -z, back toward the origin side.
		bot.transform.rotation = Quaternion.Euler(0, 180, 0);
		return bot;
	}

	/// <summary>Wave n's first bot from its list, the two knifemen killed.</summary>
	static T WaveBot<T>(int wave, float z) where T : ArenaBot
	{
		// Killing both knifemen makes the wave bring in the next entries of its list, and Next
		// then waits for the first of type T.
		foreach (ArenaMelee knifeman in StartWave(wave)) knifeman.mainDamageRec.Kill();
		return Next<T>(z);
	}

	[Fact]
	public void MeleeBotsChaseAndStrikeReactToHitsAndStabsAndPayWhenKilled()
	{
		ArenaMelee[] knifemen = StartWave(0);
		// Only one knifeman is left, so the chase and strike checks follow a single bot.
		knifemen[0].mainDamageRec.Kill();
		ArenaMelee knifeman = knifemen[1];
		knifeman.transform.position = new Vector3(0, 0, 8);
		// From 8 units away, the knifeman is expected to be leaping after 1.5 s.
		Run(1.5f);
		Assert.Equal("AttackingInAir", Action(knifeman));
		Run(1.2f);
		Assert.True(PlayerHealth < 100);
		// Giving the knifeman the player's rotation while it stands in front turns its back to
		// him, so the stab plays BackStab; the test expects it to survive.
		knifeman.transform.position = Player.position + Player.forward * 1.2f;
		knifeman.transform.rotation = Player.rotation;
		Run(0.1f);
		Stab();
		Assert.True(Playing(knifeman, "BackStab"));
		Run(1.5f);
		Assert.False(knifeman.mainDamageRec.dead);
		Assert.Equal("Following", Action(knifeman));

		Heal();
		knifeman.mainDamageRec.Kill();
		// Killing the last knifeman makes the wave send its next entry, a Slave.
		var slave = Next<Slave>(8);
		Run(2.5f);
		Assert.True(slave.transform.position.z < 2);
		Run(1);
		Assert.Equal("MakingSimpleAttack", Action(slave));
		Assert.True(PlayerHealth < 100);
		// The slave answers the hit at once with GettingHit and leaves that state within 0.6 s.
		Shoot(slave, 10);
		Assert.Equal("GettingHit", Action(slave));
		Assert.Equal(50, slave.mainDamageRec.health);
		Run(0.6f);
		Assert.NotEqual("GettingHit", Action(slave));
		// Cash is read just before the kill so the slave's payment is measured on its own.
		float cash = Exp.cache;
		// The player is turned toward the slave so the stab connects.
		Player.rotation = Quaternion.LookRotation(slave.transform.position - Player.position);
		Stab();
		Run(1.5f);
		Assert.True(slave.mainDamageRec.dead);
		// 15 for each knifeman and 10 for the slave: past the 35 of the first level
		Assert.Equal(cash + 10, Exp.cache);
		Assert.Equal(1, Exp.currentLvl);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheLumberjackRagesAfterLosingAQuarterOfItsHealthAndCalmsDownAfterTwentySeconds()
	{
		var lumberjack = WaveBot<ArenaLumberjack>(3, 7);
		// Immortality keeps the player alive through the raging lumberjack's attacks.
		LevelControl.playerDamage.debugImmortal = true;
		Run(0.5f);
		Assert.Equal(1.5f, lumberjack.navAgent.speed);
		// 45 damage leaves rageMode off and the next 10 turns it on, so the threshold lies between
		// 45 and 55 damage taken.
		Shoot(lumberjack, 45);
		Run(0.1f);
		Assert.False(lumberjack.rageMode);
		Shoot(lumberjack, 10);
		Run(0.1f);
		Assert.True(lumberjack.rageMode);
		// In rage, speed rises from 1.5 to 4 and damage is 45; after the 20 s below, damage is
		// back to 20.
		Assert.Equal(4, lumberjack.navAgent.speed);
		Assert.Equal(45, lumberjack.damage);
		Run(0.6f);
		Assert.Equal("AttackingInAir", Action(lumberjack));
		Run(20);
		Assert.False(lumberjack.rageMode);
		Assert.Equal(20, lumberjack.damage);
		// The lumberjack keeps its own rotation here, not the player's, so the stab is not a back
		// stab; it puts the bot into Wait and it survives.
		lumberjack.transform.position = Player.position + Player.forward * 1.2f;
		Run(0.1f);
		Stab();
		Assert.Equal("Wait", Action(lumberjack));
		Run(1.5f);
		Assert.False(lumberjack.mainDamageRec.dead);
		Assert.NotEqual("Wait", Action(lumberjack));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GunmenAimAndShootTheShotgunnerReloadsAndTheGrenadiersThrow()
	{
		// Each WaveBot call reloads the arena, so the pistol, shotgun, Tommy and Zil sections each
		// begin with a new scene.
		var pistol = WaveBot<ArenaPistolGuy>(2, 8);
		Run(1.7f);
		Assert.True(Playing(pistol, "Aim"));
		Assert.True(PlayerHealth < 100);

		var shotgun = WaveBot<ArenaShotgunGuy>(4, 7);
		Run(1.2f);
		Assert.True(PlayerHealth < 90);
		// One shot in 1.2 s leaves 1 shell, and by 4.4 s the shotgunner is reloading back to 2.
		Assert.Equal(1, shotgun.bulletsLeft);
		Run(3.2f);
		Assert.Equal("Reloading", Action(shotgun));
		Assert.Equal(2, shotgun.bulletsLeft);

		WaveBot<ArenaTommy>(5, 8);
		Run(1.2f);
		Assert.NotNull(GameObject.Find("ZilGrenade(Clone)"));
		Run(1.2f);
		Assert.True(PlayerHealth < 100);

		var zil = WaveBot<ArenaZil>(6, 8);
		Run(1.2f);
		Assert.True(Playing(zil, "ZilThrow"));
		Assert.Equal(140, zil.mainDamageRec.health);
		Assert.NotNull(GameObject.Find("ArenaZilGrenade(Clone)"));
		Run(1.2f);
		Assert.True(PlayerHealth < 100);
		zil.transform.position = Player.position + Player.forward * 1.2f;
		Run(0.1f);
		float health = zil.mainDamageRec.health;
		Stab();
		// A stab costs the Zil exactly 30 health, and it answers with ZilPunch.
		Assert.Equal(health - 30, zil.mainDamageRec.health);
		Assert.True(Playing(zil, "ZilPunch"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABoughtSwatAllyHoldsItsGroundAtTheTurretPostAndABotChasesItInsteadOfThePlayer()
	{
		// A saved level of 2 is needed for the Storm ally, which the terminal refuses at level 0
		// even after holding m.
		PlayerPrefs.SetInt("ExpLvlW4", 2);
		StartLevel(scene: Scenes.Arena);
		// Holding m, as in the terminal test, is what makes the support items clickable.
		Input.HoldKey("m");
		Run(0.2f);
		Input.ReleaseKey("m");
		Input.PressKey("f");
		Host.Frame(0.02f);
		Commands.Click("_global/Menu Canvas/ArenaTerminal(Clone)/SupportTab");
		Commands.Click("_global/Menu Canvas/ArenaTerminal(Clone)/SupportStore/Storm");
		Commands.Click("_global/Menu Canvas/ArenaTerminal(Clone)/Close");
		var ally = GameObject.Find("SupportStorm(Clone)").GetComponent<SupportBot>();
		// The bought ally appears at the support spawn.
		Assert.Equal(ArenaScene.supportSpawn.position, ally.transform.position);
		// With the player far off, the ally walks to the turret post and takes turretMode within 4
		// s.
		Player.position = new Vector3(-14, 0, 4);
		Run(4);
		Assert.True(ally.turretMode);
		Vector3 post = ally.transform.position;
		Player.position = new Vector3(6, 0, 0);
		Run(2);
		// Once in turretMode, the ally keeps its post even though the player moves again.
		Assert.Equal(post, ally.transform.position);

		// 0.2 + 4 + 2 + 15 s is about 21 s, which is past the 20 s countdown, so the wave's
		// knifemen are on the sector.
		Run(15);
		foreach (Transform knifeman in OnSector) knifeman.GetComponent<MainDamageReciever>().Kill();
		var slave = Next<Slave>(14);
		// Placed 6 units from the post, the slave picks the ally as its target rather than the
		// player.
		slave.transform.position = post + new Vector3(0, 0, 6);
		Run(1);
		Assert.Same(ally.transform, slave.targetObject);
		Assert.Empty(Host.errors);
	}

	// ---- the ambushes and the bosses, in the west wing of sector 2 of levels 2..6 (AmbushParts) ----

	/// <summary>The level loaded, the player through the portal into sector 2, then on the wing's
	/// trigger line (z = 24) at x: a part's trigger, or the wake-up of the boss on that x.</summary>
	static void Enter(int level, float x, float z = 24, System.Action settings = null)
	{
		// settings runs after the load but before the first frame, so fields such as chaseTime or
		// spawnListName are set before any trigger fires.
		StartLevel(scene: level);
		settings?.Invoke();
		// Two separate moves with a frame run after each, so the portal trigger fires before the
		// wing trigger.
		Player.position = new Vector3(0, 0, 21);
		Run(0.1f);
		Player.position = new Vector3(x, 0, z);
		Run(0.1f);
	}

	static void KillAll()
	{
		// Hits each root receiver for 1000. The truthiness check skips entries already destroyed.
		foreach (Transform enemy in LevelScene.levelControl.enemiesOnSector)
			if (enemy) enemy.GetComponent<MainDamageReciever>().GetDamage(new DamageParams(Player, enemy.position, 1, 1000));
	}

	static string[] Enemies() { return LevelScene.levelControl.enemiesOnSector.Select(e => e.name).ToArray(); }

	static AudioSource Music { get { return LevelControl.musicPlayer.GetComponent<AudioSource>(); } }

	[Fact]
	public void AnAmbushClosesTheDoorsRunsItsListAndOpensThemWhenAllAreDead()
	{
		Enter(2, -24);
		LevelControl.playerDamage.debugImmortal = true;
		var ambush = AmbushParts.ambush;
		// Once triggered, the ambush turns off its collider so it fires only once, and the GUI is
		// hidden while the doors close.
		Assert.False(ambush.GetComponent<Collider>().enabled);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Run(1);
		Assert.True(Playing(AmbushParts.cellDoors[1], "CellDoorClose"));
		Run(1.1f);
		// After the doors close, the music switches to the action clip and the first two list
		// entries are on the sector.
		Assert.Equal("Level2Action", Music.clip.name);
		Assert.Equal(new[] { "HitGuy(Clone)", "MeleeGuy(Clone)" }, Enemies());
		// Each round kills everything and waits 2.5 s for the next spawns, for at most 15 rounds
		// while the ambush is still running.
		for (int i = 0; i < 15 && ambush.ambushStarted; i++)
		{
			KillAll();
			Run(2.5f);
		}
		// After the list is spent, nextSpawnId is 6 and the lumberjack was the last to come.
		Assert.Equal(6, ambush.nextSpawnId);
		Assert.Equal("Lumberjack(Clone)", Enemies().Last());
		Run(1.5f);
		// Opening the doors again also brings back the level's normal music.
		Assert.True(Playing(AmbushParts.cellDoors[0], "CellDoorOpen"));
		Assert.Equal("Level2Music", Music.clip.name);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheAmbushsLumberjackInRageLeapsAtThePlayerFromAfar()
	{
		Enter(2, -24);
		LevelControl.playerDamage.debugImmortal = true;
		// 2.1 s lets the doors close and the first spawns arrive.
		Run(2.1f);
		for (int i = 0; i < 15 && !Enemies().Contains("Lumberjack(Clone)"); i++)
		{
			KillAll();
			Run(2.5f);
		}
		var lumberjack = OnSector.First(e => e.name == "Lumberjack(Clone)").GetComponent<AmbushLumberjack>();
		// Seven units ahead puts the lumberjack far enough away that, in rage, it leaps rather
		// than strikes.
		lumberjack.transform.position = Player.position + Player.forward * 7;
		Shoot(lumberjack, 60);
		Run(0.1f);
		Assert.True(lumberjack.rageMode);
		Run(0.6f);
		Assert.Equal("AttackingInAir", Action(lumberjack));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheAmbushBrawlerDiesOnlyFromABackStabTheShieldBearerDropsItsShield()
	{
		Enter(2, -24);
		LevelControl.playerDamage.debugImmortal = true;
		Run(3.2f);
		// Index 0 is HitGuy, the first entry of the ambush list.
		var brawler = LevelScene.levelControl.enemiesOnSector[0].GetComponent<AmbushHitGuy>();
		brawler.transform.position = Player.position + Player.forward * 1.2f;
		Run(0.1f);
		Stab();
		// A front stab plays FrontStab on both sides and does not kill; only the back stab that
		// follows does, and it also turns off the NavMeshAgent.
		Assert.True(Playing(brawler, "FrontStab"));
		Assert.Equal("PlayerFrontStab", LevelControl.player.GetComponent<Animation>()["FrontStab"].clip.name);
		Run(1.5f);
		Assert.False(brawler.mainDamageRec.dead);
		Assert.NotEqual("Wait", Action(brawler));
		brawler.transform.position = Player.position + Player.forward * 1.2f;
		brawler.transform.rotation = Player.rotation;
		Run(0.1f);
		Stab();
		Run(1.5f);
		Assert.True(brawler.mainDamageRec.dead);
		Assert.False(brawler.navAgent.enabled);

		// Rounds of 5.5 s, at most six of them, until the ShieldGuy spawns.
		for (int i = 0; i < 6 && !Enemies().Contains("ShieldGuy(Clone)"); i++)
		{
			KillAll();
			Run(5.5f);
		}
		var shield = LevelScene.levelControl.enemiesOnSector.First(e => e.name == "ShieldGuy(Clone)").GetComponent<AmbushShieldGuy>();
		// A killing hit hides the held shield and drops a loose Shield clone; MainRevive shows the
		// held shield again.
		Shoot(shield, 200);
		Assert.False(shield.shieldRef.activeSelf);
		Assert.NotNull(GameObject.Find("Shield(Clone)"));
		shield.SendMessage("MainRevive");
		Assert.True(shield.shieldRef.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheGasStationShowsTheTimeLeftOnTheBossBarAndLoadsTheNextLevel()
	{
		// ambushTime is shortened to 10 s before the trigger so that the bar and the level change
		// can be checked quickly.
		Enter(4, -52, 24, () => AmbushParts.gasStation.ambushTime = 10);
		Assert.Equal("Hold out", LevelControl.gameGui.bossPanel.Find("BossName").GetComponent<UnityEngine.UI.Text>().text);
		// Only the first 11 characters are compared, so suffixes after "Ubot(Clone)" are ignored.
		Assert.Equal(new[] { "Ubot(Clone)", "Ubot(Clone)" }, Enemies().Select(n => n.Substring(0, 11)));
		Run(5);
		// After 5 of the 10 s, the bar reads 0.5, checked to one decimal.
		Assert.Equal(0.5f, LevelControl.gameGui.bossHealth.fillAmount, 1);
		Run(5.1f);
		// Holding out to the end loads level 5.
		Assert.Equal(5, Application.loadedLevel);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheSawmillSealsItsDoorsAndOpensThemWhenAllItsThugsAreDead()
	{
		Enter(3, -24);
		LevelControl.playerDamage.debugImmortal = true;
		var sawmill = AmbushParts.sawmill;
		// Triggering the sawmill closes its big door and the cell doors and shows the boss panel.
		Assert.True(Playing(sawmill.sectorDoor, "BigDoorClose"));
		Assert.True(Playing(AmbushParts.cellDoors[0], "CellDoorClose"));
		Assert.True(LevelControl.gameGui.bossPanel.gameObject.activeInHierarchy);
		// Four rounds of killing and 5.5 s waits are expected to exhaust the sawmill's list.
		for (int i = 0; i < 4; i++)
		{
			KillAll();
			Run(5.5f);
		}
		Assert.True(Playing(sawmill.sectorDoor, "BigDoorOpen"));
		Assert.True(Playing(AmbushParts.cellDoors[0], "CellDoorOpen"));
		Assert.False(LevelControl.gameGui.bossPanel.gameObject.activeInHierarchy);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheAmbushSawmillAndGasStationRunAListWithWindowsLineEndsAndAFinalNewlineToItsEnd()
	{
		// Kills in rounds of 5.5 s, at most eight, while running reports true, and then requires
		// that the part has ended.
		void Clear(System.Func<bool> running)
		{
			LevelControl.playerDamage.debugImmortal = true;
			Run(2.1f);
			for (int i = 0; i < 8 && running(); i++)
			{
				KillAll();
				Run(5.5f);
			}
			Assert.False(running());
		}
		// The list has CRLF line ends and a final newline, and all three parts must still count
		// exactly two entries and finish.
		WithResourceFile("Settings/CrlfList.txt", "Thug/HitGuy\r\nThug/Ubot\r\n", () =>
		{
			Enter(2, -24, 24, () => AmbushParts.ambush.spawnListName = "CrlfList");
			Clear(() => AmbushParts.ambush.ambushStarted);
			Enter(3, -24, 24, () => AmbushParts.sawmill.spawnListName = "CrlfList");
			Clear(() => AmbushParts.sawmill.ambushStarted);
			Enter(4, -52, 24, () => AmbushParts.gasStation.spawnListName = "CrlfList");
			// The gas station counts as finished once the level is no longer 4.
			Clear(() => Application.loadedLevel == 4);
			Assert.Empty(Host.errors);
		});
	}

	/// <summary>
	/// Gives "" while the boss panel is hidden, otherwise the name and the fill to one decimal,
	/// such as "Corp 0.3".
	/// </summary>
	static string Bar()
	{
		InGameGUI gui = LevelControl.gameGui;
		return gui.bossPanel.gameObject.activeInHierarchy ? gui.bossPanel.Find("BossName").GetComponent<UnityEngine.UI.Text>().text + " " + gui.bossHealth.fillAmount.ToString("0.0") : "";
	}

	[Fact]
	public void CorpGrabsThePlayerOpensAStabWindowAfterAChaseAndItsLastStabEndsInTheCutscene()
	{
		// chaseTime is shortened to 3 s so the stab window opens soon after the grab.
		Enter(2, -48, 25, () => AmbushParts.corp.chaseTime = 3);
		var corp = AmbushParts.corp;
		Run(1);
		Assert.Equal("Corp 1.0", Bar());
		// Corp's collider is off at first, so it cannot be hit until its window opens.
		Assert.False(corp.thisCollider.enabled);
		Run(2.5f);
		Assert.Equal("MakingAttack", Action(corp));
		// The grab locks the player's state machine while Corp attacks.
		Assert.True(LevelControl.playerStateMachine.lockedState);
		Run(1);
		Assert.True(PlayerHealth < 100);
		Heal();
		// Moving the player away ends the chase, and Corp starts its saw slowly, with the collider
		// and the knife icon on.
		Player.position = new Vector3(-38, 0, 25);
		Run(4.8f);
		Assert.Equal("StartingChainsawSlow", Action(corp));
		Assert.True(corp.thisCollider.enabled && corp.knifeIcon.activeSelf);

		Shoot(corp, 420);
		// Standing behind Corp with its rotation makes the stab the death stab.
		Player.position = corp.transform.position - corp.transform.forward * 1.2f;
		Player.rotation = corp.transform.rotation;
		Run(0.1f);
		Assert.Equal("Corp 0.3", Bar());
		Stab();
		Assert.True(corp.deathStab);
		Assert.True(Playing(corp, "CorpKilled"));
		Run(3);
		Assert.True(corp.mainDamageRec.dead);
		Assert.Equal("", Bar());
		Run(1.8f);
		Assert.True(LevelControl.player.GetComponent<Animation>().IsPlaying("RickCorpDeath"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CorpSurvivesAStabInItsWindowLosingAFifthAndStartsItsSawAgain()
	{
		// chaseTime 0 skips the chase, so the stab window opens within 1.5 s.
		Enter(2, -48, 25, () => AmbushParts.corp.chaseTime = 0);
		var corp = AmbushParts.corp;
		Run(1.5f);
		Assert.Equal("StartingChainsawSlow", Action(corp));
		Player.position = corp.transform.position + corp.transform.forward * 1.2f;
		// Facing Corp from the front, a stab takes a fifth of the bar (1.0 to 0.8) and Corp
		// restarts its saw fast.
		Player.rotation = Quaternion.LookRotation(-corp.transform.forward);
		Run(0.1f);
		Stab();
		Run(2.5f);
		Assert.Equal("Corp 0.8", Bar());
		Assert.Equal("StartingChainsawFast", Action(corp));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MickeyThrowsStonesTwiceThenABarrelAndABarrelBurstNearHimHurtsHimMoreThanARoundToTheHead()
	{
		Enter(3, -48, 25);
		var mickey = AmbushParts.mickey;
		Run(1.6f);
		Assert.Equal("ThrowingStones", Action(mickey));
		// The first stone point is at (-44, 0, 36) and the barrel point at (-44, 0, 42).
		Assert.Equal(new Vector3(-44, 0, 36), mickey.currentStonePoint.position);
		Run(1.2f);
		Assert.True(PlayerHealth < 100);
		// Heals every frame, for at most 500 frames, so the player survives until Mickey has a new
		// barrel.
		for (int i = 0; i < 500 && !mickey.newBarrel; i++)
		{
			Heal();
			Host.Frame(0.02f);
		}
		Assert.Equal("ThrowingBarrel", Action(mickey));
		Assert.Equal(new Vector3(-44, 0, 42), mickey.currentBarrelPoint.position);
		GameObject barrel = mickey.newBarrel;
		// The new barrel shares the parent of Mickey's held barrel.
		Assert.Same(mickey.barrel.transform.parent, barrel.transform.parent);
		// Three hits of 10 burst the barrel beside Mickey, leaving him at 300 and reacting.
		for (int i = 0; i < 3; i++) barrel.SendMessage("GetDamage", new DamageParams(Player, barrel.transform.position, 1, 10));
		Assert.Equal(300, mickey.mainDamageRec.health);
		Assert.Equal("Reacting", Action(mickey));
		Host.Frame(0.02f);
		Assert.Equal("Mickey 0.8", Bar());
		Shoot(mickey, 70, "metarig/Hips/Chest/Head"); // a Colt round: his parts come off only in his scripted death
		Host.Frame(0.02f);
		Assert.False(mickey.mainDamageRec.dead);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MickeysBarrelBurstingAtThePlayerAsItHitsTheFloorHurtsHimOnce()
	{
		Enter(3, -48, 25);
		var mickey = AmbushParts.mickey;
		for (int i = 0; i < 500 && !mickey.newBarrel; i++)
		{
			Heal();
			Host.Frame(0.02f);
		}
		// ThrowBarrel is called directly, and the barrel is put 1 unit ahead and 0.3 up so that it
		// lands on the next frame.
		mickey.ThrowBarrel();
		Heal();
		mickey.newBarrel.transform.position = Player.position + Player.forward + new Vector3(0, 0.3f, 0);
		Host.Frame(0.02f);
		// Health above 60 and a single explosion mean the burst hurt the player only once.
		Assert.True(PlayerHealth > 60);
		Assert.Single(Host.AllObjects(), g => g.name.StartsWith("GrenadeExplosion"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TsantsaPanicsRunsToItsPointRestsWhenThePlayerFallsBehindAndIsGoneThere()
	{
		Enter(4, -20, 25);
		var tsantsa = AmbushParts.tsantsa;
		Run(1);
		Assert.Equal("Tsantsa 1.0", Bar());
		Assert.Equal("PanicState", Action(tsantsa));
		Run(1);
		Assert.Equal("RunningToTheEnd", Action(tsantsa));
		Run(5.8f);
		Assert.Equal("TiredUpdate", Action(tsantsa));
		// Catching up to within 5 units sends Tsantsa running again.
		Player.position = tsantsa.transform.position + new Vector3(5, 0, 0);
		Run(0.1f);
		Assert.Equal("RunningToTheEnd", Action(tsantsa));
		Run(3);
		// Unity's overloaded bool reads false once the object is destroyed at its end point.
		Assert.False(tsantsa);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AGangsterBossBarFallsAndItsDeathStartsThePostBossCutscene()
	{
		Enter(6, -24, 25);
		BossSettings boss = AmbushParts.gangster;
		Run(0.1f);
		Assert.Equal("The gangster 1.0", Bar());
		// The gangster's rig uses this lowercase bone path; one hit of 60 drops the bar to 0.4,
		// and a second ends it.
		Shoot(boss, 60, "metarig/hips/spine/chest");
		Run(0.1f);
		Assert.Equal("The gangster 0.4", Bar());
		Shoot(boss, 60, "metarig/hips/spine/chest");
		Run(0.1f);
		Assert.Equal("", Bar());
		// The boss's death starts the cutscene and hides the GUI.
		Assert.True(AmbushParts.bossCutscene.cutscene.activeSelf);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}
}
