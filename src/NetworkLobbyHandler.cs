/*
 * Drives the online matchmaking screen. Connect starts a Photon connection. Once connected, the
 * player's country, device ID and car are published as custom properties, and joining the lobby
 * tries a random room. If no room is free, a two-player room is created, a search timer counts up
 * and an alert is posted. When the second player arrives, the master client closes the room, both
 * clients copy the opponent's properties into GameGlobals and show the versus panel. Five seconds
 * later the master picks a random level and broadcasts LoadLevel, which shows the loading panel
 * and loads the level half a second later on every client.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class NetworkLobbyHandler : Photon.MonoBehaviour {

	public UILabel uiLabelConnectionStatusBig;
	public UIButton uiButtonConnect;

	[Header ("Panels")]
	public UIPanel uiPanelConnect; //connect
	public UIPanel uiPanelVS; //vs panels
	public UIPanel uiPanelLoading; //loading panel
	public GameObject uiAddFriends; //add friends
	
	[Header ("VS Stuff")]
	public UILabel uiLabelYourName;
	public UISprite uiOwnSpriteFlag;
	public UILabel uiLabelOwnCountryCode;
	public UILabel uiLabelOpponentName;
	public UISprite uiOpponentSpriteFlag;
	public UILabel uiLabelOpponentCountryCode;

	/// <summary>
	/// Set by the LoadLevel RPC and read by LoadLevelPhotonCommand. SendStartLevelCommand uses its
	/// own local variable of the same name instead.
	/// </summary>
	private string levelToLoad;
	/// <summary>
	/// Seconds since the search started. It is reset on connect and advanced once per second by
	/// UpdateTextCounter.
	/// </summary>
	private int secondsCounter;
	/// <summary>
	/// Stops repeated random-join failures from starting more than one repeating timer.
	/// </summary>
	private bool isCounterStarted;

	// Use this for initialization
	void Start () {
		uiLabelConnectionStatusBig.gameObject.SetActive(false);
	}
	
	private void UpdateTextCounter() {
		secondsCounter++;
		// Formats the count as minutes and seconds, so at 75 seconds the label reads 01:15.
		uiLabelConnectionStatusBig.text = "SEARCHING FOR RACE " + (secondsCounter/60).ToString("00") + ":" + (secondsCounter%60).ToString("00");
	}

	private void DisplayAddFriends() {
		uiAddFriends.SetActive(true);
	}

	private void UpdateNamesAndFlags() {

		// The lowercase code selects the flag sprite and the uppercase code is shown, so "US"
		// gives sprite "us". A code with no matching sprite falls back to the "se" sprite.
		string countryCode = PlayerPrefs.GetString("CountryCode").ToLower ();
		//ok counrtycode
		uiLabelOwnCountryCode.text = countryCode.ToUpper();
		//player name
		uiLabelYourName.text = PlayerPrefs.GetString("playerName");
		//flag
		if (uiOwnSpriteFlag.atlas.GetSprite(countryCode) != null) {
			uiOwnSpriteFlag.spriteName = countryCode;
		} else {
			uiOwnSpriteFlag.spriteName = "se";
		}
		
		uiLabelOpponentName.text = GameGlobals.onlineOpponentName1;
		// The opponent's name and country come from the values StoreOtherPlayerDetails wrote into
		// GameGlobals.
		countryCode = GameGlobals.onlineOpponentCountry1.ToLower();
		uiLabelOpponentCountryCode.text = countryCode.ToUpper();
		if (uiOpponentSpriteFlag.atlas.GetSprite(countryCode) != null) {
			uiOpponentSpriteFlag.spriteName = countryCode;
		} else {
			uiOpponentSpriteFlag.spriteName = "se";
		}
	}

	public void OnAddFriendsTwitterClicked(){
		// Opens a prefilled tweet with a hashtag and an escaped share link through the system URL
		// handler.
		string url = "https://twitter.com/intent/tweet?text=I challenge you to an online race! Dare to accept or are u too chicken? &hashtags=TrafficRace3D2&url=" + WWW.EscapeURL("https://goo.gl/2GzrWV");
		Application.OpenURL(url);
	}

	public void OnAddFriendsEmailClicked(){
		string url = "mailto:?subject=" + "I%20challenge%20you%20to%20an%20online%20race!" + "&body=" + "Download%20Traffic%20Race%203D%202%20now!%20%20%20"+ WWW.EscapeURL("https://goo.gl/2GzrWV");
		Application.OpenURL(url);
	}

	void OnJoinedLobby() {
		Utils.DebugLog("PUN: OnJoinedLobby");
		// A random room is tried as soon as the lobby is reached. If that fails,
		// OnPhotonRandomJoinFailed creates a room instead.
		PhotonNetwork.JoinRandomRoom();
	}
	
	void OnPhotonRandomJoinFailed() {
		Utils.DebugLog("PUN: OnPhotonRandomJoinFailed");

		//setup a game for us!
		Utils.DebugLog("PUN: Create Room");
		RoomOptions ro = new RoomOptions();
		ro.maxPlayers = 2;

		// The room name is the device ID followed by a random number from 0 to 9999, in a room
		// limited to two players.
		PhotonNetwork.CreateRoom(SystemInfo.deviceUniqueIdentifier + Random.Range(0,10000), ro, null);
		 
		uiLabelConnectionStatusBig.text = "SEARCHING FOR RACE";

		if (!isCounterStarted) {
			InvokeRepeating("UpdateTextCounter",1.0f, 1.0f);
			isCounterStarted = true;
		}

		DisplayAddFriends();
		StartCoroutine("SendGameAlert");

	}
	
	void OnJoinedRoom() {
		Utils.DebugLog("PUN: OnJoinedRoom");
		Utils.DebugLog("PlayerID: "+PhotonNetwork.player.ID);
		
		//we are the joiner?
		if (!PhotonNetwork.isMasterClient || PhotonNetwork.otherPlayers.Length > 1) {
			uiPanelConnect.gameObject.SetActive(false);
			uiPanelVS.gameObject.SetActive(true);
			StoreOtherPlayerDetails(PhotonNetwork.otherPlayers[0].name, PhotonNetwork.otherPlayers[0].customProperties);
			UpdateNamesAndFlags();
		}
	}
	
	void OnPhotonPlayerDisconnected(PhotonPlayer otherPhotonPlayer) {
		Utils.DebugLog("PUN: OnPhotonPlayerDisconnected playerName:"+otherPhotonPlayer.name);
		// If the opponent leaves during the five-second wait, the pending level start is
		// cancelled.
		CancelInvoke("SendStartLevelCommand");
	}
	
	void OnPhotonPlayerConnected(PhotonPlayer otherPhotonPlayer) {
		
		Utils.DebugLog("PUN: OnPhotonPlayerConnected playerName:"+otherPhotonPlayer.name);
		
		//make sure we are the master
		if (PhotonNetwork.isMasterClient) {
			
			// The five-second delay keeps both players on the versus panel before the level is
			// chosen.
			Invoke("SendStartLevelCommand",5.0f);
			CancelInvoke("UpdateTextCounter");
			isCounterStarted = false;

			uiPanelConnect.gameObject.SetActive(false);
			uiPanelVS.gameObject.SetActive(true);
			
			//do not let anymore in
			PhotonNetwork.room.open = false;

			// In a two-player room the only other player is the opponent.
			StoreOtherPlayerDetails(PhotonNetwork.otherPlayers[0].name, PhotonNetwork.otherPlayers[0].customProperties);
			UpdateNamesAndFlags();
		}
	}

	//random level select
	void SendStartLevelCommand() {
		string levelToLoad = Levels.levelNames[Random.Range(0,Levels.levelNames.Length)];

		// The level name is sent to all clients, the master included, so every client loads the
		// same level.
		photonView.RPC("LoadLevel", PhotonTargets.All, levelToLoad);
	}

	public void LoadLevelPhotonCommand() {
		// Online races are fixed to three laps in the normal direction.
		GameGlobals.levelTotalNumberOfLaps = 3;
		GameGlobals.isPlayingReversedMode = false;
		PhotonNetwork.LoadLevel(levelToLoad);
	}
	
	void OnConnectedToPhoton() {
		Utils.DebugLog("PUN: Connected");

		uiLabelConnectionStatusBig.text = "CONNECTED";
		uiButtonConnect.gameObject.SetActive(false);

		//update our details
		ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
		// These keys are the ones StoreOtherPlayerDetails reads on the opponent's side.
		customProperties.Add("CountryCode", PlayerPrefs.GetString("CountryCode"));
		customProperties.Add("UniqueID", SystemInfo.deviceUniqueIdentifier);
		customProperties.Add("CarName", PlayerPrefs.GetString("SelectedCar"));
		
		PhotonNetwork.player.SetCustomProperties(customProperties);
		//set name simple
		PhotonNetwork.player.name = PlayerPrefs.GetString("playerName");

		secondsCounter = 0;
	}

	[PunRPC]
	public void LoadLevel(string levelName) {
		Utils.DebugLog("RPC LoadLevel: "+levelName);
		levelToLoad = levelName;

		uiPanelLoading.gameObject.SetActive(true);
		uiPanelVS.gameObject.SetActive(false);
		//need to wait for panel to be active 0.5 sec
		Invoke ("LoadLevelPhotonCommand",0.5f);
	}

	//the start button clicked
	public void Connect() {
		Utils.DebugLog("NetworkManager start");
		
		uiPanelConnect.gameObject.SetActive(true);
		uiLabelConnectionStatusBig.gameObject.SetActive(true);
		uiLabelConnectionStatusBig.text = "CONNECTING";

		PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;

		// Disconnecting first drops any earlier session before a new one starts with the network
		// version.
		PhotonNetwork.Disconnect();
		PhotonNetwork.ConnectUsingSettings(GameGlobals.gameNetworkVersion);
	}
	
	public void Disconnect() {
		PhotonNetwork.Disconnect();
		// CancelInvoke without arguments stops every pending Invoke on this component, including
		// the search timer and a scheduled level start.
		CancelInvoke();
		isCounterStarted = false;
		
		uiLabelConnectionStatusBig.gameObject.SetActive(false);
		uiButtonConnect.gameObject.SetActive(true);

		uiAddFriends.gameObject.SetActive(false);
	}

	public void  StoreOtherPlayerDetails(string otherPlayerName, ExitGames.Client.Photon.Hashtable otherPlayerDetailsHash) {
		GameGlobals.onlineOpponentName1 = otherPlayerName;
		// Unknown keys are ignored, and missing ones leave the earlier GameGlobals values
		// unchanged.
		foreach (System.Collections.DictionaryEntry hashEntry in otherPlayerDetailsHash) {
			if (hashEntry.Key.ToString() == "CountryCode") {
				GameGlobals.onlineOpponentCountry1 = hashEntry.Value.ToString();
			} else if (hashEntry.Key.ToString() == "UniqueID") {
				GameGlobals.onlineOpponentUniqueID1 = hashEntry.Value.ToString();
			} else if (hashEntry.Key.ToString() == "CarName") {
				GameGlobals.onlineOpponentCarName1 = hashEntry.Value.ToString();
			}
		}
	}

	private IEnumerator SendGameAlert() {
		WWWForm form = new WWWForm();

		form.AddField("gameName", GameGlobals.gameName);
		// The alert carries the game and network versions, country, name and play count. The
		// response is not checked.
		form.AddField("alertText", " GameAlert, version=" + GameGlobals.gameVersion + " network version=" + GameGlobals.gameNetworkVersion + ", Country=" + PlayerPrefs.GetString("CountryCode") + ", Name=" + PlayerPrefs.GetString("playerName") + ", Times played=" + PlayerPrefs.GetInt("numberOfTimesPlayed"));
		WWW wwwRequest = new WWW("http://www.scoreboard.example/API_General.asmx/SendEmailAlert?randValue="+Random.Range(0,10000), form);
		yield return wwwRequest;
	}
}
