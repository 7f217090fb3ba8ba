// Stand-in for the native notification plug-in. A device without the plug-in has no NativePlugin
// object in the scene, so instance stays null and the game skips its local notifications; an
// object that does carry the component logs each notification it is asked to show.
using System;
using UnityEngine;

public class NativePlugin : MonoBehaviour {
	public static NativePlugin instance;
	public static DateTime previousEnergyMessage;
	public static DateTime previousMountMessage;

	void Awake() {
		instance = this;
	}

	public void ShowNotification(string message, int delaySeconds, string title, string subtitle) {
		Debug.Log("[NativePlugin] notification in " + delaySeconds + " s: " + title + " / " + subtitle + ": " + message);
	}
}
