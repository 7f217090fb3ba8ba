/*
 * Drives the network wait circle and the disconnect dialog through flags that Update consumes.
 * Other code sets isShowWaitCircle, isHideWaitCircle or isNetDisconnectted, and the next Update
 * performs the matching UI work. Showing the circle starts a real-time countdown; when it expires,
 * the code shows the disconnect board if the network is invalid or hides the circle if it is
 * valid, then raises onNetworkTimeout. Start publishes the instance through singleCallBack and
 * subscribes to NotNetEvent.
 */
using UnityEngine;
using System;

public class CSCallBackEvent : MonoBehaviour {
    public CSMsgControl csMsg;
    public CSBtnManager csBtnManager;
    bool mIsShowWaitCircle;
    bool mIsHideWaitCircle;
    public bool isReStartBattle;
    public GameObject ObjWaitCircle;
    GameObject theWaitCircle;
    public GameObject ObjWaitBuy;
    GameObject theWaitBuy;
    public GameObject TrNetConnectedBoard;
    public GameObject[] TrTypeOfDialog;
    /// <summary>
    /// Setting isShowWaitCircle to true resets this to 10, so 5 applies only until the circle is
    /// first shown.
    /// </summary>
    public float flWaitTimeout = 5f;
    /// <summary>
    /// The show and hide setters exclude each other: setting one true clears the other.
    /// </summary>
    public bool isShowWaitCircle
    {
        get { return mIsShowWaitCircle; }
        set { mIsShowWaitCircle = value;
        if (value)
        {
            mIsHideWaitCircle = false;
            flWaitTimeout = 10f;
        }
        }
    }
    public bool isHideWaitCircle
    {
        get { return mIsHideWaitCircle; }
        set
        {
            mIsHideWaitCircle = value;
            if (value)
            {
                mIsShowWaitCircle = false;
            }
        }
    }
    public bool isNetDisconnectted;
    public bool showMenuOnDisconnect;
    public bool stopLoading;

    bool finishGameRetry = false;

    public static CSCallBackEvent singleCallBack;

    float flStartWaitTime;
    bool isWaitCountingDown;
    public event Action onNetworkTimeout;
    // Use this for initialization
	void Start () {
        singleCallBack = this;
        // Removing before adding keeps this instance from being subscribed twice.
        PublicHolder.Instance.GlobalData.NotNetEvent -= new System.Action(OnDisconnectNet);
        PublicHolder.Instance.GlobalData.NotNetEvent += new System.Action(OnDisconnectNet);
	}
	
	// Update is called once per frame
	void Update () {
        // Nothing is processed until global data exists.
        if (PublicHolder.Instance.GlobalData == null)
            return;
        if (isNetDisconnectted)
        {
            ShowNetDisconnectBoard();
            isNetDisconnectted = false;
        }
        if (isHideWaitCircle)
        {
            HideWaitCircle();
            isHideWaitCircle = false;
            isWaitCountingDown = false;
        }
        if (isShowWaitCircle)
        {
            isWaitCountingDown = true;
            // Real time is used so the countdown runs even when time scale is paused.
            flStartWaitTime = Time.realtimeSinceStartup;
            ShowWaitCircle();
            isShowWaitCircle = false;
        }
        // Example: the circle is shown at 100.0 s with a timeout of 10, so this fires on the first
        // frame at or after 110.0 s.
        if (isWaitCountingDown && Time.realtimeSinceStartup - flStartWaitTime >= flWaitTimeout)
        {
            isWaitCountingDown = false;
            if (!PublicHolder.Instance.GlobalData.client.IsNetworkValid)
            {
                ShowNetDisconnectBoard();
                isNetDisconnectted = false;
            }
            else
            {
                HideWaitCircle();
            }
            // Raised on every timeout, whichever branch ran above.
            if (onNetworkTimeout != null)
            {
                onNetworkTimeout();
            }
        }
	}
    void ShowWaitCircle()
    {
        // Reuses an existing circle, so repeated requests never stack copies.
        if(theWaitCircle == null)
            theWaitCircle = (GameObject)Instantiate(ObjWaitCircle);
    }
    public void ShowWaitBuy()
    {
        if (theWaitBuy == null)
        {
            theWaitBuy = (GameObject)Instantiate(ObjWaitBuy);
        }
    }
    public void HideWaitBuy()
    {
        // The reference is not cleared, but Unity compares destroyed objects equal to null, so a
        // later ShowWaitBuy creates a fresh one.
        if (theWaitBuy != null)
        {
            Destroy(theWaitBuy);
        }
    }
    void HideWaitCircle()
    {
        if(theWaitCircle != null)
            Destroy(theWaitCircle);
    }
    void OnDisconnectNet()
    {
        isNetDisconnectted = true;
    }
    /// <summary>
    /// Hides the circle and disables the server, then shows the finish-game dialog or the
    /// no-network dialog depending on showMenuOnDisconnect.
    /// </summary>
    public void ShowNetDisconnectBoard()
    {
        HideWaitCircle();
        PublicHolder.Instance.GlobalData.DisableServer();
        if (showMenuOnDisconnect)
        {
            ShowDialog(DialogType.FinishGame);
        }
        else
        {
            ShowDialog(DialogType.NotNetAfterMaintenance);
        }
    }
    /// <summary>
    /// Restarts the continue countdown at 10, listens for connection status, re-enables the server
    /// and shows the wait circle; on failure the circle stays until the timeout handles it.
    /// </summary>
    public void ClickReconnectNet()
    {
        if (CSNinja.singleNinja.theContinueBoard != null)
        {
            CSNinja.singleNinja.theContinueBoard.GetComponent<CSContinueNinjaLogic>().StartCountDown(10);
        }
        PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnNetStatusChange;
        PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent += OnNetStatusChange;
        PublicHolder.Instance.GlobalData.EnableServer(false);
        isShowWaitCircle = true;
        HideDialog();
    }
    void OnNetStatusChange(bool isSuccess)
    {
        if (isSuccess)
        {
            isHideWaitCircle = true;
        }
    }
    /// <summary>
    /// Pops one back-button event each call, even when the board was already hidden; ShowDialog
    /// pushes one.
    /// </summary>
    public void HideDialog()
    {
        if (TrNetConnectedBoard.gameObject.activeSelf)
        {


            TrNetConnectedBoard.gameObject.SetActive(false);
        }
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
    }
    public void ClickReturnToMenu()
    {
        csBtnManager.ClickResumeSceneToMenu();
        stopLoading = true;
        HideDialog();
    }
    public void ShowDialog(DialogType _type)
    {
        TrNetConnectedBoard.SetActive(true);
        // Moves the board to the end of its siblings so it draws above them.
        TrNetConnectedBoard.transform.SetSiblingIndex(999);
        for (int i = 0; i < TrTypeOfDialog.Length; i++)
        {
            // Children are indexed by the DialogType value, and only the matching one is shown.
            TrTypeOfDialog[i].SetActive(i == (int)_type);
        }
        AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(HideDialog));
    }
}
