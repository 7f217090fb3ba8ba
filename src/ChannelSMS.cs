using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using SimpleJSON;

#if UNITY_ANDROID
class ChannelSMS : ChannelEgame, IChannelAndroidCallbackPlugin
{
    protected SdkU3dCallbackMessage mCallbacker;

    private static Dictionary<string, string> productPayCodeMapInWo_app = new Dictionary<string, string>
    {
        { "gouyu60", "001" },
        { "gouyu320", "002" },
        { "yue30", "003" },
        { "gouyu750", "004" },
        { "gouyu1890", "005" },
        { "gouyu3800", "006" },
        { "gouyu7800", "007" },
        { "sms_energy5", "1" },
        { "sms_resurrection", "1" },
        { "sms_giftpackage2", "1" },
        { "sms_giftpackage6", "1" },
        { "sms_gouyu60", "1" },
        { "sms_yue30", "1" },
    };

    private static Dictionary<string, string> productPayTypeMapInWo_app = new Dictionary<string, string>
    {
        { "gouyu60", "1" },
        { "gouyu320", "1" },
        { "yue30", "1" },
        { "gouyu750", "1" },
        { "gouyu1890", "1" },
        { "gouyu3800", "1" },
        { "gouyu7800", "1" },
        { "sms_energy5", "1" },
        { "sms_resurrection", "1" },
        { "sms_giftpackage2", "1" },
        { "sms_giftpackage6", "1" },
        { "sms_gouyu60", "1" },
        { "sms_yue30", "1" },
    };

    private static Dictionary<string, string> productServiceIdMapInWo_app = new Dictionary<string, string>
    {
        { "gouyu60", "906361653220140821103453025700001" },
        { "gouyu320", "906361653220140821103453025700002" },
        { "yue30", "906361653220140821103453025700003" },
        { "gouyu750", "906361653220140821103453025700004" },
        { "gouyu1890", "906361653220140821103453025700005" },
        { "gouyu3800", "906361653220140821103453025700006" },
        { "gouyu7800", "906361653220140821103453025700007" },
        { "sms_energy5", "906361653220141128104236574200001" },
        { "sms_resurrection", "906361653220141128104236574200002" },
        { "sms_giftpackage2", "906361653220141128104236574200003" },
        { "sms_giftpackage6", "906361653220141128104236574200004" },
        { "sms_gouyu60", "906361653220141128104236574200005" },
        { "sms_yue30", "906361653220141128104236574200006" },
    };

    private static Dictionary<string, string> productFeeNameMapInWo_app = new Dictionary<string, string>
    {
        { "gouyu60", "60勾玉" },
        { "gouyu320", "320勾玉" },
        { "yue30", "30元月卡" },
        { "gouyu750", "750勾玉" },
        { "gouyu1890", "1890勾玉" },
        { "gouyu3800", "3800勾玉" },
        { "gouyu7800", "7800勾玉" },
        { "sms_energy5", "5个饭团" },
        { "sms_resurrection", "复活" },
        { "sms_giftpackage2", "2元超值礼包" },
        { "sms_giftpackage6", "6元超值礼包" },
        { "sms_gouyu60", "60勾玉" },
        { "sms_yue30", "320勾玉" },
    };

    private static Dictionary<string, string> productNameMapInMM_10086 = new Dictionary<string, string>
    {
        { "sms_energy5", "30000852316608" },
        { "sms_resurrection", "30000852316609" },
        { "sms_giftpackage2", "30000852316610" },
        { "sms_giftpackage6", "30000852316611" },
        { "sms_gouyu60", "30000852316601" },
        { "sms_yue30", "30000852316603" },
        { "gouyu60", "30000852316601" },
        { "gouyu320", "30000852316602" },
        { "yue30", "30000852316603" },
    };

    private static Dictionary<string, float> productUnitPriceMapInMM_10086 = new Dictionary<string, float>
    {
        { "sms_energy5", 2f },
        { "sms_resurrection", 2f },
        { "sms_giftpackage2", 2f },
        { "sms_giftpackage6", 6f },
        { "sms_gouyu60", 6f },
        { "sms_yue30", 30f },
        { "gouyu60", 6f },
        { "gouyu320", 30f },
        { "yue30", 30f },
    };

    private string getDataFromDict(string key, Dictionary<string, string> dict)
    {
        if (dict.ContainsKey(key))
        {
            return dict[key];
        }
        return string.Empty;
    }

    public override void Init()
    {
        base.Init();
        PublicHolder.Instance.GlobalData.Logger("ChannelSMS = Init = mChannelType: " + mChannelType, false);

        switch (mChannelType)
        {
            case PublishChannelTypes.Channel_SMS_play_telecom:
                mAppID = "YOUR_PLAY_TELECOM_APP_ID";
                mAppKey = string.Empty;
                mAppSecret = "YOUR_PLAY_TELECOM_APP_SECRET";
                break;
            case PublishChannelTypes.Channel_SMS_Wo_app:
                mAppID = "YOUR_WO_APP_APP_ID";
                mAppKey = string.Empty;
                mAppSecret = "YOUR_WO_APP_APP_SECRET";
                break;
            case PublishChannelTypes.Channel_SMS_MM_10086:
                mAppID = "YOUR_MM_10086_APP_ID";
                mAppKey = string.Empty;
                mAppSecret = "YOUR_MM_10086_APP_SECRET";
                break;
            default:
                mAppID = "YOUR_DEFAULT_APP_ID";
                mAppKey = string.Empty;
                mAppSecret = "YOUR_DEFAULT_APP_SECRET";
                break;
        }

        if (!mCallbacker)
        {
            GameObject callbackObject = new GameObject("SdkU3dCallbackMessage");
            mCallbacker = callbackObject.AddComponent<SdkU3dCallbackMessage>();
            callbackObject.transform.parent = transform;
        }
        setCallbackModule("SdkU3dCallbackMessage");
        mCallbacker.channel = this;
    }

    public override bool isLoginByYinxin()
    {
        return true;
    }

	protected override IEnumerator doTrade(string productName, ulong packageCode)
	{
        ChannelOrderInfo srcOrder = mGoodsFromServer[productName];

        var postUrl = PublishChannelHandler.Singleton.PayServerUrl + "/tradeRequest?";
        postUrl += string.Format("accessToken={0}", mAccessToken);
        postUrl += string.Format("&goodsname={0}", productName);
        postUrl += string.Format("&playerID={0}", PublicHolder.Instance.GlobalData.myId);
        if (mChannelType == PublishChannelTypes.Channel_SMS_MM_10086)
        {
            PublicHolder.Instance.GlobalData.Logger("support imsi type: " + PlatformInvoker.AndroidInvoker.getIMsiType(), false);
            if (PlatformInvoker.AndroidInvoker.getIMsiType() == mSMS_TAG_MM_10086 && productNameMapInMM_10086.ContainsKey(productName))
            {
                postUrl += string.Format("&channel={0}", ChannelName);
            }
            else
            {
                postUrl += string.Format("&channel={0}", "zenvalor");
            }
        }
        else
        {
            postUrl += string.Format("&channel={0}", ChannelName);
        }
        postUrl += string.Format("&platform={0}", PublishChannelHandler.Singleton.PlatfromName);
        postUrl += string.Format("&unum={0}", 0);
        postUrl += string.Format("&username={0}", EncodeToBase64(UserNameWithAddOn));
        postUrl += string.Format("&aid={0}", mAID);
        postUrl += string.Format("&userip={0}", "255.255.255.255");
        postUrl += string.Format("&devname={0}", EncodeToBase64(SystemInfo.deviceModel));
        postUrl += string.Format("&goodscount={0}", 1);
        postUrl += string.Format("&goodsdescrp={0}", EncodeToBase64(srcOrder.GoodsDescrp));
        postUrl += string.Format("&goodsprice={0}", srcOrder.GoodsPrice);
        postUrl += string.Format("&app_channel={0}", PublicHolder.Instance.GlobalData.GetAppChannel());
        postUrl += string.Format("&associatePackageCode={0}", packageCode.ToString());
        if (mChannelType == PublishChannelTypes.Channel_SMS_Wo_app)
        {
            string etc = ExtraDataForDoTrade(productName);
            PublicHolder.Instance.GlobalData.Logger("wo_app etc: " + etc, false);
            etc = EncodeToBase64(etc);
            PublicHolder.Instance.GlobalData.Logger("wo_app etc base64: " + etc, false);
            postUrl += string.Format("&etc={0}", etc);
        }

        WWW www = new WWW(postUrl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            PublicHolder.Instance.GlobalData.Logger("Error: " + www.error, false);

            PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "网络异常，无法连接到支付服务器.");
            mCurrentOrder = null;
        }
        else
        {
            JSONNode json_node = JSON.Parse(www.text);
            PublicHolder.Instance.GlobalData.Logger("response from server where order id is: " + www.text, false);

            string result = (string)json_node["result"];
            if (result != "0")
            {
                PublicHolder.Instance.GlobalData.Logger("Response error code: " + result, false);
                if (result == "401")
                {
                    PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "支付请求失败，请联系客服.");
                }
                else if (result == "402")
                {
                    PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "没有此商品，请尝试重新登录.");
                }
                else if (result == "403")
                {
                    PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "您的充值操作太频繁，系统正在处理，请稍后再试.");
                }
                else
                {
                    PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError, "网络异常，解析订单失败.");
                }
                mCurrentOrder = null;
            }
            else
            {
                string tradeID = (string)json_node["trade_id"];
                LastTradeOrderId = tradeID;
                if (mChannelType == PublishChannelTypes.Channel_SMS_MM_10086)
                {
                    if (PlatformInvoker.AndroidInvoker.getIMsiType() != mSMS_TAG_MM_10086 || !productNameMapInMM_10086.ContainsKey(productName))
                    {
                        mCurrentOrder.SerialID = tradeID;
                        tradeID = (string)json_node["trade_serialid"];
                    }
                }
                mCurrentOrder.TradingState = TradingState.Trading_Paying;
                mCurrentOrder.OrderGUID = tradeID;
                PublicHolder.Instance.GlobalData.Logger("ChannelSMS StartTrading...", false);
                PublicHolder.Instance.GlobalData.Logger("productName: " + productName + ", orderid: " + mCurrentOrder.OrderGUID, false);
                ntCheckOrder(productName, mCurrentOrder.OrderGUID, string.Empty);
            }
        }
	}

    protected override string ExtraDataForDoTrade(string productName)
    {
        string extra = string.Empty;
        extra += "feename=" + getDataFromDict(productName, productFeeNameMapInWo_app);
        extra += "&serviceid=" + getDataFromDict(productName, productServiceIdMapInWo_app);
        extra += "&channelid=00012243";
        extra += "&macaddress=" + getDeviceMacAddress();
        extra += "&imei=" + getDeviceIMEI();
        extra += "&appversion=" + getAppVersionName();
        return extra;
    }

	public override void onSuccessRetrieveGoods()
	{
        foreach (var kvp in mGoodsFromServer)
        {
			string productDescrp = kvp.Value.GoodsDescrp;
			if( mChannelType == PublishChannelTypes.Channel_Oppo )
			{
				productDescrp = "x " + productDescrp;
			}

            if (mChannelType == PublishChannelTypes.Channel_SMS_MM_10086)
            {
                string payCode = string.Empty;
                float unitPrice = 0f;
                if (productNameMapInMM_10086.ContainsKey(kvp.Key))
                {
                    productNameMapInMM_10086.TryGetValue(kvp.Key, out payCode);
                    productUnitPriceMapInMM_10086.TryGetValue(kvp.Key, out unitPrice);
                    PlatformInvoker.AndroidInvoker.regProduct(kvp.Key, productDescrp, unitPrice, kvp.Value.RatioValue, payCode, string.Empty, string.Empty);
                }
                else
                {
                    regProduct(kvp.Key, productDescrp, kvp.Value.GoodsPriceValue, kvp.Value.RatioValue);
                }
            }
            else if (mChannelType == PublishChannelTypes.Channel_SMS_Wo_app)
            {
                string payCode = string.Empty;
                string payType = string.Empty;
                productPayCodeMapInWo_app.TryGetValue(kvp.Key, out payCode);
                productPayTypeMapInWo_app.TryGetValue(kvp.Key, out payType);
                regProduct(payCode + "," + payType, productDescrp, kvp.Value.GoodsPriceValue, kvp.Value.RatioValue);
            }
            else
            {
                regProduct(kvp.Key, productDescrp, kvp.Value.GoodsPriceValue, kvp.Value.RatioValue);
            }
        }
	}

    public void regProduct(string pId, string pName, float pPrice, int eRatio)
    {
        PublicHolder.Instance.GlobalData.Logger(string.Format("regProduct: id: {0}, name: {1}, price: {2}, ratio: {3}", pId, pName, pPrice, eRatio), false);
        PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call(
            "RegistProduct",
            pId,
            pName,
            pPrice,
            eRatio
            );
    }

    public void ntCheckOrder(string pid, string orderId, string orderEtc)
    {
        switch (mChannelType)
        {
            case PublishChannelTypes.Channel_SMS_Wo_app:
                {
                    string payCode = string.Empty;
                    string payType = string.Empty;
                    productPayCodeMapInWo_app.TryGetValue(pid, out payCode);
                    productPayTypeMapInWo_app.TryGetValue(pid, out payType);
                    PublicHolder.Instance.GlobalData.Logger("ntCheckOrder=price: " + mGoodsFromServer[pid].GoodsPrice.ToString(), false);
                    PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoCheckOrder", payCode + "," + payType, orderId, mGoodsFromServer[pid].GoodsPrice.ToString());
                    break;
                }
            case PublishChannelTypes.Channel_SMS_MM_10086:
                {
                    if (PlatformInvoker.AndroidInvoker.getIMsiType() == mSMS_TAG_MM_10086 && productNameMapInMM_10086.ContainsKey(pid))
                    {
                        PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoCheckOrder", pid, orderId, string.Empty);
                    }
                    else
                    {
                        PublicHolder.Instance.GlobalData.Logger("PantCheckOrderZenvaLor", false);
                        PlatformInvoker.AndroidInvoker.ntCheckOrderZenvaLor(pid, orderId, "anonymous_pay", "zenvalor");
                    }
                    break;
                }
            default:
                PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoCheckOrder", pid, orderId, orderEtc);
                break;
        }
    }

    public override void ParseSauthMessage(string message)
    {
        PublicHolder.Instance.GlobalData.Logger("ParseSauthMessage: " + message, false);
        base.ParseSauthMessage(message);
        if (mChannelType == PublishChannelTypes.Channel_SMS_MM_10086)
        {
            PublicHolder.Instance.GlobalData.Logger(string.Format("ntGameLoginSuccess: playerid: {0}, name: {1}", mPlayerInfo.ID, mPlayerInfo.Name), false);
            PlatformInvoker.AndroidInvoker.ntGameLoginSuccess("yixin", mPlayerInfo.ID, mPlayerInfo.Name);
        }
    }

    public override void ParseOauthMessage(string message)
    {
        PublicHolder.Instance.GlobalData.Logger("ParseOauthMessage: " + message, false);
        base.ParseOauthMessage(message);
        if (mChannelType == PublishChannelTypes.Channel_SMS_MM_10086)
        {
            PublicHolder.Instance.GlobalData.Logger(string.Format("ntGameLoginSuccess: playerid: {0}, name: {1}", mPlayerInfo.ID, mPlayerInfo.Name), false);
            PlatformInvoker.AndroidInvoker.ntGameLoginSuccess("yixin", mPlayerInfo.ID, mPlayerInfo.Name);
        }
    }

    public void setDebugMode(bool v)
    {
        PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("SetDebugMode");
        PublicHolder.Instance.GlobalData.Logger("open debug option", false);
    }

    /// <param name="module">eg SdkU3dCallbackMessage</param>
    public void setCallbackModule(string module)
    {
        PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("SetCallbackModule", module);
    }
    
    public string getAppVersionName()
    {
        return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<string>("GetAppVersionName");
    }

    public string getDeviceMacAddress()
    {
        return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<string>("GetDeviceMacAddress");
    }

    public string getDeviceIMEI()
    {
        return PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call<string>("GetDeviceIMEI");
    }

    /// <summary>
    /// Raises the login done event.
    /// </summary>
    /// <param name="code"></param>
    /// <param name="msg"></param>
    public virtual void onLoginDone(int code, string msg)
    {
        PublicHolder.Instance.GlobalData.Logger(string.Format("ChannelSMS - OnLoginDone: code={0}, msg={1}", code, msg), false);
    }

    /// <summary>
    /// Raises the logout done event.
    /// </summary>
    /// <param name="code"></param>
    /// <param name="msg"></param>
    public virtual void onLogoutDone(int code, string msg)
    {
        PublicHolder.Instance.GlobalData.Logger(string.Format("ChannelSMS - OnLogoutDone: code={0}, msg={1}", code, msg), false);
    }

    /// <summary>
    /// 充值结果回调。
    /// </summary>
    /// <param name="code"></param>
    /// <param name="jsonOrder"></param>
    public virtual void onOrderCheck(int code, string jsonOrder)
    {
        setLastTradeStatusCode(code);
        PublicHolder.Instance.GlobalData.Logger(string.Format("ChannelSMS - OnOrderCheck: code={0} jsonOrder={1} ", code, jsonOrder), false);
        var jRoot = JSON.Parse(jsonOrder);
        var orderId = jRoot["orderId"].Value;
        var orderStatus = jRoot["orderStatus"].Value;
        PublicHolder.Instance.GlobalData.Logger(string.Format("ChannelSMS - OnOrderCheck: code={0} order={1} status={2}", code, orderId, orderStatus), false);
        if (string.IsNullOrEmpty(orderId))
        {
            PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "订单游戏服支付失败");
            return;
        }

        if (mChannelType == PublishChannelTypes.Channel_SMS_MM_10086)
        {
            if (PlatformInvoker.AndroidInvoker.getIMsiType() != mSMS_TAG_MM_10086 || !productNameMapInMM_10086.ContainsKey(mCurrentOrder.GoodsName))
            {
                mCurrentOrder.OrderGUID = mCurrentOrder.SerialID;
            }
        }

        mCurrentOrder.SerialID = orderId;
        PublishChannelHandler.Singleton.StartValidateOrder();
    }

	public virtual void onExitGame (int code, string msg)
	{
        PlatformInvoker.AndroidInvoker.exit();
	}

    public void OnQueryMyAccountFinished(string json_msg)
    {

    }

    public void OnQueryFriendListFinished(string json_msg)
    {

    }

    public void OnQueryAvailablesInviteesFinished(string json_msg)
    {

    }

    public void OnApplyFriendFinished(string json_msg)
    {

    }
}
#endif
