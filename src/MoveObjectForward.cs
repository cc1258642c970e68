using UnityEngine;

public class MoveObjectForward : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Applies a constant force along world -Z every frame, so the push depends on frame rate.
		GetComponent<Rigidbody>().AddForce(new Vector3(0, 0, -10000.5f));
	}
}
