/*
 * Lets the player change control scheme and music during play: input mode cycles through three
 * values in GameGlobals.inputMode and is saved to PlayerPrefs, while music is toggled through the
 * musicEnabled preference and the MusicHandler on the object named "Music Object". Start must find
 * that handler before the music button is used, and then refreshes both labels.
 */
using UnityEngine;

public class InGameSettingsHandler : MonoBehaviour {
	
	public UIPanel uiPanelTouch;
	public UIPanel uiPanelTouchNTilt;
	
	public UILabel uiLabelInputMode;
	
	public UILabel uiLabelMusic;
	
	private MusicHandler musicHandler;
	
	// Use this for initialization
	void Start () {
		
		musicHandler = GameObject.Find("Music Object").GetComponent<MusicHandler>();
		
		UpdateInputMode();
		UpdateMusic();
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnChangeInputMode(){
		
		GameGlobals.inputMode++;
		
		// Cycles 0, 1, 2 and back to 0, so a press in mode 2 returns to tilt.
		if(GameGlobals.inputMode > 2){GameGlobals.inputMode = 0;}

		UpdateInputMode();
	}
	
	public void OnMusicOnOffClicked(){
		
		// A missing key reads as 0, so the first press turns music on.
		if(PlayerPrefs.GetInt("musicEnabled") == 1){
			
			PlayerPrefs.SetInt("musicEnabled",0);
			musicHandler.isMusicEnabled = false;
			musicHandler.StopAllMusic();
		}
		else{			
			PlayerPrefs.SetInt("musicEnabled",1);
			musicHandler.isMusicEnabled = true;
		}
		
		UpdateMusic();
	}
	
	public void UpdateInputMode(){
		
		// Both panels are hidden first so that only the one matching the mode is shown; mode 2
		// shows neither.
		uiPanelTouch.gameObject.SetActive(false);
		uiPanelTouchNTilt.gameObject.SetActive(false);
		
		if(GameGlobals.inputMode == 0){
			uiPanelTouchNTilt.gameObject.SetActive(true);
			uiLabelInputMode.text = "INPUT: TILT";
		}
		
		if(GameGlobals.inputMode == 1){
			uiPanelTouch.gameObject.SetActive(true);
			uiLabelInputMode.text = "INPUT: TOUCH";
		}
		
		if(GameGlobals.inputMode == 2){
			uiPanelTouch.gameObject.SetActive(false);
			uiPanelTouchNTilt.gameObject.SetActive(false);
			uiLabelInputMode.text = "INPUT: JOY/KEYS";
		}
		
		PlayerPrefs.SetInt("inputMode",GameGlobals.inputMode);
		PlayerPrefs.Save();
		
	}
	
	public void UpdateMusic(){
		
		if(PlayerPrefs.GetInt("musicEnabled") == 1){
			uiLabelMusic.text = "MUSIC: OFF";
		}
		else{
			uiLabelMusic.text = "MUSIC: ON";
		}
		
	}

}
