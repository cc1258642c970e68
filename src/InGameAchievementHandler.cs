/*
 * Shows queued achievement alerts one at a time as a sliding banner. Each queue entry is a
 * "name|rarity" string. Update takes the first entry only while the banner is hidden, uses the
 * name for both the label and the icon sprite, tints the icons by rarity, plays the tween and
 * shows the banner. OnTweenPostionComplete hides the banner again, which lets the next entry
 * appear on a later frame.
 */
using UnityEngine;

public class InGameAchievementHandler : MonoBehaviour {

	[Header("Labels")]
	public UILabel nameOfAchievementUILabel;

	[Header("Sprites")]
	public UISprite achievementStandardIconUISprite;
	public UISprite achievementIconUISprite;

	[Header("Objects")]
	public GameObject achievementObjects;

	[Header("Tweens")]
	public TweenPosition tweenPosition;

	private Color red;
	private Color yellow;
	private Color green;
	
	/// <summary>
	/// The colors are parsed once here so that Update can reuse them for every alert.
	/// </summary>
	void Start () {
		red = Utils.HexToColor("FF0000FF");
		yellow  = Utils.HexToColor("F0FF00FF");
		green = Utils.HexToColor("13FF00FF");
	}

	void Update() {

		//If alerts are queued and none is showing, show the next one
		if(Achievements.achivementsAlerts.size>0) {

			if(!achievementObjects.activeInHierarchy) {

				//Debug
				Utils.DebugLog("Achievements.achivementsAlerts.size: " + Achievements.achivementsAlerts.size);
				string nameOfAchievement = string.Empty;
				int rarityType = 0;
				// For example, "Speedster|2" gives the name "Speedster" and rarity 2, so both
				// icons turn yellow. A rarity other than 1 to 3 leaves the previous tint in place.
				string[] token = Achievements.achivementsAlerts[0].Split('|');
				nameOfAchievement = token[0];
				rarityType = int.Parse(token[1]);

				nameOfAchievementUILabel.text = nameOfAchievement;
				achievementIconUISprite.spriteName = nameOfAchievement;
				Utils.DebugLog("achievementIconUISprite.name:"+nameOfAchievement);


				if(rarityType==1) {
					achievementIconUISprite.color = red;
					achievementStandardIconUISprite.color = red;
				} else if(rarityType == 2) {
					achievementIconUISprite.color = yellow;
					achievementStandardIconUISprite.color = yellow;
				} else if(rarityType == 3) {
					achievementIconUISprite.color = green;
					achievementStandardIconUISprite.color = green;
				}

				tweenPosition.ResetToBeginning();
				tweenPosition.PlayForward();

				//Enable Graphics
				achievementObjects.SetActive(true);

				//Remove the current achievement we are on
				Achievements.achivementsAlerts.RemoveAt(0);

			}

			

		}
	}

	public void OnTweenPostionComplete() {
		Utils.DebugLog("InGameAchievementHandler OnTweenPostionComplete");
		achievementObjects.SetActive(false);
	}

}
