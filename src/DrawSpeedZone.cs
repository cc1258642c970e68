using UnityEngine;

public class DrawSpeedZone : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDrawGizmos()
	{
		Gizmos.color = new UnityEngine.Color(0f, 0f, 0f, 0.5f);
		// Axis-aligned box: rotation is ignored and localScale is used as the world size.
		Gizmos.DrawCube(transform.position, transform.localScale);
	}
}
