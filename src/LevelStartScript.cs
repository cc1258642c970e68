using UnityEngine;

//use to setup the level, must be on a gameobject
public class LevelStartScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Runs once each time a scene holding this object starts.
		GameGlobals.SetupLevel();
	}
}
