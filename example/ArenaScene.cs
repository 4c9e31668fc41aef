using UnityEngine;

// The arena scene (build index 7, "Arena"), built in code from the story level's parts (LevelScene) with an
// arena LevelSpec (levelIsArena: SceneParams loads the experience, InGameGUI sets up the arena HUD and the
// store's terminal), and what only the arena holds:
//   ArenaWaveGenerator   the waves: its spawners "Spawners/Spawner1..2" (gType.Arena, each placing an
//                        Arena/MeleeGuy when a wave starts), the store's "Terminal" (the player uses it with
//                        the action key; it stands right behind the player's start) and "SupportSpawn"
//                        where bought support appears
//   TurretPost           a BotTurretMode trigger: a Swat ally that walks in holds its ground there
//   AmmoPickup           the ammunition pickup (ArenaAmmoPickUp) that shows up now and then
//   Sawmill              the press: its two levers (ARENAPressActivate), its light "PressLight", and "Press"
//                        (ARENAsawmillPress) whose clip lowers "Press/Plate", a KillingWood trigger
// The player starts at the origin looking along +z; the enemies come from z = 20.
public static class ArenaScene
{
	public static ArenaWaveGenerator waves;
	public static Transform[] spawners;
	public static ArenaTerminalAction terminal;
	public static Transform supportSpawn;
	public static BotTurretMode turretPost;
	public static ArenaAmmoPickUp ammo;
	public static ARENAsawmillPress press;
	public static ARENAPressActivate lever;
	public static Transform plate;

	/// <summary>The arena's _SceneParameters: the first pistol (slot 2), a magazine and a half, no
	/// respawn of LevelControl's own (the waves place the enemies).</summary>
	public static LevelSpec Spec()
	{
		return new LevelSpec
		{
			buildIndex = Scenes.Arena,
			sceneName = "Arena",
			levelIsArena = true,
			givePrimaryWeapon = 1,
			startmm42 = 18,
			respawnType = spawnTypes.manual,
			levelMusic = "ArenaMusic",
			actionMusic = "ArenaAction",
		};
	}

	public static void Build()
	{
		Build(Spec());
	}

	public static void Build(LevelSpec spec)
	{
		LevelScene.spec = spec;
		ScreenReport.extra = LevelHud.Lines;
		LevelScene.BuildPlayer(spec);
		LevelScene.BuildSceneParams(spec);
		LevelScene.BuildGlobal();
		LevelScene.BuildLoadScreen();
		LevelScene.BuildGeometry();
		LevelScene.BuildSectors(1);
		BuildWaves();
		BuildTurretPost();
		BuildAmmoPickup();
		BuildPress();
		LevelScene.BuildBounds();
	}

	/// <summary>"ArenaWaveGenerator" with its spawners, terminal and support spawn point.</summary>
	public static ArenaWaveGenerator BuildWaves()
	{
		GameObject go = LevelScene.Object("ArenaWaveGenerator", null, Vector3.zero);
		Transform holder = LevelScene.Object("Spawners", go.transform, Vector3.zero).transform;
		spawners = new[]
		{
			Spawner(holder, "Spawner1", new Vector3(-6, 0, 20)),
			Spawner(holder, "Spawner2", new Vector3(6, 0, 20)),
		};
		GameObject action = Action("Terminal", go.transform, new Vector3(0, 1, -0.8f), new Vector3(1, 2, 0.6f), "USETERMINAL");
		terminal = action.AddComponent<ArenaTerminalAction>();
		supportSpawn = LevelScene.Object("SupportSpawn", go.transform, new Vector3(3, 0, 3)).transform;
		waves = go.AddComponent<ArenaWaveGenerator>();
		waves.spawners = spawners;
		return waves;
	}

	static Transform Spawner(Transform holder, string name, Vector3 position)
	{
		EnemySpawner spawner = LevelScene.EnemySpawner(holder, name, position, gType.Arena);
		spawner.transform.rotation = Quaternion.Euler(0, 180, 0);
		spawner.firstGeneration = firstGen.MeleeGuy;
		spawner.generationLimit = 1;
		return spawner.transform;
	}

	/// <summary>"TurretPost": the BotTurretMode trigger, left of the start.</summary>
	public static BotTurretMode BuildTurretPost()
	{
		turretPost = LevelScene.Trigger("TurretPost", null, new Vector3(-8, 1, 4), new Vector3(3, 2, 3)).AddComponent<BotTurretMode>();
		return turretPost;
	}

	/// <summary>"AmmoPickup": an item (tag Ammo, layer 10) with its "ObjectiveLight".</summary>
	public static ArenaAmmoPickUp BuildAmmoPickup()
	{
		GameObject go = LevelScene.Trigger("AmmoPickup", null, new Vector3(4, 0.2f, -3), new Vector3(0.5f, 0.4f, 0.5f));
		go.tag = "Ammo";
		go.layer = 10;
		go.AddComponent<MeshRenderer>();
		LevelScene.Object("ObjectiveLight", go.transform, go.transform.position + Vector3.up, typeof(Light));
		ammo = go.AddComponent<ArenaAmmoPickUp>();
		return ammo;
	}

	/// <summary>"Sawmill": the press and its levers, right of the start. The press clip "PressDown" lowers
	/// the plate from 3 to 0.3 and back up in 4 s; under it is the enemies' path at x = -10.</summary>
	public static ARENAsawmillPress BuildPress()
	{
		Transform sawmill = LevelScene.Object("Sawmill", null, new Vector3(-10, 0, 10)).transform;
		GameObject pressObject = LevelScene.Object("Press", sawmill, sawmill.position);
		plate = LevelScene.Trigger("Plate", pressObject.transform, sawmill.position + new Vector3(0, 3, 0), new Vector3(3, 0.4f, 3)).transform;
		plate.gameObject.AddComponent<KillingWood>();
		var body = plate.gameObject.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		AnimationClip down = LevelPlayer.Clip("PressDown", 4f, WrapMode.Once);
		down.SetCurve("Plate", typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0, 3), new Keyframe(1.5f, 0.3f), new Keyframe(2.5f, 0.3f), new Keyframe(4, 3)));
		var animation = pressObject.AddComponent<Animation>();
		animation.clip = down;
		animation.clips = new[] { down };
		animation.playAutomatically = false;
		press = pressObject.AddComponent<ARENAsawmillPress>();
		press.pressAni = animation;
		press.qi = LevelScene.Object("PressLight", sawmill, sawmill.position + new Vector3(3, 2, -3), typeof(Light));
		AnimationClip pull = LevelPlayer.Clip("RickPullLever", 1f, WrapMode.Once);
		lever = Lever("Lever1", sawmill, sawmill.position + new Vector3(3, 1, -3), pull);
		press.trigger01 = lever.GetComponent<Collider>();
		press.trigger02 = Lever("Lever2", sawmill, sawmill.position + new Vector3(-3, 1, -3), pull).GetComponent<Collider>();
		return press;
	}

	static ARENAPressActivate Lever(string name, Transform parent, Vector3 position, AnimationClip pull)
	{
		var lever = Action(name, parent, position, new Vector3(0.6f, 2, 0.6f), "USEPRESS").AddComponent<ARENAPressActivate>();
		lever.actionAnimation = pull;
		lever.press = press;
		return lever;
	}

	/// <summary>Something the player uses with the action key: a trigger on the items layer tagged
	/// Action, with the prompt's code in its Description.</summary>
	static GameObject Action(string name, Transform parent, Vector3 position, Vector3 size, string prompt)
	{
		GameObject go = LevelScene.Trigger(name, parent, position, size);
		go.tag = "Action";
		go.layer = 10;
		go.AddComponent<Description>().descriptionCode = prompt;
		return go;
	}
}
