/*
 * Drives a four-wheel physics car along a looping chain of waypoints. Start collects the Waypoint
 * components under AIWayPointRoot. Each physics step, FixedUpdate runs these steps in order: it
 * damps roll, refreshes the forward-ray distance, and picks a throttle from that distance and the
 * speed limits. It then takes a steer value from NavigateTowardsNextWaypoint and turns both into
 * motor, brake and steer values on the WheelColliders. Update measures speed in km/h for
 * FixedUpdate, spins the wheel models, and deactivates the car once it is too far from the player
 * car.
 */
using UnityEngine;

public class AI_BasicCar : MonoBehaviour {
	public WheelCollider frontLeftWheel;
	public WheelCollider frontRightWheel;
	public WheelCollider rearLeftWheel;
	public WheelCollider rearRightWheel;

	public Transform frontLeftWheelModel;
	public Transform frontRightWheelModel;
	public Transform rearLeftWheelModel;
	public Transform rearRightWheelModel;

	/// <summary>
	/// Copied into the Rigidbody in Start, in the car's local space.
	/// </summary>
	public Vector3 centerOfMass = new Vector3(0,0.1f,0);
	public float antiRoll = 5000.0f;
	
	/// <summary>
	/// Sideways shift along the waypoint's right vector, equal to currentDrivingLane times the
	/// global lane width.
	/// </summary>
	float aiPathOffset;
	int currentWaypoint;
	public float desiredSteerAngle;
	public float aiDesiredSpeed;
	float aiOrgDesiredSpeed;
	public float speed;
	/// <summary>
	/// Max speed of the last waypoint passed, in km/h. It stays 0 until the first waypoint is
	/// passed, and FixedUpdate branches on that 0.
	/// </summary>
	float speedFromLastPassedWaypoint;

	float steerAngle;
	float desiredTorque;
	/// <summary>
	/// Accumulated spin of each wheel model in degrees, kept in [0, 360).
	/// </summary>
	float frontLeftWheelForwardRotation;
	float frontRightWheelForwardRotation;
	float backLeftWheelForwardRotation;
	float backRightWheelForwardRotation;
	float timeLastRayTest;
	Ray forwardRay;
	RaycastHit[] hitInfoForwardRay;
	/// <summary>
	/// Takes the values -1, 0 or 1; PerformTakeOver cycles between them.
	/// </summary>
	public int currentDrivingLane;
	public float lastLaneChange;

	[Header ("Waypoints")]
	public Transform wayPointRoot;
	Waypoint[] wayPoints;

	[Header("Input AI debug")]
	public float throttleInput;
	public float steerInput;
	bool isDrivingForwardDirection = true;

	float maxSteerAngle = 35f;
	public float maxTorque  = 20f;

	/// <summary>
	/// 1000 means the last ray test found no car ahead.
	/// </summary>
	public float closestDistanceToObstacle = 1000;

	GameObject playerCar;
	GameObject aiSpawnHandler;
	
	void Start (){	
		GetComponent<Rigidbody>().centerOfMass = centerOfMass;
		// The scene needs an object named AIWayPointRoot. The Waypoint components under it, in
		// hierarchy order, form the route that currentWaypoint indexes.
		wayPointRoot = GameObject.Find("AIWayPointRoot").transform;
		wayPoints = wayPointRoot.GetComponentsInChildren<Waypoint>();
	}
	    
	void Update () {
		// Converts m/s to km/h, so 20 m/s reads as 72. aiDesiredSpeed and waypoint maxSpeed are
		// compared against this value.
		speed = gameObject.GetComponent<Rigidbody>().velocity.magnitude * 3.6f;

		//Update wheel models positions
		UpdateWheelModelRotation (ref frontLeftWheel, ref frontLeftWheelModel, ref frontLeftWheelForwardRotation);
		UpdateWheelModelRotation (ref frontRightWheel, ref frontRightWheelModel, ref frontRightWheelForwardRotation);
		UpdateWheelModelRotation (ref rearLeftWheel, ref rearLeftWheelModel, ref backLeftWheelForwardRotation);
		UpdateWheelModelRotation (ref rearRightWheel, ref rearRightWheelModel, ref backRightWheelForwardRotation);

		// Left far behind: back to the spawn handler's pool
		if (playerCar != null && (playerCar.transform.position - transform.position).sqrMagnitude > GameGlobals.aiMaxDistanceSqr) {
			// The new tag marks the car as free for reuse. The handler set through
			// SetAISpawnHandler is told before the object is deactivated.
			gameObject.tag = "AICar_Available";
			aiSpawnHandler.SendMessage("AICarDestroyed");
			gameObject.SetActive(false);
		}
	}

	void Accelerate() {
		if (GameGlobals.levelState == GameGlobals.LevelState.ingame) {
			// Eases toward maxTorque each frame. desiredTorque is not reset while braking, so
			// acceleration resumes from its last value.
			desiredTorque = Mathf.Lerp(desiredTorque, maxTorque, Time.deltaTime);
			frontLeftWheel.motorTorque = desiredTorque;
			frontRightWheel.motorTorque = desiredTorque;
			rearLeftWheel.motorTorque = desiredTorque;
			rearRightWheel.motorTorque = desiredTorque;
		} else {
			Brake (100);
		}
	}

	void Brake(float amount ) {
		frontLeftWheel.brakeTorque = amount;
		frontRightWheel.brakeTorque = amount;
		rearLeftWheel.brakeTorque = amount;
		rearRightWheel.brakeTorque = amount;
	}

	void FixedUpdate() {
		// Runs once per axle, so each pair of wheels is balanced independently.
		AntiRoll(frontLeftWheel,frontRightWheel);
		AntiRoll(rearLeftWheel,rearRightWheel);

		DoRayTest();

		// Cut driving down if close to ahead car, and don't brake too late
		if (closestDistanceToObstacle < 10)
		{
			// Down to 10 m
			float percentage = 1.0f / Mathf.Max(closestDistanceToObstacle - 3, 1f);
			// Brake harder the closer the car ahead: 8 m gives 0.2, 5 m gives 0.5, 4 m or less
			// gives 1.
			percentage = Mathf.Clamp01(percentage);
			// A negative throttle becomes brake torque below: 6 m gives 1/3, so throttle -0.33 and
			// a brake of about 3333.
			throttleInput = percentage * -1f;
		} 
		else if (speedFromLastPassedWaypoint == 0)	// Not first lap
		{
			if (speed < aiDesiredSpeed)
				throttleInput = 1;
			else
				throttleInput = -1f;
		} else
		{
			// Adjust speed on waypoint maxspeed if needed
			if (speed < aiDesiredSpeed && speed < speedFromLastPassedWaypoint)
				throttleInput = 1.0f;
			else {
				// Brakes fully whenever the car is at or above its own desired speed or the last
				// waypoint's limit.
				throttleInput = -1f;
			}
		}

		steerInput = NavigateTowardsNextWaypoint();
		steerInput = Mathf.Clamp(steerInput, -1f, 1f);
		
		// Reduce speed at sharp steering turns
		if (Mathf.Abs(steerInput) > 0.3f && throttleInput > 0.1f) {
			// Only positive throttle is capped. For example, steer 0.5 at full throttle drives at
			// 0.1, while braking is left unchanged.
			throttleInput = 0.1f;
		}

		// Update vehicle engine
		if (throttleInput > 0) {
			// Brakes are released first, so Accelerate's own brake outside play is the one that
			// stays.
			Brake (0);
			Accelerate ();
		} else if (throttleInput < 0) {
			// Dettach wheels from engine when braking to not be forced forward
			frontLeftWheel.motorTorque  = 0;
			frontRightWheel.motorTorque = 0;
			rearLeftWheel.motorTorque   = 0;
			rearRightWheel.motorTorque  = 0;
			// Brake!
			Brake (10000 * System.Math.Abs(throttleInput));
		}
		else {
			// release engine and brakes
			frontLeftWheel.motorTorque  = 0;
			frontRightWheel.motorTorque = 0;
			rearLeftWheel.motorTorque   = 0;
			rearRightWheel.motorTorque  = 0;
			Brake (0);
		}


		// Update Vehicle steering
		steerAngle  = steerInput * maxSteerAngle;
		steerAngle = Mathf.Clamp(steerAngle, (-maxSteerAngle), maxSteerAngle);
		// Only the front wheels steer; steerInput 1 gives 35 degrees.
		frontLeftWheel.steerAngle  = steerAngle;
		frontRightWheel.steerAngle = steerAngle;
	}

	void DoRayTest() {
		// Only do ray test a few times a second
		if (Time.time - timeLastRayTest > 0.25f) {
			// Check for ahead car / obstacle, look for tag AICar
			forwardRay.origin 	   = gameObject.transform.position;
			// The ray starts at the car's pivot and follows its forward axis.
			forwardRay.direction   = gameObject.transform.forward;
			// Reset before each test, so the value returns to 1000 once no car is in range.
			closestDistanceToObstacle = 1000;
			// Fire raycast
			hitInfoForwardRay = Physics.RaycastAll(forwardRay , 10f);
			// Runs at most four times a second; the distance is kept between tests. The hits come in
			// no set order, so the nearest is kept.
			for(int i = 0; i < hitInfoForwardRay.Length; i++) {
				// Each hit is judged by its root object, so colliders on children of this car are
				// skipped. Only roots tagged AICar or Player count as obstacles.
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

	/// <summary>
	/// rpm times 360/60 gives degrees per second. At 60 rpm and a 0.02 s frame the model turns 7.2
	/// degrees. The collider's steer angle is used as the model's yaw.
	/// </summary>
	void UpdateWheelModelRotation(ref WheelCollider wheelCollider, ref Transform wheelModel, ref float wheelForwardRotation)
	{
		wheelForwardRotation = Mathf.Repeat(wheelForwardRotation+Time.deltaTime * wheelCollider.rpm * 360/60, 360);
		wheelModel.localRotation = Quaternion.Euler(wheelForwardRotation, wheelCollider.steerAngle, 0);
	}

	/// <summary>
	/// Measures how far each wheel's suspension is extended, as a fraction of suspensionDistance; a
	/// wheel off the ground counts as 1. For example, left 0.3 and right 0.7 with antiRoll 5000
	/// give -2000. The more compressed left side is then pushed up by 2000 and the right side down
	/// by 2000.
	/// </summary>
	void AntiRoll (WheelCollider leftWheel, WheelCollider rightWheel) 
	{
		float antiRollForceLeftWheel = 1.0f;
		float antiRollForceRightWheel = 1.0f;
		WheelHit leftWheelHit;
		WheelHit rightWheelHit;
		
		bool groundedLeft = leftWheel.GetGroundHit(out leftWheelHit);
		if(groundedLeft) {
			Vector3 localPoint = leftWheel.transform.InverseTransformPoint(leftWheelHit.point);
			antiRollForceLeftWheel = (-localPoint.y - leftWheel.radius) / leftWheel.suspensionDistance;
		} else {
			antiRollForceLeftWheel = 1f;
		}
		
		bool groundedRight = rightWheel.GetGroundHit(out rightWheelHit);
		if(groundedRight) {
			Vector3 localPoint = rightWheel.transform.InverseTransformPoint(rightWheelHit.point);
			antiRollForceRightWheel = (-localPoint.y - rightWheel.radius) / rightWheel.suspensionDistance;
		} else {
			antiRollForceRightWheel = 1f;
		}
		
		float totalAntiRollForce = (antiRollForceLeftWheel - antiRollForceRightWheel) * antiRoll;
		
		// Force is applied only where a wheel touches the ground.
		if(groundedLeft) {
			GetComponent<Rigidbody>().AddForceAtPosition(leftWheel.transform.up * -totalAntiRollForce,
			                                       leftWheel.transform.position);
		}
		
		if(groundedRight) {
			GetComponent<Rigidbody>().AddForceAtPosition(rightWheel.transform.up * totalAntiRollForce,
			                                       rightWheel.transform.position);
		} 
	}

	/// <summary>
	/// Returns the sine of the angle to the lane-shifted waypoint: a local target at (3, 0, 4)
	/// gives 0.6. Within 7 m of it, the car records the waypoint's speed limit, moves to the next
	/// one and may change lanes.
	/// </summary>
	float NavigateTowardsNextWaypoint()
	{
		float returnValue = 0f;
		if(wayPoints[currentWaypoint] != null)
		{
			// Drive towards middle of road
			Vector3 waypointPosition = transform.InverseTransformPoint(wayPoints[currentWaypoint].position + (wayPoints[currentWaypoint].right * aiPathOffset));
			returnValue = waypointPosition.x / waypointPosition.magnitude;

			// Uses the same lane-shifted target as the steering, and compares squared distances.
			if ((wayPoints[currentWaypoint].position + (wayPoints[currentWaypoint].right * aiPathOffset) - transform.position).sqrMagnitude < 49)	//7m
			{
				if (isDrivingForwardDirection)
				{
					// This limit caps speed in FixedUpdate until the next waypoint is passed.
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

	/// <summary>
	/// The ray reaches only 10 m, so closestDistanceToObstacle is either under 10 or 1000. The 30 m
	/// test therefore passes only when a car was seen. Lanes change at most once every 2 seconds.
	/// </summary>
	void PerformTakeOver()
	{
		if (closestDistanceToObstacle < 30 && Time.time - lastLaneChange > 2) {
			if(currentDrivingLane==-1 && GameGlobals.aiNumberOfLanes > 1)
				currentDrivingLane = 0;
			else if(currentDrivingLane==0 && GameGlobals.aiNumberOfLanes > 2)
				currentDrivingLane = 1;
			else if(currentDrivingLane==1)
				currentDrivingLane = 0;
			
			// With a lane width of 3, lane -1 gives -3, which is 3 m to the waypoint's left.
			aiPathOffset = currentDrivingLane * GameGlobals.aiLaneWidth;
			lastLaneChange = Time.time;

			Utils.DebugLog("AI Changing lane!");
		}
	}
	
	void SetPlayerCar(GameObject player)
	{
		// While this is null, Update never returns the car to the pool.
		playerCar = player;
	}

	void SetAISpawnHandler(GameObject spawnHandler)
	{
		aiSpawnHandler = spawnHandler;
	}

	void SetCurrentWayPoint(int waypointNumber)
	{
        currentWaypoint = waypointNumber;
    }

	void SetDrivingInForwardDirection(bool direction)
	{
		// When false, the car still steers at its current waypoint but never advances past it.
		isDrivingForwardDirection = direction;
	}

	void RestartAI () {
		// The shared counter makes cars restarted within the same second get different seeds.
		GameGlobals.aiRandomCounter++;
		// Setup random values for the start of the race
		UnityEngine.Random.seed = (int)Time.unscaledTime + GameGlobals.aiRandomCounter;
		aiDesiredSpeed = UnityEngine.Random.Range(GameGlobals.aiRandomSpeedMin, GameGlobals.aiRandomSpeedMax);
		aiOrgDesiredSpeed = aiDesiredSpeed;
		// The integer Range excludes its max: with three lanes this gives 0 to 2, minus 1, so -1
		// to 1.
		currentDrivingLane = UnityEngine.Random.Range(0, GameGlobals.aiNumberOfLanes) - 1;
		aiPathOffset = currentDrivingLane * GameGlobals.aiLaneWidth;
	}
	
	void OnDrawGizmos() {
	}

}
