// Small helpers for the scene builders: named objects with components, and blank SDK widgets for unwired fields.
using System;
using System.Reflection;
using UnityEngine;

namespace Player {
	public static class W {
		static readonly Type[] Widgets = { typeof(SpriteText), typeof(PackedSprite), typeof(UIButton), typeof(UIScrollList), typeof(UISprite), typeof(SmoothMoves.BoneAnimation) };

		public static GameObject Obj(string name, Transform parent = null, bool active = true) {
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			if (!active) go.SetActive(false);
			return go;
		}

		public static T Add<T>(string name, Transform parent = null) where T : Component {
			return Obj(name, parent).AddComponent<T>();
		}

		// A labelled uGUI button under the parent (inactive unless shown by the code).
		public static UnityEngine.UI.Button Button(string name, Transform parent, string label, bool active = false) {
			GameObject go = Obj(name, parent, active);
			Add<UnityEngine.UI.Text>("Label", go.transform).text = label;
			return go.AddComponent<UnityEngine.UI.Button>();
		}

		// A blank rendered UI object with the component (or bare, for GameObject/Transform); assets stand alone.
		public static object Blank(string name, Transform parent, Type type) {
			if (typeof(ScriptableObject).IsAssignableFrom(type)) return Activator.CreateInstance(type);
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) return Activator.CreateInstance(type, true);
			GameObject go = Obj(name, parent);
			go.AddComponent<RectTransform>();
			go.AddComponent<Renderer>();
			return type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)go.AddComponent(type);
		}

		// n blank objects with the component.
		public static T[] Many<T>(string name, Transform parent, int n) {
			T[] a = new T[n];
			for (int i = 0; i < n; i++) a[i] = (T)Blank(name + i, parent, typeof(T));
			return a;
		}

		// Puts the component on each of the objects (what the code reads from them).
		public static void With<T>(System.Collections.IEnumerable objs, params Type[] widgets) where T : Component {
			foreach (object o in objs) Blanks(((o as Component)?.gameObject ?? (GameObject)o).AddComponent<T>(), 16, widgets);
		}

		// Fills the component's null inspector fields typed as SDK widgets (and as the extra types given) with blank
		// child objects carrying that component. With a size, also its null GameObject/Transform fields (as UI objects),
		// its null assets (materials, textures) and its unset arrays of those, of engine components and of widgets
		// (that many blank elements).
		public static T Blanks<T>(T c, int size, params Type[] extra) where T : Component {
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector))) continue;
					object v = f.GetValue(c);
					bool arr = f.FieldType.IsArray;
					if (arr ? size == 0 || (v != null && ((Array)v).Length > 0) : v != null) continue;
					Type et = arr ? f.FieldType.GetElementType() : f.FieldType;
					bool widget = Array.IndexOf(Widgets, et) >= 0 || Array.IndexOf(extra, et) >= 0;
					bool engine = typeof(UnityEngine.Object).IsAssignableFrom(et) && et.Assembly == typeof(Component).Assembly && !et.IsAbstract;
					if (!widget && !(size > 0 && engine && (arr || et == typeof(GameObject) || et == typeof(Transform) || !typeof(Component).IsAssignableFrom(et)))) continue;
					if (!arr) { f.SetValue(c, Blank(f.Name, c.transform, et)); continue; }
					Array a = Array.CreateInstance(et, size);
					for (int i = 0; i < size; i++) a.SetValue(Blank(f.Name + i, c.transform, et), i);
					f.SetValue(c, a);
				}
			return c;
		}
	}
}
