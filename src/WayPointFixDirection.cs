using UnityEngine;

public class WayPointFixDirection : MonoBehaviour {

	Transform[] wayPoints;

	// Use this for initialization
	void Start () {
		// Includes this object itself at index 0, plus nested children in hierarchy order.
		wayPoints = GetComponentsInChildren<Transform>();
		for(int i=0; i < wayPoints.Length - 1; i++) {
			// The loop bound already excludes the last entry; it keeps its own rotation.
			if (i!=0 && i+1 < wayPoints.Length)	// Dont fix direction on waypoints 0 and last, nothing to look towards
			{
				wayPoints[i].transform.LookAt(wayPoints[i+1].transform.position);
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
	}


}
