using UnityEngine;

/// <summary>
/// Camera of the old sprite menus. It is switched off while a uGUI store covers them.
/// </summary>
public class RedUICamera : MonoBehaviour {
	private static RedUICamera instance;

	void Awake() {
		instance = this;
	}

	public static void SetCameraEnable(bool enable) {
		if(instance != null)
			instance.GetComponent<Camera>().enabled = enable;
	}
}
