using UnityEngine;

// The story parts of a level scene that LevelScene's builders leave out: the enemies the sectors'
// spawners make (LevelSpec.sectorEnemies), the messages, the diary, the cutscenes, the conveyor, the
// restart zone, the ambush, the calm music, and the pause menu's quality, frame-rate and next-level
// buttons. Built by LevelScene.Build after the rest, off the straight path from the start to the
// portal (along x = 0), so a walk along +z meets only LevelScene's own triggers. The camera trigger
// and the restart zone take any body that enters (their scripts test no layer).
//   Sector1, east row (z = 0, the player walks there with "d", 5 units a second; the yard of
//   LevelProps begins at x = 14):
//     x = 3.5  SmsTrigger      SMSTrigger, a plain message
//     x = 5.5  MmsTrigger      AddSmsTrigger with a picture: a message with a photo
//     x = 8    NoteStand       an action beside the row (z = 0.8; tag Action, layer 10, found within
//                              0.6 units): AddNoteAction, adds a note
//     x = 10.5 Diary           an action beside the row: ReadDiary, opens the diary page
//     x = 12.5 CameraTrigger   CameraMoveTrigger: the camera flies to CameraSpot and back, then a note
//   Sector1, west (the player walks there with "a"):
//     x = -3.5, z = 0   VideoTrigger    VideoCutscene: a movie, then the player stands at VideoExit
//                                        (x = -3.5, z = 4)
//     x = -7,   z = 4   CutsceneTrigger CutsceneStartTrigger: plays "Cutscene" (its events drive
//                                        CutsceneEffects and Hosp_03CutsceneAddon), then the player
//                                        stands at CutsceneExit (x = -7, z = 9.5) with a note
//     x = -8..-14, z = 9.5  Conveyor    TrackScroller and TrackTrigger: pushes toward -x, 1.5 units
//                                        a second, into
//     x = -14.2, z = 9.5 RestartZone    AlphaGameRestart: restarts the level
//   Sector2: Spawner4 (a second gangster spawner, at the far end), CalmMusic across the path just
//   past the portal (MusicTrigger back to the level track), AmbushTrigger on the east side (x = 10,
//   z = 28: SpawnTrigger placing gangsters at Ambush/Spot1 and Spot2).
public static class LevelStory
{
	public static GameObject cutscene;
	public static CutsceneStartTrigger cutsceneTrigger;
	public static VideoCutscene video;
	public static GameObject conveyor;
	public static SpawnTrigger ambush;

	public static void Build()
	{
		Transform first = LevelScene.sectors[0].transform;
		PlaceEnemies(LevelScene.spec);
		BuildMessages(first);
		BuildVideo(first);
		BuildCutscene(first);
		BuildConveyor(first);
		if (LevelScene.sectors.Length > 1) BuildSecondSector(LevelScene.sectors[1].transform);
		BuildMenuExtras(LevelScene.global.transform, LevelScene.gameGui);
	}

	/// <summary>The kinds the spawners make first, one enemy each (LevelSpec.sectorEnemies).</summary>
	public static void PlaceEnemies(LevelSpec levelSpec)
	{
		for (int s = 0; s < levelSpec.sectorEnemies.Length && s < LevelScene.sectors.Length; s++)
		{
			Transform spawners = LevelScene.sectors[s].transform.Find("Spawners");
			firstGen[] kinds = levelSpec.sectorEnemies[s];
			for (int i = 0; i < kinds.Length && i < spawners.childCount; i++)
			{
				var spawner = spawners.GetChild(i).GetComponent<EnemySpawner>();
				spawner.firstGeneration = kinds[i];
				spawner.generationLimit = 1;
			}
		}
	}

	// ---- messages and diary (Sector1, east row) ----

	static void BuildMessages(Transform sector)
	{
		GameObject sms = LevelScene.Trigger("SmsTrigger", sector, new Vector3(3.5f, 1, 0), new Vector3(1, 1.8f, 2));
		sms.AddComponent<SMSTrigger>().smsCode = "SMSHELLO";
		GameObject mms = LevelScene.Trigger("MmsTrigger", sector, new Vector3(5.5f, 1, 0), new Vector3(1, 1.8f, 2));
		var photo = mms.AddComponent<AddSmsTrigger>();
		photo.smsCode = "MMSPHOTO";
		photo.pic = Ui.Sprite("Photo");

		GameObject stand = ActionObject("NoteStand", sector, new Vector3(8, 0.5f, 0.8f), "READNOTE");
		var note = stand.AddComponent<AddNoteAction>();
		note.actionAnimation = LevelPlayer.Clip("RickReadNote", 1f, WrapMode.Once);
		note.noteCode = "NOTESTAND";
		GameObject diary = ActionObject("Diary", sector, new Vector3(10.5f, 0.5f, 0.8f), "READDIARY");
		var read = diary.AddComponent<ReadDiary>();
		read.actionAnimation = LevelPlayer.Clip("RickReadDiary", 1f, WrapMode.Once);
		read.diaryCode = "DIARY1";

		GameObject camera = LevelScene.Trigger("CameraTrigger", sector, new Vector3(12.5f, 1, 0), new Vector3(1, 1.8f, 2));
		var fly = camera.AddComponent<CameraMoveTrigger>();
		fly.destinationObj = LevelScene.Object("CameraSpot", sector, new Vector3(12.5f, 6, 10)).transform;
		fly.destinationObj.rotation = Quaternion.Euler(30, 180, 0);
		fly.moveTime = 2;
		fly.holdTime = 1;
		fly.messageCode = "NOTECAMERA";
	}

	/// <summary>Something the player uses with the action key: tag Action, layer 10 (the items
	/// WeaponController.Search finds within 0.6 units) and the prompt's code.</summary>
	public static GameObject ActionObject(string name, Transform parent, Vector3 position, string prompt)
	{
		GameObject go = LevelScene.Object(name, parent, position, typeof(BoxCollider), typeof(MeshRenderer));
		go.tag = "Action";
		go.layer = 10;
		go.GetComponent<BoxCollider>().size = new Vector3(1, 0.6f, 0.6f);
		go.AddComponent<Description>().descriptionCode = prompt;
		return go;
	}

	// ---- cutscenes (Sector1, west) ----

	/// <summary>"VideoTrigger": a movie when the player walks in, then the player stands at VideoExit.</summary>
	static void BuildVideo(Transform sector)
	{
		GameObject go = LevelScene.Trigger("VideoTrigger", sector, new Vector3(-3.5f, 1, 0), new Vector3(1, 1.8f, 2));
		video = go.AddComponent<VideoCutscene>();
		video.isTrigger = true;
		video.actionAnimation = LevelPlayer.Clip("RickWatch", 1f, WrapMode.Once);
		video.cutsceneName = "Intro";
		video.newPos = LevelScene.Object("VideoExit", sector, new Vector3(-3.5f, 0, 4)).transform;
	}

	/// <summary>"CutsceneTrigger" and the cutscene it starts ("Cutscene", inactive until then): the
	/// clip's events fade the black screen out, fire an actor's muzzle, splash blood, show the pistol,
	/// open and close the gates, switch between the two cameras and stop the cutscene.</summary>
	static void BuildCutscene(Transform sector)
	{
		cutscene = LevelScene.Object("Cutscene", sector, new Vector3(-7, 0, 6), typeof(AudioSource));
		cutscene.GetComponent<AudioSource>().playOnAwake = false;
		cutscene.GetComponent<AudioSource>().clip = new AudioClip { name = "CutsceneSound", length = 5 };
		Transform t = cutscene.transform;
		var animation = cutscene.AddComponent<Animation>();
		AnimationClip clip = LevelPlayer.Clip("Cutscene01", 5f, WrapMode.Once);
		Event(clip, 0.1f, "ScreenFadeOut", 1);
		Event(clip, 1f, "TurnLightOn", 0);
		Event(clip, 1.2f, "GenerateBlood", 0);
		Event(clip, 1.5f, "ShowPistol");
		Event(clip, 2f, "SwitchCamera");
		Event(clip, 2.5f, "OpenDoors");
		Event(clip, 3.5f, "CloseDoors");
		Event(clip, 4f, "ScreenFadeIn", 0.8f);
		Event(clip, 4.9f, "StopCutscene");
		animation.clip = clip;
		animation.clips = new[] { clip };
		animation.playAutomatically = false;

		var manager = cutscene.AddComponent<CutsceneManager>();
		// hidden as well as frozen: the motor keeps the last step's input while the controls are off
		manager.hidePlayer = true;
		manager.disableControls = true;
		manager.cutsceneCameras = new[] { CutsceneCamera("Camera0", t, new Vector3(0, 3, -4)), CutsceneCamera("Camera1", t, new Vector3(4, 2, 0)) };

		var effects = cutscene.AddComponent<CutsceneEffects>();
		Transform actor = LevelScene.Object("Actor", t, t.position + new Vector3(0, 0, 3)).transform;
		GameObject muzzle = LevelScene.Object("Muzzle", actor, actor.position + new Vector3(0, 1.4f, 0.5f), typeof(MeshRenderer), typeof(Light));
		muzzle.GetComponent<MeshRenderer>().enabled = false;
		muzzle.GetComponent<Light>().enabled = false;
		effects.actorMuzzles = new[] { new ActorMuzzle { muzzleRenderer = muzzle.GetComponent<MeshRenderer>(), muzzleLight = muzzle.GetComponent<Light>() } };
		effects.bloodPositions = new[] { LevelScene.Object("BloodSpot", t, t.position + new Vector3(0, 1.2f, 1)).transform };

		var addon = cutscene.AddComponent<Hosp_03CutsceneAddon>();
		addon.pistol = LevelScene.Object("Pistol", actor, actor.position + new Vector3(0.3f, 1, 0), typeof(MeshRenderer));
		addon.pistol.SetActive(false);
		GameObject gates = LevelScene.Object("Gates", t, t.position + new Vector3(0, 0, 5), typeof(MeshRenderer));
		addon.gatesAnimation = gates.AddComponent<Animation>();
		addon.gatesAnimation.clips = new[] { LevelPlayer.Clip("BigDoorOpen", 1f, WrapMode.ClampForever) };
		addon.gatesAnimation.playAutomatically = false;
		cutscene.SetActive(false);

		GameObject trigger = LevelScene.Trigger("CutsceneTrigger", sector, new Vector3(-7, 1, 4), new Vector3(1, 1.8f, 2));
		cutsceneTrigger = trigger.AddComponent<CutsceneStartTrigger>();
		cutsceneTrigger.cutscene = cutscene;
		cutsceneTrigger.catchEndOfCutscene = true;
		cutsceneTrigger.destroyEnemies = true;
		// a marker lies as imported (rotated -90 about x); the trigger turns it back by 90
		Transform exit = LevelScene.Object("CutsceneExit", sector, new Vector3(-7, 0, 9.5f)).transform;
		exit.rotation = Quaternion.Euler(-90, 0, 0);
		cutsceneTrigger.playerNewPosition = exit;
		cutsceneTrigger.noteCode = "NOTECUTSCENE";
	}

	static Camera CutsceneCamera(string name, Transform parent, Vector3 offset)
	{
		GameObject go = LevelScene.Object(name, parent, parent.position + offset, typeof(Camera));
		go.SetActive(false);
		return go.GetComponent<Camera>();
	}

	static void Event(AnimationClip clip, float time, string method)
	{
		clip.AddEvent(new AnimationEvent { time = time, functionName = method });
	}

	static void Event(AnimationClip clip, float time, string method, float parameter)
	{
		clip.AddEvent(new AnimationEvent { time = time, functionName = method, floatParameter = parameter });
	}

	// ---- conveyor and restart zone (Sector1, west) ----

	/// <summary>"Conveyor": the track (TrackScroller, scrolling) and the trigger above it that pushes
	/// what lies on it toward -x (its -right), into "RestartZone" (AlphaGameRestart) at its end.</summary>
	static void BuildConveyor(Transform sector)
	{
		conveyor = LevelScene.Object("Conveyor", sector, new Vector3(-11, 0, 9.5f));
		GameObject track = LevelScene.Object("Track", conveyor.transform, new Vector3(-11, 0.05f, 9.5f), typeof(MeshRenderer));
		var scroller = track.AddComponent<TrackScroller>();
		scroller.trackMat = new Material(new Shader { name = "TrackScroll" });
		track.GetComponent<MeshRenderer>().sharedMaterial = scroller.trackMat;
		scroller.speed = 1;
		scroller.scroll = true;
		GameObject push = LevelScene.Trigger("Push", conveyor.transform, new Vector3(-11, 1, 9.5f), new Vector3(6, 1.8f, 2));
		push.AddComponent<TrackTrigger>();

		GameObject zone = LevelScene.Trigger("RestartZone", sector, new Vector3(-14.2f, 1, 9.5f), new Vector3(1, 1.8f, 2));
		var restart = zone.AddComponent<AlphaGameRestart>();
		restart.inGameGui = LevelScene.gameGui;
		restart.guiHolder = LevelScene.global.transform.Find("Gui").gameObject;
		restart.playerStateMachine = LevelScene.player.GetComponent<PlayerStateMachine>();
	}

	// ---- the second sector ----

	static void BuildSecondSector(Transform sector)
	{
		float z = sector.position.z;
		LevelScene.EnemySpawner(sector.Find("Spawners"), "Spawner4", new Vector3(6, 0, 17), gType.Thug);

		GameObject calm = LevelScene.Trigger("CalmMusic", sector, new Vector3(0, 1, z + 4), new Vector3(30, 1.8f, 1));
		calm.AddComponent<MusicTrigger>().startAction = false;

		Transform spots = LevelScene.Object("Ambush", sector, new Vector3(0, 0, z)).transform;
		EnemySpawner spot1 = LevelScene.EnemySpawner(spots, "Spot1", new Vector3(12, 0, 12), gType.Thug);
		EnemySpawner spot2 = LevelScene.EnemySpawner(spots, "Spot2", new Vector3(8, 0, 14), gType.Thug);
		spot1.firstGeneration = spot2.firstGeneration = firstGen.Ubot;
		GameObject trigger = LevelScene.Trigger("AmbushTrigger", sector, new Vector3(10, 1, z + 8), new Vector3(2, 1.8f, 2));
		ambush = trigger.AddComponent<SpawnTrigger>();
		ambush.spawners = new[] { spot1.transform, spot2.transform };
	}

	// ---- the pause menu's extra buttons ----

	/// <summary>Settings: quality and frame-rate buttons (fixed arguments, as a scene wires them);
	/// Debug: the next level.</summary>
	static void BuildMenuExtras(Transform global, InGameGUI gameGui)
	{
		Transform settings = global.Find("Menu Canvas/MainPanel/MenuDescription/Settings/ScrollContent");
		Ui.Button("QualityLow", settings, "QUALITYLOW", () => gameGui.SetQualityTo(0));
		Ui.Button("QualityHigh", settings, "QUALITYHIGH", () => gameGui.SetQualityTo(3));
		Ui.Button("Fps30", settings, "FPS30", () => gameGui.SetNewFPS(30));
		Ui.Button("Fps60", settings, "FPS60", () => gameGui.SetNewFPS(60));
		Transform debug = global.Find("Menu Canvas/MainPanel/MenuDescription/Debug/ScrollContent");
		int next = Application.loadedLevel + 1;
		Ui.Button("NextLevel", debug, "NEXTLEVEL", () => gameGui.LoadNextLevel(next));
	}
}
