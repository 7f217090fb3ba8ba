// Stand-in for the Unity engine (headless): Resources returns prefabs registered with Headless, else a blank placeholder of the asked type.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Resources {
		internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance) {
			Headless.Flush(true);
			var type = systemTypeInstance;
			if (Headless.prefabs.TryGetValue(path, out var prefab) && Object.Alive(prefab)) {
				if (type.IsInstanceOfType(prefab)) return prefab;
				if (typeof(Component).IsAssignableFrom(type)) { var c = prefab.GetComponent(type); if (c != null) return c; }
			}
			if (cache.TryGetValue((path, type), out var o) && Object.Alive(o)) return o;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				var go = new GameObject(name) { asset = true };
				o = type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.AddComponent(type);
			} else if (type.IsAbstract) {
				return null;
			} else {
				try { o = (Object)Activator.CreateInstance(type, true); } catch (MissingMethodException) { o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
				o.name = name;
			}
			cache[(path, type)] = o;
			return o;
		}
		/// <summary>
		/// The body is empty, so nothing is freed and the cache keeps the object, unlike Unity,
		/// which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}
}
