/*
 * Tests walk a started story level through its music, sounds, triggers and cutscenes, as well as
 * its end and the move to the next level. Each test teleports the player onto a trigger with
 * Player.position and advances simulated time with Run. The checks read the shared LevelStory,
 * MusicPlayer, Gui and LevelControl state. Several tests swap Host.output for a StringWriter to
 * capture the "[movie]" lines the host writes when a video plays.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The music, the sounds and the cutscenes of a story level (the level as in LevelTest).
public class LevelStoryTests : LevelTest
{
	/// <summary>
	/// Looks up story objects only under the first sector.
	/// </summary>
	static Transform Story(string path) { return LevelScene.sectors[0].transform.Find(path); }

	[Fact]
	public void TheLevelTrackPlaysAtTheStoredVolumeAndTheTriggersFadeToTheActionTrackAndBack()
	{
		PlayerPrefs.SetFloat("MusicVolume", 0.6f);
		StartLevel();
		AudioSource music = MusicPlayer.aud;
		Assert.Equal("Level1Music", music.clip.name);
		Assert.Equal(0.6f, music.volume);

		Player.position = new Vector3(0, 0, 13);
		Run(0.5f);
		// Half a second into the music trigger the volume is halfway down from 0.6 to 0.3. The
		// trigger object is already gone, so it fires only once.
		Assert.Equal(0.3f, music.volume, 1);
		Assert.False(GameObject.Find("Sector1/MusicTrigger"));
		Run(0.6f);
		// After about a second the action track replaces the level track and plays at the stored
		// volume again.
		Assert.Equal("Level1Action", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.Equal(0.6f, music.volume);

		Player.position = new Vector3(0, 0, 21);
		Run(0.1f);
		// The player must pass z = 21 for a frame before z = 24, so the second trigger is reached
		// through the next sector.
		Player.position = new Vector3(0, 0, 24);
		Run(1.1f);
		Assert.Equal("Level1Music", music.clip.name);
		Press("escape");
		Commands.Click("_global/Menu Canvas/MainPanel/Buttons/Settings");
		Commands.Run("slide _global/Menu Canvas/MainPanel/MenuDescription/Settings/ScrollContent/MusicSlider 0.2");
		// The music slider changes the live volume and the stored preference together.
		Assert.Equal(0.2f, music.volume);
		Assert.Equal(0.2f, PlayerPrefs.GetFloat("MusicVolume"));
	}

	[Fact]
	public void StepsHurtsAndDeathsSoundAndTheStepsNoiseReachesAnEnemy()
	{
		StartLevel();
		Run(2);
		var bot = Spawn("Thug/Ubot", new Vector3(3, 0, 6), 0);
		// Walking for 1.6 s makes step sounds, and their noise makes the bot take the player as
		// its target.
		Walk("w", 1.6f);

		AudioSource player = LevelControl.player.GetComponent<AudioSource>();
		Assert.Contains(player.played, c => c.name.StartsWith("Step"));
		Assert.Same(Player, bot.GetComponent<Ubot>().targetObject);
		LevelControl.player.SendMessage("GetDamage", new DamageParams(bot.transform, Player.position, 10, 10));
		Assert.Contains(player.played, c => c.name.StartsWith("PlayerHurt"));
		Kill(bot);
		Assert.Contains(bot.GetComponent<AudioSource>().played, c => c.name == "Death");
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheCutsceneHidesThePlayerRunsItsCamerasAndEventsAndASkipTeleportsThePlayerWithANote()
	{
		StartLevel();
		Run(2.1f);
		Player.position = new Vector3(-7, 0, 4);
		// The cutscene triggers at (-7, 0, 4). Within one short frame the player, pause, HUD and
		// player camera are all switched off, and the skip button is shown.
		Run(0.06f);

		GameObject cutscene = LevelStory.cutscene;
		Assert.True(cutscene.activeSelf);
		Assert.False(LevelControl.player.activeSelf);
		Assert.False(LevelControl.allowPause);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.True(Gui.skipButton.gameObject.activeSelf);
		Assert.False(LevelControl.playerCamera.gameObject.activeSelf);
		Assert.True(cutscene.transform.Find("Camera0").gameObject.activeSelf);
		Run(0.55f);
		// Each following Run advances the cutscene's timeline: black at half alpha around 0.55 s,
		// the muzzle light on around 0.95 s and off with blood spawned by 1.25 s, then the pistol
		// shown and the camera switched around 2 s.
		Assert.Equal(0.5f, Gui.blackScreenGui.color.a, 1);
		Run(0.4f);
		Assert.True(cutscene.transform.Find("Actor/Muzzle").GetComponent<Light>().enabled);
		Run(0.3f);
		Assert.False(cutscene.transform.Find("Actor/Muzzle").GetComponent<Light>().enabled);
		Assert.True(GameObject.Find("BloodOrigin(Clone)"));
		Run(0.75f);
		Assert.True(cutscene.transform.Find("Actor/Pistol").gameObject.activeSelf);
		Assert.True(cutscene.transform.Find("Camera1").gameObject.activeSelf);
		Assert.False(cutscene.transform.Find("Camera0").gameObject.activeSelf);
		Run(1.6f);
		Animation gates = cutscene.transform.Find("Gates").GetComponent<Animation>();
		Assert.True(gates.IsPlaying("BigDoorSlowClose"));
		Assert.Equal(-1, gates["BigDoorSlowClose"].speed);
		// The gate animation plays backwards at speed -1, starting from 0.8 s, while the music is
		// faded to almost nothing.
		Assert.Equal(0.8f, gates["BigDoorSlowClose"].time, 1); // closing from the open end, not shut at once
		Assert.True(MusicPlayer.aud.volume < 0.01f);

		Press("space");
		// Unity's overloaded equality is needed here because the skipped cutscene object has been
		// destroyed, not nulled.
		Assert.True(cutscene == null);
		Assert.True(LevelControl.player.activeSelf);
		Assert.True(LevelControl.allowPause);
		Assert.True(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.True(LevelControl.playerCamera.gameObject.activeSelf);
		Assert.Equal(0, Gui.blackScreenGui.color.a);
		// The skip puts the player at (-7, 0, 9.5) facing y = 0, adds the follow note and fades
		// the music back up over about 2 s.
		Near(new Vector3(-7, 0, 9.5f), Player.position);
		Assert.Equal(0, Player.eulerAngles.y, 1);
		Assert.Equal("Follow the man with the pistol.", Inbox()[0]);
		Run(2);
		Assert.Equal(0.3f, MusicPlayer.aud.volume, 2);
		Assert.Empty(Host.errors);
	}

	// through the portal (sector 2 shows) to the level's end at the far end of the exit
	static void WalkToTheEnd()
	{
		// The frame at z = 21 lets the portal load sector 2 before the jump to the end trigger at
		// z = 67.
		Player.position = new Vector3(0, 0, 21);
		Run(0.1f);
		Player.position = new Vector3(0, 0, 67);
	}

	[Fact]
	public void ALevelEndCutsceneFreezesThePlayerPlaysToItsEndAndLoadsTheNextLevelFromItsStart()
	{
		// A saved state for level 2 is stored first, so the test can show that the end of this
		// level clears it and level 2 starts from sector 0.
		PlayerPrefs.SetString("Level2SavedData", SavedInSector1);
		StartLevel();
		Run(2.1f);
		WalkToTheEnd();
		Run(0.1f);
		Assert.True(LevelControl.player.activeSelf);
		// The end cutscene freezes the player's motion input but keeps the player active. Input
		// comes back about 3 s in, with DryStart set, and level 2 loads about a second later.
		Assert.False(Level.motionInput.enabled);

		Run(2.9f);
		Assert.True(Level.motionInput.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("DryStart"));
		Run(1.02f);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(0, Level.currentSector);
		Assert.False(PlayerPrefs.HasKey("Level2SavedData"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ALevelEndCutsceneWithNoCameraStillPlaysAndLoadsTheNextLevel()
	{
		StartLevel();
		Run(2.1f);
		Transform end = LevelScene.sectors[LevelScene.sectors.Length - 1].transform.Find("EndCutscene");
		// An empty camera array must not stop the cutscene: its timing and the next level load
		// still follow.
		end.GetComponent<CutsceneManager>().cutsceneCameras = new Camera[0];
		WalkToTheEnd();
		Run(4.02f);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheStoryLevelsEndEachInTheNextByMovieOrCutsceneAndTheLastInTheFinalMovieAndTheMenu()
	{
		var output = new StringWriter();
		Host.output = output;
		Scenes.Register();
		Host.LoadScene(2);
		// Each level gets 2.1 s to start and 4.5 s after reaching the end. Level 2 ends with a
		// movie, level 3 with a cutscene, and level 6 with its own movie, then the final movie and
		// the menu.
		for (int level = 2; level <= 6; level++)
		{
			Run(2.1f);
			Assert.Equal(level, Application.loadedLevel);
			WalkToTheEnd();
			Run(4.5f);
		}
		Assert.Equal(Scenes.Menu, Application.loadedLevel);
		Assert.Contains("[movie] Level2End.mp4", output.ToString());
		Assert.DoesNotContain("[movie] Level3End.mp4", output.ToString());
		Assert.Contains("[movie] Level6End.mp4", output.ToString());
		Assert.Contains("[movie] FinalCutscene.mp4", output.ToString());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheCameraTriggerFliesTheCameraToItsSpotAndBackAndThenAddsItsNote()
	{
		StartLevel();
		Run(2);
		Transform camera = MotorMotionInput.cameraObject;
		Player.position = new Vector3(12.5f, 0, 0);
		Run(2.1f);
		// Within 2.1 s of the trigger at x = 12.5 the camera has flown to the spot, and the HUD is
		// hidden.
		Near(Story("CameraSpot").position, camera.position, 0.1f);
		Assert.False(LevelControl.guiHolder.gameObject.activeSelf);
		Run(3.1f);
		// About 3 s later the camera is parented back to its holder, HUD and input return, and the
		// note arrives.
		Assert.Same(MotorMotionInput.cameraHolder, camera.parent);
		Assert.True(LevelControl.guiHolder.gameObject.activeSelf);
		Assert.True(Level.motionInput.enabled);
		Assert.Equal("The gates are ahead: find a way to open them.", Inbox()[0]);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheVideoTriggerPlaysItsMovieBehindBlackThenMovesThePlayer()
	{
		var output = new StringWriter();
		StartLevel();
		Host.output = output;
		Run(2);
		Player.position = new Vector3(-3.5f, 0, 0);
		Run(0.6f);
		// The black screen is at 0.6 alpha after 0.6 s, and player control is already off.
		Assert.Equal(0.6f, Gui.blackScreenGui.color.a, 1);
		Assert.False(LevelControl.playerStateMachine.charMot.canControl);
		Run(0.5f);
		Assert.Contains("[movie] Intro.mp4", output.ToString());
		// After the movie the player is at the exit spot and control is back. The black clears
		// within 2.1 s and the video object is switched off.
		Near(Story("VideoExit").position, Player.position);
		Assert.True(LevelControl.playerStateMachine.charMot.canControl);
		Run(2.1f);
		Assert.Equal(0, Gui.blackScreenGui.color.a);
		Assert.False(LevelStory.video.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheVideoStartedAsAnActionMovesThePlayerToo()
	{
		StartLevel();
		Run(2);
		// With isTrigger off, the video runs through StartAction alone and moves the player just
		// as the trigger does.
		LevelStory.video.isTrigger = false;
		LevelStory.video.StartAction(Player); // as the action key sends it
		Run(1.1f);
		Near(Story("VideoExit").position, Player.position);
		Run(2.1f);
		Assert.Equal(0, Gui.blackScreenGui.color.a);
		Assert.Empty(Host.errors);
	}
}
