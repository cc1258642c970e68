// Stand-in for Photon PUN and ExitGames' Hashtable: the types and members that src/ uses. Until a
// game server is reached (STUBS_PHOTON), the client is offline: connecting fails, RPCs go nowhere,
// and this player owns every view.
using System;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	public class Hashtable : System.Collections.Hashtable { }
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => GetComponent<PhotonView>();
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }
public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

public class TypedLobby { }

public class RoomOptions
{
	public int maxPlayers;
}

public class Room
{
	public string name;
	public bool open = true;
	public int maxPlayers;
}

public class PhotonPlayer
{
	public int ID;
	public string name = "";
	public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
	public bool isLocal;

	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable properties)
	{
		foreach (System.Collections.DictionaryEntry e in properties) customProperties[e.Key] = e.Value;
	}
}

public struct PhotonMessageInfo { }

public class PhotonStream
{
	readonly System.Collections.Generic.Queue<object> data = new System.Collections.Generic.Queue<object>();
	public bool isWriting { get; }
	public PhotonStream(bool write) { isWriting = write; }
	public void SendNext(object obj) => data.Enqueue(obj);
	public object ReceiveNext() => data.Dequeue();
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	public int ownerId;
	public bool isMine => !PhotonNetwork.connected || ownerId == 0 || ownerId == PhotonNetwork.player.ID;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.inRoom) { Debug.LogWarning("RPC " + methodName + " not sent: not in a room"); return; }
	}
}

public static class Extensions
{
	public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}

public static class PhotonNetwork
{
	public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
	public static PhotonPlayer player { get; } = new PhotonPlayer { isLocal = true };
	public static PhotonPlayer[] otherPlayers { get; } = new PhotonPlayer[0];
	public static Room room { get; }
	public static bool connected { get; }
	public static bool inRoom => room != null;
	public static bool isMasterClient => inRoom && false;
	public static double time => Time.unscaledTime;

	public static int GetPing() => 0;

	public static bool ConnectUsingSettings(string gameVersion)
	{
		Debug.LogWarning("PUN: cannot connect, no game server set (STUBS_PHOTON)");
		return false;
	}

	public static void Disconnect() { }
	public static bool JoinRandomRoom() => false;
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => false;
	public static void LoadLevel(string levelName) => Application.LoadLevel(levelName);

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": not in a room");
		return null;
	}
}
