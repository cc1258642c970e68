using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>The online race: this test is one player, a host-example process the other, through the stand-in servers.</summary>
public class OnlineTests : HostTest
{
	readonly WebServices web;
	readonly GameServer photon;
	Process other;
	readonly StringBuilder otherOutput = new StringBuilder();

	public OnlineTests()
	{
		int webPort = FreePort(), photonPort = FreePort();
		web = new WebServices(webPort, null);
		photon = new GameServer(photonPort);
		Environment.SetEnvironmentVariable("STUBS_WEB", "http://127.0.0.1:" + webPort);
		Environment.SetEnvironmentVariable("STUBS_PHOTON", "127.0.0.1:" + photonPort);
	}

	static int FreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Frames at real-time pace until the condition holds.</summary>
	void WaitFor(Func<bool> condition, float seconds = 20f)
	{
		var watch = Stopwatch.StartNew();
		// Each round runs 0.02 s of game time and sleeps 15 ms, so the servers and the other
		// process get real time. The limit counts real seconds, not game time.
		while (!condition() && watch.Elapsed.TotalSeconds < seconds) { Play("wait 0.02"); System.Threading.Thread.Sleep(15); }
		Assert.True(condition(), "timed out; other player said:\n" + otherOutput);
	}

	/// <summary>
	/// Gives null instead of throwing while the label is not active, so WaitFor can poll it.
	/// </summary>
	static string Text(string path) => Active(path)?.GetComponent<UILabel>().text;

	void Player(string name, string country)
	{
		PlayerPrefs.SetString("playerName", name);
		PlayerPrefs.SetString("CountryCode", country);
		GameGlobals.gameType = GameGlobals.GameType.Multiplayer;
	}

	/// <summary>The other player's device, made before this player's game starts.</summary>
	void PrepareOther(string name, string country)
	{
		Engine.Reset(Device + "-other");
		Player(name, country);
		// Saved into the other device folder, so the other process opens there with that name and
		// country. Only these prefs carry over, not the game type that Player sets in this
		// process.
		PlayerPrefs.Save();
		Engine.Reset(Device);
	}

	void StartOther()
	{
		string device = Device + "-other";
		// Runs the host assembly as its own dotnet process opening MainMenu. Its environment
		// starts as a copy of this process's, so it reaches the same two servers, and STUBS_DEVICE
		// points it at the prepared folder.
		var start = new ProcessStartInfo("dotnet", "\"" + typeof(Host).Assembly.Location + "\" MainMenu") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		start.Environment["STUBS_DEVICE"] = device;
		other = Process.Start(start);
		// Output arrives on pool threads, so every append to otherOutput and every read of it
		// takes the same lock.
		other.OutputDataReceived += (s, e) => { lock (otherOutput) otherOutput.AppendLine(e.Data); };
		other.BeginOutputReadLine();
		other.ErrorDataReceived += (s, e) => { lock (otherOutput) otherOutput.AppendLine(e.Data); };
		other.BeginErrorReadLine();
	}

	void Tell(params string[] commands)
	{
		foreach (string c in commands) other.StandardInput.WriteLine(c);
	}

	bool OtherSaid(string text) { lock (otherOutput) return otherOutput.ToString().Contains(text); }

	/// <summary>Asks the other player's screen each second until it shows every text.</summary>
	void WaitForOther(params string[] texts)
	{
		// Up to 20 rounds: each asks the other screen to print itself, then runs 50 frames, about
		// one game second, before looking again.
		for (int i = 0; i < 20 && !texts.All(OtherSaid); i++)
		{
			Tell("show");
			for (int f = 0; f < 50; f++) { Play("wait 0.02"); System.Threading.Thread.Sleep(15); }
		}
		Assert.True(texts.All(OtherSaid), "other player said:\n" + otherOutput);
	}

	[Fact]
	public void Job13_TwoPlayersMatchRaceTheSameLevelAndBothSeeTheWinnerAndARank()
	{
		PrepareOther("Bob", "DE");
		Player("Ann", "NO");
		Start("MainMenu");
		Play("wait 0.1", "click uiPanelMain OnSelectGameModeOpen", "click uiPanelSingleOrMultiplayer OnLobbyOpen", "click uiPanelMultiplayerLobby Connect");
		// The first player finds no room to join, so it creates one and becomes master.
		WaitFor(() => PhotonNetwork.inRoom);
		Assert.True(PhotonNetwork.isMasterClient);

		StartOther();
		Tell("wait 0.3", "click uiPanelMain OnSelectGameModeOpen", "click uiPanelSingleOrMultiplayer OnLobbyOpen", "click uiPanelMultiplayerLobby Connect");
		WaitFor(() => Text("uiLabelOpponentName") == "Bob");
		Assert.Equal("de", Active("uiOpponentSpriteFlag").GetComponent<UISprite>().spriteName);
		Assert.False(PhotonNetwork.room.open);
		WaitForOther("uiLabelOpponentName: \"Ann\"");

		// The loaded level is read on this side and must then appear on the other player's screen
		// too.
		WaitFor(() => Levels.levelNames.Contains(Application.loadedLevelName));
		string level = Application.loadedLevelName;
		WaitFor(() => GameGlobals.levelState == GameGlobals.LevelState.ingame);
		WaitForOther("== " + level + " ==");
		GameObject rival = Engine.SceneObjects.Single(g => g.tag == "NetworkCar");
		Assert.False(rival.GetPhotonView().isMine);

		int coins = PlayerPrefs.GetInt("coins");
		for (int lap = 0; lap < 2; lap++)
			for (int i = 1; i <= Scenes.CheckPointCount; i++) Play("wait 0.2", "trigger CheckPoint" + i);
		WaitFor(() => Text("uiLabelWonLost_Multiplayer") == "You WON VS Bob");
		Assert.Equal(coins, PlayerPrefs.GetInt("coins"));
		WaitFor(() => Text("uiLabelRank_Multiplayer") == "RANK: 1");
		WaitForOther("You LOST VS Ann", "RANK: 2");
	}

	[Fact]
	public void AFailedRandomJoinCreatesARoomAndAFullRoomIsClosedToOthers()
	{
		Player("Ann", "NO");
		Start("MainMenu");
		Play("wait 0.1", "click uiPanelMain OnSelectGameModeOpen", "click uiPanelSingleOrMultiplayer OnLobbyOpen", "click uiPanelMultiplayerLobby Connect");
		WaitFor(() => PhotonNetwork.inRoom);
		// The created room's name begins with this device's identifier and holds at most two
		// players.
		Assert.StartsWith(SystemInfo.deviceUniqueIdentifier, PhotonNetwork.room.name);
		Assert.Equal(2, PhotonNetwork.room.maxPlayers);

		UILabel status = Active("uiPanelMultiplayerLobby").GetComponent<NetworkLobbyHandler>().uiLabelConnectionStatusBig;

		using var second = new RawPlayer();
		// A second player joining at random gets this room, which then closes, so a third random
		// join fails.
		Assert.Equal("joined", second.Ask("joinRandom"));
		WaitFor(() => PhotonNetwork.otherPlayers.Length == 1 && !PhotonNetwork.room.open);
		using var third = new RawPlayer();
		Assert.Equal("joinRandomFailed", third.Ask("joinRandom"));

		// The search counter stops once an opponent is found; an opponent who leaves before the start starts no race.
		string searched = status.text;
		// Closing the raw socket makes the second player leave. Then 6 s of game time and 50
		// real-time frames pass, enough to show that no race starts and that the status text
		// stopped counting.
		second.Dispose();
		WaitFor(() => PhotonNetwork.otherPlayers.Length == 0);
		Play("wait 6");
		for (int f = 0; f < 50; f++) { Play("wait 0.02"); System.Threading.Thread.Sleep(15); }
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Null(Active("uiPanelLoading"));
		Assert.Equal(searched, status.text);
	}

	[Fact]
	public void TheFinishRpcCountsOnlyTheFirstWinner()
	{
		Start("RaceTrackWide");
		var car = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("EDY_Standard"));
		var handler = car.GetComponent<NetworkCarHandler>();
		// The second call leaves the winner ID, the level state and the sent flag as the first
		// call set them.
		handler.FinishedRace("first");
		handler.FinishedRace("second");
		Assert.Equal("first", GameGlobals.multiplayerWinnerUniqueID);
		Assert.Equal(GameGlobals.LevelState.Finished, GameGlobals.levelState);
		Assert.True(GameGlobals.isFinishedCommandSent);
	}

	/// <summary>Another player speaking the game server's protocol directly.</summary>
	sealed class RawPlayer : IDisposable
	{
		readonly TcpClient client = new TcpClient("127.0.0.1", int.Parse(Environment.GetEnvironmentVariable("STUBS_PHOTON").Split(':')[1]));
		readonly StreamReader reader;
		readonly StreamWriter writer;

		public RawPlayer()
		{
			reader = new StreamReader(client.GetStream());
			writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
			Ask("connect");
		}

		public string Ask(string op)
		{
			// One JSON object goes out per line and one reply line comes back. Only the reply's op
			// is returned, and the call blocks until the server answers.
			writer.WriteLine(new JsonObject { ["op"] = op }.ToJsonString());
			return (string)JsonNode.Parse(reader.ReadLine())["op"];
		}

		public void Dispose() => client.Close();
	}

	public override void Dispose()
	{
		// Disconnects before the servers stop, and kills and waits for the other process before
		// its device folder is deleted.
		PhotonNetwork.Disconnect();
		if (other != null && !other.HasExited) { other.Kill(); other.WaitForExit(); }
		photon.Dispose();
		web.Dispose();
		Environment.SetEnvironmentVariable("STUBS_PHOTON", null);
		base.Dispose();
		if (Directory.Exists(Device + "-other")) Directory.Delete(Device + "-other", true);
	}
}
