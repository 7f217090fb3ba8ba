using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Base of the publish channels that PublishChannelHandler adds: the account and its tokens kept in
/// PlayerPrefs, the goods the pay server sells on this channel, the current order and its retries.
/// </summary>
public abstract class IChannel : MonoBehaviour
{
	// Channels that can be installed side by side append their name to these keys in Init.
	public static string AccessTokenKey = "AcessToken";
	public static string RefreshTokenKey = "RefreshToken";
	public static string AIDKey = "AID";
	public static string SNKey = "SN";
	public static string GasUserNameKey = "GASUserName";

	// Seconds between the pay-server queries of a resurrection order before the player is asked.
	static readonly int[] QuerryGaps = { 2, 3, 5 };

	protected PublishChannelTypes mChannelType;
	protected string mAppID = string.Empty;
	protected string mAppKey = string.Empty;
	protected string mAppSecret = string.Empty;
	protected string mAccessToken = string.Empty;
	protected string mRefreshToken = string.Empty;
	protected string mAID = string.Empty;
	protected string mSN = string.Empty;
	protected string mGasUserName = string.Empty;
	protected CSSocialGuyInfo mPlayerInfo = new CSSocialGuyInfo();
	protected Dictionary<string, CSSocialGuyInfo> mInGameFriends = new Dictionary<string, CSSocialGuyInfo>();
	protected Dictionary<string, CSSocialGuyInfo> mNotInGameFriends = new Dictionary<string, CSSocialGuyInfo>();
	protected Dictionary<string, ChannelOrderInfo> mGoodsFromServer = new Dictionary<string, ChannelOrderInfo>();
	protected ChannelOrderInfo mCurrentOrder;
	protected int mQuerryCount;
	protected int mLastTradeStatusCode = -1;

	public PublishChannelTypes ChannelType { get { return mChannelType; } set { mChannelType = value; } }
	// The code the game server knows this channel by (sn type at login, app channel elsewhere).
	public int ChannelCode { get { return (int)mChannelType; } }
	public string ChannelName { get { return mChannelType.ToString().Replace("Channel_", string.Empty).ToLower(); } }
	public string ChannelNameForLogin { get { return ChannelName; } }
	public string UserNameWithAddOn { get { return mGasUserName + "@" + ChannelName; } }
	public string AppID { get { return mAppID; } }
	public string AccessToken { get { return mAccessToken; } }
	public string RefreshToken { get { return mRefreshToken; } }
	public string AID { get { return mAID; } set { mAID = value; } }
	public string SN { get { return mSN; } set { mSN = value; } }
	public string GasUserName { get { return mGasUserName; } set { mGasUserName = value; } }
	public string OauthCode { get; set; }
	public string LastTradeOrderId { get; set; }
	public string LastTradeProductName { get; set; }
	public CSSocialGuyInfo PlayerInfo { get { return mPlayerInfo; } }
	public Dictionary<string, CSSocialGuyInfo> InGameFriends { get { return mInGameFriends; } }
	public Dictionary<string, CSSocialGuyInfo> NotInGameFriends { get { return mNotInGameFriends; } }

	public ChannelOrderInfo CurrentOrder {
		get { return mCurrentOrder; }
		set {
			mCurrentOrder = value;
			// An order that is over takes its product and its query count with it.
			if (value == null) {
				LastTradeProductName = null;
				mQuerryCount = 0;
			}
		}
	}

	public static string EncodeToBase64(string text) {
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
	}

	public static string DecodeBase64(string text) {
		return Encoding.UTF8.GetString(Convert.FromBase64String(text));
	}

	public virtual void Init() {
	}

	#region local settings
	public void DeserializeLocalSettings() {
		mAccessToken = PlayerPrefs.GetString(AccessTokenKey, string.Empty);
		mRefreshToken = PlayerPrefs.GetString(RefreshTokenKey, string.Empty);
		mAID = PlayerPrefs.GetString(AIDKey, string.Empty);
		mSN = PlayerPrefs.GetString(SNKey, string.Empty);
		mGasUserName = PlayerPrefs.GetString(GasUserNameKey, string.Empty);
	}

	public void SerializeLocalSettings() {
		PlayerPrefs.SetString(AccessTokenKey, mAccessToken);
		PlayerPrefs.SetString(RefreshTokenKey, mRefreshToken);
	}

	public void SerializeSNAndAID() {
		PlayerPrefs.SetString(AIDKey, mAID);
		PlayerPrefs.SetString(SNKey, mSN);
		PlayerPrefs.SetString(GasUserNameKey, mGasUserName);
	}

	public void ClearLocalSettings() {
		mAccessToken = mRefreshToken = mAID = mSN = mGasUserName = string.Empty;
		SerializeLocalSettings();
		SerializeSNAndAID();
	}

	// True when a saved token lets the player log in again without the SDK.
	public virtual bool CheckLocalTokens() {
		return !string.IsNullOrEmpty(mRefreshToken);
	}
	#endregion

	#region login
	// The channel SDK signs the player in; its account id goes to GAS as the oauth code.
	public virtual void Login() {
		Social.localUser.Authenticate(success => {
			if (!success) {
				PublishChannelHandler.Singleton.FireLoginProgressCallBack(CCChannelLoginStatus.Status_AuthUserCancel, "登录取消.");
				return;
			}
			mPlayerInfo.ID = mGasUserName = Social.localUser.id;
			mPlayerInfo.Name = Social.localUser.userName;
			PublishChannelHandler.Singleton.OnGetAuthCode(Social.localUser.id);
		});
	}

	public void DoWebLogin() {
		Login();
	}

	public virtual void Logout() {
		ClearLocalSettings();
	}

	public virtual void SwitchAccount() {
		Logout();
		Login();
	}

	public virtual bool WillLoginDirectly() {
		return false;
	}

	public virtual bool isLoginByYinxin() {
		return false;
	}

	public virtual bool IsSDKSupport() {
		return false;
	}

	public virtual void HideFloatBtn() {
	}

	public virtual void OnGASAuthSuccess() {
	}

	// GAS relays the account as Base64 JSON: access_token, refresh_token, id, name, avatar.
	public virtual void ParseSauthMessage(string message) {
		ParseAccount(message);
	}

	public virtual void ParseOauthMessage(string message) {
		ParseAccount(message);
	}

	void ParseAccount(string message) {
		JSONNode rr = JSON.Parse(DecodeBase64(message));
		mAccessToken = rr["access_token"].Value;
		mRefreshToken = rr["refresh_token"].Value;
		mPlayerInfo.ID = rr["id"].Value;
		mPlayerInfo.Name = rr["name"].Value;
		mPlayerInfo.IconUrl = rr["avatar"].Value;
		mPlayerInfo.Retrived = true;
		SerializeLocalSettings();
	}

	public void ProcessFailOauth(string oauthCode, ref CCChannelLoginStatus status, ref string ret) {
		status = CCChannelLoginStatus.Status_Failed;
		ret = "登录失败: " + oauthCode;
	}
	#endregion

	#region goods and pay
	public void SyncAllGoodsInfo() {
		StartCoroutine(RetrieveGoods());
	}

	// The pay server answers {"result":"0","goods":[{"name","descrp","price","ratio"}...]}.
	IEnumerator RetrieveGoods() {
		WWW www = new WWW(PublishChannelHandler.Singleton.PayServerUrl + "/goodsList?channel=" + ChannelName
			+ "&platform=" + PublishChannelHandler.Singleton.PlatfromName + "&app_channel=" + PublicHolder.Instance.GlobalData.GetAppChannel());
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			PublicHolder.Instance.GlobalData.Logger("SyncAllGoodsInfo: " + www.error, false);
			yield break;
		}
		JSONNode oo = JSON.Parse(www.text);
		string result = oo == null ? null : (string)oo["result"];
		if (result != "0") {
			PublicHolder.Instance.GlobalData.Logger("SyncAllGoodsInfo: " + www.text, false);
			yield break;
		}
		mGoodsFromServer.Clear();
		JSONNode goods = oo["goods"];
		for (int i = 0; goods != null && i < goods.Count; i++) {
			ChannelOrderInfo info = new ChannelOrderInfo();
			info.GoodsName = goods[i]["name"].Value;
			info.GoodsDescrp = goods[i]["descrp"].Value;
			info.GoodsPrice = goods[i]["price"].Value;
			info.GoodsPriceValue = goods[i]["price"].AsFloat;
			info.RatioValue = goods[i]["ratio"].AsInt;
			mGoodsFromServer[info.GoodsName] = info;
		}
		onSuccessRetrieveGoods();
	}

	public virtual void onSuccessRetrieveGoods() {
	}

	// Store purchases go through the game's IAP manager; the order is confirmed by the store only.
	public virtual void Pay(string productName, ulong packageCode) {
		NA_IAPManager.Instance.PurchaseIAP(productName);
	}

	public void ProcessNativePayCallack(string resultCode, ref CCChannelPayStatus status, ref string ret) {
		int code;
		setLastTradeStatusCode(int.TryParse(resultCode, out code) ? code : -1);
		status = mLastTradeStatusCode == 0 ? CCChannelPayStatus.PayStatus_PayWaitingSuccess : CCChannelPayStatus.PayStatus_PayFail;
		ret = resultCode;
	}

	// Code the SDK gave for the last trade; 0 means it reported the payment sent.
	public void setLastTradeStatusCode(int code) {
		mLastTradeStatusCode = code;
	}

	public bool isResurrectionPay() {
		return LastTradeProductName != null && LastTradeProductName.Contains("resurrection");
	}

	// Only an order the pay server has already confirmed needs no second query.
	public bool canJeepOverValidatingOrder() {
		return mCurrentOrder != null && mCurrentOrder.TradingState == TradingState.Trading_Success;
	}

	public int getNextQuerryGap() {
		return mQuerryCount < QuerryGaps.Length ? QuerryGaps[mQuerryCount++] : 0;
	}

	public void clearQuerryCount() {
		mQuerryCount = 0;
	}

	// Worth waiting on only when the SDK said the payment went out.
	public bool needShowContinueWaitDialog() {
		return mLastTradeStatusCode == 0;
	}
	#endregion

	#region social
	public IEnumerator RetrieveProfileIcon(CSSocialGuyInfo guy, int width, int height, bool isYixin) {
		if (string.IsNullOrEmpty(guy.IconUrl)) {
			guy.ProfileTex = null;
			yield break;
		}
		WWW www = new WWW(guy.IconUrl);
		yield return www;
		// The icon is shown at the size asked for; a failed download leaves the guy without one.
		guy.ProfileTex = string.IsNullOrEmpty(www.error) ? new Texture2D(width, height) : null;
	}

	// The SDK answers with the code of the send, 1 when the message went out.
	public IEnumerator SendInviteMessage(string targetAccountId, string descrp, string imageUrl, string title, string appextend) {
		yield return null;
		int code = 0;
		try {
			code = PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<int>("SendInviteMessage", targetAccountId, descrp, imageUrl, title, appextend);
		} catch (Exception e) {
			PublicHolder.Instance.GlobalData.Logger("SendInviteMessage: " + e.Message, false);
		}
		PublishChannelHandler.Singleton.FireOnCompleteSendInviteMessageEvent(targetAccountId, code, descrp);
	}

	// The SDK lists the friends as JSON: [{"id","name","avatar","ingame"}...].
	protected void SyncFriends() {
		JSONNode list = null;
		try {
			list = JSON.Parse(PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<string>("GetFriendList"));
		} catch (Exception e) {
			// Without the SDK the player has no channel friends.
			PublicHolder.Instance.GlobalData.Logger("SyncFriends: " + e.Message, false);
		}
		mInGameFriends.Clear();
		mNotInGameFriends.Clear();
		for (int i = 0; list != null && i < list.Count; i++) {
			CSSocialGuyInfo guy = new CSSocialGuyInfo(list[i]["id"].Value, list[i]["name"].Value);
			guy.IconUrl = list[i]["avatar"].Value;
			guy.IsInGame = list[i]["ingame"].Value == "true";
			(guy.IsInGame ? mInGameFriends : mNotInGameFriends)[guy.ID] = guy;
		}
	}

	public void OpenURLFromUnity(string url) {
		Application.OpenURL(url);
	}
	#endregion

	#region device
	public bool isDeviceRooted() {
		return File.Exists("/system/bin/su") || File.Exists("/system/xbin/su") || File.Exists("/sbin/su");
	}

	public bool isDeviceJailbreak() {
		return File.Exists("/Applications/Cydia.app") || Directory.Exists("/private/var/lib/apt");
	}
	#endregion
}
