/*
 * Collects the CheckPoint-tagged objects at start, stores their count and the first target in
 * GameGlobals, and marks one as the finish line. UpdateTarget, which CheckPointScript calls after
 * each accepted checkpoint, points currentTarget at the checkpoint numbered nextCheckPointNumber.
 */
using UnityEngine;

public class SetupCheckPoints : MonoBehaviour {

	GameObject[] checkpoints;
	
	// Use this for initialization
	void Start () {
		//Find all checkpoints
		checkpoints =  GameObject.FindGameObjectsWithTag("CheckPoint");
		GameObject finishLineCP = null;
		
		int maxCpoints = 0; 
		// Reversed mode looks for the lowest number, so its search starts from 1000; forward mode
		// looks for the highest, starting from 0.
		if(GameGlobals.isPlayingReversedMode){
			maxCpoints = 1000;
		}
		
		
		//Total number of checkpoints
		GameGlobals.numberOfCheckPoints = checkpoints.Length;
		
		//Iterate the array
		for(int i=0; i<checkpoints.Length; i++){  
			//Compare checkpoint number,
			if((GameGlobals.isPlayingReversedMode) && (checkpoints[i].GetComponent<CheckPointScript>().CheckPointNumber == checkpoints.Length)){
				GameGlobals.currentTarget = checkpoints[i];
			}
			
			if((!GameGlobals.isPlayingReversedMode) && (checkpoints[i].GetComponent<CheckPointScript>().CheckPointNumber == 1)){
				GameGlobals.currentTarget = checkpoints[i];
			}
			
			
			if(!GameGlobals.isPlayingReversedMode){
				if(checkpoints[i].GetComponent<CheckPointScript>().CheckPointNumber > maxCpoints){
					maxCpoints = checkpoints[i].GetComponent<CheckPointScript>().CheckPointNumber;
					finishLineCP = checkpoints[i];
				}
			}else{
				if(checkpoints[i].GetComponent<CheckPointScript>().CheckPointNumber < maxCpoints){
					maxCpoints = checkpoints[i].GetComponent<CheckPointScript>().CheckPointNumber;
					finishLineCP = checkpoints[i];
				}
			}
			
			finishLineCP.GetComponent<CheckPointScript>().isFinishLine = false;
		}
		
		finishLineCP.GetComponent<CheckPointScript>().isFinishLine = true;
		
		
		
		
		
		
		
		//Set starting point for game.
		if(GameGlobals.isPlayingReversedMode){
			
			// Starting one past the count makes the highest-numbered checkpoint the first one
			// accepted.
			GameGlobals.reachedCheckPointNum = GameGlobals.numberOfCheckPoints + 1;
			GameGlobals.nextCheckPointNumber = GameGlobals.numberOfCheckPoints;
		}
	}
	
	public void UpdateTarget(){
		Utils.DebugLog("called next:");
		
		// If no checkpoint has that number, currentTarget keeps its previous value.
		for(int i=0; i<checkpoints.Length; i++){
			if(checkpoints[i].GetComponent<CheckPointScript>().CheckPointNumber == GameGlobals.nextCheckPointNumber){
				GameGlobals.currentTarget = checkpoints[i];
				break;
			}
		}
	}
}
