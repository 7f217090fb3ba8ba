/*
 * Connects the game to its publish channel and runs login, payment validation and screenshot
 * sharing on top of it. InitChannel attaches one IChannel component chosen by mChannelType,
 * initialises it, syncs goods and starts a network connection coroutine. Login coroutines
 * subscribe OnSDKLogin to the network callback and send an SDKLogin request; OnSDKLogin
 * unsubscribes itself, parses the JSON reply and raises EventOnLoginProgressCallBack. Purchases go
 * through NA_IAPManager and are then checked against the pay server's checkOrderStatus endpoint,
 * with resurrection purchases retried on a timer that Update drives through mIsNeedSend,
 * mHasWaited and mNeedWaitTime. Screenshot sharing records the request type in mCurrentCSRT, and
 * CaptureScreen reads that screen rectangle at end of frame and dispatches the PNG by type. Most
 * members dereference mChannel, so InitChannel has to run before them.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;
using MobileClient;
using Facebook.Unity;

using DataFormat;
using SimpleJSON;

/// <summary>
/// Other code can reach this component through Singleton; results go back to listeners through the
/// public events declared below.
/// </summary>
public class PublishChannelHandler : MonoBehaviour
{
   
    #region //成员变量
	//发行渠道
    protected PublishChannelTypes mChannelType = PublishChannelTypes.Channel_Yixin;

    //渠道信息接口
    private IChannel mChannel;

    //和GAS的会话ID
    protected string mSessionNumber = string.Empty;

    //是否是重新切换账号引起的登录事件
    public bool IsFromLogout = false;

	//安卓插件实例
	protected AndroidJavaObject mAnrdoidPlguinInstance;

	//截图请求
	protected bool mCaptureScreenRequest = false;
	//当前的截图请求类型
	protected CaptureScreenRequestType mCurrentCSRT = CaptureScreenRequestType.CSRT_None;
	//分享工具
	protected ShareUtility mShareUtility;

    //上次验证订单的时间
    protected float mTimeLastValidateOrders = 0.0f;
    #endregion

    
	/// <summary>
	/// InitChannel creates this when it is null and sets it back to null when Init returns false. A
	/// null value after InitChannel therefore means no login connection was started.
	/// </summary>
	public MobileClient.NetMgr m_netMgr = null;

	/// <summary>
	/// Set to true when either validate coroutine sends an SDKLogin request, and cleared first
	/// thing in OnSDKLogin. It therefore covers the time a login reply is outstanding.
	/// </summary>
	private bool mBIsLoginingWithSDK = false;
	
    /// <summary>
    /// Arms the resurrection-pay retry timer. While it is true, Update adds up elapsed time; once
    /// mHasWaited exceeds mNeedWaitTime, Update clears the flag and revalidates the last order.
    /// </summary>
    private bool mIsNeedSend = false;
    
    /// <summary>
    /// Real-time stamp of the previous Update. It is refreshed every frame even while the timer is
    /// idle, so an armed timer counts from the current frame and not from a stale time.
    /// </summary>
    private float mLastTime = 0;
    
    /// <summary>
    /// Seconds counted since the timer was armed; checkNeedNextValidateResurrectionPay resets it to
    /// 0.
    /// </summary>
    private float mHasWaited = 0;
    
    /// <summary>
    /// Gap in seconds returned by mChannel.getNextQuerryGap for the next resurrection revalidation.
    /// </summary>
    private float mNeedWaitTime = 0;

    /// <summary>
    /// OnBeginPay resets this to 0 at the start of each payment.
    /// </summary>
    protected int mCurrentIosRetryIdx = 0;

    


    /// <summary>
    /// A public field, so a value set in the Unity inspector replaces the default of 25.
    /// </summary>
    public float TimeToValidateUnfishedOrders = 25.0f;
	
	#region //变量访问器
	
	
	//登录进度事件
	public event OnLoginProgressCallBack EventOnLoginProgressCallBack;

	//截图事件-开始
	public event OnCaptureScreenEvent EventOnStartCaptureScreenEvent;
	//截图事件-完成
	public event OnCaptureScreenEvent EventOnEndCaptureScreenEvent;

    //原生调用支付回调
    public event OnEventPayNativeCallback EventPayNativeCallback;


    //邀请完成事件
    public event OnCompleteSendChannelMessage EventOnCompleteSendInviteMessage;


    //退出完成
    public event OnLogoutOver EventOnLogoutOver;

    /// <summary>
    /// True for exactly the four jailbreak channel types, which InitChannel also maps to
    /// ChannelOther.
    /// </summary>
    public bool IsJailBreak
    {
        get
        {
            switch (mChannelType)
            {
                case PublishChannelTypes.Channel_IOS_JailBreak_25pp:
                case PublishChannelTypes.Channel_IOS_JailBreak_91:
                case PublishChannelTypes.Channel_IOS_JailBreak_kuaiyong:
                case PublishChannelTypes.Channel_IOS_JailBreak_tongbutui:
                    return true;
                default:
                    return false;
            }
        }
    }

    public bool IsLoginingWithSDK
    {
        get
        {
            return mBIsLoginingWithSDK;
        }
    }
    
    #endregion




	#region //初始化

	/// <summary>
	/// Creates the share helper and keeps this object alive across scene loads under a fixed object
	/// name. Outside the editor it also caches the current Android activity.
	/// </summary>
	void Awake()
	{
	    mShareUtility = new ShareUtility();
		DontDestroyOnLoad(this.gameObject); 
		this.gameObject.name = "PublishChannelHandler";

	    if (!Application.isEditor)
	    {
	        // The using block disposes only the UnityPlayer class handle; the activity object
	        // fetched from it stays referenced in mAnrdoidPlguinInstance.
	        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	        {
	            mAnrdoidPlguinInstance = jc.GetStatic<AndroidJavaObject>("currentActivity");
	        }
	    }


	}

    void Start()
	{

	}
    
    /// <summary>
    /// Set ChannelType before calling this. The method builds mChannel, loads its local settings
    /// and goods, then sets up the login connection. Calling it again adds another ChannelObject
    /// child and replaces mChannel.
    /// </summary>
    public void InitChannel()
    {
        // The channel component lives on a child of this object, so it survives scene loads along
        // with it.
        GameObject channelObj = new GameObject("ChannelObject");
        channelObj.transform.parent = this.transform;

        string channelName = System.Enum.GetName(typeof(PublishChannelTypes), mChannelType);
        switch (mChannelType)
        {
            #region Yixin
            // Channel_Wandoujia maps to ChannelSocial even though it sits in the Yixin region.
            case PublishChannelTypes.Channel_Wandoujia:
                {
                    mChannel = channelObj.AddComponent<ChannelSocial>();
                }
                break;

            case PublishChannelTypes.Channel_Yixin:
                {
                    mChannel = channelObj.AddComponent<ChannelYixin>();
                }
                break;


            case PublishChannelTypes.Channel_Egame:
                {
                    mChannel = channelObj.AddComponent<ChannelEgame>();
                }
                break;
            #endregion


            #region Mobile
            // The three SMS billing types share ChannelSMS; isShowPayBySMSButton tests the same
            // group.
            case PublishChannelTypes.Channel_SMS_play_telecom:
            case PublishChannelTypes.Channel_SMS_Wo_app:
            case PublishChannelTypes.Channel_SMS_MM_10086:
                {
                    mChannel = channelObj.AddComponent<ChannelSMS>();
                }
                break;

            #endregion


            #region ios

            // Jailbreak types get ChannelOther, the same as the default branch; IsJailBreak still
            // tells them apart.
            case PublishChannelTypes.Channel_IOS_JailBreak_25pp:
            case PublishChannelTypes.Channel_IOS_JailBreak_91:
            case PublishChannelTypes.Channel_IOS_JailBreak_kuaiyong:
            case PublishChannelTypes.Channel_IOS_JailBreak_tongbutui:
                {
                    mChannel = channelObj.AddComponent<ChannelOther>();
                }
                break;
            #endregion

            default:
                {
                    mChannel = channelObj.AddComponent<ChannelOther>();
                }
                break;

        }

        // The type is assigned before Init and DeserializeLocalSettings, so both run with the
        // channel type already known.
        mChannel.ChannelType = mChannelType;
        mChannel.Init();
        mChannel.DeserializeLocalSettings();
        
        // This must come after mChannel is assigned, because RetriveAllGoods calls into it.
        RetriveAllGoods();

        if (m_netMgr == null)
        {
            m_netMgr = new MobileClient.NetMgr();
        }

        // A manager whose Init fails is discarded, so later code sees null and no connection
        // coroutine is started.
        if (m_netMgr == null || (m_netMgr != null && m_netMgr.Init() == false))
        {
            m_netMgr = null;
        }
        else
        {
            StartCoroutine(Connect2LoginPlatform());
        }

        // Both flags are read through mChannel, which is valid by this point.
        PublicHolder.Instance.GlobalData.Logger("isDeviceRooted: " + this.isDeviceRooted,false);
        PublicHolder.Instance.GlobalData.Logger("isDeviceJailbreak: " + this.isDeviceJailbreak, false);

    }

    /// <summary>
    /// The host comes from the GAME_LOGIN_HOST environment variable, with a built-in default when
    /// it is unset; the port is fixed. Connect runs at once, and the yield only ends the coroutine
    /// a frame later.
    /// </summary>
    protected IEnumerator Connect2LoginPlatform()
    {
        string IP = System.Environment.GetEnvironmentVariable("GAME_LOGIN_HOST") ?? "127.0.0.1";
        ushort port = 40088;

        m_netMgr.Connect(IP, port);

        yield return 0;
    }
#endregion
    
    
    /// <summary>
    /// Selected by GlobalData.theServerType. SpecialServer returns the configurable
    /// mySpecialPayUrl. Developer and OurServer share one URL, and any unlisted type falls through
    /// to the same URL as AndroidCheck.
    /// </summary>
    public string PayServerUrl
    {
        get
        {
            switch (PublicHolder.Instance.GlobalData.theServerType)
            {
                case ServerType.TheirQA:
                    return "http://203.0.113.192:63333";
                case ServerType.Developer:
                    return "http://203.0.113.191:41000";
                case ServerType.Distribution:
                    return "http://pay.payserver.example:63333";
                case ServerType.OurServer:
                    return "http://203.0.113.191:41000";
                case ServerType.AppleCheck:
                    return "http://apptest.payserver.example:63333";
                case ServerType.AndroidCheck:
                    return "http://apptest.payserver.example:23333";
                case ServerType.SpecialServer:
                    return PublicHolder.Instance.GlobalData.mySpecialPayUrl;
                case ServerType.SimulateServer:
                    return "http://203.0.113.192:23333";
                    
            }
            
            return "http://apptest.payserver.example:23333";
        }
    }

	#region 同步游戏商品信息
	//同步所有商品信息
	public void RetriveAllGoods()
	{
        // Requires InitChannel to have assigned mChannel.
        mChannel.SyncAllGoodsInfo();
	}
	#endregion
	// ================>>>功能请求>>>===============>>>
    public void DoPreloading()
    {
        // When the channel reports no usable local tokens, nothing happens; otherwise the login
        // flow starts through GoLoginProgress.
        if (this.mChannel.CheckLocalTokens() == false)
        {
            return;
        }
        GoLoginProgress();
    }

    public void DoLogin()
    {
		// OnSDKLogin also calls this when the server answers 401.
		mChannel.Login();
	}

    public void DoWebLogin()
    {
		mChannel.DoWebLogin();
	}



    public void DoRestore()
    {
        // Hands restoring purchases to NA_IAPManager; nothing here tracks the result.
        NA_IAPManager.Instance.Restore();
    }

	/// <summary>
	/// Starts the store purchase only. Order validation is started separately, through
	/// NativePayCallBack or StartValidateOrder.
	/// </summary>
	public void DoPay(string productName, UInt64 packageCode = 0)
	{
		NA_IAPManager.Instance.PurchaseIAP(productName);
	}

	public void DoResurrectionPay()
	{
		
		// The product name is stored on the channel before paying, so the channel holds which
		// product the current trade is for.
		string productName = "com.zenvalor.rz.resurrection";
		mChannel.LastTradeProductName = productName;
		this.DoPay(productName);
	}

	public void continueValidateResurrectionPay()
	{
		// Clears the channel's query count before validating the last order again at once.
		mChannel.clearQuerryCount();
		this.reValidateResurrectionPay();
		
	}

	public void reValidateResurrectionPay()
	{
		// Resurrection revalidation uses LastTradeOrderId rather than CurrentOrder.OrderGUID.
		PublicHolder.Instance.GlobalData.Logger("reValidateResurrectionPay: orderid: "+mChannel.LastTradeOrderId, false);

		StartCoroutine(validateOrderID(mChannel.LastTradeOrderId));

	}

	/// <summary>
	/// Decides what follows an unsuccessful resurrection validation. A positive gap arms the Update
	/// timer; otherwise, the channel either asks for the continue-wait tip or the payment fails.
	/// Example: a gap of 5 sets mNeedWaitTime to 5, and about five real seconds later Update calls
	/// reValidateResurrectionPay.
	/// </summary>
	public void checkNeedNextValidateResurrectionPay()
	{
		PublicHolder.Instance.GlobalData.Logger("invoke: checkNeedNextValidateResurrectionPay",false);
		int newGap = mChannel.getNextQuerryGap();
		if(newGap > 0)
		{
			PublicHolder.Instance.GlobalData.Logger("go to next querry count, gap time: "+newGap.ToString(), false);
			mIsNeedSend = false;

	    	// The counter must restart, because a previous round may have left it above the old
	    	// gap, which would fire the retry on the very next frame.
	    	mHasWaited = 0;
	    	mNeedWaitTime = newGap;

	    	mIsNeedSend = true;
		}
		else if(mChannel.needShowContinueWaitDialog())
		{
			PublicHolder.Instance.GlobalData.Logger("show continue dialog", false);
			// ShowContinueWaitTips is the only status that FirePayNativeCallBackEvent does not
			// clear CurrentOrder for, so the order stays available for a later continue.
			FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_ShowContinueWaitTips, string.Empty);
		}
		else
		{
			PublicHolder.Instance.GlobalData.Logger("payfail flags", false);
			FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "支付失败");
		}

	}


	/// <summary>
	/// Uses realtimeSinceStartup, so the retry wait keeps counting when Time.timeScale is 0.
	/// </summary>
	void Update()
    {
        if (mIsNeedSend)
    	{
			// Example: with mLastTime at 10.0 and the clock at 10.5, mHasWaited grows by 0.5 this
			// frame.
			mHasWaited += Time.realtimeSinceStartup - mLastTime;
			mLastTime = Time.realtimeSinceStartup;
			PublicHolder.Instance.GlobalData.Logger("mIsNeedSend: time: "+mHasWaited, false);
        	if(mHasWaited > mNeedWaitTime)
        	{
        		mIsNeedSend = false;

        		// The flag is cleared first, so the retry fires once per arming; a further wait
        		// has to come from checkNeedNextValidateResurrectionPay.
        		this.reValidateResurrectionPay();
        	}
        }
        else
        {
        	// Keeps the stamp current while idle, so the first armed frame adds only one frame's
        	// time.
        	mLastTime = Time.realtimeSinceStartup;
        }
        
    }

    public void OnBeginPay()
    {
        mCurrentIosRetryIdx = 0;
    }
    
    public void DoSwitchAccount()
	{
        mChannel.SwitchAccount();
	}



    



    /// <summary>
    /// For the listed SDK channels, the channel's own Logout is skipped. Relogin flags are set
    /// instead, and FireSdkLogoutOver starts a new login straight away. The same PlayerPrefs key is
    /// written for every channel in this group.
    /// </summary>
    public void ClearLocalSettings()
    {
        switch (mChannelType)
        {
            case PublishChannelTypes.Channel_Duoku:
            case PublishChannelTypes.Channel_Xiaomi:
            case PublishChannelTypes.Channel_360:
            case PublishChannelTypes.Channel_Oppo:
            case PublishChannelTypes.Channel_Lenovo:
            case PublishChannelTypes.Channel_Vivo:
            case PublishChannelTypes.Channel_Meizu_sdk:
            case PublishChannelTypes.Channel_Meizu_self:
            case PublishChannelTypes.Channel_Meizu_37:
                {
                    // SDK登出 不去判断SDK是否登录过 直接让其登录
                    PlayerPrefs.SetInt("VivoReloggin", 1);
                    PublicHolder.Instance.IsReLoggin = true;
                    IsFromLogout = true;
                    FireSdkLogoutOver();
                }
                break;
            default:
                // All other channels log out through their own IChannel implementation.
                this.mChannel.Logout();
                break;
        }
    }

    #region  YIXIN SDK
    public void FireSdkLogoutOver()
    {
        // The login is skipped when no CSNinja instance exists.
        if (null != CSNinja.singleNinja)
        {
            CSNinja.singleNinja.DoYixinLogin();
        }
    }
    #endregion


    public void OpenURLFromUnity(string url)
    {
        mChannel.OpenURLFromUnity(url);
    }

	/// <summary>
	/// The channel parses the native result into local variables only. Validation against the pay
	/// server starts whatever the result code was, and StartValidateOrder reports the outcome.
	/// </summary>
	public void NativePayCallBack(string resultCode)
    {
        PublicHolder.Instance.GlobalData.Logger("NativePayCallBack: " + resultCode, false);
        CCChannelPayStatus status = CCChannelPayStatus.PayStatus_Unknow;
        string ret = string.Empty;
        this.mChannel.ProcessNativePayCallack(resultCode, ref status, ref ret);
        this.StartValidateOrder();
    }

    public void HandleFailedOauthCode(string oauthCode)
    {
        PublicHolder.Instance.GlobalData.Logger("-->>>>>>>>>>>Failed OnGetAuthCode :" + oauthCode,false);
        // With no listener attached, the failed code is only logged, and local settings are not
        // cleared.
        if (EventOnLoginProgressCallBack != null )
        {
            CCChannelLoginStatus status = CCChannelLoginStatus.Status_Failed;
            string ret = string.Empty;
            // Local settings are cleared before ProcessFailOauth, which may overwrite the default
            // Status_Failed status and the message passed to listeners.
            this.mChannel.ClearLocalSettings();
            this.mChannel.ProcessFailOauth(oauthCode, ref status, ref ret);
            EventOnLoginProgressCallBack(status, ret);
        }
    }
    //接受oauthcode
    public void OnGetAuthCode(string oauthCode)
    {
        // The code is stored before validation starts, because
        // validateAccessTokenUsingOauthCodeGAS reads OauthCode for Yixin and 360 logins.
        this.mChannel.OauthCode = oauthCode;
        PublicHolder.Instance.GlobalData.Logger("-->>>>>>>>>>>OnGetAuthCode", false);

        this.StartValidateAccessTokenUsingOauthCodeGAS();
        // mIsLoggin is set as soon as validation is requested, before the server has answered.
        PublicHolder.Instance.mIsLoggin = true;
    }

    public void OnFacebookInitCallback()
    {
        // OnFacebookLoginCallback receives the result of this login request.
        FB.LogInWithReadPermissions("", OnFacebookLoginCallback);
    }

    public void OnFacebookLoginCallback(ILoginResult result)
    {
        // Set whatever the login result is; StartValidateUsingRefreshToken checks this flag.
        SocialManager.UseFacebook = true;
    }

    #region frowrad
	public void GoLoginProgress()
	{
        // Dereferences CSNinja.singleNinja directly, so that instance has to exist before
        // DoPreloading reaches this call.
        CSNinja.singleNinja.DoFacebookLogin();
	}

	// 刷新RT
	public void StartValidateUsingRefreshToken()
	{
        // A refresh-token login is attempted only for 360, Yixin logins or Facebook use; in any
        // other case nothing is sent and no event is raised.
        if (mChannel.ChannelType == PublishChannelTypes.Channel_360
             || mChannel.isLoginByYinxin()
             || SocialManager.UseFacebook)
        {
            this.StartCoroutine(validateUsingRefreshToken());
        }
    }

    // 刷新AT拿RT
    public void StartValidateAccessTokenUsingOauthCodeGAS()
    {
        this.StartCoroutine(validateAccessTokenUsingOauthCodeGAS());
    }

    // facebook 后的回调
    public void OnFacebookSDKLogin(bool isSuccess, DataFormat.Table tab)
    {
        // Facebook logins share the same reply handling as other SDK logins.
        OnSDKLogin(isSuccess,tab);
    }

    // 已接入的平台小号登录后的回调
    private void OnSDKLogin(bool isSuccess,DataFormat.Table tab)
    {
        // Detaches first, so each subscription handles one reply. Because the validate coroutines
        // remove the handler before adding it, it is never attached twice.
        PublicHolder.Instance.NetworkCallback.Callback_SDKLogin_Event -= OnSDKLogin;
        
		mBIsLoginingWithSDK = false;
		
        string serverName = string.Empty;
        string ret = string.Empty;

        if (!isSuccess)
        {
            // On failure, the first cell of the reply table holds the error text passed to
            // listeners.
            ret = tab.Value[0][0];
            if (EventOnLoginProgressCallBack != null)
            {
                EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_NetworkError, ret);
            }
            return;
        }

        // On success, the same first cell holds the JSON body, despite the variable name.
        serverName = tab.Value[0][0];

        string subCode = string.Empty;

        JSONNode node = JSON.Parse(serverName);

        if (null != node)
        {
            // A body that does not parse leaves subCode empty and lands in the "" case.
            subCode = node["code"].Value;
        }

        // Codes other than those listed below fall out of the switch without raising any event.
        switch (subCode)
        {
            case "":
                {
                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, "parse code error");
                    }
                    break;
                }
            case "200":
                {
                    PublicHolder.Instance.GlobalData.Logger("login success", false);

                    // FuncId tells the login type apart. 20000 carries an OAuth message; 20001
                    // carries account fields that are saved through SerializeSNAndAID before the
                    // SAuth message is parsed.
                    if (tab.FuncId == 20000)
                    {
                        string ss2 = node["message"].Value;
                        mChannel.ParseOauthMessage(ss2);

                        ret = "登录成功";
                    }
                    else if (tab.FuncId == 20001)
                    {                  
                        mChannel.AID = node["aid"].Value;
                        mChannel.SN = node["SN"].Value;
                        mChannel.GasUserName = node["username"].Value;
                        mChannel.SerializeSNAndAID();

                        string uidcount = node["uidcount"].Value;
                        string newmt = node["newtm"].Value;
                        string message = node["message"].Value;
                        mChannel.ParseSauthMessage(message);

                        ret = "登录成功";
                        mChannel.OnGASAuthSuccess();
                    }
                    else
                    {
                        // An unknown FuncId returns without an event, although the SDK-login flag
                        // has already been cleared.
                        PublicHolder.Instance.GlobalData.Logger("error auth type!!", false);
                        return;
                    }


                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_OK, ret);
                    }

                    break;
                }
            case "400":
                {
                    // Subcode "0" maps to unknown cmd and "1" to invalid param; every other value,
                    // including a missing one, is reported as bad gameid.
                    string subcode = node["subcode"].Value;
                    if (subcode == "0")
                    {
                        ret = "validateUsingRefreshToken code 400: unknown cmd";
                    }
                    else if (subcode == "1")
                    {
                        ret = "validateUsingRefreshToken code 400: invalid param";
                    }
                    else
                    {
                        ret = "validateUsingRefreshToken code 400: bad gameid";
                    }

                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, ret);
                    }
                    break;
                }
            case "401":
                {
                    // A 401 raises no event and starts a fresh SDK login instead.
                    this.DoLogin();
                    break;
                }
            case "501":
                {
                    ret = "validateUsingRefreshToken code 501: internal error";
                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, ret);
                    }
                    break;
                }
            case "502":
                {
                    ret = "validateUsingRefreshToken code 502: external system error";
                    if (EventOnLoginProgressCallBack != null)
                    {
                        EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_ValidateFailFromGAS, ret);
                    }
                }
                break;
        }

    }

    // 利用RT登录
    protected IEnumerator validateUsingRefreshToken()
    {
		
		// Set before sending, so IsLoginingWithSDK is already true while the request is pending.
		mBIsLoginingWithSDK = true;
        PublicHolder.Instance.GlobalData.Logger("    protected IEnumerator validateUsingRefreshToken()", false);

        PublicHolder.Instance.NetworkCallback.Callback_SDKLogin_Event -= OnSDKLogin;
        PublicHolder.Instance.NetworkCallback.Callback_SDKLogin_Event += OnSDKLogin;

        // The refresh-token request carries the channel login name, the fixed platform name, the
        // stored RefreshToken and the app channel.
        PublicHolder.Instance.GlobalData.client.SDKLogin("GAS_APP_ID", 0, 
			mChannel.ChannelNameForLogin, PlatfromName, 
			mChannel.RefreshToken,
            PublicHolder.Instance.GlobalData.GetAppChannel());

        yield return 0;
    }
	
	//利用AccessToken登录
    protected IEnumerator validateAccessTokenUsingOauthCodeGAS()
    {
        string tempToken = string.Empty;
        // Yixin and 360 logins validate with the OAuth code from OnGetAuthCode; every other
        // channel uses its AccessToken.
        if (mChannel.isLoginByYinxin() || mChannel.ChannelType == PublishChannelTypes.Channel_360)
        {
            tempToken = mChannel.OauthCode;
        }
        else
        {
            tempToken = mChannel.AccessToken;
        }
		mBIsLoginingWithSDK = true;
		
        PublicHolder.Instance.GlobalData.Logger("    protected IEnumerator validateAccessTokenUsingOauthCodeGAS()", false);


        PublicHolder.Instance.NetworkCallback.Callback_SDKLogin_Event -= OnSDKLogin;
        PublicHolder.Instance.NetworkCallback.Callback_SDKLogin_Event += OnSDKLogin;
        
		// This overload also sends the user name with its add-on and casts the app channel to int.
		PublicHolder.Instance.GlobalData.client.SDKLogin("GAS_APP_ID", 
                                 0,
                                 mChannel.ChannelNameForLogin, 
                                 PlatfromName, 
                                 "255.255.255.255",
                                 mChannel.UserNameWithAddOn,
                                 tempToken,
		                         (int)PublicHolder.Instance.GlobalData.GetAppChannel());


        yield return 0;
    }
    #endregion
	/// <summary>
	/// A null CurrentOrder fails at once. A resurrection pay that the channel allows to skip
	/// validation is reported as successful without contacting the server. Every other order is
	/// checked by validateOrderID.
	/// </summary>
	public void StartValidateOrder()
    {

        if(mChannel.CurrentOrder == null)
        {
            FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "订单ID错误.");
            UnityEngine.Debug.Log("Failed to pay.");
        }
        else
        {

			if(	mChannel.isResurrectionPay() == true && mChannel.canJeepOverValidatingOrder() == true )
			{
                FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PaySuccess, string.Empty);
                return;
			}

            this.StartCoroutine(validateOrderID(mChannel.CurrentOrder.OrderGUID));
        }

    }

    public void StartRevalidateOrderIOS()
    {
    }

    protected IEnumerator reValidateOrderID(string orderId, string receiptData, string price, string currency)
    {
        string postUrl = PayServerUrl + "/checkOrderStatus?orderId=" + orderId;

        PublicHolder.Instance.GlobalData.Logger("postUrl:" + postUrl, false);
        PublicHolder.Instance.GlobalData.Logger("validateOrderID:" + orderId, false);
        PublicHolder.Instance.GlobalData.Logger("transactionID:" + receiptData, false);

        {
            WWW www = new WWW(postUrl);

            yield return www;


            string errorRet = string.Empty;
            if (!string.IsNullOrEmpty(www.error))
            {
                errorRet = "WWW error: " + www.error + "content: " + www.text;
                PublicHolder.Instance.GlobalData.Logger(errorRet, false);
            }
            else
            {
                JSONNode pNode = JSON.Parse(www.text);

                string code = pNode["code"].Value;
                string descp = pNode["descp"].Value;
            }
        }

    }

    /// <summary>
    /// Outcomes: a transport error or retry_later "true" marks the order NeedRetry, code 200 marks
    /// it Success, and anything else marks it Failed. For resurrection pays, every non-200 outcome
    /// goes to checkNeedNextValidateResurrectionPay instead of raising a pay event.
    /// </summary>
    protected IEnumerator validateOrderID(string orderId)
    {
        string postUrl = PayServerUrl + "/checkOrderStatus?orderId=" + orderId;

        PublicHolder.Instance.GlobalData.Logger("postUrl:" + postUrl, false);
        PublicHolder.Instance.GlobalData.Logger("validateOrderID:" + orderId, false);
        // mChannel.CurrentOrder has to be non-null here and in every branch below.
        PublicHolder.Instance.GlobalData.Logger("transactionID:" + mChannel.CurrentOrder.SerialID, false);

        {
            WWW www = new WWW(postUrl);

            yield return www;


            string errorRet = string.Empty;
            if (!string.IsNullOrEmpty(www.error))
            {
                errorRet = "WWW error: " + www.error + "content: " + www.text;
                PublicHolder.Instance.GlobalData.Logger(errorRet, false);

                mChannel.CurrentOrder.TradingState = TradingState.Trading_NeedRetry;
				if(mChannel.isResurrectionPay() == false)
				{
                	FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "支付请求已发送.");
				}
				else
				{
					this.checkNeedNextValidateResurrectionPay();
				}
            }
            else
            {
            	PublicHolder.Instance.GlobalData.Logger("validateOrderID: www return text: "+www.text, false);
                JSONNode pNode = JSON.Parse(www.text);
                string code = pNode["code"].Value;
                string descp = pNode["descp"].Value;

                // Only the code field decides success; descp is read but not passed on.
                if (code == "200") // ok
                {
                    PublicHolder.Instance.GlobalData.Logger("支付成功....", false);

                    mChannel.CurrentOrder.TradingState = TradingState.Trading_Success;
                    FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PaySuccess, string.Empty);
                }
                else
                {
                    string retry_later = pNode["retry_later"].Value;
                    string retry_time = pNode["retry_time"].Value;

                    // Only the exact string "true" counts as a retry request.
                    if (retry_later == "true") // need retry
                    {
                        mChannel.CurrentOrder.TradingState = TradingState.Trading_NeedRetry;
						if(mChannel.isResurrectionPay() == false)
						{
							FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayWaitingSuccess, string.Empty);
						}
						else
						{
							this.checkNeedNextValidateResurrectionPay();
						}
                    }
                    else
                    {
                        mChannel.CurrentOrder.TradingState = TradingState.Trading_Failed;
						if(mChannel.isResurrectionPay() == false)
						{
							FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "支付失败");
						}
						else
						{
							this.checkNeedNextValidateResurrectionPay();
						}
                    }
                }
            }
        }

    }

    public void CheckIOSLocalIAPHistory()
    {
    }

    /// <summary>
    /// Runs the channel's icon coroutine at 64 by 64 pixels by default. The last argument tells it
    /// whether the channel is Yixin.
    /// </summary>
    public void StartRetriveGuyProfileIcon(CSSocialGuyInfo guy, int width=64, int height=64)
    {
        StartCoroutine(mChannel.RetrieveProfileIcon(guy, width, height, mChannel.ChannelType == PublishChannelTypes.Channel_Yixin));
    }

    //新截屏
    public void StartSendImageToFriend(Transform lowerLeftPiviot, Transform upperRightPiviot, string shareDescrp)
    {
        // Both pivots become screen points, and the size is the absolute difference between them.
        // Example: lower-left (100, 200) and upper-right (400, 500) give a 300 by 300 area read
        // from (100, 200).
        Vector3 viewport1 = Camera.main.WorldToScreenPoint(lowerLeftPiviot.position);
        Vector3 viewport2 = Camera.main.WorldToScreenPoint(upperRightPiviot.position);
        int width = (int)Mathf.Abs(viewport1.x - viewport2.x);
        int height = (int)Mathf.Abs(viewport1.y - viewport2.y);
		mCurrentCSRT = CaptureScreenRequestType.CSRT_ShareToFriendSession;
		// The flag and type are shared fields that CaptureScreen reads at end of frame. The start
		// event fires before the capture itself.
		mCaptureScreenRequest = true;
		if (EventOnStartCaptureScreenEvent != null)
		{
            EventOnStartCaptureScreenEvent(mCurrentCSRT);
		}
        StartCoroutine(CaptureScreen(viewport1.x, viewport1.y, width, height, shareDescrp));
    }

	public void StartSendImageToFriendCircle(Transform lowerLeftPiviot, Transform upperRightPiviot, string shareDescrp)
	{
        Vector3 viewport1 = Camera.main.WorldToScreenPoint(lowerLeftPiviot.position);
        Vector3 viewport2 = Camera.main.WorldToScreenPoint(upperRightPiviot.position);
        int width = (int)Mathf.Abs(viewport1.x - viewport2.x);
        int height = (int)Mathf.Abs(viewport1.y - viewport2.y);
		mCurrentCSRT = CaptureScreenRequestType.CSRT_ShareToFrientCircleSession;

		mCaptureScreenRequest = true;
		if (EventOnStartCaptureScreenEvent != null)
		{
            EventOnStartCaptureScreenEvent(mCurrentCSRT);
		}
        StartCoroutine(CaptureScreen(viewport1.x, viewport1.y, width, height, shareDescrp));
	}

	public void StartSendImageToFacebook(Transform lowerLeftPiviot, Transform upperRightPiviot, string shareDescrp, System.Action onShareCompleted = null)
	{
        Vector3 viewport1 = Camera.main.WorldToScreenPoint(lowerLeftPiviot.position);
        Vector3 viewport2 = Camera.main.WorldToScreenPoint(upperRightPiviot.position);
        int width = (int)Mathf.Abs(viewport1.x - viewport2.x);
        int height = (int)Mathf.Abs(viewport1.y - viewport2.y);

		mCurrentCSRT = CaptureScreenRequestType.CSRT_ShareToFacebook;

		mCaptureScreenRequest = true;

		if (EventOnStartCaptureScreenEvent != null)
		{
            EventOnStartCaptureScreenEvent(mCurrentCSRT);
		}
        StartCoroutine(CaptureScreen(viewport1.x, viewport1.y, width, height, shareDescrp, onShareCompleted));
	}

	/// <summary>
	/// Tries ChannelYixin, then ChannelEgame, then ChannelSocial. ChannelSocial uses only the
	/// target id, as a friend request, and any other channel type does nothing.
	/// </summary>
	public void SendYixinInvite(string targetAccountId, string descrp, string imageUrl, string title, string appextend)
	{
		ChannelYixin yixin = mChannel as ChannelYixin;
		if(yixin != null)
		{
			StartCoroutine( yixin.SendInviteMessage(targetAccountId, descrp, imageUrl, title, appextend) );
		}
		else
		{
			ChannelEgame egame = mChannel as ChannelEgame;
			if(egame != null)
			{
				StartCoroutine( egame.SendInviteMessage(targetAccountId, descrp, imageUrl, title, appextend) );	
			}
			else
			{
				ChannelSocial socialIns = mChannel as ChannelSocial;
				if(socialIns != null)
				{
					socialIns.ntApplyFriend(targetAccountId);
				}
			}
		}
	}

    /// <summary>
    /// Shared by every StartSendImage method. Because the type and flag are fields, a second
    /// request made in the same frame replaces the type, and whichever coroutine runs first clears
    /// the flag so the other skips its work.
    /// </summary>
    IEnumerator CaptureScreen(float left, float top, int width, int height, string shareDescrp, System.Action onShareCompleted = null)
    {
        PublicHolder.Instance.GlobalData.Logger("----->Start CaptureScreen:" + Time.realtimeSinceStartup,false);
        // ReadPixels reads the current screen buffer, so it has to wait until the frame has
        // finished rendering.
        yield return new WaitForEndOfFrame();
        if (mCaptureScreenRequest)
        {
            PublicHolder.Instance.GlobalData.Logger("----->finish CaptureScreen:" + Time.realtimeSinceStartup, false);

            //需要使用unity textureformat转换为标准的png图片
            Texture2D tex = new Texture2D(width, height);

            // Screen-space origin is bottom-left, which is why the lower-left pivot supplies the
            // starting corner.
            tex.ReadPixels(new Rect(left, top, width, height), 0, 0);
            PublicHolder.Instance.GlobalData.Logger("----->ReadPixels CaptureScreen:" + Time.realtimeSinceStartup, false);

            // Apply uploads the read pixels to the texture before EncodeToPNG uses them.
            tex.Apply();
            PublicHolder.Instance.GlobalData.Logger("----->Apply CaptureScreen:" + Time.realtimeSinceStartup, false);

            byte[] screenImgData = tex.EncodeToPNG();
            PublicHolder.Instance.GlobalData.Logger("----->EncodeToPNG CaptureScreen:" + Time.realtimeSinceStartup, false);

            if (screenImgData != null)
            {
                PublicHolder.Instance.GlobalData.Logger("----->SendImageMessageWithData:" + Time.realtimeSinceStartup, false);

                // The bool passed to ShareUtility separates the two session kinds; CSRT_None and
                // any other type send nothing.
                switch (mCurrentCSRT)
                {
                    case CaptureScreenRequestType.CSRT_ShareToFacebook:
                        SocialManager.Instance.ShareScreenshot(screenImgData);
                        break;
                    case CaptureScreenRequestType.CSRT_ShareToFrientCircleSession:
                        mShareUtility.SendImageMessageWithData(false, screenImgData, shareDescrp);
                        break;
                    case CaptureScreenRequestType.CSRT_ShareToFriendSession:
                        mShareUtility.SendImageMessageWithData(true, screenImgData, shareDescrp);
                        break;
                    case CaptureScreenRequestType.CSRT_ShareToFriendSessionWX:
                        mShareUtility.ShareImageMessageToWX(false, screenImgData, shareDescrp);
                        break;
                    case CaptureScreenRequestType.CSRT_ShareToFrientCircleSessionWX:
                        mShareUtility.ShareImageMessageToWX(true, screenImgData, shareDescrp);
                        break;
                    default:
                        break;
                }
            }
            

            // The end event fires even when no PNG was produced. The request state is reset only
            // after listeners have run.
            if (EventOnEndCaptureScreenEvent != null)
            {
                EventOnEndCaptureScreenEvent(mCurrentCSRT);
            }
            mCaptureScreenRequest = false;
            mCurrentCSRT = CaptureScreenRequestType.CSRT_None;
        }
    }

    public void LogOut()
    {
        // Unlike ClearLocalSettings, this always uses the channel's own Logout, whatever the
        // channel type.
        mChannel.Logout();
    }


    public void ShareLocalImage(int isSession, int length, IntPtr byteArrPtr, string descrption)
    {
    }

    public void ShareLocalImageWX(int isSession, int length, IntPtr byteArrPtr, string descrption)
    {

    }


	public void StartSendImageToFriendWX(Transform lowerLeftPiviot, Transform upperRightPiviot)
	{
        // Same area calculation as StartSendImageToFriend, but no share description is passed.
        Vector3 viewport1 = Camera.main.WorldToScreenPoint(lowerLeftPiviot.position);
        Vector3 viewport2 = Camera.main.WorldToScreenPoint(upperRightPiviot.position);
        int width = (int)Mathf.Abs(viewport1.x - viewport2.x);
        int height = (int)Mathf.Abs(viewport1.y - viewport2.y);

		mCurrentCSRT = CaptureScreenRequestType.CSRT_ShareToFriendSessionWX;

		mCaptureScreenRequest = true;

		if (EventOnStartCaptureScreenEvent != null)
		{
            EventOnStartCaptureScreenEvent(mCurrentCSRT);
		}

        StartCoroutine(CaptureScreen(viewport1.x, viewport1.y, width, height, string.Empty));
	}

	public void StartSendImageToFriendCircleWX(Transform lowerLeftPiviot, Transform upperRightPiviot)
	{
        // Same as StartSendImageToFriendWX, for the circle session type.
        Vector3 viewport1 = Camera.main.WorldToScreenPoint(lowerLeftPiviot.position);
        Vector3 viewport2 = Camera.main.WorldToScreenPoint(upperRightPiviot.position);
        int width = (int)Mathf.Abs(viewport1.x - viewport2.x);
        int height = (int)Mathf.Abs(viewport1.y - viewport2.y);
		mCurrentCSRT = CaptureScreenRequestType.CSRT_ShareToFrientCircleSessionWX;

		mCaptureScreenRequest = true;

		if (EventOnStartCaptureScreenEvent != null)
		{
            EventOnStartCaptureScreenEvent(mCurrentCSRT);
		}

        StartCoroutine(CaptureScreen(viewport1.x, viewport1.y, width, height, string.Empty));
	}

    /// <summary>
    /// A fixed platform name that both SDKLogin requests send.
    /// </summary>
    public string PlatfromName
    {
        get
        {
			return "ad";
        }
    }

    public void SetUserInfo(string roleName, string roleId, string roleLv, string hostId, string hostName)
    {
        PublicHolder.Instance.GlobalData.Logger("SetUserInfo", false);
        
        // Only the UC channel, and only when it is backed by ChannelOther, receives role info.
        // roleId is passed before roleName there, the reverse of this method's parameter order.
        if(mChannel.ChannelType == PublishChannelTypes.Channel_UC && mChannel is ChannelOther)
        {
            ChannelOther otherIns = mChannel as ChannelOther;
            otherIns.SetUserInfo(roleId, roleName, roleLv, hostId, hostName);
        }
    }

    #region //事件触发接口
    
    //登录
    public void FireLoginProgressCallBack(CCChannelLoginStatus loginStatus, string descrp)
    {
        if (EventOnLoginProgressCallBack != null)
        {
            EventOnLoginProgressCallBack(loginStatus, descrp);
        }
    }

    //支付
    public void FirePayNativeCallBackEvent(CCChannelPayStatus payStatus, string descrp)
    {
        PublicHolder.Instance.GlobalData.Logger("    public void FirePayNativeCallBackEvent(CCChannelPayStatus payStatus, string descrp)",false);

        ///只有支付继续等待的时候，保存支付环境，为继续验证
        if(payStatus != CCChannelPayStatus.PayStatus_ShowContinueWaitTips)
        {
	        mChannel.CurrentOrder = null;
        }
      

		if (EventPayNativeCallback != null)
        {
            EventPayNativeCallback(payStatus, descrp);
        }
    }

    //邀请
    public void FireOnCompleteSendInviteMessageEvent(string sourceGuyId, int code, string descrp)
    {
        if (EventOnCompleteSendInviteMessage != null)
        {
            EventOnCompleteSendInviteMessage(sourceGuyId, code, descrp);
        }
    }



    #endregion


    #region //访问器

    /// <summary>
    /// The same literal app id that both SDKLogin requests send.
    /// </summary>
    public string GASAppID
    {
        get
        {
            return "GAS_APP_ID";
        }
    }

    public CSSocialGuyInfo PlayerInfo
    {
        get
        {
            return mChannel.PlayerInfo;
        }
    }

    public IChannel Channel
    {
        get { return mChannel; }
    }

    /// <summary>
    /// Resolves through PublicHolder rather than a static field on this class.
    /// </summary>
    public static PublishChannelHandler Singleton
    {
        get
        {
            return PublicHolder.Instance.PublishChannelHanderer;
        }
    }

    /// <summary>
    /// Returns the channel's own dictionary object, so changes made by callers affect mChannel's
    /// data.
    /// </summary>
    public Dictionary<string, CSSocialGuyInfo> InGameFriends
    {
        get
        {
            return mChannel.InGameFriends;
        }
    }

    public Dictionary<string, CSSocialGuyInfo> NotInGameFriends
    {
        get
        {
            return mChannel.NotInGameFriends;
        }
    }

	public AndroidJavaObject AnrdoidPlguinInstance
	{
		get
		{
			return mAnrdoidPlguinInstance;
		}
		set
		{
			mAnrdoidPlguinInstance = value;
		}
	}


	/// <summary>
	/// Setting this after InitChannel changes only the field; mChannel keeps the component chosen
	/// earlier.
	/// </summary>
	public PublishChannelTypes ChannelType
	{
		get
		{
			return mChannelType;
		}
		set
		{
			mChannelType = value;
		}
	}

	public ShareUtility ShareUtility
	{
		get
		{
			return mShareUtility;
		}
	}
    
    #region TalkingData
    /// <summary>
    /// Delegates to mChannel, so it is only valid after InitChannel; InitChannel logs it.
    /// </summary>
    public bool isDeviceRooted
    {
    	get
    	{
    		return mChannel.isDeviceRooted();
    	}
    }

    public bool isDeviceJailbreak
    {
    	get
    	{
    		return mChannel.isDeviceJailbreak();
    	}
    }
    #endregion
    #region distrubition
    /// <summary>
    /// True for exactly the three SMS channel types that InitChannel backs with ChannelSMS.
    /// </summary>
    public bool isShowPayBySMSButton
    {
	    get
	    {
	    	switch (mChannelType)
	        {
	            case PublishChannelTypes.Channel_SMS_play_telecom:
	            case PublishChannelTypes.Channel_SMS_Wo_app:
	            case PublishChannelTypes.Channel_SMS_MM_10086:
	                {
	                	return true;
	                }
	            default:
	            	return false;
	        }
	    }
    }
    #endregion
    #endregion
}
