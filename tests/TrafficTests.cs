/*
 * Checks traffic and race AI by running scenes through the host and reading car state, often
 * through private fields and methods reached by reflection. Traffic cars come from a fixed pool
 * and are told apart by tag: active cars carry AICar and idle ones AICar_Available, all named
 * AICar(Clone), and the spawn handler moves cars between the two. Several tests deactivate and
 * retag cars themselves to empty the road. They then watch what the handler spawns or recycles,
 * and how the AI brakes, changes lane and follows waypoints.
 */
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

public class TrafficTests : HostTest
{
	/// <summary>
	/// Matching on the pool name leaves out the player car and the race AI.
	/// </summary>
	static GameObject[] Cars(string tag) => Engine.SceneObjects.Where(g => g.tag == tag && g.name == "AICar(Clone)").ToArray();
	/// <summary>
	/// Reads an instance field, public or not, and casts it to T; a wrong name fails with an
	/// exception.
	/// </summary>
	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(o);

	[Fact]
	public void Job9_TrafficFillsThePoolDrivesTheWaypointsAndRaceAIDrives()
	{
		Start("RoundHill");
		Play("wait 0.1");
		GameObject[] active = Cars("AICar");
		// Active and idle cars together always make up the pool of 20.
		Assert.Equal(20, active.Length + Cars("AICar_Available").Length);
		Assert.NotEmpty(active);
		Vector3 player = GameGlobals.playerCar.transform.position;
		foreach (GameObject car in active)
		{
			// Every spawned car sits at least 15 m from the player, and no two are within 1 m of
			// each other; comparing squared lengths avoids square roots.
			Assert.True((car.transform.position - player).sqrMagnitude >= 15f * 15f);
			Assert.DoesNotContain(active, other => other != car && (other.transform.position - car.transform.position).sqrMagnitude < 1f);
		}
		// Before the start, a car that would drive is held by its brakes.
		Assert.Equal(100f, active.Select(c => c.GetComponent<AI_BasicCar>()).First(a => a.throttleInput > 0f).frontLeftWheel.brakeTorque);

		// After 8 s the cars are driving: the first one goes faster than 20, with a desired speed
		// inside the global random range.
		Play("wait 8");
		AI_BasicCar ai = Cars("AICar").First().GetComponent<AI_BasicCar>();
		Assert.True(ai.speed > 20f);
		Assert.True(ai.aiDesiredSpeed >= GameGlobals.aiRandomSpeedMin && ai.aiDesiredSpeed <= GameGlobals.aiRandomSpeedMax);
		// Takes a snapshot of each car's waypoint index; 5 s later, at least one car that is still
		// active must have moved on.
		var waypoints = Cars("AICar").ToDictionary(c => c, c => Field<int>(c.GetComponent<AI_BasicCar>(), "currentWaypoint"));
		Play("wait 5");
		Assert.Contains(waypoints, p => p.Key.activeSelf && Field<int>(p.Key.GetComponent<AI_BasicCar>(), "currentWaypoint") != p.Value);
		Assert.Empty(Faults);

		// On the race track the race AI gets 3 s to show throttle or speed and to cover more than
		// 5 m.
		Play("load RaceTrackWide", "wait 5.5");
		AI_RaceCar_Edy race = Active("RaceAI1").GetComponent<AI_RaceCar_Edy>();
		Vector3 start = race.transform.position;
		Play("wait 3");
		Assert.True(race.throttleInput > 0f || race.speed > 0f);
		Assert.True((race.transform.position - start).magnitude > 5f);
		// A car right ahead: it brakes and lets go of the throttle.
		for (int f = 0; f < 15; f++)
		{
			// Putting the player 5 m ahead again every 0.02 s for 15 frames keeps the obstacle in
			// place while the race car moves.
			GameGlobals.playerCar.transform.position = race.transform.position + race.transform.forward * 5f;
			Play("wait 0.02");
		}
		EVP.VehicleController controller = race.GetComponent<EVP.VehicleController>();
		Assert.True(controller.brakeInput > 0f);
		Assert.Equal(0f, controller.throttleInput);

		// In multiplayer the loaded level has no race AI.
		GameGlobals.gameType = GameGlobals.GameType.Multiplayer;
		Play("load RaceTrackWide", "wait 0.1");
		Assert.Null(Active("RaceAI1"));
	}

	[Fact]
	public void SpawnsKeepTheirDistanceFromThePlayerAndFromOtherCars()
	{
		Start("RoundHill");
		Play("wait 0.1");
		// After the warm-up, a spawn needs the global distance from the player.
		GameObject[] active = Cars("AICar");
		// Deactivating and retagging every active car empties the road while the pool stays full,
		// and moving the player to the origin makes spawn distances easy to check.
		foreach (GameObject car in active) car.SetActive(false);
		foreach (GameObject car in active) car.tag = "AICar_Available";
		GameGlobals.playerCar.transform.position = Vector3.zero;
		Play("wait 2");
		foreach (GameObject car in Cars("AICar"))
			Assert.True(car.transform.position.sqrMagnitude >= GameGlobals.aiMinSpawnDistanceSqr - 1f);
		GameObject[] spawned = Cars("AICar");
		Assert.NotEmpty(spawned);
		foreach (GameObject car in spawned)
			Assert.DoesNotContain(spawned, other => other != car && (other.transform.position - car.transform.position).sqrMagnitude < 20f * 20f - 1f);
	}

	[Fact]
	public void ACarSpawnedAtTheSecondToLastWaypointFacesTheLast()
	{
		Start("RoundHill");
		Play("wait 0.1");
		AISpawnHandler handler = Active("AISpawnHandler").GetComponent<AISpawnHandler>();
		foreach (GameObject car in Cars("AICar")) { car.SetActive(false); car.tag = "AICar_Available"; }
		Waypoint[] all = Field<Waypoint[]>(handler, "wayPoints");
		Waypoint beforeLast = all[all.Length - 2], last = all[all.Length - 1];
		// Three waypoints, the first across the track; only the middle one is free, a car stands at the last.
		typeof(AISpawnHandler).GetField("wayPoints", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(handler, new[] { all[all.Length / 2], beforeLast, last });
		GameObject blocker = Cars("AICar_Available")[0];
		blocker.SetActive(true);
		blocker.tag = "AICar";
		blocker.transform.position = last.position;
		// With a spawn distance of zero, the player's position plays no part.
		GameGlobals.aiMinSpawnDistanceSqr = 0f;
		// Calls the private spawn method up to 50 times and stops once a second car is active, so
		// a call that places nothing doesn't fail the test.
		for (int i = 0; i < 50 && Cars("AICar").Length < 2; i++)
			typeof(AISpawnHandler).GetMethod("SpawnAIcar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(handler, null);
		GameObject spawned = Cars("AICar").Single(c => c != blocker);
		Assert.True((spawned.transform.position - beforeLast.position).sqrMagnitude < 0.01f);
		// The new car sits on the free waypoint and faces along the line to the next one; a dot
		// product above 0.99 means within about 8 degrees.
		Assert.True(Vector3.Dot(spawned.transform.forward, (last.position - beforeLast.position).normalized) > 0.99f);
	}

	[Fact]
	public void CarsFarFromThePlayerGoBackToThePool()
	{
		Start("RoundHill");
		Play("wait 0.1");
		GameObject car = Cars("AICar").First();
		// Moving the player 300 m away leaves the car too far off; one 0.05 s wait is enough for
		// it to be deactivated, retagged and counted out.
		GameGlobals.playerCar.transform.position = car.transform.position + new Vector3(300f, 0, 0);
		int active = Field<int>(Active("AISpawnHandler").GetComponent<AISpawnHandler>(), "activeAIcars");
		Play("wait 0.05");
		Assert.False(car.activeSelf);
		Assert.Equal("AICar_Available", car.tag);
		Assert.True(Field<int>(Active("AISpawnHandler").GetComponent<AISpawnHandler>(), "activeAIcars") < active);
	}

	[Fact]
	public void ACarAheadBrakesTheCarBehindHarderTheCloserItIs()
	{
		Start("RoundHill");
		Play("wait 6");
		GameObject[] cars = Cars("AICar");
		GameObject behind = cars[0], ahead = cars[1];
		// A car placed 8 m ahead and facing the same way falls in the asserted 2 to 10 m obstacle
		// range, so the car behind brakes and its motor torque drops to 0.
		ahead.transform.position = behind.transform.position + behind.transform.forward * 8f;
		ahead.transform.rotation = behind.transform.rotation;
		Play("wait 0.3");
		AI_BasicCar ai = behind.GetComponent<AI_BasicCar>();
		Assert.InRange(ai.closestDistanceToObstacle, 2f, 10f);
		Assert.True(ai.throttleInput < 0f);
		Assert.True(ai.frontLeftWheel.brakeTorque > 0f);
		Assert.Equal(0f, ai.frontLeftWheel.motorTorque);

		// Right behind it, under 3 m, and another car farther on: full brake, whatever order the hits come in.
		ahead.transform.position = behind.transform.position + behind.transform.forward * 3f;
		cars[2].transform.position = behind.transform.position + behind.transform.forward * 8f;
		cars[2].transform.rotation = behind.transform.rotation;
		Play("wait 0.3");
		Assert.True(ai.closestDistanceToObstacle < 3f);
		// Under 3 m gives throttle -1 and the full 10000 brake torque, even though the farther car
		// is seen as well.
		Assert.Equal(-1f, ai.throttleInput);
		Assert.Equal(10000f, ai.frontLeftWheel.brakeTorque);
	}

	/// <summary>
	/// Each case gives the number of lanes, the starting lane and the expected lane: one lane keeps
	/// -1, two lanes move -1 to 0 and keep 0, and three lanes move 0 to 1 and 1 back to 0.
	/// </summary>
	[Theory]
	[InlineData(1, -1, -1)]
	[InlineData(2, -1, 0)]
	[InlineData(3, 0, 1)]
	[InlineData(3, 1, 0)]
	[InlineData(2, 0, 0)]
	public void LaneChangesFollowTheLaneCycle(int lanes, int from, int to)
	{
		Start("RoundHill");
		Play("wait 6");
		GameGlobals.aiNumberOfLanes = lanes;
		AI_BasicCar ai = Cars("AICar").First().GetComponent<AI_BasicCar>();
		ai.currentDrivingLane = from;
		// Gives the car an obstacle at 20 m and a last lane change at -10, then invokes the
		// private take-over method directly.
		ai.closestDistanceToObstacle = 20f;
		ai.lastLaneChange = -10f;
		typeof(AI_BasicCar).GetMethod("PerformTakeOver", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(ai, null);
		Assert.Equal(to, ai.currentDrivingLane);
		// The path offset is the lane times the lane width, so lane 1 sits one width to the right
		// of the waypoint line and lane -1 one width to the left.
		Assert.Equal(to * GameGlobals.aiLaneWidth, Field<float>(ai, "aiPathOffset"));
	}

	[Fact]
	public void PassingTheLastWaypointWrapsToTheFirstAndTakesItsSpeedCap()
	{
		Start("RoundHill");
		Play("wait 6");
		AI_BasicCar ai = Cars("AICar").First().GetComponent<AI_BasicCar>();
		Waypoint last = Active("Waypoint" + (Scenes.WaypointCount - 1)).GetComponent<Waypoint>();
		// Setting the current waypoint to the last one and placing the car on it at its lane
		// offset makes it pass that waypoint in the next frame. The index then wraps to 0, and the
		// speed cap taken is the passed waypoint's 33.
		last.maxSpeed = 33f;
		ai.SendMessage("SetCurrentWayPoint", Scenes.WaypointCount - 1);
		ai.transform.position = last.position + last.right * Field<float>(ai, "aiPathOffset");
		Play("wait 0.05");
		Assert.Equal(0, Field<int>(ai, "currentWaypoint"));
		Assert.Equal(33f, Field<float>(ai, "speedFromLastPassedWaypoint"));
	}
}
