// Stand-in for the game's leaderboard server: the program that runs it (port from args[0], env LEADERBOARD_PORT, or 8580).
using System;
using System.IO;
using System.Threading;

namespace LeaderboardServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("LEADERBOARD_PORT");
			int port = string.IsNullOrEmpty(portText) ? 8580 : int.Parse(portText);
			Server server = new Server(port);
			server.Start();
			Console.WriteLine("Leaderboard server on http://127.0.0.1:" + server.Port + "/ (Ctrl+C to stop)");

			ManualResetEventSlim done = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				done.Set();
			};
			// stdin closing stops it too, unless stdin is /dev/null (a background job).
			if (new FileInfo("/proc/self/fd/0").LinkTarget != "/dev/null")
			{
				new Thread(() =>
				{
					while (Console.In.Read() >= 0)
					{
					}
					done.Set();
				}) { IsBackground = true }.Start();
			}
			done.Wait();
			server.Stop();
		}
	}
}
