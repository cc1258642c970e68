// Stand-in for the Photon game server, on loopback: players connect over TCP (one JSON message a
// line), join or create rooms, and the server relays their RPCs, instantiations and view state to
// the room. Its clock is the room's shared time.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;

public sealed class GameServer : IDisposable
{
	sealed class Player
	{
		public int id;
		public string name = "";
		public JsonObject props = new JsonObject();
		public StreamWriter writer;
		public GameRoom room;
		public JsonObject Describe() => new JsonObject { ["id"] = id, ["name"] = name, ["props"] = props.DeepClone() };
	}

	sealed class GameRoom
	{
		public string name;
		public int maxPlayers;
		public bool open = true;
		public readonly List<Player> players = new List<Player>();
	}

	readonly TcpListener listener;
	readonly List<GameRoom> rooms = new List<GameRoom>();
	readonly Stopwatch clock = Stopwatch.StartNew();
	int lastId;

	public GameServer(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(Accept) { IsBackground = true }.Start();
	}

	void Accept()
	{
		while (true)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception) { return; }
			client.NoDelay = true;
			new Thread(() => Serve(client)) { IsBackground = true }.Start();
		}
	}

	void Serve(TcpClient client)
	{
		var player = new Player { writer = new StreamWriter(client.GetStream()) { AutoFlush = true } };
		lock (rooms) player.id = ++lastId;
		try
		{
			var reader = new StreamReader(client.GetStream());
			string line;
			while ((line = reader.ReadLine()) != null)
				lock (rooms) Handle(player, JsonNode.Parse(line).AsObject());
		}
		catch (Exception) { }
		lock (rooms) Leave(player);
		client.Close();
	}

	static void Send(Player p, JsonObject message)
	{
		try { p.writer.WriteLine(message.ToJsonString()); }
		catch (Exception) { }
	}

	void Handle(Player p, JsonObject m)
	{
		string op = (string)m["op"];
		if (op != "sync") Console.WriteLine("[photon] player " + p.id + ": " + op + (m["method"] != null ? " " + m["method"] : ""));
		switch (op)
		{
			case "connect":
				Send(p, new JsonObject { ["op"] = "connected", ["id"] = p.id, ["time"] = clock.Elapsed.TotalSeconds, ["sent"] = m["sent"]?.DeepClone() });
				break;
			case "name":
				p.name = (string)m["name"];
				Announce(p);
				break;
			case "props":
				foreach (var e in m["props"].AsObject()) p.props[e.Key] = e.Value?.DeepClone();
				Announce(p);
				break;
			case "joinRandom":
			{
				GameRoom room = rooms.FirstOrDefault(r => r.open && r.players.Count < r.maxPlayers);
				if (room == null) Send(p, new JsonObject { ["op"] = "joinRandomFailed" });
				else Join(p, room);
				break;
			}
			case "create":
			{
				var room = new GameRoom { name = (string)m["name"], maxPlayers = (int)m["maxPlayers"] };
				rooms.Add(room);
				Join(p, room);
				break;
			}
			case "roomOpen":
				if (p.room != null) p.room.open = (bool)m["open"];
				break;
			case "rpc":
			{
				if (p.room == null) break;
				string target = (string)m["target"];
				IEnumerable<Player> to = target == "Others" ? p.room.players.Where(o => o != p)
					: target == "MasterClient" ? p.room.players.Take(1) : p.room.players;
				foreach (Player o in to.ToArray()) Send(o, m);
				break;
			}
			case "instantiate":
			case "sync":
				if (p.room != null) foreach (Player o in p.room.players.Where(o => o != p).ToArray()) Send(o, m);
				break;
		}
	}

	void Join(Player p, GameRoom room)
	{
		Leave(p);
		foreach (Player o in room.players) Send(o, new JsonObject { ["op"] = "entered", ["player"] = p.Describe() });
		room.players.Add(p);
		p.room = room;
		Send(p, new JsonObject { ["op"] = "joined", ["room"] = room.name, ["maxPlayers"] = room.maxPlayers, ["open"] = room.open, ["players"] = new JsonArray(room.players.Select(o => (JsonNode)o.Describe()).ToArray()) });
	}

	void Announce(Player p)
	{
		if (p.room != null) foreach (Player o in p.room.players.Where(o => o != p)) Send(o, new JsonObject { ["op"] = "player", ["player"] = p.Describe() });
	}

	void Leave(Player p)
	{
		if (p.room == null) return;
		p.room.players.Remove(p);
		foreach (Player o in p.room.players) Send(o, new JsonObject { ["op"] = "left", ["id"] = p.id });
		if (p.room.players.Count == 0) rooms.Remove(p.room);
		p.room = null;
	}

	public void Dispose() => listener.Stop();
}
