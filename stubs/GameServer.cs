// Stand-in for the game's server at ServerBaseURL (/API/index.php): an HttpListener on 127.0.0.1 at a free port,
// all in memory. Answers {"responseCode":1,"responseMsg":...}, or responseCode 0 with the reason.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class GameServer
{
	class User
	{
		public int id;
		public string name, token;
	}

	Dictionary<string, User> users = new Dictionary<string, User> ();
	Dictionary<string, Dictionary<User, long>> scores = new Dictionary<string, Dictionary<User, long>> ();
	HttpListener listener = new HttpListener ();

	public string Url { get; private set; }

	public static GameServer Start ()
	{
		TcpListener probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop ();
		GameServer server = new GameServer ();
		server.listener.Prefixes.Add ("http://127.0.0.1:" + port + "/API/");
		server.listener.Start ();
		server.Url = "http://127.0.0.1:" + port + "/API/index.php?";
		new Thread (server.Serve) { IsBackground = true }.Start ();
		return server;
	}

	void Serve ()
	{
		while (true) {
			HttpListenerContext context = listener.GetContext ();
			string query = context.Request.RawUrl;
			byte[] body;
			lock (users)
				body = Encoding.UTF8.GetBytes (JsonSerializer.Serialize (Answer (HttpUtility.ParseQueryString (query.Substring (query.IndexOf ('?') + 1)))));
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write (body, 0, body.Length);
			context.Response.Close ();
		}
	}

	static Dictionary<string, object> Reply (int code, object message)
	{
		return new Dictionary<string, object> { { "responseCode", code }, { "responseMsg", message } };
	}

	Dictionary<string, object> Answer (NameValueCollection q)
	{
		User user = users.Values.FirstOrDefault (u => u.id.ToString () == q ["userId"]);
		long score;
		switch (q ["methodName"]) {
		case "user.signin":
			string facebookId = q ["facebookId"];
			if (string.IsNullOrEmpty (facebookId))
				return Reply (0, "facebookId is missing");
			if (!users.TryGetValue (facebookId, out user))
				users [facebookId] = user = new User { id = users.Count + 1, token = Guid.NewGuid ().ToString ("N") };
			user.name = q ["name"];
			return Reply (1, new Dictionary<string, object> { { "userId", user.id }, { "access_token", user.token } });
		case "leaderboard.saveScore":
			if (user == null || user.token != q ["accessToken"])
				return Reply (0, "invalid access token");
			if (string.IsNullOrEmpty (q ["type"]) || !long.TryParse (q ["value"], out score))
				return Reply (0, "type and value are needed");
			Dictionary<User, long> board = Board (q ["type"]);
			board [user] = Math.Max (score, board.ContainsKey (user) ? board [user] : long.MinValue);
			return Reply (1, "score saved");
		case "leaderboard.detail":
			Dictionary<User, long> scoresOfType = Board (q ["type"]);
			long rankedScore = user != null && scoresOfType.ContainsKey (user) ? scoresOfType [user] : long.TryParse (q ["score"], out score) ? score : long.MinValue;
			int rank = rankedScore == long.MinValue ? 0 : 1 + scoresOfType.Values.Count (s => s > rankedScore);
			return Reply (1, new Dictionary<string, object> { { "type", q ["type"] }, { "topTen", TopTen (q ["type"]) }, { "rank", rank } });
		case "leaderboard.get":
			return Reply (1, scores.Keys.ToDictionary (type => type, type => (object)TopTen (type)));
		}
		return Reply (0, "unknown method");
	}

	Dictionary<User, long> Board (string type)
	{
		type = type ?? "";
		if (!scores.ContainsKey (type))
			scores [type] = new Dictionary<User, long> ();
		return scores [type];
	}

	List<Dictionary<string, object>> TopTen (string type)
	{
		return Board (type).OrderByDescending (s => s.Value).ThenBy (s => s.Key.id).Take (10)
			.Select ((s, i) => new Dictionary<string, object> { { "rank", i + 1 }, { "name", s.Key.name }, { "score", s.Value } }).ToList ();
	}
}
