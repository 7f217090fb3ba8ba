/*
 * Runs the loading scene, which takes a player from launch to the "Game" scene. At startup it
 * connects to the game server and asks for server info, which brings back one of three things: a
 * maintenance notice, a URL listing selectable servers, or a version check. A passed check
 * triggers channel preloading in Update. Login then happens automatically from the last saved
 * login type or through the login buttons. Network callbacks mostly just set flags such as
 * isCheckDialogType, isOurServerOK and isClickLoginBtn, and Update acts on them each frame: it
 * shows dialogs, runs the pre-login timeout, subscribes to player login and starts the async scene
 * load. The scene load stays held until mIsReady, mIsXmlReady and isCustomerAgree are all true,
 * and a retry of the connection after a network or maintenance dialog reloads the whole scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientProvider;
using DataFormat;
using com.adjust.sdk;

public class CSLoading: MonoBehaviour
{
    public Transform loadingContainer;
    public Transform splashContainer;
    public Transform quickLoadingContainer;

    /// <summary>
    /// Login buttons, shown or hidden as a group by ShowTwoLoginBtns, HideTwoLoginBtns and the
    /// version and server-select handlers.
    /// </summary>
    public Button loginYixinButton;
    public Button loginGuestButton;
    public Button loginOtherButton;
    public Button loginFacebookButton;
    public Button loginGooglePlusButton;

    public Image progressBar;
    public Text tipsText;
    public Text loadingText;

    public Transform ninjaStar;

    public Transform dialogContainer;
    /// <summary>
    /// One child per DialogType, indexed by the enum's integer value; ShowDialog activates only the
    /// entry whose index equals theDialogType, so this array's order must match the enum's order.
    /// </summary>
    public Transform[] TrTypeOfDialog;
    public Transform starAnimation;
    public Transform nameOkayButton;
    public Transform nameCancelButton;
    public Text systemMaintenanceText;
    public Text accountFreezeReasonText;
    public Text accountFreezeTimeText;

    /// <summary>
    /// Set in Start so other components can reach the active loading screen.
    /// </summary>
    public static CSLoading Instance;
    public GameObject quickLoadingPrefab;

    public Transform TrForceUpdate;
    public Transform TrLaterUpdate;

    public Transform TrGameCenter;
    public Transform TrFrozenAccount;

    public Transform TrServerBtns;
    public GameObject ServerBtn;

    public bool isCustomerAgree = false;
    /// <summary>
    /// Handle of the "Game" scene load started by loadScene; Update reads its progress into the
    /// progress bar.
    /// </summary>
    private AsyncOperation async;
    private int progress;
    private bool isLoadingGameScene = false;
    private bool isLoadOnce = false;
    /// <summary>
    /// While true, every Click*Login method returns at once; DisableBtnForAMoment sets it and a
    /// delayed EnableBtn clears it.
    /// </summary>
    private bool isBtnNotWork = false;
    /// <summary>
    /// Guards the one-time subscription to login callbacks in Update; ShowTwoLoginBtns resets it so
    /// a later login attempt subscribes again.
    /// </summary>
    private bool hasLogined = false;
    private TouchScreenKeyboard keyBoard;
    private int iCurrentTip = 0;
    /// <summary>
    /// Which dialog child to show next; set by callbacks and read by ShowDialog and
    /// ClickHideDialog.
    /// </summary>
    private DialogType theDialogType;
    /// <summary>
    /// Deferred request to show the dialog for theDialogType; Update consumes it on the next frame.
    /// </summary>
    private bool isCheckDialogType = false;

    /// <summary>
    /// _OnUserAuthenticatedCoroutine waits on _readyToWorkComplete (set by ReadyToWork) and
    /// _readyToLoad (set by DeactiveLoadingHint) before auto-login.
    /// </summary>
    private bool _readyToWorkComplete = false;
    private bool _readyToLoad = false;
    public GameObject CustomerPolicy;

    /// <summary>
    /// Timeout window for the account-exists request; Update fires _onNetworkTimeout once realtime
    /// passes _connectionStartTime plus _connectionWaitTime (6 seconds).
    /// </summary>
    private bool _attemptingToConnect = false;
    private float _connectionStartTime;
    private float _connectionWaitTime = 6f;

    /// <summary>
    /// Set when the user dismisses a network or maintenance dialog; the next successful connect
    /// then reloads the scene instead of continuing.
    /// </summary>
    private bool _hasRetriedConnection = false;
    private bool _reloadScene = false;
    /// <summary>
    /// Set when server version info says the client is older; blocks the auto-login coroutine.
    /// </summary>
    private bool _needsToUpdate = false;

    /// <summary>
    /// When true, StartLoadingScene shows the loading UI without starting loadScene; loadScene
    /// resets it after activation.
    /// </summary>
    static public bool needsToReloadScene = false;
    /// <summary>
    /// One server entry parsed from a line of the server list; a port that fails to parse becomes
    /// 0.
    /// </summary>
    public class ServerUnit
    {
        private string mServerName;
        private string mServerID;
        private int mServerPort;
        private string mPayID;
        private int mPayPort;

        public ServerUnit(string _tag, string _name, string _serverId, string _serverPort, string _payId, string _payPort)
        {
            mServerName = _name;
            mServerID = _serverId;
            int _d = 0;
            if (!int.TryParse(_serverPort, out _d))
            {
                _d = 0;
            }
            mServerPort = _d;
            mPayID = _payId;
            int _e = 0;
            if (!int.TryParse(_payPort, out _e))
            {
                _e = 0;
            }
            mPayPort = _e;
        }

        public string ServerName
        {
            get
            {
                return mServerName;
            }
        }
        public string ServerID
        {
            get
            {
                return mServerID;
            }
        }
        public int ServerPort
        {
            get
            {
                return mServerPort;
            }
        }
        public string PayID
        {
            get
            {
                return mPayID;
            }
        }
        public int PayPort
        {
            get
            {
                return mPayPort;
            }
        }
    }
    /// <summary>
    /// Filled by GetServerList; the position of an entry is also the name given to its button,
    /// which ClickSelectServer parses back into an index.
    /// </summary>
    public List<ServerUnit> theServerUnits;
    #region FOR NETWORK SEPARATE
    protected UniWebView _webView;
    #endregion

    #region FOR VERSION IN ORGANICS
    /// <summary>
    /// True while a login has been requested but the player-login step has not yet been reached;
    /// Update uses it to choose between the pre-login and login branches.
    /// </summary>
    private bool isPreLogin = true;

    /// <summary>
    /// Set when the version check or server selection passes; Update consumes it once and calls
    /// OnCheckAccessToken.
    /// </summary>
    private bool isOurServerOK = false;

    private bool didConnectionSucceed = false;
    public string NewVerUrl = String.Empty;

    /// <summary>
    /// Local client version, compared component by component with the server's version.
    /// </summary>
    public int FirstVer;
    public int SecondVer;
    public int ThirdVer;

    private string UnFreezeTime;
    #endregion

    private int iLoadingDotNum;

    /// <summary>
    /// mIsReady is set when skin info arrives from the server, and mIsXmlReady when loadXml
    /// finishes; loadScene needs both before it activates the scene.
    /// </summary>
    private bool mIsReady = false;
    private bool mIsXmlReady = false;
    private bool enableResetTimer = false;
    private bool mIsForceUpdate = true;
    /// <summary>
    /// Counts iterations of the one-second loop in loadScene once a resume has enabled the timer;
    /// past retryServerTimeout (15) it calls RetryServerConnect.
    /// </summary>
    private float retryServerTimer = 0;
    private float retryServerTimeout = 15f;
    private float RequestTime = 0;
    /// <summary>
    /// Seconds the pre-login branch in Update waits during a channel login before showing the
    /// no-network dialog.
    /// </summary>
    private float maxRequestYixinTime = 5.0f;
    // if true, it means YiXin account accessing, else facebook account accessing
    private bool isYixinLogin = true;
    #region YIXIN ACCESS HELPER
    /// <summary>
    /// isClickLoginBtn drives the login flow in Update; isClickYixin and isClickFacebook tell the
    /// app-not-installed case which login was attempted.
    /// </summary>
    private bool isClickLoginBtn = false;
    private bool isClickYixin = false;
    private bool isClickFacebook = false;
    #endregion

    /// <summary>
    /// Invoked once from Update when the account-exists request runs past _connectionWaitTime.
    /// </summary>
    private event Action _onNetworkTimeout;

    void _OnUserAuthenticated(Hashtable result = null)
    {
        StartCoroutine(_OnUserAuthenticatedCoroutine(result));
    }   
    /// <summary>
    /// Polls every 0.1 seconds until ReadyToWork has run, the splash has been hidden after three
    /// seconds and no update is pending, then attempts auto-login. If an update is required it
    /// keeps waiting.
    /// </summary>
    private IEnumerator _OnUserAuthenticatedCoroutine(Hashtable result = null)
    {
        while(!_readyToWorkComplete || !_readyToLoad || _needsToUpdate)
        {
            yield return new WaitForSeconds(0.1f);
        }

        AutoLoginOrShowButtons();
    }
    
    /// <summary>
    /// Restores the last login method from PlayerPrefs "accountLoginType". An empty or unknown
    /// value shows the login buttons, and "facebook", "guest" and "googleplus" start the matching
    /// login. OnPlayerLoginCompleted clears the key on failure, so the next call falls back to the
    /// buttons.
    /// </summary>
    public void AutoLoginOrShowButtons()
    {
        // Clears isBtnNotWork first so that the Click*Login guard does not swallow the automatic
        // login.
        EnableBtn();
        string _defaultLoginType = PlayerPrefs.GetString("accountLoginType", String.Empty);
        if(String.IsNullOrEmpty(_defaultLoginType))
        {
            Debug.Log("[x] CSLoading ---> Login type not recognized: '" + _defaultLoginType + "'.");
            ShowTwoLoginBtns();
        }
        else if(_defaultLoginType == "facebook")
        {
            Debug.Log("[x] CSLoading ---> Logging in using facebook.");
            ClickFacebookLogin();
        }
        else if(_defaultLoginType == "guest")
        {
            Debug.Log("[x] CSLoading ---> Logging in as guest.");
            ClickGuestLogin();
        }
        else if(_defaultLoginType == "googleplus")
        {
            Debug.Log("[x] CSLoading ---> Logging in using google plus.");
            ClickGooglePlusLogin();
        }
        else
        {
            Debug.Log("[x] CSLoading ---> Login type not recognized: '" + _defaultLoginType + "'.");
            ShowTwoLoginBtns();
        }
        Debug.Log("[x] CSLoading ---> Last login type: " + _defaultLoginType);
    }
    
	/// <summary>
	/// Sets up the scene and schedules the startup chain: ReadyToWork after 0.1 seconds connects to
	/// the server, DeactiveLoadingHint after 3 seconds hides the splash, and the social manager
	/// starts after 3 seconds and then triggers auto-login.
	/// </summary>
	private void Start()
	{
        _hasRetriedConnection = false;
        _reloadScene = false;
        // Agreement is read from PlayerPrefs and, if missing, is stored as "1"; from here on
        // isCustomerAgree is true, which loadScene requires.
        isCustomerAgree = PlayerPrefs.GetString("isCustomerAgree", "0") == "1";
        if(!isCustomerAgree)
        {
            isCustomerAgree = true;
            PlayerPrefs.SetString("isCustomerAgree", "1");
        }
        Instance = this;
        float screenW = Screen.width;
        float screenH = Screen.height;
        float myRatio = (screenW / screenH);
        if (myRatio >= 1.33f && myRatio < 1.34f)    //4X3
        {
        }
        else if (myRatio >= 1.34f && myRatio < 1.43f)  //iPad Ratio
        {
        }

        GetComponent<Camera>().nearClipPlane = -1000;

        isLoadingGameScene = false;
        isLoadOnce = false;
        hasLogined = false;

        Application.targetFrameRate = 60;

        // Invoke delays ReadyToWork by 0.1 seconds, so PublicHolder is initialised after this
        // Start returns rather than inside it.
        Invoke("ReadyToWork", 0.1f);
        Invoke("DeactiveLoadingHint", 3);

        PublicHolder.Instance.GlobalData.Version = FirstVer + "." + SecondVer + "." + ThirdVer;

		StartCoroutine(loadXml());
        StartCoroutine(StartSocialManager(3.0f));

        bool useFakeLogin = false;
        if(useFakeLogin)
        {
            ItemManager.GetInstance();
        }
    }

    /// <summary>
    /// Waits the given delay, then creates the SocialManager with the authentication callback. If
    /// one already exists, for example after a scene reload, it calls the callback directly.
    /// </summary>
    public IEnumerator StartSocialManager(float delay)
    {
        yield return new WaitForSeconds(delay);
        if(!SocialManager.Exists())
        {
            SocialManager.Instance.Create(_OnUserAuthenticated);
        }
        else
        {
            _OnUserAuthenticated();
        }
    }

    /// <summary>
    /// Initialises PublicHolder, subscribes to the global login, freeze, transfer and network
    /// events, and opens the first server connection. Each handler is removed before it is added,
    /// so running this again after a scene reload does not subscribe twice.
    /// </summary>
    public void ReadyToWork()
    {
        PublicHolder.Instance.InitHolder();

        PublicHolder.Instance.PublishChannelHanderer.EventOnLoginProgressCallBack -= Singleton_EventOnLoginProgressCallBack;
        PublicHolder.Instance.PublishChannelHanderer.EventOnLoginProgressCallBack += Singleton_EventOnLoginProgressCallBack;

        PublicHolder.Instance.GlobalData.TransferGuestPropertyEvent -= OnTransferGuestProperty;
        PublicHolder.Instance.GlobalData.TransferGuestPropertyEvent += OnTransferGuestProperty;
        PublicHolder.Instance.GlobalData.FrozenAccountEvent -= OnFrozenAccountEvent;
        PublicHolder.Instance.GlobalData.FrozenAccountEvent += OnFrozenAccountEvent;
        PublicHolder.Instance.GlobalData.NotNetEvent -= OnNotNetEvent;
        PublicHolder.Instance.GlobalData.NotNetEvent += OnNotNetEvent;
        PublicHolder.Instance.GlobalData.CoverYixinAccount -= OnCoverYixinAccount;
        PublicHolder.Instance.GlobalData.CoverYixinAccount += OnCoverYixinAccount;

        EnableServer();
        _readyToWorkComplete = true;

        Debug.Log("[x] CSLoading ---> Ready to work.");
    }
    #region SERVER LIST
    /// <summary>
    /// Downloads a plain-text server list from _address. Each line is split on spaces and needs at
    /// least six fields (tag, name, IP, port, pay IP, pay port); shorter lines are skipped. A
    /// download error, empty text or no valid lines shows the no-network dialog.
    /// </summary>
    IEnumerator GetServerList(string _address)
    {
        WWW www = new WWW(_address);
        yield return www;
        if (www.error != null)
        {
            PublicHolder.Instance.GlobalData.Logger("Error: " + www.error.ToString(), false);
            ShowNotNetBeforeMaintenance();
        }
        else
        {
            if (!String.IsNullOrEmpty(www.text))
            {
                if (theServerUnits == null)
                {
                    theServerUnits = new List<ServerUnit>();
                }
                else
                {
                    theServerUnits.Clear();
                }
                string[] lines = www.text.Split('\n');
                foreach (string line in lines)
                {
                    string[] paramStrs = line.Split(' ');
                    if (paramStrs.Length >= 6)
                    { 
                        theServerUnits.Add(new ServerUnit(paramStrs[0], paramStrs[1], paramStrs[2], paramStrs[3], paramStrs[4], paramStrs[5]));
                    }
                }
                if (theServerUnits.Count > 0)
                {
                    TrServerBtns.gameObject.SetActive(true);
                    // Buttons are laid out five per row, 80 units apart across and 50 down; for
                    // example index 7 goes to x = -170 + 2*80 = -10 and y = 100 - 1*50 = 50.
                    for (int i = 0; i < theServerUnits.Count; i++)
                    {
                        GameObject go = (GameObject)Instantiate(ServerBtn);
                        RectTransform rt = go.GetComponent<RectTransform>();
                        rt.parent = TrServerBtns;
                        rt.anchoredPosition = new Vector2(-170 + i % 5 * 80, 100 - i / 5 * 50);
                        rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, rt.anchoredPosition3D.y, 0);

                        // The index stored as the object name is what the button passes back to
                        // ClickSelectServer.
                        go.name = i.ToString();
                        rt.GetComponent<CSServerBtn>().onAttachedButtonClicked += ClickSelectServer;
                        rt.GetComponent<CSServerBtn>().serverName.text = theServerUnits[i].ServerName;

                        rt.localScale = Vector3.one;
                    }
                }
                else
                {
                    ShowNotNetBeforeMaintenance();
                }
            }
            else
            {
                ShowNotNetBeforeMaintenance();
            }
        }
    }

    public void ClickSelectServer(string objName)
    {
        int _index = 0;
        if (!int.TryParse(objName, out _index))
        {
            _index = 0;
        }
        if (_index >= 0 && _index < theServerUnits.Count)
        {
            ServerUnit _su = theServerUnits[_index];
            PublicHolder.Instance.GlobalData.mySpecialIp = _su.ServerID;
            PublicHolder.Instance.GlobalData.mySpecialPort = _su.ServerPort;
            PublicHolder.Instance.GlobalData.mySpecialPayUrl = "http://" + _su.PayID + ":" + _su.PayPort;
            PublicHolder.Instance.GlobalData.theServerType = ServerType.SpecialServer;
            PublicHolder.Instance.GlobalData.UpdateServerInfo();
            PublicHolder.Instance.PublishChannelHanderer.RetriveAllGoods();
            TrServerBtns.gameObject.SetActive(false);
            isOurServerOK = true;
            PublicHolder.Instance.GlobalData.isShowGiftBox = true;

            loginGuestButton.gameObject.SetActive(true);
            loginFacebookButton.gameObject.SetActive(true);
            loginGooglePlusButton.gameObject.SetActive(true);
        }
    }
    #endregion
    /// <summary>
    /// Handles progress reports from the publish-channel login. On OK it moves into the
    /// player-login step, a validation failure resets to the login screen, and network or time
    /// errors show their dialogs. Cancel, deny and plain failure go through ClickHideDialog; for
    /// these dialog types that only resets the screen.
    /// </summary>
    private void Singleton_EventOnLoginProgressCallBack(CCChannelLoginStatus loginStatus, string descrp)
    {
        switch (loginStatus)
        {
            case CCChannelLoginStatus.Status_OK:
                CheckYixinNameAndStart();
                break;
            case CCChannelLoginStatus.Status_ValidateFailFromGAS:
                SetLoadingStateToNormal();
                break;
            case CCChannelLoginStatus.Status_NetworkError:
                theDialogType = DialogType.NotNetAfterMaintenance;
                ShowDialog();
                break;
            case CCChannelLoginStatus.Status_DateTimeWrong:
                theDialogType = DialogType.YixinTimeNotCorrect;
                ShowDialog();
                break;
            case CCChannelLoginStatus.Status_AuthUserCancel:
            case CCChannelLoginStatus.Status_AuthUserDenied:
            case CCChannelLoginStatus.Status_Failed:
                ClickHideDialog();
                break;
            // If the app is missing or unsupported, a quick-loading prefab is added under
            // quickLoadingContainer, but only if a Yixin or Facebook login was started; the screen
            // then resets to normal.
            case CCChannelLoginStatus.Status_AppNotSupported:
            case CCChannelLoginStatus.Status_AppNotInstalled:
                if(isClickYixin)
                {
                    GameObject _quickLoading = (GameObject)Instantiate(quickLoadingPrefab);
                    _quickLoading.transform.parent = quickLoadingContainer;
                    _quickLoading.transform.localScale = Vector3.one;
                    SetLoadingStateToNormal();
                }
                if(isClickFacebook)
                {
                    GameObject _quickLoading = (GameObject)Instantiate(quickLoadingPrefab);
                    _quickLoading.transform.parent = quickLoadingContainer;
                    _quickLoading.transform.localScale = Vector3.one;
                    SetLoadingStateToNormal();
                }
                break;
            case CCChannelLoginStatus.Status_WebAuthCancel:
                ClickHideDialog();
                break;
        }
    }
	/// <summary>
	/// Unsubscribes from the events that ReadyToWork added; if the channel handler is already gone,
	/// nothing is removed.
	/// </summary>
	private void OnDestroy()
	{
        if(PublicHolder.Instance.PublishChannelHanderer == null)
        {
            return;
        }
        PublicHolder.Instance.PublishChannelHanderer.EventOnLoginProgressCallBack -= Singleton_EventOnLoginProgressCallBack;

		PublicHolder.Instance.GlobalData.TransferGuestPropertyEvent -= OnTransferGuestProperty;
        PublicHolder.Instance.GlobalData.FrozenAccountEvent -= OnFrozenAccountEvent;
        PublicHolder.Instance.GlobalData.NotNetEvent -= OnNotNetEvent;
	}
    /// <summary>
    /// Runs three seconds after Start: it swaps the splash for the star animation and sets
    /// _readyToLoad, one of the conditions the auto-login coroutine waits on.
    /// </summary>
    private void DeactiveLoadingHint()
    {
        starAnimation.gameObject.SetActive(true);
        splashContainer.gameObject.SetActive(false);

        _readyToLoad = true;
        Debug.Log("[x] CSLoading ---> Deactivated secondary splash.");
    }
    /// <summary>
    /// Connects the client to the configured server IP and port, with OnConnectStatusChanged as a
    /// one-shot listener. ClickHideDialog and ServerLoadingTimeout call it again to retry.
    /// </summary>
    private void EnableServer()
    {
        PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnConnectStatusChanged;
        PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent += OnConnectStatusChanged;
        PublicHolder.Instance.GlobalData.client.Enable(PublicHolder.Instance.GlobalData.myServerIP, PublicHolder.Instance.GlobalData.myServerPort);
    }

    /// <summary>
    /// Unsubscribes itself, so only the first status change after EnableServer is handled. A
    /// connect after a user retry reloads the scene so the whole startup runs again from scratch.
    /// Otherwise it requests server info, and a failed connect queues the no-network dialog for
    /// Update.
    /// </summary>
    private void OnConnectStatusChanged(bool isConnected)
    {
        PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnConnectStatusChanged;
        if (isConnected)
        {
            if (_hasRetriedConnection)
            {
                _reloadScene = true;
                return;
            }
            PublicHolder.Instance.NetworkCallback.Callback_GetServerInfo_Event -= OnGetServerInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetServerInfo_Event += OnGetServerInfo;
            PublicHolder.Instance.GlobalData.client.GetServerInfo(PublicHolder.Instance.GlobalData.GetAppChannel(), 1, PublicHolder.Instance.GlobalData.DeviceInfo, true);
        }
        else
        {
            //if network is not normal, we should prompt this hint
            theDialogType = DialogType.NotNetBeforeMaintenance;
            isCheckDialogType = true;
        }
    }

    /// <summary>
    /// After three seconds it resets the screen through ServerLoadingTimeout. After three more, if
    /// server info has not succeeded and the guest button is still hidden, it reloads the scene.
    /// </summary>
    private IEnumerator RetryConnection()
    {
        yield return new WaitForSeconds(3.0f);
        ServerLoadingTimeout();
        yield return new WaitForSeconds(3.0f);
        if (!didConnectionSucceed && !loginGuestButton.gameObject.activeSelf)
        {
            Debug.Log("Connection Failed, Reloading Level.");
            Application.LoadLevel(Application.loadedLevel);
        }
    }
    /// <summary>
    /// Reads the first row of the server-info table, whose column 0 is a response code. Code 1
    /// shows maintenance, with the message in column 1. Code 2 downloads a server list from the URL
    /// in column 1. Code 3 is a version check, with major, minor and build in columns 1 to 3, the
    /// download URL in 4 and a gift-box flag in 5. Any other code, an empty table or a failed call
    /// shows the no-network dialog. The client is disconnected at the end in every case.
    /// </summary>
    private void OnGetServerInfo(bool isSuccess, Table tab)
    {
        didConnectionSucceed = isSuccess;
        bool flag = false;
        PublicHolder.Instance.NetworkCallback.Callback_GetServerInfo_Event -= OnGetServerInfo;        //Tag, Name, IP, PORT, PayIP, PayPort
        if (isSuccess)
        {
            if (tab != null && tab.Value.Count > 0)
            {
                int _i = 0;
                if (!int.TryParse(tab.Value[0][0], out _i))
                {
                    _i = 0;
                }
                switch (_i)
                {
                    case 1:
                        theDialogType = DialogType.SystemMaintenance;
                        isCheckDialogType = true;
                        systemMaintenanceText.text = tab.Value[0][1];
                        break;
                    case 2:
                        if (!String.IsNullOrEmpty(tab.Value[0][1]))
                        {
                            StartCoroutine(GetServerList(tab.Value[0][1]));
                        }
                        else
                        {
                            flag = true;
                        }
                        break;
                    case 3:        //version check
                        uint _major;
                        if (!uint.TryParse(tab.Value[0][1], out _major))
                        {
                            // A version part that fails to parse becomes uint.MaxValue, so the
                            // local version compares as older and the update dialog is shown.
                            _major = uint.MaxValue;
                        }
                        uint _minor;
                        if (!uint.TryParse(tab.Value[0][2], out _minor))
                        {
                            _minor = uint.MaxValue;
                        }
                        uint _build;
                        if (!uint.TryParse(tab.Value[0][3], out _build))
                        {
                            _build = uint.MaxValue;
                        }
                        NewVerUrl = tab.Value[0][4];

                        byte _isShowGiftBox = 0;
                        if (!byte.TryParse(tab.Value[0][5], out _isShowGiftBox))
                        {
                            _isShowGiftBox = 0;
                        }
                        PublicHolder.Instance.GlobalData.isShowGiftBox = _isShowGiftBox != 0;

                        // The version is compared major first, then minor, then build; for example
                        // local 1.2.3 against server 1.3.0 fails on minor (2 < 3) and asks for an
                        // update, while against 1.2.3 it passes.
                        if (FirstVer < _major || (FirstVer == _major && (SecondVer < _minor || (SecondVer == _minor && ThirdVer < _build))))
                        { //do somethings need to update
                            if (FirstVer == _major && SecondVer == _minor)
                            {
                                mIsForceUpdate = true;
                            }
                            else
                            {
                                mIsForceUpdate = true;
                            }
                            _needsToUpdate = true;
                            theDialogType = DialogType.NewVersion;
                            ShowDialog();
                        }
                        else
                        {
                            // A local version newer than the server's, such as 1.2.4 against
                            // 1.2.3, switches the server type to AndroidCheck and reloads server
                            // info and goods before continuing.
                            if (FirstVer != _major || SecondVer != _minor || ThirdVer != _build)
                            {
                                PublicHolder.Instance.GlobalData.theServerType = ServerType.AndroidCheck;
                                PublicHolder.Instance.GlobalData.UpdateServerInfo();
                                PublicHolder.Instance.PublishChannelHanderer.RetriveAllGoods();
                            }
                            isOurServerOK = true;
                        }
                        break;
                    default:
                        flag = true;
                        break;
                }
            }
            else
            {
                flag = true;
            }
        }
        else
        {
            flag = true;
        }
        if (flag)
        {
            ShowNotNetBeforeMaintenance();
        }
        PublicHolder.Instance.GlobalData.client.Disable();
    }
    /// <summary>
    /// Queues the no-network dialog for the next Update instead of showing it straight away.
    /// </summary>
    private void ShowNotNetBeforeMaintenance()
    {
        theDialogType = DialogType.NotNetBeforeMaintenance;
        isCheckDialogType = true;
    }
    /// <summary>
    /// A non-empty result means the server is under maintenance: it shows the message from row 0,
    /// column 0 and disconnects. An empty result moves on to the version request, which keeps the
    /// connection open for it.
    /// </summary>
    private void OnCheckMaintenance(bool isSuccess, Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_CheckMaintenance_Event -= OnCheckMaintenance;
        if (isSuccess)
        {
            if (tab != null && tab.Value.Count > 0)
            {
                theDialogType = DialogType.SystemMaintenance;
                isCheckDialogType = true;
                systemMaintenanceText.text = tab.Value[0][0];
                PublicHolder.Instance.GlobalData.client.Disable();
            }
            else
            {
                PublicHolder.Instance.NetworkCallback.Callback_GetVersionInfo_Event -= OnGetVersionInfo;
                PublicHolder.Instance.NetworkCallback.Callback_GetVersionInfo_Event += OnGetVersionInfo;

                PublicHolder.Instance.GlobalData.client.GetVersionInfo(PublicHolder.Instance.GlobalData.GetAppChannel(), true);
            }
        }
        else
        {
            PublicHolder.Instance.GlobalData.Logger("check maintenance failed!", true);
        }
    }

    /// <summary>
    /// Same version check as code 3 in OnGetServerInfo, but the columns start at 0: major, minor,
    /// build, URL, then gift flag. The update is optional only when major and minor match; for
    /// example local 1.2.3 against server 1.2.5 gives the later-update button, and against 1.3.0 it
    /// forces the update.
    /// </summary>
    private void OnGetVersionInfo(bool isSuccess, Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetVersionInfo_Event -= OnGetVersionInfo;
        if (isSuccess)
        {
            if (tab != null && tab.Value.Count > 0)
            {
                uint _major;
                if (!uint.TryParse(tab.Value[0][0], out _major))
                {
                    _major = uint.MaxValue;
                }
                uint _minor;
                if (!uint.TryParse(tab.Value[0][1], out _minor))
                {
                    _minor = uint.MaxValue;
                }
                uint _build;
                if (!uint.TryParse(tab.Value[0][2], out _build))
                {
                    _build = uint.MaxValue;
                }
                NewVerUrl = tab.Value[0][3];

                byte _isShowGiftBox = 0;
                if (!byte.TryParse(tab.Value[0][4], out _isShowGiftBox))
                {
                    _isShowGiftBox = 0;
                }
                PublicHolder.Instance.GlobalData.isShowGiftBox = _isShowGiftBox != 0;

                if (FirstVer < _major || (FirstVer == _major && (SecondVer < _minor || (SecondVer == _minor && ThirdVer < _build))))
                { //do somethings need to update
                    if (FirstVer == _major && SecondVer == _minor)
                    {
                        mIsForceUpdate = false;
                    }
                    else
                    {
                        mIsForceUpdate = true;
                    }
                    _needsToUpdate = true;
                    theDialogType = DialogType.NewVersion;
                    ShowDialog();
                }
                else
                {
                    if (FirstVer != _major || SecondVer != _minor || ThirdVer != _build)
                    {
                        PublicHolder.Instance.GlobalData.theServerType = ServerType.AndroidCheck;
                        PublicHolder.Instance.GlobalData.UpdateServerInfo();
                        PublicHolder.Instance.PublishChannelHanderer.RetriveAllGoods();
                    }
                    isOurServerOK = true;

                    loginGuestButton.gameObject.SetActive(true);
                    loginFacebookButton.gameObject.SetActive(true);
                    loginGooglePlusButton.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            PublicHolder.Instance.GlobalData.Logger("get version info failed!", true);
        }
        PublicHolder.Instance.GlobalData.client.Disable();
    }

    /// <summary>
    /// Event handlers from GlobalData only record the dialog type and raise isCheckDialogType;
    /// Update shows the dialog on its next frame.
    /// </summary>
    private void OnTransferGuestProperty()
    {
        theDialogType = DialogType.TransferGuestToYixin;
        isCheckDialogType = true;
    }

    /// <summary>
    /// Both transfer choices pass the decision to SwitchAccount. Clearing isPreLogin while setting
    /// isClickLoginBtn sends Update straight into the player-login branch.
    /// </summary>
    public void ClickTransferCancel()
    {
        PublicHolder.Instance.GlobalData.SwitchAccount(false);

        isPreLogin = false;
        isClickLoginBtn = true;
        dialogContainer.gameObject.SetActive(false);
        ShowInitingGame();
    }
    public void ClickTransferSure()
    {
        PublicHolder.Instance.GlobalData.SwitchAccount(true);
        isPreLogin = false;
        isClickLoginBtn = true;
        dialogContainer.gameObject.SetActive(false);
        ShowInitingGame();
    }

    private void OnFrozenAccountEvent(string _unFreezeTime, string _FreezeReason)
    {
        UnFreezeTime = _unFreezeTime;
        theDialogType = DialogType.FrozenAccount;
        isCheckDialogType = true;
    }

    private void OnNotNetEvent()
    {
        theDialogType = DialogType.NotNetAfterMaintenance;
        isCheckDialogType = true;
    }

    private void OnCoverYixinAccount()
    {
        theDialogType = DialogType.CoverYixinAccount;
        isCheckDialogType = true;
    }

    public void ClickCancelName()
    {
        if (keyBoard != null)
        {
            keyBoard = null;
        }
        ClickHideDialog();
    }

    /// <summary>
    /// Shows the dialog container with only the child matching theDialogType, fills in the
    /// frozen-account text or the choice of update button, and hides the login buttons and loading
    /// screen. It also resets the pre-login state, which stops the pre-login timer and the spinning
    /// star until another login starts.
    /// </summary>
    private void ShowDialog()
    {
        dialogContainer.gameObject.SetActive(true);
        for (int i = 0; i < TrTypeOfDialog.Length; i++)
        {
            TrTypeOfDialog[i].gameObject.SetActive(i == (int)theDialogType);
        }
        if (theDialogType == DialogType.FrozenAccount)
        {
            SwrveGameMetricCalculator.Instance.LogErrorEvent("frozen_account", "login", String.Empty, String.Empty, String.Empty, String.Empty);
            // The frozen text is built from StrWordsInLoading entries 0, 1 and 2, with the
            // unfreeze time placed between entries 1 and 2.
            accountFreezeReasonText.text = PublicHolder.Instance.WordsInNinja.StrWordsInLoading[0];
            accountFreezeTimeText.text = PublicHolder.Instance.WordsInNinja.StrWordsInLoading[1] + UnFreezeTime + PublicHolder.Instance.WordsInNinja.StrWordsInLoading[2];
            
            //冻结账号提示界面修改为Yixin和非Yixin方式
            //Yixin 维持原样， 非Yixin居中显示
            if (PublishChannelHandler.Singleton.ChannelType != PublishChannelTypes.Channel_Yixin)
            {
                if (TrFrozenAccount != null)
                {
                    TrFrozenAccount.localPosition = new Vector3(0, TrFrozenAccount.localPosition.y, TrFrozenAccount.localPosition.z);
                }
                if (TrGameCenter != null)
                {
                    TrGameCenter.gameObject.SetActive(false);
                }
                
            }
        }
        if (theDialogType == DialogType.NewVersion)
        {
            if (mIsForceUpdate)
            {
                TrForceUpdate.gameObject.SetActive(true);
                TrLaterUpdate.gameObject.SetActive(false);
            }
            else
            {
                TrForceUpdate.gameObject.SetActive(false);
                TrLaterUpdate.gameObject.SetActive(true);
            }
        }
        HideTwoLoginBtns();
        HideInitingGame();

        RequestTime = 0;
        isClickLoginBtn = false;
        isPreLogin = true;
    }
	/// <summary>
	/// Main loop that acts on flags set by callbacks. A pending scene reload takes priority and
	/// skips the rest of the frame. After that it shows queued dialogs, starts preloading once the
	/// server is OK, drives the login flow and checks the account-exists timeout.
	/// </summary>
	void Update () 
	{
        if(_reloadScene)
        {
            Application.LoadLevel(Application.loadedLevel);
            return;
        }
        if (isCheckDialogType)
        {
            isCheckDialogType = false;
            ShowDialog();
        }
        if (isOurServerOK)
        {
            isOurServerOK = false;
            OnCheckAccessToken();
        }
        if (isClickLoginBtn)
        {
            // Spins the ninja star at 500 degrees per second while a login is in progress.
            ninjaStar.localEulerAngles += new Vector3(0, 0, Time.deltaTime * 500);
            if (isPreLogin)
            {
                // first connect to yixin network, if within 5s, it is can not connect. we set rebuilding connect! 
                // check whether ceiling and is not facebook ,just only yixin
                if (isYixinLogin)
                {
                    RequestTime += Time.deltaTime;
                    if (RequestTime >= maxRequestYixinTime)
                    {
                        theDialogType = DialogType.NotNetAfterMaintenance;
                        ShowDialog();
                    }
                }
                else // is not yixin login ! is guest or facebook !
                {
                    // Guest, Facebook and Google+ logins skip the channel step: local channel
                    // settings are cleared and isPreLogin is set false, so the next frame takes
                    // the player-login branch.
                    PublicHolder.Instance.PublishChannelHanderer.ClearLocalSettings();
                    ShowInitingGame();
                    dialogContainer.gameObject.SetActive(false);
                    isPreLogin = false;
                }
            }
            else
            {
                // On the first frame of the player-login branch it subscribes to login, skin-info
                // and connection events and connects. hasLogined keeps this from repeating until
                // ShowTwoLoginBtns resets it.
                if (!hasLogined)
                {
                    hasLogined = true;
                    mIsReady = false;
                    PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event -= OnPlayerLoginCompleted;
                    PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event += OnPlayerLoginCompleted;

                    PublicHolder.Instance.NetworkCallback.Callback_GetNinjaSkinInfo_Event -= OnLoadGameFromServerCompleted;
                    PublicHolder.Instance.NetworkCallback.Callback_GetNinjaSkinInfo_Event += OnLoadGameFromServerCompleted;

                    PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnNetStatusChange;
                    PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent += OnNetStatusChange;

                    PublicHolder.Instance.GlobalData.EnableServer(true);
                }
                // isLoadingGameScene and isLoadOnce are set together by a successful player login;
                // isLoadOnce lets StartLoadingScene run only once.
                if (isLoadingGameScene)
                {
                    if (isLoadOnce)
                    {
                        isLoadOnce = false;
                        if (!isCustomerAgree)
                        {
                            isCustomerAgree = true;
                            PlayerPrefs.SetString("isCustomerAgree", "1");
                        }
                        else
                        {
                            StartLoadingScene();
                        }
                    }
                    if (async != null)
                    {
                        progressBar.fillAmount = async.progress;
                    }
                    // Every 30 frames the dot count steps 1, 2, 0, giving "..", "...", "." after
                    // the localised "LOADING" text.
                    if (Time.frameCount % 30 == 0)
                    {
                        iLoadingDotNum++;
                        iLoadingDotNum %= 3;
                        switch (iLoadingDotNum)
                        {
                            case 0:
                                loadingText.text = Language.Get("LOADING", "Loading.unity") + ".";
                                break;
                            case 1:
                                loadingText.text = Language.Get("LOADING", "Loading.unity") + "..";
                                break;
                            case 2:
                                loadingText.text = Language.Get("LOADING", "Loading.unity") + "...";
                                break;
                        }
                    }
                }
            }

        }
        // Measured in unscaled real time, so the 6-second timeout still runs if the time scale
        // changes.
        if (_attemptingToConnect && Time.realtimeSinceStartup - _connectionStartTime >= _connectionWaitTime)
        {
            _attemptingToConnect = false;
            if (_onNetworkTimeout != null)
            {
                _onNetworkTimeout();
            }
        }
    }

    /// <summary>
    /// Shows the loading screen, starts the held scene load unless needsToReloadScene is set, and
    /// begins cycling tips. The tutorial analytics event is sent only once per install, guarded by
    /// the "loadingScreenEvent" PlayerPrefs key.
    /// </summary>
    public void StartLoadingScene()
    {
        if(!PlayerPrefs.HasKey("loadingScreenEvent"))
        {
            PlayerPrefs.SetInt("loadingScreenEvent", 1);
            Dictionary<string, string> _event = new Dictionary<string, string>
            {
                {"event", "gameplay"},
                {"event_type", "tutorial"},
                {"event_subtype", "loading_screen"}
            };
            SwrveComponent.Instance.SDK.NamedEvent("gameplay.tutorial.loading_screen", _event);
        }


        // The tip index is stored in PlayerPrefs, so tips continue where the last session stopped.
        iCurrentTip = PlayerPrefs.GetInt("CurrentTip", 0);

        loadingContainer.gameObject.SetActive(true);
        if (!needsToReloadScene)
        {
            StartCoroutine("loadScene");
        }
        ChangeTipsContents();
    }

    /// <summary>
    /// Used during player login: a disconnect queues the no-network dialog and keeps listening, and
    /// a connect stops listening.
    /// </summary>
    private void OnNetStatusChange(bool _isConnect)
    {
        if (!_isConnect)
        {
            theDialogType = DialogType.NotNetAfterMaintenance;
            isCheckDialogType = true;
        }
        else
        {
            PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnNetStatusChange;
        }
    }

    /// <summary>
    /// Shows the current tip, moves on to the next and saves the index, then calls itself again
    /// after 8 seconds. An index outside the array wraps to 0; for example with 4 tips, a saved
    /// index of 4 shows tip 0.
    /// </summary>
    private void ChangeTipsContents()
    {
        if (iCurrentTip > PublicHolder.Instance.WordsInNinja.StrTips.Length - 1 || iCurrentTip < 0)
        {
            iCurrentTip = 0;
        }
        tipsText.text = PublicHolder.Instance.WordsInNinja.StrTips[iCurrentTip];
        iCurrentTip++;
        PlayerPrefs.SetInt("CurrentTip", iCurrentTip);
        Invoke("ChangeTipsContents", 8f);
    }

    /// <summary>
    /// Runs BanDataManager.Init synchronously, then sets mIsXmlReady for loadScene; the coroutine
    /// ends without waiting.
    /// </summary>
    private IEnumerator loadXml()
    {
        PublicHolder.Instance.GlobalData.Logger(" load xml" + Time.realtimeSinceStartup, false);
        BanDataManager.Instance.Init();

        PublicHolder.Instance.GlobalData.Logger(" load xml complete" + Time.realtimeSinceStartup, false);

		mIsXmlReady = true;
		yield break;
	}

	/// <summary>
	/// Works by name because StartLoadingScene starts loadScene with its string name.
	/// </summary>
	public void StopLoadScene()
	{
		StopCoroutine("loadScene");
	}

	/// <summary>
	/// When the app resumes before game data is ready, the loadScene retry counter is started from
	/// zero.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus && !mIsReady)
		{
            enableResetTimer = true;
			retryServerTimer = 0;
		}
	}

	/// <summary>
	/// Clears enableResetTimer so it fires only once per resume, then resubscribes the login
	/// handlers and reconnects in the same way as the login branch in Update.
	/// </summary>
	private void RetryServerConnect()
	{
		enableResetTimer = false;
		PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event -= OnPlayerLoginCompleted;
		PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event += OnPlayerLoginCompleted;

		PublicHolder.Instance.NetworkCallback.Callback_GetNinjaSkinInfo_Event -= OnLoadGameFromServerCompleted;
		PublicHolder.Instance.NetworkCallback.Callback_GetNinjaSkinInfo_Event += OnLoadGameFromServerCompleted;

		PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnNetStatusChange;
		PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent += OnNetStatusChange;

		PublicHolder.Instance.GlobalData.EnableServer(true);
	}

	/// <summary>
	/// Starts loading "Game" but holds activation. Once a second it checks the retry counter and
	/// the three ready flags. When all are true it fills the bar, waits for the end of the frame,
	/// re-sorts the friend records and lets the scene activate.
	/// </summary>
	private IEnumerator loadScene()
	{
		async = Application.LoadLevelAsync("Game");

		// With activation disallowed, Unity stops the load's progress at 0.9, so the bar is set to
		// 1 by hand once everything is ready.
		async.allowSceneActivation = false;

		while (true)
		{
			if (!mIsReady && enableResetTimer)
			{
				retryServerTimer++;

				if (retryServerTimer > retryServerTimeout)
				{
					RetryServerConnect();
				}
			}

			if (mIsReady && mIsXmlReady && isCustomerAgree)
			{
				break;
			}

			yield return new WaitForSeconds(1);
		}

		progressBar.fillAmount = 1.0f;
		yield return new WaitForEndOfFrame();

		PublicHolder.Instance.GlobalData.AllFriends.AddMyRecordAndRerange();

		async.allowSceneActivation = true;

		yield return async;

        needsToReloadScene = false;
	}

	/// <summary>
	/// Success needs a non-empty table with at least two fields and column 1 of row 0 equal to "0"
	/// after trimming. Success flags the scene load for Update. Failure clears the saved login
	/// type, so the next auto-login shows the buttons instead.
	/// </summary>
	private void OnPlayerLoginCompleted(bool isSuccess, Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event -= OnPlayerLoginCompleted;
		if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0 && tab.FieldCount >= 2 && tab.Value[0][1].Trim().Equals("0"))
		{
            isLoadingGameScene = true;
            isLoadOnce = true;
        }
		else
		{
			PublicHolder.Instance.GlobalData.Logger("Player Login Failed!!", true);
			PlayerPrefs.SetString("accountLoginType", String.Empty);
		}
	}

	/// <summary>
	/// Skin info arriving from the server is the last data loadScene waits for; on failure mIsReady
	/// stays false and the load keeps waiting, or retries after a resume.
	/// </summary>
	private void OnLoadGameFromServerCompleted(bool isSuccess, Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_GetNinjaSkinInfo_Event -= OnLoadGameFromServerCompleted;
		if (isSuccess)
		{
			mIsReady = true;
		}
		else
		{
			PublicHolder.Instance.GlobalData.Logger("Load Game From Server Failed!", true);
		}
	}

	/// <summary>
	/// For the no-network and maintenance dialogs it marks a retry, blocks the buttons for 2
	/// seconds and reconnects after 0.5 seconds, so the next connect reloads the scene. Every
	/// dialog type then goes back to the normal login state.
	/// </summary>
	public void ClickHideDialog()
	{
	    //if they click hide the dialog, it means that they don't want to wait anymore! especially the communicate!
        switch (theDialogType)
        {
            case DialogType.NotNetBeforeMaintenance:
                _hasRetriedConnection = true;
                DisableBtnForAMoment(2f);
                Invoke("EnableServer", 0.5f);
                break;
            case DialogType.SystemMaintenance:
                _hasRetriedConnection = true;
                DisableBtnForAMoment(2f);
                Invoke("EnableServer", 0.5f);
                break;
            case DialogType.NotNetAfterMaintenance:
                _hasRetriedConnection = true;
                DisableBtnForAMoment(2f);
                Invoke("EnableServer", 0.5f);
                break;
        }
        SetLoadingStateToNormal();
	}
    /// <summary>
    /// Does nothing once the guest button is visible, meaning login has already been offered;
    /// otherwise it retries the connection without marking a retry, so a successful connect goes on
    /// to server info instead of a reload.
    /// </summary>
    public void ServerLoadingTimeout()
    {
        if(loginGuestButton.gameObject.activeSelf)
        {
            return;
        }
        DisableBtnForAMoment(2f);
        Invoke("EnableServer", 0.5f);
        SetLoadingStateToNormal();
    }

    /// <summary>
    /// Closes dialogs and the loading screen, and then calls AutoLoginOrShowButtons, which may
    /// start the saved login type again at once.
    /// </summary>
    private void SetLoadingStateToNormal()
    {
        Debug.Log("Setting loading state to normal!");
        isClickLoginBtn = false;
        isPreLogin = true;
        dialogContainer.gameObject.SetActive(false);
        AutoLoginOrShowButtons();
        HideInitingGame();
    }
	#region LOGIN METHODS
	/// <summary>
	/// Starts the channel login; its result comes back through
	/// Singleton_EventOnLoginProgressCallBack.
	/// </summary>
	public void ClickYixinLogin()
	{
        if (isBtnNotWork)
        {
            return;
        }
        isClickYixin = true;
		DisableBtnForAMoment(1.5f);
        PublicHolder.Instance.PublishChannelHanderer.GoLoginProgress();
	}

	/// <summary>
	/// Starts the Facebook login; on success FacebookLoginCallback continues the flow.
	/// </summary>
	public void ClickFacebookLogin()
	{
		if (isBtnNotWork)
		{
			return;
		}
        DisableBtnForAMoment(1.5f);
        SocialManager.Instance.LoginToFacebook(false);
        DisableBtnForAMoment(1.5f);
	}

	public void ClickGooglePlusLogin()
	{
		if (isBtnNotWork)
		{
			return;
		}
		DisableBtnForAMoment(1.5f);
		CustomGooglePlayManager.Login();
		DisableBtnForAMoment(1.5f);
	}

    /// <summary>
    /// Hides the login buttons, saves "facebook" as the login type and checks with the server
    /// whether this Facebook ID already has an account.
    /// </summary>
    public void FacebookLoginCallback()
    {
        nameOkayButton.gameObject.SetActive(true);
        nameCancelButton.gameObject.SetActive(true);
        loginGuestButton.gameObject.SetActive(false);
        loginFacebookButton.gameObject.SetActive(false);
        loginGooglePlusButton.gameObject.SetActive(false);
        loginOtherButton.gameObject.SetActive(false);

        PlayerPrefs.SetString("accountLoginType", "facebook");

        _BeforeCheckIfFacebookAccountExists();
    }

    /// <summary>
    /// If the heartbeat fails, it connects first and runs the check from the NetStatusChangedEvent
    /// callback; otherwise it runs the check right away.
    /// </summary>
    private void _BeforeCheckIfFacebookAccountExists()
    {
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= _CheckIfFacebookAccountExists;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += _CheckIfFacebookAccountExists;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            _CheckIfFacebookAccountExists(true);
        }
    }

    /// <summary>
    /// When connected it sends CheckAccountExist and starts the 6-second timeout. Whichever comes
    /// first, the reply or the timeout, sets the same flags, so login continues either way. When
    /// not connected it sets those flags at once.
    /// </summary>
    private void _CheckIfFacebookAccountExists(bool isConnected)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= _CheckIfFacebookAccountExists;
        _attemptingToConnect = false;
        if (isConnected)
        {
            _attemptingToConnect = true;
            _connectionStartTime = Time.realtimeSinceStartup;
            PublicHolder.Instance.NetworkCallback.Callback_CheckAccountExist_Event -= _OnCheckIfFacebookAccountExists;
            PublicHolder.Instance.NetworkCallback.Callback_CheckAccountExist_Event += _OnCheckIfFacebookAccountExists;
            _onNetworkTimeout -= _OnFacebookAccountExistsNetworkTimeout;
            _onNetworkTimeout += _OnFacebookAccountExistsNetworkTimeout;
            PublicHolder.Instance.GlobalData.client.CheckAccountExist(1, SocialManager.Instance.GetFacebookID(), true);
        }
        else
        {
            Debug.Log("[x] CSLoading ---> _CheckIfAccountExists: Server not connected.");
            isClickYixin = false;
            isClickLoginBtn = true;
            isPreLogin = true;
            isYixinLogin = false;
            isClickFacebook = true;
        }
    }

    /// <summary>
    /// Stops waiting for the reply and moves on to login just as a reply would.
    /// </summary>
    private void _OnFacebookAccountExistsNetworkTimeout()
    {
        _onNetworkTimeout -= _OnFacebookAccountExistsNetworkTimeout;
        PublicHolder.Instance.NetworkCallback.Callback_CheckAccountExist_Event -= _OnCheckIfFacebookAccountExists;
        _attemptingToConnect = false;
        isClickYixin = false;
        isClickLoginBtn = true;
        isPreLogin = true;
        isYixinLogin = false;
        isClickFacebook = true;
        Debug.Log("[x] CSLoading ---> _CheckIfAccountExists: Server Timeout");
    }

    /// <summary>
    /// Clearing _attemptingToConnect here keeps Update from also firing the timeout. An ID of "-1"
    /// in row 0, column 0 means no account yet, and analytics events are sent before login
    /// continues.
    /// </summary>
    private void _OnCheckIfFacebookAccountExists(bool isSuccess, Table tab)
    {
        Debug.Log("[x] CSLoading ---> _OnCheckIfAccountExists: isSuccess: " + isSuccess);
        PublicHolder.Instance.NetworkCallback.Callback_CheckAccountExist_Event -= _OnCheckIfFacebookAccountExists;
        _attemptingToConnect = false;
        if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0)
        {
            if(tab != null)
            {
                Debug.Log("[x] CSLoading ---> _OnCheckIfAccountExists: table: " + tab.ToString());
            }
            string _id = tab.Value[0][0];
            Debug.Log("[x] CSLoading ---> _OnCheckIfAccountExists: ID: " + _id);
            if(_id.Equals("-1"))
            {
                // Account DOES NOT exist!
                Debug.Log("[x] CSLoading ---> OnCheckAccountExist: Facebook account does not already exist.");

                Dictionary<string, string> _event = new Dictionary<string, string>
                {
                    {"event", "gameplay"},
                    {"event_type", "social"},
                    {"event_subtype", "fb_connect"}
                };
                SwrveComponent.Instance.SDK.NamedEvent("gameplay." + 
                    _event["event_type"] + "." + 
                    _event["event_subtype"], _event);

                AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN");
                Adjust.trackEvent(adjustEvent);
            }
        }
        isClickYixin = false;
        isClickLoginBtn = true;
        isPreLogin = true;
        isYixinLogin = false;
        isClickFacebook = true;
    }

	/// <summary>
	/// Sets the flags that send Update through the non-channel pre-login branch into player login,
	/// and saves "googleplus" as the login type.
	/// </summary>
	public void GooglePlusLoginCallback()
	{
        isClickYixin = false;
		isClickLoginBtn = true;
		isPreLogin = true;
		isYixinLogin = false;

        nameOkayButton.gameObject.SetActive(true);
        nameCancelButton.gameObject.SetActive(true);
        loginGuestButton.gameObject.SetActive(false);
        loginFacebookButton.gameObject.SetActive(false);
        loginGooglePlusButton.gameObject.SetActive(false);
        loginOtherButton.gameObject.SetActive(false);
        
        PlayerPrefs.SetString("accountLoginType", "googleplus");

	}

    public void ClickGuestToYixin()
    {
        PublicHolder.Instance.GlobalData.PlayerLoginEntry();
    }

	/// <summary>
	/// Logs in as guest using the device info as the account ID with type 0, then lets Update carry
	/// the login forward; the type is saved so the next launch logs in as guest automatically.
	/// </summary>
	public void ClickGuestLogin()
	{
		if (isBtnNotWork)
		{
			return;
		}
        isClickYixin = false;
		DisableBtnForAMoment(1.5f);
		isClickLoginBtn = true;
		isPreLogin = true;
		isYixinLogin = false;

		PublicHolder.Instance.GlobalData.mySnType = 0;
		PublicHolder.Instance.GlobalData.mySnId = PublicHolder.Instance.GlobalData.DeviceInfo;

        nameOkayButton.gameObject.SetActive(true);
        nameCancelButton.gameObject.SetActive(true);
        loginGuestButton.gameObject.SetActive(false);
        loginOtherButton.gameObject.SetActive(false);
        loginFacebookButton.gameObject.SetActive(false);
        loginGooglePlusButton.gameObject.SetActive(false);

        PlayerPrefs.SetString("accountLoginType", "guest");
	}
    #endregion
	/// <summary>
	/// Blocks login clicks for _time seconds. Each call schedules its own EnableBtn, so the
	/// earliest scheduled one unblocks.
	/// </summary>
	private void DisableBtnForAMoment(float _time)
	{
		isBtnNotWork = true;
		Invoke("EnableBtn", _time);
	}

	private void EnableBtn()
	{
		isBtnNotWork = false;
	}

	private void HideTwoLoginBtns()
	{
		if (loginGuestButton != null)
		{
			loginGuestButton.gameObject.SetActive(false);
		}
		if (loginOtherButton != null)
		{
            loginOtherButton.gameObject.SetActive(false);
		}
        if (loginFacebookButton != null)
        {
            loginFacebookButton.gameObject.SetActive(false);
        }
        if (loginGooglePlusButton != null)
        {
            loginGooglePlusButton.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Resets the login progress flags so a new login resubscribes in Update. Yixin and App Store
	/// channels show the guest, Facebook and Google+ buttons, and other channels show only
	/// loginOtherButton.
	/// </summary>
	private void ShowTwoLoginBtns()
	{
        hasLogined = false;
        isLoadingGameScene = false;
        isLoadOnce = false;
        if(PublicHolder.Instance.PublishChannelHanderer.ChannelType == PublishChannelTypes.Channel_Yixin || PublicHolder.Instance.PublishChannelHanderer.ChannelType == PublishChannelTypes.Channel_Appstore)
        {
            loginGuestButton.gameObject.SetActive(true);
            loginFacebookButton.gameObject.SetActive(true);
            loginGooglePlusButton.gameObject.SetActive(true);
        }
		else
		{
            loginOtherButton.gameObject.SetActive(true);
		}
	}

    private void ShowInitingGame()
    {
        if (loadingContainer != null)
        {
            loadingContainer.gameObject.SetActive(true);
        }
    }

    private void HideInitingGame()
    {
        if (loadingContainer != null)
        {
            loadingContainer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Proceeds only if the channel has fetched player info: it copies the channel code and player
    /// ID into GlobalData, then sends Update to the player-login branch.
    /// </summary>
    private void CheckYixinNameAndStart()
    {
        if (PublicHolder.Instance.PublishChannelHanderer.PlayerInfo.Retrived)
        {
            PublicHolder.Instance.GlobalData.mySnType = (byte)PublicHolder.Instance.PublishChannelHanderer.Channel.ChannelCode;
            PublicHolder.Instance.GlobalData.mySnId = PublicHolder.Instance.PublishChannelHanderer.PlayerInfo.ID;
            isPreLogin = false;
            isClickLoginBtn = true;
            HideTwoLoginBtns();
            ShowInitingGame();
        }
    }

    public void ClickCustomerService()
    {
        GameObject _yixin = (GameObject)Instantiate(quickLoadingPrefab);
        CSQuickLoadingYixin _q = _yixin.GetComponent<CSQuickLoadingYixin>();
        _q.iCustomerTag = 2;
    }


    /// <summary>
    /// Called once from Update after the version or server check passes; the channel's preloading
    /// then leads to SocialManager authentication and auto-login.
    /// </summary>
    public void OnCheckAccessToken()
    { 
        PublicHolder.Instance.PublishChannelHanderer.DoPreloading();
    }

    /// <summary>
    /// Opens NewVerUrl after a 0.1-second delay via Invoke.
    /// </summary>
    public void ClickGoToDownLoadYixin()
    {
        Invoke("OnClickGoToDownloadNewVersion", 0.1f);
    }
    private void OnClickGoToDownloadNewVersion()
    {
        Application.OpenURL(NewVerUrl);
    }

    /// <summary>
    /// Closes the version dialog as an ordinary reset, then refreshes server info and goods, marks
    /// the server OK and shows the login buttons.
    /// </summary>
    public void ClickLaterUpdateGame()
    {
        ClickHideDialog();

        PublicHolder.Instance.GlobalData.UpdateServerInfo();
        PublicHolder.Instance.PublishChannelHanderer.RetriveAllGoods();
        isOurServerOK = true;

        loginGuestButton.gameObject.SetActive(true);
        loginFacebookButton.gameObject.SetActive(true);
        loginGooglePlusButton.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Marks agreement as given and logs in as guest.
    /// </summary>
    private void AutoLoginAsGuest()
    {
        Debug.Log("Attempting to login automatically...");
        isCustomerAgree = true;
        PlayerPrefs.SetString("isCustomerAgree", "1");
        ClickGuestLogin();
    }

    public void ClickQuitApplication()
    {
        print("click application quit btn ");
        Application.Quit();
    }
}
