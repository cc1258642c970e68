/*
 * In lap time trial games outside the main menu, keeps a fixed pool of AI cars instantiated from
 * random prefabs and activates them one by one at random waypoints. Start finds the player,
 * gathers the waypoints and builds the inactive pool. Update either fills the map in a one-time
 * warmup or spawns one car per spawn interval. SpawnAIcar rejects waypoints too close to the
 * player or to active cars, then places and configures the first available car. The activeAIcars
 * counter is shared by Update, SpawnAIcar and AICarDestroyed.
 */
using UnityEngine;

public class AISpawnHandler : MonoBehaviour {

	public GameObject[] aiCarsToUse;
	Transform[] aiPaths;

	public Camera activeCamera;

	private float minAISpawnDistance = 0.0f;
	private float aiSpawnRate;

	/// <summary>
	/// Cars here are only activated and deactivated, never created again; the tag AICar_Available
	/// marks free cars and AICar marks cars in use.
	/// </summary>
	private GameObject[] aiCarPool;

	/// <summary>
	/// Counts spawn calls that passed the distance checks; Update stops spawning once it reaches
	/// pool length minus one.
	/// </summary>
	private int activeAIcars = 0;

	private float timeLastSpawnedAIcar;

    private int numberOfAICarsToUse;

	private GameObject playerGameObject;

	public Transform wayPointRoot;

	private Waypoint[] wayPoints;
    private int warmUpState = -1; // -1 = Warmup has not begun
    void Awake()
    {

    }
	void Start ()
    {
		Utils.DebugLog("AI SpawnHandler Start");
		// Seeds Unity's random generator from the current millisecond, so spawn choices differ
		// between runs.
		Random.seed = System.DateTime.Now.Millisecond;
		if(GameGlobals.gameType != GameType.LapTimeTrial)
		{
			Utils.DebugLog("GameMode: " + GameGlobals.gameType + " will not use AI cars, destroying AISpawnHander");
			GameObject.Destroy(this);
		}

		playerGameObject = GameObject.FindGameObjectWithTag("Player");
        numberOfAICarsToUse = GameGlobals.aiNumberOfCarsToSpawn;
        aiSpawnRate = GameGlobals.aiSpawnRate;
		if(GameGlobals.isMainMenuActive == false)
        {
            GameObject waypointRootObj = GameObject.Find("AIWayPointRoot");
            if (waypointRootObj == null)
            {
                GameObject.Destroy(this);
                return;
            }
			wayPointRoot = waypointRootObj.transform; 
			// Waypoints come back in child hierarchy order, which SpawnAIcar treats as route
			// order.
			wayPoints = wayPointRoot.GetComponentsInChildren<Waypoint>();

			// create pool of AI cars

			aiCarPool = new GameObject[numberOfAICarsToUse];
        
			for(int i = 0; i < numberOfAICarsToUse; i++)
			{
				int aiCarIndex = Random.Range(0, aiCarsToUse.Length);
				// Each car is parked far away and spaced 10 apart on x; for example, i = 3 is
				// placed at (30, 1, 10000) and then deactivated.
				GameObject aiCar = (GameObject)GameObject.Instantiate(aiCarsToUse[aiCarIndex], new Vector3(i * 10, 1, 10000), Quaternion.identity);
				aiCar.SetActive(false);
				aiCar.tag = "AICar_Available";
				aiCarPool[i] = aiCar;	
                Utils.DebugLog("Created AI car");
			}
		}
       
	}

	void Update ()
    {
		if(GameGlobals.isMainMenuActive == false)
		{
			if(aiCarPool != null)
			{
                // Warmup runs once, in a single frame: one spawn attempt per pool slot while
                // warmUpState is still -1, so the closer 15 m limit applies.
                if (warmUpState == -1  && GameGlobals.bUseAIWarmup == true)
                {
                    Utils.DebugLog("AI Warmup");
                    // fill map with ai
                    for (int i = 0; i < aiCarPool.Length; i++)
                    {
                        SpawnAIcar();
                    }
                    warmUpState++;
                }
				else if (Time.time - timeLastSpawnedAIcar > aiSpawnRate && activeAIcars < (aiCarPool.Length-1))
                {
                    SpawnAIcar();
                    warmUpState++;
                }
			}
		}
	}

	void SpawnAIcar()
    {
        // All distances are compared squared, so aiMinSpawnDistanceSqr must already be squared.
        float spawnMinSqrd = GameGlobals.aiMinSpawnDistanceSqr;
        if (warmUpState == -1)
        {
            spawnMinSqrd = 15.0f * 15.0f; // Close spawn distance
        }
        bool bDrivingForward = true;

        // The upper bound is exclusive and the lower is 1, so waypoint 0 is never a spawn point;
        // with 10 waypoints the result is 1 to 9.
        int randomWaypoint = Random.Range(1, wayPoints.Length);

        Vector3 distanceToPlayerSqrd = playerGameObject.transform.position - wayPoints[randomWaypoint].position;

		if(distanceToPlayerSqrd.sqrMagnitude < spawnMinSqrd)
		{
			return;
		}
        // if other ai cars are too close don't spawn...
        for (int i = 0; i < aiCarPool.Length; ++i)
        {
            if (aiCarPool[i].gameObject.activeInHierarchy)
            {
                Vector3 distanceToOtherCarSqrd = wayPoints[randomWaypoint].position - aiCarPool[i].gameObject.transform.position;

                // 20 meters
                if (distanceToOtherCarSqrd.sqrMagnitude < 20.0f * 20.0f)
                {
                    return;
                }
            }
        } 

		// Uses the first pooled car still tagged as available.
		foreach (GameObject car in aiCarPool) 
		{
			if(car.tag == "AICar_Available")
			{
				
				car.SetActive(true);
				car.transform.position = wayPoints[randomWaypoint].position;
                Vector3 waypointDirection = Vector3.zero;
                // The route loops: the last waypoint faces waypoint 0. With 10 waypoints, index 9 faces
                // waypoint 0.
                if (randomWaypoint + 1 < wayPoints.Length)
                {
                    waypointDirection = wayPoints[randomWaypoint + 1].position;
                }
                else
                {
                    waypointDirection = wayPoints[0].position;
                }
                car.transform.LookAt(waypointDirection); 
				car.tag = "AICar"; // change the tag since no longer available in pool
				// Clears motion left over from the car's previous run.
				car.GetComponent<Rigidbody>().velocity = Vector3.zero;
                car.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				// These messages set up the car's own scripts; by default Unity logs an error if
				// no receiver exists on the car.
				car.SendMessage("SetPlayerCar", playerGameObject);
				car.SendMessage("SetAISpawnHandler", gameObject);
				car.SendMessage("SetCurrentWayPoint", randomWaypoint);
				car.SendMessage("SetDrivingInForwardDirection", bDrivingForward);

                //mat color
                car.SendMessage("ChangeColor");
                car.SendMessage("RestartAI");

				break;
			}
		}
		timeLastSpawnedAIcar = Time.time;
		activeAIcars++;
	}

	void AICarDestroyed()
	{
		// The guard keeps the count from going below zero.
		if(activeAIcars > 0)
		{
			activeAIcars--;
		}
	}

}
