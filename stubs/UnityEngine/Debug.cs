// Stand-in for the Unity engine (headless): Debug writes the log to standard output.
using System;

namespace UnityEngine {
	public static class Debug {
		static void Write(string kind, object message) {
			lock (typeof(Debug)) Console.Out.WriteLine(kind + (message == null ? "Null" : message.ToString()));
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}
}
