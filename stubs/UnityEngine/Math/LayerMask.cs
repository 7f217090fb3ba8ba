// Stand-in for the Unity engine: LayerMask (the built-in layer names; user layers get free slots by name).
using System.Collections.Generic;

namespace UnityEngine {
	public struct LayerMask {
		static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		int m;
		public int value { get { return m; } set { m = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m; }
		public static implicit operator LayerMask(int v) { return new LayerMask { m = v }; }
		public static int NameToLayer(string name) {
			if (string.IsNullOrEmpty(name)) return -1;
			lock (layers) {
				int i = layers.IndexOf(name);
				if (i >= 0) return i;
				if (layers.Count < 8) layers.AddRange(new string[8 - layers.Count]);
				if (layers.Count >= 32) return -1;
				layers.Add(name);
				return layers.Count - 1;
			}
		}
	}
}
