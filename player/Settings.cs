// The addresses the start points the game at (this machine unless set).
using System;

namespace Player {
	public static class Settings {
		public static string ServerHost { get { return Get("GAME_SERVER_HOST", "127.0.0.1"); } }
		public static int ServerPort { get { return int.Parse(Get("GAME_SERVER_PORT", "60000")); } }
		// The pay server (PublishChannelHandler.PayServerUrl for a special server); nothing serves it here.
		public static string PayUrl { get { return Get("GAME_PAY_URL", "http://127.0.0.1:60001"); } }
		// The web services the client posts store receipts to (HttpServiceAction); the embedded server serves them.
		public static string WebServicesUrl { get { return Get("GAME_WEBSERVICES_URL", "http://127.0.0.1:60002/"); } }
		// The client's version, announced by the server stand-in too.
		public static int[] Version { get { return Array.ConvertAll(Get("GAME_CLIENT_VERSION", "1.0.0").Split('.'), int.Parse); } }

		static string Get(string name, string fallback) {
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}
	}
}
