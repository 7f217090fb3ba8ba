// Stand-in for the UniWebView plug-in (UniWebView, UniWebViewMessage, UniWebViewEdgeInsets,
// UniWebViewHelper). There is no browser: Load and Show log the URL, and a load reports failure.
using UnityEngine;

public class UniWebView : MonoBehaviour {
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);

	public event LoadCompleteDelegate OnLoadComplete;
	/// <summary>
	/// OnReceivedMessage, OnWebViewShouldClose and OnEvalJavaScriptFinished are never raised here,
	/// while UniWebView raises them for page messages, closing and script results.
	/// </summary>
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;

	public string url;
	public bool loadOnStart, autoShowWhenLoadComplete;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
	public bool backButtonEnable { get; set; }
	public bool bouncesEnable { get; set; }
	public bool zoomEnable { get; set; }
	bool showSpinner, toolBarShown;

	void Start() {
		if (loadOnStart) Load();
	}

	public void Load() {
		Debug.Log("[UniWebView] load " + url);
		// This stub raises OnLoadComplete inside Load, before Load returns, while UniWebView
		// reports the load later.
		if (OnLoadComplete != null) OnLoadComplete(this, false, "no web view on this device: " + url);
	}

	public void Show() {
		Debug.Log("[UniWebView] show " + url);
	}

	public void Hide() {
		Debug.Log("[UniWebView] hide " + url);
	}

	public void CleanCookie(string key = null) {
		Debug.Log("[UniWebView] clean cookie " + (key ?? "(all)"));
	}

	public void SetShowSpinnerWhenLoading(bool show) {
		showSpinner = show;
	}

	public void ShowToolBar(bool animate) {
		toolBarShown = true;
	}

	public void HideToolBar(bool animate) {
		toolBarShown = false;
	}
}

public class UniWebViewMessage {
	public string rawMessage { get; private set; }

	public UniWebViewMessage(string rawMessage) {
		this.rawMessage = rawMessage;
	}
}

public class UniWebViewEdgeInsets {
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) {
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public static class UniWebViewHelper {
	public static int screenWidth { get { return Screen.width; } }
	public static int screenHeight { get { return Screen.height; } }
}
