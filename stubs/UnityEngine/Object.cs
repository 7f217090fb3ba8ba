// Stand-in for the Unity engine (headless): UnityEngine.Object with Unity's null semantics, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objName;

		public virtual string name { get { return objName; } set { objName = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
		public override int GetHashCode() { return id; }

		internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if ((object)a == null || (object)b == null) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) Headless.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) Headless.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj) {
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			// For an object under a parent this marks its root instead, whereas Unity's
			// DontDestroyOnLoad works only on root objects and just logs a warning for a child.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			foreach (var go in Headless.SceneObjects())
				if (go.activeInHierarchy) {
					if (go is T g) return g;
					foreach (var c in go.components) if (c is T t && Alive(c)) return t;
				}
			return null;
		}

		public static Object[] FindObjectsOfType(Type type) {
			var l = new List<Object>();
			foreach (var go in Headless.SceneObjects())
				if (go.activeInHierarchy) foreach (var c in go.components) if (type.IsInstanceOfType(c) && Alive(c)) l.Add(c);
			return l.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, t => { t.position = position; t.rotation = rotation; }); }

		static Object Clone(Object original, Action<Transform> place) {
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Headless.Flush(true);
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (srcGo == null) {
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var pending = new List<Component>();
			var root = CloneTree(srcGo, map, pending);
			for (int i = 0; i < pending.Count; i += 2) CopyFields(pending[i], pending[i + 1], map, 0);
			root.name = srcGo.name + "(Clone)";
			if (place != null) place(root.transform);
			Headless.Activate(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> pending) {
			var go = new GameObject(src.name, src.transform is RectTransform);
			map[src] = go;
			go.layer = src.layer; go.tag = src.tag; go.selfActive = src.selfActive;
			src.transform.CopyTo(go.transform);
			map[src.transform] = go.transform;
			foreach (var c in src.components) {
				if (c is Transform || !Alive(c)) continue;
				var nc = go.AttachNew(c.GetType());
				map[c] = nc;
				pending.Add(c); pending.Add(nc);
				if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
			}
			foreach (var child in src.transform.children)
				if (Alive(child)) CloneTree(child.gameObject, map, pending).transform.Attach(go.transform);
			return go;
		}

		static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth) {
			for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType) {
				bool engine = IsEngine(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!engine && (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))) continue;
					if (CopyValue(f.GetValue(src), f.GetValue(dst), engine, map, depth, out object nv)) f.SetValue(dst, nv);
				}
			}
		}

		static bool CopyValue(object v, object into, bool engine, Dictionary<object, object> map, int depth, out object nv) {
			nv = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (map.TryGetValue(v, out var m)) { nv = m; return true; }
			if (v is Object || v is Delegate) return v is Object;
			// Nesting deeper than seven levels is left uncopied in this stub, unlike Unity, whose
			// serializer stops at a depth of ten.
			if (depth > 7) return false;
			var vt = v.GetType();
			if (v is Array a) {
				var na = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (CopyValue(a.GetValue(i), null, engine, map, depth + 1, out var e)) na.SetValue(e, i);
				nv = na; return true;
			}
			bool list = v is IList && vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>);
			if (list || engine && (v is IList || v is IDictionary)) {
				var n = into != null && into.GetType() == vt ? into : Activator.CreateInstance(vt);
				if (n is IList nl) {
					nl.Clear();
					foreach (var e in (IList)v) if (CopyValue(e, null, engine, map, depth + 1, out var ne)) nl.Add(ne);
				} else {
					var nd = (IDictionary)n;
					nd.Clear();
					foreach (DictionaryEntry e in (IDictionary)v) if (CopyValue(e.Value, null, engine, map, depth + 1, out var ne)) nd[e.Key] = ne;
				}
				nv = n; return true;
			}
			if (IsEngine(vt) || vt.IsDefined(typeof(SerializableAttribute), false)) {
				object n;
				try { n = Activator.CreateInstance(vt, true); } catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt); }
				// Recording the copy makes two fields that share one plain object share one copy
				// in the clone, unlike Unity, whose serializer copies such objects by value, once
				// for each field.
				map[v] = n;
				CopyFields(v, n, map, depth + 1);
				nv = n; return true;
			}
			return false;
		}
	}
}
