using UnityEngine;
using Xunit;

// The rules the player's jobs rest on: damage by the view and the difficulty, critical mode, falls,
// the ammunition caps and the weapon slots.
public class PlayerRulesTests : PlayerTest
{
	[Fact]
	public void DamageScalesWithTheAngleFromTheViewAndTheDifficultyLine()
	{
		PlayerPrefs.SetInt("Difficulty", 2); // Hard: 1.5 times
		StartLevel();
		Hit(new Vector3(12, 1.5f, -2), 20); // at the side: half
		Assert.Equal(85, D.health, 0);
		Hit(new Vector3(0.3f, 1.5f, -12), 20); // behind the camera
		Assert.Equal(85, D.health, 0);
	}

	[Fact]
	public void CriticalModeHoldsHealthOnceUntilItRecoversThenTheNextLowHitKills()
	{
		StartLevel();
		Vector3 ahead = new Vector3(0.3f, 1.5f, 10);
		Hit(ahead, 150);
		Hit(ahead, 150);
		Assert.Equal(5, D.health);
		Run(10); // regains 2 a second, past 20 after 2 seconds and 7.5 more
		Assert.True(D.allowCritMode);
		Hit(ahead, 150);
		Assert.Equal(5, D.health);
		Run(2.1f);
		Hit(ahead, 150);
		Assert.True(D.dead);
		Assert.False(State.joystick.enabled || State.charMot.canControl);
		Assert.Equal(15, P.gameObject.layer);
	}

	[Fact]
	public void AShortDropDoesNotHurtAndADropPastTheLimitKills()
	{
		StartLevel();
		Place(() => PlayerScene.Block("Step", new Vector3(0, 1.5f, -5), new Vector3(2, 1, 2)));
		Place(() => PlayerScene.Block("Tower", new Vector3(6, 24.5f, -5), new Vector3(2, 1, 2)));
		P.position = new Vector3(0, 2, -5);
		Run(0.3f);
		Hold("w", 0.5f);
		Run(0.6f);
		Assert.True(P.position.y < 0.1f);
		Assert.Equal(100, D.health);

		P.position = new Vector3(6, 25, -5);
		Run(0.3f);
		Hold("w", 0.5f);
		Run(1.8f); // past 100 (6 a unit) on the way down
		Assert.True(Ani.IsPlaying("FallingToDeath"));
		Assert.False(D.dead);
		Run(1);
		Assert.True(D.dead && D.health > 0);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PoolsStopAtTheirCapsArrowsAndLauncherGrenadesHaveNone()
	{
		StartLevel(() => LevelScene.sceneParams.startmm42 = 40);
		AmmoPickup pistol = Place(() => PlayerScene.Ammo(ammoTypes.pistol, 12, new Vector3(3, 0.1f, 3)));
		AmmoPickup shells = Place(() => PlayerScene.Ammo(ammoTypes.shotgun, 30, new Vector3(5, 0.1f, 3)));
		P.position = new Vector3(3, 0, 3);
		Run(0.1f);
		Assert.True(pistol.gameObject.activeSelf); // a full pool leaves it lying
		Assert.Equal(40, W.mm42);
		P.position = new Vector3(5, 0, 3);
		Run(0.1f);
		Assert.False(shells.gameObject.activeSelf);
		Assert.Equal(20, W.shells); // 30 taken, kept to the cap of 20
		W.AddArrows(150);
		W.AddSubGrenades(120);
		W.AddAmmoPack(2);
		Assert.Equal(new[] { 170, 126, 40, 20, 50 }, new[] { W.arrows, W.subGrenades, W.mm42, W.shells, W.bullets });

		// an older rifle lying in a level gives rifle rounds up to the rifle cap, whatever the pistol pool
		GameObject rifle = Place(() =>
		{
			var go = new GameObject("ScarL", typeof(BoxCollider));
			go.tag = "Weapon";
			go.layer = PlayerScene.ItemsLayer;
			go.transform.position = new Vector3(-3, 0.1f, 3);
			go.AddComponent<ScarL>();
			return go;
		});
		W.bullets = 45; // above the pistol cap of 40
		P.position = new Vector3(-3, 0, 3);
		Run(0.1f);
		Assert.Equal(50, W.bullets);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheShotgunTheCrossbowAndTheLauncherShootThroughAWalkInTrigger()
	{
		StartLevel();
		D.debugImmortal = true;
		Gui.TurnTriggerMode(false);
		W.shells = 8;
		W.arrows = 8;
		W.subGrenades = 4;
		foreach (int id in new[] { 4, 6, 7 }) // the InfoTrigger stands across the floor at z = 7; the grenade would burst there, 5.5 short of the bot
		{
			W.SetBoughtWeapon(WeaponLoader.GetWeaponById(id), 2);
			P.position = new Vector3(0, 0, 5.5f);
			Input.HoldKey("mouse 1");
			Run(1);
			var bot = Spawn("Thug/Ubot", new Vector3(MotorMotionInput.cameraObject.position.x, 0, 12.5f)).GetComponent<MainDamageReciever>();
			Run(0.1f);
			Key("mouse 0", 1);
			Input.ReleaseKey("mouse 1");
			Assert.True(bot.health < 100, W.currentWeaponScript.name);
			Object.Destroy(bot.gameObject);
		}
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AFirstPersonShotAtAKnifemansNeckMeetsAHitBox()
	{
		StartLevel();
		Gui.TurnTriggerMode(false);
		Key("c"); // the camera at 1.62, between the chest's top and the head
		var knifeman = Spawn("Ambush/MeleeGuy", new Vector3(MotorMotionInput.cameraObject.position.x, 0, 2.5f)).GetComponent<MainDamageReciever>();
		Input.HoldKey("mouse 1");
		Run(0.5f);
		Key("mouse 0", 0.5f);
		Input.ReleaseKey("mouse 1");
		Assert.True(knifeman.health < 80);
	}

	[Fact]
	public void TheDefaultSlotIsNotSwappedAWeaponHeldIsNotOfferedAndABoughtOneReplacesTheSlot()
	{
		StartLevel();
		Place(() => PlayerScene.Weapon(1, new Vector3(-3, 0.1f, 3)));
		P.position = new Vector3(0, 0, -3.5f); // the submachine gun behind the start
		Run(0.1f);
		Key("f");
		Key("q");
		Assert.Equal(1, W.currentWeapon);
		Transform lying = LevelProps.weapons[0]; // the shotgun in the yard's extension
		P.position = new Vector3(LevelProps.Lane11 + 0.1f, 0, 3); // where the walk up the lane passes it
		Run(0.1f);
		Assert.Equal("Switch to a weapon to swap it", Prompt);
		Key("f");
		Assert.Equal("Weapon", lying.tag);
		Assert.Equal(1, W.currentWeapon);

		Key("q"); // the pistol in hand, the shotgun offered for it
		Transform held = W.weapons[2];
		P.position = new Vector3(-3, 0, 3); // another USP Tactical, like the one held
		Run(0.1f);
		Assert.False(W.actionButtonIsActive);
		Key("f");
		Assert.Same(held, W.weapons[2]);

		Transform mp5 = W.weapons[3];
		W.SetBoughtWeapon(WeaponLoader.GetWeaponById(7), 3);
		Run(0.1f);
		Assert.True(mp5 == null);
		Assert.Equal("Pump Launcher", W.weapons[3].name);
		Assert.Equal(3, W.currentWeapon);
		Assert.Equal(0, W.emptySlots);
		Assert.Empty(Host.errors);
	}
}
