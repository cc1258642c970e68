using UnityEngine;

/// <summary>
/// Same waypoint and lane logic as AI_BasicCar, but drives through the EVP VehicleController's
/// inputs.
/// </summary>
public class AI_RaceCar_Edy : MonoBehaviour {
	EVP.VehicleController vehicleController;

	[Header ("Configurable")]
	public int currentDrivingLane;
	public bool useRandomStartLane;

	[Header ("Debug values only, set by script!")]
	public float aiPathOffset;
	public int currentWaypoint;
	public float desiredSteerAngle;
	public float aiDesiredSpeed;
	public float speed;
	public float speedFromLastPassedWaypoint;
	float steerAngle;
	float timeLastRayTest;
	Ray forwardRay;
	RaycastHit[] hitInfoForwardRay;
	public float lastLaneChange;
	
	[Header ("Waypoints")]
	public Transform wayPointRoot;
	Waypoint[] wayPoints;
	
	public float throttleInput;
	public float steerInput;
	bool isDrivingForwardDirection = true;

	float maxSteerAngle = 35f;
	
	public float closestDistanceToObstacle = 1000;
	
	void Start (){	
		if (GameGlobals.gameType != GameGlobals.GameType.race)
		{
			Utils.DebugLog ("Destroying race AI, not used in this game mode!");
			// Destroy takes effect at the end of the frame, so the rest of Start still runs and
			// wayPointRoot must be assigned.
			Destroy (gameObject);
		}

		vehicleController = GetComponent<EVP.VehicleController> ();

		wayPoints = wayPointRoot.GetComponentsInChildren<Waypoint>();

		RestartAI();
	}
	    
	void Update () {
		// km/h scaled by a further 1.4: 10 m/s reads as 50.4. aiDesiredSpeed and waypoint maxSpeed
		// are compared against this value.
		speed = vehicleController.speed * 3.6f * 1.4f;

		DoRayTest();
		
		// Cut driving down if close to ahead car / obstacle
		if (closestDistanceToObstacle < 5f + (speed * 0.5f))
		{
			// The threshold is at least 5 m and the ray reaches only 5 m, so every detected car
			// lands here. Distance times 10 means 0.05 m gives -0.5, while 0.1 m and beyond clamp
			// to -1 below.
			float percentage = closestDistanceToObstacle / 1f * 10f;
			
			throttleInput = percentage * -1f;
		} 
		else if (speedFromLastPassedWaypoint == 0)	// Not first lap
		{
			if (speed < aiDesiredSpeed)
				throttleInput = 1;
			else
				throttleInput = 0f;
		} else
		{
			// Adjust speed on waypoint maxspeed if needed
			if (speed < aiDesiredSpeed && speed < speedFromLastPassedWaypoint)
				throttleInput = 1.0f;
			else {
				// Over a waypoint's cap it brakes at 0.8. Over aiDesiredSpeed alone, the branch
				// above only lifts off.
				throttleInput = -0.8f;
			}
		}

        // Clamped before the steering cap so that cap compares against the final range.
        throttleInput = Mathf.Clamp(throttleInput, -1f, 1f);
        steerInput = Mathf.Clamp(NavigateTowardsNextWaypoint(), -1f, 1f);
        vehicleController.steerInput = steerInput;

	    // Reduce speed at sharp steering turns
	    if (Mathf.Abs(steerInput) > 0.3f && throttleInput > 0.1f) {
	            throttleInput = 0.1f;
	    }

		// Remove throttle and steer if at countdown or game has ended
		if (GameGlobals.levelState != GameGlobals.LevelState.ingame) {
			// During countdown or after the finish, throttle and brake are both released.
			throttleInput = 0f;
		}            

		// Update vehicle engine and brakes
		if (throttleInput >= 0f) {
			vehicleController.throttleInput = throttleInput;
			vehicleController.brakeInput = 0f;
		} else {
			vehicleController.throttleInput = 0f;
			vehicleController.brakeInput = throttleInput * -1f;
		}
	}
	
	void DoRayTest() {
		// Only do ray test a few times a second
		if (Time.time - timeLastRayTest > 0.25f) {
			// Check for ahead car / obstacle, look for tag AICar
			forwardRay.origin 	   = gameObject.transform.position;
			forwardRay.direction   = gameObject.transform.forward;
			closestDistanceToObstacle = 1000;
			// Fire raycast
			hitInfoForwardRay = Physics.RaycastAll(forwardRay , 5f);
			// 5 m range, shorter than in AI_BasicCar. The hits come in no set order, so the nearest
			// is kept.
			for(int i = 0; i < hitInfoForwardRay.Length; i++) {
				if (hitInfoForwardRay[i].collider.gameObject.transform.root.gameObject.GetInstanceID() == gameObject.GetInstanceID())
				{
				    // Do nothing, own car
				} else if (hitInfoForwardRay[i].collider.gameObject.transform.root.gameObject.tag == "AICar" || hitInfoForwardRay[i].collider.gameObject.transform.root.gameObject.tag == "Player")
				{
					closestDistanceToObstacle = Mathf.Min(closestDistanceToObstacle, hitInfoForwardRay[i].distance);
				}
			}
			timeLastRayTest = Time.time;
		}
	}

	float NavigateTowardsNextWaypoint()
	{
		float returnValue = 0f;
		if(wayPoints[currentWaypoint] != null)
		{
			// Drive towards middle of road
			Vector3 waypointPosition = transform.InverseTransformPoint(wayPoints[currentWaypoint].position + (wayPoints[currentWaypoint].right * aiPathOffset));
			returnValue = waypointPosition.x / waypointPosition.magnitude;
			
			if ((wayPoints[currentWaypoint].position + (wayPoints[currentWaypoint].right * aiPathOffset) - transform.position).sqrMagnitude < 49)	//7m
			{
				if (isDrivingForwardDirection)
				{
					speedFromLastPassedWaypoint = wayPoints[currentWaypoint].maxSpeed;
					currentWaypoint++; 
					if(currentWaypoint > wayPoints.Length - 1)	// -1 else we reach off the end of the array
					{
						currentWaypoint = 0;
					}
				}
				
				// Setup takeover parameters
				PerformTakeOver();
			} 
		}
		
		return returnValue;
	} // End Navigate
	
	void PerformTakeOver()
	{
		// Same lane cycle as AI_BasicCar: -1 to 0, 0 to 1 with three lanes, 1 to 0.
		if (closestDistanceToObstacle < 30 && Time.time - lastLaneChange > 2) {
			if(currentDrivingLane==-1 && GameGlobals.aiNumberOfLanes > 1)
				currentDrivingLane = 0;
			else if(currentDrivingLane==0 && GameGlobals.aiNumberOfLanes > 2)
				currentDrivingLane = 1;
			else if(currentDrivingLane==1)
				currentDrivingLane = 0;
			
			aiPathOffset = currentDrivingLane * GameGlobals.aiLaneWidth;
			lastLaneChange = Time.time;
		}
	}
	
	void SetCurrentWayPoint(int waypointNumber)
	{
		currentWaypoint = waypointNumber;
	}
	
	void SetDrivingInForwardDirection(bool direction)
	{
		isDrivingForwardDirection = direction;
	}
	
	void RestartAI () {
		GameGlobals.aiRandomCounter++;
		// Setup random values for the start of the race
		UnityEngine.Random.seed = (int)Time.unscaledTime + GameGlobals.aiRandomCounter;
		aiDesiredSpeed = UnityEngine.Random.Range(GameGlobals.aiRandomSpeedMin, GameGlobals.aiRandomSpeedMax);

		if (useRandomStartLane)
			currentDrivingLane = UnityEngine.Random.Range(0, GameGlobals.aiNumberOfLanes) - 1;
		// Without a random lane, the inspector lane is kept but the offset is still recomputed.
		aiPathOffset = currentDrivingLane * GameGlobals.aiLaneWidth;
	}

	void OnDrawGizmos() {
	}
}
