using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The props of a story level, built as the scene holds them: switches, doors and gates, the battery
// puzzle, hazards, the hiding closet, the scripted door scenes and (level 1) the tutorial. LevelScene
// puts them into sector 1 ("Sector1/Props"): a yard on its own floor to the right of the start
// (x 14..60), one lane a station, each run along +z from z = 0; the player reaches a lane by stepping
// back to z = -2 ("s"), where nothing stands, and strafing ("d"), 5 units a second. Level 1 also has the
// tutorial lane to the left of the start (x = -20, reached the same way with "a").
//   x = 20  switches: an Activator (z 3), the power console (z 6) and its two switches (z 9, 12,
//           shown by the console's first use), the gate it opens (z 16)
//   x = 24  gate triggers: open (z 3) and close (z 7) the yard gate (z 12), which shows its door camera
//   x = 28  the key card (z 3), the main gates console (z 7), the main gate (z 12), the underground
//           power switch (z 15) with its note trigger (z 13.5) and the door it opens (z 18)
//   x = 32  hinged doors: an open one (z 4), the unlocker (z 8), a locked one (z 11), a remote door
//           switch (z 15) with its door (x 33.5, z 17)
//   x = 36  the cell switch (z 4), the cell door (z 7), the trigger that slams it (z 10)
//   x = 40  a padlock at eye height (z 8) that shooting breaks, on the door behind it (z 9)
//   x = 44  the battery (z 3), the weak floor "DropZone" (z 6..8), the socket "BatteryPlace" (z 9.05)
//           that powers the cell door behind it (z 12)
//   x = 48  a grenade (z 3), the tripwire (z 6), a snare trap (z 12, out of the wire's blast), spikes
//           (z 14.5), a saw (z 17), a moving saw (z 20, across x 46..50), a fan (overhead)
//   x = 52  the closet beside the lane (x 53.5, z 4, open toward -z), the door switch with its fly-by
//           (z 8, door z 10), the gates fly-by trigger (z 13, gates z 15), the scene behind the glass
//           (z 18)
//   x = 56  the break-in door: its trigger (z 8), the door (z 11), its spawners and its ambush
// The extension (x 60..80, its own floor):
//   x = 62  weapons lying beside the lane (x 62.7) and their ammunition: the pump shotgun (z 3), shells
//           (z 4.5), the double gun (z 6), the crossbow (z 9), arrows (z 10.5), the pump launcher (z 12),
//           launcher grenades (z 13.5); the trigger (z 15) that brings a melee thug out of its spawner
//           (x 62.6, z 21), his back to the player
//   x = 66  the gate console (z 4) that shows the battery (z 7) and its socket (z 13), which powers it;
//           the weapon reveal trigger (z 10.5) between them; the gate the console opens (z 17)
//   x = 70  the gate switch (z 3, DoorUnlocker) and its gate (z 6); the trigger (z 9) that shows the
//           camera room: a swaying camera (z 20) and a mirror camera (z 21) behind the mirror (z 18)
//           on its wall (z 19.5)
//   x = 76  (level 1) the turret pen, walled toward the rest (x 72.5, 79.5, z 23): the trigger (z 6)
//           that wakes the machine-gun turret boss (z 20), the cover (x 77.8, z 11)
// Player clips are placeholders with a length; the door and prop clips carry the names the scripts play.
public static class LevelProps
{
	public const int Items = 10;
	// a part that shots hit: the layer the weapons' aim looks for (an enemy's hit box)
	public const int Target = 11;
	public const float Lane1 = 20, Lane2 = 24, Lane3 = 28, Lane4 = 32, Lane5 = 36, Lane6 = 40, Lane7 = 44, Lane8 = 48, Lane9 = 52, Lane10 = 56;
	public const float Lane11 = 62, Lane12 = 66, Lane13 = 70, Lane14 = 76;
	public const float TutorialLane = -20;

	public static Transform root;

	// the props built, for the host and the tests
	public static Activator activator;
	public static GameObject activatorLamp, activatorBarrier;
	public static StreetsSector4OpenGates console;
	public static SingleActivator[] switches;
	public static SectorDoor laneGate, yardGate, mainGate;
	public static OpenGatesTrigger gateOpener;
	public static CloseGatesTrigger gateCloser;
	public static PickUpCard card;
	public static OpenMainGates mainGates;
	public static UndergroundActivatePower powerSwitch;
	public static GenericDoor hingedDoor, lockedDoor;
	public static DoorUnlocker unlocker;
	public static RemoteDoorControl remoteControl;
	public static CellDoor cell, poweredCell;
	public static OpenCellDoorAction cellSwitch;
	public static CloseCellDoor cellCloser;
	public static ShootDoor shotLock;
	public static Battery battery;
	public static DropBatteryZone dropZone;
	public static BatteryPlace socket;
	public static TripWire tripWire;
	public static TrapAction trap;
	public static KillingWood spikes;
	public static RotationgSaw saw;
	public static MovingSaw movingSaw;
	public static Rotator fan;
	public static HideInCloset closet;
	public static OpenTsaDoor tsaSwitch;
	public static TsantsaGates tsaGates;
	public static TsantsaGlassAction glassScene;
	public static ArrivalBreakDoor breakInDoor;
	public static Transform[] weapons;
	public static SpawnTrigger targetTrigger;
	public static StreetsSector4OpenGates batteryConsole;
	public static SectorDoor batteryGate, unlockGate;
	public static Battery gateBattery;
	public static BatteryPlace gateSocket;
	public static RevealWeapon reveal;
	public static DoorUnlocker gateUnlocker;
	public static Activator cameraRoomTrigger, turretTrigger;
	public static CameraShaker swayCamera;
	public static ObliqueNear mirrorCamera;
	public static MachinegunTsantsa turret;
	public static TutorialScript tutorial;
	public static PistolLockTutorial pistolLock;
	public static GenericDoor[] tutorialDoors;

	/// <summary>The hook LevelScene calls: the yard in sector 1, and the tutorial lane in level 1.</summary>
	public static void Build(LevelSpec spec)
	{
		root = LevelScene.Object("Props", LevelScene.sectors[0].transform, Vector3.zero).transform;
		Floor("YardFloor", root, new Vector3(37, -0.5f, 10), new Vector3(46, 1, 26));

		// x = 20: the switches and the powered gate
		activator = Activator(root, new Vector3(Lane1, 0, 3));
		laneGate = Gate("LaneGate", root, new Vector3(Lane1, 0, 16), false);
		switches = new[] { Switch("SwitchA", root, new Vector3(Lane1, 0, 9)), Switch("SwitchB", root, new Vector3(Lane1, 0, 12)) };
		console = PowerConsole(root, new Vector3(Lane1, 0, 6), laneGate, switches[0].gameObject, switches[1].gameObject);
		foreach (SingleActivator s in switches) s.targetObject = console.gameObject;

		// x = 24: the gate triggers and the yard gate with its door camera
		yardGate = Gate("YardGate", root, new Vector3(Lane2, 0, 12), true);
		gateOpener = GateOpener(root, new Vector3(Lane2, 0, 3), yardGate);
		gateCloser = GateCloser(root, new Vector3(Lane2, 0, 7), yardGate);

		// x = 28: the card, the main gates, the underground power
		mainGate = Gate("MainGate", root, new Vector3(Lane3, 0, 12), false);
		mainGates = MainGatesConsole(root, new Vector3(Lane3, 0, 7), mainGate);
		card = Card(root, new Vector3(Lane3, 0, 3), mainGates);
		powerSwitch = PowerSwitch(root, new Vector3(Lane3, 0, 15));

		// x = 32: hinged doors
		hingedDoor = HingedDoor("HingedDoor", root, new Vector3(Lane4, 0, 4), false);
		lockedDoor = HingedDoor("LockedDoor", root, new Vector3(Lane4, 0, 11), true);
		unlocker = Unlocker(root, new Vector3(Lane4, 0, 8), lockedDoor);
		remoteControl = RemoteControl(root, new Vector3(Lane4, 0, 15), new Vector3(Lane4 + 1.5f, 0, 17));

		// x = 36: the cell
		cell = CellDoor("Cell", root, new Vector3(Lane5, 0, 7));
		cellSwitch = CellSwitch(root, new Vector3(Lane5, 0, 4), cell);
		cellCloser = CellCloser(root, new Vector3(Lane5, 0, 10), cell);

		// x = 40: the shot lock
		shotLock = ShotLock(root, new Vector3(Lane6, 0, 8));

		// x = 44: the battery puzzle
		poweredCell = CellDoor("PoweredCell", root, new Vector3(Lane7, 0, 12));
		battery = Battery(root, new Vector3(Lane7, 0, 3));
		dropZone = DropZone(root, new Vector3(Lane7, 0, 7));
		socket = Socket(root, new Vector3(Lane7, 0, 9.05f), poweredCell.transform);

		// x = 48: hazards
		GrenadeBox(root, new Vector3(Lane8, 0, 3));
		tripWire = TripWire(root, new Vector3(Lane8, 0, 6));
		trap = Trap(root, new Vector3(Lane8, 0, 12));
		spikes = Spikes(root, new Vector3(Lane8, 0, 14.5f));
		saw = Saw(root, new Vector3(Lane8, 0, 17));
		movingSaw = MovingSaw(root, new Vector3(Lane8, 0, 20));
		fan = Fan(root, new Vector3(Lane8, 4, 8));

		// x = 52: the closet and the door scenes with their fly-bys
		closet = Closet(root, new Vector3(Lane9 + 1.5f, 0, 4));
		tsaSwitch = TsaSwitch(root, new Vector3(Lane9, 0, 8));
		tsaGates = TsaGates(root, new Vector3(Lane9, 0, 13));
		glassScene = GlassScene(root, new Vector3(Lane9, 0, 18));

		// x = 56: the break-in
		breakInDoor = BreakInDoor(root, new Vector3(Lane10, 0, 8));

		BuildExtension(root, spec);
		if (spec.buildIndex == 1) BuildTutorial(root);
	}

	/// <summary>What "show" adds about the props: the clips they hold (a door open, a gate shut), the
	/// hinged doors open or locked, where the battery is, an armed tripwire, the closet taken.</summary>
	public static List<string> Lines()
	{
		var lines = new List<string>();
		if (root == null) return lines;
		foreach (Animation a in root.GetComponentsInChildren<Animation>())
			foreach (AnimationState state in a)
				if (state.enabled) lines.Add("[props] " + a.name + ": " + state.name);
		if (activatorLamp != null && activatorLamp.activeSelf) lines.Add("[props] ActivatorLamp on");
		if (activatorBarrier != null && !activatorBarrier.activeSelf) lines.Add("[props] ActivatorBarrier gone");
		foreach (GenericDoor door in root.GetComponentsInChildren<GenericDoor>())
			if (door.opened || door.lockParameters.locked)
				lines.Add("[props] " + door.name + (door.opened ? ": open" : ": locked"));
		foreach (SectorDoor gate in root.GetComponentsInChildren<SectorDoor>())
			if (gate.doorCamera != null && gate.doorCamera.enabled) lines.Add("[props] " + gate.name + ": door camera on");
		if (remoteControl != null && remoteControl.doorTransform.localEulerAngles.y > 1)
			lines.Add("[props] RemoteDoor: open " + Mathf.RoundToInt(remoteControl.doorTransform.localEulerAngles.y) + " degrees");
		if (battery != null && battery.transform.parent != null && battery.transform.parent != root)
			lines.Add("[props] battery " + (battery.pickedUp ? "carried" : "in " + battery.transform.parent.name));
		if (tripWire != null && tripWire.ready) lines.Add("[props] tripwire armed");
		if (closet != null && closet.occupied) lines.Add("[props] closet taken, the player " + (LevelControl.player.tag == "Player" ? "seen" : "hidden"));
		foreach (StreetsSector4OpenGates powered in root.GetComponentsInChildren<StreetsSector4OpenGates>())
			if (powered.isActive) lines.Add("[props] " + powered.name + " at z " + Mathf.RoundToInt(powered.transform.position.z) + ": powered");
		foreach (GameObject go in Host.AllObjects())
			if (go.GetComponent<ArrowBleed>() != null && go.transform.parent != null)
			{
				MainDamageReciever victim = go.transform.root.GetComponent<MainDamageReciever>();
				if (victim == null) lines.Add("[props] arrow in " + go.transform.parent.name);
				else lines.Add("[props] arrow in " + go.transform.parent.name + " of " + victim.name + ", its health " + Mathf.RoundToInt(victim.health) + (victim.dead ? ", dead" : ""));
			}
		if (swayCamera != null && swayCamera.gameObject.activeInHierarchy)
			lines.Add("[props] SwayCamera: pitch " + (swayCamera.transform.localEulerAngles.x).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
		if (mirrorCamera != null && mirrorCamera.gameObject.activeInHierarchy)
			lines.Add("[props] MirrorCamera: " + Seen(mirrorCamera.GetComponent<Camera>(), mirrorCamera.transform.parent.Find("MirrorWall").position, "MirrorWall")
				+ ", " + Seen(mirrorCamera.GetComponent<Camera>(), LevelControl.player.transform.position + Vector3.up, "the player"));
		if (turret != null && turret.gameObject.activeInHierarchy)
			lines.Add("[props] turret facing " + Mathf.RoundToInt(turret.transform.eulerAngles.y) + ", " + turret.currentAction.Method.Name);
		return lines;
	}

	/// <summary>Whether a point lies within what the camera draws (its projection, the near plane too).</summary>
	static string Seen(Camera camera, Vector3 point, string name)
	{
		Vector4 p = camera.projectionMatrix * (camera.worldToCameraMatrix * new Vector4(point.x, point.y, point.z, 1));
		return name + (p.w > 0 && Mathf.Abs(p.x) <= p.w && Mathf.Abs(p.y) <= p.w && Mathf.Abs(p.z) <= p.w ? " seen" : " cut off");
	}

	// ---- parts ----

	/// <summary>A player clip (art): a name and a length; its end comes back as EndAction.</summary>
	public static AnimationClip Clip(string name, float length)
	{
		return LevelPlayer.Clip(name, length, WrapMode.Once);
	}

	public static GameObject Floor(string name, Transform parent, Vector3 center, Vector3 size)
	{
		GameObject floor = LevelScene.Object(name, parent, center, typeof(BoxCollider));
		floor.layer = 9;
		floor.GetComponent<BoxCollider>().size = size;
		return floor;
	}

	/// <summary>Something the player uses: layer 10, tag "Action", a Description with the prompt's code
	/// and a trigger box standing on the floor (WeaponController.Search looks for it within 0.6).</summary>
	public static GameObject ActionItem(string name, Transform parent, Vector3 position, string prompt, Vector3 size)
	{
		GameObject go = LevelScene.Object(name, parent, position, typeof(BoxCollider));
		go.layer = Items;
		go.tag = "Action";
		var box = go.GetComponent<BoxCollider>();
		box.size = size;
		box.center = new Vector3(0, size.y / 2, 0);
		box.isTrigger = true;
		go.AddComponent<Description>().descriptionCode = prompt;
		return go;
	}

	static GameObject Button(string name, Transform parent, Vector3 position, string prompt)
	{
		return ActionItem(name, parent, position, prompt, new Vector3(0.5f, 1.2f, 0.5f));
	}

	/// <summary>A walk-in trigger across a lane.</summary>
	public static GameObject Trigger(string name, Transform parent, Vector3 position)
	{
		return LevelScene.Trigger(name, parent, position + new Vector3(0, 1, 0), new Vector3(3, 2, 1));
	}

	static GameObject Marker(string name, Transform parent, Vector3 position, bool active = true)
	{
		GameObject go = LevelScene.Object(name, parent, position, typeof(MeshRenderer));
		go.SetActive(active);
		return go;
	}

	/// <summary>A particle effect asset (the scene's reference to a prefab).</summary>
	public static GameObject Particles(string name)
	{
		return Host.BuildAsset(() => new GameObject(name, typeof(ParticleSystem)));
	}

	static Animation Animated(GameObject go, params AnimationClip[] clips)
	{
		var animation = go.AddComponent<Animation>();
		animation.clips = clips;
		animation.clip = clips[0];
		animation.playAutomatically = false;
		return animation;
	}

	static AnimationClip Pose(string name, float length)
	{
		return LevelPlayer.Clip(name, length, WrapMode.ClampForever);
	}

	// ---- switches ----

	/// <summary>A trigger across the lane that shows a lamp and hides a barrier, then itself.</summary>
	public static Activator Activator(Transform parent, Vector3 position)
	{
		activatorLamp = Marker("ActivatorLamp", parent, position + new Vector3(1.5f, 2.5f, 0), false);
		activatorBarrier = Marker("ActivatorBarrier", parent, position + new Vector3(0, 0, 1.5f));
		var activator = Trigger("Activator", parent, position).AddComponent<Activator>();
		activator.toActivate = new[] { activatorLamp.transform };
		activator.toDeactivate = new[] { activatorBarrier.transform };
		return activator;
	}

	/// <summary>A switch (hidden until something shows it) that signals its target once.</summary>
	public static SingleActivator Switch(string name, Transform parent, Vector3 position, bool active = false)
	{
		GameObject go = Button(name, parent, position, "USESWITCH");
		var single = go.AddComponent<SingleActivator>();
		single.actionAnimation = Clip("RickPushButton", 1f);
		go.SetActive(active);
		return single;
	}

	/// <summary>The gate console of streets sector 4: dead until powered (two switches or a battery),
	/// then it opens its gate; its mesh tells the power state.</summary>
	public static StreetsSector4OpenGates PowerConsole(Transform parent, Vector3 position, SectorDoor gate, params GameObject[] switchesToShow)
	{
		GameObject go = Button("PowerConsole", parent, position, "USECONSOLE");
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "ConsoleOff" };
		Marker("ObjectiveLight", go.transform, position + new Vector3(0, 1.3f, 0));
		var console = go.AddComponent<StreetsSector4OpenGates>();
		console.offMesh = go.GetComponent<MeshFilter>().sharedMesh;
		console.onMesh = new Mesh { name = "ConsoleOn" };
		console.messageCode = "NOTENOPOWER";
		console.messageCode2 = "NOTEONESWITCH";
		console.messageCode3 = "NOTEPOWERON";
		console.actionAnimation = Clip("RickPushButton", 1f);
		console.sectorDoor = gate;
		console.objectsToActivate = switchesToShow;
		return console;
	}

	// ---- gates ----

	/// <summary>A sector gate (LevelScene.Door); with a door camera it cuts to that camera while it
	/// opens, the scene having set its player.</summary>
	public static SectorDoor Gate(string name, Transform parent, Vector3 position, bool withCamera)
	{
		SectorDoor door = LevelScene.Door(name, parent, position, false);
		if (withCamera)
		{
			GameObject camera = LevelScene.Object("DoorCamera", door.transform, position + new Vector3(3, 3, -3), typeof(Camera));
			camera.transform.rotation = Quaternion.Euler(20, -45, 0);
			camera.GetComponent<Camera>().enabled = false;
			door.doorCamera = camera.GetComponent<Camera>();
			door.playerStateMachine = LevelScene.player.GetComponent<PlayerStateMachine>();
		}
		return door;
	}

	public static OpenGatesTrigger GateOpener(Transform parent, Vector3 position, SectorDoor gate)
	{
		var opener = Trigger("OpenGatesTrigger", parent, position).AddComponent<OpenGatesTrigger>();
		opener.sectorDoor = gate.transform;
		return opener;
	}

	public static CloseGatesTrigger GateCloser(Transform parent, Vector3 position, SectorDoor gate)
	{
		var closer = Trigger("CloseGatesTrigger", parent, position).AddComponent<CloseGatesTrigger>();
		closer.sectorDoor = gate.transform;
		return closer;
	}

	/// <summary>The main gates' console: it wants the key card.</summary>
	public static OpenMainGates MainGatesConsole(Transform parent, Vector3 position, SectorDoor gate)
	{
		var console = Button("MainGatesConsole", parent, position, "OPENGATES").AddComponent<OpenMainGates>();
		console.actionAnimation = Clip("RickPushButton", 1f);
		console.gates = gate.gameObject;
		console.needCard = true;
		console.cardMessage = "NOTENEEDCARD";
		return console;
	}

	public static PickUpCard Card(Transform parent, Vector3 position, OpenMainGates gates)
	{
		var card = ActionItem("KeyCard", parent, position, "PICKCARD", new Vector3(0.4f, 0.3f, 0.4f)).AddComponent<PickUpCard>();
		card.actionAnimation = Clip("RickPickUp", 1f);
		card.removeMessage = "NOTENEEDCARD";
		card.gateScript = gates;
		return card;
	}

	/// <summary>The underground power switch: it retires the note trigger before it and shows the door
	/// it opens.</summary>
	public static UndergroundActivatePower PowerSwitch(Transform parent, Vector3 position)
	{
		GameObject noteTrigger = Trigger("PowerNoteTrigger", parent, position - new Vector3(0, 0, 1.5f));
		noteTrigger.AddComponent<InfoTrigger>().noteCode = "NOTEFINDPOWER";
		GameObject doorOpen = Marker("UndergroundDoorOpen", parent, position + new Vector3(0, 0, 3), false);
		var power = Button("PowerSwitch", parent, position, "USESWITCH").AddComponent<UndergroundActivatePower>();
		power.addMessageObj = noteTrigger;
		power.openDoorObj = doorOpen;
		power.actionAnimation = Clip("RickPullLever", 1.5f);
		power.noteCode = "NOTEPOWERRESTORED";
		power.noteToRemove = "NOTEFINDPOWER";
		return power;
	}

	// ---- doors ----

	/// <summary>A hinged door: the trigger box around the doorway on the door, its leaf as child 0
	/// (turned about the hinge), its sounds; a locked one tells it once with a note.</summary>
	public static GenericDoor HingedDoor(string name, Transform parent, Vector3 position, bool locked)
	{
		GameObject go = LevelScene.Object(name, parent, position, typeof(AudioSource));
		go.GetComponent<AudioSource>().playOnAwake = false;
		// turned so that its right axis runs along the lane (+z): the side of the doorway is told by it
		go.transform.rotation = Quaternion.Euler(0, -90, 0);
		var box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(3, 2.2f, 2);
		box.center = new Vector3(0, 1.1f, 0);
		box.isTrigger = true;
		// the leaf: its hinge at one post, its panel across the doorway; turned +90 it swings to the
		// door's left side (-z), away from whoever stands on its right
		Transform leaf = LevelScene.Object("Leaf", go.transform, position).transform;
		leaf.localPosition = new Vector3(0, 0, 0.6f);
		Marker("Panel", leaf, position).transform.localPosition = new Vector3(0, 1, -0.6f);
		var door = go.AddComponent<GenericDoor>();
		door.openSound = new AudioClip { name = "DoorOpen" };
		door.closeSound = new AudioClip { name = "DoorClose" };
		door.midClosing = new AudioClip { name = "DoorCreak" };
		door.lockedSound = new AudioClip { name = "DoorLocked" };
		door.lockParameters.locked = locked;
		door.lockParameters.sendObjective = locked;
		door.lockParameters.objCode = locked ? "NOTELOCKED" : "";
		return door;
	}

	/// <summary>A switch that unlocks a hinged door and posts its note.</summary>
	public static DoorUnlocker Unlocker(Transform parent, Vector3 position, GenericDoor door)
	{
		var unlocker = Button("DoorUnlocker", parent, position, "USESWITCH").AddComponent<DoorUnlocker>();
		unlocker.actionAnimation = Clip("RickPushButton", 1f);
		unlocker.door = door;
		unlocker.actionMessageCode = "NOTEUNLOCKED";
		return unlocker;
	}

	/// <summary>A switch that swings a door leaf elsewhere, once.</summary>
	public static RemoteDoorControl RemoteControl(Transform parent, Vector3 position, Vector3 doorPosition)
	{
		GameObject door = LevelScene.Object("RemoteDoor", parent, doorPosition);
		GameObject leaf = LevelScene.Object("Leaf", door.transform, doorPosition + new Vector3(-0.6f, 0, 0));
		Marker("Panel", leaf.transform, doorPosition + new Vector3(0, 1, 0));
		var control = Button("RemoteDoorControl", parent, position, "USESWITCH").AddComponent<RemoteDoorControl>();
		control.actionAnimation = Clip("RickPushButton", 1f);
		control.doorTransform = leaf.transform;
		return control;
	}

	/// <summary>A cell door: its bars animated by CellDoorOpen and CellDoorClose.</summary>
	public static CellDoor CellDoor(string name, Transform parent, Vector3 position)
	{
		GameObject go = LevelScene.Object(name, parent, position);
		GameObject bars = Marker("Bars", go.transform, position);
		Animated(bars, Pose("CellDoorOpen", 1f), Pose("CellDoorClose", 0.5f));
		return go.AddComponent<CellDoor>();
	}

	public static OpenCellDoorAction CellSwitch(Transform parent, Vector3 position, CellDoor door)
	{
		var action = Button("CellSwitch", parent, position, "USESWITCH").AddComponent<OpenCellDoorAction>();
		action.actionAnimation = Clip("RickPullLever", 1.5f);
		action.cellDoor = door;
		return action;
	}

	public static CloseCellDoor CellCloser(Transform parent, Vector3 position, CellDoor door)
	{
		var closer = Trigger("CloseCellDoor", parent, position).AddComponent<CloseCellDoor>();
		closer.cellDoorScript = door;
		return closer;
	}

	/// <summary>A padlock at eye height on a door behind it: a shot at its hit box breaks it.</summary>
	public static ShootDoor ShotLock(Transform parent, Vector3 position)
	{
		GameObject door = Marker("ShotDoor", parent, position + new Vector3(0, 0, 1));
		Animation doorAnimation = Animated(door, Pose("ShotDoorOpen", 1f));
		GameObject go = LockHitBox("ShotLock", parent, position + new Vector3(0, 1.6f, 0));
		var shotLock = go.AddComponent<ShootDoor>();
		shotLock.sparks = (GameObject)Resources.Load("Prefabs/Particles/Sparks");
		shotLock.breakParticles = Particles("LockBreak");
		shotLock.doorAnimation = doorAnimation;
		return shotLock;
	}

	/// <summary>A lock: its hit box "DamRec" (on the layer the aim looks for) passes a hit on to the
	/// lock's script on the object above it.</summary>
	static GameObject LockHitBox(string name, Transform parent, Vector3 position)
	{
		GameObject go = LevelScene.Object(name, parent, position, typeof(MeshRenderer));
		GameObject box = LevelScene.Object("DamRec", go.transform, position, typeof(BoxCollider));
		box.layer = Target;
		box.GetComponent<BoxCollider>().size = new Vector3(2, 0.8f, 0.3f);
		var receiver = box.AddComponent<DamageReciever>();
		receiver.sendMessageMode = true;
		receiver.mainReciever = go;
		return go;
	}

	// ---- the battery puzzle ----

	public static Battery Battery(Transform parent, Vector3 position)
	{
		GameObject go = ActionItem("Battery", parent, position, "PICKUPBATTERY", new Vector3(0.4f, 0.5f, 0.3f));
		Marker("ObjectiveLight", go.transform, position + new Vector3(0, 0.7f, 0));
		var battery = go.AddComponent<Battery>();
		battery.pickAnimation = Clip("RickPickBattery", 1f);
		battery.putDownAnimation = Clip("RickPutBattery", 1f);
		battery.dropAnimation = Clip("RickDropBattery", 1.2f);
		return battery;
	}

	/// <summary>"DropZone": the weak floor; its planks "Floor", the holder below "BatteryHold", its light
	/// and the splinters "HitExplosion"; its clip breaks it.</summary>
	public static DropBatteryZone DropZone(Transform parent, Vector3 position)
	{
		GameObject go = ActionItem("DropZone", parent, position, "KICKFLOOR", new Vector3(2, 0.2f, 2));
		go.AddComponent<AudioSource>().playOnAwake = false;
		Animated(go, Pose("FloorBreak", 1f));
		Marker("Floor", go.transform, position);
		LevelScene.Object("BatteryHold", go.transform, position + new Vector3(0, -0.3f, 0));
		Marker("ObjectiveLight", go.transform, position + new Vector3(0, 0.5f, 0));
		LevelScene.Object("HitExplosion", go.transform, position, typeof(ParticleSystem));
		var zone = go.AddComponent<DropBatteryZone>();
		zone.actionAnimation = Clip("RickKick", 0.8f);
		zone.messageCode = "NOTEWEAKFLOOR";
		zone.woodKick = new AudioClip { name = "WoodKick" };
		zone.planksBreak = new AudioClip { name = "PlanksBreak" };
		return zone;
	}

	/// <summary>"BatteryPlace": the socket; its AudioSource's clip is the hum.</summary>
	public static BatteryPlace Socket(Transform parent, Vector3 position, Transform powered)
	{
		GameObject go = Button("BatteryPlace", parent, position, "CHECKSOCKET");
		var audio = go.AddComponent<AudioSource>();
		audio.playOnAwake = false;
		audio.loop = true;
		audio.clip = new AudioClip { name = "PowerHum" };
		Marker("ObjectiveLight", go.transform, position + new Vector3(0, 1.4f, 0));
		var socket = go.AddComponent<BatteryPlace>();
		socket.messageCode = "NOTESOCKET";
		socket.swithcToPower = powered;
		socket.powerOnSound = new AudioClip { name = "PowerOn", length = 1.5f };
		socket.powerOffSound = new AudioClip { name = "PowerOff" };
		return socket;
	}

	// ---- hazards ----

	/// <summary>A grenade lying on the floor: the player picks it up by walking over it.</summary>
	public static GameObject GrenadeBox(Transform parent, Vector3 position)
	{
		GameObject go = LevelScene.Object("GrenadePickup", parent, position, typeof(MeshRenderer), typeof(BoxCollider));
		go.layer = Items;
		go.tag = "Grenade";
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
		return go;
	}

	/// <summary>A tripwire spot (tag "Tripwire"): a grenade arms it; its light flashes when it goes off.</summary>
	public static TripWire TripWire(Transform parent, Vector3 position)
	{
		GameObject go = LevelScene.Object("TripWire", parent, position, typeof(MeshRenderer), typeof(BoxCollider));
		go.layer = Items;
		go.tag = "Tripwire";
		go.GetComponent<MeshRenderer>().enabled = false;
		var box = go.GetComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(3, 0.4f, 0.2f);
		box.center = new Vector3(0, 0.2f, 0);
		GameObject light = LevelScene.Object("Light", go.transform, position + new Vector3(0, 0.5f, 0), typeof(Light));
		light.SetActive(false);
		var wire = go.AddComponent<TripWire>();
		wire.actionAnimation = Clip("RickSetTripwire", 2f);
		return wire;
	}

	/// <summary>The snare trap prefab (Prefabs/Enemies/Props/Trap) laid in the lane.</summary>
	public static TrapAction Trap(Transform parent, Vector3 position)
	{
		GameObject trap = LevelScene.Enemy("Props/Trap", parent, position, 0);
		trap.name = "Trap";
		return trap.GetComponentInChildren<TrapAction>();
	}

	public static KillingWood Spikes(Transform parent, Vector3 position)
	{
		GameObject go = Trigger("Spikes", parent, position);
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<KillingWood>();
	}

	public static RotationgSaw Saw(Transform parent, Vector3 position)
	{
		GameObject go = LevelScene.Object("Saw", parent, position + new Vector3(0, 0.5f, 0), typeof(MeshRenderer), typeof(SphereCollider));
		go.GetComponent<SphereCollider>().isTrigger = true;
		go.transform.rotation = Quaternion.Euler(0, 0, 90);
		return go.AddComponent<RotationgSaw>();
	}

	/// <summary>A blade that runs across the lane between its two ends and kills what it touches.</summary>
	public static MovingSaw MovingSaw(Transform parent, Vector3 position)
	{
		GameObject go = LevelScene.Object("MovingSaw", parent, position);
		Transform start = LevelScene.Object("Start", go.transform, position + new Vector3(-2, 0.5f, 0)).transform;
		Transform end = LevelScene.Object("End", go.transform, position + new Vector3(2, 0.5f, 0)).transform;
		GameObject blade = LevelScene.Object("Blade", go.transform, start.position, typeof(MeshRenderer), typeof(SphereCollider));
		blade.GetComponent<SphereCollider>().isTrigger = true;
		blade.AddComponent<KillingWood>();
		var moving = go.AddComponent<MovingSaw>();
		moving.startPos = start;
		moving.endPos = end;
		moving.saw = blade.transform;
		return moving;
	}

	public static Rotator Fan(Transform parent, Vector3 position)
	{
		return LevelScene.Object("Fan", parent, position, typeof(MeshRenderer)).AddComponent<Rotator>();
	}

	// ---- hiding ----

	/// <summary>A closet the player steps into: its door (child with the "LetIn" clip) and its body
	/// "Mesh" with the collider that is off while someone is inside.</summary>
	public static HideInCloset Closet(Transform parent, Vector3 position)
	{
		GameObject go = ActionItem("Closet", parent, position, "HIDECLOSET", new Vector3(1, 2, 1));
		go.transform.rotation = Quaternion.Euler(0, 180, 0); // open toward -z: who is inside looks out
		GameObject mesh = Marker("Mesh", go.transform, position + new Vector3(0, 1, 0.6f));
		mesh.AddComponent<BoxCollider>().size = new Vector3(1.2f, 2, 0.2f);
		Animated(Marker("Door", go.transform, position + new Vector3(0, 1, -0.5f)), Pose("LetIn", 1f));
		var closet = go.AddComponent<HideInCloset>();
		closet.comeInAnimation = Clip("RickClosetIn", 1.5f);
		closet.comeOutAnimation = Clip("RickClosetOut", 1.5f);
		return closet;
	}

	// ---- the scripted door scenes ----

	static Transform CameraSpot(Transform parent, Vector3 position, Vector3 lookAt)
	{
		Transform spot = LevelScene.Object("CameraSpot", parent, position).transform;
		spot.rotation = Quaternion.LookRotation(lookAt - position);
		return spot;
	}

	/// <summary>A switch that shows its door opening from a camera spot, then opens it.</summary>
	public static OpenTsaDoor TsaSwitch(Transform parent, Vector3 position)
	{
		Vector3 doorAt = position + new Vector3(0, 0, 2);
		GameObject door = Marker("TsaDoor", parent, doorAt);
		var tsa = Button("TsaDoorSwitch", parent, position, "USESWITCH").AddComponent<OpenTsaDoor>();
		tsa.actionAnimation = Clip("RickPushButton", 1f);
		tsa.doorAni = Animated(door, Pose("TsaDoorOpen", 1.5f));
		tsa.destinationObj = CameraSpot(door.transform, doorAt + new Vector3(2, 2.5f, -3), doorAt);
		return tsa;
	}

	/// <summary>Gates that open, seen from a camera spot, when something walks in.</summary>
	public static TsantsaGates TsaGates(Transform parent, Vector3 position)
	{
		Vector3 gatesAt = position + new Vector3(0, 0, 2);
		GameObject gates = Marker("TsaGates", parent, gatesAt);
		GameObject go = Trigger("TsaGatesTrigger", parent, position);
		var tsa = go.AddComponent<TsantsaGates>();
		tsa.ani = Animated(gates, Pose("TsaGatesOpen", 2f));
		tsa.thisCollider = go.GetComponent<Collider>();
		tsa.destinationObj = CameraSpot(gates.transform, gatesAt + new Vector3(-2, 3, -3), gatesAt);
		return tsa;
	}

	/// <summary>The scene behind the glass: a figure whose clip "GlassShotDup" turns its head to who came
	/// in and sends the messages (clip events), then loops "GlassLoop"; the trigger is on the figure.</summary>
	public static TsantsaGlassAction GlassScene(Transform parent, Vector3 position)
	{
		GameObject go = LevelScene.Object("GlassScene", parent, position, typeof(BoxCollider));
		go.transform.rotation = Quaternion.Euler(0, 180, 0); // the figure faces the way the player comes
		var box = go.GetComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(3, 2, 1);
		box.center = new Vector3(0, 1, 0);
		Vector3 figureAt = position + new Vector3(0, 0, 2.5f);
		Transform head = LevelScene.Object("Head", go.transform, figureAt + new Vector3(0, 1.7f, 0)).transform;
		AnimationClip shot = Pose("GlassShotDup", 4f);
		shot.wrapMode = WrapMode.Once;
		shot.AddEvent(new AnimationEvent { time = 0.5f, functionName = "StartHeadTargeting" });
		shot.AddEvent(new AnimationEvent { time = 1.5f, functionName = "Goduck" });
		shot.AddEvent(new AnimationEvent { time = 3f, functionName = "Damn" });
		shot.AddEvent(new AnimationEvent { time = 3.5f, functionName = "ReleaseHeadTarget" });
		var glass = go.AddComponent<TsantsaGlassAction>();
		glass.ani = Animated(go, shot, LevelPlayer.Clip("GlassLoop", 2f, WrapMode.Loop));
		glass.head = head;
		glass.thisCollider = box;
		glass.firstMessage = "MMSGLASS";
		glass.messagePic = Ui.Sprite("GlassPhoto");
		glass.secondMessage = "SMSGLASS";
		glass.destinationObj = CameraSpot(go.transform, figureAt + new Vector3(2, 2, -2), figureAt + new Vector3(0, 1.5f, 0));
		return glass;
	}

	/// <summary>The break-in: walking in breaks the door (its clip, smoke), a thug comes through each
	/// door spawner and the ambush begins (its list Settings/AmbushBreakIn, its own spawners).</summary>
	public static ArrivalBreakDoor BreakInDoor(Transform parent, Vector3 position)
	{
		Vector3 doorAt = position + new Vector3(0, 0, 3);
		GameObject door = Marker("BrokenDoor", parent, doorAt);
		Transform spawners = LevelScene.Object("BreakInSpawners", parent, Vector3.zero).transform;
		EnemySpawner doorSpawner = LevelScene.EnemySpawner(spawners, "DoorSpawner", doorAt + new Vector3(0, 0, 2), gType.Thug);
		doorSpawner.firstGeneration = firstGen.MeleeGuy;
		doorSpawner.dontSetToRespawn = true;
		EnemySpawner ambushSpawner = LevelScene.EnemySpawner(spawners, "AmbushSpawner", doorAt + new Vector3(2, 0, 4), gType.Thug);
		ambushSpawner.firstGeneration = firstGen.Ubot;

		GameObject ambushObject = LevelScene.Object("BreakInAmbush", parent, doorAt);
		var ambush = ambushObject.AddComponent<AmbushGenerator>();
		ambush.spawners = new[] { ambushSpawner.transform };
		ambush.spawnListName = "AmbushBreakIn";

		var breakIn = Trigger("BreakInTrigger", parent, position).AddComponent<ArrivalBreakDoor>();
		breakIn.spawners = new[] { doorSpawner.transform };
		breakIn.doorAnimation = Animated(door, Pose("DoorBreak", 0.6f));
		breakIn.doorParticles = Particles("DoorSmoke");
		breakIn.ambushGen = ambush;
		return breakIn;
	}

	// ---- the extension ----

	/// <summary>The extension east of the yard (x 60..80, its own floor): the weapons not handed out at
	/// the start and a thug to try the crossbow on, the battery-powered gate console, the weapon reveal,
	/// the gate switch, the camera room and, in level 1, the turret boss's pen. What shows a camera or
	/// fires waits hidden until its trigger.</summary>
	public static void BuildExtension(Transform parent, LevelSpec spec)
	{
		Floor("ExtensionFloor", parent, new Vector3(70, -0.5f, 10), new Vector3(20, 1, 26));

		// x = 62: the weapons of Settings/WeaponLoadInfo lines 4-7 with their ammunition, and a target
		weapons = new[] { 4, 5, 6, 7 }.Select((id, i) => PlayerScene.Weapon(id, new Vector3(Lane11 + 0.7f, 0.1f, 3 + i * 3), parent)).ToArray();
		foreach (Transform weapon in weapons) weapon.rotation = Quaternion.Euler(0, 90, 0); // beside the lane, as a solid body
		PlayerScene.Ammo(ammoTypes.shotgun, 8, new Vector3(Lane11, 0.1f, 4.5f), parent);
		PlayerScene.Ammo(ammoTypes.crossbow, 5, new Vector3(Lane11, 0.1f, 10.5f), parent);
		PlayerScene.Ammo(ammoTypes.subGrenade, 3, new Vector3(Lane11, 0.1f, 13.5f), parent);
		targetTrigger = CrossbowTarget(parent, new Vector3(Lane11, 0, 15), new Vector3(Lane11 + 0.6f, 0, 21));

		// x = 66: the gate console powered by a battery, and the reveal between battery and socket
		batteryGate = Gate("BatteryGate", parent, new Vector3(Lane12, 0, 17), false);
		gateBattery = Battery(parent, new Vector3(Lane12, 0, 7));
		gateSocket = Socket(parent, new Vector3(Lane12, 0, 13), null);
		batteryConsole = PowerConsole(parent, new Vector3(Lane12, 0, 4), batteryGate, gateBattery.gameObject, gateSocket.gameObject);
		batteryConsole.messageCode = "NOTESOCKET";
		gateSocket.swithcToPower = batteryConsole.transform;
		gateBattery.gameObject.SetActive(false);
		gateSocket.gameObject.SetActive(false);
		reveal = Trigger("RevealWeapon", parent, new Vector3(Lane12, 0, 10.5f)).AddComponent<RevealWeapon>();

		// x = 70: the gate switch, and the camera room
		unlockGate = Gate("UnlockGate", parent, new Vector3(Lane13, 0, 6), false);
		gateUnlocker = Button("GateUnlocker", parent, new Vector3(Lane13, 0, 3), "USESWITCH").AddComponent<DoorUnlocker>();
		gateUnlocker.actionAnimation = Clip("RickPushButton", 1f);
		gateUnlocker.sectorDoor = unlockGate.transform;
		gateUnlocker.actionMessageCode = "NOTEUNLOCKED";
		gateUnlocker.removeMessage = "";
		cameraRoomTrigger = CameraRoom(parent, new Vector3(Lane13, 0, 9));

		if (spec.buildIndex == 1) turretTrigger = TurretPen(parent, new Vector3(Lane14, 0, 6));
	}

	/// <summary>A walk-in trigger that brings a melee thug out of its spawner, his back to the player.</summary>
	public static SpawnTrigger CrossbowTarget(Transform parent, Vector3 position, Vector3 spawnAt)
	{
		Transform spawners = LevelScene.Object("TargetSpawners", parent, Vector3.zero).transform;
		EnemySpawner spawner = LevelScene.EnemySpawner(spawners, "TargetSpawner", spawnAt, gType.Thug);
		spawner.firstGeneration = firstGen.MeleeGuy;
		spawner.dontSetToRespawn = true;
		var trigger = Trigger("TargetTrigger", parent, position).AddComponent<SpawnTrigger>();
		trigger.complexGeneration = false;
		trigger.spawners = new[] { spawner.transform };
		return trigger;
	}

	/// <summary>The camera room, hidden until its trigger: a camera on the wall that sways with the
	/// player's steps (CameraShaker; "l" starts a new sway), and behind the mirror a camera whose near
	/// plane lies on the mirror (ObliqueNear), so that the wall the mirror hangs on ("MirrorWall",
	/// solid) is cut off and the room before it is seen.</summary>
	public static Activator CameraRoom(Transform parent, Vector3 position)
	{
		GameObject room = LevelScene.Object("CameraRoom", parent, position);
		GameObject sway = LevelScene.Object("SwayCamera", room.transform, position + new Vector3(-1.5f, 3, 11), typeof(Camera));
		sway.transform.rotation = Quaternion.Euler(20, 180, 0);
		swayCamera = sway.AddComponent<CameraShaker>();
		swayCamera.shakeMultiplier = 100; // a tilt of up to a degree at a walk (0.1 a frame)
		Transform mirror = LevelScene.Object("Mirror", room.transform, position + new Vector3(0, 1.5f, 9)).transform;
		mirror.rotation = Quaternion.Euler(-90, 0, 0); // its up toward -z, the room
		PlayerScene.Block("MirrorWall", position + new Vector3(0, 1.5f, 10.5f), new Vector3(3, 3, 0.5f), room.transform);
		GameObject camera = LevelScene.Object("MirrorCamera", room.transform, position + new Vector3(0, 1.5f, 12), typeof(Camera));
		camera.transform.rotation = Quaternion.Euler(0, 180, 0);
		mirrorCamera = camera.AddComponent<ObliqueNear>();
		mirrorCamera.plane = mirror;
		room.SetActive(false);
		var trigger = Trigger("CameraRoomTrigger", parent, position).AddComponent<Activator>();
		trigger.toActivate = new[] { room.transform };
		trigger.toDeactivate = new Transform[0];
		return trigger;
	}

	/// <summary>The turret boss's pen (PlayerScene.Turret, facing -z down the lane), walled so that it
	/// sees none of the yard: the turret wakes when the player walks in (its trigger), and the cover
	/// beside the lane hides him from it.</summary>
	public static Activator TurretPen(Transform parent, Vector3 position)
	{
		PlayerScene.Block("PenWallWest", position + new Vector3(-3.5f, 1.5f, 7.5f), new Vector3(0.5f, 3, 19), parent);
		PlayerScene.Block("PenWallEast", position + new Vector3(3.5f, 1.5f, 7.5f), new Vector3(0.5f, 3, 19), parent);
		PlayerScene.Block("PenWallBack", position + new Vector3(0, 1.5f, 17), new Vector3(7.5f, 3, 0.5f), parent);
		PlayerScene.Block("TurretCover", position + new Vector3(1.8f, 1.5f, 5), new Vector3(2, 3, 0.5f), parent);
		turret = PlayerScene.Turret(position + new Vector3(0, 0, 14), parent);
		turret.gameObject.SetActive(false);
		var trigger = Trigger("TurretTrigger", parent, position).AddComponent<Activator>();
		trigger.toActivate = new[] { turret.transform };
		trigger.toDeactivate = new Transform[0];
		return trigger;
	}

	// ---- the tutorial (level 1) ----

	/// <summary>The tutorial lane left of the start (x = -20): its floor, the slides (TutorialScript,
	/// each slide a panel of texts that hold translation codes) and, along +z, the triggers: the start
	/// (z 2: the intro movie, health 90, the aim and walk slide), the pistol slide (z 6), the ammo crate
	/// (z 9), the weapon slide (z 12), the health slide (z 15) with a health pack (z 16), and the padlock
	/// (eye height, z 19) on the two locked doors behind it (z 20.5).</summary>
	public static TutorialScript BuildTutorial(Transform parent)
	{
		float x = TutorialLane;
		Floor("TutorialFloor", parent, new Vector3(x, -0.5f, 10), new Vector3(12, 1, 26));
		tutorial = Tutorial(parent);
		TutorialTrigger<TutorialStart>("TutorialStart", parent, new Vector3(x, 0, 2)).tutorial = tutorial;
		TutorialTrigger<PistolTutorial>("PistolTutorial", parent, new Vector3(x, 0, 6)).tutorial = tutorial;
		AmmoCrate(parent, new Vector3(x, 0, 9));
		TutorialTrigger<WeaponTutorial>("WeaponTutorial", parent, new Vector3(x, 0, 12)).tutorial = tutorial;
		TutorialTrigger<HealthPackTutorial>("HealthPackTutorial", parent, new Vector3(x, 0, 15)).tutorial = tutorial;
		HealthPack(parent, new Vector3(x, 0, 16.5f));
		tutorialDoors = new[]
		{
			HingedDoor("TutorialDoorL", parent, new Vector3(x - 1, 0, 21), true),
			HingedDoor("TutorialDoorR", parent, new Vector3(x + 1, 0, 21), true),
		};
		pistolLock = PistolLock(parent, new Vector3(x, 1.6f, 19.5f), tutorialDoors);
		return tutorial;
	}

	/// <summary>"Tutorial": TutorialScript and its four slides, hidden; a slide's texts hold codes of
	/// the menu table (Languages/English), which the script translates as it shows them.</summary>
	public static TutorialScript Tutorial(Transform parent)
	{
		GameObject go = LevelScene.Object("Tutorial", parent, Vector3.zero);
		var script = go.AddComponent<TutorialScript>();
		Transform canvas = Ui.Panel("TutorialCanvas", go.transform);
		script.aimwalkSlide = Slide("AimWalkSlide", canvas, "TUTWALK", "TUTAIM");
		script.pistolSlide = Slide("PistolSlide", canvas, "TUTPISTOL", "TUTRELOAD");
		script.healthSlide = Slide("HealthSlide", canvas, "TUTHEALTH");
		script.weaponSelectSlide = Slide("WeaponSlide", canvas, "TUTWEAPON");
		return script;
	}

	static Transform Slide(string name, Transform canvas, params string[] codes)
	{
		Transform slide = Ui.Panel(name, canvas, false);
		slide.gameObject.AddComponent<Image>();
		for (int i = 0; i < codes.Length; i++) Ui.Label("Text" + (i + 1), slide, codes[i]);
		return slide;
	}

	static T TutorialTrigger<T>(string name, Transform parent, Vector3 position) where T : Component
	{
		return LevelScene.Trigger(name, parent, position + new Vector3(0, 1, 0), new Vector3(6, 2, 1)).AddComponent<T>();
	}

	/// <summary>The tutorial's ammo crate: pistol rounds up to the maximum, as often as wanted.</summary>
	public static TutorialPickAmmo AmmoCrate(Transform parent, Vector3 position)
	{
		var crate = ActionItem("AmmoCrate", parent, position, "TAKEAMMO", new Vector3(0.8f, 0.6f, 0.6f)).AddComponent<TutorialPickAmmo>();
		crate.actionAnimation = Clip("RickPickUp", 1f);
		return crate;
	}

	public static GameObject HealthPack(Transform parent, Vector3 position)
	{
		GameObject go = LevelScene.Object("HealthPack", parent, position, typeof(MeshRenderer), typeof(BoxCollider));
		go.layer = Items;
		go.tag = "HealthPack";
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.3f, 0.4f);
		return go;
	}

	/// <summary>The tutorial padlock: three shots break it and unlock both doors.</summary>
	public static PistolLockTutorial PistolLock(Transform parent, Vector3 position, GenericDoor[] doors)
	{
		GameObject go = LockHitBox("PistolLock", parent, position);
		var padlock = go.AddComponent<PistolLockTutorial>();
		padlock.sparks = (GameObject)Resources.Load("Prefabs/Particles/Sparks");
		padlock.breakParticles = Particles("LockBreak");
		padlock.doors = doors;
		return padlock;
	}
}
