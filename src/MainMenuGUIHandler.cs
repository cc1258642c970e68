/*
 * Drives the main menu as a set of exclusive panels: each open or close handler calls
 * HideAllPanels and then activates one panel, and Escape closes the first open panel found in a
 * fixed order. On Start, a player with no saved playerName goes to driver setup and then to the
 * input-mode choice. Otherwise, once per session, the menu asks a web service for an alert, and if
 * no new alert is shown it may offer a survey or review based on play counts. Choices persist
 * through PlayerPrefs and GameGlobals.
 */
using UnityEngine;
using System.Collections;

public class MainMenuGUIHandler : MonoBehaviour {
	
	[Header("Panels")]
	
	public UIPanel uiPanelMain;
	
	public UIPanel uiPanelGarage;
	
	public UIPanel uiPanelSelectLevel;
	
	public UIPanel uiPanelSurvey;
	
	public UIPanel uiPanelSetupDriver;
	
	public UIPanel uiPanelSingleOrMultiplayer;
	
	public UIPanel uiPanelMultiplayerLobby;
	
	public UIPanel uiPanelSystemAlert;
	
	public UIPanel uiPanelAchievements;
	
	public UIPanel uiPanelInputMode;
	
	public UIPanel uiPanelReview;
	
	public UIPanel uiPanelCasino;
	
	[Header("Labels")]
	
	public UILabel mainMenuAchivementButtonText;

	[Header("Other stuff")]
	
	public EVP.VehicleCameraControllerMainMenu vehicleControllerMainMenu;
	

	[Header("Alert system")]
	
	public UILabel alertLabel;
	
	[Header("Garage system")]
	
	public GarageGUIHandler garageGUIHandler;
	
	// Use this for initialization
	void Start () {
			
		OSCommunication.FireHideAds();
		
		if(!PlayerPrefs.HasKey("playerName")){

			OnDriverOpen();
			
		}
		else{
			
			// The flag is set only after a successful response, so a failed request is tried again
			// the next time this menu starts.
			if(GameGlobals.checkedForAlertThisSession == false){
				StartCoroutine("GetAlertCo");
			}
			
		}

		mainMenuAchivementButtonText.text = Achievements.numberOfUnlockedAchievements + "/" + Achievements.numberOfTotalAchievements;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Only the first active panel in this order is closed per press; the survey, alert,
		// review, input-mode and main panels ignore Escape.
		if(Input.GetKeyDown(KeyCode.Escape)){
			
			if(uiPanelSelectLevel.gameObject.activeInHierarchy){
				OnSelectLevelClose();
			}
			else if(uiPanelSingleOrMultiplayer.gameObject.activeInHierarchy){
				OnSelectGameModeClose();
			}
			else if(uiPanelMultiplayerLobby.gameObject.activeInHierarchy){
				OnLobbyClose();
			}
			else if(uiPanelGarage.gameObject.activeInHierarchy){
				OnGarageClose();
			}
			else if(uiPanelAchievements.gameObject.activeInHierarchy){
				OnAchiementsClose();
			}
			else if(uiPanelSetupDriver.gameObject.activeInHierarchy){
				OnDriverClose();
			}
			else if(uiPanelCasino.gameObject.activeInHierarchy){
				OnCasinoClose();
			}
		}
		
	}
	
	/// <summary>
	/// Callers rely on this leaving every listed panel inactive before they enable one.
	/// </summary>
	void HideAllPanels(){		
		uiPanelMain.gameObject.SetActive(false);		
		uiPanelGarage.gameObject.SetActive(false);		
		uiPanelSelectLevel.gameObject.SetActive(false);		
		uiPanelSurvey.gameObject.SetActive(false);		
		uiPanelSetupDriver.gameObject.SetActive(false);		
		uiPanelSingleOrMultiplayer.gameObject.SetActive(false);		
		uiPanelMultiplayerLobby.gameObject.SetActive(false);
		uiPanelSystemAlert.gameObject.SetActive(false);	
		uiPanelAchievements.gameObject.SetActive(false);
		uiPanelInputMode.gameObject.SetActive(false);
		uiPanelReview.gameObject.SetActive(false);
		uiPanelCasino.gameObject.SetActive(false);
	}
	
	public void OnGarageOpen(){

		HideAllPanels();
		uiPanelGarage.gameObject.SetActive(true);
		
		vehicleControllerMainMenu.OnEnableOrbitMode();
		
	}
	
	public void OnGarageClose(){
		
		// Notifies the garage handler before the panel is hidden and the camera leaves orbit mode.
		garageGUIHandler.OnCloseGarage();
		
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
		
		vehicleControllerMainMenu.OnDisableOrbitMode();
		
	}
	
	public void OnCasinoOpen(){
		// Goes through OnGarageClose so the garage handler is notified and orbit mode is off while
		// the casino panel is up; OnCasinoClose returns to the garage, not the main panel.
		OnGarageClose();
		HideAllPanels();
		uiPanelCasino.gameObject.SetActive(true);
	}
	
	public void OnCasinoClose(){
		HideAllPanels();
		OnGarageOpen();
	}

	public void OnSelectGameModeOpen(){
		
		HideAllPanels();
		uiPanelSingleOrMultiplayer.gameObject.SetActive(true);
		
	}
	
	public void OnSelectGameModeClose(){
		
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
		
	}
	
	public void OnLobbyOpen(){
		HideAllPanels();
		uiPanelMultiplayerLobby.gameObject.SetActive(true);
		OSCommunication.FireShowAds();
		// The lobby shows ads and marks the game as multiplayer; OnLobbyClose hides ads again and
		// returns to the mode choice.
		GameGlobals.gameType = GameGlobals.GameType.Multiplayer;
	}
	
	public void OnLobbyClose(){
		HideAllPanels();
		OnSelectGameModeOpen();
		OSCommunication.FireHideAds();
	}
	
	public void OnAlertOpen(){
		HideAllPanels();
		uiPanelSystemAlert.gameObject.SetActive(true);
	}
	
	public void OnAlertClose(){
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
	}

	public void OnSelectLevelOpen(){

		HideAllPanels();
		
		GameGlobals.gameType = GameGlobals.GameType.SinglePlayer;
		
		uiPanelSelectLevel.gameObject.SetActive(true);
		
	}
	
	public void OnSelectLevelClose(){

		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
		
	}
	
	public void OnHelpClicked(){
		
		Application.OpenURL("http://blog.gamestudio.example/traffic-race-3d-2-help/");
	}
	
	public void OnFeedbackClicked(){
		
		Application.OpenURL("http://blog.gamestudio.example/feedback/");
	}
	
	public void OnOpenSurvey(){
		HideAllPanels();
		uiPanelSurvey.gameObject.SetActive(true);
	}
	
	public void OnYesSurvey(){
		
		HideAllPanels();
		
		Application.OpenURL("https://sv.surveymonkey.com/r/MDBBDNJ");
		
		// Either survey answer stores a key, and RequestReviewAndSurvey stops offering the survey
		// once either key exists.
		PlayerPrefs.SetInt("Answered_Survay_1.4.0.x",1);
		PlayerPrefs.Save();
		
		uiPanelMain.gameObject.SetActive(true);
	}
	
	public void OnNoSurvey(){
		
		HideAllPanels();
		
		PlayerPrefs.SetInt("NoSurvey",1);
		PlayerPrefs.Save();
		
		uiPanelMain.gameObject.SetActive(true);
	}
	
	public void OnOpenReview(){
		HideAllPanels();
		uiPanelReview.gameObject.SetActive(true);
	}
	
	public void OnYesReview(){
		
		HideAllPanels();
		
		OSCommunication.FireRequestReview();
		
		PlayerPrefs.SetInt("reviewProvided",1);
		PlayerPrefs.Save();
		
		uiPanelMain.gameObject.SetActive(true);
	}
	
	public void OnNoReview(){
		
		HideAllPanels();
		
		// Declining also sets reviewProvided, so both buttons end the review prompt.
		PlayerPrefs.SetInt("reviewProvided",1);
		PlayerPrefs.Save();
		
		uiPanelMain.gameObject.SetActive(true);
	}
	
	public void OnDriverOpen(){
		
		HideAllPanels();
		uiPanelSetupDriver.gameObject.SetActive(true);
	}
	
	public void OnDriverClose(){
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
		
		// On first run the input-mode panel replaces the main panel; each Input handler below sets
		// isFirstSetupDone through SaveInput, so later closes go straight to the main panel.
		if(GameGlobals.isFirstSetupDone == false){
			HideAllPanels();
			uiPanelInputMode.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The Input handlers store 2 for keyboard or joystick, 1 for touch and 0 for tilt, the same
	/// values the in-game settings cycle through.
	/// </summary>
	public void InputKeyboard(){
		
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
		
		GameGlobals.inputMode = 2;
		SaveInput();
	}
	
	public void InputTouch(){
		
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
		
		GameGlobals.inputMode = 1;
		SaveInput();
	}
	
	public void InputTilt(){
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
		
		GameGlobals.inputMode = 0;
		SaveInput();
	}
	
	public void SaveInput(){
		PlayerPrefs.SetInt("inputMode",GameGlobals.inputMode);
		PlayerPrefs.Save();
		
		GameGlobals.isFirstSetupDone = true;
	}
	
	public void OnAchiementsOpen(){
		HideAllPanels();
		uiPanelAchievements.gameObject.SetActive(true);
	}
	
	public void OnAchiementsClose(){
		HideAllPanels();
		uiPanelMain.gameObject.SetActive(true);
	}
	
	IEnumerator GetAlertCo(){
				
		WWWForm form = new WWWForm();
		form.AddField("gameName", GameGlobals.gameName);
		form.AddField("gameVersion", GameGlobals.gameVersion);
		form.AddField("platform", Application.platform.ToString());
		
		Utils.DebugLog("Application.platform:" + Application.platform.ToString());
		
		// The random number from 0 to 9999 makes each request URL different; the form carries the
		// game name, version and platform.
		WWW wwwRequest = new WWW("http://www.gamestudio.example/API_General.asmx/GetAlert?randValue=" + Random.Range(0,10000), form);
		
		yield return wwwRequest;
		
		if (string.IsNullOrEmpty(wwwRequest.error)){	
		   	
			
			Utils.DebugLog("WWW GetAlertCo Result:" + wwwRequest.text);
			
			GameGlobals.checkedForAlertThisSession = true;
			
			if(wwwRequest.text.Contains("OKALERT")){				
				
				// The body is taken from 3 characters past the first slash-quote pair, with the
				// closing string tag removed. The alert ID is the single character after ALERTID,
				// and the message is everything after the first pipe. For a parsed text of
				// ALERTID7|Hello, the ID is 7 and the label reads Hello.
				string parsedText = wwwRequest.text.Substring(wwwRequest.text.IndexOf("/" + '"') + 3);				
				parsedText = parsedText.Replace("</string>", string.Empty);
				
				string alertID = parsedText.Substring(parsedText.IndexOf("ALERTID") + 7, 1);
								                   
				// Only one character is compared, so an alert shows again only when that character
				// differs from the stored one.
				if(PlayerPrefs.GetString("LastAlertID") != alertID){
					
					Utils.DebugLog("Showing new alert!");
											
					OnAlertOpen();			
					alertLabel.text = parsedText.Substring(parsedText.IndexOf("|") + 1);
										
					PlayerPrefs.SetString("LastAlertID", alertID);
					PlayerPrefs.Save();
				}
				else{
					
					// An alert already seen, or a response without OKALERT, falls through to the
					// survey and review prompts; a failed request shows neither.
					RequestReviewAndSurvey();
					
				}
				
			}
			else{
				
				RequestReviewAndSurvey();	
				
			}
						
		}
		else{
			
			Utils.DebugLog("WWW GetAlertCo Error:" + wwwRequest.error);

		}		
    }
	
	void RequestReviewAndSurvey(){
		
		Utils.DebugLog("Ignoring alert, already seen it");
		
		// The survey needs more than 2 plays and no answer either way. Only when that branch is
		// not taken is the review considered, after more than 4 plays and while reviewProvided is
		// not 1.
		if(PlayerPrefs.GetInt("numberOfTimesPlayed") > 2 && !PlayerPrefs.HasKey("Answered_Survay_1.4.0.x") && !PlayerPrefs.HasKey("NoSurvey"))
		{					
			OnOpenSurvey();		
		}
		else if(PlayerPrefs.GetInt("numberOfTimesPlayed") > 4 && PlayerPrefs.GetInt("reviewProvided") != 1)
		{
			// The review prompt is limited to the three Windows Store player platforms; on others
			// nothing is shown.
			if(Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerARM)
			{
				OnOpenReview();
			}
		}	
		
	}
	
}
