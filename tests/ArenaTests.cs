/*
 * Plays the arena scene end to end. StartArena loads it with the player made immortal, and tests
 * then advance time, press keys, click terminal buttons by their hierarchy path and send damage
 * messages. Results are read back from HUD texts, the static wave and experience state, the weapon
 * controller and PlayerPrefs. Terminal paths exist only while the terminal is open, so a test
 * presses f near it before clicking. The starting cash of $150 and the 15 or 10 paid per kill give
 * the expected HUD sums.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The arena as the example builds it (ArenaScene, build index 7): the waves, experience and money, the
// store's terminal, the ammunition pickup, the sentry gun and the sawmill press, driven by the player's
// keys, the terminal's buttons and real messages.
public class ArenaTests : EngineTest
{
	/// <summary>
	/// The trailing slash lets button paths be appended directly.
	/// </summary>
	const string Terminal = "_global/Menu Canvas/ArenaTerminal(Clone)/";

	static Transform Player { get { return LevelControl.player.transform; } }

	static WeaponController Weapons { get { return LevelControl.playerWeapon; } }

	/// <summary>
	/// beforeStart is handed to StartLevel as its hook, so fields such as startFromWave can be set
	/// before the arena starts.
	/// </summary>
	static void StartArena(System.Action beforeStart = null)
	{
		StartLevel(beforeStart, Scenes.Arena);
		LevelControl.playerDamage.debugImmortal = true;
	}

	static string Shown(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

	static string Hud(string name) { return Shown("_global/Menu Canvas/ArenaStats/" + name); }

	static Transform[] Enemies { get { return LevelScene.levelControl.enemiesOnSector; } }

	/// <summary>
	/// Skips destroyed entries and enemies whose receiver is already dead.
	/// </summary>
	static Transform[] Alive { get { return Enemies.Where(e => e && !e.GetComponent<MainDamageReciever>().dead).ToArray(); } }

	/// <summary>
	/// The default of 1000 kills any arena bot with one call.
	/// </summary>
	static void Shoot(Component target, float damage = 1000)
	{
		target.transform.Find("metarig/Hips/Chest").SendMessage("GetDamage", new DamageParams(Player, target.transform.position, 10, damage));
	}

	/// <summary>
	/// One frame after the release lets the engine see the key go up.
	/// </summary>
	static void Hold(string key, int frames)
	{
		Input.HoldKey(key);
		for (int i = 0; i < frames; i++) Host.Frame(0.02f);
		Input.ReleaseKey(key);
		Host.Frame(0.02f);
	}

	static bool Clickable(string path) { return GameObject.Find(Terminal + path).GetComponent<Button>().interactable; }

	[Fact]
	public void AWaveCountsDownPlacesItsEnemiesRespawnsFromItsListAndOpensTheTerminalWhenAllAreDead()
	{
		StartArena();
		Assert.Equal("20", Hud("Wave"));
		// The terminal's collider is on only between waves.
		Assert.True(ArenaScene.terminal.GetComponent<Collider>().enabled);
		Run(20);
		Assert.Equal("wave\n1/10", InGameGUI.waveText.text);
		// "3" counts the whole wave list, two knifemen and a slave, although only two are on the
		// sector.
		Assert.Equal("3", Hud("Enemies"));
		Assert.Equal("Wave begins", Shown("_global/Menu Canvas/MessagePanel/WaveMessage"));
		Assert.False(ArenaScene.terminal.GetComponent<Collider>().enabled);
		Assert.Equal(new[] { "MeleeGuy(Clone)", "MeleeGuy(Clone)" }, Enemies.Select(e => e.name));
		Assert.True(Vector3.Distance(ArenaScene.spawners[1].position, Enemies[1].position) < 0.5f);

		foreach (Transform enemy in Alive) Shoot(enemy);
		Assert.Equal("1", Hud("Enemies"));
		// 2.1 s after the kills, the slave from the list appears near spawner 0.
		Run(2.1f);
		Transform slave = Alive.Single();
		Assert.Equal("Slave(Clone)", slave.name);
		Assert.True(Vector3.Distance(slave.position, ArenaScene.spawners[0].position) < 1);
		Shoot(slave);
		Assert.Equal("0", Hud("Enemies"));
		Run(3.2f);
		Assert.Equal(1, ArenaWaveGenerator.nextWave);
		Assert.Equal("Find the terminal", Shown("_global/Menu Canvas/MessagePanel/WaveMessage"));
		Assert.True(ArenaScene.terminal.GetComponent<Collider>().enabled);
		// At the end of the wave, experience is saved under ExpExpW4.
		Assert.Equal(Exp.currentExp, PlayerPrefs.GetFloat("ExpExpW4"));
		Run(1);
		// The next countdown is already running one second later.
		Assert.Equal("39", Hud("Wave"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AWaveListWithWindowsLineEndsAndAFinalNewlineCountsItsEnemiesAndEnds()
	{
		WithResourceFile("Settings/CrlfWave.txt", "Arena/MeleeGuy\r\nArena/MeleeGuy\r\nArena/Slave\r\n", () =>
		{
			StartArena();
			// Swapped in after the load but before the countdown ends, so wave 0 uses the CRLF
			// list.
			ArenaScene.waves.waveLists[0] = Resources.Load<TextAsset>("Settings/CrlfWave");
			Run(20);
			Assert.Equal("3", Hud("Enemies"));
			foreach (Transform enemy in Alive) Shoot(enemy);
			Run(2.1f);
			Shoot(Alive.Single());
			Run(3.2f);
			Assert.Equal(1, ArenaWaveGenerator.nextWave);
			Assert.Empty(Host.errors);
		});
	}

	[Fact]
	public void EachOfTheTenWavesOpensWithTheSpawnersKindsAndNamesOnlyEnemiesThePoolHas()
	{
		StartArena();
		Assert.Equal(10, ArenaScene.waves.waveLists.Length);
		foreach (TextAsset wave in ArenaScene.waves.waveLists)
		{
			// Split('\n') keeps a trailing empty string, so a list ending in a newline would fail
			// the pool check below.
			string[] kinds = wave.text.Split('\n');
			Assert.Equal(new[] { "Arena/MeleeGuy", "Arena/MeleeGuy" }, kinds.Take(2));
			// Every line must resolve through ObjectPools to an enemy whose respawnPath equals
			// that line.
			Assert.All(kinds, kind => Assert.Equal(kind, ObjectPools.GetEnemyByType(kind).GetComponent<MainDamageReciever>().respawnPath));
		}
	}

	[Fact]
	public void TheLastWaveEndsTheArenaWithTheWinScreen()
	{
		// startFromWave counts from 0, so 9 is the HUD's "10/10".
		StartArena(() => ArenaScene.waves.startFromWave = 9);
		Run(20);
		Assert.Equal("wave\n10/10", InGameGUI.waveText.text);
		Assert.Equal("6", Hud("Enemies"));
		// Kills in rounds of 1 s, at most 40, until nextWave reaches 10.
		for (int i = 0; i < 40 && ArenaWaveGenerator.nextWave < 10; i++)
		{
			foreach (Transform enemy in Alive) Shoot(enemy);
			Run(1);
		}
		Assert.Equal(10, ArenaWaveGenerator.nextWave);
		Assert.Equal("You survived the wave", InGameGUI.waveMessage.text);
		Assert.False(ArenaScene.terminal.GetComponent<Collider>().enabled);
		// The win panel appears 5.5 s after the last wave ends, and the terminal stays closed.
		Run(5.5f);
		Assert.Equal("The arena is won", Shown("_global/Menu Canvas/ArenaEndPanel/Title"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AKnifemanShotWithThePistolDiesAndPaysItsPrice()
	{
		StartArena();
		Run(20);
		Input.HoldKey("mouse 1"); // aimed in trigger mode: the pistol fires at what it aims at
		Run(8);
		Input.ReleaseKey("mouse 1");
		Assert.Single(Enemies, e => e.GetComponent<MainDamageReciever>().dead);
		// $150 plus 15 for one knifeman gives $165.
		Assert.Equal("$165", Hud("Cache"));
	}

	[Fact]
	public void KillsPayExperienceAndCreditsALevelRaisesTheCapsAndTheLevelIsKeptForTheNextArena()
	{
		StartArena();
		Run(20);
		foreach (Transform enemy in Alive) Shoot(enemy);
		// Two knifemen give 150 + 2 × 15 = $180 and 30 experience, filling the bar to 30/35.
		Assert.Equal("$180", Hud("Cache"));
		Assert.Equal(30, Exp.currentExp);
		Assert.Contains(InGameGUI.mesAnimations, m => m.gameObject.activeSelf && m.GetComponent<Text>().text == "+15$");
		Assert.Equal(30 / 35f, GameObject.Find("_global/Menu Canvas/ArenaStats/ExpBar").GetComponent<Image>().fillAmount, 3);
		Run(5.2f);
		// The slave's 10 raises experience to 40, past 35, so the level is 1 and the ammunition
		// caps rise.
		Shoot(Alive.Single());
		Assert.Equal(1, Exp.currentLvl);
		Assert.Equal("Level up!", InGameGUI.waveMessage.text);
		Assert.Equal(new float[] { 60, 90, 30 }, new[] { Weapons.maximumBullets.pistolBullets, Weapons.maximumBullets.autoBullets, Weapons.maximumBullets.shotgunBullets });
		Assert.Equal(1, PlayerPrefs.GetInt("ExpLvlW4"));

		// Reloading the arena reads the saved level back from ExpLvlW4.
		Host.LoadScene(Scenes.Arena);
		Run(0.1f);
		Assert.Equal(1, Exp.currentLvl);
		Assert.Equal(60, Weapons.maximumBullets.pistolBullets);
		Assert.Equal(3, Weapons.maxGrenades);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ALevelNeedsMoreThanItsThresholdOneCallGainsOneLevelCreditsScaleAndTheLastLevelStays()
	{
		StartArena();
		// Exactly 35 does not level up; one more does, and the experience restarts at 0.
		Exp.GainExp(35, new Cred(0));
		Assert.Equal(0, Exp.currentLvl);
		Exp.GainExp(1, new Cred(0));
		Assert.Equal(1, Exp.currentLvl);
		Assert.Equal(0, Exp.currentExp);
		// Even 1000 experience raises only one level per call.
		Exp.GainExp(1000, new Cred(0));
		Assert.Equal(2, Exp.currentLvl);
		float cache = Exp.cache;
		// At level 2, a credit of 10 pays 14.
		Exp.GainExp(0, new Cred(10));
		Assert.Equal(cache + 14, Exp.cache);
		Assert.Equal("$" + (cache + 14), Hud("Cache"));

		PlayerPrefs.SetInt("ExpLvlW4", 4);
		Host.LoadScene(Scenes.Arena);
		Run(0.1f);
		// Level 4 does not rise further, and its pistol cap is 120.
		Exp.GainExp(1000, new Cred(0));
		Assert.Equal(4, Exp.currentLvl);
		Assert.Equal(0, Exp.currentExp);
		Assert.Equal(120, Weapons.maximumBullets.pistolBullets);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ALevelsCreditScaleIsReadAlikeWhereTheDecimalSeparatorIsAComma()
	{
		// The same 10 → 14 payment must hold when the culture writes decimals with a comma.
		WithDecimalComma(() =>
		{
			PlayerPrefs.SetInt("ExpLvlW4", 2);
			StartArena();
			float cache = Exp.cache;
			Exp.GainExp(0, new Cred(10));
			Assert.Equal(cache + 14, Exp.cache);
		});
	}

	[Fact]
	public void TheTerminalSlowsTimeSellsAmmunitionAndSupportRefusesWhatIsTooDearOrTooHighAndCloses()
	{
		StartArena();
		Assert.Equal("Use the terminal", LevelControl.gameGui.messageTextGui.text);
		Input.PressKey("f");
		Host.Frame(0.02f);
		// Opening the terminal slows time to 0.01 and hides the game GUI.
		Assert.Equal(0.01f, Time.timeScale);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.Equal("$150", Shown(Terminal + "MoneyNCache/D"));
		Assert.Equal("LVL:0", Shown(Terminal + "MoneyNCache/Lvl"));
		Assert.Equal("Weapon opened", Shown(Terminal + "WeaponStore/USP/Price"));
		Assert.Equal(new[] { "Colt MK5", "LVL1", "$200" }, new[] { "Name", "Lvl", "Price" }.Select(t => Shown(Terminal + "WeaponStore/Colt/" + t)));
		Assert.False(Clickable("WeaponStore/Colt"));

		Commands.Click(Terminal + "AmmoTab");
		Assert.Null(GameObject.Find(Terminal + "WeaponStore"));
		Assert.Equal("18/40", Shown(Terminal + "AmmoStore/CurrentStats/PB/Count/BulletText"));
		// A pistol purchase takes ammunition from 18 to 30 and cash from $150 to $130.
		Commands.Click(Terminal + "AmmoStore/Pistol");
		Assert.Equal(30, Weapons.mm42);
		Assert.Equal("$130", Shown(Terminal + "MoneyNCache/D"));
		Assert.Equal("30/40", Shown(Terminal + "AmmoStore/CurrentStats/PB/Count/BulletText"));
		Commands.Click(Terminal + "AmmoStore/HealthPack");
		Assert.Equal(1, Weapons.gotHealthPack);
		// After two health pack clicks, cash is $70 and the button stays clickable.
		Commands.Click(Terminal + "AmmoStore/HealthPack");
		Assert.Equal(70, Exp.cache);
		Assert.True(Clickable("AmmoStore/HealthPack"));

		Commands.Click(Terminal + "SupportTab");
		Assert.Equal(new[] { "Sentry gun", "LVL0", "$300" }, new[] { "Name", "Lvl", "Price" }.Select(t => Shown(Terminal + "SupportStore/Sentry/" + t)));
		Assert.False(Clickable("SupportStore/Sentry"));
		Assert.False(Clickable("SupportStore/Storm"));
		// Holding m makes the $300 sentry clickable; cash still reads $70 after buying it.
		Hold("m", 3);
		Commands.Click(Terminal + "AmmoTab");
		Commands.Click(Terminal + "SupportTab");
		Assert.True(Clickable("SupportStore/Sentry"));
		Assert.False(Clickable("SupportStore/Storm"));
		Commands.Click(Terminal + "SupportStore/Sentry");
		Assert.Equal(70, Exp.cache);
		Assert.Equal(ArenaScene.supportSpawn.position, GameObject.Find("SentryGun(Clone)").transform.position);

		Commands.Click(Terminal + "Close");
		Assert.Equal(1, Time.timeScale);
		Assert.True(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.Null(GameObject.Find(Terminal));
		Assert.Equal("$70", Hud("Cache"));
		Run(20);
		Assert.True(ArenaWaveGenerator.waveInProcess);
		Player.position = Vector3.zero;
		// Opening the terminal during a wave leaves time at normal speed.
		ArenaWaveGenerator.OpenTerminal();
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AWeaponIsBoughtIntoTheChosenSlotOnceAndAnOwnedOneComesBackFree()
	{
		PlayerPrefs.SetInt("ExpLvlW4", 1);
		StartArena();
		Hold("m", 3);
		Input.PressKey("f");
		Host.Frame(0.02f);
		Assert.True(Clickable("WeaponStore/Colt"));
		// Slot 2 is chosen and tinted green, and the purchase goes into that slot.
		Commands.Click(Terminal + "WeaponStore/Slot2");
		Assert.Equal(2, ArenaStore.selectedSlot);
		Assert.Equal(new Color(0.7f, 0.9f, 0.38f, 1f), GameObject.Find(Terminal + "WeaponStore/Slot2").GetComponent<Button>().colors.normalColor);
		float cache = Exp.cache;
		Commands.Click(Terminal + "WeaponStore/Colt");
		// The Colt costs $200; clicking it again, or the owned USP, costs nothing.
		Assert.Equal(cache - 200, Exp.cache);
		Assert.StartsWith("Colt MK5", Weapons.weapons[2].name);
		Assert.Equal("PX4 Storm", Weapons.weapons[1].name);
		Assert.Equal("Weapon opened", Shown(Terminal + "WeaponStore/Colt/Price"));
		Assert.Equal("ColtMK5", GameObject.Find(Terminal + "WeaponStore/Slot2/Icon").GetComponent<Image>().sprite.name);

		Transform colt = Weapons.weapons[2];
		Commands.Click(Terminal + "WeaponStore/Colt");
		Assert.Same(colt, Weapons.weapons[2]);
		Commands.Click(Terminal + "WeaponStore/USP");
		Assert.Equal(cache - 200, Exp.cache);
		Assert.StartsWith("USP Tactical", Weapons.weapons[2].name);
		Commands.Click(Terminal + "WeaponStore/Slot1");
		Commands.Click(Terminal + "WeaponStore/Colt");
		Assert.Equal(cache - 200, Exp.cache);
		Assert.StartsWith("Colt MK5", Weapons.weapons[1].name);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheAmmunitionPickupShowsUpAfterItsDelayGivesAmmunitionAndHidesAgain()
	{
		StartArena();
		ArenaAmmoPickUp pickup = ArenaScene.ammo;
		// Each delay is rolled between 40 and 180 s, and it is rolled again after a pickup.
		Assert.InRange(pickup.spawnTime, 40, 180);
		Assert.False(pickup.thisRenderer.enabled || pickup.thisCollider.enabled || pickup.spot.gameObject.activeSelf);
		pickup.spawnTime = 1;
		Run(1);
		Assert.True(pickup.thisRenderer.enabled && pickup.thisCollider.enabled && pickup.spot.gameObject.activeSelf);
		Assert.Equal(ammoTypes.pistol, pickup.ammoType);
		Player.position = pickup.transform.position + new Vector3(0, -0.2f, -0.5f);
		Run(0.1f);
		// Pistol ammunition is capped at 40, so 18 plus the pickup's count is clipped to the cap.
		Assert.Equal(System.Math.Min(18 + pickup.ammoCount, 40), Weapons.mm42);
		Assert.False(pickup.thisCollider.enabled);
		Assert.InRange(pickup.spawnTime, 40, 180);
		Assert.Empty(Host.errors);
	}

	[Theory]
	[InlineData(5, new[] { ammoTypes.pistol })]
	[InlineData(8, new[] { ammoTypes.pistol, ammoTypes.rifle })]
	[InlineData(10, new[] { ammoTypes.pistol, ammoTypes.shotgun, ammoTypes.rifle })]
	public void ThePickupsKindIsRolledUpToTheNextWave(int nextWave, ammoTypes[] kinds)
	{
		StartArena();
		ArenaWaveGenerator.nextWave = nextWave;
		var rolled = new System.Collections.Generic.HashSet<ammoTypes>();
		for (int i = 0; i < 300; i++)
		{
			ArenaScene.ammo.GenerateRandomType();
			rolled.Add(ArenaScene.ammo.ammoType);
		}
		Assert.Equal(kinds, rolled.OrderBy(k => k));
	}

	[Fact]
	public void TheSentryGunShootsGangstersIsCarriedAndPutDownTakesDamageAndBlowsUpWhenEmpty()
	{
		StartArena();
		Hold("m", 2);
		Input.PressKey("f");
		Host.Frame(0.02f);
		Commands.Click(Terminal + "SupportTab");
		Commands.Click(Terminal + "SupportStore/Sentry");
		Commands.Click(Terminal + "Close");
		var turret = GameObject.Find("SentryGun(Clone)").GetComponent<ArenaTurret>();
		// A slave spawned within range is shot dead within 3 s, using some of the turret's 300
		// rounds.
		var gangster = Spawn("Arena/Slave", new Vector3(-5, 0, 14)).GetComponent<ArenaBot>();
		Run(3);
		Assert.True(gangster.mainDamageRec.dead);
		Assert.True(turret.bulletsLeft < 300);

		Player.position = turret.transform.position + new Vector3(0, 0, -0.5f);
		Run(0.1f);
		Assert.Equal("Pick up the sentry gun", LevelControl.gameGui.messageTextGui.text);
		// f picks the turret up into the hand; after moving, f sets it down again.
		Input.PressKey("f");
		Run(1.5f);
		Assert.Same(Weapons.handTransform, turret.transform.parent);
		Assert.Equal("Put the sentry gun down", LevelControl.gameGui.messageTextGui.text);
		Player.position = new Vector3(-3, 0, 0);
		Run(0.1f);
		Input.PressKey("f");
		Run(1.5f);
		Assert.Null(turret.transform.parent);
		Assert.False(turret.pickedUp);

		turret.transform.Find("Hitbox").SendMessage("GetDamage", new DamageParams(gangster.transform, turret.transform.position, 1, 50));
		// A hit of 50 leaves 150 and shows sparks.
		Assert.Equal(150, turret.health);
		Assert.NotNull(GameObject.Find("Sparks(Clone)"));
		// With two rounds left, the turret fires them at a new slave and blows up a second after
		// it runs dry.
		turret.bulletsLeft = 2;
		Spawn("Arena/Slave", turret.transform.position - turret.transform.right * 8);
		Run(2);
		Assert.Equal(0, turret.bulletsLeft);
		Assert.True(turret.gameObject.activeSelf);
		Run(1);
		Assert.False(turret.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("GrenadeExplosion(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AnAllyWalkingIntoTheTurretPostHoldsItsGroundAndShootsTheWaveThoughThePlayerIsFar()
	{
		StartArena();
		// Spawned just below the post, the ally enters it, takes turretMode and is reparented to
		// sector 0.
		var ally = Spawn("Allies/SupportStorm", ArenaScene.turretPost.transform.position - Vector3.up).GetComponent<SupportBot>();
		Run(0.1f);
		Assert.True(ally.turretMode);
		Assert.Same(LevelScene.sectors[0].transform, ally.transform.parent);
		Assert.Equal("StayAndShoot", ally.currentAction.Method.Name);
		// 28 s is past the 20 s countdown, so the ally has had time to shoot the wave.
		Run(28);
		Assert.Contains(Enemies, e => e.GetComponent<MainDamageReciever>().dead);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheLeverRunsThePressWhosePlateKillsWhatIsUnderItAndTheLeverComesBack()
	{
		StartArena();
		var gunman = Spawn("Arena/PistolGuy", new Vector3(-10, 0, 10)).GetComponent<ArenaBot>();
		// Standing just before the lever makes the "Start the press" prompt show.
		Player.position = ArenaScene.lever.transform.position - new Vector3(0, 1, 0.4f);
		Run(0.1f);
		Assert.Equal("Start the press", LevelControl.gameGui.messageTextGui.text);
		Input.PressKey("f");
		Run(0.5f);
		Assert.True(LevelControl.player.GetComponent<Animation>().IsPlaying("RickPullLever"));
		// The plate starts at a height of 3 and drops below 2 as the press comes down, killing the
		// gunman under it.
		Assert.Equal(3, ArenaScene.plate.localPosition.y);
		Run(1.5f);
		Assert.True(ArenaScene.press.pressAni.IsPlaying("PressDown"));
		Assert.True(ArenaScene.plate.localPosition.y < 2);
		Assert.True(gunman.mainDamageRec.dead);
		Assert.False(ArenaScene.press.qi.activeSelf || ArenaScene.press.trigger01.enabled || ArenaScene.press.trigger02.enabled);
		Run(40);
		// Within 40 s, the lever's marker and both triggers are back on.
		Assert.True(ArenaScene.press.qi.activeSelf && ArenaScene.press.trigger01.enabled && ArenaScene.press.trigger02.enabled);
		Assert.Empty(Host.errors);
	}
}
