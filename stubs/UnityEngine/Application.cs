// Stand-in for the Unity engine (headless): Application; scenes come from the builders registered with Headless.
namespace UnityEngine {
	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor { get { return false; } }
		public static string unityVersion { get { return "5.3.4f1"; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(int index) { Headless.requestedLevel = index; }
		public static void LoadLevel(string name) { LoadLevel(Index(name)); }
		public static AsyncOperation LoadLevelAsync(string name) {
			int level = Index(name);
			if (level < 0) return null;
			var op = new AsyncOperation { level = level };
			Headless.loads.Add(op);
			return op;
		}
		static int Index(string name) {
			int i = Headless.SceneIndex(name);
			if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return i;
		}
		/// <summary>
		/// OpenURL only logs the address here; Unity hands it to the system browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Headless.Quit(); }
	}
}
