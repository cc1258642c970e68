/*
 * Exercises the achievement, star and first-run rules directly through their static methods, with
 * PlayerPrefs carrying state between calls. After a Restart, a fresh load or setup must give back
 * what was earned before it.
 */
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
	[Fact]
	public void DriverLicenseTiersAt1_10_50RacesAreSavedAndReadBack()
	{
		Achievements.LoadAchivements();
		// Tiers unlock at the 1st, 10th and 50th race, and each unlock queues an alert written as
		// name, '|', tier.
		Achievements.CheckAchivementCompletedSinglePlayerRace();
		Assert.Equal(1, Achievements.achivementLevel_DriverLicense);
		for (int i = 1; i < 9; i++) Achievements.CheckAchivementCompletedSinglePlayerRace();
		Assert.Equal(1, Achievements.achivementLevel_DriverLicense);
		Achievements.CheckAchivementCompletedSinglePlayerRace();
		Assert.Equal(2, Achievements.achivementLevel_DriverLicense);
		for (int i = 10; i < 50; i++) Achievements.CheckAchivementCompletedSinglePlayerRace();
		Assert.Equal(3, Achievements.achivementLevel_DriverLicense);
		Assert.Equal(new[] { "Driver License|1", "Driver License|2", "Driver License|3" }, Achievements.achivementsAlerts);

		Restart();
		Achievements.LoadAchivements();
		Assert.Equal(3, Achievements.achivementLevel_DriverLicense);
		Assert.Equal(50, Achievements.numberOfSinglePlayerRacesCompleted);
		// The three tiers of this one achievement count as three unlocked achievements.
		Assert.Equal(3, Achievements.numberOfUnlockedAchievements);
	}

	[Fact]
	public void WelcomeBackNeedsMoreThanOnePlayAndTimeBanditCountsRecords()
	{
		PlayerPrefs.SetInt("numberOfTimesPlayed", 1);
		Achievements.LoadAchivements();
		// A play count of 1 doesn't unlock Welcome Back, but 2 does, and calling again adds no
		// second alert.
		Achievements.CheckAchivementAnyRaceStart();
		Assert.Equal(0, Achievements.achivementLevel_WelcomeBack);
		PlayerPrefs.SetInt("numberOfTimesPlayed", 2);
		Achievements.CheckAchivementAnyRaceStart();
		Assert.Equal(1, Achievements.achivementLevel_WelcomeBack);
		Achievements.CheckAchivementAnyRaceStart();
		Assert.Single(Achievements.achivementsAlerts);

		// Time Bandit reaches tier 1 at the first local record and tier 2 at the fifteenth. The
		// total of three is Welcome Back's one tier plus these two.
		Achievements.OnLocalNewRecord();
		Assert.Equal(1, Achievements.achivementLevel_TimeBandit);
		for (int i = 1; i < 15; i++) Achievements.OnLocalNewRecord();
		Assert.Equal(2, Achievements.achivementLevel_TimeBandit);
		Assert.Equal(15, PlayerPrefs.GetInt("numberOfLocalRecordsSet"));
		Assert.Equal(3, Achievements.CountUnlockedAchivements());
	}
}

public class LevelTests : GameTest
{
	/// <summary>
	/// Builds the same best-time key that the race tests write.
	/// </summary>
	static void StoreBest(string level, int seconds) =>
		PlayerPrefs.SetInt("BestTime_" + GameGlobals.gameName + "_" + level + "_0_2_0", seconds);

	[Fact]
	public void StarsFollowTheStoredBestTimeAndThresholdsAreInclusive()
	{
		// With nothing stored there are no stars; stored bests of 300, 110 and 90 s give one, two
		// and three stars.
		Assert.Equal(0, Levels.GetUnlockedStars("RoundHill", 0));
		StoreBest("RoundHill", 300);
		Assert.Equal(1, Levels.GetUnlockedStars("RoundHill", 0));
		StoreBest("RoundHill", 110);
		Assert.Equal(2, Levels.GetUnlockedStars("RoundHill", 0));
		StoreBest("RoundHill", 90);
		Assert.Equal(3, Levels.GetUnlockedStars("RoundHill", 0));
		// A time just raced counts instead of the stored one.
		Assert.Equal(0, Levels.GetUnlockedStars("RoundHill", 301));
	}

	[Fact]
	public void LevelsUnlockByTotalStars()
	{
		// RoundHill is open from the start, and a 200 s best there opens RaceTrackWide but not
		// Rally.
		Assert.True(Levels.IsLevelUnlocked("RoundHill"));
		Assert.False(Levels.IsLevelUnlocked("RaceTrackWide"));
		StoreBest("RoundHill", 200);
		Assert.True(Levels.IsLevelUnlocked("RaceTrackWide"));
		Assert.False(Levels.IsLevelUnlocked("Rally"));
		// 80 s on RoundHill and 200 s on RaceTrackWide add up to four stars, enough for Rally but
		// not RaceTrack_Narrow.
		StoreBest("RoundHill", 80);
		StoreBest("RaceTrackWide", 200);
		Assert.Equal(4, Levels.GetTotalUnlockedStars());
		Assert.True(Levels.IsLevelUnlocked("Rally"));
		Assert.False(Levels.IsLevelUnlocked("RaceTrack_Narrow"));
	}
}

public class GameSetupTests : GameTest
{
	[Fact]
	public void FirstRunSetsDefaultsAndLaterRunsCountPlays()
	{
		// The first setup writes the default prefs and leaves the in-memory play count at 0.
		GameGlobals.GameSetup();
		Assert.True(GameGlobals.isFirstRun);
		Assert.Equal(0, GameGlobals.numberOfTimesPlayed);
		Assert.Equal("STOOGE", PlayerPrefs.GetString("SelectedCar"));
		Assert.Equal(1, PlayerPrefs.GetInt("musicEnabled"));
		Assert.Equal(3, PlayerPrefs.GetInt("nextPromotionOnNumberOfTimesPlayed"));

		Restart();
		// On the second run the stored count (2) is one ahead of the in-memory count (1).
		GameGlobals.GameSetup();
		Assert.False(GameGlobals.isFirstRun);
		Assert.Equal(1, GameGlobals.numberOfTimesPlayed);
		Assert.Equal(2, PlayerPrefs.GetInt("numberOfTimesPlayed"));
	}
}
