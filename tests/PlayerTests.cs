/*
 * Provides a shared base for the player tests and tests movement, camera, firing and weapons.
 * PlayerTest's static properties reach LevelControl each time they are read, so they always
 * reflect the level most recently started. Every helper feeds input and then advances time with
 * Run, so its effect can be checked as soon as it returns. The tests in PlayerTests start the
 * level, drive keys, mouse and touches, and check positions, counts and HUD text, ending with
 * Host.errors empty.
 */
using System;
using UnityEngine;
using Xunit;

// The player in story level 1 as the example builds it (LevelScene, LevelPlayer, PlayerScene), driven by the
// stand-in's input: keys, mouse, touches. The player starts at the origin facing +z; the things lying behind
// him (Sector1/Items) are PlayerScene's.
public abstract class PlayerTest : EngineTest
{
	protected static Transform P { get { return LevelControl.player.transform; } }
	protected static PlayerStateMachine State { get { return LevelControl.playerStateMachine; } }
	protected static WeaponController W { get { return LevelControl.playerWeapon; } }
	protected static PlayerDamageReciever D { get { return LevelControl.playerDamage; } }
	protected static InGameGUI Gui { get { return LevelControl.gameGui; } }
	protected static Animation Ani { get { return State.aniCont.thisAnimation; } }
	protected static string Ammo { get { return Gui.weaponIconTextGui.text; } }
	/// <summary>
	/// Returns "" while the message bar is hidden, so a message text left behind in the hidden bar
	/// never counts as a prompt.
	/// </summary>
	protected static string Prompt { get { return Gui.messageBar.gameObject.activeSelf ? Gui.messageTextGui.text : ""; } }

	/// <summary>Level 1 started, run on till the player's view has settled (0.3 s in all).</summary>
	protected static void StartLevel(Action beforeStart = null)
	{
		// beforeStart is passed on unchanged; the magazine test uses it to change
		// LevelScene.sceneParams.
		EngineTest.StartLevel(beforeStart);
		Run(0.2f);
	}

	/// <summary>Builds scene parts as the scene file holds them: their Awake runs once their fields are set.</summary>
	protected static T Place<T>(Func<T> build)
	{
		// build runs inside BuildScene, so made is set only once BuildScene has called it; until
		// then it holds T's default.
		T made = default;
		Host.BuildScene(() => made = build());
		return made;
	}

	/// <summary>
	/// Presses once and waits after (0.1 s by default) so the effect of the press can be read.
	/// </summary>
	protected static void Key(string key, float after = 0.1f) { Input.PressKey(key); Run(after); }

	/// <summary>
	/// Releases after the given time, so the key is never still held in the next step.
	/// </summary>
	protected static void Hold(string key, float seconds) { Input.HoldKey(key); Run(seconds); Input.ReleaseKey(key); }

	/// <summary>
	/// The mouse axes feed a single 0.02 s step.
	/// </summary>
	protected static void Mouse(float dx, float dy) { Input.SetAxis("Mouse X", dx); Input.SetAxis("Mouse Y", dy); Run(0.02f); }

	protected static void Finger(int id, TouchPhase phase, float x, float y, float dx = 0)
	{
		// The touch moves only along x, and its deltaTime matches the 0.02 s step run after it.
		Input.SetTouch(new Touch { fingerId = id, phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, 0), deltaTime = 0.02f });
		Run(0.02f);
	}

	protected static void Hit(Vector3 from, float damage)
	{
		// A new Shooter object marks where each hit comes from. It aims at one unit above the
		// player's feet, and the damage goes straight to D.GetDamage.
		var source = new GameObject("Shooter").transform;
		source.position = from;
		D.GetDamage(new DamageParams(source, P.position + Vector3.up, 10, damage));
		Run(0.02f);
	}
}

public class PlayerTests : PlayerTest
{
	[Fact]
	public void KeysAndTheOnScreenStickMoveThePlayerAtThePerDirectionSpeeds()
	{
		StartLevel();
		Hold("w", 1);
		// One second of w covers about 5 units. With left shift also held, it covers about 1.5.
		Assert.InRange(P.position.z, 4.75f, 5.05f);
		float z = P.position.z;
		Input.HoldKey("left shift");
		Hold("w", 1);
		Input.ReleaseKey("left shift");
		Assert.InRange(P.position.z - z, 1.4f, 1.65f);

		// A finger at (200, 200) starts the on-screen stick and shows its frame. Moving it 100
		// pixels to the right then carries the player about 5 units along +x in a second.
		Finger(1, TouchPhase.Began, 200, 200);
		Assert.True(UniversalJoystick.joystickFrame.GetComponent<GUITexture>().enabled);
		Finger(1, TouchPhase.Moved, 300, 200, 100);
		Run(1);
		Assert.InRange(P.position.x, 4.7f, 5.05f);
		// Lifting the finger stops him: less than 0.15 units of drift in 0.5 s.
		Finger(1, TouchPhase.Ended, 300, 200);
		Vector3 stopped = P.position;
		Run(0.5f);
		Assert.True(Vector3.Distance(stopped, P.position) < 0.15f);

		// over the shoulder (trigger mode off) the body keeps facing the camera and backs off at 2.5
		Gui.TurnTriggerMode(false);
		Hold("s", 1);
		Assert.Equal(0, P.eulerAngles.y, 1);
		Assert.InRange(stopped.z - P.position.z, 2.3f, 2.55f);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MouseAndTouchPadTurnTheCameraAtTheStoredSensitivitiesAimingZoomsAndCAndXSwitchTheView()
	{
		PlayerPrefs.SetFloat("LookSens", 3);
		PlayerPrefs.SetFloat("AimSens", 0.5f);
		StartLevel();
		MotorMotionInput m = State.motion;
		Mouse(10, -5);
		// LookSens 3 scales the mouse move (10, -5) to (30, 15), so Mouse Y works inverted.
		Assert.Equal(new Vector2(30, 15), new Vector2(m.cameraVector.x, m.cameraVector.y));
		Input.HoldKey("mouse 1");
		Run(0.3f);
		// Aiming pulls the camera in to 0.7 to 0.85 and turns the body to the camera's yaw of 30.
		// AimSens 0.5 then applies: 10 more gives 35.
		Assert.True(State.aimed && Gui.crossGui.enabled);
		Assert.InRange(m.cameraDistance, 0.7f, 0.85f);
		Assert.Equal(30, P.eulerAngles.y, 1);
		Mouse(10, 0);
		Assert.Equal(35, m.cameraVector.x, 3);
		Input.ReleaseKey("mouse 1");
		// Releasing the aim returns the camera to about 2.
		Run(0.5f);
		Assert.False(State.aimed || Gui.crossGui.enabled);
		Assert.InRange(m.cameraDistance, 1.9f, 2.01f);

		// the touch pad of the touch screen: 100 pixels of 1280 across 360 degrees, times LookSens
		State.joystick.touchTheScreen = true;
		Finger(2, TouchPhase.Began, 900, 500);
		Finger(2, TouchPhase.Moved, 1000, 500, 100);
		Finger(2, TouchPhase.Ended, 1000, 500);
		// 1280 / 360 is about 3.556 pixels a degree, so 100 pixels give 28.125 degrees. Times 3
		// that is 84.375, taking x from 35 to 119.375.
		Assert.Equal(35 + 100 / (1280 / 360f) * 3, m.cameraVector.x, 2);

		// a wall behind the player pulls the camera in
		GameObject wall = Place(() => PlayerScene.Block("Wall", P.position - MotorMotionInput.cameraHolder.forward * 1.2f + Vector3.up, new Vector3(4, 3, 0.2f)));
		Run(0.5f);
		Assert.True(m.cameraDistance < 0.3f);
		// The wall is removed so it cannot pull the camera in during the view switches.
		UnityEngine.Object.Destroy(wall);

		// c moves the camera holder to the head for first person, and x moves it back out.
		Key("c");
		Assert.True(m.fpsMode);
		Assert.True(Vector3.Distance(MotorMotionInput.cameraHolder.position, m.playerHead.position) < 0.5f);
		Key("x", 0.5f);
		Assert.False(m.fpsMode);
		Assert.False(State.cameraIsLocked); // back to the far camera, as trigger mode wants
		Assert.True(Vector3.Distance(MotorMotionInput.cameraHolder.position, m.playerHead.position) > 0.5f);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheFireButtonFiresEachKindOfWeaponAsWrittenAndEnemiesHearIt()
	{
		PlayerPrefs.SetInt("triggermode", 0);
		StartLevel();
		P.position = new Vector3(6, 0, 0);
		Run(0.5f);
		// The pools are filled so every weapon tried below has ammunition.
		W.bullets = 50;
		W.shells = 20;
		W.arrows = 5;
		W.subGrenades = 3;
		AmmoBox crate = null;
		// A fresh crate stands 8 units ahead for each weapon, so damageDone counts that weapon
		// alone. Any id but 1 is bought into slot 3 first. The mouse move is divided by
		// viewSensivity so the sensitivity cancels and the camera's y is brought to 0.
		Func<int, float, int> fire = (id, hold) =>
		{
			if (crate) UnityEngine.Object.Destroy(crate.gameObject);
			crate = Place(() => PlayerScene.AmmoCrate(new Vector3(6.6f, 1, 8)));
			if (id != 1) W.SetBoughtWeapon(WeaponLoader.GetWeaponById(id), 3);
			Run(0.6f); // the last recoil settles, and the mouse takes the aim back down
			Mouse(0, State.motion.cameraVector.y / State.joystick.viewSensivity);
			Hold("mouse 0", hold);
			return crate.damageDone;
		};

		// The pistol's one shot does 1 damage and takes mm42 from 36 to 35.
		Assert.Equal(1, fire(1, 0.02f));
		Assert.Equal(35, W.mm42);
		Assert.True(W.currentWeaponScript.flash.enabled && W.currentWeaponScript.muzzleRenderer.enabled);
		Run(0.1f);
		Assert.False(W.currentWeaponScript.flash.enabled);

		var listener = Spawn("Thug/Ubot", new Vector3(6, 0, -12), 180).GetComponent<Ubot>();
		// A 0.3 s hold fires 4 or 5 bullets, counted down from the 50 set above. The burst does
		// between 2 and that many points of damage.
		int burst = fire(3, 0.3f), shots = 50 - W.bullets;
		Assert.InRange(shots, 4, 5);
		Assert.InRange(burst, 2, shots);
		Assert.Same(P, listener.targetObject); // within its noise of 20 units
		UnityEngine.Object.Destroy(listener.gameObject);
		// Weapons 4 and 5 each spend one shell per shot and do 2 to 7 damage.
		Assert.InRange(fire(4, 0.02f), 2, 7);
		Assert.Equal(19, W.shells);
		Assert.InRange(fire(5, 0.02f), 2, 7);
		Assert.Equal(18, W.shells);

		// Weapon 6 does 1 at once and leaves an ArrowBleed under DamRec, which brings the total to
		// at least 3 within 2 s.
		Assert.Equal(1, fire(6, 0.02f));
		Assert.NotNull(crate.transform.Find("DamRec").GetComponentInChildren<ArrowBleed>());
		Run(2);
		Assert.True(crate.damageDone >= 3);

		// Weapon 7 does nothing on firing. Its grenade object exists, and the crate takes 1 a
		// second later while subGrenades falls from 3 to 2.
		Assert.Equal(0, fire(7, 0.02f));
		Assert.NotNull(GameObject.Find("LauncherGrenade(Clone)"));
		Run(1);
		Assert.Equal(1, crate.damageDone);
		Assert.Equal(2, W.subGrenades);

		Assert.Equal(1, fire(0, 0.02f));
		Assert.Equal("14/84", Ammo);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void InTriggerModeAimingFiresAtAnEnemyInTheCrosshairAfterTheReactionTime()
	{
		// The trigger mode preference is left at its default here, so aiming alone fires.
		StartLevel();
		P.position = new Vector3(6, 0, 0); // clear of the triggers across the way, which stop shots
		Run(1);
		var bot = Spawn("Thug/Ubot", new Vector3(6.6f, 0, 10), 0).GetComponent<MainDamageReciever>();
		Input.HoldKey("mouse 1");
		Run(0.14f);
		// The crosshair turns red by 0.14 s with no shot yet fired; by 0.34 s one cartridge is
		// gone and the bot is hurt.
		Assert.Equal(Color.red, Gui.crossGui.color);
		Assert.Equal(36, W.mm42);
		Run(0.2f);
		Assert.Equal(35, W.mm42);
		Assert.True(bot.health < 100);
		Input.ReleaseKey("mouse 1");
		Run(0.1f);
		Assert.False(Gui.crossGui.enabled);
	}

	[Fact]
	public void AnEmptyMagazineReloadsFromThePoolRAlsoReloadsAndTheHudCountsMagazineAndReserve()
	{
		PlayerPrefs.SetInt("triggermode", 0);
		StartLevel(() => LevelScene.sceneParams.startmm42 = 60);
		// mm42 counts the magazine too. The HUD shows min(mm42 - magazine, 40): 60 - 12 = 48 shows
		// as 40. After 12 shots, 48 still shows 40. Reloading gives 48 - 12 = 36. One more shot
		// and r give 47 - 12 = 35.
		Assert.Equal("12/40", Ammo); // the reserve recounted within the pistol cap
		for (int i = 0; i < 12; i++) Key("mouse 0", 0.35f);
		Assert.Equal("0/40", Ammo);
		// Firing with an empty magazine starts the reload: the player is locked while both reload
		// clips play.
		Key("mouse 0");
		Assert.True(State.lockedState);
		Assert.True(Ani.IsPlaying("PistolReload") && W.currentWeaponScript.meshAni.IsPlaying("Reload"));
		Run(1.5f);
		Assert.False(State.lockedState);
		Assert.Equal("12/36", Ammo);

		Key("mouse 0", 0.4f);
		Key("r");
		Assert.True(W.currentWeaponScript.reloading);
		Run(1.6f);
		Assert.Equal("12/35", Ammo);
		Assert.Equal(47, W.mm42);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheExtensionsCrossbowComesWithArrowsAndItsArrowStaysInTheThugItBringsOutAndBleedsHim()
	{
		StartLevel();
		// The arrows are already counted on approach, before the crossbow is taken with f.
		P.position = new Vector3(LevelProps.Lane11, 0, 9);
		Run(0.1f);
		Assert.Equal("Pick up Crossbow", Prompt);
		Assert.Equal(8, W.arrows);
		Key("f", 1);
		Assert.Equal("Crossbow", W.weapons[3].name);
		P.position = new Vector3(LevelProps.Lane11, 0, 14);
		Hold("w", 0.6f);
		// The mask 1 << 13 finds the thug at z 21, the layer the tripwire test shows hears sounds.
		var thug = Physics.OverlapSphere(new Vector3(LevelProps.Lane11, 1, 21), 1, 1 << 13)[0].GetComponent<MainDamageReciever>();
		Input.HoldKey("mouse 1"); // fire by aiming
		Run(1);
		Input.ReleaseKey("mouse 1");
		Assert.Equal(thug.transform, thug.GetComponentInChildren<ArrowBleed>().transform.root);
		float health = thug.health;
		Assert.InRange(health, 40, 50);
		Run(2);
		// The arrow stays in the thug, and its bleeding takes exactly 20 more in 2 s.
		Assert.Equal(health - 20, thug.health);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void WeaponsArePickedUpIntoTheFreeSlotSwitchedWithQAndSwappedForOthers()
	{
		StartLevel();
		P.position = new Vector3(0, 0, -3.5f);
		Run(0.1f);
		Assert.Equal("Pick up MP5", Prompt);
		// The MP5 goes into the free slot 3, becomes current with 8/0, and leaves no empty slots.
		Key("f");
		Assert.Equal("Mp5", W.weapons[3].name);
		Assert.Equal(3, W.currentWeapon);
		Assert.Equal("8/0", Ammo);
		Assert.Equal(0, W.emptySlots);
		// q runs through the slots 3, 1, the USP's slot, then 3 again. While another weapon is
		// held, the MP5 hangs in a back holder.
		Key("q");
		Assert.Equal(1, W.currentWeapon);
		Key("q");
		Assert.Equal("USP Tactical", W.weapons[W.currentWeapon].name);
		Assert.Contains(W.weapons[3].parent, W.backHolders);
		Key("q");
		Assert.Equal(3, W.currentWeapon);

		Transform shotgun = LevelProps.weapons[0]; // in the yard's extension
		Vector3 lying = shotgun.position;
		P.position = new Vector3(LevelProps.Lane11 + 0.1f, 0, 3); // where the walk up the lane passes it
		Run(0.1f);
		// Swapping drops the MP5 where the shotgun lay, with no parent and tagged Weapon, and the
		// shotgun takes slot 3 with 8/0.
		Assert.Equal("Swap MP5 for SPAS-12", Prompt);
		Transform mp5 = W.weapons[3];
		Key("f");
		Assert.Same(shotgun, W.weapons[3]);
		Assert.Equal("8/0", Ammo);
		Assert.Null(mp5.parent);
		Assert.Equal(lying, mp5.position);
		Assert.Equal("Weapon", mp5.tag);

		// A bought crossbow goes straight into slot 2 and becomes current.
		W.SetBoughtWeapon(WeaponLoader.GetWeaponById(6), 2);
		Assert.Equal("Crossbow", W.weapons[2].name);
		Assert.Equal(2, W.currentWeapon);
		Assert.Equal(6, W.currentWeaponScript.id);
		Assert.Empty(Host.errors);
	}
}
