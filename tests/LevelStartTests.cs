/*
 * Tests start a level or the menu on the bare engine fixture and check the startup state. One test
 * checks the ammo caps, loadout and HUD text taken from the scene parameters. Another checks
 * phone-only behaviour: the resources warning in the menu, and camera look driven by touch instead
 * of the mouse.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelStartTests : EngineTest
{
	[Fact]
	public void ALevelStartAppliesTheScenesCapsAndLoadout()
	{
		StartLevel();
		SceneParams scene = LevelScene.sceneParams;
		WeaponController weapons = LevelControl.playerWeapon;
		Assert.Equal(scene.maxMm42, weapons.maximumBullets.pistolBullets);
		Assert.Equal(scene.maxBullets, weapons.maximumBullets.autoBullets);
		Assert.Equal(scene.maxShells, weapons.maximumBullets.shotgunBullets);
		Assert.Equal(scene.maxGrenades, weapons.maxGrenades);
		Assert.Equal(scene.startmm42, weapons.mm42);
		// slot 1 weapon id 0 (the side-arm); the scene's primary weapon in slot 2, selected, holds a magazine
		Assert.Equal("PX4 Storm", weapons.weapons[1].name);
		// The selected weapon shows a full 12-round magazine over the rest of the starting ammo; a
		// start of 48 would read "12/36".
		Assert.Equal("12/" + (scene.startmm42 - 12), LevelControl.gameGui.weaponIconTextGui.text);
		Assert.Equal("hp: 100", LevelControl.gameGui.healthTextGui.text);
	}

	[Fact]
	public void OnAPhoneThePlatformsMessageShowsTheWarningAndTheLevelLooksByTouch()
	{
		Application.platform = RuntimePlatform.Android;
		PlayerPrefs.SetString("Language", "English");
		// The phone flag and the stored language must be set before the scenes are registered and
		// the menu is loaded, because the menu reads them when it starts.
		Scenes.Register();
		Host.LoadScene(Scenes.Menu);
		Host.Frame(0.02f);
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
