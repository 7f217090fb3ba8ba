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

		// Fills the component's null inspector fields typed as SDK widgets (and as the extra types given) with blank
		// child objects carrying that component; arrays of them stay empty.
		public static T Blanks<T>(T c, params Type[] extra) where T : Component {
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
					Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
					if (Array.IndexOf(Widgets, et) < 0 && Array.IndexOf(extra, et) < 0) continue;
					f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(et, 0) : Obj(f.Name, c.transform).AddComponent(et));
				}
			return c;
		}
	}
}
