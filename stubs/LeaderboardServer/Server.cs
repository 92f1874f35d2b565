// Stand-in for the game's leaderboard server: answers WebManager's six /pcg/ requests on http://127.0.0.1:port/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace LeaderboardServer
{
	/// <summary>
	/// Each request is a url-encoded form POST whose field leaderboard_info is base64 of UTF-8 JSON.
	/// Saves keep each player's best endless score and last reported versus wins/losses, in memory.
	/// Answers: {"result_packet":{"status":0}, ...} with every other number as a string.
	/// Ranks: rank = 1 + number of players strictly better (endless: higher score; versus: more wins,
	/// then fewer losses), so ties share a rank; rows are in rank order (ties by id).
	/// Versus percent = ceil(rank * 100 / versus players), i.e. the top share the player is in (1..100).
	/// A player not on a board has rank, score and percent "0". Status 1: no or undecodable
	/// leaderboard_info, or a save without id; status 2: unknown path.
	/// </summary>
	public class Server
	{
		readonly Dictionary<string, Player> m_players = new Dictionary<string, Player>();
		HttpListener m_listener;

		/// <summary>Port 0 picks a free port; Port then tells which.</summary>
		public Server(int port)
		{
			Port = port;
		}

		public int Port { get; private set; }

		public void Start()
		{
			if (Port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			m_listener = new HttpListener();
			m_listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			m_listener.Start();
			Task.Run(Serve);
		}

		public void Stop()
		{
			m_listener.Close();
		}

		async Task Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = await m_listener.GetContextAsync();
				}
				catch (Exception)
				{
					return; // stopped
				}
				string body;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
				JsonObject answer;
				try
				{
					answer = Answer(context.Request.Url.AbsolutePath, body);
				}
				catch (Exception)
				{
					answer = Status(1); // a field of the wrong kind, e.g. a score that is not a number
				}
				int status = (int)answer["result_packet"]["status"];
				byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
				context.Response.StatusCode = status == 0 ? 200 : status == 2 ? 404 : 400;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		JsonObject Answer(string path, string body)
		{
			JsonElement info;
			if (!TryReadInfo(body, out info))
			{
				return Status(1);
			}
			string id = Text(info, "id");
			switch (path)
			{
				case "/pcg/save_infinite_leaderboard":
				{
					Player p = Save(info, id);
					if (p == null)
					{
						return Status(1);
					}
					int score = Number(info, "score");
					if (!p.hasScore || score > p.score)
					{
						p.score = score;
					}
					p.hasScore = true;
					return Status(0);
				}
				case "/pcg/save_pvp_leaderboard":
				{
					Player p = Save(info, id);
					if (p == null)
					{
						return Status(1);
					}
					p.win = Number(info, "win");
					p.lose = Number(info, "lose");
					p.hasPvp = true;
					return Status(0);
				}
				case "/pcg/load_infinite_leaderboard":
				{
					JsonObject answer = Status(0);
					JsonArray rows = new JsonArray();
					foreach (Player p in EndlessBoard().Take(Limit(info)))
					{
						rows.Add(new JsonObject
						{
							["gc_id"] = p.id, ["gc_name"] = p.name, ["country_code"] = p.countryCode,
							["gc_score"] = p.score.ToString(),
						});
					}
					answer["leaderboard_data"] = rows;
					Player me = Find(id);
					answer["my_rank"] = EndlessRank(me).ToString();
					answer["my_score"] = (me != null && me.hasScore ? me.score : 0).ToString();
					return answer;
				}
				case "/pcg/load_my_rank":
				{
					JsonObject answer = Status(0);
					Player me = Find(id);
					answer["my_rank"] = EndlessRank(me).ToString();
					answer["my_score"] = (me != null && me.hasScore ? me.score : 0).ToString();
					answer["my_pvp_rank"] = PvpRank(me).ToString();
					answer["my_pvp_win"] = (me != null ? me.win : 0).ToString();
					answer["my_pvp_lose"] = (me != null ? me.lose : 0).ToString();
					answer["my_pvp_percent"] = Percent(PvpRank(me)).ToString();
					return answer;
				}
				case "/pcg/load_my_pvp_rank":
				{
					JsonObject answer = Status(0);
					Player me = Find(id);
					answer["my_rank"] = PvpRank(me).ToString();
					answer["my_percent"] = Percent(PvpRank(me)).ToString();
					return answer;
				}
				case "/pcg/load_pvp_leaderboard":
				{
					JsonObject answer = Status(0);
					JsonArray rows = new JsonArray();
					foreach (Player p in PvpBoard().Take(Limit(info)))
					{
						rows.Add(new JsonObject
						{
							["gc_id"] = p.id, ["gc_name"] = p.name, ["country_code"] = p.countryCode,
							["gc_score"] = p.win.ToString(), ["gc_win"] = p.win.ToString(), ["gc_lose"] = p.lose.ToString(),
							["gc_win_rate"] = p.WinRate.ToString(), ["percent"] = Percent(PvpRank(p)).ToString(),
						});
					}
					answer["leaderboard_data"] = rows;
					Player me = Find(id);
					answer["my_rank"] = PvpRank(me).ToString();
					answer["my_win"] = (me != null ? me.win : 0).ToString();
					answer["my_lose"] = (me != null ? me.lose : 0).ToString();
					answer["my_percent"] = Percent(PvpRank(me)).ToString();
					return answer;
				}
				default:
					return Status(2);
			}
		}

		static JsonObject Status(int status)
		{
			return new JsonObject { ["result_packet"] = new JsonObject { ["status"] = status } };
		}

		/// <summary>The decoded JSON object of the form field leaderboard_info.</summary>
		static bool TryReadInfo(string body, out JsonElement info)
		{
			info = default(JsonElement);
			foreach (string pair in body.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq < 0 || WebUtility.UrlDecode(pair.Substring(0, eq)) != "leaderboard_info")
				{
					continue;
				}
				// A '+' that was not escaped decodes to a space; base64 has no spaces.
				string base64 = WebUtility.UrlDecode(pair.Substring(eq + 1)).Replace(' ', '+');
				try
				{
					string json = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
					info = JsonDocument.Parse(json).RootElement;
					return info.ValueKind == JsonValueKind.Object;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		static string Text(JsonElement info, string name)
		{
			JsonElement v;
			if (!info.TryGetProperty(name, out v))
			{
				return null;
			}
			return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
		}

		/// <summary>A number sent as a JSON number or as a string; 0 when missing.</summary>
		static int Number(JsonElement info, string name)
		{
			JsonElement v;
			if (!info.TryGetProperty(name, out v))
			{
				return 0;
			}
			return v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : (int)double.Parse(v.GetString(), CultureInfo.InvariantCulture);
		}

		static int Limit(JsonElement info)
		{
			JsonElement v;
			return info.TryGetProperty("limit", out v) ? Number(info, "limit") : 100;
		}

		/// <summary>The player to save into, with name and country updated; null without an id.</summary>
		Player Save(JsonElement info, string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return null;
			}
			Player p;
			if (!m_players.TryGetValue(id, out p))
			{
				p = new Player { id = id, name = string.Empty, countryCode = string.Empty };
				m_players[id] = p;
			}
			p.name = Text(info, "name") ?? p.name;
			p.countryCode = Text(info, "country_code") ?? p.countryCode;
			return p;
		}

		Player Find(string id)
		{
			Player p;
			return id != null && m_players.TryGetValue(id, out p) ? p : null;
		}

		IEnumerable<Player> EndlessBoard()
		{
			return m_players.Values.Where(p => p.hasScore)
				.OrderByDescending(p => p.score).ThenBy(p => p.id, StringComparer.Ordinal);
		}

		IEnumerable<Player> PvpBoard()
		{
			return m_players.Values.Where(p => p.hasPvp)
				.OrderByDescending(p => p.win).ThenBy(p => p.lose).ThenBy(p => p.id, StringComparer.Ordinal);
		}

		int EndlessRank(Player me)
		{
			return me == null || !me.hasScore ? 0 : 1 + EndlessBoard().Count(p => p.score > me.score);
		}

		int PvpRank(Player me)
		{
			return me == null || !me.hasPvp ? 0 : 1 + PvpBoard().Count(p => p.BetterPvpThan(me));
		}

		int Percent(int pvpRank)
		{
			int players = PvpBoard().Count();
			return pvpRank == 0 ? 0 : (pvpRank * 100 + players - 1) / players;
		}
	}
}
