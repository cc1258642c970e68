using UnityEngine;
using System;
using hedgehog.tools;


public static class GameGlobals
{
    /// <summary>
    /// This is the prefix of gameAndLevelName, and alone it is the high score list key in
    /// multiplayer.
    /// </summary>
    public static string gameName = "TrafficRace3D2"; 	// For high score lists
    /// <summary>
    /// Built in StartLevel. It keys the high score lists and the "BestTime_" prefs read by
    /// Levels.GetUnlockedStars.
    /// </summary>
    public static string gameAndLevelName = "";			// For high score lists 
    public static string gameVersion = "1.4.0.19"; 		// Version of game
    public static string gameNetworkVersion = "T1.0.0.5"; // Version of game network code
    public static string deviceUniqueID = ""; 			// For high score lists

    public static string originalCountryCode = ""; 		// The country the player plays from
    public static GameObject mainCamera; 				// Main camera
    public static GameObject mainMenuGUIObject; 		// Main menu
    public static int playerScore = 0; 					// Players score
    public static GameObject playerCar; 				// Car the player is driving
    public static GameObject currentTarget; 			// Targeted object by the CarPointer
    public static GameObject carPointerToTarget;

    public static bool isDebugEnabled = false; 			// GUI debug info enabled/disabled

    /// <summary>
    /// Only 1 and 2 have LevelState constants; StartLevel writes 0 as a literal.
    /// </summary>
    public static int levelState = 0; 					// 0=Game starting, 1=racing, 2=done racing
    public static bool isGameSetupDone = false; 		// Game Setup done?

    // MOD KIT
    public static int gameType = 0; 					// 0=normal, 1 Time challenge, 2 Cops&Robbers, 3 Trial race
    public static string levelNameWithType = "";

    // Checkpoints
    public static int reachedCheckPointNum = 0; 		// Last checkpoint player hit
    /// <summary>
    /// StartLevel sets this to 1 unless playing reversed.
    /// </summary>
    public static int nextCheckPointNumber = 0;			// Next checkpoint player is to reach

    // Race setup
    public static int numberOfCheckPoints = 0; 			// Number of checkpoints in level, this is updated when checkpoints are loaded in the level
    public static int lapNumber = 0; 					// The lap the player currently is completing
    public static int numberOfTimesPlayed = 0; 			// Number of times player has played

    public static bool hasProvidedReview = false; 		// Has provided review

    public static Color playerCarColor = Color.blue; 	// Players car color

    // Multiplayer - time challenge
    public static bool isFinishedCommandReceived = false; 		// Player B received finish command
    public static bool isFinishedCommandSent = false; 			// Player A sent the finish command

    public static string multiplayerWinnerUniqueID = ""; 	// The multiplayer winner

    public static string onlineOpponentName1 = ""; 			// If online, the opponents name is stored here
    public static string onlineOpponentCountry1 = ""; 		// If online, the opponents country is stored here
    public static string onlineOpponentUniqueID1 = ""; 		// If online, the opponents unique id is stored here
    public static string onlineOpponentCarName1 = ""; 		// If online, the opponents car name is stored here

    public static float levelStartTime = 0f; 		// The levels start time
    public static float levelEndTime = 0f; 			// The levels end time
    public static float levelRaceDurationTime = 0f; // The time of the race

    // Game Settings
    public static float accelerometerSensitivity = 0.4f; 	// The users accelerometer sensitivity setting
    public static float accelerometerDeadZoneSize = 0.01f;
    public static int inputMode = 0; 						// 0=Accelerometer, 1=Touch, 2=Autopilot

    public static bool isSoundEnabled = true; 				// Play any sounds at all in the application, useful font ads

    public static bool isFirstSetupDone = false; 			// Did the first setup routine run?
    public static bool isFirstRun = false; 					// Is this first run of game?

    public static int numberOfRacesCompletedThisSession = 0;// How many races completed this session. Include in IAP questions?

    public static float playerCash = 0.0f; 					// Player cash
    public static string unlockedItems = ""; 				// Player unlocked stuff
    /// <summary>
    /// SetupLevel overwrites this per level from Levels.GetNumberOfLaps; unknown levels get 1.
    /// </summary>
    public static int levelTotalNumberOfLaps = 2; 			// Total number of laps, to handle lap count in level, should match lapNumber

    public static bool isPlayingReversedMode = false; 		// Player started game from last checkpoint, reverse direction after checkpoint

    public static int aiRandomCounter = 0; 					// Used for determining the AI dynamic car type
    public static float aiSpawnRate = 0f;

    // AI Idle warmup at level startup (WarmUpAI()) to prefill level with AI after loading the level!
    public static bool bUseAIWarmup = false; 				// Use this warmup at level start
    public static int aiNumberOfCarsToSpawn = 0; 			// How many non player cars are to be spawned

    /// <summary>
    /// Squared distance: 50000 is about 224 units and 40000 is 200, so no square root is needed per
    /// check.
    /// </summary>
    public static float aiMinSpawnDistanceSqr = 0f; 		// AI minimum spawn distance from player (used during warmup)
    public static float aiMaxDistanceSqr = 0f; 				// AI max distance from player (used during warmup)

    // AI Random Spawn 
    public static float aiRandomSpeedMin = 50.0f;
    public static float aiRandomSpeedMax = 90.0f;

    public static int aiNumberOfLanes = 1; 					// How many more lanes on same road
    public static float aiLaneWidth = 0.0f; 				// Width of additional lanes

    public static bool isMainMenuActive = false; 			// MainMenu is active 

    public static bool isFullScreenAdAvailable = false; 	// Ad-tasy is active and serving full-screen ads?

    public static bool isAllInclusiveIAPowned = false; 		// Did the user buy the all inclusive IAP?

    public static string IAP_AllInclusivePriceString = "";	// Store the IAP All Inclusive price from the store

    public static string textToCompress = "";
    public static string fileInZipName = "";
    public static byte[] compressedData;
    public static string uncompressedString;

    public static string sceneToLoad = ""; 					// Name of scene to load

    public static bool analyticsStarted = false; 			// has started analytics

    public static bool checkedForAlertThisSession = false; 	// Indicates if the Achievment and Mission function was run

    // Values of gameType
    public static class GameType
    {
        public const int SinglePlayer = 0;
        /// <summary>
        /// These aliases share values, so gameType cannot tell LapTimeTrial, race and SinglePlayer
        /// apart, nor Multiplayer from MultiPlayerOnline.
        /// </summary>
        public const int LapTimeTrial = SinglePlayer;
        public const int race = SinglePlayer;
        public const int Multiplayer = 3;
        public const int MultiPlayerOnline = Multiplayer;
    }

    // Values of levelState
    public static class LevelState
    {
        /// <summary>
        /// No constant exists for 0, the pre-race state.
        /// </summary>
        public const int ingame = 1;
        public const int Finished = 2;
    }

    // Setup stuff!
    public static void GameSetup()
    {
        Utils.DebugLog("GameSetup started");
        Utils.DebugLog("Runtime platform: " + Application.platform);

        // Load application and user settings
        Utils.DebugLog("createAndLoadAppSettings();");

        // Check for IAP
        if (PlayerPrefs.HasKey("isAllInclusiveIAPowned") == false)
        {
            OSCommunication.FireIAPRequestOwned();
        }
        else
        {
            isAllInclusiveIAPowned = true;
        }

        if (PlayerPrefs.HasKey("GraphicsQualityLevel") == true)
        {
            // Restores the saved quality level index. Without the key, the current quality is
            // kept.
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("GraphicsQualityLevel"));
        }

        // Check orientation
        if (Application.platform == RuntimePlatform.WP8Player)
        {
            // On WP8 the resolution is forced to 800x480 fullscreen.
            Screen.SetResolution(800, 480, true);
        }

        // Max frame rate to 60
        Application.targetFrameRate = 60;

        // Load first car if no has been set
        if (PlayerPrefs.HasKey("SelectedCar") == false)
        {

            // A default car is needed because CarColorFK builds its colour pref key from this
            // name.
            PlayerPrefs.SetString("SelectedCar", "STOOGE");
        }

        // Check for first run
        if (PlayerPrefs.HasKey("numberOfTimesPlayed") == false)
        {
            // The first-run defaults are written here so the later reads get real values.
            // Sensitivity is stored as 0.4 from the field initialiser, not the PlayerPrefs
            // fallback of 0.
            PlayerPrefs.SetInt("numberOfTimesPlayed", 0);
            PlayerPrefs.SetInt("nextPromotionOnNumberOfTimesPlayed", 3);
            PlayerPrefs.SetFloat("playerCash", playerCash);
            PlayerPrefs.SetInt("musicEnabled", 1);
            PlayerPrefs.SetInt("sfxEnabled", 1);
            PlayerPrefs.SetFloat("accelerometerSensitivity", accelerometerSensitivity);
            PlayerPrefs.Save();

            isFirstRun = true;
            isFirstSetupDone = false;
        }

        // Count the number of times the game has been played
        numberOfTimesPlayed = PlayerPrefs.GetInt("numberOfTimesPlayed");
        // The local count holds the value before the increment: the first run reads 0 and stores
        // 1.
        PlayerPrefs.SetInt("numberOfTimesPlayed", numberOfTimesPlayed + 1);
        Utils.DebugLog("numberOfTimesPlayed:" + numberOfTimesPlayed);

        // Load playercash
        playerCash = PlayerPrefs.GetFloat("playerCash");
        Utils.DebugLog("GameGlobals.playerCash:" + playerCash);

        // load input mode
        accelerometerSensitivity = PlayerPrefs.GetFloat("accelerometerSensitivity");

        // Review
        hasProvidedReview = Convert.ToBoolean(PlayerPrefs.GetInt("hasProvidedReview"));

        // A missing key gives 0, which is Accelerometer.
        inputMode = PlayerPrefs.GetInt("inputMode");

        Utils.DebugLog("DeviceID: " + SystemInfo.deviceUniqueIdentifier);


        if (Utils.isTestDevice() == true)
        {
            isAllInclusiveIAPowned = false;
        }

        isAllInclusiveIAPowned = false;

        Utils.DebugLog("numberOfTimesPlayed: " + PlayerPrefs.GetInt("numberOfTimesPlayed"));
        Utils.DebugLog("nextPromotionOnNumberOfTimesPlayed: " + PlayerPrefs.GetInt("nextPromotionOnNumberOfTimesPlayed"));

        // Setup achivements
        Achievements.LoadAchivements();

        // Save states in player prefs
        PlayerPrefs.Save();
    }

    public static void LoadScene(string sceneName)
    {
        Utils.DebugLog("LoadScene name: " + sceneName);
        sceneToLoad = sceneName;

        // For MainMenu only the name is recorded and no scene is loaded here; every other scene
        // goes through LoadingScreen.
        if (sceneToLoad != "MainMenu")
        {
            Application.LoadLevel("LoadingScreen");
        }
    }

    // Called from level scenes onLevelWasLoaded()
    public static void SetupLevel()
    {
        Utils.DebugLog("SetupLevel()");


        // Remove ad making sure its removed 
        if (Application.loadedLevelName != "AdScene")
        {
            OSCommunication.FireHideAds();
        }

        // This must be set before StartLevel, because the lap count is part of gameAndLevelName.
        levelTotalNumberOfLaps = Levels.GetNumberOfLaps(Application.loadedLevelName);

        // AI Common Settings
        aiRandomSpeedMin = 10.0f; // Km/H
        aiRandomSpeedMax = 40.0f; // Km/H
        aiMinSpawnDistanceSqr = 50000f;
        aiMaxDistanceSqr = 70000f;

        aiLaneWidth = 3.5f;
        aiNumberOfLanes = 1;


        if (Application.loadedLevelName == "RoundHill")
        {
            // Only single player gets traffic; any other game type spawns none.
            if (gameType == GameType.SinglePlayer)
                aiNumberOfCarsToSpawn = 20;
            else
                aiNumberOfCarsToSpawn = 0;

            aiMinSpawnDistanceSqr = 40000f;
            aiMaxDistanceSqr = 50000f;
            aiRandomSpeedMin = 40.0f; // Km/H
            aiRandomSpeedMax = 80.0f; // Km/H
            aiSpawnRate = 0.5f;
            bUseAIWarmup = true;

            aiNumberOfLanes = 3;
            aiLaneWidth = 3.5f;
        }
        else if (Application.loadedLevelName == "Rally")
        {
            if (gameType == GameType.SinglePlayer)
                aiNumberOfCarsToSpawn = 10;
            else
                aiNumberOfCarsToSpawn = 0;

            aiMinSpawnDistanceSqr = 30000f;
            aiMaxDistanceSqr = 40000f;
            aiRandomSpeedMin = 60.0f; // Km/H
            aiRandomSpeedMax = 100.0f; // Km/H
            aiSpawnRate = 1.0f;
            bUseAIWarmup = true;

            aiLaneWidth = 3.5f;
            aiNumberOfLanes = 3;
        }
        else if (Application.loadedLevelName == "RaceTrackWide")
        {
            // NOT USED, Distance is Zero
            aiNumberOfCarsToSpawn = 0;
            aiRandomSpeedMin = 120.0f; // Km/H
            aiRandomSpeedMax = 200.0f; // Km/H

            aiLaneWidth = 3.0f;
            aiNumberOfLanes = 3;
        }
        else if (Application.loadedLevelName == "RaceTrack_Narrow")
        {
            // NOT USED, Distance is Zero
            aiNumberOfCarsToSpawn = 0;
            aiRandomSpeedMin = 120.0f; // Km/H
            aiRandomSpeedMax = 200.0f; // Km/H

            aiLaneWidth = 3.0f;
            aiNumberOfLanes = 3;
        }

        else if (Application.loadedLevelName == "CheckPointsTest")
        {
            // NOT USED, Distance is Zero
            aiNumberOfCarsToSpawn = 0;
        }

        // Runs last, so StartLevel sees the lap count and AI settings for this level.
        StartLevel();
    }

    // Called from SetupLevel(), called when finished loading new level
    // and this is the setup that is common for race and challenge games.
    public static void StartLevel()
    {
        Utils.DebugLog("StartLevel()");


        // Reset achievements
        Achievements.LoadAchivements();

        // Reset multiplayer time challenge
        multiplayerWinnerUniqueID = "";
        isFinishedCommandReceived = false;
        isFinishedCommandSent = false;

        int isPlayingReverserInt = 0;
        if (isPlayingReversedMode) {
            isPlayingReverserInt = 1;
        }

        // Game analytics
        gameAndLevelName = gameName + "_" + Application.loadedLevelName + "_" + gameType + "_" + levelTotalNumberOfLaps + "_" + isPlayingReverserInt;




        // GameObject.Find matches the exact name and returns null when there is none.
        mainCamera = GameObject.Find("Main Camera");

        lapNumber = 0;
        levelEndTime = 0f;
        // Stays 0 until StartRace sets ingame after the countdown.
        levelState = 0; // 0=starting, 1=racing, 2=done
        playerScore = 0;

        // Don't reset checkpoints when playing reversed
        if (!isPlayingReversedMode)
        {
            reachedCheckPointNum = 0; //Reset the passed checkpoints
            nextCheckPointNumber = 1;
        }

        // Analytics
        if (gameType == GameType.Multiplayer)
        {                                      // missionStarted trial race

            // Multiplayer missions get an "m_" prefix so they are recorded apart from
            // single-player runs of the same level.
            DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.RecordEvent("missionStarted", new DeltaDNA.EventBuilder().AddParam("missionName", "m_" + Application.loadedLevelName).AddParam("isTutorial", false));

        }
        else
        {                                                                           // missionStarted
            DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.RecordEvent("missionStarted", new DeltaDNA.EventBuilder().AddParam("missionName", Application.loadedLevelName).AddParam("isTutorial", false));
        }


        Utils.DebugLog("DDNA event sent");

        // Achievements
        Achievements.CheckAchivementAnyRaceStart();
    }

    // Called after countdown in InGameGUIHandler
    public static void StartRace()
    {
        Utils.DebugLog("Start Race!");
        Utils.DebugLog("*** GAME MODE: " + gameType + " ***");

        levelState = LevelState.ingame;
        // Time.time is seconds since startup; PlayerFinishedRace subtracts this value.
        levelStartTime = Time.time;
    }

    // Called by player when race is done
    public static void PlayerFinishedRace()
    {
        Utils.DebugLog("PlayerFinishedRace() called");
        levelEndTime = Time.time;
        levelRaceDurationTime = levelEndTime - levelStartTime;

        // Achievements completion (only for normal races, not trial race)
        if (gameType != GameType.Multiplayer)
        {
            Achievements.CheckAchivementCompletedSinglePlayerRace();
        }

        // Calc points
        playerScore = 10000 - (int)levelRaceDurationTime;
        levelState = LevelState.Finished;

        // missionCompleted
        DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.RecordEvent("missionCompleted", new DeltaDNA.EventBuilder().AddParam("missionName", Application.loadedLevelName).AddParam("isTutorial", false));

        Utils.DebugLog("DDNA event sent");

        // Check if there is any alert, preparing for nifty native what's new dialog
        if (Achievements.achivementsAlerts.size == 0)
        {
            OSCommunication.FireShowAds();
        }
    }

    // Helper function converting a "r;g;b" string value to rgb color object
    public static Color GetCarColorFromString(string carColor)
    {
        // Example: "0.2;0.5;1" gives r 0.2, g 0.5, b 1. Values are parsed with the current
        // culture's number format.
        string[] carColorRGB = carColor.Split(';');

        Color tempColor = Color.white;

        // On too few parts or unparsable text the exception is swallowed. Channels parsed before
        // the failure are kept, the rest stay white, and alpha is always 1.
        try
        {
            tempColor.r = Convert.ToSingle(carColorRGB[0]);
            tempColor.g = Convert.ToSingle(carColorRGB[1]);
            tempColor.b = Convert.ToSingle(carColorRGB[2]);
        }
        catch (Exception)
        {
            // Don't do anything, uses white as default color
        }

        return tempColor;
    }
}
