/*
 * Spawns the local player's car at this spawn point. Awake destroys points whose reversed flag
 * does not match the current mode, so only the fitting points remain. Start then creates the car
 * chosen in PlayerPrefs, through Photon in multiplayer and from Resources otherwise, and stores
 * the local car as GameGlobals.playerCar.
 */
using UnityEngine;

public class PlayerSpawnHandler : MonoBehaviour {

	public bool isReversedSpawnPoint;

	void Awake () {

		//disable non used spawn points
		if (GameGlobals.isPlayingReversedMode && !isReversedSpawnPoint) {
			Destroy(gameObject);
		}

		if (!GameGlobals.isPlayingReversedMode && isReversedSpawnPoint) {
			Destroy(gameObject);
		}
	}

	void Start() {
		GameObject spawnedCar = null;
		if (GameGlobals.gameType == GameGlobals.GameType.Multiplayer) {


			// The non-master player spawns 3 units to the point's right, so the two cars do not
			// start in the same spot.
			if (!PhotonNetwork.isMasterClient) {
				//move the spawnpoint a little bit away
				transform.position = 
					transform.position + (transform.right * 3);
			}

			spawnedCar = PhotonNetwork.Instantiate(GetCarResourceName(), transform.position, transform.rotation, 0);
			//assing it as our main car if created by us!
			if (Extensions.GetPhotonView(spawnedCar).isMine) {
				GameGlobals.playerCar = spawnedCar;
			}
		} else {
			spawnedCar = (GameObject)Object.Instantiate(Resources.Load(GetCarResourceName(), typeof(GameObject)), transform.position, transform.rotation);
			GameGlobals.playerCar = spawnedCar;

		}

		Utils.DebugLog("Player spawned at: "+transform.position);
    }

	void Update () {
	
	}

	void OnDrawGizmos () {
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position,1);
	}

	private string GetCarResourceName() {
		// This resource name is used when no car has been selected.
		string carResourceName = "EDY_MiniCooper";
		//load default for free
		if (PlayerPrefs.HasKey("SelectedCar")) {
			carResourceName = Cars.FriendlyCarNameToObjectName(PlayerPrefs.GetString("SelectedCar"));
		}
		return carResourceName;
	}
}
