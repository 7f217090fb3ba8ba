// Stand-in for the Unity engine: particles, audio, canvas and debug-drawing types. Nothing is simulated, heard or drawn.
namespace UnityEngine {
	public class ParticleSystem : Component {
		public float emissionRate = 10f;
	}
	public class ParticleEmitter : Component {
		public float minEmission = 50f, maxEmission = 50f, minEnergy = 3f, maxEnergy = 3f;
		public Vector3 localVelocity;
	}
	public class ParticleAnimator : Component { }

	public class AudioClip : Object {
		public float length { get; internal set; }
	}
	public class AudioSource : Behaviour {
		float started = -1f;
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, mute;
		public bool isPlaying { get { return started >= 0f && clip != null && (loop || Time.time - started < clip.length); } }
		public void Play() { started = Time.time; }
		public void Stop() { started = -1f; }
		public void Pause() { started = -1f; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class Canvas : Behaviour { }
	public class CanvasGroup : Component {
		public float alpha = 1f;
	}

	public static class Gizmos {
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
	public static class GUI {
		public static bool Button(Rect position, string text) { return false; }
	}

	public class TouchScreenKeyboard { }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum KeyCode { None = 0, Escape = 27, O = 111 }
}
