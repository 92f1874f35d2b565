// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): sign-in, leaderboards from scores put in, real-time rooms.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>
	/// Leaderboards hold the scores the host or a test put in with AddScore (the game posts none to
	/// Play Games), each player's best per board, ranked by value descending (rank = 1 + number of
	/// strictly higher values). Unlike Play Games, each InitializeInstance replaces the configuration
	/// (so the last invitation delegate given is the one used). All state clears on EngineHost.onReset.
	/// </summary>
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform s_instance;
		static PlayGamesClientConfiguration s_configuration;

		// leaderboard id -> user id -> best value
		readonly Dictionary<string, Dictionary<string, long>> m_boards = new Dictionary<string, Dictionary<string, long>>();
		// user id -> name, for every player that has a score
		readonly Dictionary<string, string> m_names = new Dictionary<string, string>();
		readonly PlayGamesLocalUser m_localUser = new PlayGamesLocalUser();
		readonly RealTimeRoom m_room = new RealTimeRoom();

		/// <summary>Leaderboard ids whose UI was shown, in order.</summary>
		public readonly List<string> shownLeaderboards = new List<string>();

		static PlayGamesPlatform()
		{
			EngineHost.onReset += () =>
			{
				s_instance = null;
				s_configuration = default(PlayGamesClientConfiguration);
				DebugLogEnabled = false;
			};
		}

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new PlayGamesPlatform();
				}
				return s_instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			s_configuration = configuration;
		}

		/// <summary>The configuration given last (its invitation delegate receives invitations).</summary>
		public static PlayGamesClientConfiguration Configuration
		{
			get { return s_configuration; }
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return m_localUser; }
		}

		public IRealTimeMultiplayerClient RealTime
		{
			get { return m_room; }
		}

		/// <summary>The room stand-in behind RealTime, for the host and tests.</summary>
		public RealTimeRoom Room
		{
			get { return m_room; }
		}

		public void Authenticate(Action<bool> callback)
		{
			m_localUser.Authenticate(callback);
		}

		public string GetUserDisplayName()
		{
			return m_localUser.userName;
		}

		/// <summary>Host/test: puts a player's score on a board; the board keeps each player's best.</summary>
		public void AddScore(string leaderboardId, string userId, string userName, long value)
		{
			Dictionary<string, long> board;
			if (!m_boards.TryGetValue(leaderboardId, out board))
			{
				board = new Dictionary<string, long>();
				m_boards[leaderboardId] = board;
			}
			long old;
			if (!board.TryGetValue(userId, out old) || value > old)
			{
				board[userId] = value;
			}
			m_names[userId] = userName;
		}

		List<PlayGamesScore> Ranked(string leaderboardId)
		{
			Dictionary<string, long> board;
			if (!m_boards.TryGetValue(leaderboardId, out board))
			{
				return new List<PlayGamesScore>();
			}
			return board.OrderByDescending(e => e.Value).ThenBy(e => e.Key, StringComparer.Ordinal)
				.Select(e => new PlayGamesScore(leaderboardId, e.Key, e.Value, 1 + board.Values.Count(v => v > e.Value)))
				.ToList();
		}

		/// <summary>Top rowCount scores and the local player's own; nothing when not signed in.</summary>
		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
			LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			if (!m_localUser.authenticated)
			{
				callback(new LeaderboardScoreData(leaderboardId, new IScore[0], null));
				return;
			}
			List<PlayGamesScore> ranked = Ranked(leaderboardId);
			IScore mine = ranked.FirstOrDefault(s => s.userID == m_localUser.id);
			callback(new LeaderboardScoreData(leaderboardId, ranked.Take(rowCount).ToArray<IScore>(), mine));
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			callback(m_localUser.authenticated ? Ranked(leaderboardID).ToArray<IScore>() : new IScore[0]);
		}

		/// <summary>Profiles of the asked ids that are known (players with scores, the signed-in player).</summary>
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			List<IUserProfile> found = new List<IUserProfile>();
			foreach (string id in userIDs)
			{
				string name;
				if (m_localUser.authenticated && id == m_localUser.id)
				{
					found.Add(m_localUser);
				}
				else if (m_names.TryGetValue(id, out name))
				{
					found.Add(new PlayGamesUserProfile(id, name));
				}
			}
			callback(found.ToArray());
		}

		/// <summary>Records and logs the board shown; Play Games shows nothing to a player not signed in.</summary>
		public void ShowLeaderboardUI(string leaderboardId)
		{
			if (m_localUser.authenticated)
			{
				shownLeaderboards.Add(leaderboardId);
				Debug.Log("Leaderboard shown: " + leaderboardId);
			}
		}
	}
}
