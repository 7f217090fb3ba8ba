/*
 * Connects the game to the 360 payment channel through the Android plugin held by
 * PublishChannelHandler.Singleton. Init sets the app credentials and the key names for stored
 * tokens, and Pay and SwitchAccount forward calls to the plugin. doTrade registers a trade with
 * the game's pay server and then hands the serial ID and pay URL to the plugin.
 */
using UnityEngine;
using System.Collections;

public class Channel360 : IChannel
{
    public Channel360():base()
    {
    }

    override public void Init()
    {
        mAppID = "YOUR_APP_ID";
        mAppKey = "YOUR_APP_KEY";
        mAppSecret = "YOUR_APP_SECRET";

        // These keys are static on IChannel, so every channel shares them and the last Init to run
        // decides their values.
        IChannel.AccessTokenKey = "AcessToken360";
        IChannel.RefreshTokenKey = "RefreshToken360";
    }

    override public void Pay(string productName, ulong packageCode)
    {
        // The last argument is a random integer from 40000 to 59999, because Random.Range with int
        // bounds excludes the maximum.
        PublishChannelHandler.Singleton.AnrdoidPlguinInstance
            .Call("Pay", 1, mAccessToken, mPlayerInfo.ID,
            "1","1", "测试商品",
            "555",
            "dasda",
            "忍者必须死2", mPlayerInfo.Name
                                 , mPlayerInfo.Name, mPlayerInfo.ID, "Null", "Null"
                                 ,UnityEngine.Random.Range(40000, 60000).ToString());
    }

    /// <summary>
    /// This coroutine must be run with StartCoroutine, and it yields until the pay server answers.
    /// Both failure paths set mCurrentOrder to null, so no half-built order remains.
    /// </summary>
    private IEnumerator doTrade(string productID, ulong packageCode)
   {
       string postUrl = PublishChannelHandler.Singleton.PayServerUrl + "/tradeRequest?";
       postUrl += "accessToken=" + mAccessToken;
       postUrl += "&goodsname=" + productID;
       postUrl += "&playerID=" + mPlayerInfo.ID;
       postUrl += "&channel=" + ChannelName;
       postUrl += "&platform=" + PublishChannelHandler.Singleton.PlatfromName;
       postUrl += "&unum=0";

       postUrl += "&aid=" + mAID;
       postUrl += "&userip=255.255.255.255";/** 玩家IP*/
       postUrl += "&devname=htc";/**【必填】设备名称*/
       postUrl += "&goodscount=1"; /**【必填】购买商品数量*/
       postUrl += "&username=" + UserNameWithAddOn;/**【必填】玩家帐号*/

       postUrl += "&app_channel=" + PublicHolder.Instance.GlobalData.GetAppChannel().ToString();
       postUrl += "&associatePackageCode=" + packageCode;

       WWW www = new WWW(postUrl); /** 传递相对应的信息到我们的服务器*/
       yield return www;

       if (!string.IsNullOrEmpty(www.error))
       {
           MonoBehaviour.print("Error: " + www.error);
           PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError,
               "网络异常，无法连接到支付支付服务器.");
           mCurrentOrder = null;
       }
       else
       {
           var jsonNode = SimpleJSON.JSON.Parse(www.text);

           string result = jsonNode["result"];

           // Any result other than the string "0" is reported to listeners as a failure to parse
           // the order.
           if (result != "0")
           {
               PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_NetworkError,
                "网络异常，解析订单失败.");
               mCurrentOrder = null;
             
           }
           else
           {
               string serialID = jsonNode["trade_serialid"];
               string tradeID = jsonNode["trade_id"];
               string payUrl = jsonNode["pay_url"];

               // The order is recorded as paying before the plugin starts, keyed by the server's
               // serial and trade IDs.
               mCurrentOrder = new ChannelOrderInfo();
               mCurrentOrder.TradingState = TradingState.Trading_Paying;

               mCurrentOrder.SerialID = serialID;
               mCurrentOrder.OrderGUID = tradeID;
               MonoBehaviour.print("StartTrading...");

               PublishChannelHandler.Singleton.AnrdoidPlguinInstance
                 .Call("StartTrading", serialID, payUrl); 
           }
       }  
   }

    override public void SwitchAccount()
    {
        // Switching account runs the plugin's login flow again.
        PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("Login");
    }

}
