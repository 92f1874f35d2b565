// Stand-in for the game's leaderboard server: what it holds about one player.
namespace LeaderboardServer
{
	public class Player
	{
		public string id;
		public string name;
		public string countryCode;
		/// <summary>True once an endless score was saved; score is the best one.</summary>
		public bool hasScore;
		public int score;
		/// <summary>True once a versus record was saved; win and lose are the last reported totals.</summary>
		public bool hasPvp;
		public int win;
		public int lose;

		/// <summary>Wins per game in percent, truncated; 0 before any game.</summary>
		public int WinRate
		{
			get { return win + lose == 0 ? 0 : win * 100 / (win + lose); }
		}

		/// <summary>Versus order: more wins first, then fewer losses.</summary>
		public bool BetterPvpThan(Player other)
		{
			return win > other.win || (win == other.win && lose < other.lose);
		}
	}
}
