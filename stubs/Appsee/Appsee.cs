// Stand-in for the Appsee session-recording analytics SDK: no service here, each call is written to the log.
using UnityEngine;

public static class Appsee {
	public static void StartScreen(string screenName) {
		Debug.Log("[Appsee] screen " + screenName);
	}

	public static void SetUserID(string userID) {
		Debug.Log("[Appsee] user " + userID);
	}
}
