/*
 * Shows a level intro screen while the next scene loads in the background: it names the level,
 * lists the time limit for each star and dims the stars not yet earned. Scene activation is held
 * back until a fixed 3-second delay ends. It then activates at once if the saved auto-start
 * setting is on, and otherwise when the player presses the start button, which is enabled only
 * then. The auto-start toggle is stored in PlayerPrefs and mirrored on a label.
 */
using UnityEngine;

public class GUIAdsHandlerNoCountDown : MonoBehaviour 
{
	[Header("Level name and requirment stars")]
	public UILabel uiLabelLevelName;
	public UILabel uiLabelTime1Star;
	public UILabel uiLabelTime2Star;
	public UILabel uiLabelTime3Star;
	
	[Header("Unlocked stars")]
	public UISprite uiSprite1StarUnlocked;
	public UISprite uiSprite2StarUnlocked;
	public UISprite uiSprite3StarUnlocked;

	[Header("Buttons")]
	public UIButton uiButtonStartLevel;
	public UILabel uiLabelButtonLabel;

	[Header("Auto load button")]
	public UILabel uiLabelButtonAutoStart;

	private AsyncOperation async;
	bool isLoadDelayCompleted;
	bool isSceneLoaded;

	void Start () 
	{
		// start async, wont load levelcontent but check if is loaded
		uiButtonStartLevel.isEnabled = false;

		// fire event to change the ads to the ads screen
		OSCommunication.FireShowAds();

		async = Application.LoadLevelAsync( GameGlobals.sceneToLoad );
		// Keeps the loaded scene inactive so it cannot switch in before the delay or a click.
		async.allowSceneActivation = false;
		Invoke("WaitCompleted",3.0f);

		uiLabelLevelName.text = Levels.GetUserFriendlyLevelName(GameGlobals.sceneToLoad);
		
		// get the required time
		float time1Star = 0;
		float time2Star = 0;
		float time3Star = 0;
		Levels.GetRequirementsForLevel(GameGlobals.sceneToLoad, out time1Star, out time2Star, out time3Star);
		
		// Integer division and remainder turn seconds into mm:ss; for example 95 seconds gives
		// 95/60 = 1 and 95%60 = 35, shown as 01:35, with any fraction dropped by the cast.
		uiLabelTime1Star.text = "Time < " + ((int)time1Star/60).ToString("00") + ":" + ((int)time1Star%60).ToString("00");
		uiLabelTime2Star.text = "Time < " + ((int)time2Star/60).ToString("00") + ":" + ((int)time2Star%60).ToString("00");
		uiLabelTime3Star.text = "Time < " + ((int)time3Star/60).ToString("00") + ":" + ((int)time3Star%60).ToString("00");
		
		// check the unlocked stars
		int unlockedStars = Levels.GetUnlockedStars(GameGlobals.sceneToLoad, 0);

		// Stars are dimmed to half transparency from the highest down; any count other than 1, 2
		// or 3 falls to the last branch and dims all three.
		if(unlockedStars == 3)
		{
			// all unlocked, no overlay needed
		}
		else if(unlockedStars == 2)
		{
			uiSprite3StarUnlocked.color = new Color(1,1,1,0.5f);
		}
		else if(unlockedStars == 1)
		{
			uiSprite3StarUnlocked.color = new Color(1,1,1,0.5f);
			uiSprite2StarUnlocked.color = new Color(1,1,1,0.5f);
		}
		else // 0
		{
			uiSprite3StarUnlocked.color = new Color(1,1,1,0.5f);
			uiSprite2StarUnlocked.color = new Color(1,1,1,0.5f);
			uiSprite1StarUnlocked.color = new Color(1,1,1,0.5f);
		}
		
		// auto start
		UpdateAutoStartText();
	}

	void Update () 
	{
	
	}

	public void WaitCompleted()
	{
		isLoadDelayCompleted = true;

		if(PlayerPrefs.GetInt("autoStartEnabled") == 1)
		{
			async.allowSceneActivation = true;
		}
		
		EnableStartButton();
	}

	// functions
	public void LoadScene()
	{
		Application.LoadLevel(GameGlobals.sceneToLoad);
	}

	public void EnableStartButton()
	{
		// show the start button
		uiLabelButtonLabel.text = "START";
		uiButtonStartLevel.isEnabled = true;
	}

	// buttons
	public void OnStartClicked()
	{
		async.allowSceneActivation = true;
	}

	public void OnAutoStartClicked()
	{
		// A missing key reads as 0, so auto-start begins off and the first click turns it on.
		if(PlayerPrefs.GetInt("autoStartEnabled") == 1) // auto load is active
		{
			PlayerPrefs.SetInt("autoStartEnabled",0);		
		}
		else // auto start is NOT active
		{
			PlayerPrefs.SetInt("autoStartEnabled",1);		
		}
		
		UpdateAutoStartText();
	}

	public void UpdateAutoStartText()
	{
		if(PlayerPrefs.GetInt("autoStartEnabled") == 1)
		{
			uiLabelButtonAutoStart.text = "X";
		}
		else
		{
			uiLabelButtonAutoStart.text = string.Empty;
		}
	}
}
