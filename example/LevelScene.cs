using UnityEngine;
using UnityEngine.UI;

// A story level scene (build indices 1..6, "Level1".."Level6"), built in code as the scene file holds it:
//   Player             the player and its rig (LevelPlayer); built first, see BuildPlayer
//   _SceneParameters   SceneParams: scene name, sectors, player spawners, patrol points, loadout, music
//   _global            LevelControl, InGameGUI, ObjectPools, the HUD, the joystick, the music, the menus (LevelGui)
//   LoadScreenCanvas   SplashScreen: the loading picture that fades out at the start
//   Geometry           the floor (layer 9, what the player stands on and the fall check looks for)
//   Sector1, Sector2   the sector modules, each with "Spawners" (EnemySpawner markers); Sector1 also
//                      holds its note and music triggers
//   Doors              the sector doors the portal closes and opens
//   Portals            the MidSectorPortal between sector 1 and sector 2
//   Sector1, Sector2   also the story parts: the sectors' enemies, messages, diary, cutscenes, conveyor,
//                      ambush, and the pause menu's extra buttons (LevelStory)
//   Sector1/Props      the props yard east of the start and, in level 1, the tutorial west (LevelProps)
//   Sector1/Items      things lying behind the start (x = 0, z = -3.5..-9.5) to be taken: a weapon,
//                      ammunition, a grenade, a health pack, and the ammunition crate (PlayerScene)
// Sector 1 runs along +z from the start; its triggers, in the order the player meets them: the first
// objective (at the start), an info note, the action music; the door into sector 2 stands at z = 18 and
// the portal just past it at z = 21 (sector 2 runs from z = 20).
// Past the door out of sector 2 (z = 38) lies the exit (BuildExit): a walkway between two pits to the
// level's end (z = 67), which loads the next level (LevelSpec.nextLevel). Last, every floor's open edges
// get invisible walls (BuildBounds).
// The parts are separate methods so that other scenes (the arena) can reuse them; the objects made are
// kept in the public fields below.
public static class LevelScene
{
	public static LevelSpec spec;
	public static GameObject player;
	public static GameObject sceneParameters;
	public static SceneParams sceneParams;
	public static GameObject global;
	public static LevelControl levelControl;
	public static InGameGUI gameGui;
	public static GameObject loadScreen;
	public static GameObject[] sectors;
	public static Transform playerSpawners;
	public static Transform patrolPoints;
	public static SectorDoor[] doors;
	public static MidSectorPortal portal;

	public const float SectorLength = 20f;

	/// <summary>The builder of the scene loaded: Application.loadedLevel picks the level.</summary>
	public static void Build()
	{
		Build(LevelSpec.Story(Application.loadedLevel));
	}

	public static void Build(LevelSpec levelSpec)
	{
		spec = levelSpec;
		ScreenReport.extra = LevelHud.Lines;
		BuildPlayer(spec);
		BuildSceneParams(spec);
		BuildGlobal();
		BuildLoadScreen();
		BuildGeometry();
		BuildSectors(2);
		BuildTriggers();
		BuildDoorsAndPortal();
		BuildExit(spec);
		LevelStory.Build();
		LevelEastWing.Build(spec);
		LevelProps.Build(spec);
		AmbushParts.Build(spec);
		PlayerScene.BuildItems(sectors[0].transform);
		BuildBounds();
	}

	/// <summary>"Player". The engine calls Awake, then Start, in the order the components were added:
	/// WeaponController.Start (which re-finds the rig's bones and fills slots 0 and 1) must run before
	/// LevelControl.Start (which loads the saved or the scene's weapons into the next slots), so the
	/// player is built before "_global".</summary>
	public static GameObject BuildPlayer(LevelSpec levelSpec)
	{
		player = LevelPlayer.Build(levelSpec.playerPosition, levelSpec.playerYaw);
		return player;
	}

	/// <summary>"_SceneParameters" with the scene's settings. Built before "_global": SceneParams.Awake
	/// sets the arena flag that InGameGUI.Awake reads. The sectors, spawners and patrol points are
	/// given to it by BuildSectors.</summary>
	public static SceneParams BuildSceneParams(LevelSpec levelSpec)
	{
		sceneParameters = new GameObject("_SceneParameters");
		sceneParams = sceneParameters.AddComponent<SceneParams>();
		sceneParams.levelIsArena = levelSpec.levelIsArena;
		sceneParams.sceneName = levelSpec.sceneName;
		sceneParams.respawnType = levelSpec.respawnType;
		sceneParams.respawnTime = levelSpec.respawnTime;
		sceneParams.spawnByFurtherSpawner = levelSpec.spawnByFurtherSpawner;
		sceneParams.givePrimaryWeapon = levelSpec.givePrimaryWeapon;
		sceneParams.giveSecondaryWeapon = levelSpec.giveSecondaryWeapon;
		sceneParams.startshells = levelSpec.startshells;
		sceneParams.startmm42 = levelSpec.startmm42;
		sceneParams.startbullets = levelSpec.startbullets;
		sceneParams.startArrows = levelSpec.startArrows;
		sceneParams.startSubGrenades = levelSpec.startSubGrenades;
		sceneParams.maxMm42 = levelSpec.maxMm42;
		sceneParams.maxShells = levelSpec.maxShells;
		sceneParams.maxBullets = levelSpec.maxBullets;
		sceneParams.maxGrenades = levelSpec.maxGrenades;
		if (levelSpec.levelMusic != null) sceneParams.levelMusic = new AudioClip { name = levelSpec.levelMusic };
		if (levelSpec.actionMusic != null) sceneParams.actionMusic = new AudioClip { name = levelSpec.actionMusic };
		playerSpawners = Object("PlayerSpawners", sceneParameters.transform, Vector3.zero).transform;
		patrolPoints = Object("PatrolPoints", sceneParameters.transform, Vector3.zero).transform;
		sceneParams.levelPatrolPoints = patrolPoints;
		return sceneParams;
	}

	/// <summary>"_global" (LevelGui.BuildGlobal).</summary>
	public static GameObject BuildGlobal()
	{
		global = LevelGui.BuildGlobal();
		levelControl = global.GetComponent<LevelControl>();
		gameGui = global.GetComponent<InGameGUI>();
		// a phone's build of the scene has the joystick in touch mode (the touch pad turns the camera)
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			global.GetComponentInChildren<UniversalJoystick>().touchTheScreen = true;
		return global;
	}

	/// <summary>"LoadScreenCanvas": SplashScreen with "Black" holding the black image, the level's
	/// picture and the loading text; one picture per build index.</summary>
	public static SplashScreen BuildLoadScreen()
	{
		loadScreen = Ui.Object("LoadScreenCanvas", null, typeof(RectTransform));
		var splash = loadScreen.AddComponent<SplashScreen>();
		Ui.SplashPanel(loadScreen.transform, out splash.blackImg, out splash.picture, out splash.text);
		splash.levelSplashes = Ui.Splashes();
		return splash;
	}

	/// <summary>"Geometry": the floor under both sectors, on layer 9 (the ground the fall check and
	/// the weapons' sight tests look for).</summary>
	public static GameObject BuildGeometry()
	{
		GameObject geometry = Object("Geometry", null, Vector3.zero);
		GameObject floor = Object("Floor", geometry.transform, new Vector3(0, -0.5f, SectorLength - 5), typeof(BoxCollider), typeof(MeshRenderer));
		floor.layer = 9;
		floor.GetComponent<BoxCollider>().size = new Vector3(30, 1, SectorLength * 2 + 10);
		return geometry;
	}

	/// <summary>The sector modules "Sector1".."SectorN" (SceneParams.sectorModules, indexed from 0;
	/// LevelControl shows one at a time): each holds "Spawners" with its enemy spawners, and has a patrol
	/// group "PatrolPoints/<sector index>" with one route of three points. A level starts in sector 0
	/// where the player stands; the player spawners are the starts of sectors 1.. (playerSpawners[n-1]
	/// for sector n, used when a level starts from a chosen sector).</summary>
	public static GameObject[] BuildSectors(int count)
	{
		sectors = new GameObject[count];
		var spawnerList = new Transform[count - 1];
		for (int i = 0; i < count; i++)
		{
			float z = i * SectorLength;
			GameObject sector = Object("Sector" + (i + 1), null, new Vector3(0, 0, z));
			Transform spawners = Object("Spawners", sector.transform, sector.transform.position).transform;
			EnemySpawner(spawners, "Spawner1", new Vector3(-6, 0, 10), gType.Thug);
			EnemySpawner(spawners, "Spawner2", new Vector3(6, 0, 14), i == 0 ? gType.Spec : gType.Neutral);
			EnemySpawner(spawners, "Spawner3", new Vector3(0, 0, 17), gType.Thug).generateOnly = true;
			sectors[i] = sector;

			Transform route = Object("Route0", Object("" + i, patrolPoints, Vector3.zero).transform, Vector3.zero).transform;
			for (int p = 0; p < 3; p++)
				Object("Point" + p, route, new Vector3(p * 4 - 4, 0, z + 8 + p * 3));
			if (i == 0) continue;

			// a spawner marker lies as imported (rotated -90 about x): LevelControl turns it back by 90
			GameObject spawn = Object("Sector" + (i + 1), playerSpawners, new Vector3(0, 0, z + 2));
			spawn.transform.rotation = Quaternion.Euler(-90, 0, 0);
			spawnerList[i - 1] = spawn.transform;
		}
		sceneParams.sectorModules = sectors;
		sceneParams.playerSpawners = spawnerList;
		return sectors;
	}

	/// <summary>The triggers of sector 1: the first objective where the player starts (an
	/// AddObjective), an info note (InfoTrigger) and the action music (MusicTrigger). The codes are
	/// in the level's text table (Languages/<sceneName>English).</summary>
	public static void BuildTriggers()
	{
		Transform sector = sectors[0].transform;
		GameObject objective = Trigger("ObjectiveTrigger", sector, new Vector3(0, 1, 0), new Vector3(3, 2, 3));
		objective.AddComponent<AddObjective>().objCode = "OBJSTART";
		GameObject info = Trigger("InfoTrigger", sector, new Vector3(0, 1, 7), new Vector3(10, 2, 1));
		info.AddComponent<InfoTrigger>().noteCode = "NOTEPASSAGE";
		GameObject music = Trigger("MusicTrigger", sector, new Vector3(0, 1, 13), new Vector3(10, 2, 1));
		music.AddComponent<MusicTrigger>().startAction = true;
	}

	/// <summary>"Doors": the door from sector 1 into sector 2 (open from the start, closed behind the
	/// player at the portal) and the door out of sector 2 (opened at the portal); "Portals": the
	/// portal that moves the level on to sector 2 and saves the checkpoint.</summary>
	public static void BuildDoorsAndPortal()
	{
		Transform holder = Object("Doors", null, Vector3.zero).transform;
		doors = new[]
		{
			Door("Door12", holder, new Vector3(0, 0, SectorLength - 2), true),
			Door("Door2Exit", holder, new Vector3(0, 0, SectorLength * 2 - 2), false),
		};
		Transform portals = Object("Portals", null, Vector3.zero).transform;
		GameObject go = Trigger("Portal12", portals, new Vector3(0, 1, SectorLength + 1), new Vector3(30, 2, 1));
		portal = go.AddComponent<MidSectorPortal>();
		portal.nextSector = 1;
		portal.prevSectorDoor = doors[0];
		portal.nextSectorDoor = doors[1];
		portal.nextSectorSpawnDelay = (int)spec.respawnTime;
		portal.sectorSpawnMethod = spec.respawnType;
	}

	/// <summary>The exit area past Door2Exit (z = 40..70, in "Geometry"): "ExitFloor" behind the door, then
	/// "ExitWalk" along x = 0 (x = -5..5) between two pits to "ExitEnd" (z = 64..70), where the level ends
	/// (BuildLevelEnd, in sector 2, at z = 67). The pits (z = 46..64) are falls: PlayerStateMachine counts
	/// the drop from where the fall starts (half a second after leaving the ground), 6 health a unit past
	/// 3 units, and kills at 100: "LowFloor" (x = -15..-5) lies 8 below, a drop that hurts; "DeepFloor"
	/// (x = 5..15) lies 30 below, a drop that kills.</summary>
	public static void BuildExit(LevelSpec levelSpec)
	{
		Transform geometry = GameObject.Find("Geometry").transform;
		float z = SectorLength * 2;
		LevelProps.Floor("ExitFloor", geometry, new Vector3(0, -0.5f, z + 3), new Vector3(30, 1, 6));
		LevelProps.Floor("ExitWalk", geometry, new Vector3(0, -0.5f, z + 15), new Vector3(10, 1, 18));
		LevelProps.Floor("ExitEnd", geometry, new Vector3(0, -0.5f, z + 27), new Vector3(30, 1, 6));
		LevelProps.Floor("LowFloor", geometry, new Vector3(-10, -8.5f, z + 15), new Vector3(10, 1, 18));
		LevelProps.Floor("DeepFloor", geometry, new Vector3(10, -30.5f, z + 15), new Vector3(10, 1, 18));
		BuildLevelEnd(sectors[sectors.Length - 1].transform, new Vector3(0, 1, z + 27), levelSpec);
	}

	/// <summary>"LevelEnd", a trigger across the end of the exit: the level ends by a movie (VideoCutscene
	/// with loadLevel) or by a cutscene (CutsceneStartTrigger with isLevelEnd and nextLevel, playing
	/// "EndCutscene": a fade and a camera), and the next scene of the spec loads.</summary>
	public static GameObject BuildLevelEnd(Transform sector, Vector3 position, LevelSpec levelSpec)
	{
		GameObject go = Trigger("LevelEnd", sector, position, new Vector3(30, 2, 1));
		if (levelSpec.endsWithMovie)
		{
			var movie = go.AddComponent<VideoCutscene>();
			movie.isTrigger = true;
			movie.actionAnimation = LevelPlayer.Clip("RickWatch", 1f, WrapMode.Once);
			movie.cutsceneName = levelSpec.sceneName + "End";
			movie.loadLevel = levelSpec.nextLevel;
			return go;
		}
		GameObject cutscene = Cutscene("EndCutscene", "LevelEndCutscene", sector, position + new Vector3(0, 0, 2), 1, new Vector3(0, 3, 2));
		var end = go.AddComponent<CutsceneStartTrigger>();
		end.cutscene = cutscene;
		end.catchEndOfCutscene = true;
		end.destroyEnemies = true;
		end.isLevelEnd = true;
		end.nextLevel = levelSpec.nextLevel;
		return go;
	}

	/// <summary>"Bounds" (in "Geometry"): invisible walls, 4 high, along the open edges of every floor (a
	/// layer-9 box no more than 1 thick and at least 2 across), so that no one falls off the level; they are
	/// on layer 2 (Ignore Raycast), so they stop the player and shots but not sight or the fall check. An edge
	/// stays open where another floor lies just beyond it no more than a step (0.5) higher: the passage to a
	/// floor that touches it, or the drop onto a lower one. Built last, over every floor the scene holds.</summary>
	public static GameObject BuildBounds()
	{
		var floors = new System.Collections.Generic.List<Bounds>();
		foreach (GameObject go in Host.AllObjects())
		{
			var box = go.GetComponent<BoxCollider>();
			if (go.layer != 9 || box == null || box.isTrigger || !box.enabled) continue;
			Bounds b = box.bounds;
			if (b.size.y <= 1 && b.size.x >= 2 && b.size.z >= 2) floors.Add(b);
		}
		GameObject bounds = Object("Bounds", GameObject.Find("Geometry").transform, Vector3.zero);
		foreach (Bounds floor in floors)
			for (int side = 0; side < 4; side++)
			{
				bool alongX = side < 2; // the edges at min z and max z run along x
				float outward = side % 2 == 0 ? -1 : 1;
				float edge = alongX ? (outward < 0 ? floor.min.z : floor.max.z) : (outward < 0 ? floor.min.x : floor.max.x);
				float probe = edge + outward * 0.05f;
				var open = new System.Collections.Generic.List<Vector2>();
				foreach (Bounds other in floors)
				{
					float lo = alongX ? other.min.z : other.min.x, hi = alongX ? other.max.z : other.max.x;
					if (other.max.y <= floor.max.y + 0.5f && probe >= lo && probe <= hi)
						open.Add(alongX ? new Vector2(other.min.x, other.max.x) : new Vector2(other.min.z, other.max.z));
				}
				open.Sort((a, b) => a.x.CompareTo(b.x));
				float from = alongX ? floor.min.x : floor.min.z, to = alongX ? floor.max.x : floor.max.z;
				foreach (Vector2 gap in open)
				{
					if (gap.x > from) Wall(bounds.transform, floor, alongX, edge + outward, from, Mathf.Min(gap.x, to));
					from = Mathf.Max(from, gap.y);
				}
				if (to > from) Wall(bounds.transform, floor, alongX, edge + outward, from, to);
			}
		return bounds;
	}

	static void Wall(Transform parent, Bounds floor, bool alongX, float at, float from, float to)
	{
		if (to - from < 0.01f) return;
		float middle = (from + to) / 2;
		Vector3 center = alongX ? new Vector3(middle, floor.max.y + 2, at) : new Vector3(at, floor.max.y + 2, middle);
		Vector3 size = alongX ? new Vector3(to - from, 4, 2) : new Vector3(2, 4, to - from); // thick: a push into it comes back out
		GameObject wall = Object("Bound", parent, center, typeof(BoxCollider));
		wall.layer = 2;
		wall.GetComponent<BoxCollider>().size = size;
	}

	// ---- parts ----

	/// <summary>A prefab of Prefabs/Enemies placed in the scene, facing along the yaw given (with no
	/// parent, a root of the scene).</summary>
	public static GameObject Enemy(string kind, Transform parent, Vector3 position, float yaw)
	{
		var prefab = (GameObject)Resources.Load("Prefabs/Enemies/" + kind, typeof(GameObject));
		var go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, Quaternion.Euler(0, yaw, 0));
		if (parent != null) go.transform.SetParent(parent, true);
		return go;
	}

	/// <summary>A cutscene (inactive until started): a 3-second clip that fades the black screen out and
	/// stops it, and one camera "Camera0" at the offset.</summary>
	public static GameObject Cutscene(string name, string clipName, Transform parent, Vector3 at, float fade, Vector3 cameraOffset)
	{
		GameObject cutscene = Object(name, parent, at);
		var animation = cutscene.AddComponent<Animation>();
		AnimationClip clip = LevelPlayer.Clip(clipName, 3f, WrapMode.Once);
		clip.AddEvent(new AnimationEvent { time = 0.1f, functionName = "ScreenFadeOut", floatParameter = fade });
		clip.AddEvent(new AnimationEvent { time = 2.9f, functionName = "StopCutscene" });
		animation.clip = clip;
		animation.clips = new[] { clip };
		animation.playAutomatically = false;
		var manager = cutscene.AddComponent<CutsceneManager>();
		manager.disableControls = true;
		GameObject camera = Object("Camera0", cutscene.transform, at + cameraOffset, typeof(Camera));
		camera.SetActive(false);
		manager.cutsceneCameras = new[] { camera.GetComponent<Camera>() };
		cutscene.SetActive(false);
		return cutscene;
	}

	public static GameObject Object(string name, Transform parent, Vector3 position, params System.Type[] components)
	{
		var go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.position = position;
		return go;
	}

	/// <summary>An enemy spawn marker: its mesh (hidden by EnemySpawner.Awake) and the spawner.</summary>
	public static EnemySpawner EnemySpawner(Transform spawners, string name, Vector3 localPosition, gType type)
	{
		GameObject go = Object(name, spawners, Vector3.zero, typeof(MeshRenderer));
		go.transform.localPosition = localPosition;
		var spawner = go.AddComponent<EnemySpawner>();
		spawner.generationType = type;
		spawner.generationLimit = 2;
		spawner.firstGeneration = firstGen.None;
		return spawner;
	}

	/// <summary>A trigger box at a world position, on layer 1, which the player's shots pass through.</summary>
	public static GameObject Trigger(string name, Transform parent, Vector3 position, Vector3 size)
	{
		GameObject go = Object(name, parent, position, typeof(BoxCollider));
		go.layer = 1;
		var box = go.GetComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
		return go;
	}

	/// <summary>A sector door: its open and close clips and its sound.</summary>
	public static SectorDoor Door(string name, Transform parent, Vector3 position, bool openAtStart)
	{
		GameObject go = Object(name, parent, position, typeof(MeshRenderer), typeof(AudioSource));
		go.GetComponent<AudioSource>().playOnAwake = false;
		var animation = go.AddComponent<Animation>();
		animation.clips = new[]
		{
			LevelPlayer.Clip("BigDoorOpen", 2f, WrapMode.ClampForever),
			LevelPlayer.Clip("BigDoorClose", 1f, WrapMode.ClampForever),
		};
		animation.playAutomatically = false;
		var door = go.AddComponent<SectorDoor>();
		door.doorSound = new AudioClip { name = "DoorSound" };
		door.autoOpen = openAtStart;
		return door;
	}
}
