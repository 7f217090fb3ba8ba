// Stand-in for the Unity engine: Animation and AnimationState. Headless: no clip data; a state plays on the
// game clock (Time.time) and, unless it loops, ends after its length.
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimationState {
		internal const float DefaultLength = 1f;
		float baseTime, baseClock, spd = 1f;
		internal bool playing;
		internal readonly string name;
		public float length { get; internal set; } = DefaultLength;
		public WrapMode wrapMode = WrapMode.Default;
		internal AnimationState(string name) { this.name = name; }

		public float time {
			get { return playing ? baseTime + (Time.time - baseClock) * spd : baseTime; }
			set { baseTime = value; baseClock = Time.time; }
		}
		public float speed { get { return spd; } set { time = time; spd = value; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		internal bool running {
			get {
				if (!playing) return false;
				if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever) return true;
				float t = time;
				return spd >= 0f ? t < length : t > 0f;
			}
		}
		internal void Start(float delay) { playing = true; baseTime = spd >= 0f ? 0f : length; baseClock = Time.time + delay; }
		internal float Remaining { get { return running && spd != 0f ? (spd > 0f ? length - time : time) / System.Math.Abs(spd) : 0f; } }
	}

	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] {
			get {
				AnimationState s;
				if (!states.TryGetValue(name, out s)) { s = new AnimationState(name); states[name] = s; }
				return s;
			}
		}
		public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.running) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s; return states.TryGetValue(name, out s) && s.running; }
		public bool Play() { return Play("default"); }
		public bool Play(string name) {
			if (!enabled || name == null) return false;
			Stop();
			this[name].Start(0f);
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		public AnimationState PlayQueued(string name, QueueMode mode) {
			float wait = 0f;
			if (mode == QueueMode.CompleteOthers)
				foreach (AnimationState o in states.Values) if (o.name != name && o.running) wait = Mathf.Max(wait, o.Remaining);
			AnimationState s = this[name];
			s.Start(wait);
			return s;
		}
		public void Stop() { foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s; if (states.TryGetValue(name, out s)) { s.playing = false; s.time = 0f; } }
		public void Sample() { }
	}

}
