using UnityEngine;
using System.Collections;

public class SendHighScore : MonoBehaviour 
{
	private InGameGUIHandler inGameGUIHandler;
	
	void Start () 
	{
		// Disabling stops only Unity callbacks; Send is still callable, so it repeats the check.
		if(GameGlobals.gameType == GameGlobals.GameType.Multiplayer)
		{
			this.enabled = false;
		}
		
		// Find matches the exact object name and returns null when it is absent.
		this.inGameGUIHandler = GameObject.Find("UI Root (2D) - In Game").GetComponent<InGameGUIHandler>();
	}
	
	public void Send()
	{
		if(GameGlobals.gameType != GameGlobals.GameType.Multiplayer)
		{
			StartCoroutine("SendHighScoreCo");
		}
	}
	
	IEnumerator SendHighScoreCo()
	{
		// Check if the local storage contains a saved real country code
		// This might not be in the local storage if for example the consent popups was never shown as the remote settingas disabled them.
		// In that case we need to set the country code here
		
		if(PlayerPrefs.HasKey("CountryCode") == false && GameGlobals.originalCountryCode.Length > 0)
		{
			PlayerPrefs.SetString("CountryCode", GameGlobals.originalCountryCode);
			PlayerPrefs.Save();
		}
		
		Utils.DebugLog("WWW about to send highscores");
		
		WWWForm form = new WWWForm();
		// Same key HallOfFame uses to fetch non-multiplayer lists.
		form.AddField("gameName", GameGlobals.gameAndLevelName);
		form.AddField("playerName", PlayerPrefs.GetString("playerName"));
		form.AddField("playerUniqueID", SystemInfo.deviceUniqueIdentifier);
		// 10000 minus whole race seconds, as set by PlayerFinishedRace.
		form.AddField("points", GameGlobals.playerScore.ToString());
		// A missing CountryCode sends an empty string.
		form.AddField("countryNameISO", PlayerPrefs.GetString("CountryCode").ToUpper());
		
		WWW wwwRequest = new WWW("http://www.highscores.example/API_General.asmx/SetRankDataFIXED?randValue=" + UnityEngine.Random.Range(0, 10000), form);
		yield return wwwRequest;
		
		if (string.IsNullOrEmpty(wwwRequest.error)) 
		{
			Utils.DebugLog("WWW SendHighScoreCo Result:" + wwwRequest.text);
			
			Utils.DebugLog("Score sent: " + GameGlobals.playerScore.ToString());
			
			// Called on success and failure alike, so the GUI proceeds either way.
			this.inGameGUIHandler.OnHighScoreUploadDone();
			
		} 
		else 
		{
			Utils.DebugLogError("WWW SendHighScoreCo Error:" + wwwRequest.error);
			
			this.inGameGUIHandler.OnHighScoreUploadDone();
				
		}
	}
}
