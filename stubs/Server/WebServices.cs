// Stand-in for the studio's web services (API_General.asmx and the feedback page), on loopback. It
// keeps scores per game name and player id, and the feedback texts, in memory and answers in the
// shapes the game's parsers read.
using System.Net;
using System.Text;

public sealed class WebServices : IDisposable
{
	sealed class Score
	{
		public string name = "", country = "";
		public int points;
	}

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, Dictionary<string, Score>> games = new Dictionary<string, Dictionary<string, Score>>();
	readonly string alert;
	/// <summary>Each feedback text received, in order.</summary>
	public readonly List<string> feedback = new List<string>();

	/// <summary>alert is "ID|text" (one-character id), or null for none.</summary>
	public WebServices(int port, string alert)
	{
		this.alert = alert;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string reply;
			lock (games) reply = Answer(context.Request);
			byte[] body = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.OutputStream.Write(body);
			context.Response.Close();
		}
	}

	static Dictionary<string, string> Fields(HttpListenerRequest request)
	{
		string form = new StreamReader(request.InputStream).ReadToEnd();
		var fields = new Dictionary<string, string>();
		foreach (string pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] kv = pair.Split('=', 2);
			fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
		}
		foreach (string key in request.QueryString.AllKeys) if (key != null) fields.TryAdd(key, request.QueryString[key]);
		return fields;
	}

	Dictionary<string, Score> Game(string name)
	{
		if (!games.TryGetValue(name ?? "", out var scores)) games[name ?? ""] = scores = new Dictionary<string, Score>();
		return scores;
	}

	string Answer(HttpListenerRequest request)
	{
		var f = Fields(request);
		string method = request.Url.AbsolutePath.Split('/').Last();
		Console.WriteLine("[web] " + method + " " + string.Join(", ", f.Where(p => p.Key != "randValue").Select(p => p.Key + "=" + p.Value)));
		switch (method)
		{
			case "GetAlert":
				return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<string xmlns=\"http://tempuri.org/\">"
					+ (alert == null ? "NOALERT" : "OKALERT;ALERTID" + alert) + "</string>";
			case "SetRankDataFIXED":
			{
				var score = Player(Game(f["gameName"]), f["playerUniqueID"], f["playerName"], f["countryNameISO"]);
				score.points = int.Parse(f["points"]);
				return "OK";
			}
			case "SetRankDataAddative":
				foreach (string row in f["data"].Split('|', StringSplitOptions.RemoveEmptyEntries))
				{
					var v = row.Split(';').Select(p => p.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
					Player(Game(f["gameName"]), v["playerUniqueID"], v["playerName"], v["countryCode"]).points += int.Parse(v["playerPoints"]);
				}
				return "OK";
			case "GetRank":
			{
				var scores = Game(f["gameName"]);
				int better = scores.TryGetValue(f["playerUniqueID"], out Score mine) ? scores.Values.Count(s => s.points > mine.points) : scores.Count;
				return "rank=" + (better + 1) + "|playerCount=" + scores.Count;
			}
			case "GetListFromRank":
			{
				int count = int.Parse(f["numberOfRecordsRequested"]);
				var rows = Game(f["gameName"]).OrderByDescending(p => p.Value.points).Take(count)
					.Select(p => "name=" + p.Value.name + ";points=" + p.Value.points + ";unique=" + p.Key + ";country=" + p.Value.country);
				return "OK|" + string.Join("|", rows) + "|";
			}
			case "SendEmailAlert":
				return "OK";
			case "API_SetFeedback.aspx":
				feedback.Add(f["Feedback"]);
				return "OK";
			default:
				return "unknown method " + method;
		}
	}

	static Score Player(Dictionary<string, Score> scores, string id, string name, string country)
	{
		if (!scores.TryGetValue(id, out Score score)) scores[id] = score = new Score();
		score.name = name;
		score.country = country;
		return score;
	}

	public void Dispose() => listener.Close();
}
