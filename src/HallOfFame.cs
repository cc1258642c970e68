/*
 * Downloads a ranked high-score list from a web service and shows it as rows in an NGUI grid.
 * Start hides the scroll view behind a LOADING label and starts a coroutine that posts the
 * request. On success, ParseHighScoreList fills highScoreList from the reply and swaps the label
 * for the scroll view, and then GenerateGUIHighScoreList builds one row per entry. A network error
 * only changes the label text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HallOfFame : MonoBehaviour
{
	[Header ("Scroll View")]
	public UIScrollView uiScrollView;
	
	[Header ("Grid")]
	public UIGrid uiHighScoreGrid;
	
	[Header ("Labels")]
	public UILabel uiHallOfFameStatusLabel;
	
	
	[Header ("Instantiate")]
	public GameObject highScoreItemGameObject; 
	
	// Local use
	private List<HighScoreListItem> highScoreList = new List<HighScoreListItem>();
	
	void Start () 
	{	
		this.uiScrollView.gameObject.SetActive(false);
		this.uiHallOfFameStatusLabel.text = "LOADING";
	
		GetHighScoreList();
	}
	
	void Update () {}
	
	public void GenerateGUIHighScoreList()
	{
		// Rows are built only into an empty grid, so calling this again does not duplicate them.
		if(this.uiHighScoreGrid.GetChildList().Count == 0)
		{
			int index = 0;
			foreach(HighScoreListItem highScoreItem in this.highScoreList)
			{
				// Instantiate
				GameObject itemGUI = NGUITools.AddChild(this.uiHighScoreGrid.gameObject, this.highScoreItemGameObject);
				UILabel[] labels = itemGUI.GetComponentsInChildren<UILabel>();
				
				// The index is incremented before the labels are filled, so ranks start at 1.
				index++;
				
				foreach(UILabel ui in labels)
				{
					if(ui.gameObject.name == "NumberLabel")
					{
						ui.text = index.ToString() + ".";
					}
					
					if(ui.gameObject.name == "NameLabel")
					{
						ui.text = highScoreItem.playerName;
						
						// Rows whose unique ID matches this device are tinted red.
						if(highScoreItem.playerUniqueID == SystemInfo.deviceUniqueIdentifier)
						{
							ui.color = Color.red;
						}
					}
					
					if(ui.gameObject.name == "TimeLabel")
					{
						if(GameGlobals.gameType == GameGlobals.GameType.Multiplayer)
						{
							ui.text = highScoreItem.playerScore; // No processing needed, we display the time straight
						}
						else
						{
							// Single-player points are 10000 minus the race seconds, so 9905
							// points gives 95 seconds, shown as 01:35.
							int score = 10000 - int.Parse(highScoreItem.playerScore);
							ui.text = (score / 60).ToString("00") + ":" + (score % 60).ToString("00");
						}
					}
					
				}
				
				// Country code
				UISprite itemSprite = itemGUI.GetComponentInChildren<UISprite>();
				string countryCode = highScoreItem.countryCode.ToLower();
				
				// Country codes of any other length keep the prefab's sprite.
				if(countryCode.Length == 2)
				{
					// If we can find the sprite, then use it otherwise use the default one.
					if(itemSprite.atlas.GetSprite(countryCode) != null)
					{
						itemSprite.spriteName = countryCode;
					}
					else
					{
						itemSprite.spriteName = "eu"; // The default sprite just in case we can't find it in the atlas
					}
				}
			}
			
			this.uiHighScoreGrid.Reposition();
		}
	}
	
	public void GetHighScoreList()
	{
		StartCoroutine("GetHighScoreListCo");
	}
	
	IEnumerator GetHighScoreListCo()
	{
		WWWForm form = new WWWForm();
		
		// Multiplayer lists are keyed per game, while other modes use the per-level key built in
		// GameGlobals.StartLevel.
		if(GameGlobals.gameType == GameGlobals.GameType.Multiplayer)
		{
			form.AddField("gameName", GameGlobals.gameName);
		}
		else
		{
			form.AddField("gameName", GameGlobals.gameAndLevelName);
		}
		
		form.AddField("numberOfRecordsRequested", 100);
		
		// The random randValue gives each request a different URL.
		WWW wwwRequest = new WWW("http://www.highscores.example/API_General.asmx/GetListFromRank?randValue=" + UnityEngine.Random.Range(0, 10000), form);
		yield return wwwRequest;
		
		if (string.IsNullOrEmpty(wwwRequest.error)) 
		{
			Utils.DebugLog("WWW GetHighScoreListCo Result:" + wwwRequest.text);
			
			// Parse and show result
			ParseHighScoreList(wwwRequest.text);
			// This runs even when parsing fails, but the list was cleared in that case, so only
			// Reposition has any effect.
			GenerateGUIHighScoreList();
		} 
		else 
		{
			this.uiHallOfFameStatusLabel.text = "CONNECTION PROBLEM";
			Utils.DebugLogError("WWW GetHighScoreListCo Error:" + wwwRequest.error);
		}
	}
	
	bool ParseHighScoreList(string textFromWebserver)
	{
		this.highScoreList.Clear();
		
		// Split into rows
		string[] textFromWebserverList = textFromWebserver.Split('|');
		
		// Result was OK
		if(textFromWebserverList.Length > 2)
		{
			// Only pieces containing name= become entries, and all other pieces are skipped.
			for(int i = 0; i < textFromWebserverList.Length; i++)
			{
				// We found a valid data row
				if(textFromWebserverList[i].Contains("name=") == true)
				{
					// Now we got the fields of the row, i.e. "name=...", "points=...", "unique=..." and "country=..."
					string[] rowFields = textFromWebserverList[i].Split(';');
					string playerName = string.Empty;
					string playerPoints = string.Empty;
					string playerCountry = string.Empty;
					string playerUniqueID = string.Empty;
					
					// Each field has the form key=value, and the text between the first '=' and
					// any following one is kept. A field absent from the row stays an empty
					// string.
					for(int j = 0; j < rowFields.Length; j++)
					{
						if(rowFields[j].Contains("name=") == true)
						{
							playerName = rowFields[j].Split('=')[1];
						}
						else if(rowFields[j].Contains("points=") == true)
						{
							playerPoints = rowFields[j].Split('=')[1];
						}
						else if(rowFields[j].Contains("unique=") == true)
						{
							playerUniqueID = rowFields[j].Split('=')[1];
						}
						
						else if(rowFields[j].Contains("country=") == true)
						{
							playerCountry = rowFields[j].Split('=')[1];
						}
						
						
					}
					
					string lowerCountryCode = playerCountry.ToLower();
					
					HighScoreListItem highScoreListItem = new HighScoreListItem(playerName, playerPoints, playerUniqueID, lowerCountryCode);
					this.highScoreList.Add(highScoreListItem);
				}
			}
		}
		// Error downloading
		else
		{
			// This is reached when the reply splits into two or fewer pieces on '|', and the list
			// then stays empty.
			this.uiHallOfFameStatusLabel.text = "DOWNLOAD FAILED";
			return false;
		}
		
		Utils.DebugLog("High score list parse ok!");
		// On success the status label is hidden and the list is shown, even if no rows matched.
		this.uiHallOfFameStatusLabel.gameObject.SetActive(false);
		this.uiScrollView.gameObject.SetActive(true);
		
		return true;
	}
}
