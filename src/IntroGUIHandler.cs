using UnityEngine;

public class IntroGUIHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Returns to the main menu once the intro animation finishes.
	/// </summary>
	public void OnAnimationComplete(){
		Application.LoadLevel("MainMenu");
	}
}
