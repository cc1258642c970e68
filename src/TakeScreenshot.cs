/*
 * When K is pressed, saves a PNG screenshot named with the game name and local time to a
 * screenshots folder under the data path.
 */
using UnityEngine;

public class TakeScreenshot : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void LateUpdate () {
		if (Input.GetKeyDown("k"))
		{
			Application.CaptureScreenshot(Application.dataPath + "/screenshots/" + GameGlobals.gameName + "_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png");
			Debug.Log("Screenshot taken!");
		}
	}
}
