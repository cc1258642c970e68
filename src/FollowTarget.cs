/*
 * Each frame, aims this object at the current target and publishes it globally.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour 
{
	void Start () 
	{
	
	}

	void Update () 
	{
		gameObject.transform.LookAt( GameGlobals.currentTarget.transform, GameGlobals.mainCamera.transform.up );
		GameGlobals.carPointerToTarget = gameObject;
	}
}
