/*
 * Lets the player browse the levels in Levels.levelNames with prev and next buttons that wrap
 * around, and start the selected one. Each change runs UpdateLevelInfo, which sets the preview
 * image and name and lights one star per star earned on that level. It also shows stars earned
 * against stars available and the stars needed to unlock. When the level is locked it dims the
 * preview and disables starting. The selected index starts at 0 whenever the component is created.
 */
using UnityEngine;

public class MainMenuSelectLevelGUIHandler : MonoBehaviour {
	
	
	[Header("Buttons")]
	
	public UI2DSprite spriteLevel;
	public UIButton uiButtonSpriteStart;
	public UIButton uiButtonStart;
	
	
	[Header("Labels")]
	
	public UILabel uiLabelLevelName;
	
	[Header("Level images")]
	
	public Sprite spriteRoundHill;
	public Sprite spriteRally;
	public Sprite spriteRaceTrack;
	public Sprite spriteRaceTrackWide;
		
	[Header("Unlock Status")]
	
	public UISprite sprite1Star;
	public UISprite sprite2Star;
	public UISprite sprite3Star;
	
	public UILabel uiLabelTotalUnlocked;
	public UILabel uiLabelNumberOfStarsRequiredToUnlock;
	
	public UIWidget uiWidgetLevelLocked;
	
	private int indexSelectedLevel;

	private bool isLevelLocked;
	
	// Use this for initialization
	void Start () {
		
        UpdateLevelInfo();
		
		Achievements.LoadAchivements();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void OnStartLevel(){
		
		GameGlobals.LoadScene(Levels.levelNames[indexSelectedLevel]);
	}

	public void UpdateLevelInfo(){
		
		UpdateLevelGraphics();
		UpdateNumberOfUnlockedStarsOnLevel();
		
		uiLabelTotalUnlocked.text = Levels.GetTotalUnlockedStars() + "/" + Levels.GetTotalAvailableStars();
		// The required-stars label is filled for locked and unlocked levels alike.
		uiLabelNumberOfStarsRequiredToUnlock.text = Levels.GetStarsRequiredToUnlock(Levels.levelNames[indexSelectedLevel]).ToString();
		
		// An unlocked level gets a full-opacity image, a hidden lock overlay and both start
		// buttons enabled; a locked one gets alpha 0.5 and both buttons disabled.
		if(Levels.IsLevelUnlocked(Levels.levelNames[indexSelectedLevel])){		
			uiWidgetLevelLocked.gameObject.SetActive(false);			
			spriteLevel.color = new Color(1f, 1f, 1f, 1f);			
			uiButtonSpriteStart.isEnabled = true;			
			uiButtonStart.isEnabled = true;
		}
		else{		
			uiWidgetLevelLocked.gameObject.SetActive(true);			
			spriteLevel.color = new Color(1f, 1f, 1f, 0.5f);			
			uiButtonSpriteStart.isEnabled = false;			
			uiButtonStart.isEnabled = false;
		}
	}
	
	public void OnPrevLevel(){
		
		indexSelectedLevel--;
		
		// Wraps backwards: from index 0 it goes to the last level.
		if(indexSelectedLevel < 0){indexSelectedLevel = Levels.levelNames.Length - 1;}
		
		UpdateLevelInfo();
	}
	
	public void OnNextLevel(){
		
		indexSelectedLevel++;
		
		// Wraps forwards: past the last level it returns to 0.
		if(indexSelectedLevel > Levels.levelNames.Length - 1){indexSelectedLevel = 0;}
		
		UpdateLevelInfo();
		
	}
	
	/// <summary>
	/// Names not matched below leave the previous image and label in place.
	/// </summary>
	public void UpdateLevelGraphics(){
		
		if(Levels.levelNames[indexSelectedLevel] == "RoundHill"){
			isLevelLocked = false;}
		
		if(Levels.levelNames[indexSelectedLevel] == "RoundHill"){
			spriteLevel.sprite2D = spriteRoundHill;
			uiLabelLevelName.text = Levels.GetUserFriendlyLevelName(Levels.levelNames[indexSelectedLevel]);
		}
		else if(Levels.levelNames[indexSelectedLevel] == "Rally"){
			spriteLevel.sprite2D = spriteRally;
			uiLabelLevelName.text = Levels.GetUserFriendlyLevelName(Levels.levelNames[indexSelectedLevel]);
		}
		else if(Levels.levelNames[indexSelectedLevel] == "RaceTrack_Narrow"){
			spriteLevel.sprite2D = spriteRaceTrack;
			uiLabelLevelName.text = Levels.GetUserFriendlyLevelName(Levels.levelNames[indexSelectedLevel]);
		}
		else if(Levels.levelNames[indexSelectedLevel] == "RaceTrackWide"){
			spriteLevel.sprite2D = spriteRaceTrackWide;
			uiLabelLevelName.text = Levels.GetUserFriendlyLevelName(Levels.levelNames[indexSelectedLevel]);
		}
	}
	
    public void UpdateNumberOfUnlockedStarsOnLevel(){
        Color colorFull = new Color(1f, 1f, 1f, 1f);
        Color colorDarkened = new Color(1f, 1f, 1f, 0.25f);

        // A count of n lights the first n stars at full alpha and dims the rest to 0.25. For
        // example, 2 gives two full stars and a dim third, and any value other than 1, 2 or 3 dims
        // all three.
        int numberOfUnlockedStars = Levels.GetUnlockedStars(Levels.levelNames[indexSelectedLevel], 0);

        if (numberOfUnlockedStars == 3)
        {
            sprite1Star.color = colorFull;
            sprite2Star.color = colorFull;
            sprite3Star.color = colorFull;
        }
        else if (numberOfUnlockedStars == 2)
        {
            sprite1Star.color = colorFull;
            sprite2Star.color = colorFull;
            sprite3Star.color = colorDarkened;
        }
        else if (numberOfUnlockedStars == 1)
        {
            sprite1Star.color = colorFull;
            sprite2Star.color = colorDarkened;
            sprite3Star.color = colorDarkened;
        }
        else
        {
            sprite1Star.color = colorDarkened;
            sprite2Star.color = colorDarkened;
            sprite3Star.color = colorDarkened;
        }

        Utils.DebugLog("NumberOfStarsUnlockedOnLevel=" + numberOfUnlockedStars);
    }
}
