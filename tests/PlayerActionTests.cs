using UnityEngine;
using Xunit;

// The player's other jobs in level 1: what he finds and uses, grenades, stabs, health, falls, the scripted
// actions, his animations, the turret boss, the camera room and the level's helpers.
public class PlayerActionTests : PlayerTest
{
	[Fact]
	public void WalkingOverThingsTakesThemAndTheUseKeyRunsTheActionThePromptNames()
	{
		StartLevel();
		Hold("s", 0.8f);
		Assert.Equal("Pick up MP5", Prompt);
		Assert.Equal(8, W.bullets); // the weapon's own ammunition
		Hold("s", 1.2f);
		Assert.Equal(40, W.mm42); // 36 and 12, within the cap of 40
		Assert.Equal(1, W.grenades);
		Assert.Equal("1", Gui.grenadeIconTextGui.text);
		Assert.Equal(1, W.gotHealthPack);
		Assert.Equal("HealthPack", Gui.healthBackGui.texture.name);
		Assert.Equal("", Prompt);

		TripWire wire = Place(() => PlayerScene.TripWire(new Vector3(3, 0.1f, -2)));
		AddNoteAction note = Place(() => PlayerScene.Note("READNOTE", "NOTEPASSAGE", new Vector3(6, 0.5f, -2)));
		P.position = new Vector3(3, 0, -2.3f);
		Run(0.1f);
		Assert.Equal("Set a tripwire (takes a grenade)", Prompt);
		Key("f", 1.2f);
		Assert.True(wire.ready);
		Assert.Equal(0, W.grenades);
		P.position = new Vector3(6, 0, -2.3f);
		Run(0.1f);
		Assert.Equal("Read the note", Prompt);
		Key("f", 1.6f);
		Assert.True(note.added);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AmmunitionComesFromPickUpsTheBrokenCrateAndDroppedWeaponsOnce()
	{
		PlayerPrefs.SetInt("triggermode", 0);
		StartLevel();
		AmmoBox crate = GameObject.Find("Sector1/Items/AmmoCrate").GetComponent<AmmoBox>();
		P.position = new Vector3(0, 0, -2.5f); // past the first objective's trigger, which stops shots
		Mouse(90, -4); // turn round (LookSens 2) and down onto the crate behind
		Run(0.3f);
		for (int i = 0; i < 6; i++) Key("mouse 0", 0.35f);
		Assert.True(crate.opened);
		Assert.True(crate.toSpawn.activeSelf);
		Assert.False(crate.GetComponent<Collider>().enabled);
		Assert.True(crate.boxAnimation.IsPlaying("Open"));
		P.position = crate.transform.position;
		Run(0.1f);
		Assert.Equal(30, W.bullets);
		Assert.Equal(40, W.mm42);

		P.position = new Vector3(0, 0, -3.5f);
		Run(0.1f);
		var mp5 = GameObject.Find("Sector1/Items/Mp5").GetComponent<ProtoWeapon>();
		Assert.Equal(38, W.bullets);
		Assert.True(mp5.weaponSpot.gameObject.activeSelf && !mp5.ammoIcon.gameObject.activeSelf);
		P.position = Vector3.zero;
		Run(0.1f);
		P.position = new Vector3(0, 0, -3.5f);
		Run(0.1f);
		Assert.Equal(38, W.bullets);
		mp5.SendMessage("Renew"); // as ObjectPools re-arms a weapon it drops again
		Run(0.1f);
		Assert.Equal(46, W.bullets);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AHeldGrenadeIsAimedThrownAndBlastsWhatIsNearAndEnemiesHearIt()
	{
		StartLevel();
		P.position = new Vector3(0, 0, -6.5f);
		Run(0.1f);
		Assert.Equal(1, W.grenades);
		P.position = new Vector3(6, 0, 0);
		var near = Enemy("Thug/Ubot", new Vector3(6, 0, 7), 0).GetComponent<MainDamageReciever>();
		var far = Enemy("Thug/Ubot", new Vector3(12, 0, 14), 0).GetComponent<Ubot>();
		Input.HoldKey("g");
		Run(0.5f);
		Assert.True(W.grenadeTransform.gameObject.activeSelf && Ani.IsPlaying("RickAimGrenade"));
		Assert.False(W.weapons[W.currentWeapon].gameObject.activeSelf);
		Input.ReleaseKey("g");
		Run(0.02f);
		Assert.Equal(0, W.grenades);
		Assert.True(Ani.IsPlaying("RickThrowGrenade"));
		Grenade thrown = W.grenadeScript;
		Run(0.6f);
		Assert.False(W.grenadeTransform.gameObject.activeSelf);
		Assert.True(W.weapons[W.currentWeapon].gameObject.activeSelf);
		Run(1);
		Assert.False(thrown.grenadeRenderer.enabled);
		Assert.True(near.dead);
		Assert.False(far.GetComponent<MainDamageReciever>().dead);
		Assert.Same(thrown.transform, far.targetObject);
		Assert.Equal(100, D.health);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AimingAtAnEnemyWithinReachFromBehindStabsItInTheBack()
	{
		StartLevel();
		GameObject bot = Enemy("Thug/Ubot", new Vector3(0, 0, 1.2f), 0);
		Run(0.1f);
		Assert.Equal("StabButton", State.joystick.aimButtonGui.texture.name);
		Transform pistol = W.weapons[W.currentWeapon];
		Key("mouse 1", 0.2f);
		Assert.True(State.lockedState);
		Assert.Same(bot.GetComponent<Ubot>().ReturnBackstabAnimation(), Ani["BackStab"].clip);
		Assert.True(Ani.IsPlaying("BackStab"));
		Assert.True(W.weapons[0].gameObject.activeSelf && !pistol.gameObject.activeSelf);
		Run(1.5f);
		Assert.True(bot.GetComponent<MainDamageReciever>().dead);
		Assert.False(State.lockedState);
		Assert.True(pistol.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void HitsHurtByTheViewHealthComesBackTheHeartBeatsInCriticalModeAndAHealthPackHeals()
	{
		StartLevel();
		Hit(new Vector3(0.3f, 1.5f, 10), 60);
		Assert.Equal(40, D.health);
		Assert.Equal("hp: 40", Gui.healthTextGui.text);
		Assert.True(Ani.IsPlaying("RickGetHit"));
		Run(3);
		Assert.InRange(D.health, 41, 42.2f); // 2 a second after 2 seconds without hits
		Hit(new Vector3(0.3f, 1.5f, 10), 100);
		Assert.Equal(5, D.health);
		AudioSource sound = State.aniCont.soundManager.audioSrc;
		Run(3.2f);
		Assert.Equal(3, sound.played.FindAll(c => c.name == "OneHeartBeat").Count);
		Run(8);
		Assert.True(D.health > 20);
		Assert.Contains(sound.played, c => c.name == "HeartBeatEnd");

		Place(() => PlayerScene.HealthPack(P.position));
		Run(0.1f);
		Key("h");
		Assert.True(State.lockedState);
		Assert.False(W.weapons[W.currentWeapon].gameObject.activeSelf);
		Run(1.2f);
		Assert.Equal(100, D.health);
		Run(1);
		Assert.False(State.lockedState);
		Assert.Equal(0, W.gotHealthPack);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void WalkingOffALedgeFallsAndTheLandingHurtsByTheHeightOfTheDrop()
	{
		StartLevel();
		Place(() => PlayerScene.Block("Ledge", new Vector3(0, 9.5f, -5), new Vector3(2, 1, 2)));
		P.position = new Vector3(0, 10, -5);
		Run(0.3f);
		Hold("w", 0.5f);
		Run(0.5f);
		Assert.True(State.lockedState && Ani.IsPlaying("Falling"));
		Assert.False(State.charMot.canControl);
		Run(1);
		Assert.True(Ani.IsPlaying("FallEnd"));
		Assert.InRange(D.health, 55, 75); // 6 a unit from where the fall began, by the view
		Assert.False(State.lockedState);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ScriptedActionsLockThePlayerAndFreeHimAndCarryingSlowsHim()
	{
		StartLevel();
		AddNoteAction note = Place(() => PlayerScene.Note("READNOTE", "NOTEPASSAGE", new Vector3(3, 0.5f, 3)));
		P.position = new Vector3(3, 0, 2.7f);
		Run(0.1f);
		Key("f");
		Assert.True(State.lockedState && !State.charMot.canControl);
		Assert.False(W.weapons[W.currentWeapon].gameObject.activeSelf);
		Assert.True(Ani.IsPlaying("ReadNote"));
		Hold("w", 0.5f);
		Assert.Equal(2.7f, P.position.z, 2);
		Run(1);
		Assert.True(note.added);
		Assert.False(State.lockedState);
		Assert.True(W.weapons[W.currentWeapon].gameObject.activeSelf);
		Hold("w", 0.5f);
		Assert.True(P.position.z > 4);

		Battery battery = Place(() => PlayerScene.Battery(new Vector3(6, 0.3f, 3)));
		P.position = new Vector3(6, 0, 2.6f);
		Run(0.1f);
		Assert.Equal("Pick up the battery", Prompt);
		Key("f", 1.1f);
		Assert.True(State.semiLockedState);
		Assert.Same(W.handTransform, battery.transform.parent);
		Assert.False(State.joystick.aimButtonGui.enabled);
		float z = P.position.z;
		Hold("w", 1);
		Assert.InRange(P.position.z - z, 1.8f, 2.1f);
		Key("f", 1.1f);
		Assert.False(State.semiLockedState);
		Assert.Null(battery.transform.parent);
		Assert.Equal(5, State.charMot.movement.maxForwardSpeed);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ThePlayersClipsFollowRunningWalkingAimingReloading()
	{
		StartLevel();
		Assert.True(Ani.IsPlaying("RickDefaultStay"));
		Input.HoldKey("w");
		Run(0.5f);
		Assert.True(Ani.IsPlaying("RickDefaultRun") && Ani.IsPlaying("PistolRun"));
		Assert.False(Ani.IsPlaying("RickDefaultWalk"));
		Input.ReleaseKey("w");
		Input.HoldKey("mouse 1");
		Input.HoldKey("d");
		Run(0.5f);
		Assert.True(Ani.IsPlaying("RickStrafe") && Ani.IsPlaying("PistolAim"));
		Assert.True(Ani["RickStrafe"].speed > 0);
		Input.ReleaseKey("d");
		Input.ReleaseKey("mouse 1");
		Gui.TurnTriggerMode(false);
		Key("mouse 0");
		Key("r");
		Assert.True(Ani.IsPlaying("PistolReload"));
		Run(2);
		Assert.False(Ani.IsPlaying("PistolReload"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheTurretBossWakesAtItsPenFiresAtThePlayerInSightAndSearchesWhenHeHides()
	{
		StartLevel();
		MachinegunTsantsa turret = LevelProps.turret;
		Assert.False(turret.gameObject.activeSelf);
		P.position = new Vector3(LevelProps.Lane14, 0, 5);
		Hold("w", 0.3f);
		Assert.True(turret.gameObject.activeSelf);
		Run(3.5f);
		Assert.InRange(turret.barrelSpeed, 59.9f, 60);
		Assert.True(D.health < 100);
		Assert.Equal("Tsantsa", GameObject.Find("_global/Menu Canvas/BossHealth/Panel/BossName").GetComponent<UnityEngine.UI.Text>().text);

		P.position = new Vector3(LevelProps.Lane14 + 1.8f, 0, 10); // behind the cover
		Run(5.2f);
		Assert.True(turret.tsantsaAni.IsPlaying("LostPlayer"));
		Assert.True(State.lockedState);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Run(1);
		Assert.True(Vector3.Distance(MotorMotionInput.cameraObject.position, turret.destinationObj.position) < 0.5f);
		Run(4);
		Assert.Equal("Searching", turret.currentAction.Method.Name);
		Assert.False(State.lockedState);
		Assert.True(LevelControl.guiHolder.gameObject.activeSelf);
		P.position = new Vector3(LevelProps.Lane14, 0, 10);
		Run(8);
		Assert.Equal("CheckIfNotVisible", turret.currentAction.Method.Name);
		Assert.Equal(180, turret.transform.eulerAngles.y, 0);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheCameraRoomsWallCameraSwaysWithTheStepsAndItsMirrorCameraCutsOffTheWallBehindTheMirror()
	{
		StartLevel();
		Transform sway = LevelProps.swayCamera.transform;
		Assert.False(sway.gameObject.activeInHierarchy);
		P.position = new Vector3(LevelProps.Lane13, 0, 7);
		Input.HoldKey("w");
		Run(1);
		Assert.True(sway.gameObject.activeInHierarchy);
		Assert.Equal(20, sway.localEulerAngles.x, 3); // the first sway, taken standing, is none
		Key("l", 1);
		Input.ReleaseKey("w");
		Assert.NotEqual(20, sway.localEulerAngles.x, 3);
		Assert.Contains("[props] MirrorCamera: MirrorWall cut off, the player seen", LevelProps.Lines());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheLevelsHelpersFollowSnapPinAndHide()
	{
		StartLevel();
		GameObject lamp = null, body = null, hidden = null;
		FollowTransform follower = null;
		Host.BuildScene(() =>
		{
			lamp = new GameObject("Lamp", typeof(LookForFloor));
			lamp.transform.position = new Vector3(3, 2, 3);
			follower = new GameObject("Follower").AddComponent<FollowTransform>();
			follower.targetTransform = P;
			follower.faceForward = true;
			body = new GameObject("Hanging", typeof(Rigidbody), typeof(CustomJoint));
			body.transform.position = new Vector3(4, 3, 4);
			hidden = new GameObject("Hidden", typeof(MeshRenderer), typeof(HideRenderer));
		});
		Hold("w", 1);
		Assert.Equal(P.position, follower.transform.position);
		Assert.Equal(P.forward, follower.transform.forward);
		Assert.Equal(0, lamp.transform.position.y, 3);
		Assert.Equal(new Vector3(4, 3, 4), body.transform.position);
		Assert.False(hidden.GetComponent<MeshRenderer>().enabled);
		Assert.Empty(Host.errors);
	}
}
