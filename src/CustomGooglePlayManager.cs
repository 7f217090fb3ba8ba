using UnityEngine;

/// <summary>
/// All members are static, so callers use them without an instance in the scene.
/// </summary>
public class CustomGooglePlayManager : MonoBehaviour {

	public static bool isInitialized;

	static CustomGooglePlayManager(){

	}

	// Pulic Method =====================================================

	public static void Initialization(){
	}

	public static void Login() {
	}

	//Callback=====

	public static void AuthenticationSuccessful() {
	}

}
