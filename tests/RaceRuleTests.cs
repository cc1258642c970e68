/*
 * Drives the race rules through the host: it loads scenes with Start or load, advances time with
 * wait and fires checkpoint triggers, then reads the shared GameGlobals state. Flags such as
 * reversed mode are set before Start so the loaded level picks them up. The tests cover checkpoint
 * order in both directions, scene loading, car-name lookups, and how best times are saved.
 */
using UnityEngine;
using Xunit;

public class RaceRuleTests : HostTest
{
	[Fact]
	public void ReversedModeExpectsCheckPointsCountingDownAndFinishesAtTheLowest()
	{
		// With six checkpoints, reversed mode begins with reachedCheckPointNum at 7, one above the
		// highest, and targets CheckPoint6.
		GameGlobals.isPlayingReversedMode = true;
		Start("RaceTrackWide");
		Play("wait 5.5");
		Assert.Equal(180f, GameGlobals.playerCar.transform.eulerAngles.y, 1);
		Assert.Equal("CheckPoint6", GameGlobals.currentTarget.name);
		Assert.Equal(7, GameGlobals.reachedCheckPointNum);
		// Checkpoints hit out of order leave the count untouched.
		Play("trigger CheckPoint1", "trigger CheckPoint5");
		Assert.Equal(7, GameGlobals.reachedCheckPointNum);
		// Counting down from 6 to 1 completes a lap, which resets the count to 7 and the target to
		// CheckPoint6; a second full pass ends the race.
		for (int i = 6; i >= 1; i--) Play("trigger CheckPoint" + i);
		Assert.Equal(1, GameGlobals.lapNumber);
		Assert.Equal(7, GameGlobals.reachedCheckPointNum);
		Assert.Equal("CheckPoint6", GameGlobals.currentTarget.name);
		for (int i = 6; i >= 1; i--) Play("trigger CheckPoint" + i);
		Assert.Equal(GameGlobals.LevelState.Finished, GameGlobals.levelState);
	}

	[Fact]
	public void OnlyTheNextCheckPointCountsAndTheFinishLineIsTheHighest()
	{
		Start("RaceTrackWide");
		// CheckPoint6 and CheckPoint2 come before CheckPoint1, so neither counts and the lap stays
		// at 0.
		Play("wait 5.5", "trigger CheckPoint6", "trigger CheckPoint2");
		Assert.Equal(0, GameGlobals.lapNumber);
		Assert.Equal(0, GameGlobals.reachedCheckPointNum);
		// Triggering CheckPoint1 twice counts only once.
		Play("trigger CheckPoint1", "trigger CheckPoint1");
		Assert.Equal(1, GameGlobals.reachedCheckPointNum);
		Assert.Equal(2, GameGlobals.nextCheckPointNumber);
		Assert.Equal("CheckPoint2", GameGlobals.currentTarget.name);
		// Something that is not the player's car passes unseen.
		Play("trigger CheckPoint2 RaceAI1");
		Assert.Equal(1, GameGlobals.reachedCheckPointNum);
	}

	[Fact]
	public void LoadSceneGoesThroughTheLoadingScreenExceptToTheMainMenu()
	{
		Start("Intro");
		GameGlobals.LoadScene("MainMenu");
		Play("wait 0.1");
		Assert.Equal("Intro", Application.loadedLevelName);
		Assert.Equal("MainMenu", GameGlobals.sceneToLoad);
		GameGlobals.LoadScene("Rally");
		Play("wait 0.1");
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Assert.Equal("Rally", GameGlobals.sceneToLoad);
	}

	[Fact]
	public void CarNamesMapBothWaysAndUnknownNamesSaySo()
	{
		// Lookups are exact: a (Clone) suffix isn't stripped, unknown names come back as "Not
		// found: " plus the name, and the reverse lookup is case-sensitive, as "maxi" shows.
		Assert.Equal("MAXI", Cars.GameObjectToCarName("EDY_MiniCooper"));
		Assert.Equal("BEAST", Cars.GameObjectToCarName("EDY_Car60_ClassicMuscles"));
		Assert.Equal("STOOGE", Cars.GameObjectToCarName("EDY_Standard"));
		Assert.Equal("Not found: EDY_Standard(Clone)", Cars.GameObjectToCarName("EDY_Standard(Clone)"));
		Assert.Equal("BEAST", Cars.UISpriteObjectToCarName("BeastCarSprite"));
		Assert.Equal("Not found: CoinSprite", Cars.UISpriteObjectToCarName("CoinSprite"));
		foreach (string car in new[] { "MAXI", "BEAST", "STOOGE" })
			Assert.Equal(car, Cars.GameObjectToCarName(Cars.FriendlyCarNameToObjectName(car)));
		Assert.Equal("Not found", Cars.FriendlyCarNameToObjectName("maxi"));
	}

	[Fact]
	public void ABetterRaceReplacesTheBestTimeAndAWorseOneKeepsIt()
	{
		string key = "BestTime_" + GameGlobals.gameName + "_RaceTrackWide_0_2_0";
		PlayerPrefs.SetInt(key, 100);
		Start("RaceTrackWide");
		// The race takes 4.5 s, then twelve checkpoints 0.5 s apart (6 s), then 3.1 s after the
		// last; the truncated duration beats and replaces the stored 100.
		Play("wait 4.5");
		for (int lap = 0; lap < 2; lap++)
			for (int i = 1; i <= 6; i++) Play("wait 0.5", "trigger CheckPoint" + i);
		Play("wait 3.1");
		float first = GameGlobals.levelRaceDurationTime;
		int time = (int)first;
		Assert.Equal(time, PlayerPrefs.GetInt(key));
		// The label still shows the earlier best, 100 s, written as minutes and seconds.
		Assert.Equal("BEST: 01:40", Host.Find("uiLabelBestTime").GetComponent<UILabel>().text);
		Assert.Equal(1, Achievements.achivementLevel_TimeBandit);

		// A slower race within the same whole second is no record.
		Play("load RaceTrackWide", "wait 4.6");
		for (int lap = 0; lap < 2; lap++)
			for (int i = 1; i <= 6; i++) Play("wait 0.5", "trigger CheckPoint" + i);
		Play("wait 3.1");
		Assert.True(GameGlobals.levelRaceDurationTime > first);
		Assert.Equal(time, (int)GameGlobals.levelRaceDurationTime);
		Assert.Equal(time, PlayerPrefs.GetInt(key));
		// The record counter stays at the single record from the first race.
		Assert.Equal(1, PlayerPrefs.GetInt("numberOfLocalRecordsSet"));
	}
}
