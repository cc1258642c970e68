/*
 * Drives the in-race NGUI interface: the HUD readouts, the pause, settings and graphics menus, and
 * the single-player and multiplayer finish screens. Update polls the player car and the global
 * GameGlobals state each frame, and opens the multiplayer finish screen once the level reaches
 * Finished. Single-player finishing runs as a chain: OnLapCompleted schedules OnFinish, and the
 * coin, star and restart-control animations follow through callbacks. Best times and last known
 * ranks are kept in PlayerPrefs under keys built from the game and level name. Ranks come from a
 * remote service through coroutines started by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameGUIHandler : MonoBehaviour
{
	[Header("Panels")]
	public UIPanel uiPanelHUD;
	public UIPanel uiPanelMain;
	public UIPanel uiPanelSettings;
	public UIPanel uiPanelGraphicsSettings;
	public UIPanel uiPanelFinished;
	public UIPanel uiPanelFinishedMultiplayer;
	public UIPanel uiPanelHallOfFame;

	[Header("Labels")]
	public UILabel uiLabelSpeed;
	public UILabel uiLabelLapCompleted;
	public UILabel uiLabelPlayerPing;

	[Header("Buttons")]
	public UIButton uiButtonHallOfFame;
	public UIButton uiButtonHallOfFame_MultiPlayer;
	public UIButton uiButtonRestart;

	[Header("Objects Finished")]
	public UILabel uiLabelRank;
	public GameObject uiRankUp;
	public UILabel uiLabelFinishedTime;
	public UILabel uiLabelBestTime;
	public UIWidget uiWidgetRestartControls;

	[Header("Objects Multiplayer Finished")]
	public UILabel uiLabelWonLost_Multiplayer;
	public UILabel uiLabelRank_Multiplayer;
	public GameObject uiRankUp_Multiplayer;
	public UILabel uiLabelFinishedTime_Multiplayer;
	public UILabel uiLabelBestTime_Multiplayer;
	public UISprite uiSpriteOpponentFlag;


	[Header("Audio")]
	public AudioSource audioSourceSwosh;

	[Header("Stars")]
	public UIWidget uiWidgetAwardedStars;
	public UISprite sprite1Star;
	public AudioSource audioSource1Star;
	public UISprite sprite2Star;
	public AudioSource audioSource2Star;
	public UISprite sprite3Star;
	public AudioSource audioSource3Star;

	[Header("Coins")]
	public UIWidget uiWidgetCoins;

	[Header("Stars Header total")]
	public UILabel uiLabelTotalCollectedStars;

	[Header("NextButton")]
	public UIButton uiButtonNextLevel;
	public UILabel uiLabelNextLevel;
	public UILabel uiLabelRequirementNextLevel;
	public UIWidget uiWidgetNextLevelLocked;

	[Header("Laps")]
	public UILabel uiLabelLapCounter;

	private EVP.VehicleController vehicleController;
	private EVPFK.VehicleCameraControllerFK vehicleCameraControllerFK;
	/// <summary>
	/// Latches the multiplayer finish handling so Update schedules OnFinishMultiplayer only once,
	/// even though levelState stays Finished on every later frame.
	/// </summary>
	private bool isMultiplayerFinishScreenActivated;

	void Start()
	{
		// Applies the saved input mode at scene start, so the settings panel does not have to be
		// opened first.
		uiPanelSettings.GetComponent<InGameSettingsHandler>().UpdateInputMode();
		if(GameGlobals.gameType == GameGlobals.GameType.Multiplayer)
		{
			// Online races cannot be restarted locally, so the button is disabled and the ping
			// label is shown instead.
			uiButtonRestart.isEnabled = false;
			uiLabelPlayerPing.gameObject.SetActive(true);
		}

		// Writes the lap counter as two lines, e.g. "LAP\n1/3"; OnLapCompleted rewrites it in the
		// same format.
		uiLabelLapCounter.text = "LAP\n" + GameGlobals.lapNumber + "/" + GameGlobals.levelTotalNumberOfLaps;
	}

	// Update is called once per frame
	void Update()
	{
		// Looks up the car by its Player tag on every frame until one is found, then caches its
		// controller and only updates the speed.
		if(vehicleController == null)
		{
			GameObject playerCar = GameObject.FindGameObjectWithTag("Player");
			if(playerCar != null)
				vehicleController = playerCar.GetComponent<EVP.VehicleController>();
		}
		else
		{
			// Multiplies by 3.6 and drops the sign, so 25 reads "90 KM/H" and reversing never
			// shows a negative speed.
			uiLabelSpeed.text = Mathf.Abs(vehicleController.speed * 3.6f).ToString("F0") + " KM/H";
		}

		if(GameGlobals.gameType == GameGlobals.GameType.Multiplayer && GameGlobals.levelState == GameGlobals.LevelState.Finished && !isMultiplayerFinishScreenActivated)
		{
			// The 3 second delay lets the "RACE OVER" label tween play before the finish panel
			// replaces the HUD.
			Invoke("OnFinishMultiplayer", 3f);
			uiLabelLapCompleted.text = "RACE OVER";
			uiLabelLapCompleted.GetComponent<TweenScale>().PlayForward();
			isMultiplayerFinishScreenActivated = true;
		}

		if(GameGlobals.gameType == GameGlobals.GameType.Multiplayer)
		{
			uiLabelPlayerPing.text = "PING " + PhotonNetwork.GetPing();
		}

		if(Input.GetKeyDown (KeyCode.Escape))
		{
			// Relies on the LevelState enum order: every state before Finished counts as in-race,
			// where Escape walks back from graphics settings or toggles the pause menu. After the
			// finish, Escape only closes the Hall of Fame.
			if(GameGlobals.levelState < GameGlobals.LevelState.Finished)
			{
				if(uiPanelGraphicsSettings.gameObject.activeInHierarchy)
				{
					OnGraphicsSettingsClose();
				}
				else if(!uiPanelMain.gameObject.activeInHierarchy)
				{
					OnMenuOpen();
				}
				else
				{
					OnMenuClose();
				}
			}
			else
			{
				if(uiPanelHallOfFame.gameObject.activeInHierarchy)
				{
					OnCloseHallOfFame();
				}
			}
		}
	}

	// -------

	void HideAllPanels()
	{
		// Leaves the Hall of Fame panel untouched; the two Hall of Fame handlers switch it on and
		// off themselves.
		uiPanelHUD.gameObject.SetActive(false);
		uiPanelMain.gameObject.SetActive(false);
		uiPanelSettings.gameObject.SetActive(false);
		uiPanelGraphicsSettings.gameObject.SetActive(false);
		uiPanelFinished.gameObject.SetActive(false);
		uiPanelFinishedMultiplayer.gameObject.SetActive(false);
	}

	public void OnCameraClick()
	{
		// Finds and caches the camera controller on the first click through the MainCamera tag, so
		// later clicks skip the search.
		if(vehicleCameraControllerFK == null)
		{
			vehicleCameraControllerFK = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<EVPFK.VehicleCameraControllerFK>();
		}

		vehicleCameraControllerFK.ChangeCamera();
	}

	public void OnMenuOpen()
	{
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
		// Only offline races pause; online the simulation keeps running while the menu is open.
		if(GameGlobals.gameType != GameGlobals.GameType.Multiplayer)
		{
			Time.timeScale = 0f;
		}
	}

	public void OnMenuClose()
	{
		HideAllPanels();
		uiPanelHUD.gameObject.SetActive(true);
		// Always resets the time scale, including online, where it was never changed.
		Time.timeScale = 1f;
	}

	public void OnRestart()
	{
		// Time.timeScale is global and outlives scene loads, so a restart from the paused menu
		// must reset it or the new race would start frozen.
		Time.timeScale = 1f;
		GameGlobals.LoadScene(Application.loadedLevelName);
	}

	public void OnQuit()
	{
		Time.timeScale = 1f;
		Application.LoadLevel("MainMenu");
	}

	public void OnSettingsOpen()
	{
		HideAllPanels();
		uiPanelSettings.gameObject.SetActive(true);
	}

	public void OnSettingsClose()
	{
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
	}

	public void OnGraphicsSettingsOpen()
	{
		HideAllPanels();
		uiPanelGraphicsSettings.gameObject.SetActive(true);
	}

	public void OnGraphicsSettingsClose()
	{
		HideAllPanels();
		uiPanelSettings.gameObject.SetActive(true);
	}

	public void OnOpenHallOfFame()
	{
		// Hides whichever finish panel belongs to the current game type; OnCloseHallOfFame shows
		// the same one again.
		if(GameGlobals.gameType == GameGlobals.GameType.Multiplayer)
		{
			uiPanelFinishedMultiplayer.gameObject.SetActive(false);
		}
		else
		{
			uiPanelFinished.gameObject.SetActive(false);
		}
		uiPanelHallOfFame.gameObject.SetActive(true);
	}

	public void OnCloseHallOfFame()
	{
		if(GameGlobals.gameType == GameGlobals.GameType.Multiplayer)
		{
			uiPanelFinishedMultiplayer.gameObject.SetActive(true);
		}
		else
		{
			uiPanelFinished.gameObject.SetActive(true);
		}
		uiPanelHallOfFame.gameObject.SetActive(false);
	}

	public void OnFinish()
	{
		// Awards one coin for every completed single-player race.
		PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + 1);
		HideAllPanels();
		uiPanelFinished.gameObject.SetActive(true);

		// Turns the score into whole seconds, e.g. playerScore 9875 gives 125, shown as "TIME:
		// 02:05".
		int time = 10000 - GameGlobals.playerScore;

		uiLabelFinishedTime.text = "TIME: " + (time/60).ToString("00") + ":" + (time%60).ToString("00");
		Utils.DebugLog("Time Label:" + "BestTime_" + GameGlobals.gameAndLevelName);
		Utils.DebugLog("Best time stored time:" + PlayerPrefs.GetInt("BestTime_" + GameGlobals.gameAndLevelName));

		if(PlayerPrefs.HasKey("BestTime_" + GameGlobals.gameAndLevelName))
		{
			// Shows the stored best as minutes and seconds before any update, so a new record
			// appears on the next finish rather than this one.
			uiLabelBestTime.text = "BEST: " + (PlayerPrefs.GetInt("BestTime_" + GameGlobals.gameAndLevelName)/60).ToString("00") + ":" + (PlayerPrefs.GetInt("BestTime_" + GameGlobals.gameAndLevelName)%60).ToString("00");
			// The comparison uses levelRaceDurationTime while the stored value is time; both
			// describe the same race time in whole seconds.
			if(GameGlobals.levelRaceDurationTime < PlayerPrefs.GetInt("BestTime_" + GameGlobals.gameAndLevelName))
			{
				PlayerPrefs.SetInt("BestTime_" + GameGlobals.gameAndLevelName, time);
				Achievements.OnLocalNewRecord();
			}
		}
		else
		{
			// On the first finish of this level, the race duration becomes both the displayed and
			// the stored best.
			uiLabelBestTime.text = "BEST: " + ((int)GameGlobals.levelRaceDurationTime/60).ToString("00") + ":" + ((int)GameGlobals.levelRaceDurationTime%60).ToString("00");
			PlayerPrefs.SetInt("BestTime_" + GameGlobals.gameAndLevelName, (int)GameGlobals.levelRaceDurationTime);
		}

		uiLabelTotalCollectedStars.text = Levels.GetTotalUnlockedStars() + "/" + Levels.GetTotalAvailableStars();

		// next

		int levelNumber = Levels.GetLevelNumber(Application.loadedLevelName);
		// A level number of -1 means the scene was not found in Levels.levelNames, so no next
		// level can be offered.
		if(levelNumber == -1)
		{
			Utils.DebugLogError("Cannot find level: " + Application.loadedLevelName + " in Level Names");
			uiButtonNextLevel.gameObject.SetActive(false);
		}
		else if(levelNumber >= Levels.levelNames.Length-1)
		{
			uiButtonNextLevel.gameObject.SetActive(false);
		}
		else if(!Levels.IsLevelUnlocked(Levels.levelNames[Levels.GetLevelNumber(Application.loadedLevelName) + 1]))
		{
			uiWidgetNextLevelLocked.gameObject.SetActive(true);
			uiLabelNextLevel.gameObject.SetActive(false);
			uiButtonNextLevel.isEnabled = false;
			uiButtonNextLevel.defaultColor = Color.red;
			uiLabelRequirementNextLevel.text = Levels.GetStarsRequiredToUnlock(Levels.levelNames[Levels.GetLevelNumber(Application.loadedLevelName) + 1]).ToString();
		}
	}

	public void OnFinishMultiplayer()
	{
		HideAllPanels();

		// Fetches the rank at the same time as the panel opens; the labels fill in when the
		// request returns.
		StartCoroutine("GetRankMultiplayerCo");

		uiPanelFinishedMultiplayer.gameObject.SetActive(true);

		// The local player won only when this device's unique identifier matches the winner ID in
		// GameGlobals.
		if(SystemInfo.deviceUniqueIdentifier == GameGlobals.multiplayerWinnerUniqueID)
		{
			uiLabelWonLost_Multiplayer.text = "You WON VS " + GameGlobals.onlineOpponentName1;
			string countryCode = GameGlobals.onlineOpponentCountry1.ToLower();
			// Uses the opponent's lower-cased country code as the flag sprite name when the atlas
			// has that sprite. Otherwise it falls back to a fixed sprite.
			if(uiSpriteOpponentFlag.atlas.GetSprite(countryCode) != null)
			{
				uiSpriteOpponentFlag.spriteName = countryCode;
			}
			else
			{
				uiSpriteOpponentFlag.spriteName = "se";
			}

			int time = 10000 - GameGlobals.playerScore;
			uiLabelFinishedTime_Multiplayer.text = "TIME: " + (time/60).ToString("00") + ":" + (time%60).ToString("00");

			if(PlayerPrefs.HasKey("BestTime_" + GameGlobals.gameAndLevelName))
			{
				uiLabelBestTime_Multiplayer.text = "BEST: " + (PlayerPrefs.GetInt("BestTime_" + GameGlobals.gameAndLevelName)/60).ToString("00") + ":" + (PlayerPrefs.GetInt("BestTime_" + GameGlobals.gameAndLevelName)%60).ToString("00");
				if(GameGlobals.levelRaceDurationTime < PlayerPrefs.GetInt("BestTime_" + GameGlobals.gameAndLevelName))
				{
					PlayerPrefs.SetInt("BestTime_" + GameGlobals.gameAndLevelName, time);
					Achievements.OnLocalNewRecord();
				}
			}
			else
			{
				uiLabelBestTime_Multiplayer.text = "BEST: " + ((int)GameGlobals.levelRaceDurationTime/60).ToString("00") + ":" + ((int)GameGlobals.levelRaceDurationTime%60).ToString("00");
				PlayerPrefs.SetInt("BestTime_" + GameGlobals.gameAndLevelName, (int)GameGlobals.levelRaceDurationTime);
			}
		}
		else
		{
			uiLabelWonLost_Multiplayer.text = "You LOST VS " + GameGlobals.onlineOpponentName1;
			string countryCode = GameGlobals.onlineOpponentCountry1.ToLower();
			if(uiSpriteOpponentFlag.atlas.GetSprite(countryCode) != null)
			{
				uiSpriteOpponentFlag.spriteName = countryCode;
			}
			else
			{
				uiSpriteOpponentFlag.spriteName = "se";
			}


			// A lost race shows no time and never writes the best time; only an existing best is
			// displayed.
			uiLabelFinishedTime_Multiplayer.text = "TIME: LOST";

			if(PlayerPrefs.HasKey("BestTime_" + GameGlobals.gameAndLevelName))
			{
				uiLabelBestTime_Multiplayer.text = "BEST: " + (PlayerPrefs.GetInt("BestTime_" + GameGlobals.gameAndLevelName)/60).ToString("00") + ":" + (PlayerPrefs.GetInt("BestTime_" + GameGlobals.gameAndLevelName)%60).ToString("00");
			}
		}
	}

	public void PlaySwosh()
	{
		audioSourceSwosh.Play();
	}

	public void OnHighScoreUploadDone()
	{
		// Queries the single-player rank, which fills uiLabelRank and the rank-up marker when the
		// service replies.
		StartCoroutine("GetRankCo");
	}

	public void OnLapCompleted()
	{
		// Laps left are counted from the lap number GameGlobals already holds, e.g. 3 laps total
		// with lapNumber 2 gives 1, so "FINAL LAP" is shown.
		int lapsLeft = GameGlobals.levelTotalNumberOfLaps - GameGlobals.lapNumber;
		Utils.DebugLog("OnLapCompleted() - Laps Left: " + lapsLeft);

		if(lapsLeft == 0)
		{
			if(GameGlobals.gameType == GameGlobals.GameType.Multiplayer)
			{
				uiLabelLapCompleted.text = "RACE OVER";
			}
			else
			{
				uiLabelLapCompleted.text = "FINISHED";
				// The 3 second delay lets the lap label tween play before the finish panel replaces
				// the HUD. Online, Update opens the multiplayer finish screen instead.
				Invoke("OnFinish", 3f);
			}
		}
		else if(lapsLeft == 1)
		{
			uiLabelLapCompleted.text = "FINAL LAP";
		}
		else
		{
			uiLabelLapCompleted.text = "LAP " + GameGlobals.lapNumber;
		}

		uiLabelLapCompleted.GetComponent<TweenScale>().PlayForward();
		uiLabelLapCounter.text = "LAP\n" + GameGlobals.lapNumber + "/" + GameGlobals.levelTotalNumberOfLaps;
	}

	public void OnLapFinishLabelTweenCompleted()
	{
		// The same tween runs after every lap, so the HUD is hidden only once the race has
		// finished.
		if(GameGlobals.levelState >= GameGlobals.LevelState.Finished)
		{
			uiPanelHUD.gameObject.SetActive(false);
		}
	}

	// -------------

	public void OnStartCoinAnimation()
	{
		uiWidgetCoins.gameObject.SetActive(true);
	}

	public void CoinAnimationCompleted()
	{
		// Second step of the finish animation chain: coins, then stars, then the restart controls.
		uiWidgetAwardedStars.gameObject.SetActive(true);
		OnStartStarAnimation();
	}

	// -------------

	public void OnStartStarAnimation()
	{
		// Clipping is turned off while the stars animate and restored to SoftClip in
		// ShowRestartControls.
		uiPanelFinished.clipping = UIDrawCall.Clipping.None;

		// The star count comes from the level name and the race duration in whole seconds.
		int stars = Levels.GetUnlockedStars(Application.loadedLevelName, (int)GameGlobals.levelRaceDurationTime);
		float waitTime = 0f;

		// Each star adds one second, matching the 1 and 2 second delays on the star sounds. With 0
		// stars the restart controls appear at once. Counts outside 1–3 show no star but still
		// wait.
		waitTime = stars * 1.0f;
		if(stars == 1)
		{
			sprite1Star.gameObject.SetActive(true);
			audioSource1Star.Play();
		}
		else if(stars == 2)
		{
			sprite1Star.gameObject.SetActive(true);
			sprite2Star.gameObject.SetActive(true);
			audioSource1Star.Play();
			audioSource2Star.PlayDelayed(1f);
		}
		else if(stars == 3)
		{
			sprite1Star.gameObject.SetActive(true);
			sprite2Star.gameObject.SetActive(true);
			sprite3Star.gameObject.SetActive(true);
			audioSource1Star.Play();
			audioSource2Star.PlayDelayed(1f);
			audioSource3Star.PlayDelayed(2f);
		}

		Invoke("ShowRestartControls", waitTime);
	}

	// We waint until Stars popped up
	public void ShowRestartControls()
	{
		uiPanelFinished.clipping = UIDrawCall.Clipping.SoftClip;
		uiWidgetRestartControls.gameObject.SetActive(true);
	}

	public void OnLoadNextLevel()
	{
		// Loads the level after this one in Levels.levelNames; OnFinish hides this button when the
		// scene is last or not listed.
		GameGlobals.LoadScene(Levels.levelNames[Levels.GetLevelNumber(Application.loadedLevelName) + 1]);
	}

	private IEnumerator GetRankCo()
	{
		int newRank = -1;
		int playerCountInRankSystem = -1;

		WWWForm form = new WWWForm();
		form.AddField("gameName", GameGlobals.gameAndLevelName);
		form.AddField("playerUniqueID", SystemInfo.deviceUniqueIdentifier);
		// Posts the game-and-level name and the device ID. The random query value makes each
		// request URL differ.
		WWW wwwRequest = new WWW("http://www.rankservice.example/API_General.asmx/GetRank?randValue=" + Random.Range(0, 10000), form);
		yield return wwwRequest;

		if(string.IsNullOrEmpty(wwwRequest.error))
		{
			Utils.DebugLog("WWW GetRankCo Result:" + wwwRequest.text);

			// The reply is read as '|'-separated "key=value" blocks. The "rank" test runs first,
			// so any block containing "rank" is taken as the rank. Convert.ToInt16 throws on text
			// that is not a number or is above 32767, which ends the coroutine.
			string[] dataBlocks = wwwRequest.text.Split('|');
			for(int i=0;i<dataBlocks.Length;i++)
			{
				if(dataBlocks[i].Contains("rank"))
				{
					newRank = System.Convert.ToInt16(dataBlocks[i].Split('=')[1]);
				}
				else if(dataBlocks[i].Contains("playerCount"))
				{
					playerCountInRankSystem = System.Convert.ToInt16(dataBlocks[i].Split('=')[1]);
				}
			}

			Utils.DebugLog("newRank:" + newRank.ToString());

			// A lower number is a better rank, so rank-up shows only when the new rank is below
			// the stored one. It always shows on the first recorded rank, and a reply with no rank
			// block stores -1.
			if(PlayerPrefs.HasKey("LastStoredRank_" + GameGlobals.gameAndLevelName))
			{
				if(newRank < PlayerPrefs.GetInt("LastStoredRank_" + GameGlobals.gameAndLevelName))
				{
					uiRankUp.SetActive(true);
				}
				else
				{
					uiRankUp.SetActive(false);
				}
			}
			else
			{
				uiRankUp.SetActive(true);
			}

			PlayerPrefs.SetInt("LastStoredRank_" + GameGlobals.gameAndLevelName, newRank);
			PlayerPrefs.Save();

			uiLabelRank.text = "RANK: " + System.Convert.ToString(newRank);
			uiButtonHallOfFame.gameObject.SetActive(true);
		}
		else
		{
			Utils.DebugLogError("WWW GetRankCo Error:" + wwwRequest.error);
			uiLabelRank.text = "RANK: NO CONNECTION";
		}
	}

	private IEnumerator GetRankMultiplayerCo()
	{
		int newRank = -1;
		int playerCountInRankSystem = -1;

		WWWForm form = new WWWForm();
		form.AddField("gameName", GameGlobals.gameName);
		form.AddField("playerUniqueID", SystemInfo.deviceUniqueIdentifier);
		// Same query as GetRankCo, but keyed by gameName alone, so multiplayer rank covers the
		// whole game rather than one level.
		WWW wwwRequest = new WWW("http://www.rankservice.example/API_General.asmx/GetRank?randValue=" + Random.Range(0, 10000), form);
		yield return wwwRequest;

		if(string.IsNullOrEmpty(wwwRequest.error))
		{
			Utils.DebugLog("WWW GetRankCo Result:" + wwwRequest.text);

			string[] dataBlocks = wwwRequest.text.Split('|');
			for(int i=0;i<dataBlocks.Length;i++)
			{
				if(dataBlocks[i].Contains("rank"))
				{
					newRank = System.Convert.ToInt16(dataBlocks[i].Split('=')[1]);
				}
				else if(dataBlocks[i].Contains("playerCount"))
				{
					playerCountInRankSystem = System.Convert.ToInt16(dataBlocks[i].Split('=')[1]);
				}
			}

			Utils.DebugLog("newRank:" + newRank.ToString());

			// Uses a separate PlayerPrefs key from the single-player rank, so the two rank-up
			// markers compare against their own history.
			if(PlayerPrefs.HasKey("LastStoredMultiplayerRank_" + GameGlobals.gameName))
			{
				if(newRank < PlayerPrefs.GetInt("LastStoredMultiplayerRank_" + GameGlobals.gameName))
				{
					uiRankUp_Multiplayer.SetActive(true);
				}
				else
				{
					uiRankUp_Multiplayer.SetActive(false);
				}
			}
			else
			{
				uiRankUp_Multiplayer.SetActive(true);
			}

			PlayerPrefs.SetInt("LastStoredMultiplayerRank_" + GameGlobals.gameName, newRank);
			PlayerPrefs.Save();

			uiLabelRank_Multiplayer.text = "RANK: " + System.Convert.ToString(newRank);
			uiButtonHallOfFame_MultiPlayer.gameObject.SetActive(true);
		}
		else
		{
			Utils.DebugLogError("WWW GetRankCo Error:" + wwwRequest.error);
			uiLabelRank_Multiplayer.text = "RANK: NO CONNECTION";
		}
	}
}
