// Stand-in for the Unity engine (headless): the frame loop, scene/prefab registries and the start's control API (not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Headless {
		internal sealed class Invocation { internal MonoBehaviour target; internal string method; internal float at, rate; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
		static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static readonly List<Component> unfilled = new List<Component>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static int building;
		static bool booted;
		internal static int requestedLevel = -1;

		public static bool QuitRequested { get; private set; }

		public static void RegisterScene(string name, Action build) { scenes.Add((name, build)); }
		public static void RegisterPrefab(string resourcePath, GameObject prefab) {
			if (prefab.activeInHierarchy) Deactivate(prefab);
			prefab.asset = true;
			prefabs[resourcePath] = prefab;
			var l = new List<MonoBehaviour>();
			Subtree(prefab, l, false);
			foreach (var c in l) if (!unfilled.Contains(c)) unfilled.Add(c);
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetMouse(Vector3 position) { Input.mouse = position; }
		public static void SetMouseButton(int button, bool down) { Input.buttons[button] = down; }
		public static void SetKey(KeyCode key, bool down) { Input.keys[key] = down; }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }

		public static void Run(float seconds, float step = 1f / 30f) {
			for (float t = 0f; t < seconds - step * 0.001f && !QuitRequested; t += step) Step(step);
		}

		public static void Step(float deltaTime) {
			if (!booted) { booted = true; if (scenes.Count > 0 && requestedLevel < 0 && loads.Count == 0) LoadScene(0, true); }
			Time.frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Input.NewFrame();
			Flush(false);
			foreach (var mb in behaviours.ToArray())
				if (mb.live && !mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start", null); }
			// Unlike Unity, no Time.maximumDeltaTime cap applies, so one long step runs every
			// fixed step it covers: a 0.5 s step with the default 0.02 s fixed step runs
			// FixedUpdate 25 times.
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time) {
				Time.fixedTime += Time.fixedDeltaTime;
				Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Physics.Triggers();
			var due = invokes.FindAll(i => i.at <= Time.time);
			due.Sort((a, b) => a.at.CompareTo(b.at));
			foreach (var inv in due) {
				if (!invokes.Contains(inv)) continue;
				if (inv.target.destroyed) { invokes.Remove(inv); continue; }
				if (inv.rate < 0f) invokes.Remove(inv); else inv.at += Math.Max(inv.rate, 1e-5f);
				Call(inv.target, inv.method, null);
			}
			Each("Update");
			foreach (var c in routines.ToArray())
				if (!c.done && !(c.wait is WaitForEndOfFrame) && Time.frameCount >= c.frame && Ready(c)) Advance(c);
			Each("LateUpdate");
			foreach (var c in routines.ToArray())
				if (!c.done && c.wait is WaitForEndOfFrame) Advance(c);
			for (int guard = 0; guard < 100; guard++) {
				var now = doomed.FindAll(d => d.at <= Time.time);
				if (now.Count == 0) break;
				doomed.RemoveAll(d => d.at <= Time.time);
				foreach (var d in now) if (Object.Alive(d.obj)) DestroyNow(d.obj);
			}
			// Async loads take a fixed number of frames here: progress jumps to 0.9 on the first
			// frame, and the scene loads on a later frame once allowSceneActivation is true; Unity
			// loads in the background for as long as the scene needs.
			foreach (var op in loads.ToArray()) {
				if (op.prog < 0.9f) { op.prog = 0.9f; continue; }
				if (!op.allowSceneActivation) continue;
				loads.Remove(op);
				LoadScene(op.level);
				op.prog = 1f; op.done = true;
			}
			if (requestedLevel >= 0) { int l = requestedLevel; requestedLevel = -1; LoadScene(l); }
		}

		/// <summary>
		/// Quit sends OnApplicationQuit to live behaviours and stops Run, but destroys nothing and
		/// sends no OnDisable or OnDestroy, which Unity sends on shutdown.
		/// </summary>
		public static void Quit() {
			foreach (var mb in behaviours.ToArray()) if (mb.live) Call(mb, "OnApplicationQuit", null);
			QuitRequested = true;
		}

		public static void Reset() {
			foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parentTf == null) { go.asset = false; DestroyNow(go); }
			objects.Clear(); behaviours.Clear(); invokes.Clear(); routines.Clear(); loads.Clear();
			scenes.Clear(); prefabs.Clear(); doomed.Clear(); pending.Clear(); unfilled.Clear();
			building = 0; booted = false; requestedLevel = -1; QuitRequested = false;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = Time.fixedTime = 0f;
			Time.frameCount = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
			Application.loadedLevel = 0; Application.loadedLevelName = "";
			Resources.cache.Clear();
			PlayerPrefs.Forget();
			Input.Clear();
			Screen.width = 1280; Screen.height = 720;
		}

		internal static IEnumerable<GameObject> SceneObjects() {
			foreach (var go in objects.ToArray()) if (!go.destroyed && !go.transform.root.gameObject.asset) yield return go;
		}

		static void Each(string message) {
			foreach (var mb in behaviours.ToArray()) if (mb.live && mb.started && !mb.destroyed) Call(mb, message, null);
		}

		static void LoadScene(int index, bool boot = false) {
			if (index < 0 || index >= scenes.Count) { Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
			booted = true;
			foreach (var go in SceneObjects()) if (go.transform.parentTf == null && !go.keep && !go.destroyed) DestroyNow(go);
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].name;
			building++;
			try { scenes[index].build(); } catch (Exception e) { Debug.LogException(e); }
			building--;
			Flush(false);
			if (boot) return;
			foreach (var mb in behaviours.ToArray()) if (mb.live) Call(mb, "OnLevelWasLoaded", index);
		}

		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.name == name); }

		internal static void Flush(bool assetsOnly) {
			foreach (var c in unfilled.ToArray())
				if (!assetsOnly || c.go.transform.root.gameObject.asset) { unfilled.Remove(c); if (!c.destroyed) Fill(c); }
			if (assetsOnly || building > 0) return;
			var now = pending.ToArray();
			pending.Clear();
			foreach (var mb in now) Wake(mb);
		}

		/// <summary>
		/// Fill differs from Unity: a null serialized field of type GameObject, Transform or an
		/// engine component gets a new child object named after the field (a null Camera field cam
		/// gets a child "cam" with a Camera added), where Unity leaves the reference null; null
		/// arrays of those types become empty, as Unity's serializer makes them, and fields typed
		/// with components from other assemblies, such as game scripts, stay null.
		/// </summary>
		static void Fill(Component c) {
			for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.GetValue(c) != null) continue;
					var ft = f.FieldType;
					bool arr = ft.IsArray;
					var et = arr ? ft.GetElementType() : ft;
					if (et != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(et) && et.Assembly == typeof(Component).Assembly)) continue;
					if (arr) { f.SetValue(c, Array.CreateInstance(et, 0)); continue; }
					var go = new GameObject(f.Name, et == typeof(RectTransform) || et.Namespace == "UnityEngine.UI");
					go.transform.Attach(c.transform);
					if (et == typeof(GameObject)) f.SetValue(c, go);
					else if (typeof(Transform).IsAssignableFrom(et)) f.SetValue(c, go.transform);
					else { building++; f.SetValue(c, go.AddComponent(et)); building--; }
				}
		}

		internal static void Added(Component c) { if (c is MonoBehaviour mb) behaviours.Add(mb); }

		internal static void Attached(Component c) {
			if (building > 0 || c.go.transform.root.gameObject.asset) unfilled.Add(c);
			if (c is MonoBehaviour mb && c.go.activeInHierarchy) { if (building > 0) pending.Add(mb); else Wake(mb); }
		}

		static void Wake(MonoBehaviour mb) {
			if (mb.destroyed || !mb.go.activeInHierarchy || mb.go.transform.root.gameObject.asset) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
			if (mb.enabledFlag && !mb.live && !mb.destroyed && mb.go.activeInHierarchy) { mb.live = true; Call(mb, "OnEnable", null); }
		}

		static void Subtree(GameObject go, List<MonoBehaviour> into, bool activeOnly) {
			if (activeOnly && !go.selfActive) return;
			foreach (var c in go.components) if (c is MonoBehaviour mb) into.Add(mb);
			foreach (var t in go.transform.children) Subtree(t.gameObject, into, activeOnly);
		}

		internal static void Activate(GameObject go) {
			if (!go.activeInHierarchy) return;
			var l = new List<MonoBehaviour>();
			Subtree(go, l, true);
			foreach (var mb in l) if (building > 0) pending.Add(mb); else Wake(mb);
		}

		internal static void Deactivate(GameObject go) {
			var l = new List<MonoBehaviour>();
			Subtree(go, l, false);
			foreach (var mb in l) {
				routines.FindAll(r => r.owner == mb).ForEach(r => r.done = true);
				routines.RemoveAll(r => r.owner == mb);
				if (mb.live) { mb.live = false; Call(mb, "OnDisable", null); }
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb) {
			if (mb.enabledFlag && mb.awoken && !mb.live && mb.go.activeInHierarchy) { mb.live = true; Call(mb, "OnEnable", null); }
			else if (!mb.enabledFlag && mb.live) { mb.live = false; Call(mb, "OnDisable", null); }
		}

		internal static void QueueDestroy(Object obj, float t) { doomed.Add((obj, Time.time + t)); }

		internal static void DestroyNow(Object obj) {
			var go = obj as GameObject;
			if (go != null || obj is Transform) {
				go = go ?? ((Transform)obj).go;
				if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
				if (go.transform.root.gameObject.asset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
				var l = new List<MonoBehaviour>();
				Subtree(go, l, false);
				Deactivate(go);
				foreach (var mb in l) Doom(mb);
				go.transform.Detach();
				Kill(go);
				return;
			}
			if (obj is Component c) {
				if (c is MonoBehaviour mb) {
					routines.FindAll(r => r.owner == mb).ForEach(r => r.done = true);
					routines.RemoveAll(r => r.owner == mb);
					if (mb.live) { mb.live = false; Call(mb, "OnDisable", null); }
					Doom(mb);
					behaviours.Remove(mb);
					invokes.RemoveAll(i => i.target == mb);
				}
				c.go.components.Remove(c);
			}
			obj.destroyed = true;
		}

		static void Doom(MonoBehaviour mb) {
			if (mb.awoken && !mb.dying) { mb.dying = true; Call(mb, "OnDestroy", null); }
		}

		static void Kill(GameObject go) {
			foreach (var t in go.transform.children) Kill(t.gameObject);
			foreach (var c in go.components) {
				c.destroyed = true;
				if (c is MonoBehaviour mb) { behaviours.Remove(mb); invokes.RemoveAll(i => i.target == mb); }
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static MethodInfo Method(Type type, string name, object arg) {
			if (!methods.TryGetValue((type, name), out var found)) {
				var l = new List<MethodInfo>();
				for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) l.Add(m);
				methods[(type, name)] = found = l.ToArray();
			}
			MethodInfo none = null, one = null;
			foreach (var m in found) {
				var ps = m.GetParameters();
				if (ps.Length == 0) none = none ?? m;
				else if (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)) one = one ?? m;
			}
			return arg != null ? one ?? none : none ?? one;
		}

		internal static bool Call(MonoBehaviour mb, string name, object arg) {
			if (mb.destroyed) return false;
			var m = Method(mb.GetType(), name, arg);
			if (m == null) return false;
			try {
				var r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
				if (r is IEnumerator e) StartRoutine(mb, e, null);
			} catch (Exception e) { Debug.LogException(e); }
			return true;
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate) {
			if (Method(mb.GetType(), name, null) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
			invokes.Add(new Invocation { target = mb, method = name, at = Time.time + delay, rate = rate });
		}

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e, string method) {
			if (e == null) return null;
			if (mb.destroyed || !mb.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, method = method };
			c.stack.Push(e);
			routines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopRoutines(MonoBehaviour mb, Predicate<Coroutine> which) {
			foreach (var r in routines.FindAll(r => r.owner == mb && which(r))) { r.done = true; routines.Remove(r); }
		}

		static bool Ready(Coroutine c) {
			switch (c.wait) {
				case WaitForSeconds _: return Time.time >= c.until;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void Advance(Coroutine c) {
			while (!c.done) {
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception ex) { Debug.LogException(ex); c.done = true; routines.Remove(c); return; }
				if (c.done) return;
				if (!more) {
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; routines.Remove(c); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.frame = Time.frameCount + 1;
				if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
				return;
			}
		}
	}
}
