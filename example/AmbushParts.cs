using System.Collections.Generic;
using UnityEngine;

// The ambushes and the bosses of the story levels, as a level scene holds them; built into a level scene
// (LevelScene) at a position given, each inside a parent (a sector module: they wake when it shows; a boss
// stands at the root of the scene, as every enemy does).
//   Ambush       AmbushGenerator: the trigger (3 wide), "Spawner1/2" (gType.Ambush: Ambush/HitGuy and
//                Ambush/MeleeGuy) 8 ahead, two cell doors ("CellDoor1/2", CellDoor, their clips
//                CellDoorOpen/Close) 6 ahead, the camera's spot "AmbushCamera" above them and the list
//                Settings/AmbushList, read from its first line once those two stand (HitGuy and MeleeGuy
//                again, then Ambush/ShootGuy, ShieldGuy, Lumberjack: 7 in all)
//   GasStation   GasStationAutospawn: the trigger, "Spawner1/2" (thugs that run at the player) 10 ahead, the
//                list Settings/GasStationList, the boss bar with the time left (120 s), then level 5
//   Sawmill      SawmillAutospawn: the trigger, "Spawner1/2" (thug brawlers) 10 ahead, the cell doors and
//                the sector door "SawmillGate" behind the trigger, the list Settings/SawmillList
//   Corp, Mickey, Tsantsa, Zil   the bosses from Prefabs/Enemies/Bosses: Corp with its death cutscene
//                (VideoCutscene "CorpCutscene"), Mickey with "MicStones" (two piles 4 to its sides) and
//                "MicBarrels" (two points 6 behind them), Tsantsa with "TsantsaPoint" 66 to its west
//                (-x), Zil with its cutscene trigger (BossCutscene)
//   Gangster     a gangster soldier (Thug/Ubot) with a boss bar (BossSettings) whose post-boss object is
//                the cutscene trigger (BossCutscene)
// In levels 2..6 they stand in the west wing of sector 2 (Build): x -60..-15, z 20..44 on its own floor,
// behind a wall at x = -15.75 whose doorway (z 20..25) opens onto the main floor just past the portal. The
// player comes in along z = 22 ("a" from the portal) and walks north ("w") at a part's x into its trigger
// (z = 24); a boss sleeps (inactive) until its Activator there (z = 25) wakes it:
//   level 2  x = -24 Ambush              x = -48 Corp (z 32)
//   level 3  x = -24 Sawmill             x = -48 Mickey (z 36)
//   level 4  x = -20 Tsantsa (z 27)      x = -52 GasStation (its end loads level 5)
//   level 5  x = -24 Zil (z 30)
//   level 6  x = -24 Gangster (z 32)
public static class AmbushParts
{
	public static CellDoor[] cellDoors;
	public static Transform cameraSpot;
	public static VideoCutscene cutscene;
	public static Transform wing;
	public static AmbushGenerator ambush;
	public static SawmillAutospawn sawmill;
	public static GasStationAutospawn gasStation;
	public static Corp corp;
	public static Mickey mickey;
	public static TsantsaRunner tsantsa;
	public static Zil zil;
	public static BossSettings gangster;
	public static CutsceneStartTrigger bossCutscene;

	/// <summary>The hook LevelScene calls: in levels 2..6, the west wing of sector 2 and what the level
	/// holds there (see above).</summary>
	public static void Build(LevelSpec spec)
	{
		if (spec.buildIndex < 2 || spec.buildIndex > 6 || LevelScene.sectors.Length < 2) return;
		wing = LevelScene.Object("WestWing", LevelScene.sectors[1].transform, new Vector3(-38, 0, 30)).transform;
		LevelProps.Floor("WingFloor", wing, new Vector3(-37.5f, -0.5f, 32), new Vector3(45, 1, 24));
		PlayerScene.Block("WingWall", new Vector3(-15.75f, 1.5f, 34.5f), new Vector3(0.5f, 3, 19), wing);
		// the ambushes place and respawn their own enemies: the second sector's own respawn stands aside
		if (spec.buildIndex <= 4) LevelScene.portal.sectorSpawnMethod = spawnTypes.manual;
		switch (spec.buildIndex)
		{
			case 2:
				ambush = BuildAmbush(wing, new Vector3(-24, 0, 24));
				corp = Asleep(BuildCorp(wing, new Vector3(-48, 0, 32)));
				break;
			case 3:
				sawmill = BuildSawmill(wing, new Vector3(-24, 0, 24));
				mickey = Asleep(BuildMickey(wing, new Vector3(-48, 0, 36)));
				break;
			case 4:
				tsantsa = Asleep(BuildTsantsa(wing, new Vector3(-20, 0, 27)));
				gasStation = BuildGasStation(wing, new Vector3(-52, 0, 24));
				break;
			case 5:
				zil = Asleep(Boss<Zil>("Zil", new Vector3(-24, 0, 30)));
				zil.cutscene = BuildBossCutscene(wing, new Vector3(-28, 0, 30)).gameObject;
				break;
			case 6:
				gangster = Asleep(BuildGangster(wing, new Vector3(-24, 0, 32)));
				break;
		}
	}

	public static AmbushGenerator BuildAmbush(Transform parent, Vector3 at)
	{
		GameObject go = LevelScene.Trigger("Ambush", parent, at + Vector3.up, new Vector3(3, 2, 1));
		var ambush = go.AddComponent<AmbushGenerator>();
		ambush.spawners = Spawners(go.transform, at + new Vector3(0, 0, 8), gType.Ambush, firstGen.HitGuy, firstGen.MeleeGuy);
		ambush.spawnListName = "AmbushList";
		cellDoors = CellDoors(go.transform, at + new Vector3(0, 0, 6));
		ambush.doors = new[] { cellDoors[0].transform, cellDoors[1].transform };
		cameraSpot = LevelScene.Object("AmbushCamera", go.transform, at + new Vector3(0, 4, 2)).transform;
		cameraSpot.rotation = Quaternion.Euler(30, 0, 0);
		ambush.cameraTarget = cameraSpot;
		return ambush;
	}

	public static GasStationAutospawn BuildGasStation(Transform parent, Vector3 at)
	{
		GameObject go = LevelScene.Trigger("GasStation", parent, at + Vector3.up, new Vector3(3, 2, 1));
		var gas = go.AddComponent<GasStationAutospawn>();
		gas.spawners = Spawners(go.transform, at + new Vector3(0, 0, 10), gType.Thug, firstGen.Ubot, firstGen.Ubot);
		gas.spawnListName = "GasStationList";
		gas.bossImage = Ui.Sprite("GasStation");
		gas.bossNameCode = "BOSSGASSTATION";
		return gas;
	}

	public static SawmillAutospawn BuildSawmill(Transform parent, Vector3 at)
	{
		GameObject go = LevelScene.Trigger("Sawmill", parent, at + Vector3.up, new Vector3(3, 2, 1));
		var sawmill = go.AddComponent<SawmillAutospawn>();
		sawmill.spawners = Spawners(go.transform, at + new Vector3(0, 0, 10), gType.Thug, firstGen.HitGuy, firstGen.HitGuy);
		sawmill.spawnListName = "SawmillList";
		sawmill.bossImage = Ui.Sprite("Sawmill");
		sawmill.bossNameCode = "BOSSSAWMILL";
		cellDoors = CellDoors(go.transform, at + new Vector3(0, 0, 6));
		sawmill.cellDoors = new[] { cellDoors[0].transform, cellDoors[1].transform };
		sawmill.sectorDoor = LevelScene.Door("SawmillGate", go.transform, at + new Vector3(0, 0, -2), true);
		return sawmill;
	}

	public static Corp BuildCorp(Transform parent, Vector3 at)
	{
		var corp = Boss<Corp>("Corp", at);
		GameObject go = LevelScene.Object("CorpCutscene", parent, at + new Vector3(0, 0, 3), typeof(BoxCollider));
		cutscene = go.AddComponent<VideoCutscene>();
		cutscene.actionAnimation = LevelPlayer.Clip("RickCorpDeath", 1f, WrapMode.Once);
		cutscene.cutsceneName = "CorpDeath";
		corp.cutscene = cutscene;
		return corp;
	}

	public static Mickey BuildMickey(Transform parent, Vector3 at)
	{
		Transform stones = LevelScene.Object("MicStones", parent, at).transform;
		LevelScene.Object("Pile1", stones, at + new Vector3(-4, 0, 0));
		LevelScene.Object("Pile2", stones, at + new Vector3(4, 0, 0));
		Transform barrels = LevelScene.Object("MicBarrels", parent, at).transform;
		LevelScene.Object("Barrels1", barrels, at + new Vector3(-4, 0, 6));
		LevelScene.Object("Barrels2", barrels, at + new Vector3(4, 0, 6));
		return Boss<Mickey>("Mickey", at);
	}

	public static TsantsaRunner BuildTsantsa(Transform parent, Vector3 at)
	{
		LevelScene.Object("TsantsaPoint", parent, at + new Vector3(-66, 0, 0));
		return Boss<TsantsaRunner>("Tsantsa", at);
	}

	/// <summary>What "show" adds about the wing: the clips its doors hold (the cell doors shut, the
	/// sawmill's gate open) and each boss awake: its action and where it stands (x, z).</summary>
	public static List<string> Lines()
	{
		var lines = new List<string>();
		if (wing == null) return lines;
		foreach (Animation a in wing.GetComponentsInChildren<Animation>())
			if (a.GetComponent<CellDoor>() != null || a.GetComponent<SectorDoor>() != null)
				foreach (AnimationState state in a)
					if (state.enabled) lines.Add("[wing] " + a.name + ": " + state.name);
		foreach (ArenaBot bot in new ArenaBot[] { corp, mickey, tsantsa })
			if (bot != null && bot.gameObject.activeSelf) lines.Add(Boss(bot, bot.GetType().Name, bot.currentAction.Method.Name));
		if (zil != null && zil.gameObject.activeSelf) lines.Add(Boss(zil, "Zil", zil.currentAction.Method.Name));
		if (gangster != null && gangster.gameObject.activeSelf) lines.Add(Boss(gangster, "Gangster", gangster.bot.currentAction.Method.Name));
		return lines;
	}

	static string Boss(Component boss, string name, string action)
	{
		Vector3 p = boss.transform.position;
		return "[wing] " + name + ": " + action + " at " + Mathf.Round(p.x) + "," + Mathf.Round(p.z);
	}

	/// <summary>A gangster soldier with a boss bar: its post-boss object is the cutscene trigger.</summary>
	public static BossSettings BuildGangster(Transform parent, Vector3 at)
	{
		var boss = LevelScene.Enemy("Thug/Ubot", null, at, 180).AddComponent<BossSettings>();
		boss.bossNameCode = "BOSS";
		boss.bossImage = Ui.Sprite("BossFace");
		boss.postbossObj = BuildBossCutscene(parent, at + new Vector3(-4, 0, 0)).gameObject;
		return boss;
	}

	/// <summary>"BossCutscene" (inactive until then: one camera looking at the spot, a 3-second clip that
	/// fades the black screen out and stops it) and "BossCutsceneTrigger" above it, started by a message
	/// (triggerMode off), not by a walk.</summary>
	public static CutsceneStartTrigger BuildBossCutscene(Transform parent, Vector3 at)
	{
		GameObject scene = LevelScene.Cutscene("BossCutscene", "BossDeath", parent, at, 0.5f, new Vector3(0, 3, -4));

		GameObject go = LevelScene.Trigger("BossCutsceneTrigger", parent, at + Vector3.up, new Vector3(1, 1.8f, 1));
		bossCutscene = go.AddComponent<CutsceneStartTrigger>();
		bossCutscene.triggerMode = false;
		bossCutscene.cutscene = scene;
		return bossCutscene;
	}

	// ---- parts ----

	/// <summary>A boss asleep (inactive) until the player walks into its "WakeUp" trigger (an Activator)
	/// on its x at z = 25.</summary>
	static T Asleep<T>(T boss) where T : Component
	{
		Vector3 at = boss.transform.position;
		GameObject go = LevelScene.Trigger("WakeUp" + boss.name.Replace("(Clone)", ""), wing, new Vector3(at.x, 1, 25), new Vector3(3, 2, 1));
		go.AddComponent<Activator>().toActivate = new[] { boss.transform };
		boss.gameObject.SetActive(false);
		return boss;
	}

	static T Boss<T>(string kind, Vector3 at) where T : Component
	{
		// a root of the scene: its hitboxes find their MainDamageReciever at the root
		return LevelScene.Enemy("Bosses/" + kind, null, at, 180).GetComponent<T>();
	}

	static Transform[] Spawners(Transform parent, Vector3 at, gType type, firstGen first, firstGen second)
	{
		Transform holder = LevelScene.Object("Spawners", parent, at).transform;
		var spawners = new[] { LevelScene.EnemySpawner(holder, "Spawner1", Vector3.zero, type), LevelScene.EnemySpawner(holder, "Spawner2", Vector3.zero, type) };
		spawners[0].transform.position = at + new Vector3(-2, 0, 0);
		spawners[1].transform.position = at + new Vector3(2, 0, 0);
		spawners[0].firstGeneration = first;
		spawners[1].firstGeneration = second;
		foreach (EnemySpawner s in spawners)
		{
			s.transform.rotation = Quaternion.Euler(0, 180, 0);
			s.enemyStartsFrom = type == gType.Thug ? startAction.Run : startAction.Idle;
		}
		return new[] { spawners[0].transform, spawners[1].transform };
	}

	static CellDoor[] CellDoors(Transform parent, Vector3 at)
	{
		var doors = new CellDoor[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject go = LevelScene.Object("CellDoor" + (i + 1), parent, at + new Vector3(i * 4 - 2, 0, 0), typeof(MeshRenderer));
			var animation = go.AddComponent<Animation>();
			animation.clips = new[] { LevelPlayer.Clip("CellDoorOpen", 1f, WrapMode.ClampForever), LevelPlayer.Clip("CellDoorClose", 1f, WrapMode.ClampForever) };
			animation.playAutomatically = false;
			doors[i] = go.AddComponent<CellDoor>();
		}
		return doors;
	}
}
