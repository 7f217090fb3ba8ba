/*
 * Connects the game's channel layer to an Android SDK plugin for several publishing channels, and
 * branches on mChannelType wherever their data formats or flows differ. Init must run first: it
 * adds the channel name to the stored-setting keys, creates the callback GameObject and registers
 * its name with the plugin. Login asks the plugin to sign in, and onLoginDone then reads the UIN
 * and SESSION props. It either hands the session to the handler as an auth code or stores it
 * through SetLoginInfo, while ParseSauthMessage and ParseOauthMessage turn Base64 payloads into
 * mPlayerInfo and tokens and save them. Paying runs Pay and then the doTrade coroutine, which
 * builds mCurrentOrder from the pay server's reply and asks the SDK to check it; onOrderCheck
 * passes the result to CheckPayStatus, which starts order validation.
 */
using UnityEngine;
using System.Linq;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using SimpleJSON;
/// <summary>
/// Used through the IChannel base: the overrides supply login, token and payment behaviour, and the
/// public lowercase and on* methods are the plugin-facing calls and callbacks. It uses transform
/// and StartCoroutine, so the base must be a Unity component.
/// </summary>
public class ChannelOther : IChannel , IChannelAndroidCallbackPlugin
{
	/// <summary>
	/// The callbacker for Android Plugin.
	/// </summary>
	protected SdkU3dCallbackMessage mCallbacker;

	public ChannelOther() : base()
	{
	}

	public override void Init() {
		mAppID = "YOUR_APP_ID";
		mAppKey = "YOUR_APP_KEY";
		mAppSecret = "YOUR_APP_SECRET";

		/* 
		 * 为各个 Channel 定制各自的非 const settings key name，由于专属渠道代码中的值产生逻辑无法动态更改，因此采用此种方式；
		 * 此举甚为必要，否则无法体验同时安装两个专属渠道的包（可能为了对比问题）问题；
		 */
		if(!Application.isEditor) {
			IChannel.AccessTokenKey = "AcessToken"+NamePostFix;
			IChannel.RefreshTokenKey = "RefreshToken"+NamePostFix;
			IChannel.AIDKey = "AID"+NamePostFix;
			IChannel.SNKey = "SN"+NamePostFix;
			IChannel.GasUserNameKey = "GASUserName"+NamePostFix;
		}
		
		// The null check makes repeated Init calls reuse the existing component instead of adding
		// another GameObject.
		if (mCallbacker == null)
		{
			GameObject cbgo = new GameObject("SdkU3dCallbackMessage");
			mCallbacker = cbgo.AddComponent<SdkU3dCallbackMessage>();
			// Parenting the callback object under this object means Unity destroys it together
			// with the channel.
			cbgo.transform.parent = this.transform;
		}

		// The module name passed here must equal the name of the GameObject created above.
		setCallbackModule("SdkU3dCallbackMessage");
		mCallbacker.channel = this;
	}
	
	
	/// <summary>
	/// Registers every goods entry fetched from the server with the plugin, in dictionary
	/// enumeration order, so the plugin knows each product before Pay is called.
	/// </summary>
	public override void onSuccessRetrieveGoods() {
		// ii is the 1-based position of the current entry in that enumeration.
		int ii = 1;
		foreach(var kv in mGoodsFromServer) {
			string GoodsDesc = kv.Value.GoodsDescrp;
			// Only the description sent to the plugin gets the prefix; the stored GoodsDescrp
			// stays unchanged.
			if(mChannelType == PublishChannelTypes.Channel_Oppo) {
				GoodsDesc = "x " + GoodsDesc;
			}
			// This channel type registers products by position: the third entry gets ID and name
			// "3", and its OrderID is overwritten with "3", which doTrade later passes to
			// ntCheckOrder as the product id.
			if(mChannelType == PublishChannelTypes.Channel_Lenovo) {
				kv.Value.OrderID = ii.ToString();
				regProduct(ii.ToString(), ii.ToString(), kv.Value.GoodsPriceValue, kv.Value.RatioValue);
			}
			else {
				regProduct(kv.Key, GoodsDesc, kv.Value.GoodsPriceValue, kv.Value.RatioValue);
			}
			++ii;
		}
	}

	/// <summary>
	/// Enum.GetName returns null for a value that is not a defined member; in that case Init's keys
	/// end up as the bare prefixes.
	/// </summary>
	public string NamePostFix {
		get { return System.Enum.GetName(typeof(PublishChannelTypes), mChannelType); }
	}

	/// <summary>
	/// 引入 Pay(name, packageCode) 的参数形式，以便在下单时向支付服务器传递安装包的 associatePackageCode；
	/// </summary>
    /// <param name="productName">Product name.</param>
    /// <param name="packageCode">Package code.</param>
	public override void Pay(string productName, ulong packageCode)
    {
		// An unknown product fails at once with PayFail and clears mCurrentOrder. A known one
		// continues in the doTrade coroutine, so Pay returns before any trade exists.
		if(!mGoodsFromServer.ContainsKey(productName)) {
			PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "没有此道具.");
			mCurrentOrder = null;
			return;
		}
		StartCoroutine(doTrade(productName, packageCode));
    }

	/// <summary>
	/// 根据不同的专属渠道类型，向支付服务器发起 tradeRequest 请求，获得订单信息并确认是否支付。
	/// </summary>
    /// <param name="productName">Product name.</param>
    /// <param name="packageCode">Package code.</param>
	protected virtual IEnumerator doTrade(string productName, ulong packageCode)
	{
		// This runs inside Pay's StartCoroutine call, right after its ContainsKey check, so the
		// entry is present here.
		ChannelOrderInfo srcOrder = mGoodsFromServer[productName];
		
		// Free-text values (user name, device model and goods description) go through
		// IChannel.EncodeToBase64; the other values are appended as they are.
		string postUrl = PublishChannelHandler.Singleton.PayServerUrl + "/tradeRequest?";
		postUrl += "accessToken=" + mAccessToken;
		postUrl += "&goodsname=" + productName;
		postUrl += "&playerID=" + PublicHolder.Instance.GlobalData.myId.ToString();
		postUrl += "&channel=" + ChannelName;
		postUrl += "&platform=" + PublishChannelHandler.Singleton.PlatfromName;
		
		postUrl += "&unum=0";
		postUrl += "&username=" + IChannel.EncodeToBase64(UserNameWithAddOn);
		postUrl += "&aid=" + mAID;
		postUrl += "&userip=255.255.255.255";
		postUrl += "&devname=" + IChannel.EncodeToBase64(SystemInfo.deviceModel);

		postUrl += "&goodscount=1";
		postUrl += "&goodsprice=" + srcOrder.GoodsPrice;

		postUrl += "&goodsdescrp=" + IChannel.EncodeToBase64(srcOrder.GoodsDescrp);
		postUrl += "&app_channel=" + PublicHolder.Instance.GlobalData.GetAppChannel();

		// packageCode is appended as the decimal text of the ulong.
		postUrl += "&associatePackageCode=" + packageCode;
		
		// With no form data, WWW sends a GET request; the yield below suspends the coroutine until
		// the request finishes.
		WWW www = new WWW(postUrl);
		
		yield return www;
		
		// A transport error ends the trade with NetworkError and clears mCurrentOrder.
		if(!string.IsNullOrEmpty(www.error)) {
			PublicHolder.Instance.GlobalData.Logger("Error: " + www.error);
			PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "网络异常，无法连接到支付服务器.");
			mCurrentOrder = null;
		}
		else 
		{
			JSONNode oo = JSON.Parse(www.text);
			
			PublicHolder.Instance.GlobalData.Logger("response from server where order id is: " + www.text);
			
			// "result" is compared as a string, and "0" means success. 401, 402 and 403 map to
			// specific messages and any other value to a generic one; all are reported as
			// NetworkError, with mCurrentOrder cleared.
			string errCode = oo["result"];
			if(errCode != "0") {
				PublicHolder.Instance.GlobalData.Logger("Response error code: " + errCode);
				if(errCode == "401") {
					PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "参数错误.");
				}
				else if(errCode == "402") {
					PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "没有此商品，请尝试重新登录.");
				}
				else if(errCode == "403") {
					PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "您的充值操作太频繁，系统正在处理，请稍后再试.");
				}
				else {
					PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "网络异常，解析订单失败.");
				}
				mCurrentOrder = null;
			}
			else {
				string serialID = oo["trade_serialid"];
				string tradeID = oo["trade_id"];
				string payUrl = oo["pay_url"];
				// Creates a fresh order in the paying state. SerialID and OrderGUID come from the
				// server reply and OrderID from the goods entry; for the position-registered
				// channel type, that is the "1", "2" index set in onSuccessRetrieveGoods.
				mCurrentOrder = new ChannelOrderInfo();
				mCurrentOrder.TradingState = TradingState.Trading_Paying;
				mCurrentOrder.SerialID = serialID;
				mCurrentOrder.OrderGUID = tradeID;
				mCurrentOrder.OrderID = srcOrder.OrderID;
				
				// Also records the server trade id in the shared LastTradeOrderId.
				LastTradeOrderId = tradeID;
				
				PublicHolder.Instance.GlobalData.Logger("StartTrading...");
				// The SDK check differs by channel type. This type passes its positional OrderID
				// as the product id. The next type needs a non-empty trade_etc from the server, or
				// the trade fails with GenTradeFail. Every other type passes the product name with
				// an empty extra field.
				if(mChannelType == PublishChannelTypes.Channel_Lenovo) {
					ntCheckOrder(mCurrentOrder.OrderID, mCurrentOrder.OrderGUID, string.Empty);
				}
				else if(mChannelType == PublishChannelTypes.Channel_Vivo) {
					string orderEtc = oo["trade_etc"];
					if(string.IsNullOrEmpty(orderEtc)) {
						PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_GenTradeFail, "订单异常.");
						mCurrentOrder = null;
					}
					else {
						// Four-argument form of the same native DoCheckOrder call, with the
						// product name as both the id and the description.
						ntCheckOrderVivo(productName, mCurrentOrder.OrderGUID, orderEtc, productName);
					}
				}
				else {
					ntCheckOrder(productName, mCurrentOrder.OrderGUID, string.Empty);
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the login info received from the SDK and starts validating the access token.
	/// </summary>
	/// <returns><c>true</c>, if the session was valid, <c>false</c> otherwise.</returns>
	/// <param name="uid">Uid.</param>
	/// <param name="session">Session.</param>
	public virtual bool SetLoginInfo(string uid, string session)
	{
		// Only an empty string or "not_login" counts as failure here; both abort with a failed
		// login progress event before any field changes.
		if(session == string.Empty || session == "not_login")
		{
			PublishChannelHandler.Singleton.FireLoginProgressCallBack(CCChannelLoginStatus.Status_Failed, "登录失败.");
			return false;
		}
		
		// onLoginDone supplies only uid and session, so uid also serves as the display name and
		// GAS user name, and the session becomes the access token.
		mPlayerInfo.ID = uid;
		mPlayerInfo.Name = uid;
		mGasUserName = uid;
		mAccessToken = session;
		
		// Validation starts only after the fields are set, and mIsLoggin is raised afterwards;
		// CheckLocalTokens reads that flag.
		PublishChannelHandler.Singleton.StartValidateAccessTokenUsingOauthCodeGAS();
		
		PublicHolder.Instance.mIsLoggin = true;
		return true;
	}

	public override void OnGASAuthSuccess() {
		// Marks player info as retrieved once GAS authentication succeeds.
		mPlayerInfo.Retrived = true;
	}

	/// <summary>
	/// 决定是否需要发起 Force Login 请求（AccessToken 为空且已登录时触发）；获得此信息后，
	/// PublishChannelHandler 将触发 SdkLogOut 和 SDK Force Login 操作。
	/// </summary>
	/// <returns><c>true</c>, if local tokens were checked, <c>false</c> otherwise.</returns>
	public override bool CheckLocalTokens() {
		// True only when the access token is empty while mIsLoggin is set. Several parse branches
		// store an empty access token, which together with mIsLoggin is enough to make this return
		// true.
		if(mAccessToken == string.Empty && PublicHolder.Instance.mIsLoggin) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks the order of the pay status.
	/// </summary>
	/// <param name="payStatus">Pay status.</param>
	/// <param name="orderId">Order identifier.</param>
	public void CheckPayStatus(string payStatus, string orderId)
	{
		// A null or empty orderId from the SDK fails the payment with PayFail.
		if(string.IsNullOrEmpty(orderId)) {
			PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "订单游戏服支付失败");
		}
		else {
			// Expects mCurrentOrder to have been created by doTrade; the SDK order id replaces the
			// trade_serialid stored there before the handler validates the order.
			mCurrentOrder.SerialID = orderId;
			PublishChannelHandler.Singleton.StartValidateOrder();
		}
	}

	public override bool IsSDKSupport() {
		return true;
	}

	/// <summary>
	/// Parses the sauth message.
	/// </summary>
    /// @data: User Name, Gas User Name, AccessToken, Refresh Token;
	/// <param name="message">Message.</param>
	public override void ParseSauthMessage(string message) {
		// The payload arrives Base64 encoded; once decoded, most channel types carry JSON and one
		// carries XML.
		message = DecodeBase64(message);
		PublicHolder.Instance.GlobalData.Logger("ParseSauthMessage: " + mChannelType);

		switch(mChannelType) {
		// The token and user objects are nested, so each is turned back into JSON text with
		// ToString and parsed again. The UIN and SESSION props pushed to the plugin here are the
		// ones onLoginDone reads back with getPropStr; a payment callback URL prop is set as well.
		case PublishChannelTypes.Channel_360: {
			JSONNode rr = JSON.Parse(message);
			
			// resolve token issue;
			string mytoken = rr["token"].ToString();
			JSONNode tokennn = JSON.Parse(mytoken);
			mAccessToken = tokennn["access_token"].Value;
			mRefreshToken = tokennn["refresh_token"].Value;
			
			// resolve user info;
			string meuser = rr["user"].ToString();
			JSONNode jj = JSON.Parse(meuser);
			string accountId = jj["id"].Value;
			string accountName = jj["name"].Value;
			string accountAvatar = jj["avatar"].Value;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			mPlayerInfo.IconUrl = accountAvatar;
			
			setPropStr("UIN", accountId);
			setPropStr("SESSION", mAccessToken);
			
			setPropStr("PAY_CB_URL", "http://pay-notify.example/mp/mp360_pay_notify_process_ma3_ad");
			break;
		}
		// This type changes nothing here, but it still reaches the retrieved flag and the save
		// below.
		case PublishChannelTypes.Channel_91: {
			break;
		}
		// Tokens are cleared, and the display name falls back from username to name to "Unknow".
		// For example, a BriefUser with only an id and name "abc" yields Name "abc".
		case PublishChannelTypes.Channel_Oppo: {
			JSONNode rr = JSON.Parse(message);
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			string myuser = rr["BriefUser"].ToString();
			JSONNode user = JSON.Parse(myuser);
			string accountId = user["id"].Value;
			string accountName = user["username"].Value;
			string accountAvatar = user["profilePictureUrl"].Value;
			
			if(string.IsNullOrEmpty(accountName)) {
				accountName = user["name"].Value;
			}
			if(string.IsNullOrEmpty(accountName)) {
				accountName = "Unknow";
			}
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			mPlayerInfo.IconUrl = accountAvatar;
			break;
		}
		// This type keeps its token as the access token and reads the user fields from the top
		// level, with nickname falling back to username and then to "Unknow".
		case PublishChannelTypes.Channel_Dangle: {
			JSONNode userInfo = JSON.Parse(message);
			mAccessToken = userInfo["token"].Value;
			mRefreshToken = string.Empty;
			
			string accountId = userInfo["memberId"].Value;
			string accountName = userInfo["nickname"].Value;
			string accountAvatar = userInfo["avatar_url"].Value;
			
			if(string.IsNullOrEmpty(accountName)) {
				accountName = userInfo["username"].Value;
			}
			if(string.IsNullOrEmpty(accountName)) {
				accountName = "Unknow";
			}
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			mPlayerInfo.IconUrl = accountAvatar;
			break;
		}
        case PublishChannelTypes.Channel_UC: {
			JSONNode userInfo = JSON.Parse(message);
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			string info = userInfo["data"].ToString();
			JSONNode iii = JSON.Parse(info);
			string accountId = iii["ucid"].Value;
			string accountName = iii["nickName"].Value;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			break;
		}
		// A null XmlResolver stops the document from fetching external resources while loading.
		// The XPath queries are absolute from the root IdentityInfo element. If any of the three
		// elements is absent, SelectSingleNode returns null and reading InnerText throws, which
		// ends the method before the flag and save below.
		case PublishChannelTypes.Channel_Lenovo: {
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(message);
			XmlElement ele = doc.DocumentElement;
			XmlNode info = ele.SelectSingleNode("/IdentityInfo");
			string accountId = ele.SelectSingleNode("/IdentityInfo/AccountID").InnerText;
			string accountName = ele.SelectSingleNode("/IdentityInfo/Username").InnerText;
			string deviceId = ele.SelectSingleNode("/IdentityInfo/DeviceID").InnerText;
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			break;
		}
		// The email field serves as the display name for this type.
		case PublishChannelTypes.Channel_Vivo: {
			// Vivo no access token, refresh token and icon url;
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			JSONNode rr = JSON.Parse(message);
			
			string accountId = rr["uid"].Value;
			string accountName = rr["email"].Value;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			break;
		}
		case PublishChannelTypes.Channel_Huawei: {
			// Huawei no access token, refresh token and icon url;
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			JSONNode rr = JSON.Parse(message);
			
			string accountId = rr["userID"].Value;
			string accountName = rr["userName"].Value;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			break;
		}
		// Both channel types share one parser: the user object sits under "data" and is parsed
		// again from its text.
		case PublishChannelTypes.Channel_Meizu_sdk:
		case PublishChannelTypes.Channel_Meizu_self: {
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			JSONNode jj = JSON.Parse(message);
			string info = jj["data"].ToString();
			JSONNode userInfo = JSON.Parse(info);
			
			string accountId = userInfo["userid"].Value;
			string accountName = userInfo["username"].Value;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			break;
		}
		// Same "data" wrapping as the previous case, but with uid and disname keys.
		case PublishChannelTypes.Channel_Meizu_37: {
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			JSONNode jj = JSON.Parse(message);
			string info = jj["data"].ToString();
			JSONNode userInfo = JSON.Parse(info);
			
			string accountId = userInfo["uid"].Value;
			string accountName = userInfo["disname"].Value;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			break;
		}
		}
		
		// Every path that reaches here, including channel types without a case, marks the player
		// retrieved and saves settings under the keys Init suffixed.
		mPlayerInfo.Retrived = true; // force to be true when login success;
		
		SerializeLocalSettings();
	}

	/// <summary>
	/// 解析从 oAuth 获取得到的 UserID（AccessToken、RefreshToken）
	/// </summary>
	/// <param name="message">Message.</param>
	public override void ParseOauthMessage(string message) {
		// The message is decoded and parsed as JSON once before the switch, unlike
		// ParseSauthMessage, which parses inside each case.
		message = DecodeBase64(message);
		PublicHolder.Instance.GlobalData.Logger("ParseOauthMessage: " + mChannelType);

		JSONNode uData = JSON.Parse(message);

		// The cases mirror ParseSauthMessage but read from uData; channel types missing here only
		// get the retrieved flag and the save.
		switch(mChannelType) {
		case PublishChannelTypes.Channel_UC: {
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			string info = uData["data"].ToString();
			JSONNode iii = JSON.Parse(info);
			string accountId = iii["ucid"].Value;
			string accountName = iii["nickName"].Value;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			
			break;
		}
		case PublishChannelTypes.Channel_Dangle: {
			mAccessToken = uData["token"].Value;
			mRefreshToken = string.Empty;
			
			string accountId = uData["memberId"].Value;
			string accountName = uData["nickname"].Value;
			string accountAvatar = uData["avatar_url"].Value;
			
			if(string.IsNullOrEmpty(accountName)) {
				accountName = uData["username"].Value;
			}
			if(string.IsNullOrEmpty(accountName)) {
				accountName = "Unknow";
			}
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			mPlayerInfo.IconUrl = accountAvatar;
			
			break;
		}
		// Also sets the UIN, SESSION and payment callback props that onLoginDone reads back.
		case PublishChannelTypes.Channel_360: {
			// resolve token issue;
			string mytoken = uData["token"].ToString();
			JSONNode tokennn = JSON.Parse(mytoken);
			mAccessToken = tokennn["access_token"].Value;
			mRefreshToken = tokennn["refresh_token"].Value;
			
			// resolve user info;
			string meuser = uData["user"].ToString();
			JSONNode jj = JSON.Parse(meuser);
			string accountId = jj["id"].Value;
			string accountName = jj["name"].Value;
			string accountAvatar = jj["avatar"].Value;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			mPlayerInfo.IconUrl = accountAvatar;
			
			setPropStr("UIN", accountId);
			setPropStr("SESSION", mAccessToken);
			
			setPropStr("PAY_CB_URL", "http://pay-notify.example/mp/mp360_pay_notify_process_ma3_ad");
			break;
		}
		case PublishChannelTypes.Channel_Oppo: {
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			string myuser = uData["BriefUser"].ToString();
			JSONNode user = JSON.Parse(myuser);
			string accountId = user["id"].Value;
			string accountName = user["username"].Value;
			string accountAvatar = user["profilePictureUrl"].Value;
			
			if(string.IsNullOrEmpty(accountName)) {
				accountName = user["name"].Value;
			}
			if(string.IsNullOrEmpty(accountName)) {
				accountName = "Unknow";
			}
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			mPlayerInfo.IconUrl = accountAvatar;
			break;
		}
		// Loads the decoded text as XML, with the same absolute paths and the same null-node
		// failure as in ParseSauthMessage.
		case PublishChannelTypes.Channel_Lenovo: {
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(message);
			XmlElement ele = doc.DocumentElement;
			XmlNode info = ele.SelectSingleNode("/IdentityInfo");
			string accountId = ele.SelectSingleNode("/IdentityInfo/AccountID").InnerText;
			string accountName = ele.SelectSingleNode("/IdentityInfo/Username").InnerText;
			string deviceId = ele.SelectSingleNode("/IdentityInfo/DeviceID").InnerText;
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			break;
		}
		case PublishChannelTypes.Channel_Vivo: {
			// Vivo no access token, refresh token and icon url;
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			string accountId = uData["uid"].Value;
			string accountName = uData["email"].Value;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			break;
		}
		
		case PublishChannelTypes.Channel_Huawei: {
			// Huawei no access token, refresh token and icon url;
			mAccessToken = string.Empty;
			mRefreshToken = string.Empty;
			
			string accountId = uData["userID"].Value;
			string accountName = uData["userName"].Value;
			
			mPlayerInfo.Name = accountName;
			mPlayerInfo.ID = accountId;
			break;
		}
		}
		
		mPlayerInfo.Retrived = true; // force to be true when login success;
		
		SerializeLocalSettings();
	}

	public override bool WillLoginDirectly() {
		return true;
	}

	public override void Login() {
		// The reloggin flag is an int in PlayerPrefs, where 1 means set. For this one channel type
		// a set flag turns Login into an SDK logout; onLoginDone resets the flag to 0.
		bool isVivoReloggin = PlayerPrefs.GetInt("VivoReloggin", 0) == 1;
		PublicHolder.Instance.GlobalData.Logger("IsReLoggin:::::::::::" + isVivoReloggin);
		if(mChannelType == PublishChannelTypes.Channel_Vivo && isVivoReloggin != false) {
			ntLogout();
		}
		else {
			ntLogin();
		}
	}

	public override void Logout() {
		// The SDK is logged out before the saved tokens and settings are cleared.
		ntLogout();
		ClearLocalSettings();
	}

	#region Native Call Message;
	/// <summary>
	/// Each wrapper in this region calls a Java method by name on the handler's plugin instance.
	/// The string must match the native method, and the arguments are passed in the order given.
	/// </summary>
	public virtual void ntLogin() {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoLogin");
	}
	
	public virtual void regProduct(string pId, string pName, float pPrice, int eRatio) {
		// The price goes over as a float and the ratio as an int.
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("RegistProduct", pId, pName, pPrice, eRatio);
	}
	
	public virtual void ntCheckOrder(string pid, string orderId, string orderEtc) {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoCheckOrder", pid, orderId, orderEtc);
	}
	
	public virtual void ntCheckOrderVivo(string pid, string orderId, string orderEtc, string orderDesc) {
		// Same native name as ntCheckOrder but with a fourth argument, so the native method is
		// chosen by argument count.
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoCheckOrder", pid, orderId, orderEtc, orderDesc);
	}

	public virtual void setDebugMode(bool v) {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("SetDebugMode");
	}
	
	public virtual void ntLogout() {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoLogout");
	}
	
	public virtual void exit() {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoExit");
	}
	
	public virtual void ntOpenManager() {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoOpenManager");
	}
	
	public virtual void ntOpenPauseView() {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoOpenPauseView");
	}
	
	public virtual string getPropStr(string prop) {
		// Returns the plugin's string property; onLoginDone reads UIN and SESSION through it.
		return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<string>("GetPropStr", prop);
	}

	public override void HideFloatBtn() {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call ("HideFloatBtn");
	}

	public virtual void setPropStr(string prop, string val) {
		// Writes a string property that getPropStr can read back.
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("SetPropStr", prop, val);
	}

	public virtual void setCallbackModule(string module) {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("SetCallbackModule", module);
	}
	
    public virtual int getPropInt(string prop, int defaultVal){
		// defaultVal is handed to the native method together with the key.
		return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<int>("GetPropInt", prop, defaultVal);
	}
	
	public virtual void setPropInt(string prop, int val){
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("SetPropInt", prop, val);
	}
	
	public virtual void resetCommonProp(){
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("ResetCommonProp");
	}
	
	public virtual bool hasLogin(){
		return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<bool>("HasLogin");
    }
	
	public virtual string getChannel(){
		return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<string>("GetChannel");
    }
	
	public virtual string getPlatform(){
		return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<string>("GetPlatform");
	}
	
	public virtual void SetUserInfo(string roleId, string roleName, string roleLv, string zoneId, string zoneName) {
		// 国内官方渠道不需要上报用户登录
		try {
		    // Only one channel type reports role data. Exceptions thrown by the native call are
		    // caught and logged, so the caller continues.
		    if(mChannelType == PublishChannelTypes.Channel_UC) {
			    PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("SetUserInfo", roleId, roleName, roleLv, zoneId, zoneName);
		    }
		} catch(System.Exception sse) {
			PublicHolder.Instance.GlobalData.Logger("Exception Setuserinfo: " + sse.ToString());
		}
	}

	public virtual void onLoginDone(int code, string msg) {
		// Login callback from the plugin; code and msg are only logged.
		PublicHolder.Instance.GlobalData.Logger(string.Format("ChannelOther - OnLoginDone: code={0}, msg={1}", code, msg));
		
		string uid = getPropStr("UIN");
		string session = getPropStr("SESSION");
		// The session is masked in the log, which shows only whether it is empty.
		PublicHolder.Instance.GlobalData.Logger(string.Format("uid={0}, session={1}", uid, string.IsNullOrEmpty(session) ? "<empty>" : "***"));

		// Clears the reloggin flag so that the next Login goes back to ntLogin.
		bool isVivoReloggin = PlayerPrefs.GetInt("VivoReloggin", 0) == 1;
		if(isVivoReloggin) {
			PlayerPrefs.SetInt("VivoReloggin", 0);
		}

		switch(ChannelType) {
		case PublishChannelTypes.Channel_91: 
		case PublishChannelTypes.Channel_Duoku:
		case PublishChannelTypes.Channel_Meizu_sdk:
		case PublishChannelTypes.Channel_Meizu_self:
		case PublishChannelTypes.Channel_Meizu_37: {
			// For these channel types, a login callback that arrives while the Game scene is
			// loaded is handled as a completed logout and skips the login handling below.
			if(Application.loadedLevelName.Equals("Game")) {
				onLogoutDone(code, msg);
				return;
			}
			break;
		}
		default:break;
		}

		// For this type the session is passed to the handler as an auth code, and an empty or
		// "not_login" session is reported through HandleFailedOauthCode. Every other type goes
		// through SetLoginInfo, which runs the same failure check itself.
		if(ChannelType == PublishChannelTypes.Channel_360) {
			// When session val is empty, tell controller the oauth code failed;
			if(string.IsNullOrEmpty(session) || session == "not_login") {
				PublishChannelHandler.Singleton.HandleFailedOauthCode("-1");
			}
			else { // Or start to validate oauth code from gas server
				PublishChannelHandler.Singleton.OnGetAuthCode(session);
			}
		}
		else {
			SetLoginInfo(uid, session);
		}
	}

	public virtual void onLogoutDone(int code, string msg) {
		PublicHolder.Instance.GlobalData.Logger(string.Format("ChannelOther - OnLogoutDone: code={0}, msg={1}", code, msg));

		// Only logs and tells the handler that the SDK logout has finished.
		PublishChannelHandler.Singleton.FireSdkLogoutOver();
	}

	public virtual void onOrderCheck(int code, string jsonOrder) {
		// Records the raw code first, then reads orderId and orderStatus from the JSON; an absent
		// or empty orderId makes CheckPayStatus report PayFail.
		setLastTradeStatusCode(code);
		
		PublicHolder.Instance.GlobalData.Logger(string.Format("ChannelOther - OnOrderCheck: code={0} jsonOrder={1} ", code, jsonOrder));

		JSONNode oData = JSON.Parse(jsonOrder);

		string orderIdVal = oData["orderId"].Value;
		string orderStatus = oData["orderStatus"].Value;

		PublicHolder.Instance.GlobalData.Logger(string.Format("ChannelOther - OnOrderCheck: code={0} order={1} status={2}", code, orderIdVal, orderStatus));

		PublicHolder.Instance.GlobalData.Logger("orderIdVal: "+ orderIdVal);
		PublicHolder.Instance.GlobalData.Logger("orderStatus: " + orderStatus);

		CheckPayStatus(orderStatus, orderIdVal);
	}

	public virtual void onExitGame(int code, string msg) {
		// Only these three channel types answer the exit callback, by calling the native DoExit;
		// all others ignore it.
		switch(ChannelType) {
		case PublishChannelTypes.Channel_91: 
		case PublishChannelTypes.Channel_UC:
		case PublishChannelTypes.Channel_360: exit();break;
		}
	}
	
	public virtual void OnQueryMyAccountFinished(string json_msg) {
		// The query callbacks in this block only log the JSON they receive.
		PublicHolder.Instance.GlobalData.Logger("OnQueryMyAccountFinished json: " + json_msg);
	}
	
	public virtual void OnQueryFriendListFinished(string json_msg) {
		PublicHolder.Instance.GlobalData.Logger("OnQueryFriendListFinished json: " + json_msg);
	}
	
	public virtual void OnQueryAvailablesInviteesFinished(string json_msg) {
		PublicHolder.Instance.GlobalData.Logger("OnQueryAvailablesInviteesFinished json: " + json_msg);
	}
	
	public virtual void OnApplyFriendFinished(string json_msg) {
		PublicHolder.Instance.GlobalData.Logger("OnApplyFriendFinished json: " + json_msg);
	}
	#endregion;
}
