using UnityEngine;

/// <summary>
/// Chase camera: damped yaw and height behind the target, pulled closer when geometry on layerMask
/// blocks the view.
/// </summary>
[AddComponentMenu ("Camera-Control/Smooth Follow CSharp")]
public class SmoothFollow : MonoBehaviour {
	public Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	float distanceOffsetDesired = 0;
	float distanceOffsetCurrent = 0;
	Vector3 relativePosition;

	// Raycast
	RaycastHit raycastHit;
	public LayerMask layerMask;
	
	// Use this for initialization
	void Start () { 
		
	}
	
	Vector3 transformPosition = Vector3.zero;
	/// <summary>
	/// The ray starts 0.5 m above the target's pivot.
	/// </summary>
	Vector3 rayCastPositionOffset = new Vector3(0f, 0.5f, 0f);
	
	void LateUpdate () {
		// Early out if we don't have a target
		if (!target) return;
		
		float wantedAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		
		float currentAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		relativePosition = (transform.position - target.position);

		// If we hit something in front of us, move closer. Else keep offset distance at 0
		if (Physics.Raycast(target.position + rayCastPositionOffset, relativePosition, out raycastHit, distance + 15, layerMask))
		{
			// With distance 10: a hit at 20 m pulls in 5 m, at 25 m or beyond not at all, at 10 m
			// or closer the full 10.
			distanceOffsetDesired = distance - raycastHit.distance + 15;
			distanceOffsetDesired = Mathf.Clamp(distanceOffsetDesired, 0, distance);
			Utils.DebugLog ("Camera ray hit: " + raycastHit.collider.name);
		} else {
			distanceOffsetDesired = 0;
		}
		// Eases about 1.1 times deltaTime of the gap per frame, so the pull-in is gradual.
		distanceOffsetCurrent = Mathf.Lerp(distanceOffsetCurrent, distanceOffsetDesired,Time.deltaTime * 1.1f);
		
		// Damp the rotation around the y-axis
		currentAngle = Mathf.LerpAngle (currentAngle, wantedAngle, rotationDamping * Time.deltaTime);
		
		// Damp the height
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0f, currentAngle, 0f);
		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		// Only the damped yaw is used; the target's pitch and roll are ignored.
		transform.position -= currentRotation * Vector3.forward * (distance - distanceOffsetCurrent);
		
		// Set the height of the camera
		transformPosition.x = transform.position.x;
		transformPosition.y = currentHeight;
		transformPosition.z = transform.position.z;
		// Height is set apart from x and z so it damps on its own rate.
		transform.position = transformPosition;
		
		// Always look at the target
		transform.LookAt (target);
	}
	
	public void FollowThis(GameObject gameObject)
	{
		target = gameObject.transform;
		
	}
}
