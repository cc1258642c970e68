/*
 * Colors the three achievement sprites once, at Start, by each achievement's level in
 * Achievements: levels 0 to 3 map to grey, red, yellow and green.
 */
using UnityEngine;

public class MainMenuAchievementHandler : MonoBehaviour {

	[Header("Labels")]
	
	[Header("Achievements")]
	
	public UISprite driverLicenseSprite;
	public UISprite welcomeBackSprite;
	public UISprite timeBanditSprite;
	
    private Color grey;
	private Color red;
	private Color yellow;
	private Color green;
	
	void Start(){
										
		grey = Utils.HexToColor("A3A3A3FF");
		red = Utils.HexToColor("FF0000FF");
		yellow = Utils.HexToColor("F0FF00FF");
		green = Utils.HexToColor("13FF00FF");
		
		driverLicenseSprite.color = GetColor(Achievements.achivementLevel_DriverLicense);
		welcomeBackSprite.color = GetColor(Achievements.achivementLevel_WelcomeBack);
		timeBanditSprite.color = GetColor(Achievements.achivementLevel_TimeBandit);


	}
	
	void Update(){
	}
	
	
	/// <summary>
	/// Any other level, such as 4 or -1, falls through to grey.
	/// </summary>
	Color GetColor(int level){
		
		if(level == 0){return grey;}
		if(level == 1){return red;}
		if(level == 2){return yellow;}
		if(level == 3){return green;}
		
		return grey;
		
	}
	
	
}
