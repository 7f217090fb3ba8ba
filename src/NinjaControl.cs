using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

#region Tutorial
[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(UISprite))]
public  class CSTutorialUnit : CCListItem
{

    public UIButton btnStartTutorial;
    public PackedSprite PSState;
    public SpriteText STTutorialName;
    public SpriteText STBonusOfFame;
    public SpriteText STBonusOfJade;
    public Transform TrNotFinish; 
    public Transform TrFinishHint;
    public int iTutorialIndex = 0;

    public override void RefeshItemContent()
    {
        UpdateView();
    }

    public void UpdateView()
    {
        CSGlobalData.TutorialProperty tpUnit = mDataHold as CSGlobalData.TutorialProperty;
        if (tpUnit == null) return;
        btnStartTutorial.SetInputDelegate(StartTutorial);
        STTutorialName.Text = tpUnit.Name;
        iTutorialIndex = tpUnit.Index;
        if (tpUnit.State == TutorialState.NotPassed)
        {
            TrNotFinish.localScale = Vector3.one;
            TrFinishHint.localScale = Vector3.zero;
            STBonusOfFame.Text = "+" + tpUnit.BonusOfFame;
            STBonusOfJade.Text = "+" + tpUnit.BonusOfJade;
            PSState.DoAnim(0);
        }
        else
        {
            TrNotFinish.localScale = Vector3.zero;
            TrFinishHint.localScale = Vector3.one;
            PSState.DoAnim(1);
        }
    }

    private void StartTutorial(ref POINTER_INFO ptr)
    {

        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (iTutorialIndex < 0 || iTutorialIndex >= CSLevelData.Instance.TutorialGameCount)
            {
                return;
            }
			#if UNITY_EDITOR
			#else
			string isdaily = string.Empty;
			string missionName = string.Empty;
			string playType = string.Empty;
			DojoUIController obj = null;
			if (CSBtnManager.singleBtnManager.theSchool != null) {
				obj = CSBtnManager.singleBtnManager.theSchool.GetComponent<DojoUIController>();
				if (obj != null) {
					isdaily = obj.isShowTitleMission ? "daily" : "novice";
					AnalyticsEventVariables.isMissionDaily = obj.isShowTitleMission;
				}
			}

			CSGlobalData.TutorialProperty tpUnit = mDataHold as CSGlobalData.TutorialProperty;
			if (tpUnit != null) {
				missionName = tpUnit.Name;
				playType = (tpUnit.State == TutorialState.NotPassed) ? "new" : "replay";
			}

			var analyticsparam = new Dictionary<string, string>
			{
				{ "event", "gameplay" },
				{ "event_type", "start_mission" },
				{ "event_subtype", isdaily},
				{ "mission_name", missionName + string.Empty },
				{ "play_type", playType},
				{ "player_rank", AnalyticsEventVariables.player_level + string.Empty }
			};
			SwrveComponent.Instance.SDK.NamedEvent("gameplay.mission_start."+isdaily, analyticsparam);
			#endif
            CSNinja.singleNinja.SelectedTP = PublicHolder.Instance.GlobalData.Tutorial.ListOfTutorials[iTutorialIndex];
            CSNinja.isTutorialNotControl = true;
            CSNinja.isFreeMove = false;
            CSNinja.iTryTutorialNum = 0;
            CSNinja.singleNinja.csBtnManager.ClickPlayBtn();
        }
    }
}
#endregion
 
#region unlock function
public class CSUnlockArchimedes : MonoBehaviour
{
    public UnityEngine.Vector3 vPosOnCamera;
    public Transform TrLeft;
    public Transform TrRight;

    private int left;
    private int right;
    private int top;
    private int bottom;
    

    protected UniWebView _webView;
    protected string  _errorMessage = string.Empty;

    private void Start()
    {
        transform.parent = Camera.main.transform;
        transform.localPosition = vPosOnCamera;

        int factor = 1;
        float width = Screen.width;
        float height = Screen.height;

        Vector3 tl = Camera.main.WorldToScreenPoint(new Vector3(TrLeft.position.x, TrLeft.position.y, 0));
        Vector3 br = Camera.main.WorldToScreenPoint(new Vector3(TrRight.position.x, TrRight.position.y, 0));

        left = (int)tl.x / factor;
        right = (int)(width - br.x) / factor;
        top = (int)(height - tl.y) / factor;
        bottom = (int)br.y / factor;
        DoYixinWebActivation();
    }

    public void DoYixinWebActivation()
    {
        
        _webView = GetComponent<UniWebView>();
        if (_webView == null)
        {
            _webView = gameObject.AddComponent<UniWebView>();
            try
            {
                _webView.CleanCookie();
            }
            catch (Exception e)
            {
                print(e.ToString());
            }
            _webView.backButtonEnable = true;
            _webView.bouncesEnable = true;
            _webView.zoomEnable = true;
            _webView.ShowToolBar(true);
            _webView.HideToolBar(false);
            _webView.SetShowSpinnerWhenLoading(false);
            _webView.autoShowWhenLoadComplete = true;
            _webView.OnReceivedMessage += OnReceivedMessage;
            _webView.OnLoadComplete += OnLoadComplete;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
            _webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
        }
        _webView.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
        _webView.url = "https://open.yixin.im/oauth/authorize?response_type=code&client_id=YOUR_CLIENT_ID";
        _webView.Load();
    }

    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            webView.Show();
        }
        else
        {
            Debug.Log("Something wrong in webview loading: " + errorMessage);
            _errorMessage = errorMessage;
            CloseWebView(webView);
        }
    }

    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        var uri = new System.Uri(message.rawMessage);
        if (message.rawMessage.Contains("fromLogin=true")
            && message.rawMessage.Contains("YOUR_CLIENT_ID"))
        {
            CloseWebView(webView);
            if (CSBtnManager.singleBtnManager.theObjCharacter != null)
            {
                CSBtnManager.singleBtnManager.theObjCharacter.GetComponent<CSCharacterControl>().OnYixinAuthBack(true);
            }
            return;
        }

        if (!message.rawMessage.Contains("oauth2_callback.html?code="))
        {
            // do not close yixin web view
            return;
        }

        var fragment = uri.Query;
        // remove the '?'.
        if (fragment.StartsWith("?")) fragment = fragment.Remove(0, 1);
        var pairs = fragment.Split("=".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

        if (pairs.Length == 2)
        {
            print(pairs[0]);
            if (pairs[0] == "code")
            {
                CloseWebView(webView);

                if (CSBtnManager.singleBtnManager.theObjCharacter != null)
                {
                    CSBtnManager.singleBtnManager.theObjCharacter.GetComponent<CSCharacterControl>().OnYixinAuthBack(true);
                }
            }
            else
            {
                if (CSBtnManager.singleBtnManager.theObjCharacter != null)
                {
                    CSBtnManager.singleBtnManager.theObjCharacter.GetComponent<CSCharacterControl>().OnYixinAuthBack(false);
                }
            }
        }
    }

    public void CloseWebView(UniWebView webView)
    {
        webView.Hide();
        webView.OnReceivedMessage -= OnReceivedMessage;
        webView.OnLoadComplete -= OnLoadComplete;
        webView.OnWebViewShouldClose -= OnWebViewShouldClose;
        webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
        Destroy(webView);
        _webView = null;
        Destroy(gameObject);
    }
    bool OnWebViewShouldClose(UniWebView webView)
    {
        if (webView == _webView)
        {
            _webView = null;
            Destroy(gameObject);
            return true;
        }
        return false;
    }

    void OnEvalJavaScriptFinished(UniWebView webView, string result)
    {
        Debug.Log("js result: " + result);
    }

    private void ClickCloseWebView()
    {
        if (_webView)
        {
            CloseWebView(_webView);
        }
    }
}
#endregion

#region unlock Guan Jian Wu Qi
public class CSUnlockGuangJian : MonoBehaviour {

	public Vector3 vPosOnCamera;
		
	// Use this for initialization
	void Start () {
		transform.parent = Camera.main.transform;
		transform.localPosition = vPosOnCamera;
	}

	private void ClickConfirm()
	{
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= GetGuanJianFromServer;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += GetGuanJianFromServer;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            GetGuanJianFromServer(true);
        }
	}
    private void GetGuanJianFromServer(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= GetGuanJianFromServer;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetWeaponList_Event -= WeaponSystemAnswer;
            PublicHolder.Instance.NetworkCallback.Callback_GetWeaponList_Event += WeaponSystemAnswer;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.GetWeaponList(PublicHolder.Instance.GlobalData.myId, true);
        }
    }

    private void WeaponSystemAnswer(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetWeaponList_Event -= WeaponSystemAnswer;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (tab != null)
        {
            Debug.LogWarning(tab.ToString());
        }
        if (isSuccess && tab != null)
        {
            for (int i = 0; i < tab.Value.Count; i++)
            {
                GameProto.PlayerWeaponData pairWeapon = new GameProto.PlayerWeaponData();
                UInt64 instId = 0;
                if (!UInt64.TryParse(tab.Value[i][0], out instId))
                {
                    PublicHolder.Instance.GlobalData.Logger(" inst id is not correct  ", false);
                    continue;
                }
                else
                {
                    pairWeapon.weaponInstId = instId;
                }

                UInt32 weaponId = 0;
                if (!UInt32.TryParse(tab.Value[i][2], out weaponId))
                {
                    PublicHolder.Instance.GlobalData.Logger("weapon id is not correct ", false);
                    continue;
                }
                else if (weaponId == 0x205)
                {
                    BanWeaponTemp findWeapon = PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Find(obj => obj.instID == instId);
                    if (findWeapon == null)
                    {
                        UInt32 equipRole = 0;
                        if (!UInt32.TryParse(tab.Value[i][1], out equipRole))
                        {
                            equipRole = 0;
                        }

                        pairWeapon.equipRole = equipRole;
                        pairWeapon.weaponId = weaponId;

                        UInt32 level = 0;
                        if (!UInt32.TryParse(tab.Value[i][3], out level))
                        {
                            level = 0;
                        }

                        pairWeapon.weaponLv = level;

                        UInt32 exp = 0;
                        if (!UInt32.TryParse(tab.Value[i][4], out exp))
                        {
                            exp = 0;
                        }

                        pairWeapon.weaponExp = exp;


                        PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Add(new BanWeaponTemp(pairWeapon));
                    }
                }
            }
        }
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= GetGuanJianFromServer;
        PublicHolder.Instance.NetworkCallback.Callback_GetWeaponList_Event -= WeaponSystemAnswer;
    }

}
#endregion

#region unlock speed mode
public class CSUnlockSpeedMode : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        AndroidBackButtonHandler.Instance.AddEvent(ClickSure);
    }

    public void ClickSure()
    {
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        Destroy(gameObject);
    }

	public void ClickOpenSpeedMode() {
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		CSBtnManager.singleBtnManager.CheckIfClickSpeedMode ();
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		CSBtnManager.singleBtnManager.ClickWindNextBtn ();
		Destroy (gameObject);
	}

	public void ClickShowUnlockSpeedMode() {
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		CSBtnManager.singleBtnManager.CheckIfClickSpeedMode();
		Destroy (gameObject);
	}
}
#endregion

#region wait circle
/// <summary>
/// cs wait circle.
/// </summary>
public class CSWaitCircle : MonoBehaviour
{
    public RectTransform backgroundTransform;
    public UnityEngine.UI.Image[] circlePieces = new UnityEngine.UI.Image[0];
    private int iCurIndex;
    private float aValue;
    private bool isAValue;
    private int _shakeCount;

    private void OnEnable()
    {
        this.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
        this.transform.localPosition = new Vector3(0, 0, 0);
        this.transform.localScale = Vector3.one;
        var trans = this.GetComponent<RectTransform>();
        trans.anchoredPosition = Vector3.zero;
        trans.offsetMin = new Vector2(0, 1);
        trans.offsetMax = new Vector2(0, 1);
    }

    // Use this for initialization
    void Start()
    {
        iCurIndex = 0;
        for (int i = 0; i < circlePieces.Length; i++)
        {
            circlePieces[i].color = new Color(1, 1, 1, i * 0.1f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.frameCount % 5 == 0)
        {
            aValue = 0f;
            isAValue = true;
            for (int i = iCurIndex; i < circlePieces.Length; i++)
            {
                if (aValue > 1f)
                {
                    isAValue = false;
                }

                if (isAValue)
                {
                    aValue += 0.1f;
                }
                else
                {
                    aValue = 0f;
                }
                circlePieces[i].color = new Color(1, 1, 1, aValue);
            }

            for (int i = 0; i < iCurIndex; i++)
            {
                if (aValue > 1f)
                {
                    isAValue = false;
                }

                if (isAValue)
                {
                    aValue += 0.1f;
                }
                else
                {
                    aValue = 0f;
                }
                circlePieces[i].color = new Color(1, 1, 1, aValue);
            }
            iCurIndex++;
            if (iCurIndex >= circlePieces.Length)
            {
                iCurIndex = 0;
            }
        }
    }

    public void ClickWaitCircle()
    {
        iTween.Stop(gameObject);
        backgroundTransform.anchoredPosition = Vector2.zero;
        _shakeCount = 0;
        Hashtable hash = new Hashtable();
        hash.Add("from", backgroundTransform.anchoredPosition);
        hash.Add("to", backgroundTransform.anchoredPosition + new Vector2(UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-20, 20)));
        hash.Add("time", 0.03f);
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("onupdatetarget", this.gameObject);
        hash.Add("onupdate", "_Tween_OnUpdate");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("oncomplete", "_Tween_Out_OnComplete");
        iTween.ValueTo(this.gameObject, hash);
    }

    private void _Tween_OnUpdate(Vector2 position)
    {
        backgroundTransform.anchoredPosition = position;
    }

    private void _Tween_Out_OnComplete()
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", backgroundTransform.anchoredPosition);
        hash.Add("to", Vector2.zero);
        hash.Add("time", 0.03f);
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("onupdatetarget", this.gameObject);
        hash.Add("onupdate", "_Tween_OnUpdate");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("oncomplete", "_Tween_In_OnComplete");
        iTween.ValueTo(this.gameObject, hash);
    }


    private void _Tween_In_OnComplete()
    {
        _shakeCount++;
        if (_shakeCount > 2)
        {
            return;
        }
        Hashtable hash = new Hashtable();
        hash.Add("from", backgroundTransform.anchoredPosition);
        hash.Add("to", backgroundTransform.anchoredPosition + new Vector2(UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-20, 20)));
        hash.Add("time", 0.03f);
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("onupdatetarget", this.gameObject);
        hash.Add("onupdate", "_Tween_OnUpdate");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("oncomplete", "_Tween_Out_OnComplete");
        iTween.ValueTo(this.gameObject, hash);
    }

}
#endregion

#region UI 正弦波的逻辑部分

public class CSWaveLogic : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
#endregion
