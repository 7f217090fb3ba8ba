/*
 * Shows a web page in a UniWebView inset inside the screen, either the loading notice address or
 * UrlOnGame, and registers its close method with the back-button stack. Closing hides and destroys
 * the web view, detaches its three handlers and destroys this object. For loading notices, closing
 * first asks for another address and loads that instead while one is returned. An application
 * pause tears the view down and LateSetupUrl rebuilds it from the stored mUrl.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using ClientProvider;

public class CSOnlineNotice : MonoBehaviour
{ 
	public Vector3 vPosOnCamera;

	public Text onlineCount;
	
	int left;
	int right;
	int top;
	int bottom;
	
	protected UniWebView _webView;
	protected string mUrl = string.Empty;
	protected string _errorMessage = string.Empty;
	
	public bool isSystemLoading = true;
	public bool isCustomerService;
	public string title;
	public Text textTitle;

	static bool shownDailyLogin = false;
	public string UrlOnGame = string.Empty;

	bool isPause = false;
	bool isFocus = false;

	void Start()
	{
		AndroidBackButtonHandler.Instance.AddEvent (ClickCloseNoticeSystem);
		// Start places the panel at sibling index 4; BringToFront later moves it to the last
		// sibling.
		StartCoroutine(BringToFront (0.2f));
		transform.parent = CSBtnManager.singleBtnManager.altCanvas;
		transform.SetSiblingIndex (4);
		transform.localPosition = Vector3.zero;
		transform.localScale = new Vector3 (1f, 1f, 1f);
		
		float ratio = 1f;

		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		// The insets are fractions of the web view's screen size: on 1000 by 600 they are left
		// 160, right 140, top 126 and bottom 102.
		left = (int)(UniWebViewHelper.screenWidth * 0.16f);
		right =(int)(UniWebViewHelper.screenWidth * 0.14f);
		top = (int)(UniWebViewHelper.screenHeight * 0.21f);
		bottom = (int)(UniWebViewHelper.screenHeight * 0.17f);

		PublicHolder.Instance.GlobalData.Logger (" start Online notice " + isSystemLoading);

		if (isSystemLoading) {
			string url = PublicHolder.Instance.GlobalData.NoticeSystem.GetLoadingOnlineNoticeAddress ();
			SetupUrl (url);
		} else {
			SetupUrl (UrlOnGame);
		}
	}

	IEnumerator BringToFront(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		transform.SetAsLastSibling ();
	}
	
	void CloseWebViewBackButton()
	{
		CloseWebView (_webView);
	}
	
	public void SetupUrl(string url)
	{	
		PublicHolder.Instance.GlobalData.Logger (" online notice set up url " + url);
		
		// An empty URL returns before mUrl is stored, so a later rebuild reloads the previous
		// address.
		if (url == string.Empty) {
			return;	
		}
		this.mUrl = url;

		_webView = GetComponent<UniWebView>();
		// The web view is configured and hooked up only when it is first created; later calls only
		// update the insets and URL and reload. Removing each handler before adding it prevents
		// duplicates.
		if (_webView == null) {
			_webView = gameObject.AddComponent<UniWebView>();

			// Cookies are cleared only for non-customer-service pages; customer-service pages set
			// the title text instead.
			if (!isCustomerService) {
				try {
					_webView.CleanCookie (null);
				} catch (Exception exc) {
					print (" on set up url " + exc.Message);
				}
			} else {
				textTitle.text = title;
			}
			
			_webView.backButtonEnable = true;
			_webView.bouncesEnable = true;
			_webView.zoomEnable = true;
			_webView.loadOnStart = true;
			_webView.SetShowSpinnerWhenLoading(false);
			_webView.autoShowWhenLoadComplete = true;

			_webView.OnReceivedMessage -= OnReceivedMessage;
			_webView.OnLoadComplete -= OnLoadComplete;
			_webView.OnWebViewShouldClose -= OnWebViewShouldClose;
			
			_webView.OnReceivedMessage += OnReceivedMessage;
			_webView.OnLoadComplete += OnLoadComplete;
			_webView.OnWebViewShouldClose += OnWebViewShouldClose;
		}

		_webView.insets = new UniWebViewEdgeInsets(top, left, bottom, right);

		_webView.url = this.mUrl;	
		_webView.Load();
	}
	
	void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
	{
		webView.Show();
		
		if (!success)
		{
			Debug.Log("Something wrong in webview loading: " + errorMessage);
		}
	}
	
	void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
	{

	}
	
	public void CloseWebViewExternal()
	{
		if (_webView) {
			CloseWebView (_webView);
		} 
		else {
			AndroidBackButtonHandler.Instance.RemoveLastEvent ();
			Destroy (gameObject);
		}
	}
	
	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so the handlers can still be detached
	/// from webView after the call. The loading pop-up is shown before this object is destroyed.
	/// </summary>
	public void CloseWebView(UniWebView webView)
	{
		AndroidBackButtonHandler.Instance.RemoveLastEvent ();
		
		webView.Hide ();
		Destroy (webView);
		
		webView.OnReceivedMessage -= OnReceivedMessage;
		webView.OnLoadComplete -= OnLoadComplete;
		webView.OnWebViewShouldClose -= OnWebViewShouldClose;
		
		_webView = null;

		CSNinja.singleNinja.ShowLoadingPopUp();

		Destroy (gameObject);
	}

	/// <summary>
	/// Tears down the view like CloseWebView but keeps this object and its back-button entry, so
	/// LateSetupUrl can rebuild the view.
	/// </summary>
	public void CloseWebViewForAWhile(UniWebView webView)
	{
		webView.Hide ();
		Destroy (webView);
		
		webView.OnReceivedMessage -= OnReceivedMessage;
		webView.OnLoadComplete -= OnLoadComplete;
		webView.OnWebViewShouldClose -= OnWebViewShouldClose;
		
		_webView = null;
	}
	
	bool OnWebViewShouldClose(UniWebView webView)
	{
		CloseWebView(_webView);
		return true;
	}

	/// <summary>
	/// For loading notices, each back press loads the address NoticeSystem now returns, and the
	/// panel closes only when that address is empty.
	/// </summary>
	public void ClickCloseNoticeSystem ()
	{
		if (isSystemLoading) {
			this.mUrl = PublicHolder.Instance.GlobalData.NoticeSystem.GetLoadingOnlineNoticeAddress ();
			if (!string.IsNullOrEmpty (this.mUrl)) {
				SetupUrl (this.mUrl);
			} else {
				CloseWebViewExternal ();
			}
		} 
		else
		{
			CloseWebViewExternal();
		}
	}

	void OnEnable()
	{		
		isPause = false;
		isFocus = false;
	}

	/// <summary>
	/// Closes the view and then polls LateSetupUrl every 0.1 seconds; LateSetupUrl cancels itself
	/// after its first run, so the view is rebuilt once.
	/// </summary>
	void OnApplicationPause()
	{
		if(_webView != null)
		{
			CloseWebViewForAWhile(this._webView);
		}

		CancelInvoke ("LateSetupUrl");
		InvokeRepeating ("LateSetupUrl", 0.1f, 0.1f);
	}

	void LateSetupUrl()
	{
		if (_webView == null) {
			SetupUrl(mUrl);
		} 
		
		CancelInvoke ("LateSetupUrl");
	}
	
	void OnDestroy()
	{
	}
}
