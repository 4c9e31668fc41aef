/*
 * Drives each story enemy through the engine host and checks its behaviour only by observable
 * state: the helpers reach sector 2 or the east wing by moving the player over triggers and
 * running frames, pick enemies by name prefix or from the wing entry's activation list, and
 * deliver damage as a GetDamage message to a named child. Each test then advances time with Run or
 * single 0.02 s Host.Frame steps, often in bounded loops that stop as soon as the awaited
 * condition holds, and reads states as the method names behind the bots' action delegates. Most
 * tests end by requiring an empty Host.errors, so an exception logged anywhere along the way fails
 * them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The story enemies where the example's level scenes place them (LevelScene, LevelProps, LevelEastWing): the
// second sector's gangster soldier and square-head, the break-in knifeman, the east wing's bots of levels 2
// to 6; they act on the real messages: hits, noises, stabs, clip events.
public class EnemyTests : EngineTest
{
	/// <summary>
	/// Read anew on each use rather than cached, so it always refers to the player of the level
	/// currently loaded.
	/// </summary>
	static Transform Player { get { return LevelControl.player.transform; } }

	/// <summary>Through the portal: sector 2 shows and its spawners place their enemies.</summary>
	static void EnterSecondSector(int level = 1)
	{
		// Placing the player at z = 21 crosses the portal; the 0.1 s run lets the sector switch
		// and its spawners act before the caller inspects the enemies.
		StartLevel(scene: level);
		PlacePlayer(new Vector3(0, 0, 21));
		Run(0.1f);
	}

	/// <summary>Up the east wing's corridor over WingEntry, which wakes the wing's bots; the player stands
	/// at the corridor's mouth looking along +z.</summary>
	static void EnterEastWing(int level)
	{
		// The first placement at z = 25 is run for 0.1 s so the wing's bots wake; the second moves
		// on to z = 29 without running, leaving the caller to choose how much time passes.
		EnterSecondSector(level);
		PlacePlayer(new Vector3(17.3f, 0, 25));
		Run(0.1f);
		PlacePlayer(new Vector3(17.4f, 0, 29));
	}

	/// <summary>
	/// First sector enemy whose object name starts with the prefix; First throws when none matches,
	/// so a missing enemy fails the test instead of yielding null.
	/// </summary>
	static Transform Enemy(string kind) { return LevelScene.levelControl.enemiesOnSector.First(e => e.name.StartsWith(kind)); }

	/// <summary>
	/// Maps every object the wing entry activates to its component of type T and returns the first
	/// non-null one; objects lacking T are skipped, and First throws when none has it.
	/// </summary>
	static T Bot<T>() where T : Component { return LevelEastWing.entry.toActivate.Select(t => t.GetComponent<T>()).First(c => c != null); }

	/// <summary>Stands the enemy 1.2 in front of the player, facing it.</summary>
	static void InFront(Component enemy)
	{
		// The position is 1.2 units along the player's forward, and the rotation looks along
		// -forward, so the two face each other as a front stab needs.
		enemy.transform.position = Player.position + Player.forward * 1.2f;
		enemy.transform.rotation = Quaternion.LookRotation(-Player.forward);
	}

	static float PlayerHealth { get { return LevelControl.playerDamage.health; } }

	/// <summary>
	/// States are compared as strings such as "Confusion" or "Idling", taken from the method the
	/// current action delegate points to.
	/// </summary>
	static string Action(Ubot bot) { return bot.currentAction.Method.Name; }

	static void Hit(Component enemy, string part, float damage, Transform source = null)
	{
		// The message goes to the named child (a hitbox path or "DamRec"), not the root, so that
		// child's own handling applies; the source defaults to the player, and 10 is passed
		// unchanged as the third DamageParams argument.
		enemy.transform.Find(part).SendMessage("GetDamage", new DamageParams(source ?? Player, enemy.transform.position, 10, damage));
	}

	[Fact]
	public void SoldierBotPatrolsHearsTheNoiseTurnsToThePlayerAndShootsAndReloads()
	{
		EnterSecondSector();
		var ubot = Enemy("Ubot").GetComponent<Ubot>();
		Assert.Equal("Gangster", ubot.tag);
		PlacePlayer(Vector3.zero);
		// 14 s lets the bot reach its patrol; the check only asks that it stand within 1.5 of any
		// point of Route0.
		Run(14);
		Transform[] points = LevelScene.patrolPoints.Find("1/Route0").Cast<Transform>().ToArray();
		Assert.Contains(points, p => Vector3.Distance(p.position, ubot.transform.position) < 1.5f);

		PlacePlayer(ubot.transform.position + new Vector3(0, 0, -8));
		// A radius of 15 from 8 units away reaches the bot, and its action must switch to
		// Confusion at once, before any frame runs.
		LevelControl.playerWeapon.LoudSphere(15f, 1f);
		Assert.Equal("Confusion", Action(ubot));
		Run(3);
		Assert.True(PlayerHealth < 100);
		Assert.True(ubot.weaponScript.bulletsLeft < ubot.weaponScript.magazineSize);
		// Immortality keeps the player alive while the loop runs at most 1000 frames of 0.02 s (20
		// s), leaving as soon as the magazine is full again.
		LevelControl.playerDamage.debugImmortal = true;
		for (int i = 0; i < 1000 && ubot.weaponScript.bulletsLeft < ubot.weaponScript.magazineSize; i++) Host.Frame(0.02f);
		Assert.Equal(ubot.weaponScript.magazineSize, ubot.weaponScript.bulletsLeft);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ASoldierBotWhoseMagazineRunsDryGoesToReloadRatherThanPullTheTrigger()
	{
		EnterSecondSector();
		var ubot = Enemy("Ubot").GetComponent<Ubot>();
		LevelControl.playerDamage.debugImmortal = true;
		PlacePlayer(ubot.transform.position + new Vector3(0, 0, -8));
		LevelControl.playerWeapon.LoudSphere(15f, 1f);
		// Frames until the magazine is empty, at most 20 s; at that point the bot must still be
		// aiming, and one more frame must take it out of InAiming with no bullet fired, showing it
		// reloads rather than pulling the trigger.
		for (int i = 0; i < 1000 && ubot.weaponScript.bulletsLeft > 0; i++) Host.Frame(0.02f);
		Assert.Equal("InAiming", Action(ubot));
		Host.Frame(0.02f);
		Assert.NotEqual("InAiming", Action(ubot));
		Assert.Equal(0, ubot.weaponScript.bulletsLeft);
	}

	[Fact]
	public void ABotReadsItsWeaponsFractionsWhereTheCultureWritesADecimalComma()
	{
		// The body runs under a culture that writes a decimal comma; the weapon's 0.05 must still
		// come out exactly, so its parsing may not depend on the current culture.
		WithDecimalComma(() =>
		{
			EnterSecondSector();
			Assert.Equal(0.05f, Enemy("Ubot").GetComponent<UbotWeapon>().disaccuracy);
		});
	}

	[Fact]
	public void AGrenadeKillsASpawnedBotThatDropsItsGunAndTheLevelRevivesItAtItsSpawner()
	{
		EnterSecondSector();
		Transform bot = Enemy("Ubot");
		var ubot = bot.GetComponent<Ubot>();
		var health = bot.GetComponent<MainDamageReciever>();
		Vector3 spawner = LevelScene.sectors[1].transform.Find("Spawners/Spawner1").position;
		PlacePlayer(new Vector3(14, 0, 26));
		// The grenade is set 1.5 units to the bot's side and 0.2 up, and Throw gets a zero vector,
		// so no throwing speed is added; the blast is expected within 1.8 s.
		var grenade = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Weapons/Grenade"), bot.position + new Vector3(1.5f, 0.2f, 0), Quaternion.identity);
		grenade.GetComponent<Grenade>().Throw(Vector3.zero);
		Run(1.8f);
		Assert.True(health.dead);
		// The dead bot is expected on layer 12, and after its revive on layer 13.
		Assert.Equal(12, bot.gameObject.layer);
		// A dropped gun from either pool, USPs or Colts, must lie within 0.5 of the body.
		Assert.Contains(LevelControl.objPools.usps.Concat(LevelControl.objPools.colts), gun => Vector3.Distance(gun.transform.position, bot.position) < 0.5f);
		Assert.False(ubot.blobShadow.gameObject.activeSelf);
		// After 3 more seconds the body is ready to respawn and counted as the single enemy
		// waiting.
		Run(3);
		Assert.True(health.readyToRespawn);
		Assert.Equal(1, LevelControl.enemiesWaitingForRespawn);
		// The body is moved to (14, 0, 15) before waiting, so the later position check shows the
		// revive places it at Spawner1 rather than where it lay.
		bot.position = new Vector3(14, 0, 15);
		Run(6);
		Assert.False(health.dead);
		Assert.Equal(100, health.health);
		Assert.Equal(spawner, bot.position);
		Assert.Equal(13, bot.gameObject.layer);
		Assert.Equal("Idling", Action(ubot));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheGrenadierDoesNotSeeThePlayerBehindTheWallThenShootsAndThrowsItsGrenadeAtThePlayer()
	{
		EnterSecondSector(3);
		LevelControl.playerDamage.debugImmortal = true;
		// At z = 25 the wall stands between player and grenadier, so after 1 s it must still be
		// idling; at z = 29 it must react within 1 s.
		PlacePlayer(new Vector3(17.3f, 0, 25));
		Run(1);
		var grom = Bot<GromSpecialUbot>();
		Assert.Equal("Idling", Action(grom));
		PlacePlayer(new Vector3(17.4f, 0, 29));
		Run(1);
		Assert.NotEqual("Idling", Action(grom));
		// At most 2000 frames (40 s) until the throw ends; within each cycle of 150 frames the
		// player hides at frame 0 and steps back into view at frame 100, e.g. hidden at 0, 150,
		// 300 and visible at 100, 250, 400.
		for (int i = 0; i < 2000 && Action(grom) != "EndThrowingGrenade"; i++)
		{
			// out of its sight and back, so it takes aim anew
			if (i % 150 == 0) PlacePlayer(new Vector3(17.3f, 0, 25));
			if (i % 150 == 100) PlacePlayer(new Vector3(17.4f, 0, 29));
			Host.Frame(0.02f);
		}
		Assert.True(grom.grenadeScript.grenadeRenderer.enabled);
		// A positive dot product of the grenade's velocity with the bot-to-player vector means the
		// grenade travels towards the player, whatever its speed.
		Assert.True(Vector3.Dot(grom.grenade.GetComponent<Rigidbody>().velocity, Player.position - grom.transform.position) > 0);

		// the player's own grenade warns the spec forces: it runs to hide
		Run(1);
		var grenade = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Weapons/Grenade"), grom.transform.position + new Vector3(1.5f, 0.2f, 0), Quaternion.identity);
		grenade.GetComponent<Grenade>().Throw(Vector3.zero);
		Run(1.1f);
		// The queued action is checked rather than the current one, since the bot may still be
		// finishing what it was doing when the grenade lands.
		Assert.Equal("Hiding", grom.nextAction.Method.Name);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BotAnimationLayersItsClipsBlendsWalkAndRunSendsFootstepsAndTurnsItsHead()
	{
		EnterSecondSector();
		GameObject bot = Enemy("Ubot").gameObject;
		PlacePlayer(Vector3.zero);
		var ani = bot.GetComponent<UbotAnimation>();
		Animation clips = ani.thisAnimation;
		// Clip names map, in order, to the layers expected, e.g. Reload and Turn share layer 14
		// and FrontStab sits highest at 20.
		Assert.Equal(new[] { 0, 1, 2, 3, 12, 14, 14, 15, 20 }, new[] { "Stay", "Walk", "Run", "Strafe", "Aim", "Reload", "Turn", "GetHit1", "FrontStab" }.Select(c => clips[c].layer));
		Assert.Equal(AnimationBlendMode.Additive, clips["TiltLeft"].blendMode);
		Assert.True(clips.IsPlaying("Stay"));
		// 9.5 s lets the bot leave its spawn and walk; Walk must play at full weight with Run not
		// playing, and the step sound must have been played.
		Run(9.5f);
		Assert.True(clips.IsPlaying("Walk") && !clips.IsPlaying("Run"));
		Assert.Equal(1f, clips["Walk"].weight);
		Assert.True(bot.GetComponent<AISoundManager>().autoplaySteps);
		Assert.Contains(bot.GetComponent<AudioSource>().played, c => c.name == "Step");

		// From 12 units behind the bot, the radius 15 noise reaches it; the square-head is moved
		// to (12, 0, 39) first.
		PlacePlayer(bot.transform.position + new Vector3(0, 0, -12));
		Enemy("SquareHead").position = new Vector3(12, 0, 39);
		LevelControl.playerWeapon.LoudSphere(15f, 1f);
		Run(0.1f);
		Assert.True(clips.IsPlaying("HearSound"));
		Run(1.4f);
		Assert.True(clips.IsPlaying("Run"));
		Assert.Same(Player, ani.headTarget);
		// The head's target point is the player's position raised by 1.6, and the head's forward
		// must lie within 20 degrees of the direction to it.
		Vector3 toPlayer = Player.position + new Vector3(0, 1.6f, 0) - ani.head.position;
		Assert.True(Vector3.Angle(ani.head.rotation * Vector3.forward, toPlayer) < 20);
	}

	[Fact]
	public void ABotWithoutAStrafeClipMovesSidewaysWithoutAnError()
	{
		StartLevel();
		GameObject bot = Spawn("Thug/Ubot", new Vector3(3, 0, 6), 0);
		StandartUbotAnimations clips = bot.GetComponent<UbotAnimation>().standartAnimations;
		// The clip leaves the Animation and its reference is nulled, so neither is available when
		// the bot moves sideways.
		bot.GetComponent<Animation>().RemoveClip(clips.strafe);
		clips.strafe = null;
		Run(0.1f);
		var agent = bot.GetComponent<NavMeshAgent>();
		for (int i = 0; i < 5; i++)
		{
			// The agent's velocity is set along the bot's right on each of 5 frames, so the motion
			// is purely sideways; Run must play instead, with no error logged.
			agent.velocity = bot.transform.right * 2;
			Host.Frame(0.02f);
		}
		Assert.True(bot.GetComponent<Animation>().IsPlaying("Run"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheBrawlerRunsUpAndHitsThePlayerAndTheAlliesShootItThenHoldTheirGroundInTurretMode()
	{
		EnterEastWing(4);
		var hitGuy = Bot<HitGuy>();
		// 3.5 s lets the brawler reach the player at the corridor's mouth and land a simple
		// attack.
		Run(3.5f);
		Assert.Equal("MakingSimpleAttack", Action(hitGuy));
		Assert.True(PlayerHealth < 100);
		LevelControl.playerDamage.debugImmortal = true;
		PlacePlayer(new Vector3(34, 0, 31));
		// With the player moved to (34, 0, 31), the loop waits at most 750 frames (15 s) for the
		// allies to kill the brawler.
		for (int i = 0; i < 750 && !hitGuy.mainDamageRec.dead; i++) Host.Frame(0.02f);
		Assert.True(hitGuy.mainDamageRec.dead);

		PlacePlayer(new Vector3(21, 0, 31));
		Run(5);
		// The allies' positions after 5 s are their posts; taking the player far off to (45, 0,
		// 25) must put every ally in turret mode and leave each exactly where it stood.
		Vector3[] posts = LevelEastWing.allies.Select(a => a.transform.position).ToArray();
		PlacePlayer(new Vector3(45, 0, 25));
		Run(3);
		Assert.All(LevelEastWing.allies, a => Assert.True(a.turretMode));
		Assert.Equal(posts, LevelEastWing.allies.Select(a => a.transform.position));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AnAllySeesAFartherGangsterInViewPastANearerOneBehindCover()
	{
		EnterEastWing(4);
		SupportBot ally = LevelEastWing.allies[0];
		Vector3 at = ally.transform.position;
		// A 0.4 by 3 by 2 block 1.5 units to the ally's +x side hides the brawler set at +3, while
		// the gangster at -8 stays in view; the ally must pick the farther, visible gangster.
		PlayerScene.Block("Cover", at + new Vector3(1.5f, 1.5f, 0), new Vector3(0.4f, 3, 2));
		Bot<HitGuy>().transform.position = at + new Vector3(3, 0, 0);
		Transform gangster = Enemy("Ubot");
		gangster.position = at + new Vector3(-8, 0, 0);
		Assert.True(ally.InStraightView());
		Assert.Same(gangster, ally.targetObject);
	}

	[Fact]
	public void TheBreakInKnifemanDodgesAFrontStabThenStrikesAndLeapsWhenInTheMood()
	{
		StartLevel();
		PlacePlayer(new Vector3(LevelProps.Lane10, 0, 8));
		Run(0.5f);
		// Searches every object in the host for the first with a MeleeGuyUbotExt.
		var melee = Host.AllObjects().Select(go => go.GetComponent<MeleeGuyUbotExt>()).First(m => m != null);
		InFront(melee);
		Host.Frame(0.02f);
		// Right mouse against a facing knifeman is a front stab; it must dodge, the player's
		// FrontStab state must hold PlayerStabDodge, and the knifeman must keep full health.
		Input.PressKey("mouse 1");
		Run(0.2f);
		Assert.True(melee.aniManager.thisAnimation.IsPlaying("MgFrontStabDodge"));
		Assert.Equal("PlayerStabDodge", LevelControl.player.GetComponent<Animation>()["FrontStab"].clip.name);
		Run(1);
		Assert.Equal(100, melee.mainDamageRec.health);
		Assert.False(melee.mainDamageRec.dead);
		Run(0.6f);
		// After a further 0.6 s it must be in one of its two attack clips and the player hurt.
		Assert.True(melee.aniManager.thisAnimation.IsPlaying("Attack01") || melee.aniManager.thisAnimation.IsPlaying("Attack02"));
		Assert.True(PlayerHealth < 100);

		// the mood rolled by one attack makes the next a leap
		float health = PlayerHealth;
		Vector3 from = melee.transform.position;
		// The mood is forced true and the pursuit restarted, so the next attack is the leap
		// without waiting for a roll; the leap must both hurt the player and move the knifeman.
		melee.inMoodToJump = true;
		melee.StartPursuit();
		Run(0.1f);
		Assert.True(melee.aniManager.thisAnimation.IsPlaying("MgJumpAttack"));
		Run(1.3f);
		Assert.True(PlayerHealth < health);
		Assert.NotEqual(from, melee.transform.position);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ZilShowsItsBarThrowsGrenadesWhenAlarmedAndStabbedDropsAGrenadeStrikesBackAndDiesIntoItsCutscene()
	{
		EnterSecondSector(5);
		PlacePlayer(new Vector3(-24, 0, 25)); // the west wing's trigger wakes it
		Run(0.1f);
		Zil zil = AmbushParts.zil;
		// 1.2 units before Zil along -z, close enough for the stabs that follow.
		PlacePlayer(zil.transform.position - new Vector3(0, 0, 1.2f));
		Run(0.1f);
		GameObject panel = GameObject.Find("/_global/Menu Canvas/BossHealth/Panel");
		Assert.Equal("Zil", panel.transform.Find("BossName").GetComponent<UnityEngine.UI.Text>().text);
		LevelControl.playerWeapon.LoudSphere(15f, 1f);
		// The noise must switch Zil to its panic at once, and within 2.2 s a ZilGrenade clone must
		// exist.
		Assert.Equal("PanicProcess", zil.currentAction.Method.Name);
		Run(2.2f);
		Assert.NotNull(GameObject.Find("ZilGrenade(Clone)"));

		float health = PlayerHealth;
		for (int stab = 1; stab <= 4; stab++)
		{
			Input.PressKey("mouse 1");
			Run(1.8f);
			// Each stab takes 25, so after stabs 1 to 4 health reads 75, 50, 25 and 0, and the
			// bar's fill must equal health divided by 100.
			Assert.Equal(100 - 25 * stab, zil.health);
			Assert.Equal(zil.health / 100, LevelControl.gameGui.bossHealth.fillAmount);
			if (stab == 1)
			{
				Assert.True(PlayerHealth < health);
				// Mask 1 << 10 limits the overlap to layer 10, where after the first stab a
				// grenade must lie within 0.5 of Zil.
				Assert.Contains(Physics.OverlapSphere(zil.transform.position, 0.5f, 1 << 10), c => c.tag == "Grenade");
			}
		}
		// After the fourth stab the bar is hidden at once, while the cutscene appears only after a
		// further 2 s.
		Assert.False(panel.activeSelf);
		Assert.False(AmbushParts.bossCutscene.cutscene.activeSelf);
		Run(2);
		Assert.True(AmbushParts.bossCutscene.cutscene.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ZilWandersAgainAfterItsPanic()
	{
		EnterSecondSector(5);
		PlacePlayer(new Vector3(-24, 0, 25));
		Run(0.1f);
		Zil zil = AmbushParts.zil;
		LevelControl.playerDamage.debugImmortal = true;
		PlacePlayer(zil.transform.position - new Vector3(0, 0, 1.2f));
		Run(0.1f);
		LevelControl.playerWeapon.LoudSphere(15f, 1f);
		Assert.Equal("PanicProcess", zil.currentAction.Method.Name);
		// At most 1000 frames (20 s) until the panic gives way to IdlingProcess; 7 s more must
		// then move Zil from where it stood.
		for (int i = 0; i < 1000 && zil.currentAction.Method.Name != "IdlingProcess"; i++) Host.Frame(0.02f);
		Vector3 from = zil.transform.position;
		Run(7);
		Assert.NotEqual(from, zil.transform.position);
	}

	[Fact]
	public void SquareHeadWandersCalmHearsTheNoiseThenChasesAndStrikesAsEveryonesEnemy()
	{
		EnterSecondSector();
		var squareHead = Enemy("SquareHead").GetComponent<SquareHead>();
		Run(6);
		Assert.Equal("WalkAroundProcess", squareHead.currentAction.Method.Name);
		// After 6 s of wandering it must have left (6, 0, 34), and its tag still marks it as
		// inactive.
		Assert.NotEqual(new Vector3(6, 0, 34), squareHead.transform.position);
		Assert.Equal("EveryonesEnemyInactive", squareHead.tag);
		PlacePlayer(squareHead.transform.position + new Vector3(0, 0, -8));
		LevelControl.playerWeapon.LoudSphere(15f, 1f);
		Assert.Equal("Confusion", squareHead.currentAction.Method.Name);
		Run(1.1f);
		Assert.Equal("EveryonesEnemy", squareHead.tag);
		// As everyone's enemy it may target the player or a gangster bot, so this check and the
		// one after accept either.
		Assert.True(squareHead.targetObject == Player || squareHead.targetObject.GetComponent<Ubot>() != null);
		Run(2.5f);
		Assert.True(PlayerHealth < 100 || squareHead.targetObject != Player);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABomberRunsUpAndBlowsUpOnceHurtingThePlayerAndDyingInItsBlast()
	{
		EnterEastWing(5);
		var bomber = Bot<SquareHeadBomber>();
		PlacePlayer(bomber.transform.position + new Vector3(-10, 0, -4));
		// At most 500 frames (10 s) until the bomber explodes; at that moment its light is on, it
		// is dead and the player already hurt.
		for (int i = 0; i < 500 && !bomber.alreadyExplode; i++) Host.Frame(0.02f);
		Assert.True(bomber.lightObj.gameObject.activeSelf);
		Assert.True(bomber.mainDamageRec.dead);
		float health = PlayerHealth;
		Assert.True(health < 100);
		Run(3);
		Assert.False(bomber.lightObj.gameObject.activeSelf);
		// 3 s later the light is off and health has not fallen further, showing the blast hurt
		// only once.
		Assert.True(PlayerHealth >= health);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ASentryShootsThePlayerInViewAndReprogrammedShootsTheShieldGuyWhoDropsHisShield()
	{
		EnterEastWing(2);
		Sentry sentry = LevelEastWing.sentry;
		Run(1);
		// After 1 s the sentry must be scanning; with the player at (37, 0, 29) in view, it must
		// track and hurt within 1.5 s.
		Assert.Equal("CheckForEnemies", sentry.currentAction.Method.Name);
		PlacePlayer(new Vector3(37, 0, 29));
		Run(1.5f);
		Assert.Equal("TrackEnemy", sentry.currentAction.Method.Name);
		Assert.True(PlayerHealth < 100);

		var shieldGuy = Bot<ShieldGuy>();
		shieldGuy.transform.position = new Vector3(44, 0, 31);
		// From (33.4, 0, 30.3) the use key f reprograms the sentry: green light, tagged as
		// everyone's enemy, objective light off.
		PlacePlayer(new Vector3(33.4f, 0, 30.3f));
		Run(0.2f);
		Input.PressKey("f");
		Run(1);
		Assert.True(sentry.reprogrammed);
		Assert.Equal("EveryonesEnemy", sentry.tag);
		Assert.Equal(Color.green, sentry.redLight.color);
		Assert.False(sentry.transform.Find("ObjectiveLight").gameObject.activeSelf);
		// 8 s for the reprogrammed sentry to target and kill the shield guy at (44, 0, 31), who
		// must drop his shield as a new Shield clone.
		Run(8);
		Assert.Same(shieldGuy.transform, sentry.targetObject);
		Assert.True(shieldGuy.mainDamageRec.dead);
		Assert.False(shieldGuy.shieldRef.activeSelf);
		Assert.NotNull(GameObject.Find("Shield(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ASentryFindsAGangsterInViewPastThePlayerBehindItOrBehindCoverAndHitsOnlyWhatItsShotMeets()
	{
		EnterEastWing(2);
		Sentry sentry = LevelEastWing.sentry;
		Run(0.1f);
		Transform gangster = Enemy("Ubot");
		gangster.position = new Vector3(42, 0, 31);
		PlacePlayer(new Vector3(31, 0, 31));
		// FoundEnemy is called with no frame run, so the choice rests only on the positions just
		// set; the gangster at x = 42 must win over the player at x = 31.
		Assert.True(sentry.FoundEnemy());
		Assert.Same(gangster, sentry.targetObject);

		// A 0.4 by 3 by 1 block at (36.5, 1.5, 29.5) covers the player at (38, 0, 28.5), so the
		// gangster must still be chosen.
		PlayerScene.Block("Cover", new Vector3(36.5f, 1.5f, 29.5f), new Vector3(0.4f, 3, 1));
		PlacePlayer(new Vector3(38, 0, 28.5f));
		Assert.True(sentry.FoundEnemy());
		Assert.Same(gangster, sentry.targetObject);

		// the shield guy steps between the sentry and the player it aims at
		gangster.position = new Vector3(42, 0, 20);
		PlacePlayer(new Vector3(44, 0, 31));
		// The shield guy at x = 39 stands between the sentry and the player at x = 44; a shot
		// fired along +x must hit only what it meets first, so the player keeps 100 health.
		Bot<ShieldGuy>().transform.position = new Vector3(39, 0, 31);
		Assert.True(sentry.FoundEnemy());
		Assert.Same(Player, sentry.targetObject);
		sentry.Fire(Vector3.right);
		Assert.Equal(100, PlayerHealth);
	}

	[Fact]
	public void AHitboxPassesOnItsDamageTimesItsMultiplierAndAShotOffHeadKillsIntoARagdollTheLevelMayRespawn()
	{
		EnterEastWing(6);
		Transform bot = Enemy("Ubot");
		var health = bot.GetComponent<MainDamageReciever>();
		var keeper = Bot<Ubot>();
		Run(1);
		const string head = "metarig/hips/spine/chest/neck/head";
		// A head hit of 10 takes 30 (100 to 70), a multiplier of 3; a thigh hit of 10 takes 5 (70
		// to 65), a multiplier of 0.5; a hip hit whose source is the keeper leaves 65.
		Hit(bot, head, 10);
		Assert.Equal(70, health.health);
		Assert.NotNull(GameObject.Find("BloodOrigin(Clone)"));
		Assert.Equal("GettingHit", bot.GetComponent<Ubot>().currentAction.Method.Name);
		Assert.Contains(bot.GetComponent<AudioSource>().played, c => c.name == "Hit");
		Hit(bot, "metarig/hips/thigh_L", 10);
		Assert.Equal(65, health.health);
		Hit(bot, "metarig/hips", 10, keeper.transform);
		Assert.Equal(65, health.health);

		// 70 on the head, 210 after the multiplier, kills the bot; the keeper takes 40 on its own
		// head and must die too.
		Hit(bot, head, 70);
		Hit(keeper, head, 40);
		Run(0.1f);
		Assert.True(health.dead);
		// A dead bot is expected with its head scaled to 0.01, its chest on layer 12, a
		// non-kinematic hips rigidbody, its Animation off and its weapon hidden.
		Assert.Equal(0.01f, bot.Find(head).localScale.x);
		Assert.NotNull(GameObject.Find("MeatExplosion(Clone)"));
		Assert.Equal(12, bot.Find("metarig/hips/spine/chest").gameObject.layer);
		Assert.False(bot.Find("metarig/hips").GetComponent<Rigidbody>().isKinematic);
		Assert.False(bot.GetComponent<Animation>().enabled);
		Assert.False(bot.GetComponent<Ubot>().weapon.gameObject.activeSelf);
		Assert.True(keeper.mainDamageRec.dead);
		Run(2);
		Assert.True(health.readyToRespawn);
		// Only the sector enemy becomes ready to respawn; the keeper, though dead, does not, so
		// the waiting count is 1.
		Assert.False(keeper.mainDamageRec.readyToRespawn);
		Assert.Equal(1, LevelControl.enemiesWaitingForRespawn);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BattleCamerasSkipTheDeadShowTheTopCameraAndRestartTheLevel()
	{
		EnterEastWing(6);
		AiBattleControl control = LevelEastWing.battle;
		GameObject[] cameras = control.camerasInScene;
		// With camera 1's owner dead, the pick must activate camera 2 alone; once camera 3's owner
		// is dead too, it must land on camera 0.
		cameras[1].transform.root.GetComponent<MainDamageReciever>().Kill();
		control.GetRandomCamera();
		Assert.Equal(new[] { false, false, true, false }, cameras.Select(c => c.activeSelf));
		cameras[3].transform.root.GetComponent<MainDamageReciever>().Kill();
		control.GetRandomCamera();
		Assert.Equal(new[] { true, false, false, false }, cameras.Select(c => c.activeSelf));
		// The top camera turns every soldier camera off.
		control.SetTopCamera();
		Assert.True(control.topCamera.activeSelf);
		Assert.Equal(new[] { false, false, false, false }, cameras.Select(c => c.activeSelf));
		control.RestartLevel();
		Host.Frame(0.02f);
		// A destroyed Unity object converts to false, so this passes once the restart has removed
		// the control; the loaded level is 6 again.
		Assert.False(control);
		Assert.Equal(6, Application.loadedLevel);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BattleCamerasWithEverySoldierDeadKeepToTheTopCamera()
	{
		EnterEastWing(6);
		AiBattleControl control = LevelEastWing.battle;
		foreach (GameObject camera in control.camerasInScene) camera.transform.root.GetComponent<MainDamageReciever>().Kill();
		// With every owner dead, repeated picks must keep the top camera on and all soldier
		// cameras off.
		control.GetRandomCamera();
		Assert.True(control.topCamera.activeSelf);
		control.GetRandomCamera();
		Assert.True(control.topCamera.activeSelf);
		Assert.Equal(new[] { false, false, false, false }, control.camerasInScene.Select(c => c.activeSelf));
	}

	[Fact]
	public void AShotSpringsTheTrapAStabOpensTheCellAndThePrisonKnifemanSitsUpAfterHisMovieOrDiesOnTheFourthHit()
	{
		var said = new System.IO.StringWriter();
		StartLevel(scene: 5);
		// Output is redirected only after the start, so the writer collects what follows, where
		// the movie line is looked for.
		Host.output = said;
		GameObject trap = GameObject.Find("Sector1/Props/Trap");
		// A hit on the trap's DamRec must play its sound, disable its trigger collider and snap
		// the animated trap.
		Hit(trap.transform, "DamRec", 10);
		Assert.True(trap.GetComponent<AudioSource>().isPlaying);
		Assert.False(trap.transform.Find("Trigger").GetComponent<Collider>().enabled);
		Assert.True(trap.transform.Find("TrapAnimated").GetComponent<Animation>().IsPlaying("TrapSnap"));

		PlacePlayer(new Vector3(0, 0, 21));
		Run(0.1f);
		GameObject cell = LevelEastWing.cell, knifeman = LevelEastWing.prisoner;
		PlacePlayer(new Vector3(30.5f, 0, 33.8f));
		Run(0.1f);
		// Right mouse at (30.5, 0, 33.8) must play RickStabLock under the player's BackStab state,
		// open the cell door and hide the lock.
		Input.PressKey("mouse 1");
		Run(0.7f);
		Assert.Equal("RickStabLock", LevelControl.player.GetComponent<Animation>()["BackStab"].clip.name);
		Assert.True(cell.transform.Find("Door").GetComponent<Animation>().IsPlaying("CellDoorOpen"));
		Assert.False(cell.transform.Find("Lock").gameObject.activeSelf);

		// Three hits of 10 on the laid knifeman must not start his death clip; the fourth, after
		// his movie, must, and must also disable his collider.
		for (int hit = 1; hit <= 3; hit++) Hit(knifeman.transform, "DamRec", 10);
		Assert.False(knifeman.transform.Find("MgLaid").GetComponent<Animation>().IsPlaying("Death"));
		PlacePlayer(new Vector3(31.2f, 0, 37.5f));
		Run(1);
		// Pressing f at (31.2, 0, 37.5) plays his movie, after which the sitting form and weapon
		// show and the laid one hides.
		Input.PressKey("f");
		Run(0.1f);
		Assert.Contains("[movie] PrisonMeleeGuy.mp4", said.ToString());
		Assert.True(knifeman.transform.Find("MgSit").gameObject.activeSelf && knifeman.transform.Find("Weapon").gameObject.activeSelf);
		Assert.False(knifeman.transform.Find("MgLaid").gameObject.activeSelf);
		Hit(knifeman.transform, "DamRec", 10);
		Assert.True(knifeman.transform.Find("MgLaid").GetComponent<Animation>().IsPlaying("Death"));
		Assert.False(knifeman.GetComponent<Collider>().enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheFurnaceGlowKeepsToThePlayersHeightAndTheWallGivesBullets()
	{
		EnterEastWing(5);
		PlacePlayer(new Vector3(17.4f, 0, 28.2f));
		Run(0.2f);
		// The glow must stand at x = 40, z = 39 with its height taken from the player's, and f at
		// the wall must fill the auto bullets to their maximum.
		Assert.Equal(new Vector3(40, Player.position.y, 39), LevelEastWing.glow.transform.position);
		Input.PressKey("f");
		Run(1.2f);
		Assert.Equal(LevelControl.playerWeapon.maximumBullets.autoBullets, LevelControl.playerWeapon.bullets);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AnArrowBleedsItsVictimAndGoesWhenTheVictimIsRevived()
	{
		EnterSecondSector();
		Transform bleeder = Enemy("SquareHead");
		// The arrow is attached to the chest with a lifetime of 10 s; after 3 s the victim must
		// have lost health.
		GameObject arrow = LevelScene.Object("Arrow", bleeder.Find("metarig/hips/spine/chest"), Vector3.zero);
		arrow.AddComponent<ArrowBleed>().lifeTime = 10;
		Run(3);
		Assert.True(bleeder.GetComponent<MainDamageReciever>().health < 100);
		// The revive message must remove the arrow within 0.1 s, which the destroyed-object check
		// confirms.
		bleeder.SendMessage("MainRevive");
		Run(0.1f);
		Assert.False(arrow);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ABackOnlyBotSurvivesAFrontStabAndTurns()
	{
		EnterSecondSector();
		var bot = Enemy("Ubot").GetComponent<Ubot>();
		// A back-only bot stabbed from the front must survive and turn to the player as its
		// target.
		bot.stabReaction = StabReactions.BackOnly;
		InFront(bot);
		Run(0.1f);
		Input.PressKey("mouse 1");
		Run(1.6f);
		Assert.False(bot.mainDamageRec.dead);
		Assert.Same(Player, bot.targetObject);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ANoiseIsHeardOnlyWithinItsRadius()
	{
		EnterSecondSector();
		var near = Enemy("Ubot").GetComponent<Ubot>();
		var far = Enemy("SquareHead").GetComponent<SquareHead>();
		PlacePlayer(near.transform.position + new Vector3(0, 0, -6));
		// A radius of 8 from 6 units away reaches the Ubot, while the square-head beyond it must
		// not enter Confusion.
		LevelControl.playerWeapon.LoudSphere(8f, 1f);
		Assert.Equal("Confusion", Action(near));
		Assert.NotEqual("Confusion", far.currentAction.Method.Name);
		Assert.Empty(Host.errors);
	}
}
