// Stand-in for the Unity engine: AndroidJavaObject/AndroidJavaClass. There is no Java VM and no plug-in: the player class
// com.unity3d.player.UnityPlayer and its currentActivity are there, as on any device; any other class is not found,
// and every method call fails as a method the plug-in would have added (NoSuchMethodError).
using System;

namespace UnityEngine {
	public sealed class AndroidJavaException : Exception {
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable {
		protected readonly string className;
		internal AndroidJavaObject(string className) { this.className = className; }
		public void Call(string methodName, params object[] args) { throw Missing(methodName, false); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw Missing(methodName, false); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { throw Missing(methodName, true); }
		public FieldType GetStatic<FieldType>(string fieldName) {
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(FieldType) == typeof(AndroidJavaObject))
				return (FieldType)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field " + fieldName + " in class " + className);
		}
		AndroidJavaException Missing(string method, bool isStatic) {
			return new AndroidJavaException("java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "non-static ") + "method " + className + "." + method);
		}
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {
			if (className != "com.unity3d.player.UnityPlayer")
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}
	}
}
