/*
 * Holds one parsed high-score row as strings. playerScore stays text until HallOfFame parses it to
 * show a single-player time.
 */
using UnityEngine;

public class HighScoreListItem 
{
	public string playerName;
	public string playerScore;
	public string playerUniqueID;
	public string countryCode;
	
	
	public HighScoreListItem(string playerName_, string playerScore_, string playerUniqueID_, string countryCode_) 
	{
		this.playerName = playerName_;
		this.playerScore = playerScore_;
		this.playerUniqueID = playerUniqueID_;
		this.countryCode = countryCode_;
	}
}
