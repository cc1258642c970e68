/*
 * Tracks three tiered achievements (levels 0 to 3) and two progress counters, all stored in
 * PlayerPrefs. LoadAchivements fills the static cache. The check methods increase a counter, pick
 * the highest tier it reaches, and call AchivementCompleted when the stored level differs.
 * AchivementCompleted queues an alert, saves the new level, reloads the cache and records a
 * DeltaDNA event. The counters continue from the cached values, so LoadAchivements has to run
 * before any check.
 */
using UnityEngine;
using DeltaDNA;

public static class Achievements {

    /// <summary>
    /// Entries look like "Time Bandit|2".
    /// </summary>
    static public BetterList<string> achivementsAlerts = new BetterList<string>();	// Is checked for new achievements when new level is loaded

	// Single Player Achievements
	static public int numberOfSinglePlayerRacesCompleted = 0;
	static public int numberOfLocalRecordsSet = 0;

	static public int achivementLevel_DriverLicense = 0;
	static public int achivementLevel_WelcomeBack = 0;
	static public int achivementLevel_TimeBandit = 0;
    
    /// <summary>
    /// Three achievements with three levels each give nine.
    /// </summary>
    static public int numberOfTotalAchievements = 9;
    static public int numberOfUnlockedAchievements = 0;

	static public void LoadAchivements()
	{	
        numberOfUnlockedAchievements = 0;

		// GetInt returns 0 for a missing key, so a new player starts at level 0.
		achivementLevel_DriverLicense = PlayerPrefs.GetInt("Driver License");
		achivementLevel_WelcomeBack = PlayerPrefs.GetInt("Welcome Back");
		achivementLevel_TimeBandit = PlayerPrefs.GetInt("Time Bandit");

        numberOfUnlockedAchievements = CountUnlockedAchivements();

        numberOfSinglePlayerRacesCompleted = PlayerPrefs.GetInt("numberOfSinglePlayerRacesCompleted");
		numberOfLocalRecordsSet = PlayerPrefs.GetInt("numberOfLocalRecordsSet");
    }

    /// <summary>
    /// Each level counts as that many unlocks: levels 2, 1 and 0 give 3.
    /// </summary>
    static public int CountUnlockedAchivements()
    {
        int returnValue = 0;

        returnValue += achivementLevel_DriverLicense;
        returnValue += achivementLevel_WelcomeBack;
        returnValue += achivementLevel_TimeBandit;

        return returnValue;
    }
    
    static public void AchivementCompleted(string achivementName, int level) {
        achivementsAlerts.Add(achivementName + "|" + level);
        
        // The achievement name doubles as its PlayerPrefs key, matching what LoadAchivements
        // reads.
        PlayerPrefs.SetInt(achivementName, level);
        // Reloading updates the cached level, so repeated checks at the same tier do not fire
        // again.
        LoadAchivements();

		EventBuilder eventParams = new EventBuilder ()
			.AddParam ("achievementName", achivementName)
			.AddParam ("achievementLevel", level)
				.AddParam ("achievementsTotalUnlocked", CountUnlockedAchivements ());
		
		DDNA.Instance.RecordEvent ("achievementCustom", eventParams);
    }

    static public void CheckAchivementCompletedSinglePlayerRace()
    {
		numberOfSinglePlayerRacesCompleted++;
		PlayerPrefs.SetInt("numberOfSinglePlayerRacesCompleted", numberOfSinglePlayerRacesCompleted);
		// The highest tier is tested first: 12 races fall into the level 2 branch.
		if (numberOfSinglePlayerRacesCompleted >= 50) 
		{
			if (achivementLevel_DriverLicense != 3)
				AchivementCompleted("Driver License", 3);
		} else if (numberOfSinglePlayerRacesCompleted >= 10) 
		{
			if (achivementLevel_DriverLicense != 2)
				AchivementCompleted("Driver License", 2);
		} else if (numberOfSinglePlayerRacesCompleted >= 1) 
		{
			if (achivementLevel_DriverLicense != 1)
				AchivementCompleted("Driver License", 1);
		}
    }

	static public void CheckAchivementAnyRaceStart()
	{
        Utils.DebugLog("Number of times played in CheckAchivementAnyRaceStart: " + PlayerPrefs.GetInt("numberOfTimesPlayed"));

        // This counter is only read here. Level 1 needs more than one play, while the higher tiers
        // use at least.
        if (PlayerPrefs.GetInt("numberOfTimesPlayed") >= 50) 
		{
			if (achivementLevel_WelcomeBack != 3)
				AchivementCompleted("Welcome Back", 3);
		} else if (PlayerPrefs.GetInt("numberOfTimesPlayed") >= 10) 
		{
			if (achivementLevel_WelcomeBack != 2)
				AchivementCompleted("Welcome Back", 2);
		} else if (PlayerPrefs.GetInt("numberOfTimesPlayed") > 1) 
		{
			if (achivementLevel_WelcomeBack != 1)
				AchivementCompleted("Welcome Back", 1);
		}
	}

	static public void OnLocalNewRecord(){
		// Called once for each new local record; 15 records reach level 2.
		numberOfLocalRecordsSet++;
		PlayerPrefs.SetInt("numberOfLocalRecordsSet", numberOfLocalRecordsSet);

		if (numberOfLocalRecordsSet >= 30) 
		{
			if (achivementLevel_TimeBandit != 3)
				AchivementCompleted("Time Bandit", 3);
		} else if (numberOfLocalRecordsSet >= 15) 
		{
			if (achivementLevel_TimeBandit != 2)
				AchivementCompleted("Time Bandit", 2);
		} else if (numberOfLocalRecordsSet >= 1) 
		{
			if (achivementLevel_TimeBandit != 1)
				AchivementCompleted("Time Bandit", 1);
		}
	}

}
