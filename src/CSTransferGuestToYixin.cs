/*
 * Shows a panel attached to the main camera that turns a guest account into a Facebook-linked one.
 * Start initializes Facebook if needed and asks the user to log in. Confirming sends a
 * SwitchAccount request, first reconnecting if the heartbeat fails. A successful switch runs the
 * login and closes the panel, and cancelling clears local settings instead.
 */
using UnityEngine;
using DataFormat;

public class CSTransferGuestToYixin : MonoBehaviour {
	public Vector3 vPosOnCamera;
	
	// Use this for initialization
	void Start () {
		transform.parent = Camera.main.transform;
		transform.localPosition = vPosOnCamera;
		
		if(!Facebook.Unity.FB.IsInitialized){
			Facebook.Unity.FB.Init(OnFacebookInit);
		}
		else if(Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn == false){
			Facebook.Unity.FB.LogInWithReadPermissions(string.Empty, null);
		}
	}
	
	void OnFacebookInit(){
		if(Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn == false){
			Facebook.Unity.FB.LogInWithReadPermissions(string.Empty, null);
		}
	}
	
	void ClickTransferCancel() {
		PublishChannelHandler.Singleton.ClearLocalSettings();
		Destroy(this.gameObject);
	}
	
    void ClickTransferSure() {
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
			// Removing the handler before adding it keeps a single subscription when the button is
			// pressed again.
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickTransferSure;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.OnClickTransferSure;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;   
			// The reconnection result comes back through NetStatusChangedEvent into
			// OnClickTransferSure.
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else 
			OnClickTransferSure(true);
	}

	void OnClickTransferSure(bool isSuccess) {
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickTransferSure;
		
		PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event -= this.OnSwitchAccount;
		PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event += this.OnSwitchAccount;
		
		string facebookID = SocialManager.Instance.GetFacebookID();
		byte yixin = 1;
		PublicHolder.Instance.GlobalData.client.SwitchAccount(PublicHolder.Instance.GlobalData.DeviceInfo, yixin, facebookID,true);
				
		// The request is sent whether or not reconnection succeeded, and the wait circle appears
		// only on success, until OnSwitchAccount hides it.
		if (isSuccess)
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;   
	}
	
	void OnSwitchAccount(bool isSuccess, Table tab) {
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event -= this.OnSwitchAccount;
		
		// On failure the panel stays open.
		if (!isSuccess)
			return;
		
		CSNinja.singleNinja.DoYixinLogin();
		
		Destroy(this.gameObject);
	}
}
