// Stand-in for the game server's host program: runs Server on 127.0.0.1:GAME_SERVER_PORT (default 60000) until killed.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main() {
			string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			Server s = Server.Start(string.IsNullOrEmpty(port) ? 60000 : int.Parse(port));
			Console.WriteLine("[GameServer] listening on 127.0.0.1:" + s.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
