// Stand-in for the iTween tweening library: each tween is an iTween component that animates its
// GameObject on the engine loop and calls onstart/onupdate/oncomplete targets by SendMessage.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens a GameObject's position, scale, rotation, renderer color or a free value. Each static
/// call adds one iTween component. Its Update waits out the delay, then TweenStart captures the
/// start and end values once. Update then eases between those values each frame and sends the
/// callbacks by name, and the component removes itself at the end.
/// </summary>
public class iTween : MonoBehaviour {
	/// <summary>
	/// Only six of the library's ease curves exist in this stub, unlike iTween, whose EaseType has
	/// many more.
	/// </summary>
	public enum EaseType { easeOutSine, easeInOutSine, easeOutExpo, easeInOutQuint, linear, spring }

	public string type, method;
	public bool isRunning;
	Hashtable args;
	float time, delay, runningTime, lastRealTime;
	bool isLocal, realTime, isChild, started, done;
	EaseType easeType;
	object fromValue, toValue;

	public static Hashtable Hash(params object[] args) {
		if (args.Length % 2 != 0) {
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }

	public static void ColorTo(GameObject target, Hashtable args) {
		args = CleanArgs(args);
		if (!args.Contains("includechildren") || (bool)args["includechildren"]) {
			for (int i = 0; i < target.transform.childCount; i++) {
				Hashtable copy = (Hashtable)args.Clone();
				copy["ischild"] = true;
				ColorTo(target.transform.GetChild(i).gameObject, copy);
			}
		}
		Launch(target, args, "color", "to");
	}

	public static void Stop(GameObject target) {
		foreach (iTween t in On(target)) t.Dispose();
	}

	static System.Collections.Generic.List<iTween> On(GameObject target) {
		System.Collections.Generic.List<iTween> list = new System.Collections.Generic.List<iTween>();
		foreach (iTween t in target.GetComponentsInChildren<iTween>(true)) if (t.gameObject == target) list.Add(t);
		return list;
	}

	// Stops the tweens whose type and method ("ColorTo", "ScaleTo", "Move"...) start with the given name.
	public static void Stop(GameObject target, string type) {
		type = type.ToLower();
		foreach (iTween t in On(target)) {
			string name = (t.type + t.method).ToLower();
			if (name.StartsWith(type)) t.Dispose();
		}
	}

	public static float FloatUpdate(float currentValue, float targetValue, float speed) {
		return currentValue + (targetValue - currentValue) * speed * Time.deltaTime;
	}

	static Hashtable CleanArgs(Hashtable args) {
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry e in args) {
			object v = e.Value;
			if (v is int) v = (float)(int)v;
			else if (v is double) v = (float)(double)v;
			clean[e.Key.ToString().ToLower()] = v;
		}
		return clean;
	}

	static void Launch(GameObject target, Hashtable args, string type, string method) {
		args = CleanArgs(args);
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.method = method;
		t.args = args;
		t.time = args.Contains("time") ? (float)args["time"] : 1f;
		t.delay = args.Contains("delay") ? (float)args["delay"] : 0f;
		t.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		t.isLocal = args.Contains("islocal") && (bool)args["islocal"];
		t.realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		t.isChild = args.Contains("ischild");
		t.lastRealTime = Time.realtimeSinceStartup;
	}

	void Update() {
		if (done) return;
		float now = Time.realtimeSinceStartup;
		float delta = realTime ? now - lastRealTime : Time.deltaTime;
		lastRealTime = now;
		if (!started) {
			delay -= delta;
			if (delay > 0) return;
			TweenStart();
			delta = 0;
		}
		runningTime += delta;
		float percentage = time > 0 ? runningTime / time : 1f;
		if (percentage >= 1f) {
			Apply(1f);
			CallBack("onupdate");
			done = true;
			isRunning = false;
			CallBack("oncomplete");
			Dispose();
			return;
		}
		Apply(percentage);
		CallBack("onupdate");
	}

	void TweenStart() {
		started = true;
		isRunning = true;
		if (type != "value") {
			foreach (iTween other in On(gameObject)) {
				if (other != this && other.isRunning && other.type == type && other.method == method) other.Dispose();
			}
		}
		Transform tr = transform;
		switch (type) {
		case "move": {
			Vector3 from = isLocal ? tr.localPosition : tr.position;
			Vector3 to = from;
			if (args.Contains("position")) {
				object p = args["position"];
				if (p is Transform) to = isLocal ? ((Transform)p).localPosition : ((Transform)p).position;
				else to = (Vector3)p;
			}
			fromValue = from;
			toValue = Axes(to);
			break;
		}
		case "scale": {
			Vector3 from = tr.localScale;
			Vector3 to = from;
			if (args.Contains("scale")) {
				object s = args["scale"];
				to = s is Transform ? ((Transform)s).localScale : (Vector3)s;
			}
			fromValue = from;
			toValue = Axes(to);
			break;
		}
		case "rotate":
			fromValue = tr.localEulerAngles;
			toValue = args.Contains("amount") ? (Vector3)args["amount"] : Axes(Vector3.zero);
			break;
		case "shake":
			fromValue = isLocal ? tr.localPosition : tr.position;
			toValue = args.Contains("amount") ? (Vector3)args["amount"] : Axes(Vector3.zero);
			break;
		// This stub colors only a Renderer's material, unlike iTween, whose ColorTo also colors
		// GUITexture, GUIText and Light components.
		case "color": {
			Renderer r = GetComponent<Renderer>();
			Color from = r != null ? r.material.color : Color.white;
			Color to = args.Contains("color") ? (Color)args["color"] : from;
			if (args.Contains("r")) to.r = (float)args["r"];
			if (args.Contains("g")) to.g = (float)args["g"];
			if (args.Contains("b")) to.b = (float)args["b"];
			if (args.Contains("a")) to.a = (float)args["a"];
			fromValue = from;
			toValue = to;
			break;
		}
		case "value":
			fromValue = args["from"];
			toValue = args["to"];
			break;
		}
		CallBack("onstart");
	}

	Vector3 Axes(Vector3 v) {
		if (args.Contains("x")) v.x = (float)args["x"];
		if (args.Contains("y")) v.y = (float)args["y"];
		if (args.Contains("z")) v.z = (float)args["z"];
		return v;
	}

	void Apply(float percentage) {
		Transform tr = transform;
		switch (type) {
		case "move": {
			Vector3 v = Ease((Vector3)fromValue, (Vector3)toValue, percentage);
			if (isLocal) tr.localPosition = v; else tr.position = v;
			break;
		}
		case "scale":
			tr.localScale = Ease((Vector3)fromValue, (Vector3)toValue, percentage);
			break;
		case "rotate":
			tr.localEulerAngles = (Vector3)fromValue + Ease(Vector3.zero, (Vector3)toValue, percentage);
			break;
		case "shake": {
			Vector3 start = (Vector3)fromValue, amount = (Vector3)toValue;
			float fade = 1f - percentage;
			Vector3 v = start + new Vector3(UnityEngine.Random.Range(-amount.x * fade, amount.x * fade),
				UnityEngine.Random.Range(-amount.y * fade, amount.y * fade), UnityEngine.Random.Range(-amount.z * fade, amount.z * fade));
			if (isLocal) tr.localPosition = v; else tr.position = v;
			break;
		}
		case "color": {
			Color a = (Color)fromValue, b = (Color)toValue;
			Renderer r = GetComponent<Renderer>();
			if (r != null) r.material.color = new Color(Ease(a.r, b.r, percentage), Ease(a.g, b.g, percentage), Ease(a.b, b.b, percentage), Ease(a.a, b.a, percentage));
			break;
		}
		case "value": {
			object value;
			if (fromValue is Vector2) {
				Vector2 a = (Vector2)fromValue, b = (Vector2)toValue;
				value = new Vector2(Ease(a.x, b.x, percentage), Ease(a.y, b.y, percentage));
			} else if (fromValue is Vector3) {
				value = Ease((Vector3)fromValue, (Vector3)toValue, percentage);
			} else if (fromValue is Color) {
				Color a = (Color)fromValue, b = (Color)toValue;
				value = new Color(Ease(a.r, b.r, percentage), Ease(a.g, b.g, percentage), Ease(a.b, b.b, percentage), Ease(a.a, b.a, percentage));
			} else {
				value = Ease((float)fromValue, (float)toValue, percentage);
			}
			args["onupdateparams"] = value;
			break;
		}
		}
	}

	Vector3 Ease(Vector3 a, Vector3 b, float p) {
		return new Vector3(Ease(a.x, b.x, p), Ease(a.y, b.y, p), Ease(a.z, b.z, p));
	}

	float Ease(float start, float end, float value) {
		float d = end - start;
		switch (easeType) {
		case EaseType.linear:
			return start + d * value;
		case EaseType.spring:
			value = Math.Max(0f, Math.Min(1f, value));
			value = (float)((Math.Sin(value * Math.PI * (0.2f + 2.5f * value * value * value)) * Math.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value))));
			return start + d * value;
		case EaseType.easeOutSine:
			return d * (float)Math.Sin(value * (Math.PI * 0.5)) + start;
		case EaseType.easeInOutSine:
			return -d * 0.5f * ((float)Math.Cos(Math.PI * value) - 1f) + start;
		case EaseType.easeInOutQuint:
			value /= 0.5f;
			if (value < 1f) return d * 0.5f * value * value * value * value * value + start;
			value -= 2f;
			return d * 0.5f * (value * value * value * value * value + 2f) + start;
		default:
			return d * (1f - (float)Math.Pow(2, -10 * value)) + start;
		}
	}

	void CallBack(string callbackType) {
		if (!args.Contains(callbackType) || isChild) return;
		GameObject target = args.Contains(callbackType + "target") ? (GameObject)args[callbackType + "target"] : gameObject;
		if (target != null) target.SendMessage((string)args[callbackType], args[callbackType + "params"], SendMessageOptions.DontRequireReceiver);
	}

	void Dispose() {
		done = true;
		isRunning = false;
		Destroy(this);
	}
}
