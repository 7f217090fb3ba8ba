// Stand-in for Prime31's Utils helper: logObject writes an object (dictionaries and lists
// included) to the log as JSON.
namespace Prime31 {
	public static class Utils {
		public static void logObject(object obj) {
			UnityEngine.Debug.Log(System.Text.Json.JsonSerializer.Serialize(obj, new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
