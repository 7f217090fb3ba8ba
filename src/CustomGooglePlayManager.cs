using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// All members are static, so callers use them without an instance in the scene.
/// </summary>
public class CustomGooglePlayManager : MonoBehaviour {

	public static bool isInitialized;

	static CustomGooglePlayManager(){

	}

	// Pulic Method =====================================================

	public static void Initialization(){
		PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
		PlayGamesPlatform.Activate();
		isInitialized = true;
	}

	public static void Login() {
		if (!isInitialized)
			Initialization();
		// As the Facebook login does, a failed sign-in clears the saved login type and shows the login buttons again.
		Social.localUser.Authenticate(success => {
			if (success)
				AuthenticationSuccessful();
			else if (CSLoading.Instance != null) {
				PlayerPrefs.SetString("accountLoginType", string.Empty);
				CSLoading.Instance.AutoLoginOrShowButtons();
			}
		});
	}

	//Callback=====

	public static void AuthenticationSuccessful() {
		PublicHolder.Instance.GlobalData.mySnType = (int) eSnType.SnType_GooglePlus;
		PublicHolder.Instance.GlobalData.mySnId = Social.localUser.id;
		if (CSLoading.Instance != null)
			CSLoading.Instance.GooglePlusLoginCallback();
	}

}
