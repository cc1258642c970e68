/*
 * Runs the online jobs (alerts, score upload and rank, hall of fame, feedback) against a local
 * WebServices server. Serve starts the server on a free loopback port and publishes its address in
 * STUBS_WEB, which Store posts to; a test that hasn't called Serve plays offline. Replies come on
 * another thread, so checks go through WaitFor, and Dispose shuts the server down.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>The jobs that talk to the studio's web services, against the stand-in server on a loopback port.</summary>
public class WebTests : HostTest
{
	WebServices server;

	void Serve(string alert = null)
	{
		// Binding port 0 lets the OS pick a free port; the listener is stopped at once so the
		// server can take that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new WebServices(port, alert);
		Environment.SetEnvironmentVariable("STUBS_WEB", "http://127.0.0.1:" + port);
	}

	/// <summary>Frames until the condition holds (the replies come on another thread).</summary>
	void WaitFor(Func<bool> condition)
	{
		// Runs up to 600 rounds of a 0.02 s game wait plus 5 ms of real sleep, at least 3 s of
		// real time, then the final assert fails if the condition is still false.
		for (int i = 0; i < 600 && !condition(); i++) { Play("wait 0.02"); System.Threading.Thread.Sleep(5); }
		Assert.True(condition());
	}

	static string Text(string path) => Active(path)?.GetComponent<UILabel>().text;

	void Race(string level)
	{
		// Drives two laps through every checkpoint 0.3 s apart, with 3.1 s after the last for the
		// finish.
		Play("load " + level, "wait 5.5");
		for (int lap = 0; lap < 2; lap++)
			for (int i = 1; i <= Scenes.CheckPointCount; i++) Play("wait 0.3", "trigger CheckPoint" + i);
		Play("wait 3.1");
	}

	[Fact]
	public void Job4_ANewAlertShowsOnceThenSurveyAfterTwoPlaysAndReviewOnlyOnStorePlatforms()
	{
		// The alert reply is an ID and a text split by '|'; the ID is stored, and on the next run
		// the survey shows instead of the same alert.
		Serve("7|New cars in the garage!");
		PlayerPrefs.SetString("playerName", "Ann");
		PlayerPrefs.SetInt("numberOfTimesPlayed", 2);
		Start("MainMenu");
		WaitFor(() => Active("uiPanelSystemAlert") != null);
		Assert.Equal("New cars in the garage!", Text("alertLabel"));
		Assert.Equal("7", PlayerPrefs.GetString("LastAlertID"));

		Restart();
		Start("MainMenu");
		WaitFor(() => Active("uiPanelSurvey") != null);
		Play("click uiPanelSurvey OnNoSurvey");

		Restart();
		// With the survey declined, an Android run ends on the main panel while a WSAPlayerX64 run
		// shows the review panel.
		Engine.Platform = RuntimePlatform.Android;
		Start("MainMenu");
		WaitFor(() => GameGlobals.checkedForAlertThisSession);
		Assert.NotNull(Active("uiPanelMain"));
		Restart();
		Engine.Platform = RuntimePlatform.WSAPlayerX64;
		Start("MainMenu");
		WaitFor(() => Active("uiPanelReview") != null);
	}

	[Fact]
	public void Job7and14_FinishUploadsTheScoreShowsTheRankAndTheHallOfFameListsIt()
	{
		Serve();
		PlayerPrefs.SetString("playerName", "Ann");
		PlayerPrefs.SetString("CountryCode", "NO");
		Start("MainMenu");
		string game = GameGlobals.gameName + "_RaceTrackWide_0_2_0";
		// Higher points list first: Bo's 9997 shows as 00:03 and Cy's 1 as 166:39, so Ann's race
		// lands at rank 2 between them.
		Store(game, "rival1", "Bo", "XX", 9997);
		Store(game, "rival2", "Cy", "DE", 1);
		Race("RaceTrackWide");
		WaitFor(() => Text("uiLabelRank") == "RANK: 2");
		Assert.NotNull(Active("uiRankUp"));
		Assert.NotNull(Active("uiButtonHallOfFame"));

		Play("click uiButtonHallOfFame OnOpenHallOfFame");
		WaitFor(() => Active("uiHighScoreGrid/HighScoreItem(Clone)") != null);
		var rows = Active("uiHighScoreGrid").GetComponent<UIGrid>().GetChildList();
		Assert.Equal(3, rows.Count);
		UILabel Label(int i, string name) => rows[i].GetComponentsInChildren<UILabel>().Single(l => l.name == name);
		string Row(int i, string name) => Label(i, name).text;
		Assert.Equal(new[] { "1.", "Bo", "00:03" }, new[] { Row(0, "NumberLabel"), Row(0, "NameLabel"), Row(0, "TimeLabel") });
		Assert.Equal("Ann", Row(1, "NameLabel"));
		// The player's own row is red and the others are white; country XX shows the "eu" flag and
		// NO shows the lowercase "no".
		Assert.Equal(Color.red, Label(1, "NameLabel").color);
		Assert.Equal(Color.white, Label(0, "NameLabel").color);
		Assert.Equal("eu", rows[0].GetComponentInChildren<UISprite>().spriteName);
		Assert.Equal("no", rows[1].GetComponentInChildren<UISprite>().spriteName);
		Assert.Equal("166:39", Row(2, "TimeLabel"));

		// A worse result hides the rank-up marker.
		Store(game, "rival3", "Di", "SE", 9999);
		// Di's 9999 points beat both Bo and Ann, which pushes Ann to rank 3.
		Race("RaceTrackWide");
		WaitFor(() => Text("uiLabelRank") == "RANK: 3");
		Assert.Null(Active("uiRankUp"));
	}

	[Fact]
	public void Job15_FeedbackIsSentToTheServerAndFailsOffline()
	{
		// Sending fails before Serve; after it, the exact text, with its &, = and /, reaches the
		// server unchanged.
		Assert.False(FeedbackHandler.SendFeedback("offline"));
		Serve();
		Assert.True(FeedbackHandler.SendFeedback("Fast & fun = 5/5"));
		Assert.Equal("Fast & fun = 5/5", server.feedback.Single());
	}

	[Fact]
	public void OfflineTheRankSaysNoConnectionTheHallOfFameAConnectionProblemAndNoAlertShows()
	{
		PlayerPrefs.SetString("playerName", "Ann");
		Start("MainMenu");
		Play("wait 0.2");
		// With no server the alert check never completes, and the menu stays on the main panel.
		Assert.False(GameGlobals.checkedForAlertThisSession);
		Assert.NotNull(Active("uiPanelMain"));
		Race("RaceTrackWide");
		// The rank reports no connection and the hall of fame button stays hidden; opening it from
		// the finished panel shows a connection problem.
		Assert.Equal("RANK: NO CONNECTION", Text("uiLabelRank"));
		Assert.Null(Active("uiButtonHallOfFame"));
		Play("click uiPanelFinished OnOpenHallOfFame", "wait 0.1");
		Assert.Equal("CONNECTION PROBLEM", Text("uiHallOfFameStatusLabel"));
	}

	/// <summary>A score stored through the service's own upload.</summary>
	void Store(string game, string id, string name, string country, int points)
	{
		// Posts the form to the upload endpoint and blocks on the result; a non-success status
		// throws and fails the test.
		using var client = new System.Net.Http.HttpClient();
		var form = new System.Net.Http.FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string>
			{ ["gameName"] = game, ["playerName"] = name, ["playerUniqueID"] = id, ["points"] = points.ToString(), ["countryNameISO"] = country });
		client.PostAsync(Environment.GetEnvironmentVariable("STUBS_WEB") + "/API_General.asmx/SetRankDataFIXED", form).Result.EnsureSuccessStatusCode();
	}

	public override void Dispose()
	{
		// The server is disposed before the base host teardown.
		server?.Dispose();
		base.Dispose();
	}
}
