/*
 * Shows an embedded web view fitted between two marker transforms, for login authorization, the
 * support page or the forum, chosen by iCustomerTag. Start attaches to the main camera, turns the
 * markers' screen positions into edge insets, and calls SetupUrl. SetupUrl creates and wires the
 * UniWebView component once, then sets the insets and URL and loads the page. For login,
 * OnReceivedMessage takes the authorization code from the callback, hands it to the channel
 * handler and closes the view. A user close reports a cancelled login, and an application pause
 * closes the view.
 */
using UnityEngine;
using System;

public class CSQuickLoadingYixin : MonoBehaviour
{

    /// <summary>
    /// This is the local offset used once the object is parented to the main camera.
    /// </summary>
    public Vector3 vPosOnCamera;
    public Transform TrLeft;
    public Transform TrRight;

    protected string mUrl = string.Empty;

    protected string _errorMessage = string.Empty;
    protected UniWebView _webView = null;

    // 0 代表的是登录 1 代表的是 客服  2 代表的是BBS
    public int iCustomerTag = 0;

    /// <summary>
    /// These are insets in pixels from each screen edge, filled in Start.
    /// </summary>
    private int left;
    private int right;
    private int top;
    private int bottom;

    public SpriteText STTitle;
    void Start()
    {
        transform.parent = Camera.main.transform;
        transform.localPosition = vPosOnCamera;
        int showRatio = 1;
        float fScreenWidth = Screen.width;
        float fScreenHeight = Screen.height;
        // Screen y counts up from the bottom, so top is the screen height minus the left marker's
        // y. For example, on a 1280x720 screen, markers at (100,650) and (1180,70) give left 100,
        // right 100, top 70 and bottom 70.
        Vector3 LeftTop = Camera.main.WorldToScreenPoint(new Vector3(TrLeft.position.x, TrLeft.position.y, 0f));
        Vector3 RightDown = Camera.main.WorldToScreenPoint(new Vector3(TrRight.position.x, TrRight.position.y, 0f));
        left = (int)LeftTop.x / showRatio;
        right = (int)(fScreenWidth - RightDown.x) / showRatio;
        top = (int)(fScreenHeight - LeftTop.y) / showRatio;
        bottom = (int)RightDown.y / showRatio;

        SetupUrl();
    }

    public void SetupUrl()
    {
        _webView = GetComponent<UniWebView>();
        // Titles and handlers are set only when the component is newly added. A repeat call only
        // updates the insets and URL, then reloads.
        if (_webView == null)
        {
            _webView = gameObject.AddComponent<UniWebView>();

            switch (iCustomerTag)
            {
                case 1:
                    STTitle.Text = " 客服中心";
                    break;
                case 2:
                    STTitle.Text = " 游戏论坛";
                    break;
            }

            _webView.backButtonEnable = true;
            _webView.bouncesEnable = true;
            _webView.zoomEnable = true;
            _webView.loadOnStart = true;
            _webView.SetShowSpinnerWhenLoading(false);
            _webView.autoShowWhenLoadComplete = true;
            _webView.OnReceivedMessage += OnReceivedMessage;
            _webView.OnLoadComplete += OnLoadComplete;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
        }
        // The constructor takes the insets in the order top, left, bottom, right.
        _webView.insets = new UniWebViewEdgeInsets(top, left, bottom, right);

        // A tag other than 0, 1 or 2 leaves the URL unchanged.
        switch (iCustomerTag)
        {
            case 0:
                _webView.url = "https://open.yixin.im/oauth/authorize?response_type=code&client_id=" + PublishChannelHandler.Singleton.Channel.AppID;
                break;
            case 1:
                _webView.url = "http://support.example/";
                break;
            case 2:
                _webView.url = "http://forum.example/forum-63-1.html";
                break;
        }
        
        _webView.Load();
    }

	private void OnLoadComplete (UniWebView webView, bool success, string errorMessage) {
        // The page is shown even when loading failed.
        webView.Show();
    }


	private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        var uri = new System.Uri(message.rawMessage);

        // Only the OAuth callback carries the code, so every other message is ignored.
        if (!message.rawMessage.Contains("oauth2_callback.html?code="))
        {
            return;
        }

        string querystring = uri.Query;
        if (querystring.StartsWith("?"))
        {
            querystring = querystring.Remove(0, 1);
        }

        // Only a query with exactly one key=value pair is accepted. For example, "code=abc" splits
        // into "code" and "abc". Extra parameters produce more parts, and the message is ignored.
        string[] arguments = querystring.Split(new[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
        if (arguments.Length == 2)
        {
            string key = arguments[1];
			print (arguments[0]);
            if (arguments[0] == "code")
            {
                PublishChannelHandler.Singleton.OnGetAuthCode(key);
                CloseWebView(webView);
            }
        }
    }

    /// <summary>
    ///  可以关闭这个objcet , 将所有的问题都解救出来
    /// </summary>
    public void CloseWebView(UniWebView webView)
    {
        // The view is hidden and its component destroyed, its handlers are removed, the field is
        // cleared, and the host object is destroyed.
        webView.Hide();
        Destroy(webView);
        webView.OnReceivedMessage -=  OnReceivedMessage;
        webView.OnLoadComplete -= OnLoadComplete;
        webView.OnWebViewShouldClose -= OnWebViewShouldClose;
        _webView = null;

        Destroy(gameObject);
    }

    void ClickCloseWebView()
    {
        // The boolean test is false for a null or destroyed component.
        if (_webView)
        {
            CloseWebView( _webView);
        }
    }

    bool OnWebViewShouldClose(UniWebView webView)
    {
        // Only this object's own view is handled. Its close is reported to the login channel as a
        // cancel, and returning true lets the view close.
        if (webView == _webView)
        {
            PublishChannelHandler.Singleton.FireLoginProgressCallBack(CCChannelLoginStatus.Status_WebAuthCancel, "Webview授权取消.");
            _webView = null;
            Destroy(gameObject);
            return true;
        }
        return false;
    }

    void OnApplicationPause()
    {
        // Any pause notification closes the view.
        ClickCloseWebView();
    }
}
