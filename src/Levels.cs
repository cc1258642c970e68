using UnityEngine;

public static class Levels
{
	/// <summary>
	/// The order defines level numbers and the star totals. CheckPointsTest is not listed, so its
	/// stars never count.
	/// </summary>
	public static string[] levelNames = {"RoundHill", "RaceTrackWide", "Rally", "RaceTrack_Narrow"};
	
	
	public static int GetNumberOfLaps(string levelName)
	{
		if(levelName == "RoundHill")
		{
			return 2;
		}
		else if(levelName == "RaceTrackWide")
		{
			return 2;
		}
		else if(levelName == "Rally")
		{
			return 2;
		}
		else if(levelName == "RaceTrack_Narrow")
		{
			return 2;
		}
		
		// Default fallback
		return 1;
	}
	
	// Name for the UI
	public static string GetUserFriendlyLevelName(string levelName)
	{
		string userFriendlyLevelName = "Level name not assigned";
		
		if(levelName == "RoundHill")
		{
			userFriendlyLevelName = "Round Hill";
		}
		else if(levelName == "Rally")
		{
			userFriendlyLevelName = "Rally";
		}
		else if(levelName == "RaceTrack_Narrow")
		{
			userFriendlyLevelName = "Race Track - Pontis";
		}
		else if(levelName == "RaceTrackWide")
		{
			userFriendlyLevelName = "Race Track - Vega";
		}
		
		return userFriendlyLevelName;
	}
	
	// Stars are calculated according to best time of the 0th corresponding level TimeTrial races
	public static int GetUnlockedStars(string levelName, int thisRaceTime)
	{
		int starsEarned = 0;
		
		float time1Star = 0f;
		float time2Star = 0f;
		float time3Star = 0f;
		
		Levels.GetRequirementsForLevel(levelName, out time1Star, out time2Star, out time3Star);
		
		// GAME ANALYTICS
		string gameAndLevelName_ = GameGlobals.gameName + "_" + 
			levelName + "_" +  
				GameGlobals.GameType.SinglePlayer + "_" +  // Normal game type
					Levels.GetNumberOfLaps(levelName) + "_" + 
					0; // No reverse mode
		
		
		// Get real best race time
		int bestTime = PlayerPrefs.GetInt("BestTime_" + gameAndLevelName_);
		if(thisRaceTime != 0)
		{
			// If a current time is sent, the user did just complete this race
			bestTime = thisRaceTime;
		}
		
		// No stored time reads as 0. It is replaced by a value above every threshold, so it earns
		// no stars.
		if(bestTime == 0)
		{
			bestTime = 1000000;
		}
		
		// We got a three star
		if(bestTime <= time3Star)
		{
			starsEarned = 3;
		}
		// We got a two star
		else if(bestTime <= time2Star)
		{
			starsEarned = 2;
		}
		// We got a one star
		else if(bestTime <= time1Star)
		{
			starsEarned = 1;
		}
		
		Utils.DebugLog("Best time on level=" + bestTime);
		
		return starsEarned;
	}
	
	// For main menu UI scrolling, returns max possible unless at the end
	public static int GetTotalUnlockedStars()
	{
		int totalUnlockedStars = 0;
		
		for(int i = 0; i < levelNames.Length; i++)
		{
			totalUnlockedStars += GetUnlockedStars(levelNames[i], 0);
		}
		
		return totalUnlockedStars;
	}
	
	// For main menu UI scrolling, returns max possible unless at the end
	public static int GetTotalAvailableStars()
	{
		// 4 levels × 3 = 12.
		return levelNames.Length * 3;
	}
	
	public static bool IsLevelUnlocked(string levelName)
	{
		// Example: RaceTrackWide needs 1 star in total, Rally 4.
		if(GetTotalUnlockedStars() >= GetStarsRequiredToUnlock(levelName) )
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Returns -1 for unknown names; if a name repeats, the last match wins.
	/// </summary>
	public static int GetLevelNumber(string levelName)
	{
		int levelNumber = -1;
		
		for(int i = 0; i < levelNames.Length; i++)
		{
			if(levelNames[i] == levelName)
			{
				levelNumber = i;
			}
		}
		
		return levelNumber;
	}
	
	public static void GetRequirementsForLevel(string levelName, out float time1Star, out float time2Star, out float time3Star)
	{
		// Default is 100 000s
		time1Star = 100000f; time2Star = 100000f; time3Star = 100000f;
		
		if( levelName == "RoundHill" )
		{
			time1Star = 300; time2Star = 110; time3Star = 90;
		}
		else if(levelName == "RaceTrackWide")
		{
			time1Star = 220; time2Star = 115; time3Star = 95;
		}
		else if(levelName == "Rally")
		{
			time1Star = 200; time2Star = 115; time3Star = 100;
		}
		else if(levelName == "RaceTrack_Narrow")
		{
			time1Star = 180; time2Star = 125; time3Star = 115;
		}
		else if(levelName == "CheckPointsTest")
		{
			time1Star = 15; time2Star = 10; time3Star = 5;
		}
	}
	
	public static int GetStarsRequiredToUnlock(string levelName)
	{
		if( levelName == "RoundHill" )
		{
			return 0;
		}
		else if( levelName == "RaceTrackWide" )
		{
			return 1;
		}
		else if( levelName == "Rally" )
		{
			return 4;
		}
		else if( levelName == "RaceTrack_Narrow" )
		{
			return 6;
		}
		else if( levelName == "CheckPointsTest" )
		{
			return 3;
		}
			
		
		// Unknown names need 0 stars, so they count as unlocked.
		return 0;
	}
}
