// Stand-in for Photon PUN and ExitGames' Hashtable: a real client of the stand-in game server at
// STUBS_PHOTON (127.0.0.1:PORT; see stubs/Server/GameServer.cs), one JSON message a line over TCP.
// Messages are handled in the frame loop, and callbacks reach the scene's scripts by name, as PUN's
// do. Unset, connecting fails; offline, RPCs go nowhere and this player owns every view.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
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

public enum PhotonTargets { All, Others, MasterClient }
public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

public class TypedLobby { }

public class RoomOptions
{
	public int maxPlayers;
}

public class Room
{
	public string name;
	public int maxPlayers;
	bool isOpen = true;

	/// <summary>A closed room takes no one through a random join; the change goes to the server.</summary>
	public bool open
	{
		get => isOpen;
		set { isOpen = value; PhotonNetwork.Send(new JsonObject { ["op"] = "roomOpen", ["open"] = value }); }
	}

	internal Room(string name, int maxPlayers, bool open) { this.name = name; this.maxPlayers = maxPlayers; isOpen = open; }
}

public class PhotonPlayer
{
	public int ID;
	public bool isLocal;
	string playerName = "";
	public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

	/// <summary>The local player's name is sent to the server, so the others see it.</summary>
	public string name
	{
		get => playerName;
		set { playerName = value; if (isLocal) PhotonNetwork.Send(new JsonObject { ["op"] = "name", ["name"] = value }); }
	}

	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable properties)
	{
		foreach (System.Collections.DictionaryEntry e in properties) customProperties[e.Key] = e.Value;
		if (isLocal) PhotonNetwork.Send(new JsonObject { ["op"] = "props", ["props"] = PhotonNetwork.Props(properties) });
	}

	internal static PhotonPlayer From(JsonNode p)
	{
		var player = new PhotonPlayer { ID = (int)p["id"], playerName = (string)p["name"] };
		foreach (var e in p["props"].AsObject()) player.customProperties[e.Key] = (string)e.Value;
		return player;
	}
}

/// <summary>
/// This carries no sender or timestamp, unlike PUN's PhotonMessageInfo.
/// </summary>
public struct PhotonMessageInfo { }

public class PhotonStream
{
	internal readonly Queue<object> data = new Queue<object>();
	public bool isWriting { get; }
	public PhotonStream(bool write) { isWriting = write; }
	public void SendNext(object obj) => data.Enqueue(obj);
	public object ReceiveNext() => data.Dequeue();
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	/// <summary>The same on every client: fixed for a scene's views, owner * 1000 + n for instantiated ones.</summary>
	public int viewID;
	/// <summary>0 for a scene's views, which the master client controls.</summary>
	public int ownerId;
	public bool isMine => !PhotonNetwork.connected || (ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID);

	/// <summary>Calls the [PunRPC] method of that name on this view's object on the target clients.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.inRoom) { Debug.LogWarning("RPC " + methodName + " not sent: not in a room"); return; }
		PhotonNetwork.Send(new JsonObject
		{
			["op"] = "rpc", ["view"] = viewID, ["method"] = methodName, ["target"] = target.ToString(),
			["level"] = Application.loadedLevelName, ["args"] = new JsonArray(parameters.Select(PhotonNetwork.Encode).ToArray()),
		});
	}
}

public static class Extensions
{
	public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}

public static class PhotonNetwork
{
	static TcpClient client;
	static StreamWriter writer;
	static readonly ConcurrentQueue<JsonNode> inbox = new ConcurrentQueue<JsonNode>();
	static readonly List<JsonNode> waiting = new List<JsonNode>();
	static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	static double serverTimeAtSync;
	static float localTimeAtSync;
	static int ping, lastViewNumber;
	static float lastSerialize;
	static bool hooked;

	public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer { isLocal = true };
	public static PhotonPlayer[] otherPlayers => players.Where(p => p.ID != player.ID).ToArray();
	public static Room room { get; private set; }
	public static bool connected => client != null;
	public static bool inRoom => room != null;
	/// <summary>The room's first player.</summary>
	public static bool isMasterClient => inRoom && players.Count > 0 && players[0].ID == player.ID;
	/// <summary>The game server's clock, the same for every client.</summary>
	public static double time => serverTimeAtSync + (Time.realtimeSinceStartup - localTimeAtSync);

	/// <summary>
	/// The ping is measured once, on connecting; PUN keeps updating it.
	/// </summary>
	public static int GetPing() => ping;

	public static bool ConnectUsingSettings(string gameVersion)
	{
		string address = Environment.GetEnvironmentVariable("STUBS_PHOTON");
		try
		{
			string[] hostPort = address.Split(':');
			client = new TcpClient(hostPort[0], int.Parse(hostPort[1])) { NoDelay = true };
		}
		catch (Exception e)
		{
			Debug.LogWarning("PUN: cannot connect to the game server (STUBS_PHOTON=" + address + "): " + e.Message);
			client = null;
			return false;
		}
		writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
		var reader = new StreamReader(client.GetStream());
		var mine = client;
		new System.Threading.Thread(() =>
		{
			try { string line; while ((line = reader.ReadLine()) != null) inbox.Enqueue(JsonNode.Parse(line)); }
			catch (Exception) { }
			inbox.Enqueue(new JsonObject { ["op"] = "closed", ["client"] = mine.GetHashCode() });
		}) { IsBackground = true }.Start();
		if (!hooked) { Stubs.Engine.FrameHooks += Dispatch; hooked = true; }
		Send(new JsonObject { ["op"] = "connect", ["version"] = gameVersion, ["sent"] = Time.realtimeSinceStartup });
		return true;
	}

	public static void Disconnect()
	{
		if (client == null) return;
		client.Close();
		client = null;
		room = null;
		players.Clear();
		waiting.Clear();
		while (inbox.TryDequeue(out _)) { }
	}

	public static bool JoinRandomRoom() => Send(new JsonObject { ["op"] = "joinRandom" });
	/// <summary>
	/// The lobby argument is ignored, whereas PUN creates the room in that lobby.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) =>
		Send(new JsonObject { ["op"] = "create", ["name"] = roomName, ["maxPlayers"] = roomOptions?.maxPlayers ?? 0 });

	/// <summary>Messages for another scene wait until this client has loaded it.</summary>
	public static void LoadLevel(string levelName) => Application.LoadLevel(levelName);

	/// <summary>The prefab made here and on every other client, owned by this one.</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (!inRoom) { Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": not in a room"); return null; }
		int view = player.ID * 1000 + ++lastViewNumber;
		Send(new JsonObject { ["op"] = "instantiate", ["prefab"] = prefabName, ["view"] = view, ["owner"] = player.ID, ["level"] = Application.loadedLevelName, ["pos"] = Encode(position), ["rot"] = Encode(rotation) });
		return Make(prefabName, position, rotation, view, player.ID);
	}

	static GameObject Make(string prefabName, Vector3 position, Quaternion rotation, int view, int owner)
	{
		var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
		PhotonView pv = go.GetPhotonView();
		pv.viewID = view;
		pv.ownerId = owner;
		return go;
	}

	internal static bool Send(JsonObject message)
	{
		if (client == null) return false;
		try { writer.WriteLine(message.ToJsonString()); return true; }
		catch (Exception e) { Debug.LogWarning("PUN: send failed: " + e.Message); return false; }
	}

	internal static JsonObject Props(System.Collections.Hashtable properties)
	{
		var o = new JsonObject();
		foreach (System.Collections.DictionaryEntry e in properties) o[e.Key.ToString()] = e.Value?.ToString();
		return o;
	}

	/// <summary>
	/// Only these types can be sent; PUN also sends bytes, longs, arrays and hashtables, which
	/// throw here.
	/// </summary>
	internal static JsonNode Encode(object value) => value switch
	{
		Vector3 v => new JsonObject { ["v3"] = new JsonArray(v.x, v.y, v.z) },
		Quaternion q => new JsonObject { ["q"] = new JsonArray(q.x, q.y, q.z, q.w) },
		string s => JsonValue.Create(s),
		double d => JsonValue.Create(d),
		float f => JsonValue.Create((double)f),
		int i => JsonValue.Create((double)i),
		bool b => JsonValue.Create(b),
		_ => throw new ArgumentException("PUN stand-in cannot send " + value?.GetType()),
	};

	static object Decode(JsonNode node)
	{
		if (node is JsonObject o)
		{
			float[] c = (o["v3"] ?? o["q"]).AsArray().Select(n => (float)n).ToArray();
			return o["v3"] != null ? new Vector3(c[0], c[1], c[2]) : (object)new Quaternion(c[0], c[1], c[2], c[3]);
		}
		JsonValue v = node.AsValue();
		return v.TryGetValue(out string s) ? s : v.TryGetValue(out bool b) ? b : (object)(double)v;
	}

	static PhotonView View(int id) => Stubs.Engine.SceneObjects.Select(g => g.GetComponent<PhotonView>()).FirstOrDefault(v => v != null && v.viewID == id);

	/// <summary>A callback to every active script in the scene that has the method, as PUN sends them.</summary>
	static void Callback(string method, params object[] args)
	{
		if (logLevel != PhotonLogLevel.ErrorsOnly) Debug.Log("PUN callback " + method);
		foreach (GameObject go in Stubs.Engine.SceneObjects.Where(g => g.activeInHierarchy)) Stubs.Engine.Send(go, method, args);
	}

	/// <summary>Runs each frame: handles the server's messages and sends the owned views' state about ten times a second.</summary>
	static void Dispatch()
	{
		foreach (JsonNode m in waiting.ToArray())
			if ((string)m["level"] == Application.loadedLevelName) { waiting.Remove(m); Handle(m); }
		while (client != null && inbox.TryDequeue(out JsonNode m))
		{
			if (m["level"] != null && (string)m["level"] != Application.loadedLevelName) { if ((string)m["op"] != "sync") waiting.Add(m); }
			else Handle(m);
		}
		if (inRoom && Time.unscaledTime - lastSerialize >= 0.1f)
		{
			lastSerialize = Time.unscaledTime;
			foreach (PhotonView pv in Stubs.Engine.SceneObjects.Select(g => g.GetComponent<PhotonView>()).Where(v => v != null && v.ownerId != 0 && v.isMine && v.GetComponents<UnityEngine.MonoBehaviour>().All(b => b.started)))
			{
				var stream = new PhotonStream(true);
				if (!Stubs.Engine.Send(pv.gameObject, "OnPhotonSerializeView", stream, new PhotonMessageInfo()) || stream.data.Count == 0) continue;
				Send(new JsonObject { ["op"] = "sync", ["view"] = pv.viewID, ["level"] = Application.loadedLevelName, ["data"] = new JsonArray(stream.data.Select(Encode).ToArray()) });
			}
		}
	}

	static void Handle(JsonNode m)
	{
		switch ((string)m["op"])
		{
			case "connected":
				player.ID = (int)m["id"];
				serverTimeAtSync = (double)m["time"];
				localTimeAtSync = Time.realtimeSinceStartup;
				ping = (int)((Time.realtimeSinceStartup - (float)m["sent"]) * 1000);
				Callback("OnConnectedToPhoton");
				Callback("OnJoinedLobby");
				break;
			case "joinRandomFailed": Callback("OnPhotonRandomJoinFailed"); break;
			case "joined":
				room = new Room((string)m["room"], (int)m["maxPlayers"], (bool)m["open"]);
				players.Clear();
				foreach (JsonNode p in m["players"].AsArray()) players.Add((int)p["id"] == player.ID ? player : PhotonPlayer.From(p));
				Callback("OnJoinedRoom");
				break;
			case "entered":
			{
				PhotonPlayer other = PhotonPlayer.From(m["player"]);
				players.Add(other);
				Callback("OnPhotonPlayerConnected", other);
				break;
			}
			case "player":
			{
				PhotonPlayer known = players.FirstOrDefault(p => p.ID == (int)m["player"]["id"]);
				if (known != null) { PhotonPlayer news = PhotonPlayer.From(m["player"]); known.name = news.name; known.customProperties = news.customProperties; }
				break;
			}
			case "left":
			{
				PhotonPlayer gone = players.FirstOrDefault(p => p.ID == (int)m["id"]);
				if (gone != null) { players.Remove(gone); Callback("OnPhotonPlayerDisconnected", gone); }
				break;
			}
			case "rpc":
			{
				PhotonView pv = View((int)m["view"]);
				if (pv == null) { Debug.LogWarning("PUN: no view " + m["view"] + " for RPC " + m["method"]); break; }
				object[] args = m["args"].AsArray().Select(Decode).ToArray();
				Stubs.Engine.Send(pv.gameObject, (string)m["method"], args);
				break;
			}
			case "instantiate":
				Make((string)m["prefab"], (Vector3)Decode(m["pos"]), (Quaternion)Decode(m["rot"]), (int)m["view"], (int)m["owner"]);
				break;
			case "sync":
			{
				PhotonView pv = View((int)m["view"]);
				if (pv == null) break;
				var stream = new PhotonStream(false);
				foreach (JsonNode n in m["data"].AsArray()) stream.data.Enqueue(Decode(n));
				Stubs.Engine.Send(pv.gameObject, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
				break;
			}
			case "closed":
				if (client != null && (int)m["client"] == client.GetHashCode()) { Disconnect(); Callback("OnDisconnectedFromPhoton"); }
				break;
		}
	}
}
