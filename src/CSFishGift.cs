/*
 * A popup where the player trades jades for fish from one of two packages, keyed 1 and 2 in the
 * fish package table. Awake caches the tables, and Start reads both records and shows each
 * package's jade cost and fish amount. A buy button checks the jade balance, stores the package
 * key, then goes through ClickBuyFishGiftbtn. If the heartbeat fails, that path waits for
 * NetStatusChangedEvent before sending BuyFish. The reply handler parses the server row, reports
 * analytics, updates the bank, and on return code 0 replaces this popup with a result panel.
 */
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;
using ClientProvider;

public class CSFishGift : MonoBehaviour
{
    public DynamicSpriteText ringCost;
    public DynamicSpriteText pileCost;
    public UnityEngine.UI.Text ringCount;
    public UnityEngine.UI.Text pileCount;

    public GameObject ObjExchangeResult;
    /// <summary>
    /// Package key set by the buy buttons (1 or 2); it is cast to byte when the BuyFish request is
    /// sent.
    /// </summary>
    private int      fishGiftId;

    /// <summary>
    /// Result panel instance; any earlier one is destroyed before a new one is created.
    /// </summary>
    GameObject              TheExchangeResult;
    private MobileClient.TableManager tableMgr;
    private MobileClient.FishPackageTable Fishtable;
    private MobileClient.FishPackage fishBamboo;
    private MobileClient.FishPackage fishMaple;
    private FishConversionLocalizationWrapper ItemFishCost;
    private MobileClient.FishConversionTable ItemFishCostTable;
    private MobileClient.ItemTable itemtable;

    void Awake()
    {
        // The tables are fetched in Awake so that Start, which runs later, can read records from
        // them.
        tableMgr = MobileClient.SystemEnv.GetInstance().GetManager<MobileClient.TableManager>();
        Fishtable = tableMgr.GetTable<MobileClient.FishPackageTable>();
        ItemFishCostTable = tableMgr.GetTable<MobileClient.FishConversionTable>();
        itemtable = tableMgr.GetTable<MobileClient.ItemTable>();
    }

	// Use this for initialization
	void Start ()
    {
        // ClickCloseBuyGift undoes this registration with RemoveLastEvent.
        AndroidBackButtonHandler.Instance.AddEvent(ClickCloseBuyGift);
        // Record 1 backs ClickBuyFishGift1 and record 2 backs ClickBuyFishGift2; Use_gouyu is the
        // jade price and Get_Fish the fish shown.
        fishBamboo = Fishtable.GetRecordByKey(1);
        fishMaple = Fishtable.GetRecordByKey(2);
        ringCost.SetText(fishBamboo.Use_gouyu.ToString());
        pileCost.SetText(fishMaple.Use_gouyu.ToString());
        ringCount.text = fishBamboo.Get_Fish.ToString();
        pileCount.text = fishMaple.Get_Fish.ToString();
	}

    // Update is called once per frame
    void Update ()
    {

    }

    public void ClickBuyFishGift1()
    {
		// If the player has 40 jades and the price is 50, the buy-coin prompt opens and no request
		// is sent.
		if(PublicHolder.Instance.GlobalData.Bank.Jades < fishBamboo.Use_gouyu )
		{
			CSBtnManager.singleBtnManager.ShowBuyCoin(0);
			return;
		}
        SetFishGiftId(1);
        ClickBuyFishGiftbtn();
    }

    public void ClickBuyFishGift2()
    {
		if(PublicHolder.Instance.GlobalData.Bank.Jades < fishMaple.Use_gouyu )
		{
			CSBtnManager.singleBtnManager.ShowBuyCoin(0);
			return;
		}
		SetFishGiftId(2);
        ClickBuyFishGiftbtn();
    }

    public void ClickBuyFishGiftbtn()
    {
        // Together with DisableBtn(0.5f), this guard drops repeated clicks during the disabled
        // period.
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(0.5f);
        // With no heartbeat, queued packages are cleared and the server is re-enabled, and the
        // entry runs when the status event fires. Removing the handler before adding it keeps
        // exactly one subscription however often the button is pressed.
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickBuyFishGiftbtnEntry;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += ClickBuyFishGiftbtnEntry;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            ClickBuyFishGiftbtnEntry(true);
        }
    }

    private void ClickBuyFishGiftbtnEntry(bool isSuccess)
    {
        // The handler detaches itself so that one status change triggers one attempt; on failure
        // nothing is sent.
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickBuyFishGiftbtnEntry;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_BuyFish_Event -= OnClickBuyFishGiftbtn;
            PublicHolder.Instance.NetworkCallback.Callback_BuyFish_Event += OnClickBuyFishGiftbtn;
			PublicHolder.Instance.GlobalData.client.BuyFish(PublicHolder.Instance.GlobalData.myId, (byte)fishGiftId, true);

        }
    }

    private void OnClickBuyFishGiftbtn(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_BuyFish_Event -= OnClickBuyFishGiftbtn;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        // Starting at -10 means that a failed call, a null table or an unparsable code never
        // counts as success.
        int returncode = - 10;

        if (isSuccess && tab != null)
        {
            // Row 0 holds the return code, the new jade total, the new fish total and the reward
            // id, in that order.
            if (!int.TryParse(tab.Value[0][0], out returncode))
            {
                returncode = -10;
            }
			if (tab.FieldCount >= 4)
			{
				// Swrve event for fish purchase:
				int deltaJades = 0;
				int deltaFish = 0;
				int newJades = 0;
				int newFish = 0;
				int.TryParse (tab.Value [0] [1], out newJades);
				int.TryParse (tab.Value [0] [2], out newFish);
				// The deltas are taken before ResetJade/ResetFish overwrite the bank. For example,
				// 100 jades becoming 80 gives -20, and 5 fish becoming 15 gives +10.
				deltaJades = newJades - (int)PublicHolder.Instance.GlobalData.Bank.Jades;
				deltaFish = newFish - (int)PublicHolder.Instance.GlobalData.Bank.Fishs;

				Dictionary <string,string> purchaseEventPayload = new Dictionary <string,string>();

				purchaseEventPayload.Add ("event", "transaction");
				purchaseEventPayload.Add ("event_type", "currency_exchange");
				purchaseEventPayload.Add ("event_subtype", "jade_to_goldfish");
				purchaseEventPayload.Add ("hc1_change", deltaJades.ToString());
				purchaseEventPayload.Add ("sc1_change", "0");
				purchaseEventPayload.Add ("sc2_change", deltaFish.ToString());
				purchaseEventPayload.Add ("energy_change", "0");

				SwrveComponent.Instance.SDK.NamedEvent ("transaction.currency_exchange." + purchaseEventPayload ["event_subtype"], purchaseEventPayload);

				//Adjust event:
				AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN");
				Adjust.trackEvent(adjustEvent);

				// The bank is set from the server's raw strings after the analytics use the old
				// values.
				PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][1], true);
				PublicHolder.Instance.GlobalData.Bank.ResetFish(tab.Value[0][2]);


			}
        }
        if (returncode == 0)
        {
            if (TheExchangeResult != null)
            {
                Destroy(TheExchangeResult);
            }

            uint rewardId = 0;
            if (!uint.TryParse(tab.Value[0][3], out rewardId))
            {
                rewardId = 0;
            }

            // Unity defers Destroy to the end of the frame, so closing the popup first still lets
            // the rest of this method build the panel.
            ClickCloseBuyGift();
            TheExchangeResult = (GameObject)Instantiate(ObjExchangeResult);
            // Parenting to altCanvas, with unit scale and zero offsets, makes the panel fill its
            // anchors on that canvas.
            TheExchangeResult.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
            TheExchangeResult.transform.localScale = Vector3.one;
            RectTransform myPanelRT;
            myPanelRT = TheExchangeResult.GetComponent<RectTransform>();
            myPanelRT.anchoredPosition = Vector3.zero;
            myPanelRT.offsetMin = Vector2.zero;
            myPanelRT.offsetMax = Vector2.zero;
            TheExchangeResult.GetComponent<CSLotteryResult>().ShowExchangeReword(4, (uint)rewardId, null, true);
        }
        // This refresh runs for every reply, including failed ones.
        CSBtnManager.singleBtnManager.RefreshFishLotteryNotifications();
    }

    private void SetFishGiftId(int _fishGiftId)
    {
        fishGiftId = _fishGiftId;
    }

    public void ClickCloseBuyGift()
    {
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        if (gameObject != null)
        {
            GameObject.Destroy(gameObject);
        }
    }

    void OnDestroy()//快捷事件注销
    {
        // Both handlers are detached so that a late network event cannot call into a destroyed
        // popup.
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickBuyFishGiftbtnEntry;
        PublicHolder.Instance.NetworkCallback.Callback_BuyFish_Event -= OnClickBuyFishGiftbtn;
    }
}
