/*
 * Runs one persistent Unity component that first signs the player into Google Play Games and then
 * initializes the Facebook SDK, passing both results to a one-time Hashtable callback. Facebook
 * login results are written into the game's global account data and passed to the loading screen.
 * Sharing a screenshot runs through a chain of callbacks: it may log in with publish permission,
 * ask the game server whether the Facebook account already belongs to a player, switch the
 * account, check the granted permissions and finally post the image. Along that chain the pending
 * screenshot bytes are held in a field, and each server-event handler removes its own subscription
 * when it fires.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Prime31;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Facebook.Unity;
using UnityEngine.SocialPlatforms;

public class SocialManager : MonoBehaviour 
{
	/// <summary>
	/// Backing field for Instance, filled lazily on first access.
	/// </summary>
	private static SocialManager _instance;

	// Initialization
	private bool _playServicesInitialized;
	/// <summary>
	/// Set by _OnFBInitComplete, and also set in Start when FB.IsInitialized is already true after
	/// the single frame wait.
	/// </summary>
	private bool _facebookInitialized;

	/// <summary>
	/// These strings go into the Hashtable passed to the init callback. They hold bool.ToString()
	/// text such as "True", or the raw text from an authentication event.
	/// </summary>
	private string _playServicesInitResult = string.Empty;
	private string _facebookInitResult = string.Empty;
	/// <summary>
	/// Stored by Create, invoked once at the end of Start, then cleared.
	/// </summary>
	private Action<Hashtable> _onInitializationComplete;

	// Screenshot to share
	private byte[] _backloggedScreenshot;

	// Facebook (for testing)
	private string _facebookTestingId = string.Empty;

	/// <summary>
	/// Returns a component already in the scene if there is one. Otherwise it makes a child object
	/// under a "_Managers" object that survives scene loads. typeof(SocialManager).ToString() gives
	/// "SocialManager", so the child is named "_SocialManager".
	/// </summary>
	public static SocialManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = (SocialManager) FindObjectOfType<SocialManager>();
				
				if(_instance == null)
				{
					GameObject go = GameObject.Find("_Managers");
					if(go == null)
						go = new GameObject("_Managers");
						
					// Keeping the parent alive across scene loads also keeps the child manager
					// alive, because children follow their parent.
					DontDestroyOnLoad(go);
					
					GameObject managerInstanceObject = new GameObject();
					managerInstanceObject.name = "_" + (typeof(SocialManager)).ToString();
					managerInstanceObject.transform.SetParent(go.transform);
					_instance = managerInstanceObject.AddComponent<SocialManager>();
				}
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// This only stores the callback. Start invokes it once initialization ends, so it has to be
	/// set before then: a callback set after Start has finished is never called.
	/// </summary>
	public void Create(Action<Hashtable> onInitializationComplete = null)
	{
		_onInitializationComplete = onInitializationComplete;
	}

	/// <summary>
	/// Unlike Instance, this never creates the manager. It only reports whether Instance has
	/// already assigned one.
	/// </summary>
	public static bool Exists()
	{
		return _instance != null;
	}

	/// <summary>
	/// Set to true after a successful Facebook login or account switch.
	/// </summary>
	public static bool UseFacebook { get; set; }

	/// <summary>
	/// Set to true only after the server confirms the switch to Facebook.
	/// </summary>
	public static bool RequiresReloadFromRun { get; set; }

	/// <summary>
	/// Consumed, and reset to false, by _ShowSettings once the Game scene's button manager is
	/// ready.
	/// </summary>
	public static bool NeedsShowSettings { get; set; }

	// Share Context
	public static string PhotoShareContext { get; set; }

	/// <summary>
	/// Initialization is strictly ordered: Play Games is configured and activated, authentication
	/// starts, the coroutine waits frame by frame until the flag is set, and only then does
	/// Facebook initialize.
	/// </summary>
	private IEnumerator Start()
	{
		// Create Client
		PlayGamesClientConfiguration.Builder builder = new PlayGamesClientConfiguration.Builder();
		PlayGamesClientConfiguration config = builder.Build();
		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate makes Play Games the active Social platform, so the Social.localUser and
		// Social.LoadAchievements calls in this class go to Play Games.
		PlayGamesPlatform.Activate();

		Debug.Log("[x] SocialManager ---> Using Android Google Plus.");
		Social.localUser.Authenticate(_OnUserAuthenticated);

		while(!_playServicesInitialized)
		{
			yield return null;
		}

		Debug.Log("[x] SocialManager ---> Play Services Initialization complete.");
		
		// Now initialize FB
		FB.Init(_OnFBInitComplete, null, null);

		// This yields at most one frame; execution then continues whether or not the Facebook init
		// callback has run.
		if(!(FB.IsInitialized && _facebookInitialized))
		{
			yield return null;
		}

		// Just in case facebook is finished initializing before next frame (we need to wait for the next frame anyways)
		if(FB.IsInitialized)
			_facebookInitialized = true;

		// Done with all initialization
		Debug.Log("[x] SocialManager ---> Initialization complete.");

		// Populate results
		Hashtable results = new Hashtable();
		// If the Facebook callback has not run yet, "facebookInitResult" keeps its initial value.
		results.Add("playservices", _playServicesInitResult);
		results.Add("facebookInitResult", _facebookInitResult);

		if(_onInitializationComplete != null)
			_onInitializationComplete(results);

		// Clearing the callback means a later run cannot call the same subscriber a second time.
		_onInitializationComplete = null;
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// There are three cases. If Facebook is initialized and either not logged in or forced, a
	/// read-permission login dialog is shown. If it is already logged in, the dialog is skipped and
	/// the alternate handler gets a fixed message. Otherwise only an error is logged.
	/// </summary>
	public void LoginToFacebook(bool forceReAuthenticate = false)
	{
		if(FB.IsInitialized &&
		   (!FB.IsLoggedIn || forceReAuthenticate))
		{
			FB.LogInWithReadPermissions(string.Empty, _OnFBLoginComplete);
		}
		else if(FB.IsInitialized &&
				FB.IsLoggedIn)
		{
			string output = "Automatically Logged In";
			_OnFBLoginCompleteAlt(output);
		}
		else
		{
			Debug.LogError("[x] SocialManager ---> FB Not initialized!");
		}
	}

	/// <summary>
	/// Returns the user id from the current access token, or an empty string when Facebook is not
	/// initialized or not logged in.
	/// </summary>
	public string GetFacebookID()
	{
		if(FB.IsInitialized &&
		   FB.IsLoggedIn)
		{
			return AccessToken.CurrentAccessToken.UserId;
		}

		return string.Empty;
	}

	/// <summary>
	/// Unity calls this after a scene loads; the settings panel is opened only for the "Game" scene
	/// while the flag is set.
	/// </summary>
	public void OnLevelWasLoaded(int level)
	{
		if(NeedsShowSettings && Application.loadedLevelName == "Game")
			StartCoroutine(_ShowSettings());
	}

	/// <summary>
	/// Waits until the button manager exists and isBtnNotWork is false. It then checks the flag and
	/// scene again, because either may have changed during the wait. Clearing the flag before
	/// showing makes the panel open once.
	/// </summary>
	private IEnumerator _ShowSettings()
	{
		while(CSBtnManager.singleBtnManager == null || CSBtnManager.singleBtnManager.isBtnNotWork)
			yield return null;

		if(NeedsShowSettings && Application.loadedLevelName == "Game")
		{
			NeedsShowSettings = false;
			CSBtnManager.singleBtnManager.ForceShowSettings();
		}
	}

	// Swrve
	public void OnOpenMenu()
	{
		// The three methods below each send a single named Swrve analytics event with no payload.
		SwrveComponent.Instance.SDK.NamedEvent("social.facebook.click", null);
	}

	public void OnLikeApp()
	{
		SwrveComponent.Instance.SDK.NamedEvent("social.facebook.like", null);
	}

	public void OnShareApp()
	{
		SwrveComponent.Instance.SDK.NamedEvent("social.facebook.share", null);
	}

	/// <summary>
	/// Records the login state as "True"/"False" text for the init results, then sets the flag that
	/// Start checks.
	/// </summary>
	private void _OnFBInitComplete()
	{
		Debug.Log("[x] SocialManager ---> Facebook initialization complete");

		if(FB.IsLoggedIn)
		{
			Debug.Log("[x] SocialManager ---> Facebook logged in on initialization");
		}
		else
		{
			Debug.Log("[x] SocialManager ---> Facebook not logged in on initialization");
		}

		_facebookInitResult = FB.IsLoggedIn.ToString();
		_facebookInitialized = true;
	}

	/// <summary>
	/// On success, the global data is marked with the Facebook network type and the token's user
	/// id, and the loading screen is notified. On failure, the saved login type is cleared, the
	/// loading screen falls back to auto-login or its buttons, and the login-screen tutorial event
	/// is sent once per install, because the "loginScreenEvent" PlayerPrefs key is written before
	/// it is sent.
	/// </summary>
	private void _OnFBLoginComplete(ILoginResult result)
	{
		Debug.Log("[x] SocialManager ---> Facebook login complete with output: " + result.RawResult);
		if(FB.IsInitialized &&
		   FB.IsLoggedIn)
		{
			UseFacebook = true;
			PublicHolder.Instance.GlobalData.mySnType = (int) eSnType.SnType_Facebook;
			PublicHolder.Instance.GlobalData.mySnId = Instance.GetFacebookID();

			if(CSLoading.Instance != null)
				CSLoading.Instance.FacebookLoginCallback();
		}
		else
		{
			Debug.LogError("[x] SocialManager ---> FB not initialized or logged in. Initialized: '" + FB.IsInitialized + "', LoggedIn: '" + FB.IsLoggedIn + "', Result: '" + result.RawResult + "'.");

			if(CSLoading.Instance != null)
			{
				PlayerPrefs.SetString("accountLoginType", string.Empty);
				
				CSLoading.Instance.AutoLoginOrShowButtons();
				
				if(!PlayerPrefs.HasKey("loginScreenEvent"))
				{
					PlayerPrefs.SetInt("loginScreenEvent", 1);
					
					Dictionary<string, string> eventDictionary = new Dictionary<string, string>
					{
						{"event", "gameplay"},
						{"event_type", "tutorial"},
						{"event_subtype", "login_screen"}
					};
					
					SwrveComponent.Instance.SDK.NamedEvent("gameplay.tutorial.login_screen", eventDictionary);
				}
			}
		}
	}
	
	/// <summary>
	/// Same branches and effects as _OnFBLoginComplete, but it takes a plain message instead of an
	/// SDK result. A change to one should be mirrored in the other.
	/// </summary>
	private void _OnFBLoginCompleteAlt(string result)
	{
		Debug.Log("[x] SocialManager ---> Facebook login complete with output: " + result);
		if(FB.IsInitialized &&
		   FB.IsLoggedIn)
		{
			UseFacebook = true;
			PublicHolder.Instance.GlobalData.mySnType = (int) eSnType.SnType_Facebook;
			PublicHolder.Instance.GlobalData.mySnId = Instance.GetFacebookID();
			
			if(CSLoading.Instance != null)
				CSLoading.Instance.FacebookLoginCallback();
		}
		else
		{
			Debug.LogError("[x] SocialManager ---> FB not initialized or logged in. Initialized: '" + FB.IsInitialized + "', LoggedIn: '" + FB.IsLoggedIn + "', Result: '" + result + "'.");
			
			if(CSLoading.Instance != null)
			{
				PlayerPrefs.SetString("accountLoginType", string.Empty);
				
				CSLoading.Instance.AutoLoginOrShowButtons();
				
				if(!PlayerPrefs.HasKey("loginScreenEvent"))
				{
					PlayerPrefs.SetInt("loginScreenEvent", 1);
					
					Dictionary<string, string> eventDictionary = new Dictionary<string, string>
					{
						{"event", "gameplay"},
						{"event_type", "tutorial"},
						{"event_subtype", "login_screen"}
					};
					
					SwrveComponent.Instance.SDK.NamedEvent("gameplay.tutorial.login_screen", eventDictionary);
				}
			}
		}
	}

	/// <summary>
	/// The bytes stay in _backloggedScreenshot until they are posted or replaced by a later call. A
	/// logged-in user goes straight to the permission check. Otherwise a publish login comes first,
	/// followed by the server account check.
	/// </summary>
	public void ShareScreenshot(byte[] imgData)
	{
		_backloggedScreenshot = imgData;

		if(FB.IsLoggedIn)
		{
			_CheckPermissions(_OnCheckPublishPermissions);
		}
		else
		{
			FB.LogInWithPublishPermissions("publish_actions", _OnCheckFacebookAccountExists);
		}
	}

	/// <summary>
	/// Continues to the account check only if the login dialog left the user logged in; cancel or
	/// failure just logs.
	/// </summary>
	private void _OnCheckFacebookAccountExists(ILoginResult result)
	{
		if (FB.IsLoggedIn)
		{
			_BeforeCheckIfAccountExists();
		}
		else
			Debug.Log("[x] SocialManager ---> Login cancelled or failed.");
	}
	
	/// <summary>
	/// When the heartbeat fails, the handler is removed before it is added so it is subscribed only
	/// once. The code then shows the wait circle, calls EnableServer(false), and waits for a
	/// network status change to call _CheckIfAccountExists.
	/// </summary>
	private void _BeforeCheckIfAccountExists()
	{
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= _CheckIfAccountExists;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += _CheckIfAccountExists;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			_CheckIfAccountExists(true);
		}
	}
	
	/// <summary>
	/// Removes its own subscription first, so each status change runs at most one check. When
	/// connected, it subscribes the result and timeout handlers and asks the server whether this
	/// Facebook id already has an account. When not connected, it logs out of Facebook.
	/// </summary>
	private void _CheckIfAccountExists(bool isConnected)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= _CheckIfAccountExists;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if (isConnected)
		{
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.NetworkCallback.Callback_CheckAccountExist_Event -= _OnCheckIfAccountExists;
			PublicHolder.Instance.NetworkCallback.Callback_CheckAccountExist_Event += _OnCheckIfAccountExists;
			
			CSCallBackEvent.singleCallBack.onNetworkTimeout -= _OnAccountExistsNetworkTimeout;
			CSCallBackEvent.singleCallBack.onNetworkTimeout += _OnAccountExistsNetworkTimeout;
			
			PublicHolder.Instance.GlobalData.client.CheckAccountExist((int)eSnType.SnType_Facebook, Instance.GetFacebookID(), true);
		}
		else
		{
			Debug.Log("[x] SocialManager ---> _CheckIfAccountExists: Server not connected.");
			FB.LogOut();
		}
	}

	/// <summary>
	/// Removes itself and logs out of Facebook, which ends the share flow on a server timeout.
	/// </summary>
	private void _OnAccountExistsNetworkTimeout()
	{
		CSCallBackEvent.singleCallBack.onNetworkTimeout -= _OnAccountExistsNetworkTimeout;
		FB.LogOut();
	}

	/// <summary>
	/// Both handlers are removed before the table is read, so a late timeout cannot also log out.
	/// Row 0 is read using the eAccountExistTable columns. An id of "-1" means no account owns this
	/// Facebook id, and the flow moves to the account switch. Any other id means the id is taken,
	/// so Facebook is logged out and the settings prompt is shown. A failure or an empty table logs
	/// out as well.
	/// </summary>
	private void _OnCheckIfAccountExists(bool isSuccess, DataFormat.Table tab)
	{
		Debug.Log("[x] SocialManager ---> _OnCheckIfAccountExists: isSuccess: " + isSuccess);
		
		CSCallBackEvent.singleCallBack.onNetworkTimeout -= _OnAccountExistsNetworkTimeout;
		PublicHolder.Instance.NetworkCallback.Callback_CheckAccountExist_Event -= _OnCheckIfAccountExists;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0)
		{
			if(tab != null)
				Debug.Log("[x] SocialManager ---> _OnCheckIfAccountExists: table: " + tab.ToString());
			string id = tab.Value[0][(int)eAccountExistTable.Id];
			Debug.Log("[x] SocialManager ---> _OnCheckIfAccountExists: ID: " + id);
			
			if (!id.Equals("-1"))
			{
				string snid = tab.Value[0][(int)eAccountExistTable.Sndid];
				string alias = tab.Value[0][(int)eAccountExistTable.Snalias];
				string sntype = tab.Value[0][(int)eAccountExistTable.Sntype];
				string snicon = tab.Value[0][(int)eAccountExistTable.Snicoimg];
	            Debug.Log("[x] SocialManager ---> OnCheckAccountExist: " + id + "," + snid + "," + alias + "," + sntype + "," + snicon);
				FB.LogOut();
				ShowFacebookSettingsPrompt();
			}
			else
			{
				UnityEngine.Debug.Log("[x] SocialManager ---> OnCheckAccountExist: No conflict.");
				_SwitchAccountToFacebook();
			}
		}
		else
		{
			FB.LogOut();
			
			if(tab != null)
				Debug.Log("[x] SocialManager ---> _OnCheckIfAccountExists: table: " + tab.ToString());
		}
	}

	/// <summary>
	/// Uses the same reconnect pattern as _BeforeCheckIfAccountExists. The status event passes a
	/// bool, so the bool overload below is the one subscribed and removed.
	/// </summary>
	private void _SwitchAccountToFacebook()
	{
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= _SwitchAccountToFacebook;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += _SwitchAccountToFacebook;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			_SwitchAccountToFacebook(true);
		}
	}
	
	/// <summary>
	/// Sends the switch request with the player's current network id, the Facebook type and the
	/// Facebook user id. The reply arrives in _OnSwitchAccountToFacebook.
	/// </summary>
	private void _SwitchAccountToFacebook(bool isConnected)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= _SwitchAccountToFacebook;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if (isConnected)
		{
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event -= _OnSwitchAccountToFacebook;
			PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event += _OnSwitchAccountToFacebook;
			PublicHolder.Instance.GlobalData.client.SwitchAccount(PublicHolder.Instance.GlobalData.mySnId, (int)eSnType.SnType_Facebook, Instance.GetFacebookID(), true);
			UnityEngine.Debug.Log("[x] FacebookUIController ---> _SwitchAccountToFacebook: Switching account.");
		}
		else
		{
			UnityEngine.Debug.Log("[x] FacebookUIController ---> _SwitchAccountToFacebook: Server not connected.");
			FB.LogOut();
		}
	}
	
	/// <summary>
	/// Succeeds only when the server reports success and row 0 has an id other than "-1". In that
	/// case it saves "facebook" as the login type, sets the flags, sends the analytics events and
	/// resumes sharing. Every other outcome falls through to the logout at the end.
	/// </summary>
	private void _OnSwitchAccountToFacebook(bool isSuccess, DataFormat.Table tab)
	{
		Debug.Log("[x] FacebookUIController ---> _OnSwitchAccountToFacebook: isSuccess: " + isSuccess);
		
		PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event -= _OnSwitchAccountToFacebook;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if(tab != null)
			Debug.Log("[x] FacebookUIController ---> _OnSwitchAccountToFacebook: table: " + tab.ToString());
		
		if (isSuccess && tab != null)
		{
			string id = tab.Value[0][(int)eAccountExistTable.Id];

			// 反回值不為-1表示發現現有帳號可與新平台帳號互換
			if (!id.Equals("-1"))
			{
				PlayerPrefs.SetString("accountLoginType", "facebook");
				
				UseFacebook = true;
				RequiresReloadFromRun = true;
				// Swrve
				Dictionary<string, string> eventDictionary = new Dictionary<string, string>
				{
					{"event", "gameplay"},
					{"event_type", "social"},
					{"event_subtype", "fb_connect"}
				};
				
				// The event name is built from the subtype entry, giving
				// "gameplay.social.fb_connect".
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.social." + eventDictionary["event_subtype"], eventDictionary);
				
				// Adjust
				com.adjust.sdk.AdjustEvent eventAdjustFaceBookConnected =  new com.adjust.sdk.AdjustEvent("YOUR_ADJUST_EVENT_TOKEN");
				com.adjust.sdk.Adjust.trackEvent(eventAdjustFaceBookConnected);

				// Facebook is logged in at this point, so ShareScreenshot takes the
				// permission-check branch with the held bytes. The return skips the logout below.
				ShareScreenshot(_backloggedScreenshot);
				return;
			}
		}

		FB.LogOut();
	}

	/// <summary>
	/// Forwards to the ninja singleton, which displays the prompt.
	/// </summary>
	public void ShowFacebookSettingsPrompt()
	{
		CSNinja.singleNinja.ShowFacebookSettingsPrompt();
	}

	// Facebook permissions -----------------------------------------
	private void _CheckPermissions(FacebookDelegate<IGraphResult> callback)
	{
		// Graph GET of the user's permission list with no extra parameters. The response goes to
		// the given callback.
		FB.API("/me/permissions", HttpMethod.GET, callback, new Dictionary<string, string>());
	}
	
	/// <summary>
	/// Reads permissions by searching the raw JSON text instead of parsing it, with at most 151
	/// passes. The +14 skips the 13 characters of "permission": plus the value's opening quote, and
	/// +10 does the same for "status":. For
	/// {"data":[{"permission":"publish_actions","status":"granted"}]} the name is publish_actions
	/// and the status is granted. The next search starts after the first closing brace, where no
	/// further pair is found, so the loop stops.
	/// </summary>
	private void _OnCheckPublishPermissions(IGraphResult result)
	{
		Debug.Log(result.RawResult + ", Error: " + result.Error);
		
		List<string> grantedList = new List<string>();

		int permissionStartIndex = 0;

		int count = 0;
		while (count <= 150 && permissionStartIndex >= 0 && permissionStartIndex < result.RawResult.Length && result.RawResult.IndexOf("\",\"status\":", permissionStartIndex) - (result.RawResult.IndexOf("\"permission\":", permissionStartIndex) + 14) > 0)
		{
			string permissionName = result.RawResult.Substring(result.RawResult.IndexOf("\"permission\":", permissionStartIndex) + 14, result.RawResult.IndexOf("\",\"status\":", permissionStartIndex) - (result.RawResult.IndexOf("\"permission\":", permissionStartIndex) + 14));
			string permissionStatus = result.RawResult.Substring(result.RawResult.IndexOf("\"status\":", permissionStartIndex) + 10, result.RawResult.IndexOf("\"}", permissionStartIndex) - (result.RawResult.IndexOf("\"status\":", permissionStartIndex) + 10));
			
			// Check if the permission was granted
			bool isGranted = false;
			// Status matching ignores surrounding spaces and letter case.
			if (permissionStatus.Trim().ToLower() == "granted")
			{
				// Add it to the list
				grantedList.Add(permissionName);

				isGranted = true;
			}

			permissionStartIndex = result.RawResult.IndexOf("}", permissionStartIndex) + 1;
			count++;
			
			Debug.Log("[x] SocialManager ---> Permission: " + permissionName + " is granted: " + isGranted);
		}
		
		// Check if we have the required permissions, in our case "publish_actions"
		bool hasPublishActions = false;
		foreach (string permission in grantedList)
		{
			if (permission.Trim().ToLower() == "publish_actions")
			{
				hasPublishActions = true;
			}
		}
		
		// If not, re-request with the needed permissions
		if (!hasPublishActions)
		{
			// publish_actions was not among the granted names, so a new login asks for it. Its
			// handler repeats this check.
			FB.LogInWithPublishPermissions("publish_actions", _OnAquirePublishPermissions);
		}
		else
		{
			_SendBackloggedScreenshot();
		}
	}
	
	/// <summary>
	/// If publish_actions is now in the token's permissions, the Graph check runs again and leads
	/// to the upload. If it was declined, or the login was cancelled, the flow stops and the
	/// screenshot stays held.
	/// </summary>
	private void _OnAquirePublishPermissions(ILoginResult result)
	{
		if (FB.IsLoggedIn)
		{
			PlayerPrefs.SetString("accountLoginType", "facebook");
			if (AccessToken.CurrentAccessToken != null && new List<string>(AccessToken.CurrentAccessToken.Permissions).Contains("publish_actions"))
				_CheckPermissions(_OnCheckPublishPermissions);
			else
				Debug.Log("[x] SocialManager ---> Publish permission declined.");
		}
		else
			Debug.Log("[x] SocialManager ---> Login cancelled or failed.");
	}

	/// <summary>
	/// Posts the bytes as the "image" form field to /me/photos. The field is cleared right after
	/// the request is issued, so a repeated permission check does not post the same image twice.
	/// </summary>
	private void _SendBackloggedScreenshot()
	{
		if(_backloggedScreenshot == null)
		{
			Debug.Log("[x] SocialManager ---> Backlogged Screenshot is null!");
			return;
		}

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", _backloggedScreenshot);
		FB.API("/me/photos", HttpMethod.POST, _OnSendBackloggedScreenshotSuccess, wwwForm);
		_backloggedScreenshot = null;
	}

	/// <summary>
	/// Logs the raw response and error, shows the success dialog and sends an event named after
	/// PhotoShareContext. For example, a context of "menu" gives "gameplay.share_photo.menu".
	/// </summary>
	private void _OnSendBackloggedScreenshotSuccess(IGraphResult result)
	{
		Debug.Log("[x] SocialManager ---> OnSendBackloggedScreenshotSuccess: " + result.RawResult + ", Error: " + result.Error);

		// Notify the user that the screenshot was posted
		SimpleDialog.ShowDialog("Picture Shared", "Your picture was successfully posted to Facebook!");

		// Swrve
		Dictionary<string, string> eventDictionary = new Dictionary<string, string>
		{
			{"event", "gameplay"},
			{"event_type", "share_photo"},
			{"event_subtype", PhotoShareContext},
			{"share_platform", "facebook"}
		};
		
		SwrveComponent.Instance.SDK.NamedEvent("gameplay.share_photo." + eventDictionary["event_subtype"], eventDictionary);
	}
	// -------------------------------------------------------------------------

	// ----------------------------------------------------------
	// ANDROID PLAY SERVICES SPECIFIC

	private void _OnUserAuthenticated(bool success)
	{
		Debug.Log("[x] SocialManager ---> User authenticated with output: " + success);
		Debug.Log("[x] SocialManager ---> User Data: \nID: " + Social.localUser.id.ToString() + 
			" \nUserName: " + Social.localUser.userName +
			" \nState: " + Social.localUser.state.ToString() +
			"\nAuthenticated: " + Social.localUser.authenticated.ToString());

		// These are set whether authentication succeeded or not, so the Start coroutine always
		// moves on to Facebook once this callback runs.
		_playServicesInitResult = success.ToString();
		_playServicesInitialized = true;

		// Achievements are loaded here only to write them to the log.
		Social.LoadAchievements(achievements => 
		{
			if (achievements != null && achievements.Length > 0)
			{
				Debug.Log("[x] SocialManager ---> Got " + achievements.Length + " achievement instances");
				string myAchievements = "My achievements:\n";
				foreach (IAchievement achievement in achievements)
					myAchievements += "\t" + 
						achievement.id + " " +
						achievement.percentCompleted + " " +
						achievement.completed + " " +
						achievement.lastReportedDate +"\n";
				
				Debug.Log("[x] SocialManager ---> " + myAchievements);
			}
			else
				Debug.Log("[x] SocialManager ---> No achievements returned.");
		});
	}

	// Play Services Additional Methods
	public string GetGameServiceUserID()
	{
		// Before authentication has reported, this logs an error and returns an empty string.
		// After it has reported, it returns Social.localUser.id, even when sign-in failed.
		if(_playServicesInitialized)
		{
			return Social.localUser.id;
		}
		else
		{
			Debug.LogError("[x] SocialManager ---> Play Services Not Initialized.");
			return string.Empty;
		}
	}

	public string GetGameServiceUserAlias()
	{
		if(_playServicesInitialized)
		{
			return Social.localUser.userName;
		}
		else
		{
			Debug.LogError("[x] SocialManager ---> Play Services Not Initialized.");
			return string.Empty;
		}
	}

	/// <summary>
	/// The callback gets the percentCompleted of the achievement whose id matches, or 0 when no
	/// loaded achievement matches. Either way it is called once per load.
	/// </summary>
	public void GetAchievementProgress(string id, Action<double> callback)
	{
		Social.LoadAchievements(achievements => 
		{
			if (achievements.Length > 0)
			{
				foreach (IAchievement achievement in achievements)
				{
					if (achievement.id == id)
					{
						Debug.Log("[x] SocialManager ---> Achievement with id '" + id + "' + progress: " + achievement.percentCompleted);
						callback(achievement.percentCompleted);
						return;
					}
				}
			}
			
			callback(0);
			Debug.Log("[x] SocialManager ---> Achievement with id '" + id + "' not found.");
		});
	}

	/// <summary>
	/// Sets the same flags as _OnUserAuthenticated, using the event text as the result, so it would
	/// also release the waiting Start coroutine.
	/// </summary>
	private void authenticationSucceededEvent(string param)
	{
		Debug.Log("[x] SocialManager ---> User authenticated with output: " + param);
		_playServicesInitResult = param;
		_playServicesInitialized = true;
	}
	
	
	/// <summary>
	/// Failure text is stored as the result, and the flag is still set, so initialization
	/// continues.
	/// </summary>
	private void authenticationFailedEvent(string error)
	{
		Debug.Log("[x] SocialManager ---> authenticationFailedEvent: " + error);
		_playServicesInitResult = error;
		_playServicesInitialized = true;
	}
	
	
	/// <summary>
	/// From here to the end of the class, each handler only writes its arguments to the log; none
	/// changes state.
	/// </summary>
	private void licenseCheckFailedEvent()
	{
		Debug.Log("[x] SocialManager ---> licenseCheckFailedEvent");
	}
	
	
	private void profileImageLoadedAtPathEvent(string path)
	{
		Debug.Log("[x] SocialManager ---> profileImageLoadedAtPathEvent: " + path);
	}
	
	
	private void finishedSharingEvent(string errorOrNull)
	{
		Debug.Log("[x] SocialManager ---> finishedSharingEvent. errorOrNull param: " + errorOrNull);
	}
	
	
	private void loadPlayerCompletedEvent(string playerInfo, string error)
	{
		Debug.Log("[x] SocialManager ---> loadPlayerCompletedEvent: ");
		
		if(playerInfo != null)
			Debug.Log(playerInfo);
		else
			Debug.Log(error);
	}
	
	
	private void userSignedOutEvent()
	{
		Debug.Log("[x] SocialManager ---> userSignedOutEvent");
	}
	
	
	private void reloadDataForKeyFailedEvent(string error)
	{
		Debug.Log("[x] SocialManager ---> reloadDataForKeyFailedEvent: " + error);
	}
	
	
	private void reloadDataForKeySucceededEvent(string param)
	{
		Debug.Log("[x] SocialManager ---> reloadDataForKeySucceededEvent: " + param);
	}
	
	
	private void unlockAchievementFailedEvent(string achievementId, string error)
	{
		Debug.Log("[x] SocialManager ---> unlockAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error);
	}
	
	
	private void unlockAchievementSucceededEvent(string achievementId, bool newlyUnlocked)
	{
		Debug.Log("[x] SocialManager ---> unlockAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked);
	}
	
	
	private void incrementAchievementFailedEvent(string achievementId, string error)
	{
		Debug.Log("[x] SocialManager ---> incrementAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error);
	}
	
	
	private void incrementAchievementSucceededEvent(string achievementId, bool newlyUnlocked)
	{
		Debug.Log("[x] SocialManager ---> incrementAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked);
	}
	
	
	private void revealAchievementFailedEvent(string achievementId, string error)
	{
		Debug.Log("[x] SocialManager ---> revealAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error);
	}
	
	
	private void revealAchievementSucceededEvent(string achievementId)
	{
		Debug.Log("[x] SocialManager ---> revealAchievementSucceededEvent: " + achievementId);
	}
	
	
	private void submitScoreFailedEvent(string leaderboardId, string error)
	{
		Debug.Log("[x] SocialManager ---> submitScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);
	}
	
	
	/// <summary>
	/// Prime31's logObject writes the score report dictionary to the log.
	/// </summary>
	private void submitScoreSucceededEvent(string leaderboardId, Dictionary<string, object> scoreReport)
	{
		Debug.Log("[x] SocialManager ---> submitScoreSucceededEvent");
		Prime31.Utils.logObject(scoreReport);
	}
	
	
	private void loadScoresFailedEvent(string leaderboardId, string error)
	{
		Debug.Log("[x] SocialManager ---> loadScoresFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);
	}
	
	
	private void loadScoresSucceededEvent(List<string> scores)
	{
		Debug.Log("[x] SocialManager ---> loadScoresSucceededEvent");
		Debug.Log(scores);
	}
	
	
	private void loadCurrentPlayerLeaderboardScoreSucceededEvent(string score)
	{
		Debug.Log("[x] SocialManager ---> loadCurrentPlayerLeaderboardScoreSucceededEvent");
		Debug.Log (score);
	}
	
	
	private void loadCurrentPlayerLeaderboardScoreFailedEvent(string leaderboardId, string error)
	{
		Debug.Log("[x] SocialManager ---> loadCurrentPlayerLeaderboardScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error);
	}
	
	
	private void allEventsLoadedEvent(List<string> events)
	{
		Debug.Log("[x] SocialManager ---> allEventsLoadedEvent");
		Debug.Log(events);
	}
	
	
	private void questListLauncherAcceptedQuestEvent(string quest)
	{
		Debug.Log("[x] SocialManager ---> questListLauncherAcceptedQuestEvent");
		Debug.Log(quest);
	}
	
	private void questClaimedRewardsForQuestMilestoneEvent(string milestone)
	{
		Debug.Log("[x] SocialManager ---> questClaimedRewardsForQuestMilestoneEvent");
		Debug.Log(milestone);
	}
	
	
	private void questCompletedEvent(string quest)
	{
		Debug.Log("[x] SocialManager ---> questCompletedEvent");
		Debug.Log(quest);
	}
	
	
	private void allQuestsLoadedEvent(List<string> quests)
	{
		Debug.Log("[x] SocialManager ---> allQuestsLoadedEvent");
		Debug.Log(quests);
	}

	
	/// <summary>
	/// The snapshot handlers below follow the same log-only pattern.
	/// </summary>
	private void _snapshotListUserSelectedSnapshotEvent(string metadata)
	{
		Debug.Log("[x] SocialManager ---> snapshotListUserSelectedSnapshotEvent");
		Debug.Log(metadata);
	}
	
	
	private void _snapshotListUserRequestedNewSnapshotEvent()
	{
		Debug.Log("[x] SocialManager ---> snapshotListUserRequestedNewSnapshotEvent");
	}
	
	
	private void _snapshotListCanceledEvent()
	{
		Debug.Log("[x] SocialManager ---> snapshotListCanceledEvent");
	}
	
	
	private void _loadSnapshotSucceededEvent(string snapshot)
	{
		Debug.Log("[x] SocialManager ---> loadSnapshotSucceededEvent");
		Debug.Log(snapshot);
	}
	
	
	private void _loadSnapshotFailedEvent(string error)
	{
		Debug.Log("[x] SocialManager ---> loadSnapshotFailedEvent: " + error);
	}
	
	
	private void _saveSnapshotSucceededEvent()
	{
		Debug.Log("[x] SocialManager ---> saveSnapshotSucceededEvent");
	}
	
	
	private void _saveSnapshotFailedEvent(string error)
	{
		Debug.Log("[x] SocialManager ---> saveSnapshotFailedEvent: " + error);
	}
}
