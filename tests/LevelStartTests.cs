using UnityEngine;
using Xunit;

public class LevelStartTests : EngineTest
{
	[Fact]
	public void ALevelStartBindsThePlayerAppliesTheSceneLoadoutAndRecordsTheLevel()
	{
		Scenes.Register();
		Host.LoadScene(1);
		for (int i = 0; i < 10; i++) Host.Frame(0.02f);

		Assert.Empty(Host.errors);
		Assert.Same(LevelScene.player, LevelControl.player);
		SceneParams scene = LevelScene.sceneParams;
		WeaponController weapons = LevelControl.playerWeapon;
		Assert.Equal(scene.maxMm42, weapons.maximumBullets.pistolBullets);
		Assert.Equal(scene.maxBullets, weapons.maximumBullets.autoBullets);
		Assert.Equal(scene.maxShells, weapons.maximumBullets.shotgunBullets);
		Assert.Equal(scene.maxGrenades, weapons.maxGrenades);
		Assert.Equal(scene.startmm42, weapons.mm42);
		// slot 0 the knife of the scene, slot 1 weapon id 0 (the side-arm), slot 2 the scene's primary weapon, selected
		Assert.Equal("PX4 Storm", weapons.weapons[1].name);
		Assert.Equal("USP Tactical", weapons.weapons[2].name);
		Assert.Equal(2, weapons.currentWeapon);
		Assert.Equal("12/" + (scene.startmm42 - 12), LevelControl.gameGui.weaponIconTextGui.text);
		Assert.Equal("hp: 100", LevelControl.gameGui.healthTextGui.text);
		Assert.Equal(1, PlayerPrefs.GetInt("Level1IsOpened"));
		Assert.Equal(1, PlayerPrefs.GetInt("LastPlayedLevel"));
	}
}
