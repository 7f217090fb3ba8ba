/*
 * Runs the league/pool panel. On start it hides the Default layer from the UI camera while a
 * dragon object exists, registers the Android back handler and makes sure the shared pool-unit
 * data exists. If medal counts are not loaded yet, it fetches them through a two-step network
 * chain (a connection check, then medal info) before showing the "my group" tab. The two tabs,
 * ClickMyGroup and ClickPoolRoad, each build their content once behind a flag and afterwards only
 * toggle visibility. ClickCloseSelf undoes the camera and back-button changes made in Start and
 * destroys the panel, while ShowSinglePool spawns per-pool detail popups.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CSPoolRule : MonoBehaviour {
    void Start()
    {
        if (CSBtnManager.singleBtnManager != null)
        {
            if (CSBtnManager.singleBtnManager.theObjDragon != null)
            {
                CSMainCamera camScript = Camera.main.GetComponent<CSMainCamera>();
                // Clears the Default layer bit from the UI camera's culling mask; ClickCloseSelf
                // sets the bit again under the same condition, so the two must stay paired.
                camScript.TrUICamera.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer("Default"));
            }
        }
        // The back button calls ClickCloseSelf, which removes this entry again with
        // RemoveLastEvent.
        AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(ClickCloseSelf));
		int indexPool = (int)PublicHolder.Instance.GlobalData.thePoolType;
		// The shared AllPoolUnit is rebuilt for the current pool whenever medal counts are not yet
		// loaded, so OnGetMedalInfo writes into an object built for the current pool type; once
		// counts are loaded and the object exists, it is reused across openings.
		if(!PublicHolder.Instance.GlobalData.isGetMedalNum || PublicHolder.Instance.GlobalData.TheAllPoolUnit == null)
		{
			PublicHolder.Instance.GlobalData.TheAllPoolUnit = new CSGlobalData.AllPoolUnit(indexPool);
		}
        // The marker becomes the first child of the current pool's medal parent, so it draws
        // behind its siblings, and the anchors and zero offsets below stretch it to fill that
        // parent exactly.
        selectionMarker.SetParent(leagueMedals[indexPool].transform.parent);
        selectionMarker.SetSiblingIndex(0);
        selectionMarker.SetPivotAndAnchors(new Vector2(0.5f,0.5f));
        selectionMarker.anchorMin = new Vector2(0.0f,0.0f);
        selectionMarker.anchorMax = new Vector2(1.0f,1.0f);
        selectionMarker.anchoredPosition = Vector3.zero;
        selectionMarker.offsetMin = Vector2.zero; selectionMarker.offsetMax = Vector2.zero;
		if(!PublicHolder.Instance.GlobalData.isGetMedalNum)
		{
			// When HeartBeat returns false, the request waits for NetStatusChangedEvent to call
			// OnGetMedalNum; otherwise the chain continues at once as a success. The handler is
			// removed before it is added so repeated openings never leave two subscriptions.
			if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
			{
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetMedalNum;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnGetMedalNum;
    	 		CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer (false);
			}
			else
			{
				this.OnGetMedalNum (true);
			}
		}
		else
		{
	        // Medal counts are already cached, so the tab is shown without any network call.
	        ClickMyGroup();
		}
    }

	/// <summary>
	/// Step one of the medal chain: it unsubscribes itself so it runs once per request and hides
	/// the wait circle. On success it subscribes OnGetMedalInfo and requests medal info for myId;
	/// on failure it only logs, leaving the panel with no tab content shown.
	/// </summary>
	private void OnGetMedalNum(bool isSuccess)
	{
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetMedalNum;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_GetMedalInfo_Event -= OnGetMedalInfo;
			PublicHolder.Instance.NetworkCallback.Callback_GetMedalInfo_Event += OnGetMedalInfo;
    	 	CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.GetMedalInfo(PublicHolder.Instance.GlobalData.myId, true);
		}
		else
		{
			print(" on get medal num fail ..");
		}
	}

	/// <summary>
	/// Step two: each table row passes its first two cells to ResetMedalNum. isGetMedalNum is set
	/// only when a table arrived, so a null table makes the next opening fetch again, yet
	/// ClickMyGroup still runs on any success.
	/// </summary>
	private void OnGetMedalInfo(bool isSuccess, DataFormat.Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_GetMedalInfo_Event -= OnGetMedalInfo;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess)
		{
			if(tab != null)
			{
				for(int i = 0; i < tab.Value.Count; i++)
				{
					PublicHolder.Instance.GlobalData.TheAllPoolUnit.ResetMedalNum(tab.Value[i][0], tab.Value[i][1]);
				}
				PublicHolder.Instance.GlobalData.isGetMedalNum = true;
			}
			this.ClickMyGroup();
		}
		else
		{
			print("On get medal info fail ...");
		}
	}

    [Header("uGUI Port Variables")]
    public Transform containerMyGroup;
    public Transform containerKingRoad;
    public Text waitingText;
    public DynamicImage rankIconImage;
    public Image rankTitleImage;
    public uGUISpriteLibrary rankTitleLibrary;

    public Transform[] tabButtonsEnabled = new Transform[0];
    public Transform[] tabButtonsDisabled = new Transform[0];
    public AutoLocalizedString[] leagueDescriptionVariants = new AutoLocalizedString[0];
    public Text leagueDescription;

    public GameObject leagueRewardPrefab;
    public RectTransform[] leagueRewardAnchors = new RectTransform[0];

    public Text[] fameTexts = new Text[0];
    public Text[] silverTexts = new Text[0];
    public Text[] leagueNameTexts = new Text[0];
    public DynamicSpriteText[] leagueMedals = new DynamicSpriteText[0];

    public GameObject leagueSinglePopup;

    public RectTransform fireObject;
    public RectTransform selectionMarker;

    [Header("Other Variables")]
    public Vector3 vPosOnCamera;
    bool isClickMyGroup = false, isClickPoolRoad = false;

    /// <summary>
    /// Tabs are hidden by scaling to zero rather than deactivating. Index _idx gets its enabled
    /// button shown and its disabled button hidden, and every other index gets the reverse.
    /// tabButtonsDisabled needs at least as many entries as tabButtonsEnabled.
    /// </summary>
    void ShowBtn(int _idx) // uGUI Port
    {
        for (int i = 0; i < tabButtonsEnabled.Length; ++i)
        {
            tabButtonsEnabled[i].localScale = Vector3.one * (i == _idx ? 1 : 0);
            tabButtonsDisabled[i].localScale = Vector3.one * (i == _idx ? 0 : 1);
        }
    }

	/// <summary>
	/// The seven reward rows are built only the first time, so leagueRewardAnchors and AllUnits
	/// each need at least seven entries; later calls just show the tab.
	/// </summary>
	public void ClickMyGroup() {
        this.ShowBtn(0);
        containerMyGroup.gameObject.SetActive(true);
        if (!isClickMyGroup)
        {
            isClickMyGroup = true;
            // Initialize datas -----------------------------------
            for (int i = 0; i < 7; ++i)
            {
                GameObject cur = (GameObject)Instantiate(leagueRewardPrefab);
                cur.transform.SetParent(leagueRewardAnchors[i]);
                cur.transform.localPosition = new Vector2(0, 0); cur.transform.localScale = Vector3.one;
                RectTransform reTrans = cur.GetComponent<RectTransform>();
                reTrans.anchoredPosition = Vector3.zero; reTrans.offsetMin = Vector2.zero; reTrans.offsetMax = Vector2.zero;
                cur.GetComponent<CSPoolRewardUnit>().ShowPoolRewardUnit(PublicHolder.Instance.GlobalData.TheAllPoolUnit.AllUnits[i].Fame, PublicHolder.Instance.GlobalData.TheAllPoolUnit.AllUnits[i].Coin, i, (int)PublicHolder.Instance.GlobalData.thePoolType);
            }
            int iPoolType = (int)PublicHolder.Instance.GlobalData.thePoolType;
            string szRankStr = string.Empty;
            // Pool type 0 uses variant 0 with the first pool name, and the last type (PoolKind -
            // 1) uses variant 2 with the last pool name. Any type between uses variant 1 with
            // variant 3's text in place of "@". With PoolKind 5, type 4 takes the second branch
            // and type 2 the third.
            if(iPoolType == 0)
            {
                szRankStr = leagueDescriptionVariants[0].LocalizedValue;
                szRankStr = szRankStr.Replace("@",PublicHolder.Instance.GlobalData.PoolName[0]);
            }
            else if (iPoolType == PublicHolder.Instance.GlobalData.PoolKind - 1)
            {
                szRankStr = leagueDescriptionVariants[2].LocalizedValue;
                szRankStr = szRankStr.Replace("@",PublicHolder.Instance.GlobalData.PoolName[PublicHolder.Instance.GlobalData.PoolKind-1]);
            }
            else
            {
                szRankStr = leagueDescriptionVariants[1].LocalizedValue;
                szRankStr = szRankStr.Replace("@",leagueDescriptionVariants[3].LocalizedValue);
            }
            leagueDescription.text = szRankStr;
            rankIconImage.SetSprite(iPoolType.ToString());
            rankTitleImage.sprite = rankTitleLibrary.GetSpriteByID(iPoolType.ToString());
        }
        // The road container is shrunk rather than deactivated; ClickPoolRoad sets its scale back
        // to one.
        if (containerKingRoad.gameObject.activeInHierarchy) { containerKingRoad.localScale = Vector3.zero; }
	}

    /// <summary>
    /// Builds the pool road once for PoolKind pools, so the name, medal, silver and fame arrays
    /// need at least PoolKind entries. Silver and fame entries may be null and are then skipped.
    /// </summary>
    public void ClickPoolRoad() {
        waitingText.gameObject.SetActive(false);
        this.ShowBtn(1);
        containerMyGroup.gameObject.SetActive(false);
        if (!containerKingRoad.gameObject.activeInHierarchy) { containerKingRoad.gameObject.SetActive(true); }
        containerKingRoad.localScale = Vector3.one;
        if (!isClickPoolRoad)
        {
            isClickPoolRoad = true;
            // Initialize variable datas ---------------------------
            for (int i = 0; i < PublicHolder.Instance.GlobalData.PoolKind; ++i) 
            {
                int coinReward = PublicHolder.Instance.GlobalData.TheAllPoolUnit.CoinReward[i];
                int fameReward = PublicHolder.Instance.GlobalData.TheAllPoolUnit.FameReward[i];
				int medalReward = PublicHolder.Instance.GlobalData.TheAllPoolUnit.Medal[i];
				// A zero or negative medal count shows an empty label instead of "+0".
				if(medalReward > 0)
				{
					this.leagueMedals[i].SetText("+" +medalReward.ToString());
				}
				else
				{
					this.leagueMedals[i].SetText(string.Empty);
				}
                leagueNameTexts[i].text = PublicHolder.Instance.GlobalData.PoolName[i];
                // A title of 6 or above adds 20% to the displayed fame, truncated: 100 becomes
                // 120, and 7 becomes 8 (8.4 truncated).
                if ((int)PublicHolder.Instance.GlobalData.Title.Title >= 6) { fameReward = (int)(fameReward*1.2f); }   
                if (silverTexts[i] != null) { silverTexts[i].text = "+" + coinReward.ToString(); }
                if(fameTexts[i] != null){ fameTexts[i].text = "+" + fameReward.ToString(); }
            }
            // Adjust Fire Position --------------------------------
            fireObject.parent = leagueMedals[(int)PublicHolder.Instance.GlobalData.thePoolType].transform.parent;
            // Together with the reparenting just above, this puts the fire marker 42 units below
            // its anchor point inside the current pool's medal parent.
            fireObject.anchoredPosition = new Vector2(0, -42);
        }
	}

	/// <summary>
	/// Undoes Start: the back-button entry is removed unless isBtnNotWork is set, the Default layer
	/// is restored on the UI camera when a dragon object exists, and the panel is destroyed.
	/// </summary>
	public void ClickCloseSelf() {
        if(!CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            AndroidBackButtonHandler.Instance.RemoveLastEvent();
        }
        if (CSBtnManager.singleBtnManager != null)
        {
            if (CSBtnManager.singleBtnManager.theObjDragon != null)
            {
                CSMainCamera camScript = Camera.main.GetComponent<CSMainCamera>();
                camScript.TrUICamera.GetComponent<Camera>().cullingMask |= 1 << LayerMask.NameToLayer("Default");
            }
        }
        Destroy(gameObject);
	}
	
    /// <summary>
    /// Each ClickPoolSingle method takes no arguments so a button can call it directly, and passes
    /// a fixed pool index to ShowSinglePool.
    /// </summary>
    public void ClickPoolSingle0() {
        this.ShowSinglePool(0);
    }
    public void ClickPoolSingle1() {
        this.ShowSinglePool(1);
    }
    public void ClickPoolSingle2() {
        this.ShowSinglePool(2);
    }
    public void ClickPoolSingle3() {
        this.ShowSinglePool(3);
    }
    public void ClickPoolSingle4() {
        this.ShowSinglePool(4);
    }
    public void ClickPoolSingle5() {
        this.ShowSinglePool(5);
    }

    public void ClickPoolSingle6() {
        this.ShowSinglePool(6);
    }

    public void ClickPoolSingle7() {
        this.ShowSinglePool(7);
    }

    /// <summary>
    /// The popup is parented under menuRoot, not under this panel, so destroying the panel does not
    /// destroy it. Its RectTransform is zeroed to fill menuRoot, and ShowGroup then fills it for
    /// the chosen pool.
    /// </summary>
    void ShowSinglePool(int _idx) {
        GameObject curObj = (GameObject)Instantiate(leagueSinglePopup);
        curObj.transform.SetParent(CSBtnManager.singleBtnManager.menuRoot.transform);
        curObj.transform.localPosition = new Vector2(0,0); curObj.transform.localScale = Vector3.one;
        RectTransform reTrans = curObj.GetComponent<RectTransform>();
        reTrans.anchoredPosition = Vector3.zero; reTrans.offsetMin = Vector2.zero; reTrans.offsetMax = Vector2.zero;
        curObj.GetComponent<CSPoolSingle>().ShowGroup(_idx);
    }
}
