using UnityEngine;

// The ambushes and the bosses of the story levels, as a level scene holds them; built into a level scene
// (LevelScene) at a position given, each inside a parent (a sector module: they wake when it shows; a boss
// stands at the root of the scene, as every enemy does).
//   Ambush       AmbushGenerator: the trigger (3 wide), "Spawner1/2" (gType.Ambush: Ambush/HitGuy and
//                Ambush/MeleeGuy) 8 ahead, two cell doors ("CellDoor1/2", CellDoor, their clips
//                CellDoorOpen/Close) 6 ahead, the camera's spot "AmbushCamera" above them and the list
//                Settings/AmbushList (then Ambush/ShootGuy, ShieldGuy, Lumberjack)
//   GasStation   GasStationAutospawn: the trigger, "Spawner1/2" (thugs that run at the player) 10 ahead, the
//                list Settings/GasStationList, the boss bar with the time left (120 s), then level 5
//   Sawmill      SawmillAutospawn: the trigger, "Spawner1/2" (thug brawlers) 10 ahead, the cell doors and
//                the sector door "SawmillGate" behind the trigger, the list Settings/SawmillList
//   Corp, Mickey, Tsantsa   the bosses from Prefabs/Enemies/Bosses: Corp with its death cutscene
//                (VideoCutscene "CorpCutscene"), Mickey with "MicStones" (two piles 4 to its sides) and
//                "MicBarrels" (two points 6 behind them), Tsantsa with "TsantsaPoint" 66 ahead of it
public static class AmbushParts
{
	public static CellDoor[] cellDoors;
	public static Transform cameraSpot;
	public static VideoCutscene cutscene;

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
		LevelScene.Object("TsantsaPoint", parent, at + new Vector3(0, 0, 66));
		return Boss<TsantsaRunner>("Tsantsa", at);
	}

	// ---- parts ----

	static T Boss<T>(string kind, Vector3 at) where T : Component
	{
		var prefab = (GameObject)Resources.Load("Prefabs/Enemies/Bosses/" + kind, typeof(GameObject));
		// a root of the scene: its hitboxes find their MainDamageReciever at the root
		return ((GameObject)Object.Instantiate(prefab, at, Quaternion.Euler(0, 180, 0))).GetComponent<T>();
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
