// Stand-in for the Unity engine (headless): Input and Screen, holding the values the start sets through Headless.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		internal static Vector3 mouse;
		internal static Touch[] touchList = new Touch[0];
		internal static readonly bool[] buttons = new bool[3];
		static readonly bool[] held = new bool[3], was = new bool[3];
		internal static readonly Dictionary<KeyCode, bool> keys = new Dictionary<KeyCode, bool>();
		static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>(), wasKeys = new HashSet<KeyCode>();

		internal static void NewFrame() {
			for (int i = 0; i < 3; i++) { was[i] = held[i]; held[i] = buttons[i]; }
			wasKeys.Clear(); wasKeys.UnionWith(heldKeys);
			heldKeys.Clear();
			foreach (var k in keys) if (k.Value) heldKeys.Add(k.Key);
		}
		internal static void Clear() {
			mouse = new Vector3(0f, 0f, 0f); touchList = new Touch[0]; keys.Clear(); heldKeys.Clear(); wasKeys.Clear();
			for (int i = 0; i < 3; i++) buttons[i] = held[i] = was[i] = false;
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return held[button] && !was[button]; }
		public static bool GetMouseButtonUp(int button) { return !held[button] && was[button]; }
		public static bool GetKeyDown(KeyCode key) { return heldKeys.Contains(key) && !wasKeys.Contains(key); }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
	}

	public static class Screen {
		/// <summary>
		/// Screen.width and Screen.height start at 1280 by 720 in this stub and change only through
		/// internal setters, unlike Unity, where they report the size of the actual display or
		/// window.
		/// </summary>
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}
}
