using UnityEngine;

/// <summary>
/// One point of the AI route, a child of "AIWayPointRoot"; an AI car passing it takes maxSpeed
/// (km/h) as its cap until the next one.
/// </summary>
public class Waypoint : MonoBehaviour {

	public float maxSpeed = 100f;

	public Vector3 position {
		get { return transform.position; }
	}

	public Vector3 right {
		get { return transform.right; }
	}
}
