/*
 * Posts in-app purchase receipts from Google Play or the App Store to a web service and reports
 * the response through a callback. Each purchase call builds a form, creates a new hidden
 * GameObject with this component, and starts the request with startAction. Update then polls that
 * request every frame. When it finishes or reports an error, Update runs the callback once and
 * destroys the GameObject, so the www and callback fields never serve two requests.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Security.Cryptography;

public class HttpServiceAction : MonoBehaviour {

	public delegate void HttpServiceCallback(WWW www);

	WWW www;
	HttpServiceCallback callback;

    public HttpServiceAction()
    {
    }

	public WWW WWWObject{
		get{
		return www;}
	}

	/// <summary>
	/// A fresh GameObject per request means each component's Update tracks only its own download.
	/// </summary>
	static HttpServiceAction Create(string name) {

   	 	return new GameObject(name).AddComponent<HttpServiceAction>();
	}

	/// <summary>
	/// Reads the secure "android_id" setting through JNI, using the current Unity activity's
	/// content resolver. Any exception yields an empty string, so the form is still sent.
	/// </summary>
	static string getAndroidId(){
		try
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");

			AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
			string android_id = secure.CallStatic<string> ("getString", contentResolver, "android_id"); 

			return android_id;
		}
		catch
		{
			return string.Empty;
		}
	}

	static string getIdFV()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	static string getIdFA()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static string getAdjustLocalTime()
	{
		try
		{
			DateTime dt1 = DateTime.Now;
			// Converting to UTC first keeps the timestamp independent of the device's time zone.
			DateTime dt2 = dt1.ToUniversalTime();
			string s = dt2.ToString("yyyy-MM-ddTHH:mm:ssZzzzz");
			return s;
		}
		catch
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// The field names must match what the server expects. bonus is sent as the text "true" or
	/// "false", and created_at and android_id are computed at call time.
	/// </summary>
	public static void googlePlayPurchaseAction(uint playerid, string productid, string receipt, bool jadeBonus, string currency_symbol, string cost, HttpServiceCallback callback) {

		WWWForm form = new WWWForm();
        form.AddField("playerid", playerid.ToString());
        form.AddField("productid", productid);
        form.AddField("receipt", receipt);
        form.AddField("bonus", jadeBonus ? "true" : "false");
        form.AddField("currency_symbol", currency_symbol);
        form.AddField("cost", cost);
        form.AddField ("created_at",getAdjustLocalTime());
        form.AddField("android_id", getAndroidId());
		
		HttpServiceAction.Create("google play action").startAction("googleplay/purchase", form, callback);

	}

	/// <summary>
	/// Builds the same form as the Google Play call, but sends idfa and idfv in place of android_id
	/// and posts to appstore/purchase.
	/// </summary>
	public static void appleAppStorePurchaseAction(uint playerid, string productid, string base64EncodedTransactionReceipt, bool jadeBonus, string currency_symbol, string cost, HttpServiceCallback callback) {

        WWWForm form = new WWWForm();
        form.AddField("playerid", playerid.ToString());
        form.AddField("productid", productid);
        form.AddField("receipt", base64EncodedTransactionReceipt);
        form.AddField("bonus", jadeBonus ? "true" : "false");
        form.AddField("currency_symbol", currency_symbol);
        form.AddField("cost", cost);
        form.AddField ("created_at",getAdjustLocalTime());
        form.AddField ("idfa",getIdFA());
        form.AddField ("idfv",getIdFV());

		HttpServiceAction.Create("apple appstore play action").startAction("appstore/purchase", form, callback);
	}

	/// <summary>
	/// Returns the MD5 of the UTF-8 bytes as 32 uppercase hex characters, two per byte; for
	/// example, byte 0x0a becomes "0a" and then "0A".
	/// </summary>
	public static string hashString(string str)
	{
		MD5 md5Hash = MD5.Create ();
		
		byte[] data = md5Hash.ComputeHash (Encoding.UTF8.GetBytes (str));

		StringBuilder sBuilder = new StringBuilder (data.Length * 2);

		foreach (byte d in data) {			
			sBuilder.AppendFormat("{0:x2}", d);
		}

		return sBuilder.ToString().ToUpper();
	}

	static string getServerAddr(){
		// GAME_WEBSERVICES_URL wins when set, otherwise a local default is used. Service paths are
		// appended directly, so the base must end with a slash.
		return System.Environment.GetEnvironmentVariable("GAME_WEBSERVICES_URL") ?? "http://127.0.0.1:60002/";
		switch (PublicHolder.Instance.GlobalData.theServerType) 
		{
            case ServerType.OurServer:
			    return "http://192.168.1.4:8888/";

            case ServerType.AppleCheck:
                return "http://staging1.example/";
		
			case ServerType.AndroidCheck:
				return "http://webservices.example/";

			case ServerType.NAStaging1:
				return "http://staging1.example/";

			case ServerType.NAStaging2:
				return "http://staging1.example/";

			case ServerType.NAStaging3:
				return "http://staging3.example/";

			case ServerType.NAStaging4:
				return "http://staging4.example/";

			case ServerType.ZenrotroProd:
				return "http://webservices.example/";
		}
		return null;
	}

	/// <summary>
	/// Update returns early until this sets www, so nothing is polled before this call.
	/// </summary>
	void startAction(String service,WWWForm form,HttpServiceCallback callback){

		this.callback = callback;
		www = new WWW (getServerAddr()+service,form);

	}

	IEnumerator execute(String url,WWWForm form,HttpServiceCallback callback){
			
		WWW www = new WWW (url,form);
			
		yield return www;
			
		try{
			callback(www);
		}
		catch(Exception e)
		{
			Debug.LogError(e.Message);
		}	
	}

	// Update is called once per frame
	void Update () {
		
		if (www == null)
			return;

		// Stops waiting as soon as error text appears, even before isDone is set.
		if ( www.isDone ||  (www.error != null && www.error.Length > 0) ) 
		{

			if (callback != null) 
			{
				try{
					// A throwing callback is only logged, so the GameObject below is still
					// destroyed.
					callback(www);
				}
				catch(Exception e)
				{
					Debug.LogError(e.Message);
				}

			}

			// Destroying the object ends polling, so the callback fires at most once per request.
			DestroyImmediate (gameObject);
		}
		
	}
}
