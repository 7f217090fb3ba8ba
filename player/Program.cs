// The Unity player's part: registers the scenes and prefabs, loads "Loading", steps frames on a fixed step and
// reads commands (stdin, or a file given as argument) so a run can be replayed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player {
	public static class Program {
		public const float Frame = 1f / 30f;

		public static int Main(string[] args) {
			GameServer.Server server = null;
			if (Environment.GetEnvironmentVariable("GAME_SERVER_EMBED") == "1") {
				// The embedded server keeps its accounts beside the PlayerPrefs unless GAME_SERVER_STATE names a file.
				if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_STATE"))) {
					string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					if (string.IsNullOrEmpty(dir)) dir = ".data";
					Directory.CreateDirectory(dir);
					Environment.SetEnvironmentVariable("GAME_SERVER_STATE", System.IO.Path.Combine(dir, "gameserver.json"));
				}
				server = GameServer.Server.Start(Settings.ServerPort);
				server.ServeWebServices(Settings.WebServicesUrl);
			}
			Scenes.Register();
			Headless.Step(Frame);
			TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
			string line;
			while (!Headless.QuitRequested && (line = input.ReadLine()) != null) {
				string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (a.Length == 0 || a[0].StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				try {
					if (!Command(a)) Console.WriteLine("usage: click OBJECT METHOD [ARG] | type OBJECT TEXT | tap X Y | swipe up|down|left|right | key KEY | screen | wait N | quit");
				} catch (Exception e) {
					Console.WriteLine(e.Message);
				}
			}
			if (!Headless.QuitRequested) Headless.Quit();
			if (server != null) server.Stop();
			return 0;
		}

		public static bool Command(string[] a) {
			switch (a[0]) {
				case "click":
					if (a.Length < 3) return false;
					Click(a[1], a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null);
					Headless.Step(Frame);
					return true;
				case "type":
					if (a.Length < 3) return false;
					Text(a[1]).text = string.Join(" ", a.Skip(2));
					Headless.Step(Frame);
					return true;
				case "tap":
					if (a.Length < 3) return false;
					Tap(new Vector2(float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(a[2], System.Globalization.CultureInfo.InvariantCulture)));
					return true;
				case "swipe":
					if (a.Length < 2) return false;
					Swipe(a[1]);
					return true;
				case "key":
					if (a.Length < 2) return false;
					Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
					return true;
				case "screen":
					Console.Write(Screen());
					return true;
				case "wait":
					if (a.Length < 2) return false;
					Wait(float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture));
					return true;
				case "quit":
					Headless.Quit();
					return true;
			}
			return false;
		}

		// Frames paced at real time, as a device runs them (the server's replies arrive in real time).
		public static void Wait(float seconds) {
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (int n = 1; n * Frame <= seconds + Frame * 0.001f && !Headless.QuitRequested; n++) {
				Headless.Step(Frame);
				int ahead = (int)(n * Frame * 1000 - clock.ElapsedMilliseconds);
				if (ahead > 0) System.Threading.Thread.Sleep(ahead);
			}
		}

		// A button press: SendMessage to the named object, the argument converted to the receiver's parameter type.
		public static void Click(string obj, string method, string arg) {
			GameObject go = Find(obj);
			if (go == null) throw new ArgumentException("no active object " + obj);
			object value = arg;
			if (arg != null)
				foreach (Component c in go.GetComponents<MonoBehaviour>()) {
					MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
					if (m != null) { value = Convert.ChangeType(arg, m.GetParameters()[0].ParameterType); break; }
				}
			go.SendMessage(method, value);
		}

		// The text field on the object (what the code reads as typed).
		static UnityEngine.UI.Text Text(string obj) {
			GameObject go = Find(obj);
			UnityEngine.UI.Text t = go == null ? null : go.GetComponent<UnityEngine.UI.Text>();
			if (t == null) throw new ArgumentException("no active text field " + obj);
			return t;
		}

		// An active object by name or path (as GameObject.Find); a part NAME#n is the n-th of the active objects of that
		// name beside each other (under one parent or at the root), as the screen lists them.
		static GameObject Find(string obj) {
			if (!obj.Contains('#')) return GameObject.Find(obj);
			string[] parts = obj.TrimStart('/').Split('/');
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform))) {
				int i = parts.Length - 1;
				for (Transform p = t; i >= 0 && p != null && (parts[i].Contains('#') ? Name(p) : p.name) == parts[i]; i--) p = p.parent;
				if (i < 0) return t.gameObject;
			}
			return null;
		}

		// A key pressed for a frame and released the next (the device's Back key is Escape).
		static void Key(KeyCode key) {
			Headless.SetKey(key, true);
			Headless.Step(Frame);
			Headless.SetKey(key, false);
			Headless.Step(Frame);
		}

		// One frame with the finger (touch, mode 0) and the mouse button (mode 1) down at the point, one with it lifted.
		static void Tap(Vector2 p) {
			Headless.SetTouches(new Touch { position = p, phase = TouchPhase.Began });
			Headless.SetMouse(p);
			Headless.SetMouseButton(0, true);
			Headless.Step(Frame);
			Headless.SetTouches(new Touch { position = p, phase = TouchPhase.Ended });
			Headless.SetMouseButton(0, false);
			Headless.Step(Frame);
			Headless.SetTouches();
		}

		// Mouse down at the screen's centre, moved a fifth of the screen height that way, lifted.
		static void Swipe(string dir) {
			Vector2 c = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
			float d = UnityEngine.Screen.height / 5f;
			Vector2 to = dir == "up" ? new Vector2(c.x, c.y + d) : dir == "down" ? new Vector2(c.x, c.y - d)
				: dir == "left" ? new Vector2(c.x - d, c.y) : new Vector2(c.x + d, c.y);
			Headless.SetMouse(c);
			Headless.SetMouseButton(0, true);
			Headless.Step(Frame);
			Headless.SetMouse(to);
			Headless.Step(Frame);
			Headless.SetMouseButton(0, false);
			Headless.Step(Frame);
		}

		// The visible texts of the active objects, one per line with the object's path; active buttons as [path].
		public static string Screen() {
			var sb = new System.Text.StringBuilder("scene: " + Application.loadedLevelName + "\n");
			foreach (Component c in UnityEngine.Object.FindObjectsOfType(typeof(Component))) {
				string text = c is UnityEngine.UI.Text t && t.enabled ? t.text : c is SpriteText s && s.enabled ? s.Text
					: c is DynamicSpriteText d && d.enabled ? d.Text : null;
				if (!string.IsNullOrEmpty(text)) sb.Append(Path(c.transform)).Append(": ").AppendLine(text.Replace("\n", " / "));
				else if (c is UnityEngine.UI.Button || c is UIButton) sb.Append('[').Append(Path(c.transform)).AppendLine("]");
			}
			return sb.ToString();
		}

		static string Path(Transform t) {
			return t.parent == null ? Name(t) : Path(t.parent) + "/" + Name(t);
		}

		// The name, with #n when active objects beside it share it: the n-th of them.
		static string Name(Transform t) {
			var same = (t.parent != null ? t.parent.Cast<Transform>() : UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(x => x.parent == null))
				.Where(x => x.name == t.name && x.gameObject.activeInHierarchy).ToList();
			return same.Count > 1 ? t.name + "#" + (same.IndexOf(t) + 1) : t.name;
		}
	}
}
