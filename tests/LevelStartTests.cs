using UnityEngine;
using UnityEngine.UI;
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

	[Fact]
	public void OnAPhoneTheMenuKeepsItsRatingAndVersionThePlatformsMessageShowsTheWarningAndTheLevelLooksByTouch()
	{
		Application.platform = RuntimePlatform.Android;
		PlayerPrefs.SetString("Language", "English");
		Scenes.Register();
		Host.LoadScene(Scenes.Menu);
		Host.Frame(0.02f);
		Assert.NotNull(GameObject.Find("MainMenu/MainPart/RateUs"));
		Assert.Equal("ver: 1.0", GameObject.Find("MainMenu/MainPart/Version").GetComponent<Text>().text);

		Commands.Run("send MainMenu OpenResourcesFail");
		Assert.Null(GameObject.Find("MainMenu/MainPart"));
		Assert.StartsWith("Game resources not found.", GameObject.Find("MainMenu/ResourcesPanel/Warning").GetComponent<Text>().text);

		Host.LoadScene(1);
		Host.Frame(0.02f);
		Commands.Run("touch 2 began 900 500");
		Commands.Run("touch 2 moved 1000 500");
		Commands.Run("mouse 10 0");
		// 100 pixels of 1280 across 360 degrees, times the look sensitivity (2); the mouse is not read
		Assert.Equal(56.25f, LevelScene.levelControl.motionInput.cameraVector.x, 2);
	}
}
