using UnityEngine;

public class DisableThisCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Only rendering stops; the object stays active. Throws if there is no Camera.
		gameObject.GetComponent<Camera>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
