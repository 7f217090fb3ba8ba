/*
 * Switches the current game account over to a Facebook login and handles leaving Facebook again.
 * SwitchToFacebook makes sure the SDK is initialised, logs in, and once logged in makes sure the
 * server link is up, then asks the server whether an account already exists under the Facebook id.
 * If one exists, the overwrite dialog opens with both accounts' details; otherwise the current
 * account is flagged and the server is asked to switch to the Facebook id. Each network step
 * removes and re-adds its handler before sending, and each handler unsubscribes itself when its
 * reply arrives. Failures along this chain log out of Facebook.
 */
using UnityEngine;
using DataFormat;
using Facebook.Unity;
using System.Collections.Generic;
using com.adjust.sdk;
using SwrveUnity;

public class FacebookUIController : MonoBehaviour {

	public GameObject overwriteDisplayObject;
	public GameObject disconnectDisplayObject;
	public UnityEngine.UI.Text playerName;
	public UnityEngine.UI.Text playerNameDescription;
	public uGUISpriteLibrary ninjaHeadLibrary;

	public UnityEngine.UI.Text deviceName;
	public DynamicSpriteText deviceRank;
	public UnityEngine.UI.Image deviceNinjaHead;
	public UnityEngine.UI.Text deviceLastPlayed;

	public UnityEngine.UI.Text facebookName;
	public DynamicSpriteText facebookRank;
	public UnityEngine.UI.Image facebookNinjaHead;
	public UnityEngine.UI.Text facebookLastPlayed;

	//Singleton + Property
	private static FacebookUIController _instance; 
	/// <summary>
	/// Start sets this to the first controller that starts; later ones leave it unchanged, and it
	/// stays null until one has started.
	/// </summary>
	public static FacebookUIController Instance
	{ get { return _instance; } }

	void Start()
	{
		if(_instance == null)
		{
			_instance = this;
		}
	}

	/// <summary>
	/// Pops the back-button event pushed when a dialog opened, then hides both dialogs. When the
	/// saved login type is "guest", the Facebook session opened for the switch is also logged out.
	/// </summary>
	public void Close() {
		AndroidBackButtonHandler.Instance.RemoveLastEvent();

		if (PlayerPrefs.GetString("accountLoginType", string.Empty) == "guest") {
			FB.LogOut();
		}
		if (overwriteDisplayObject != null) {
			overwriteDisplayObject.SetActive(false);
		}
		if (disconnectDisplayObject != null) {
			disconnectDisplayObject.SetActive(false);
		}
	}

	/// <summary>
	/// _OnSwitchAccountToFacebook calls this after the server accepts the switch. It stores
	/// "facebook" as the login type before handing over to the loading scene.
	/// </summary>
	public void Confirm() {
		PlayerPrefs.SetString("accountLoginType", "facebook");
		SocialManager.UseFacebook = true;

		CSNinja.singleNinja.LoadLoadingScene();
	}

	/// <summary>
	/// Undoes Confirm: the saved login type is set back to the empty string, and the "Loading"
	/// scene is loaded by name.
	/// </summary>
	public void ConfirmDisconnect() {
		FB.LogOut();
		SocialManager.UseFacebook = false;
		PlayerPrefs.SetString("accountLoginType", string.Empty);
		Application.LoadLevel("Loading");
	}	

	public void ShowHelpshiftFAQ() {
		HelpshiftManager.ShowSingleFAQ("56");
	}

	/// <summary>
	/// Close is pushed onto the back-button handler before the dialog is shown, so the back button
	/// hides it. If no dialog is assigned, nothing happens.
	/// </summary>
	public void DisconnectFacebook() {
		if (disconnectDisplayObject != null) {
			AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(Close));
			disconnectDisplayObject.SetActive(true);
		}
	}

	//switch to facebook method

	//處理FB的Callback
	//將Facebook Login改到外部用event方式呼叫
	public void SwitchToFacebook(ILoginResult result = null) {
		//確認Facebook SDK initializtion已完成
		if (FB.IsInitialized)
		{
			//傳一個delegate進去
			FB.LogInWithReadPermissions("", OnSwitchToFacebook);
		}
		//Facebook SDK 沒有完成
		else
		{
			//又回到一開始，等到完成才跑下一步OnSwitchToFacebook
			FB.Init(SwitchToFacebook);
			// FB.Init gets this same method as its callback, so once initialisation finishes it
			// runs again and takes the login branch.
			return;
		}
	}

	/// <summary>
	/// Checks FB.IsLoggedIn rather than reading the result, so a cancelled or failed login ends in
	/// Close.
	/// </summary>
	public void OnSwitchToFacebook(ILoginResult result)
	{
		//FB 已登入
		if (FB.IsLoggedIn) {
			this._BeforeCheckIfAccountExists();
		} else {
			Debug.Log ("[x] FacebookUIController ---> Login cancelled or failed.");
			Close();
		}
	}

	/// <summary>
	/// Shows the overwrite confirm dialog.
	/// </summary>
	public void ShowOverwriteConfirmDialog() {
		// Same pattern as DisconnectFacebook: Close is pushed onto the back-button handler first,
		// so back hides the overwrite dialog.
		if (overwriteDisplayObject != null) {
			AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(Close));
			overwriteDisplayObject.SetActive(true);
		}
	}

	/// <summary>
	/// Befores the check if account exists.
	/// </summary>
	private void _BeforeCheckIfAccountExists() {
		// When the heartbeat fails, _CheckIfAccountExists is subscribed to connection-status
		// changes, so the check resumes when the status event fires. Removing before adding keeps
		// at most one subscription if this runs twice.
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged (_CheckIfAccountExists);
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += new ClientProvider.ClientAssistant.OnConnectStatusChanged (_CheckIfAccountExists);
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else {
			this._CheckIfAccountExists(true);
		}
	}
	
	/// <summary>
	/// Check that if account is under current facebook id exists
	/// </summary>
	private void _CheckIfAccountExists(bool isConnected) {
		// Unsubscribes first because this method is also the one-shot status handler. It hides the
		// wait circle left by the reconnect step, then shows it again for the request.
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged (_CheckIfAccountExists);
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if (isConnected)
		{
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.NetworkCallback.Callback_CheckAccountExist_Event -= new CSNetWorkCallBack.CallbackDelegate(_OnCheckIfAccountExists);
			PublicHolder.Instance.NetworkCallback.Callback_CheckAccountExist_Event += new CSNetWorkCallBack.CallbackDelegate(_OnCheckIfAccountExists);
			// The reply handler removes this timeout subscription, and the timeout handler removes
			// itself, so a timeout after the reply does nothing.
			CSCallBackEvent.singleCallBack.onNetworkTimeout -= this._OnAccountExistsNetworkTimeout;
			CSCallBackEvent.singleCallBack.onNetworkTimeout += this._OnAccountExistsNetworkTimeout;
			PublicHolder.Instance.GlobalData.client.CheckAccountExist(1, SocialManager.Instance.GetFacebookID(), true); // here, trigger a callback to _OnCheckIfAccountExists()
		}
		else {
			Debug.Log ("[x] FacebookUIController ---> _CheckIfAccountExists: Server not connected.");
			FB.LogOut();
		}
	}
	private void _OnAccountExistsNetworkTimeout() {
		CSCallBackEvent.singleCallBack.onNetworkTimeout -= this._OnAccountExistsNetworkTimeout;
		FB.LogOut();
	}
	private void _OnCheckIfAccountExists(bool isSuccess, Table tab) {
		Debug.Log ("[x] FacebookUIController ---> _OnCheckIfAccountExists: isSuccess: " + isSuccess);
		CSCallBackEvent.singleCallBack.onNetworkTimeout -= this._OnAccountExistsNetworkTimeout;
		PublicHolder.Instance.NetworkCallback.Callback_CheckAccountExist_Event -= new CSNetWorkCallBack.CallbackDelegate(_OnCheckIfAccountExists);
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		// Reply row 0 holds the id, name, rank, suffix and last-played columns in that order. For
		// example, a row starting "-1" goes straight to _SwitchAccountToFacebook, while any other
		// id opens the overwrite dialog. A failed reply or an empty table only logs out of
		// Facebook.
		if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0) {
			if (tab != null) {
				Debug.Log (
					"[x] FacebookUIController ---> _OnCheckIfAccountExists: table: " + tab.ToString ());
			}
			string id = tab.Value[0][0];
			Debug.Log (
				"[x] FacebookUIController ---> _OnCheckIfAccountExists: ID: " + id);

			//account_id = -1
			if (!id.Equals("-1")) {
				string name = tab.Value[0][1];
				string rank = tab.Value[0][2];
				string suffix = tab.Value[0][3];
				string lastPlayed = tab.Value[0][4];
				Debug.Log ("[x] FacebookUIController ---> OnCheckAccountExist: " + id + "," + name + "," + rank + "," + suffix + "," + lastPlayed);
				ShowOverwriteConfirmDialog();
				PopulateAccountInfo(tab);
			} 
			else {
				Debug.Log ("[x] FacebookUIController ---> OnCheckAccountExist: No conflict.");
				this._SwitchAccountToFacebook();
			}
		}
		else {
			FB.LogOut();
			if (tab != null) {
				Debug.Log (
					"[x] FacebookUIController ---> _OnCheckIfAccountExists: table: " + tab.ToString ());
			}
		}
	}

	/// <summary>
	/// Same reconnect-then-continue pattern as _BeforeCheckIfAccountExists. Here the bool overload
	/// below handles the status event.
	/// </summary>
	private void _SwitchAccountToFacebook() {
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged (_SwitchAccountToFacebook);
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += new ClientProvider.ClientAssistant.OnConnectStatusChanged (_SwitchAccountToFacebook);
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else {
			this._SwitchAccountToFacebook(true);
		}
	}

	private void _SwitchAccountToFacebook(bool isConnected) {
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged (_SwitchAccountToFacebook);
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if (isConnected)
		{
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			// Only SwitchAccount gets a reply handler. FlagAccount is sent just before it with the
			// current myId, mySnType and mySnId, while those still describe the account being
			// replaced.
			PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event -= new CSNetWorkCallBack.CallbackDelegate(_OnSwitchAccountToFacebook);
			PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event += new CSNetWorkCallBack.CallbackDelegate(_OnSwitchAccountToFacebook);

			Debug.Log("User Data - " + 
				"\nMY ID  : " + PublicHolder.Instance.GlobalData.myId +
				"\nSN ID  : " + PublicHolder.Instance.GlobalData.mySnId +
				"\nSN TYPE: " + PublicHolder.Instance.GlobalData.mySnType +
				"\nFB ID  : " + SocialManager.Instance.GetFacebookID());

			// For now, flag this account. Flagged ID here must be changed to the CURRENT one! Not the new Facebook ID!!
			PublicHolder.Instance.GlobalData.client.FlagAccount(PublicHolder.Instance.GlobalData.myId, 1, 
				"Account ID overwritten by Facebook ID in SwitchAccount: " + 
				SocialManager.Instance.GetFacebookID().ToString(),
				PublicHolder.Instance.GlobalData.mySnType,
				PublicHolder.Instance.GlobalData.mySnId, true);

			// Here, the client calls the server to switch to the Facebook Id. (See: _OnSwitchAccountToFacebook)
			PublicHolder.Instance.GlobalData.client.SwitchAccount(PublicHolder.Instance.GlobalData.mySnId, 1, SocialManager.Instance.GetFacebookID(), true);
			Debug.Log ("[x] FacebookUIController ---> _SwitchAccountToFacebook: Switching account.");
		} else {
			Debug.Log ("[x] FacebookUIController ---> _SwitchAccountToFacebook: Server not connected.");
			FB.LogOut();
		}
	}
	private void _OnSwitchAccountToFacebook(bool isSuccess, Table tab) {
		Debug.Log ("[x] FacebookUIController ---> _OnSwitchAccountToFacebook: isSuccess: " + isSuccess);
		PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event -= new CSNetWorkCallBack.CallbackDelegate(_OnSwitchAccountToFacebook);
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if (tab != null) {
			Debug.Log (
				"[x] FacebookUIController ---> _OnSwitchAccountToFacebook: table: " + tab.ToString ());
		}
		
		// Success needs both isSuccess and a first-row id other than "-1". It then sets the
		// SocialManager flags, sends the Swrve event "gameplay.social.fb_connect" built from the
		// dictionary and an Adjust event, and finishes through Confirm.
		if (isSuccess && tab != null) {
			string id = tab.Value[0][0];
			
			if (!id.Equals("-1")) {

				PlayerPrefs.SetString("accountLoginType", "facebook");
				SocialManager.UseFacebook = true;
				SocialManager.RequiresReloadFromRun = true;
				SocialManager.NeedsShowSettings = true;

				// SwrveSDK
				Dictionary<string,string> swrveProps = new Dictionary<string, string>() {
					{"event", "gameplay"},
					{"event_type", "social"},
					{"event_subtype", "fb_connect"}
				};
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.social." + swrveProps["event_subtype"], swrveProps);	

				// Adjust
				AdjustEvent adjustConnectEvent = new AdjustEvent("ADJUST_EVENT_TOKEN");
				Adjust.trackEvent(adjustConnectEvent);

				this.Confirm();
			} 
			else {
				FB.LogOut();
			}
		} 
		else {
			FB.LogOut();
		}
	}
	
	/// <summary>
	/// Device columns come from local GlobalData, and Facebook columns come from reply row columns
	/// 1 to 4. Every widget except playerName and playerNameDescription is skipped when unassigned,
	/// so those two must be set.
	/// </summary>
	public void PopulateAccountInfo(Table tab) {
		string name = tab.Value[0][1];
		string rank = tab.Value[0][2];
		string suffix = tab.Value[0][3];
		string lastPlayed = tab.Value[0][4];
		
		playerName.text = PublicHolder.Instance.GlobalData.myNickName;
		playerNameDescription.text = PublicHolder.Instance.GlobalData.myNickName;

		if (this.deviceName != null) {
			this.deviceName.text = "" + PublicHolder.Instance.GlobalData.myNickName;
		}
		if (this.deviceRank != null) {
			this.deviceRank.SetText("" + PublicHolder.Instance.GlobalData.GetLevelByFame(PublicHolder.Instance.GlobalData.Title.Fame));
		}
		if (this.deviceNinjaHead != null) {
			this.deviceNinjaHead.sprite = this.ninjaHeadLibrary.GetSpriteByID(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
		}
		if (this.deviceLastPlayed != null) {
			this.deviceLastPlayed.text = "Today";
		}

		if (this.facebookName != null) {
			this.facebookName.text = "" + name;
		}
		if (this.facebookRank != null) {
			// The rank text is parsed as a fame value; text that fails to parse leaves 0. For
			// example, "1200" shows GetLevelByFame(1200).
			uint title = 0;
			uint.TryParse(rank, out title);
			this.facebookRank.SetText("" + PublicHolder.Instance.GlobalData.GetLevelByFame(title));
		}
		if (this.facebookNinjaHead != null) {
			// The Facebook side looks up suffix plus "_0", so suffix "n05" becomes "n05_0". The
			// device side passes ninjaInUse.Suffix as it is.
			this.facebookNinjaHead.sprite = this.ninjaHeadLibrary.GetSpriteByID(suffix + "_0");
		}
		if (this.facebookLastPlayed != null) {
			this.facebookLastPlayed.text = lastPlayed;
		}
 	}

}
