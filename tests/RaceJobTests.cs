/*
 * Plays single-player race scenes through the host and checks the race and what surrounds it: the
 * countdown, checkpoint order and laps, the finish screen's time, coins and stars, the pause menu
 * and its settings, achievements, music, and the camera and effects that run each frame. Race
 * waits out the countdown, then triggers each checkpoint in order for the given laps. Tests start
 * with STUBS_WEB cleared, so every web request fails at once.
 */
using System.IO;
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

public class RaceJobTests : HostTest
{
	static string Text(string path) => Active(path).GetComponent<UILabel>().text;

	/// <summary>The countdown, then every checkpoint in order for each lap.</summary>
	void Race(int laps = 2)
	{
		// 5.5 s covers the countdown, which reads GO at about 3.2 s and is gone a second later.
		Play("wait 5.5");
		for (int lap = 0; lap < laps; lap++)
			for (int i = 1; i <= Scenes.CheckPointCount; i++) Play("trigger CheckPoint" + i);
	}

	[Fact]
	public void Job7_SinglePlayerRaceFromCountdownToFinishScreen()
	{
		PlayerPrefs.SetString("SelectedCar", "MAXI");
		PlayerPrefs.SetString("MAXI_color", "0000FFFF");
		Start("RoundHill");
		Play("wait 1", "load RoundHill", "wait 0.1");
		// The selected MAXI spawns as the EDY_MiniCooper clone, painted with the stored blue.
		Assert.Equal("EDY_MiniCooper(Clone)", GameGlobals.playerCar.name);
		Assert.Equal(Color.blue, GameGlobals.playerCar.GetComponentInChildren<Renderer>().materials[0].color);
		Assert.Equal("CheckPoint1", GameGlobals.currentTarget.name);
		// Real newlines become the two characters backslash and n, so the two-line label compares
		// as one string.
		Assert.Equal("LAP\\n0/2", Text("uiLabelLapCounter").Replace("\n", "\\n"));

		Assert.Equal("3", Text("CountDown"));
		Play("wait 3.2");
		Assert.Equal("GO", Text("CountDown"));
		Play("wait 1");
		Assert.Null(Active("CountDown"));
		Assert.Equal(GameGlobals.LevelState.ingame, GameGlobals.levelState);

		// Out of order, CheckPoint2 counts for nothing while CheckPoint1 is the target.
		Play("wait 2", "trigger CheckPoint2");
		Assert.Equal(0, GameGlobals.reachedCheckPointNum);
		for (int i = 1; i <= Scenes.CheckPointCount; i++) Play("trigger CheckPoint" + i);
		Assert.Equal("FINAL LAP", Text("uiLabelLapCompleted"));
		Assert.Equal("CheckPoint1", GameGlobals.currentTarget.name);
		for (int i = 1; i <= Scenes.CheckPointCount; i++) Play("trigger CheckPoint" + i);
		Assert.Equal("FINISHED", Text("uiLabelLapCompleted"));
		Assert.Equal(GameGlobals.LevelState.Finished, GameGlobals.levelState);

		Play("wait 3.1", "click uiPanelFinished OnStartCoinAnimation", "click uiPanelFinished CoinAnimationCompleted", "wait 3.1");
		// The race lasted under ten seconds, so the time and the best read 00:0 plus its whole
		// seconds; 5.8 s, for example, shows 00:05.
		Assert.Equal("TIME: 00:0" + (int)GameGlobals.levelRaceDurationTime, Text("uiLabelFinishedTime"));
		Assert.Equal("BEST: 00:0" + (int)GameGlobals.levelRaceDurationTime, Text("uiLabelBestTime"));
		Assert.Equal(1, PlayerPrefs.GetInt("coins"));
		Assert.NotNull(Active("sprite3Star"));
		Assert.Equal("3/12", Text("uiLabelTotalCollectedStars"));
		// With no web address set, the rank request fails and the label says so.
		Assert.Equal("RANK: NO CONNECTION", Text("uiLabelRank"));
		Assert.NotNull(Active("uiWidgetRestartControls"));
		Assert.True(Active("uiButtonNextLevel").GetComponent<UIButton>().isEnabled);
		Play("click uiButtonNextLevel OnLoadNextLevel");
		Assert.Equal("RaceTrackWide", GameGlobals.sceneToLoad);
		Assert.Empty(Faults);

		// After Rally, the next level needs more stars than one race gives.
		PlayerPrefs.SetInt("BestTime_" + GameGlobals.gameName + "_RoundHill_0_2_0", 0);
		Play("load Rally");
		Race();
		Play("wait 3.1");
		Assert.NotNull(Active("uiWidgetNextLevelLocked"));
		Assert.False(Active("uiButtonNextLevel").GetComponent<UIButton>().isEnabled);
		Assert.Equal("6", Text("uiLabelRequirementNextLevel"));
	}

	[Fact]
	public void Job8_InRaceMenusPauseSettingsGraphicsEscapeRestartQuitCamera()
	{
		Start("RaceTrackWide");
		Play("wait 0.1", "click uiPanelHUD OnMenuOpen");
		// Opening the menu stops time: Time.time does not change over a 1 s wait.
		Assert.Equal(0f, Time.timeScale);
		float paused = Time.time;
		Play("wait 1");
		Assert.Equal(paused, Time.time);

		Play("click uiPanelMain OnSettingsOpen", "wait 0.1", "click uiPanelSettings OnChangeInputMode");
		Assert.Equal("INPUT: TOUCH", Text("uiLabelInputMode"));
		Assert.Equal(1, PlayerPrefs.GetInt("inputMode"));
		Play("click uiPanelSettings OnMusicOnOffClicked");
		Assert.Equal("MUSIC: OFF", Text("uiLabelMusic"));

		Play("click uiPanelSettings OnGraphicsSettingsOpen", "wait 0.1", "click uiPanelGraphicsSettings OnChangeQuality");
		Assert.Equal("QUALITY: Beautiful", Text("uiLabelQuality"));
		// One quality step stores level 4, which is shown by its name.
		Assert.Equal(4, PlayerPrefs.GetInt("GraphicsQualityLevel"));
		Play("click uiPanelGraphicsSettings UpdateDebug");
		Assert.NotNull(Active("uiDebug"));

		// Each Escape closes one layer: graphics to settings, settings to the main menu, then the
		// main menu back to the HUD, which restores time scale 1.
		Play("key Escape");
		Assert.NotNull(Active("uiPanelSettings"));
		Play("key Escape");
		Assert.NotNull(Active("uiPanelMain"));
		Play("key Escape");
		Assert.NotNull(Active("uiPanelHUD"));
		Assert.Equal(1f, Time.timeScale);

		var camera = Active("Main Camera").GetComponent<EVPFK.VehicleCameraControllerFK>();
		var before = camera.mode;
		Play("click uiPanelHUD OnCameraClick");
		Assert.NotEqual(before, camera.mode);

		Play("click uiPanelHUD OnMenuOpen", "click uiPanelMain OnRestart");
		// Restarting from the paused menu puts time scale back to 1 and goes through LoadingScreen
		// with the same level queued.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Assert.Equal("RaceTrackWide", GameGlobals.sceneToLoad);
		Play("load RaceTrackWide", "wait 0.1", "click uiPanelHUD OnMenuOpen", "click uiPanelMain OnQuit");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Faults);
	}

	[Fact]
	public void Job12_AchievementsShowDuringTheRaceAndColourTheMenu()
	{
		PlayerPrefs.SetString("playerName", "Ann");
		Start("RaceTrackWide");
		// A first finish unlocks Driver License, and its popup shows the name with a red icon.
		Race();
		Play("wait 0.1");
		Assert.NotNull(Active("achievementObjects"));
		Assert.Equal("Driver License", Text("nameOfAchievementUILabel"));
		Assert.Equal(Color.red, Active("achievementIconUISprite").GetComponent<UISprite>().color);
		Play("click Achievements OnTweenPostionComplete");
		Assert.Null(Active("achievementObjects"));

		Play("click uiPanelHUD OnQuit", "wait 0.1");
		// Back in the menu, one of nine is unlocked: its icon is red, while a locked one stays
		// grey.
		Assert.Equal("1/9", Text("mainMenuAchivementButtonText"));
		Play("click uiPanelMain OnAchiementsOpen", "wait 0.1");
		Assert.Equal(Color.red, Active("driverLicenseSprite").GetComponent<UISprite>().color);
		Assert.Equal(hedgehog.tools.Utils.HexToColor("A3A3A3FF"), Active("timeBanditSprite").GetComponent<UISprite>().color);
		Assert.Empty(Faults);
	}

	[Fact]
	public void Job16_MusicCyclesInTheMenuAndPlaysOnlyWhileRacing()
	{
		PlayerPrefs.SetString("playerName", "Ann");
		Start("MainMenu");
		Play("wait 0.1");
		AudioSource[] tracks = Active("Music Object").GetComponentsInChildren<AudioSource>();
		AudioSource first = tracks.Single(t => t.isPlaying);
		// Half-second frames make the 91 s wait take 182 frames, and by then a different track
		// plays.
		host.FrameTime = 0.5f;
		Play("wait 91");
		AudioSource second = tracks.Single(t => t.isPlaying);
		Assert.NotSame(first, second);

		host.FrameTime = 1f / 60f;
		// The race scene brings its own music object, so the tracks are looked up again. None of
		// them plays until the countdown is over.
		Play("load RaceTrackWide", "wait 0.1");
		tracks = Active("Music Object").GetComponentsInChildren<AudioSource>();
		Assert.DoesNotContain(tracks, t => t.isPlaying);
		Play("wait 5.5");
		Assert.Contains(tracks, t => t.isPlaying);
		// Toggling from the race menu stops every track, and closing the menu a second later does
		// not restart them.
		Play("click uiPanelHUD OnMenuOpen", "click uiPanelMain OnSettingsOpen", "wait 0.1", "click uiPanelSettings OnMusicOnOffClicked");
		Assert.Equal("MUSIC: ON", Text("uiLabelMusic"));
		Assert.DoesNotContain(tracks, t => t.isPlaying);
		Play("click uiPanelSettings OnMenuClose", "wait 1");
		Assert.DoesNotContain(tracks, t => t.isPlaying);
		Assert.Empty(Faults);
	}

	[Fact]
	public void Job17_CameraPointerEffectsFpsScreenshotAndSoundsRunEachFrame()
	{
		Start("RoundHill");
		Play("wait 0.1");
		GameObject pointer = Active("Pointer");
		Assert.Same(pointer, GameGlobals.carPointerToTarget);
		Vector3 toTarget = (GameGlobals.currentTarget.transform.position - pointer.transform.position).normalized;
		// A dot product above 0.99 means the arrow points within about 8 degrees of the current
		// target.
		Assert.True(Vector3.Dot(pointer.transform.forward, toTarget) > 0.99f);
		Quaternion arrow = pointer.transform.rotation;
		Play("wait 5.5", "trigger CheckPoint1", "trigger CheckPoint2");
		Assert.NotEqual(arrow.eulerAngles, pointer.transform.rotation.eulerAngles);

		GameObject camera = Active("Main Camera");
		// The twirl's material holds 50 degrees as radians and the vortex's radius 0.4, each
		// checked to three places.
		Assert.Equal(50f * Mathf.Deg2Rad, GetMaterial(camera.GetComponent<TwirlEffect>()).GetFloat("_Angle"), 3);
		Assert.Equal(0.4f, GetMaterial(camera.GetComponent<VortexEffect>()).GetVector("_CenterRadius").z, 3);

		SmoothFollow follow = camera.GetComponent<SmoothFollow>();
		follow.FollowThis(GameGlobals.playerCar);
		// After 2 s of following, the camera is within 6 units of the point that its follow
		// distance sets behind the car.
		Play("wait 2");
		Vector3 behind = GameGlobals.playerCar.transform.position - GameGlobals.playerCar.transform.forward * follow.distance;
		Assert.True((camera.transform.position - behind).magnitude < 6f);

		Play("click uiPanelHUD OnMenuOpen", "click uiPanelMain OnSettingsOpen", "click uiPanelSettings OnGraphicsSettingsOpen", "click uiPanelGraphicsSettings UpdateDebug", "click uiPanelGraphicsSettings OnMenuClose", "wait 1");
		// The FPS label reads 60 because each frame is 1/60 s of game time.
		Assert.Equal("FPS 60 ", Text("FPS"));

		Play("key K");
		// Pressing K writes exactly one PNG into the screenshots folder under the data path.
		Assert.Single(Directory.GetFiles(Path.Combine(Application.dataPath, "screenshots"), "*.png"));

		// A collision honks at cars tagged Car and plays the crash sound at most every 2 s.
		GameObject traffic = Engine.SceneObjects.First(g => g.tag == "AICar" && g.activeInHierarchy);
		GameObject other = Engine.SceneObjects.First(g => g.tag == "AICar" && g != traffic && g.activeInHierarchy);
		other.tag = "Car";
		traffic.name = "TrafficA";
		other.name = "TrafficB";
		Play("trigger TrafficA TrafficB");
		Assert.True(traffic.GetComponent<AI_Audio>().carHorn.isPlaying);
		Assert.True(traffic.GetComponent<AudioSource>().isPlaying);

		// A close pass at speed plays its sound.
		GameGlobals.playerCar.GetComponent<Rigidbody>().velocity = GameGlobals.playerCar.transform.forward * 40f;
		other.tag = "AICar";
		Play("trigger ClosePass TrafficB");
		Assert.True(Active("ClosePass").GetComponent<AudioSource>().isPlaying);
		Assert.Empty(Faults);
	}

	/// <summary>
	/// Reads the effect's non-public material property by reflection, since it is not public.
	/// </summary>
	static Material GetMaterial(ImageEffectBase effect) =>
		(Material)typeof(ImageEffectBase).GetProperty("material", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(effect);
}
