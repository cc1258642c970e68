/*
 * Keeps a car in sync across a two-player Photon race and reports the result. The client that owns
 * the car streams its position, rotation, velocity and angular velocity through
 * OnPhotonSerializeView. On every other client the same component receives those values, turns off
 * the local vehicle simulation in Start, and each frame eases the rigidbody toward the received
 * state while spinning the wheel meshes by speed. When the owner's level reaches Finished, it
 * broadcasts the FinishedRace RPC once. The first such RPC a client handles fixes the winner in
 * GameGlobals, and on the master client it builds a result string and posts it with the SetScore
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class NetworkCarHandler : Photon.MonoBehaviour {

	[Header("Debugging")]
	public GameObject fakeCarNetworkPositionPrefab;
	/// <summary>
	/// Instance of the debug prefab. Update moves it to the raw received pose only when it is set,
	/// and nothing here creates it.
	/// </summary>
	GameObject fakeCarNetworkPositionObject;

	[Header("Wheels")]
	public Transform wheelFR;
	public Transform wheelFL;
	public Transform wheelRR;
	public Transform wheelRL;

	/// <summary>
	/// Last pose and motion read from the stream. OnPhotonSerializeView writes them and Update
	/// reads them on remote copies.
	/// </summary>
	private Vector3 networkPosition;
	private Quaternion networkRotation = Quaternion.identity;
	private Vector3 networkAngularVelocity;
	private Vector3 networkVelocity;

	/// <summary>
	/// Per-frame blend results between the current rigidbody state and the received network state.
	/// </summary>
	private Vector3 actualPosition;
	private Quaternion actualRotation = Quaternion.identity;
	private Vector3 actualAngularVelocity;
	private Vector3 actualVelocity;
	
	private Rigidbody myRigidBody;
	private float lastSynchronizationTime = 0f;
	private float syncDelay = 0f;
	private float syncTime = 0f;  
	private Vector3 localRigidbodyVelocity;
	private Vector3 differencePositionActualVSNetwork;
	
	private bool isBrakeLightsOn;
	private string playerMatchOutComeData = string.Empty;

	/// <summary>
	/// Local X axis that the wheel meshes spin around.
	/// </summary>
	private Vector3 rotationAxis = new Vector3(1,0,0);

	/// <summary>
	/// Scales the per-frame lerp fraction. Update raises or lowers it by 0.01 each frame depending
	/// on how far the car lags, and keeps it between 0.01 and 2.
	/// </summary>
	public float lerpSmoothness = 1.0f;
	
	void Start () {
		Utils.DebugLog("GameGlobals.gameType is "+GameGlobals.gameType);
		
		// Outside multiplayer, or while the main menu is loaded, the component disables itself, so
		// neither the remote smoothing nor the finish broadcast in Update runs.
		if (GameGlobals.gameType != GameGlobals.GameType.Multiplayer || Application.loadedLevelName == "MainMenu") {
			this.enabled = false; return;
		}
		
		myRigidBody = gameObject.GetComponent<Rigidbody>();
		if (photonView.isMine) {
		} else {
			// On a copy owned by another player, gravity, driving, input, tire effects, audio and
			// wheel colliders are switched off, so that only the received state moves the
			// rigidbody.
			myRigidBody.useGravity = false;
			gameObject.GetComponent<EVP.VehicleController>().enabled = false;
			gameObject.GetComponent<EVP.VehicleStandardInputFK>().enabled = false;
			gameObject.GetComponent<EVP.VehicleTireEffects>().enabled = false;
			gameObject.GetComponent<EVP.VehicleAudio>().enabled = false;
			
			foreach (WheelCollider wheelCollider in gameObject.GetComponentsInChildren<WheelCollider>()) {
				wheelCollider.enabled = false;
			}
			
			gameObject.tag = "NetworkCar";
			
			// Seeding the received pose with the spawn pose stops the first frames from pulling
			// the car toward the origin before any stream data has arrived.
			networkPosition = transform.position;
			networkRotation = transform.rotation;
			
			actualPosition = transform.position;
			actualRotation = transform.rotation;
		}
	}

	void Update () {
		if (photonView.isMine) {
			// The isFinishedCommandSent flag makes the owner broadcast at most once. The RPC
			// targets all clients, this one included.
			if (GameGlobals.levelState == GameGlobals.LevelState.Finished && !GameGlobals.isFinishedCommandSent) {
				photonView.RPC("FinishedRace", PhotonTargets.All, SystemInfo.deviceUniqueIdentifier);
				GameGlobals.isFinishedCommandSent = true;
			}
		} else {
			
			//lock the fakecar
			if (fakeCarNetworkPositionObject != null) {
				fakeCarNetworkPositionObject.transform.position = networkPosition;
				fakeCarNetworkPositionObject.transform.rotation = networkRotation;
			}

			// Each frame closes a fraction deltaTime × lerpSmoothness of the remaining gap. At 60
			// frames per second with smoothness 1, that is about 1.7 percent of the gap per frame.
			actualRotation = Quaternion.Lerp(transform.rotation,networkRotation,Time.deltaTime*lerpSmoothness);
			actualVelocity = Vector3.Lerp(myRigidBody.velocity, networkVelocity, Time.deltaTime*lerpSmoothness);
			actualAngularVelocity = Vector3.Lerp(myRigidBody.angularVelocity, networkAngularVelocity, Time.deltaTime*lerpSmoothness);
			myRigidBody.velocity = actualVelocity;
			myRigidBody.angularVelocity = actualAngularVelocity;
			myRigidBody.MoveRotation (actualRotation);

			//calculate streching to decide if car must move faster or not
			actualPosition = Vector3.Lerp(transform.position, networkPosition, Time.deltaTime*lerpSmoothness);
			// The gap is measured from the position before MovePosition, so it reflects how far
			// the copy trailed at the start of this frame.
			differencePositionActualVSNetwork = networkPosition - transform.position;
			myRigidBody.MovePosition(actualPosition);
			
			// A squared distance above 0.25 means the copy trails the received position by more
			// than 0.5 units, so the blend speeds up. Otherwise it slows down.
			if(differencePositionActualVSNetwork.sqrMagnitude > 0.25f) {
				lerpSmoothness += 0.01f;
			} else {
				lerpSmoothness -= 0.01f;
			}
			
			lerpSmoothness = Mathf.Clamp(lerpSmoothness,0.01f,2.0f);

			if (myRigidBody.velocity.sqrMagnitude > 0) {
				int rotationDir = 1;
				localRigidbodyVelocity = transform.InverseTransformDirection(myRigidBody.velocity);
				
				if (localRigidbodyVelocity.z > 0) {
					rotationDir = 1;
				} else {
					rotationDir = -1;
				}
				
				// The angle in degrees per frame grows with speed. At 10 units per second and a
				// 0.02 s frame it is 10 × 150 × 0.02 = 30 degrees. The sign follows whether the
				// car moves along its local forward axis.
				float rotationAngle = rotationDir * myRigidBody.velocity.magnitude * 150 * Time.deltaTime;
				wheelFR.Rotate(rotationAxis, rotationAngle);
				wheelFL.Rotate(rotationAxis, rotationAngle);
				wheelRR.Rotate(rotationAxis, rotationAngle);
				wheelRL.Rotate(rotationAxis, rotationAngle);
			}
		}
	}

	//Called when player AI has gone through all checkpoints
	[PunRPC]
	public void FinishedRace(string uniquePlayerID) {
		Utils.DebugLog("RPC FinishedRace received, state isFinishedCommandReceived "+GameGlobals.isFinishedCommandReceived+" Tag:"+gameObject.tag);
		// Only the first call on a client counts. It stores the winner's device ID and sets both
		// finished flags, and any later calls only log.
		if (!GameGlobals.isFinishedCommandReceived) {
			Utils.DebugLog("RPC first time received");
			GameGlobals.multiplayerWinnerUniqueID = uniquePlayerID;
			GameGlobals.isFinishedCommandReceived = true;

			Utils.DebugLog("Winner: " + uniquePlayerID);
			Utils.DebugLog("This id: " + SystemInfo.deviceUniqueIdentifier);
			GameGlobals.isFinishedCommandSent = true;

			//quick hack to make sure next scene is loaded immediately
			GameGlobals.levelState = GameGlobals.LevelState.Finished;

			//only master client needs to send multiplayer result
			if (PhotonNetwork.isMasterClient) {
				//post multiplayer result :)
				
				if (SystemInfo.deviceUniqueIdentifier == uniquePlayerID) {
					// Master as winner: each player record is wrapped in pipes with
					// semicolon-separated key=value fields. The winner gets 2 points and the loser
					// -1, and the else branch swaps the points.
					playerMatchOutComeData = string.Empty;
					playerMatchOutComeData += 
						"|playerName=" + PlayerPrefs.GetString("playerName") + ";playerUniqueID=" + SystemInfo.deviceUniqueIdentifier + ";playerPoints="+2+";countryCode="+PlayerPrefs.GetString("CountryCode")+"|"
							+	"|playerName=" + GameGlobals.onlineOpponentName1 + ";playerUniqueID=" + GameGlobals.onlineOpponentUniqueID1 + ";playerPoints="+(-1)+";countryCode="+GameGlobals.onlineOpponentCountry1+"|";
					Utils.DebugLog("Server won! ");
					Utils.DebugLog("Own uniqueID="+SystemInfo.deviceUniqueIdentifier);
					Utils.DebugLog("Other uniqueID="+GameGlobals.onlineOpponentUniqueID1);
				} else {
					playerMatchOutComeData = string.Empty;
					playerMatchOutComeData += 
					"|playerName=" + PlayerPrefs.GetString("playerName") + ";playerUniqueID=" + SystemInfo.deviceUniqueIdentifier + ";playerPoints="+(-1)+";countryCode="+PlayerPrefs.GetString("CountryCode")+"|"
							+	"|playerName=" + GameGlobals.onlineOpponentName1 + ";playerUniqueID=" + GameGlobals.onlineOpponentUniqueID1 + ";playerPoints="+2+";countryCode="+GameGlobals.onlineOpponentCountry1+"|";
					Utils.DebugLog("Server lost! ");
					Utils.DebugLog("Own uniqueID="+SystemInfo.deviceUniqueIdentifier);
					Utils.DebugLog("Other uniqueID="+GameGlobals.onlineOpponentUniqueID1);
				}
				// The post runs as a coroutine, so the frame is not held while the request
				// completes.
				StartCoroutine("SetScore");
			}
		} else {
			 Utils.DebugLog("RPC already received, ignoring it!");
		}
	}

	public void OnPhotonSerializeView(PhotonStream photonStream, PhotonMessageInfo photonMessageInfo) {

		if (Application.loadedLevelName == "MainMenu") {
			return;
		}
		
		// The write order (position, rotation, angular velocity, velocity) must match the read
		// order below, because values are read back by their position in the stream.
		if (photonStream.isWriting) {
			//send data
			photonStream.SendNext(transform.position);
			photonStream.SendNext(transform.rotation);
			photonStream.SendNext(myRigidBody.angularVelocity);
			photonStream.SendNext(myRigidBody.velocity);
		}
		else {
			//read and apply data
			networkPosition = (Vector3) photonStream.ReceiveNext();
			networkRotation = (Quaternion) photonStream.ReceiveNext();
			networkAngularVelocity = (Vector3) photonStream.ReceiveNext();
			networkVelocity = (Vector3) photonStream.ReceiveNext();
		}
	}

	private IEnumerator SetScore() {
		Utils.DebugLog("SetScore started!");
		Utils.DebugLog("Score reported: " + playerMatchOutComeData);
		WWWForm form = new WWWForm();

		form.AddField("gameName", GameGlobals.gameName);
		form.AddField("data", playerMatchOutComeData);

		WWW wwwRequest = new WWW("http://www.scoreboard.example/API_General.asmx/SetRankDataAddative?randValue="+Random.Range(0,10000), form);
		yield return wwwRequest;
		
		// An empty error string means the post succeeded. Failures are only logged and not
		// retried.
		if (string.IsNullOrEmpty(wwwRequest.error)) {
			Utils.DebugLog("WWW Set score multiplayer Result:" + wwwRequest.text);
		} else {
			Utils.DebugLogError("WWW Set score multiplayer Result:" + wwwRequest.error);
		}
	}
}
