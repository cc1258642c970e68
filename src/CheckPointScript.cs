/*
 * Advances the player's lap progress when the player's car drives through checkpoints in the
 * required order, using GameGlobals counters shared with SetupCheckPoints. Forward mode accepts
 * the checkpoint numbered reachedCheckPointNum+1 and reversed mode accepts reachedCheckPointNum-1.
 * The finish line resets the counters and counts a lap, and after the last lap it ends the race
 * and sends the high score. Each accepted checkpoint then asks SetupCheckPoints to retarget.
 */
using UnityEngine;

public class CheckPointScript : MonoBehaviour {
	public int CheckPointNumber;
	public bool isFinishLine;
	
	SetupCheckPoints setupCheckPoints;
	GameObject  playerCar;
	bool hasPlayerFinishedRace;
	
	
	InGameGUIHandler inGameGUIHandler;
	SendHighScore sendHighScore;
	
	// Use this for initialization
	void  Start (){
		setupCheckPoints = Camera.main.GetComponent<SetupCheckPoints>();
		inGameGUIHandler = GameObject.Find("UI Root (2D) - In Game").GetComponent<InGameGUIHandler>();
		playerCar = GameGlobals.playerCar;
		sendHighScore = GameObject.Find("Main Camera").GetComponent<SendHighScore>();
	}
	
	void  OnTriggerEnter ( Collider collider  ){
		//Ignore audio collider !! VERY IMPORTANT
		if ( collider.tag == "Audio" ){
			return;
		}
		// The root tag is checked so that any child collider of the player car counts. Checkpoints
		// hit out of order match neither branch and do nothing.
		if (collider.transform.root.tag == "Player") {
			Utils.DebugLog("GameGlobals.reachedCheckPointNum: "+ GameGlobals.reachedCheckPointNum+" of total: "+ GameGlobals.numberOfCheckPoints);
			if(GameGlobals.isPlayingReversedMode){
				if(GameGlobals.reachedCheckPointNum -1 == CheckPointNumber){
					if(isFinishLine){
						//update variables
						GameGlobals.reachedCheckPointNum = GameGlobals.numberOfCheckPoints + 1;
						GameGlobals.nextCheckPointNumber = GameGlobals.numberOfCheckPoints;
						//update lap Number
						GameGlobals.lapNumber ++;
						//dipslay lap completed count
						if(GameGlobals.lapNumber < GameGlobals.levelTotalNumberOfLaps){
						}
						else {
							// This is set only on this finish-line instance, so its sound stays
							// silent on later passes.
							hasPlayerFinishedRace = true;
							GameGlobals.PlayerFinishedRace();
							sendHighScore.Send();
						}
						inGameGUIHandler.OnLapCompleted();
						Utils.DebugLog("Lap # "+ GameGlobals.lapNumber +" of "+ GameGlobals.levelTotalNumberOfLaps);
						
					}else{
						GameGlobals.reachedCheckPointNum = CheckPointNumber;
						GameGlobals.nextCheckPointNumber --;
					}
					Utils.DebugLog("Player reched checkpoint:"+ CheckPointNumber+ " reversed mode! Next is: "+ GameGlobals.nextCheckPointNumber);
					setupCheckPoints.UpdateTarget();
					if(!hasPlayerFinishedRace)
						GetComponent<AudioSource>().Play();
				}
			}else{
				if(GameGlobals.reachedCheckPointNum +1 == CheckPointNumber){
					if(isFinishLine){
						GameGlobals.reachedCheckPointNum = 0;
						GameGlobals.nextCheckPointNumber = 1;
						
						//update lap Number
						GameGlobals.lapNumber ++;
						//dipslay lap completed count
						if(GameGlobals.lapNumber < GameGlobals.levelTotalNumberOfLaps){
						}
						else {
							hasPlayerFinishedRace = true;
							GameGlobals.PlayerFinishedRace();
							sendHighScore.Send();
						}
						inGameGUIHandler.OnLapCompleted();
						Utils.DebugLog("Lap # "+ GameGlobals.lapNumber +" of "+ GameGlobals.levelTotalNumberOfLaps);
					}else{
						GameGlobals.reachedCheckPointNum = CheckPointNumber;
						GameGlobals.nextCheckPointNumber ++;
					}
					setupCheckPoints.UpdateTarget();
					Utils.DebugLog("Player reched checkpoint:"+ CheckPointNumber);
					
					if(!hasPlayerFinishedRace)
						GetComponent<AudioSource>().Play();
				}
			}
		}
	}
}
