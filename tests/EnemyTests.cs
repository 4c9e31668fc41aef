using System.Linq;
using UnityEngine;
using Xunit;

// The story enemies in a level scene as the example builds it (LevelScene), each made from its prefab
// under Resources/Prefabs/Enemies; they act on the real messages: hits, noises, stabs, clip events.
public class EnemyTests : EngineTest
{
	static void Run(float seconds) { Host.Run(seconds, 0.02f); }

	static Transform Player { get { return LevelControl.player.transform; } }

	// Level 1 started; the player stands at the origin looking along +z, patrol points 8..14 ahead.
	static void StartLevel(System.Action beforeStart = null)
	{
		Scenes.Register();
		Host.LoadScene(1);
		beforeStart?.Invoke();
		Run(0.1f);
	}

	static GameObject Spawn(string kind, Vector3 position, float yaw = 180)
	{
		var prefab = (GameObject)Resources.Load("Prefabs/Enemies/" + kind, typeof(GameObject));
		return (GameObject)Object.Instantiate(prefab, position, Quaternion.Euler(0, yaw, 0));
	}

	static void PlacePlayer(Vector3 position, float yaw = 0)
	{
		Player.position = position;
		Player.rotation = Quaternion.Euler(0, yaw, 0);
	}

	static float PlayerHealth { get { return LevelControl.playerDamage.health; } }

	static void Hit(GameObject enemy, string part, float damage, Transform source = null)
	{
		enemy.transform.Find(part).SendMessage("GetDamage", new DamageParams(source ?? Player, enemy.transform.position, 10, damage));
	}

	[Fact]
	public void SoldierBotPatrolsHearsTheNoiseTurnsToThePlayerAndShootsAndReloads()
	{
		StartLevel();
		GameObject bot = Spawn("Thug/Ubot", new Vector3(0, 0, 12), 0);
		var ubot = bot.GetComponent<Ubot>();
		Assert.Equal("Gangster", bot.tag);
		Run(12);
		Transform[] points = LevelScene.patrolPoints.Find("0/Route0").Cast<Transform>().ToArray();
		Assert.Contains(points, p => Vector3.Distance(p.position, bot.transform.position) < 1.5f);

		LevelControl.playerWeapon.LoudSphere(15f, 1f);
		Assert.Equal("Confusion", ubot.currentAction.Method.Name);
		Run(3);
		Assert.True(PlayerHealth < 100);
		Assert.True(ubot.weaponScript.bulletsLeft < ubot.weaponScript.magazineSize);
		Run(5);
		Assert.Equal(ubot.weaponScript.magazineSize, ubot.weaponScript.bulletsLeft);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ASpawnedBotRunsFromAGrenadeDiesDroppingItsGunAndTheLevelRevivesItAtItsSpawner()
	{
		EnemySpawner spawner = null;
		StartLevel(() =>
		{
			spawner = LevelScene.sectors[0].transform.Find("Spawners/Spawner2").GetComponent<EnemySpawner>();
			spawner.firstGeneration = firstGen.Ubot;
			spawner.generationLimit = 1;
		});
		Transform bot = LevelScene.levelControl.enemiesOnSector[0];
		var ubot = bot.GetComponent<Ubot>();
		var health = bot.GetComponent<MainDamageReciever>();
		Assert.Equal("Swat", bot.tag);
		PlacePlayer(new Vector3(12, 0, 36));
		var grenade = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Weapons/Grenade"), bot.position + new Vector3(1.5f, 0.2f, 0), Quaternion.identity);
		grenade.GetComponent<Grenade>().Throw(Vector3.zero);
		Run(1.1f);
		Assert.Equal("Hiding", ubot.nextAction.Method.Name);
		Run(0.5f);
		Assert.True(health.dead);
		Assert.Equal(12, bot.gameObject.layer);
		Assert.True(Vector3.Distance(LevelControl.objPools.usps[0].transform.position, bot.position) < 0.5f);
		Assert.False(ubot.blobShadow.gameObject.activeSelf);
		Run(3);
		Assert.True(health.readyToRespawn);
		Assert.Equal(1, LevelControl.enemiesWaitingForRespawn);
		bot.position = new Vector3(-5, 0, 3);
		Run(6);
		Assert.False(health.dead);
		Assert.Equal(100, health.health);
		Assert.Equal(spawner.transform.position, bot.position);
		Assert.Equal(13, bot.gameObject.layer);
		Assert.Equal("Idling", ubot.currentAction.Method.Name);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AShieldGuyDropsItsShieldNotItsGunAndAGrenadierThrowsItsGrenadeAtThePlayer()
	{
		StartLevel();
		GameObject shieldGuy = Spawn("Spec/ShieldGuy", new Vector3(8, 0, 30), 0);
		Run(0.1f);
		Hit(shieldGuy, "metarig/hips/spine/chest/neck/head", 50);
		Assert.True(shieldGuy.GetComponent<MainDamageReciever>().dead);
		Assert.False(shieldGuy.GetComponent<ShieldGuy>().shieldRef.activeSelf);
		Assert.NotNull(GameObject.Find("Shield(Clone)"));
		Assert.Equal(-100, LevelControl.objPools.usps[0].transform.position.y);

		Run(10);
		LevelControl.playerDamage.debugImmortal = true;
		var grom = Spawn("Spec/GromSpecialUbot", new Vector3(0, 0, 8)).GetComponent<GromSpecialUbot>();
		for (int i = 0; i < 2000 && grom.currentAction.Method.Name != "EndThrowingGrenade"; i++) Host.Frame(0.02f);
		Assert.Equal("EndThrowingGrenade", grom.currentAction.Method.Name);
		Assert.True(grom.grenadeScript.grenadeRenderer.enabled);
		Assert.True(grom.grenade.GetComponent<Rigidbody>().velocity.z < -5);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BotAnimationLayersItsClipsBlendsWalkAndRunSendsFootstepsAndTurnsItsHead()
	{
		StartLevel();
		GameObject bot = Spawn("Thug/Ubot", new Vector3(0, 0, 12), 0);
		var ani = bot.GetComponent<UbotAnimation>();
		Animation clips = ani.thisAnimation;
		Assert.Equal(new[] { 0, 1, 2, 3, 12, 14, 14, 15, 20 }, new[] { "Stay", "Walk", "Run", "Strafe", "Aim", "Reload", "Turn", "GetHit1", "FrontStab" }.Select(c => clips[c].layer));
		Assert.Equal(AnimationBlendMode.Additive, clips["TiltLeft"].blendMode);
		Assert.True(clips.IsPlaying("Stay"));
		Run(9.5f);
		Assert.True(clips.IsPlaying("Walk") && !clips.IsPlaying("Run"));
		Assert.Equal(1f, clips["Walk"].weight);
		Assert.True(bot.GetComponent<AISoundManager>().autoplaySteps);
		Assert.Contains(bot.GetComponent<AudioSource>().played, c => c.name == "Step");

		LevelControl.playerWeapon.LoudSphere(15f, 1f);
		Run(0.1f);
		Assert.True(clips.IsPlaying("HearSound"));
		Run(1.4f);
		Assert.True(clips.IsPlaying("Run"));
		Assert.Same(Player, ani.headTarget);
		Vector3 toPlayer = Player.position + new Vector3(0, 1.6f, 0) - ani.head.position;
		Assert.True(Vector3.Angle(ani.head.rotation * Vector3.forward, toPlayer) < 20);
	}

	[Fact]
	public void ThugsRunUpAndHitThePlayerAndTheKnifemanDodgesAFrontStab()
	{
		StartLevel();
		GameObject hitGuy = Spawn("Thug/HitGuy", new Vector3(0, 0, 6));
		Run(1.5f);
		Assert.Equal(100, PlayerHealth);
		Run(0.4f);
		Assert.True(hitGuy.GetComponent<Animation>().IsPlaying("HitPunch"));
		Assert.True(PlayerHealth < 100);
		Object.Destroy(hitGuy);
		LevelControl.playerDamage.health = 100;

		GameObject knifeman = Spawn("Thug/MeleeGuy", new Vector3(0, 0, 1.2f));
		var melee = knifeman.GetComponent<MeleeGuyUbotExt>();
		Host.Frame(0.02f);
		Input.PressKey("mouse 1");
		Run(0.2f);
		Assert.True(melee.aniManager.thisAnimation.IsPlaying("MgFrontStabDodge"));
		Assert.Equal("PlayerStabDodge", LevelControl.player.GetComponent<Animation>()["FrontStab"].clip.name);
		Run(1);
		Assert.Equal(100, melee.mainDamageRec.health);
		Assert.False(melee.mainDamageRec.dead);
		Run(0.6f);
		Assert.True(melee.aniManager.thisAnimation.IsPlaying("Attack01") || melee.aniManager.thisAnimation.IsPlaying("Attack02"));
		Assert.True(PlayerHealth < 100);

		// the mood rolled by one attack makes the next a leap
		float health = PlayerHealth;
		Vector3 from = knifeman.transform.position;
		melee.inMoodToJump = true;
		melee.StartPursuit();
		Run(0.1f);
		Assert.True(melee.aniManager.thisAnimation.IsPlaying("MgJumpAttack"));
		Run(1.3f);
		Assert.True(PlayerHealth < health);
		Assert.NotEqual(from, knifeman.transform.position);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ZilShowsItsBarThrowsGrenadesWhenAlarmedAndStabbedDropsAGrenadeStrikesBackAndDiesIntoItsCutscene()
	{
		StartLevel();
		var zil = Spawn("Bosses/Zil", new Vector3(0, 0, 1.2f)).GetComponent<Zil>();
		zil.cutscene = LevelStory.cutsceneTrigger.gameObject;
		Run(0.1f);
		GameObject panel = GameObject.Find("/_global/Menu Canvas/BossHealth/Panel");
		Assert.Equal("BOSSZIL", panel.transform.Find("BossName").GetComponent<UnityEngine.UI.Text>().text);
		LevelControl.playerWeapon.LoudSphere(15f, 1f);
		Assert.Equal("PanicProcess", zil.currentAction.Method.Name);
		Run(2.2f);
		Assert.NotNull(GameObject.Find("ZilGrenade(Clone)"));

		float health = PlayerHealth;
		for (int stab = 1; stab <= 4; stab++)
		{
			Input.PressKey("mouse 1");
			Run(1.8f);
			Assert.Equal(100 - 25 * stab, zil.health);
			Assert.Equal(zil.health / 100, LevelControl.gameGui.bossHealth.fillAmount);
			if (stab == 1)
			{
				Assert.True(PlayerHealth < health);
				Assert.Contains(Physics.OverlapSphere(zil.transform.position, 0.5f, 1 << 10), c => c.tag == "Grenade");
			}
		}
		Assert.False(panel.activeSelf);
		Assert.False(LevelStory.cutscene.activeSelf);
		Run(2);
		Assert.True(LevelStory.cutscene.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SquareHeadWandersCalmHearsTheNoiseThenChasesAndStrikesAsEveryonesEnemy()
	{
		StartLevel();
		var squareHead = Spawn("Neutral/SquareHead", new Vector3(0, 0, 8), 0).GetComponent<SquareHead>();
		Run(6);
		Assert.Equal("WalkAroundProcess", squareHead.currentAction.Method.Name);
		Assert.NotEqual(new Vector3(0, 0, 8), squareHead.transform.position);
		Assert.Equal("EveryonesEnemyInactive", squareHead.tag);
		LevelControl.playerWeapon.LoudSphere(15f, 1f);
		Assert.Equal("Confusion", squareHead.currentAction.Method.Name);
		Run(1.1f);
		Assert.Equal("EveryonesEnemy", squareHead.tag);
		Assert.Same(Player, squareHead.targetObject);
		Run(2.5f);
		Assert.True(PlayerHealth < 100);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABomberRunsUpAndBlowsUpOnceHurtingEveryoneAround()
	{
		StartLevel();
		var bomber = Spawn("Neutral/SquareHeadBomber", new Vector3(0, 0, 10)).GetComponent<SquareHeadBomber>();
		var bystander = Spawn("Thug/Ubot", new Vector3(1.5f, 0, 0), 90).GetComponent<MainDamageReciever>();
		for (int i = 0; i < 150 && !bomber.alreadyExplode; i++) Host.Frame(0.02f);
		Assert.True(bomber.lightObj.gameObject.activeSelf);
		Assert.True(bystander.dead);
		float health = PlayerHealth, bystanderHealth = bystander.health;
		Assert.True(health < 100);
		Run(3);
		Assert.False(bomber.lightObj.gameObject.activeSelf);
		Assert.Equal(bystanderHealth, bystander.health);
		Assert.True(PlayerHealth >= health);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ASentrySweepsShootsThePlayerInViewAndReprogrammedShootsTheBotsInstead()
	{
		StartLevel();
		var sentry = Spawn("Sentries/Sentry", new Vector3(0, 0, 8), 0).GetComponent<Sentry>();
		Run(1);
		Assert.Equal("CheckForEnemies", sentry.currentAction.Method.Name);
		Assert.True(Vector3.Angle(Vector3.forward, -sentry.xAxis.up) > 10);
		sentry.transform.rotation = Quaternion.Euler(0, 180, 0);
		Run(1.5f);
		Assert.Equal("TrackEnemy", sentry.currentAction.Method.Name);
		Assert.True(PlayerHealth < 100);

		var gangster = Spawn("Thug/Ubot", new Vector3(3, 0, 0)).GetComponent<MainDamageReciever>();
		PlacePlayer(new Vector3(0, 0, 8.9f));
		Run(0.2f);
		Input.PressKey("f");
		Run(1);
		Assert.True(sentry.reprogrammed);
		Assert.Equal("EveryonesEnemy", sentry.tag);
		Assert.Equal(Color.green, sentry.redLight.color);
		Assert.False(sentry.transform.Find("ObjectiveLight").gameObject.activeSelf);
		Assert.Same(gangster.transform, sentry.targetObject);
		Assert.True(gangster.health < 100);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AlliesFollowThePlayerShootAGangsterInViewAndHoldTheirGroundInTurretMode()
	{
		StartLevel();
		SupportBot[] allies = new[] { "SupportHeavy", "SupportSpecial", "SupportStorm" }
			.Select((kind, i) => Spawn("Allies/" + kind, new Vector3(i * 2 - 2, 0, -4), 0).GetComponent<SupportBot>()).ToArray();
		PlacePlayer(new Vector3(0, 0, 12));
		Run(4);
		Assert.All(allies, a => Assert.InRange(Vector3.Distance(a.transform.position, Player.position), 4.5f, 5.5f));
		var gangster = Spawn("Thug/Ubot", new Vector3(0, 0, 20), 0).GetComponent<MainDamageReciever>();
		Run(2);
		Assert.True(gangster.dead);
		Assert.Equal(new[] { true, true, true }, allies.Select((a, i) => a.bulletsLeft < new[] { 8, 12, 30 }[i]));

		LevelScene.Trigger("TurretSpot", null, new Vector3(0, 1, 7), new Vector3(4, 2, 1)).AddComponent<BotTurretMode>();
		Run(0.1f);
		PlacePlayer(Vector3.zero);
		Run(2);
		Assert.All(allies, a => Assert.True(a.turretMode && a.transform.position.z > 6.5f));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AHitboxPassesOnItsDamageTimesItsMultiplierAndAShotOffHeadKillsIntoARagdollTheLevelMayRespawn()
	{
		StartLevel();
		GameObject bot = Spawn("Spec/Ubot", new Vector3(0, 0, 10), 0);
		GameObject keeper = Spawn("Spec/Ubot", new Vector3(4, 0, 10), 0);
		keeper.GetComponent<MainDamageReciever>().wasBornInEditor = true;
		var health = bot.GetComponent<MainDamageReciever>();
		Run(1.1f);
		const string head = "metarig/hips/spine/chest/neck/head";
		Hit(bot, head, 10);
		Assert.Equal(70, health.health);
		Assert.NotNull(GameObject.Find("BloodOrigin(Clone)"));
		Assert.Equal("GettingHit", bot.GetComponent<Ubot>().currentAction.Method.Name);
		Assert.Contains(bot.GetComponent<AudioSource>().played, c => c.name == "Hit");
		Hit(bot, "metarig/hips/thigh_L", 10);
		Assert.Equal(65, health.health);
		Hit(bot, "metarig/hips", 10, keeper.transform);
		Assert.Equal(65, health.health);

		Hit(bot, head, 70);
		Hit(keeper, head, 40);
		Run(0.1f);
		Assert.True(health.dead);
		Assert.Equal(0.01f, bot.transform.Find(head).localScale.x);
		Assert.NotNull(GameObject.Find("MeatExplosion(Clone)"));
		Assert.Equal(12, bot.transform.Find("metarig/hips/spine/chest").gameObject.layer);
		Assert.False(bot.transform.Find("metarig/hips").GetComponent<Rigidbody>().isKinematic);
		Assert.False(bot.GetComponent<Animation>().enabled);
		Assert.False(bot.GetComponent<Ubot>().weapon.gameObject.activeSelf);
		Assert.True(keeper.GetComponent<MainDamageReciever>().dead);
		Run(2);
		Assert.True(health.readyToRespawn);
		Assert.False(keeper.GetComponent<MainDamageReciever>().readyToRespawn);
		Assert.Equal(1, LevelControl.enemiesWaitingForRespawn);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABotDoesNotSeeThePlayerThroughAWallAndBattleCamerasSkipTheDeadAndRestartTheLevel()
	{
		StartLevel();
		GameObject wall = LevelScene.Object("Wall", null, new Vector3(0, 1, 5), typeof(BoxCollider));
		wall.layer = 9;
		wall.GetComponent<BoxCollider>().size = new Vector3(4, 3, 0.2f);
		var bots = new[] { -3, 0, 3 }.Select(x => Spawn("Thug/Ubot", new Vector3(x, 0, 9)).GetComponent<Ubot>()).ToArray();
		Run(0.5f);
		Assert.Equal("Idling", bots[1].currentAction.Method.Name);
		Object.Destroy(wall);
		Run(0.5f);
		Assert.Equal("AimingProcess", bots[1].currentAction.Method.Name);

		var control = LevelScene.Object("BattleControl", null, Vector3.zero).AddComponent<AiBattleControl>();
		control.camerasInScene = bots.Select(b => LevelScene.Object("Cam", b.transform, Vector3.zero)).ToArray();
		control.topCamera = LevelScene.Object("TopCam", null, Vector3.zero);
		bots[1].mainDamageRec.Kill();
		control.GetRandomCamera();
		Assert.Equal(new[] { false, false, true }, control.camerasInScene.Select(c => c.activeSelf));
		bots[0].mainDamageRec.Kill();
		control.GetRandomCamera();
		Assert.True(control.topCamera.activeSelf);
		Assert.Equal(new[] { false, false, false }, control.camerasInScene.Select(c => c.activeSelf));
		control.RestartLevel();
		Host.Frame(0.02f);
		Assert.False(control);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AShotSpringsTheTrapAStabOpensTheCellAndThePrisonKnifemanDiesOnTheFourthHitOrSitsUpAfterHisMovie()
	{
		var said = new System.IO.StringWriter();
		StartLevel();
		Host.output = said;
		GameObject trap = Spawn("Props/Trap", new Vector3(4, 0, 4));
		GameObject cell = Spawn("Props/CellDoorKnife", new Vector3(-0.5f, 0, 0.8f), 0);
		GameObject shot = Spawn("Props/PrisonMeleeGuy", new Vector3(-6, 0, 6));
		GameObject talked = Spawn("Props/PrisonMeleeGuy", new Vector3(0, 0, -1.5f));
		Run(0.1f);
		Hit(trap, "DamRec", 10);
		Assert.True(trap.GetComponent<AudioSource>().isPlaying);
		Assert.False(trap.transform.Find("Trigger").GetComponent<Collider>().enabled);
		Assert.True(trap.transform.Find("TrapAnimated").GetComponent<Animation>().IsPlaying("TrapSnap"));

		Input.PressKey("mouse 1");
		Run(0.7f);
		Assert.Equal("RickStabLock", LevelControl.player.GetComponent<Animation>()["BackStab"].clip.name);
		Assert.True(cell.transform.Find("Door").GetComponent<Animation>().IsPlaying("CellDoorOpen"));
		Assert.False(cell.transform.Find("Lock").gameObject.activeSelf);

		for (int hit = 1; hit <= 4; hit++)
		{
			Assert.False(shot.transform.Find("MgLaid").GetComponent<Animation>().IsPlaying("Death"));
			Hit(shot, "DamRec", 10);
		}
		Assert.True(shot.transform.Find("MgLaid").GetComponent<Animation>().IsPlaying("Death"));
		Assert.False(shot.GetComponent<Collider>().enabled);
		Run(1.5f);
		Input.PressKey("f");
		Run(0.1f);
		Assert.Contains("[movie] PrisonMeleeGuy.mp4", said.ToString());
		Assert.True(talked.transform.Find("MgSit").gameObject.activeSelf && talked.transform.Find("Weapon").gameObject.activeSelf);
		Assert.False(talked.transform.Find("MgLaid").gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABossBarFallsWithHealthAndGoesAtZeroAnArrowBleedsTheMetalGlowFollowsAndTheWallGivesBullets()
	{
		StartLevel();
		GameObject bot = Spawn("Spec/Ubot", new Vector3(6, 0, 12), 0);
		var boss = bot.AddComponent<BossSettings>();
		boss.bossNameCode = "BOSSZIL";
		Run(0.1f);
		GameObject panel = GameObject.Find("/_global/Menu Canvas/BossHealth/Panel");
		Assert.True(panel.activeSelf);
		Hit(bot, "metarig/hips/spine/chest", 50);
		Run(0.1f);
		Assert.Equal(0.5f, LevelControl.gameGui.bossHealth.fillAmount);
		Hit(bot, "metarig/hips/spine/chest", 50);
		Run(0.1f);
		Assert.Equal(0, boss.bossDamageRec.health);
		Assert.True(boss.bossIsDead);
		Assert.False(panel.activeSelf);

		GameObject bleeder = Spawn("Spec/Ubot", new Vector3(-6, 0, 12), 0);
		GameObject arrow = LevelScene.Object("Arrow", bleeder.transform.Find("metarig/hips/spine/chest"), Vector3.zero);
		arrow.AddComponent<ArrowBleed>().lifeTime = 10;
		Run(3);
		Assert.Equal(70, bleeder.GetComponent<MainDamageReciever>().health);
		bleeder.SendMessage("MainRevive");
		Run(0.1f);
		Assert.False(arrow);

		GameObject glow = LevelScene.Object("MetalGlow", null, new Vector3(5, 4, 5));
		glow.AddComponent<MetalCastParticlesFollow>();
		GameObject wall = LevelStory.ActionObject("Wall", null, new Vector3(0, 0.5f, 0.5f), "HITWALL");
		wall.AddComponent<HitTheWall>().actionAnimation = LevelPlayer.Clip("RickHitWall", 1, WrapMode.Once);
		Run(0.2f);
		Assert.Equal(new Vector3(5, Player.position.y, 5), glow.transform.position);
		Input.PressKey("f");
		Run(1.2f);
		Assert.Equal(LevelControl.playerWeapon.maximumBullets.autoBullets, LevelControl.playerWeapon.bullets);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABackOnlyBotSurvivesAFrontStabAndTurnsButDiesOfABackStab()
	{
		StartLevel();
		var front = Spawn("Thug/Ubot", new Vector3(0, 0, 1.2f)).GetComponent<Ubot>();
		front.stabReaction = StabReactions.BackOnly;
		Run(0.1f);
		Input.PressKey("mouse 1");
		Run(1.6f);
		Assert.False(front.mainDamageRec.dead);
		Assert.Same(Player, front.targetObject);
		Object.Destroy(front.gameObject);

		var back = Spawn("Thug/Ubot", new Vector3(0, 0, 1.2f), 0).GetComponent<Ubot>();
		back.stabReaction = StabReactions.BackOnly;
		Run(0.1f);
		Input.PressKey("mouse 1");
		Run(1.6f);
		Assert.True(back.mainDamageRec.dead);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ANoiseIsHeardOnlyWithinItsRadius()
	{
		StartLevel();
		var near = Spawn("Thug/Ubot", new Vector3(-3, 0, 5), 0).GetComponent<Ubot>();
		var far = Spawn("Thug/Ubot", new Vector3(3, 0, 9), 0).GetComponent<Ubot>();
		Run(0.1f);
		LevelControl.playerWeapon.LoudSphere(8f, 1f);
		Assert.Equal("Confusion", near.currentAction.Method.Name);
		Assert.Equal("Idling", far.currentAction.Method.Name);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EachBotGunReadsItsOwnLinesOfTheWeaponSettings()
	{
		StartLevel();
		UbotWeapon gun = Spawn("Spec/Ubot", new Vector3(0, 0, 30), 0).GetComponent<UbotWeapon>();
		Run(0.1f);
		var expected = new (wType type, float damage, int magazine, int rays)[]
			{ (wType.Usp, 8, 12, 1), (wType.Colt, 10, 15, 1), (wType.Mp5, 6, 30, 1), (wType.Tompson, 7, 50, 1), (wType.Spas12, 6, 6, 7), (wType.DoubleGun, 8, 2, 7) };
		foreach (var weapon in expected)
		{
			gun.weaponType = weapon.type;
			gun.ParseSettingsFile();
			Assert.Equal((weapon.damage, weapon.magazine, weapon.magazine, weapon.rays), (gun.damage, gun.magazineSize, gun.bulletsLeft, gun.directions.Length));
		}
	}
}
