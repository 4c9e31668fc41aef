using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using L = LevelProps;

// The props of a story level as the example builds them (LevelScene with LevelProps): the player walks
// into them (held keys) or uses them (the use key "f": WeaponController.Search, then UseAction).
public abstract class PropsTest : EngineTest
{
	protected static Transform Player { get { return LevelControl.player.transform; } }
	protected static PlayerStateMachine State { get { return LevelControl.playerStateMachine; } }

	protected static void Run(float seconds) { Host.Run(seconds, 0.02f); }

	protected static void StartLevel()
	{
		Scenes.Register();
		Host.LoadScene(1);
		Run(0.1f);
	}

	/// <summary>Sets the player down facing +z (the lanes run that way) and lets it settle.</summary>
	protected static void Place(float x, float z)
	{
		Player.position = new Vector3(x, 0, z);
		Player.rotation = Quaternion.identity;
		Run(0.1f);
	}

	protected static void Walk(string key, float seconds)
	{
		Input.HoldKey(key);
		Run(seconds);
		Input.ReleaseKey(key);
	}

	protected static void Use(float thenRun)
	{
		Input.PressKey("f");
		Run(thenRun);
	}

	protected static string Prompt { get { return LevelControl.gameGui.messageTextGui.text; } }

	/// <summary>The codes of the messages in the inbox, newest first.</summary>
	protected static List<string> Inbox()
	{
		var codes = new List<string>();
		foreach (Transform item in LevelControl.gameGui.messagesScroll)
		{
			SmsItem sms = item.GetComponent<SmsItem>();
			MmsItem mms = item.GetComponent<MmsItem>();
			codes.Add(sms != null ? sms.objectiveCode : mms.objectiveCode);
		}
		return codes;
	}

	protected static string[] Sounds(Component c) { return c.GetComponent<AudioSource>().played.Select(s => s.name).ToArray(); }

	protected static bool Playing(Animation a, string clip) { return a.IsPlaying(clip); }

	protected static GameObject Spawn(string kind, Vector3 position, float yaw)
	{
		var prefab = (GameObject)Resources.Load("Prefabs/Enemies/" + kind, typeof(GameObject));
		return (GameObject)Object.Instantiate(prefab, position, Quaternion.Euler(0, yaw, 0));
	}

	/// <summary>Enemy roots (layer 13) within the radius.</summary>
	protected static Transform[] EnemiesNear(Vector3 at, float radius)
	{
		return Physics.OverlapSphere(at, radius, 1 << 13).Select(c => c.transform.root).Distinct().ToArray();
	}
}

public class PropsTests : PropsTest
{
	[Fact]
	public void TheActivatorSwitchesItsListsAndTheSwitchesItRevealsPowerTheConsoleThatThenOpensItsGate()
	{
		StartLevel();
		Place(L.Lane1, 1.5f);
		Walk("w", 0.3f);
		Assert.True(L.activatorLamp.activeSelf);
		Assert.False(L.activatorBarrier.activeSelf);
		Assert.False(L.activator.gameObject.activeSelf);

		Place(L.Lane1, 5.4f);
		Assert.Equal("Use the console", Prompt);
		Use(1.2f);
		Assert.Contains("NOTENOPOWER", Inbox());
		Assert.All(L.switches, s => Assert.True(s.gameObject.activeSelf));

		Place(L.Lane1, 8.4f);
		Use(0.1f);
		Assert.Contains("NOTEONESWITCH", Inbox()); // sent as the switch is pulled
		Run(1.1f);
		Assert.False(L.switches[0].gameObject.activeSelf);
		Place(L.Lane1, 11.4f);
		Use(1.2f);
		Assert.Equal("ConsoleOn", L.console.GetComponent<MeshFilter>().sharedMesh.name);
		Assert.Contains("NOTEPOWERON", Inbox());
		Assert.DoesNotContain("NOTENOPOWER", Inbox());
		Assert.DoesNotContain("NOTEONESWITCH", Inbox());

		Place(L.Lane1, 5.4f);
		Use(1.2f);
		Assert.True(Playing(L.laneGate.GetComponent<Animation>(), "BigDoorOpen"));
		Assert.False(L.console.transform.Find("ObjectiveLight").gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AHingedDoorSwingsAwayFromWhoeverWalksInAndShutsItselfTwoSecondsAfterItIsOpen()
	{
		StartLevel();
		GenericDoor door = L.hingedDoor;
		Transform panel = door.transform.Find("Leaf/Panel");
		Place(L.Lane4, 1.5f);
		Walk("w", 0.3f);
		Run(0.5f);
		Assert.True(door.opened);
		Assert.True(panel.position.z > door.transform.position.z + 0.5f); // to the far side
		Assert.Equal(new[] { "DoorOpen" }, Sounds(door));
		Run(1.8f);
		Assert.True(door.opened);
		Run(0.8f);
		Assert.False(door.opened);
		Assert.Equal(door.transform.position.z, panel.position.z, 2);
		Assert.Equal(new[] { "DoorOpen", "DoorCreak", "DoorClose" }, Sounds(door));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheCellSwitchOpensTheCellAfterItsClipAndTheTriggerBeyondSlamsItOnce()
	{
		StartLevel();
		Animation bars = L.cell.GetComponentInChildren<Animation>();
		Place(L.Lane5, 3.4f);
		Use(1f);
		Assert.False(Playing(bars, "CellDoorOpen"));
		Run(0.6f);
		Assert.True(Playing(bars, "CellDoorOpen"));
		Assert.False(L.cellSwitch.gameObject.activeSelf);
		Assert.True(State.charMot.canControl);

		Walk("w", 1.3f);
		Assert.True(Playing(bars, "CellDoorClose"));
		Assert.False(L.cellCloser.GetComponent<Collider>().enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheGateTriggersOpenTheYardGateWithItsDoorCameraForTheClipsLengthAndCloseIt()
	{
		StartLevel();
		Camera playerCamera = LevelControl.playerCamera, doorCamera = L.yardGate.doorCamera;
		Animation gate = L.yardGate.GetComponent<Animation>();
		Place(L.Lane2, 1.5f);
		Walk("w", 0.3f);
		Assert.True(Playing(gate, "BigDoorOpen"));
		Assert.True(doorCamera.enabled);
		Assert.False(playerCamera.enabled);
		Assert.False(State.motion.enabled);
		Assert.False(L.gateOpener.gameObject.activeSelf);
		Run(2.1f);
		Assert.False(doorCamera.enabled);
		Assert.True(playerCamera.enabled);
		Assert.True(State.motion.enabled);

		Place(L.Lane2, 5.5f);
		Walk("w", 0.3f);
		Assert.True(Playing(gate, "BigDoorClose"));
		Assert.False(L.gateCloser.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheMainGatesWantTheCardOnceNotedAndOpenWhenItIsTaken()
	{
		StartLevel();
		Place(L.Lane3, 6.4f);
		Assert.Equal("Open the gates", Prompt);
		Use(1.2f);
		Use(1.2f);
		Assert.Single(Inbox(), "NOTENEEDCARD");
		Assert.False(Playing(L.mainGate.GetComponent<Animation>(), "BigDoorOpen"));

		Place(L.Lane3, 2.4f);
		Assert.Equal("Take the key card", Prompt);
		Use(1.2f);
		Assert.False(L.card.gameObject.activeSelf);
		Assert.DoesNotContain("NOTENEEDCARD", Inbox());
		Place(L.Lane3, 6.4f);
		Use(1.2f);
		Assert.True(Playing(L.mainGate.GetComponent<Animation>(), "BigDoorOpen"));
		Assert.False(L.mainGates.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ThePowerSwitchRetiresItsNoteTriggerShowsTheOpenDoorAndSwapsTheNotes()
	{
		StartLevel();
		Place(L.Lane3, 12.5f);
		Walk("w", 0.2f);
		Assert.Contains("NOTEFINDPOWER", Inbox());
		Place(L.Lane3, 14.4f);
		Use(1.7f);
		Assert.False(L.powerSwitch.gameObject.activeSelf);
		Assert.False(L.powerSwitch.addMessageObj.activeSelf);
		Assert.True(L.powerSwitch.openDoorObj.activeSelf);
		Assert.Contains("NOTEPOWERRESTORED", Inbox());
		Assert.DoesNotContain("NOTEFINDPOWER", Inbox());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ShotsBreakTheDoorPadlockOnTheEleventhHitAndTheTutorialPadlockOnTheThirdWhichUnlocksBothDoors()
	{
		StartLevel();
		Place(L.Lane6, 4);
		Input.HoldKey("mouse 0");
		Run(5);
		Input.ReleaseKey("mouse 0");
		Assert.False(L.shotLock.gameObject.activeSelf);
		Assert.Equal(-1, L.shotLock.health);
		Assert.True(Playing(L.shotLock.doorAnimation, "ShotDoorOpen"));
		Assert.StartsWith("1/", LevelControl.gameGui.weaponIconTextGui.text); // 11 of the 12 rounds

		Place(L.TutorialLane, 17);
		Input.HoldKey("mouse 0");
		Run(3);
		Input.ReleaseKey("mouse 0");
		Assert.False(L.pistolLock.gameObject.activeSelf);
		Assert.All(L.tutorialDoors, d => Assert.False(d.lockParameters.locked));
		Walk("w", 0.8f);
		Run(0.5f);
		Assert.True(L.tutorialDoors[0].opened);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheRemoteSwitchSwingsItsDoorOneHundredTenDegreesOnce()
	{
		StartLevel();
		Transform leaf = L.remoteControl.doorTransform;
		Place(L.Lane4, 14.4f);
		Use(1.2f);
		Assert.False(L.remoteControl.GetComponent<Collider>().enabled);
		Run(0.6f);
		Assert.Equal(110, leaf.localEulerAngles.y, 1);
		Assert.False(L.remoteControl.openingDoor);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheBreakInDoorBreaksBringsAThugThroughAndStartsItsAmbush()
	{
		StartLevel();
		ArrivalBreakDoor breakIn = L.breakInDoor;
		Place(L.Lane10, 6.5f);
		Walk("w", 0.3f);
		Assert.True(Playing(breakIn.doorAnimation, "DoorBreak"));
		Assert.NotNull(GameObject.Find("DoorSmoke(Clone)"));
		Assert.False(breakIn.gameObject.activeSelf);
		Assert.Single(EnemiesNear(breakIn.spawners[0].position, 1));
		LevelControl.playerWeapon.LoudSphere(15f, 1f); // a shot: the knifeman is confused first
		Assert.False(breakIn.ambushGen.ambushStarted);
		Run(2.1f);
		Assert.True(breakIn.ambushGen.ambushStarted);
		Assert.Single(LevelScene.levelControl.enemiesOnSector);
		Run(2.5f);
		Assert.True(LevelControl.playerDamage.health < 100); // then it closes in and strikes
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheDoorSceneSwitchTheGatesTriggerAndTheGlassSceneFlyTheCameraAndPlayTheirClips()
	{
		StartLevel();
		Transform camera = LevelControl.playerCamera.transform;
		Place(L.Lane9, 7.4f);
		Use(0.6f);
		Assert.Null(camera.parent);
		Assert.True(Vector3.Distance(L.tsaSwitch.destinationObj.position, camera.position) < 0.01f);
		Run(0.6f);
		Assert.False(L.tsaSwitch.gameObject.activeSelf);
		Assert.True(Playing(L.tsaSwitch.doorAni, "TsaDoorOpen"));
		Run(3.5f);
		Assert.NotNull(camera.parent);
		Assert.True(State.motion.enabled);

		Assert.False(Playing(L.tsaGates.ani, "TsaGatesOpen")); // played and stopped at Awake
		Place(L.Lane9, 11.5f);
		Walk("w", 0.3f);
		Assert.True(Playing(L.tsaGates.ani, "TsaGatesOpen"));
		Assert.False(L.tsaGates.thisCollider.enabled);
		Run(5);

		TsantsaGlassAction glass = L.glassScene;
		Place(L.Lane9, 16.5f);
		Walk("w", 0.3f);
		Assert.True(Playing(glass.ani, "GlassShotDup"));
		Run(0.8f);
		Assert.Same(Player, glass.headTarget);
		Vector3 toPlayer = Player.position + new Vector3(0, 1.6f, 0) - glass.head.position;
		Assert.True(Vector3.Angle(glass.head.forward, toPlayer) < 5);
		Run(2.5f);
		Assert.Equal(new[] { "SMSGLASS", "MMSGLASS" }, Inbox().Take(2));
		Run(1);
		Assert.Null(glass.headTarget);
		Assert.True(Playing(glass.ani, "GlassLoop"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheSecondConsoleShowsItsBatteryWhichRevealedOnTheWayPowersItToOpenItsGateAndTheGateSwitchOpensItsGate()
	{
		StartLevel();
		Place(L.Lane12, 3.4f);
		Use(1.2f);
		Assert.Contains("NOTESOCKET", Inbox());
		Assert.True(L.gateBattery.gameObject.activeSelf && L.gateSocket.gameObject.activeSelf);
		Place(L.Lane12, 6.4f);
		Use(1.2f);
		GameObject weapon = LevelControl.playerWeapon.weapons[LevelControl.playerWeapon.currentWeapon].gameObject;
		Assert.False(weapon.activeSelf);
		Walk("w", 2); // through the reveal
		Assert.True(weapon.activeSelf && L.gateBattery.pickedUp);
		Place(L.Lane12, 12.4f);
		Use(1.2f);
		Assert.True(L.batteryConsole.isActive);
		Assert.DoesNotContain("NOTESOCKET", Inbox());
		Place(L.Lane12, 3.4f);
		Use(1.2f);
		Assert.True(Playing(L.batteryGate.GetComponent<Animation>(), "BigDoorOpen"));

		Place(L.Lane13, 2.4f);
		Use(1.2f);
		Assert.True(Playing(L.unlockGate.GetComponent<Animation>(), "BigDoorOpen"));
		Assert.Contains("NOTEUNLOCKED", Inbox());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheBatteryIsCarriedSlowlyDroppedThroughTheFloorTakenAgainAndInstalledToPowerTheCell()
	{
		StartLevel();
		Battery battery = L.battery;
		BatteryPlace socket = L.socket;
		Place(L.Lane7, 2.4f);
		Assert.Equal("Pick up the battery", Prompt);
		Use(1.2f);
		Assert.Same(LevelControl.playerWeapon.handTransform, battery.transform.parent);
		Assert.Equal("Put the battery down", Prompt);
		float z = Player.position.z;
		Walk("w", 1);
		Assert.InRange(Player.position.z - z, 1.9f, 2.1f); // carried at speed 2
		Walk("w", 1.5f);
		Assert.Equal("Drop the battery through the floor", Prompt);
		Use(1.3f);
		Assert.Same(L.dropZone.transform.Find("BatteryHold"), battery.transform.parent);
		Assert.False(L.dropZone.transform.Find("Floor").gameObject.activeSelf);
		Assert.Contains("PlanksBreak", Sounds(L.dropZone));
		Assert.False(battery.GetComponent<Collider>().enabled);
		Run(2);
		Assert.True(battery.GetComponent<Collider>().enabled);

		Assert.Equal("Pick up the battery", Prompt);
		Use(1.2f);
		Walk("w", 0.6f);
		Assert.Equal("Install the battery", Prompt);
		Use(1);
		Assert.Same(socket.transform, battery.transform.parent);
		Assert.True(Playing(L.poweredCell.GetComponentInChildren<Animation>(), "CellDoorOpen"));
		Assert.Equal(new[] { "PowerOn" }, Sounds(socket));
		Assert.False(socket.GetComponent<AudioSource>().isPlaying);
		Run(1.5f); // the hum starts when the power-on sound ends
		Assert.True(socket.GetComponent<AudioSource>().isPlaying);
		Assert.False(socket.GetComponent<Collider>().enabled);

		Use(1.2f); // taken out again: the power goes off
		Assert.False(socket.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(new[] { "PowerOn", "PowerHum", "PowerOff" }, Sounds(socket));
		Assert.True(socket.GetComponent<Collider>().enabled);
		Assert.True(socket.transform.Find("ObjectiveLight").gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheSocketUsedEmptyAddsItsNoteOnceAndInstallingRemovesIt()
	{
		StartLevel();
		Place(L.Lane7, 8.45f);
		Assert.Equal("Look at the socket", Prompt);
		Use(0.1f);
		Use(0.1f);
		Assert.Single(Inbox(), "NOTESOCKET");
		Place(L.Lane7, 2.4f);
		Use(1.2f);
		Place(L.Lane7, 8.45f); // past the floor, straight to the socket
		Use(1);
		Assert.DoesNotContain("NOTESOCKET", Inbox());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void OneShotSpringsTheTrapEmpty()
	{
		StartLevel();
		Place(L.Lane8 - 0.5f, L.trap.transform.position.z - 3); // the aimed camera stands off to the right
		Commands.Run("mouse 0 -12"); // looking down at it
		Input.PressKey("q"); // the side-arm, whose shots pass the trigger volumes
		Run(2);
		Walk("mouse 0", 0.6f);
		Assert.False(L.trap.GetComponent<Collider>().enabled);
		Assert.True(L.trap.transform.parent.Find("TrapAnimated").GetComponent<Animation>().IsPlaying("TrapSnap"));
		Assert.Equal(100, LevelControl.playerDamage.health);
	}

	[Fact]
	public void TheTrapHoldsAndHurtsThePlayerTheSpikesKillAndTheSawsKillABotTheFanTurns()
	{
		StartLevel();
		PlayerDamageReciever health = LevelControl.playerDamage;
		Place(L.Lane8, L.trap.transform.position.z - 1.5f);
		Input.HoldKey("w");
		for (int i = 0; i < 40 && health.health == 100; i++) Run(0.02f);
		Input.ReleaseKey("w");
		Assert.True(health.health < 100);
		Assert.False(State.charMot.canControl);
		Assert.False(L.trap.GetComponent<Collider>().enabled);
		Run(2.2f);
		Assert.True(State.charMot.canControl);
		Assert.False(health.dead);

		GameObject bot = Spawn("Thug/Ubot", L.saw.transform.position - new Vector3(0, 0.5f, 0), 0);
		GameObject bot2 = Spawn("Thug/Ubot", L.movingSaw.endPos.position - new Vector3(0, 0.5f, 0), 0);
		Quaternion fan = L.fan.transform.rotation, saw = L.saw.transform.rotation;
		Run(1.5f);
		Assert.True(bot.GetComponent<MainDamageReciever>().dead);
		Assert.True(bot2.GetComponent<MainDamageReciever>().dead); // the moving saw came to it
		Assert.Equal(0.3f * 1.5f * Mathf.Rad2Deg, Quaternion.Angle(fan, L.fan.transform.rotation), 0); // 0.3 (radians) a second
		Assert.NotEqual(saw, L.saw.transform.rotation);

		Place(L.Lane8, L.spikes.transform.position.z - 1.5f);
		Walk("w", 0.3f);
		Assert.True(health.dead);
	}

	[Fact]
	public void AGrenadeArmsTheTripwireWhichGoesOffOnThePlayerAndAlertsABotNearby()
	{
		StartLevel();
		WeaponController weapons = LevelControl.playerWeapon;
		TripWire wire = L.tripWire;
		Place(L.Lane8, 1.5f);
		Walk("w", 0.3f);
		Assert.Equal(1, weapons.grenades);
		Place(L.Lane8, 5.45f);
		Assert.Equal("Set a tripwire (takes a grenade)", Prompt);
		Use(2.2f);
		Assert.Equal(0, weapons.grenades);
		Assert.True(wire.ready);
		Assert.Equal(19, wire.gameObject.layer);
		Assert.True(wire.GetComponent<MeshRenderer>().enabled);

		var bot = Spawn("Thug/Ubot", wire.transform.position + new Vector3(6, 0, 6), 0).GetComponent<Ubot>();
		Walk("s", 0.4f);
		Input.HoldKey("w");
		for (int i = 0; i < 30 && wire.ready; i++) Run(0.02f);
		Input.ReleaseKey("w");
		Assert.False(wire.ready);
		Assert.True(LevelControl.playerDamage.health < 100);
		Assert.True(wire.lightObj.gameObject.activeSelf);
		Assert.Equal(10, wire.gameObject.layer);
		Assert.False(wire.GetComponent<MeshRenderer>().enabled);
		Assert.Same(wire.transform, bot.targetObject);
		Run(0.2f);
		Assert.False(wire.lightObj.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheClosetHidesThePlayerFromABotThatComesLaterButNotFromOneThatSawThemGoIn()
	{
		StartLevel();
		HideInCloset closet = L.closet;
		Place(L.Lane9 + 1.5f, 3.2f);
		Assert.Equal("Hide in the closet", Prompt);
		Use(1.7f);
		Assert.Equal("Untagged", Player.tag);
		Assert.True(closet.occupied);
		Assert.False(closet.mainCollider.enabled);
		Assert.True(State.lockPhysics);
		Assert.True(Vector3.Distance(closet.transform.position, Player.position) < 0.01f);
		Spawn("Thug/Ubot", closet.transform.position - new Vector3(0, 0, 8), 0);
		Run(3);
		Assert.Equal(100, LevelControl.playerDamage.health);

		Use(1.7f);
		Assert.Equal("Player", Player.tag);
		Assert.False(closet.occupied);
		Assert.True(closet.mainCollider.enabled);
		Assert.False(State.semiLockedState);
		Assert.True(State.charMot.canControl);
		Run(2);
		Assert.True(LevelControl.playerDamage.health < 100); // out in the open now

		StartLevel();
		Spawn("Thug/Ubot", L.closet.transform.position - new Vector3(0, 0, 8), 0);
		Place(L.Lane9 + 1.5f, 3.2f);
		Use(1.7f);
		Assert.Equal("Player", Player.tag);
		Run(3);
		Assert.True(LevelControl.playerDamage.health < 100);
	}

	[Fact]
	public void TheTutorialLaneShowsItsTimedTranslatedSlidesAfterTheIntroMovieAndTheCrateFillsThePistol()
	{
		var output = new StringWriter();
		Host.output = output;
		StartLevel();
		TutorialScript tutorial = L.tutorial;
		Place(L.TutorialLane, 0.5f);
		Walk("w", 0.2f);
		Assert.Contains("[movie] StartCutscene.mp4", output.ToString());
		Assert.Equal(90, LevelControl.playerDamage.health);
		Assert.False(LevelControl.allowPause);
		Run(1.2f);
		Assert.True(tutorial.aimwalkSlide.gameObject.activeSelf);
		Assert.Equal("Move with the stick on the left", tutorial.aimwalkSlide.Find("Text1").GetComponent<UnityEngine.UI.Text>().text);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Run(4);
		Assert.False(tutorial.aimwalkSlide.gameObject.activeSelf);
		Assert.True(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.True(LevelControl.allowPause);

		Walk("w", 0.8f);
		Run(1.1f);
		Assert.True(tutorial.pistolSlide.gameObject.activeSelf);
		Run(5.8f);
		Assert.True(tutorial.pistolSlide.gameObject.activeSelf); // six seconds, this one
		Run(0.3f);
		Assert.False(tutorial.pistolSlide.gameObject.activeSelf);

		Place(L.TutorialLane, 8.4f);
		Assert.Equal("Take pistol rounds", Prompt);
		Use(1.2f);
		Assert.Equal(40, LevelControl.playerWeapon.mm42); // 36 + 15, held at the maximum

		Walk("w", 0.8f);
		Run(1.1f);
		Assert.Equal("Tap the weapon icon to switch weapons", tutorial.weaponSelectSlide.GetComponentInChildren<UnityEngine.UI.Text>().text);
		Run(4);
		Assert.False(tutorial.weaponSelectSlide.gameObject.activeSelf);
		Walk("w", 0.6f);
		Run(1.1f);
		Assert.True(tutorial.healthSlide.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}
}
