/*
 * Runs a fish-currency shop screen with a single lottery draw, a ten-draw lottery, a seven-slot
 * item exchange and fish gift purchases, and animates a cat while each draw resolves. Every server
 * action follows the same chain: a click handler checks the button lock and the player's funds,
 * then runs an entry method straight away if the client heartbeat succeeds, or else subscribes
 * that entry method to NetStatusChangedEvent and waits. The entry method subscribes a response
 * handler and sends the request. The response handler unsubscribes itself, parses the first row of
 * the returned Table, updates the bank and the inventories, and opens a result popup. Fields such
 * as is10Lottery, ExchangeBtnNum, exchangeItemId and fishGiftId carry the player's choice from the
 * click to the later request. The exchange slots can only be used after InitRandomExchangeItems
 * has filled exchangeItemDataList with seven entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using MobileClient;
using ClientProvider;
using UnityEngine.UI;
using GameProto;
using DataFormat;
using SmoothMoves;
using Swrve.Messaging;

/// <summary>
/// The inspector references must be assigned before the object is enabled, because OnEnable and
/// Start write to fishCount straight away and the draw handlers toggle disableTouchLayer.
/// </summary>
public class CSLottery : MonoBehaviour {

    
    //uGUI Port
    [Header("uGUI Port Variables")]
    public StoreExchangeList exchangeScrollList; //scrollview for all the exchange items
    /// <summary>
    /// Refreshed from Bank.Fishs in OnEnable, in Start and, after a short delay, by
    /// RealUpdateFishNum whenever the bank notifies a change.
    /// </summary>
    public Text fishCount; //current amount of fish you have
    /// <summary>
    /// Turned on when a draw request is sent and again when a draw succeeds. ShowLotteryResult
    /// turns it off after the animation, so a second draw can't start mid-sequence.
    /// </summary>
    public Transform disableTouchLayer; //when lottery is selected, this layer prevents user input
    
    
    
    //WIP
    [Header("WIP Variables")]
    private List<ExchangeItem> _exchangeListData = new List<ExchangeItem>();

    //Other Vars
    [Header("Other Variables")]
    public BoneAnimation CatAnim;
    /// <summary>
    /// Prefab for the exchange and fish-gift result popup. OnExchange and OnClickBuyFishGiftbtn
    /// instantiate it into TheExchangeResult.
    /// </summary>
    public GameObject ObjExchangeResult;
    /// <summary>
    /// Error popup prefab. It is created with message 5 when the weapon package is full and with
    /// message 6 when the server sends a wrong exchange list.
    /// </summary>
    public GameObject ObjNinjaWarError;
    /// <summary>
    /// Prefab for the draw result popup, instantiated by ShowLotteryResult.
    /// </summary>
    public GameObject ObjLotteryResult;
    /// <summary>
    /// Coin effect prefab that AddCatCoinSprite spawns at the cat's "run" bone.
    /// </summary>
    public GameObject ObjCatCoinSprite;

    /// <summary>
    /// Live result popup. The lottery, exchange and gift handlers destroy the previous instance
    /// before creating a new one, so only one of each is open at a time.
    /// </summary>
    private GameObject TheExchangeResult;
    private GameObject TheNinjaWarError;
    /// <summary>
    /// Holds the current draw popup between draws, so the next ShowLotteryResult can destroy it
    /// first.
    /// </summary>
    private GameObject TheLotteryResult;
    /// <summary>
    /// The coin sprite self-destructs 0.8 s after creation. AddCatCoinSprite also destroys any
    /// earlier one still alive.
    /// </summary>
    private GameObject TheCatCoinSprite;

    /// <summary>
    /// Set to 1 or 2 by ClickBuyFishGift1/2 and sent as a byte in the BuyFish request.
    /// </summary>
    private int fishGiftId;
    /// <summary>
    /// Set by a ClickExchangeItemBtn handler just before ClickExchangebtn. ExchangeEntry reads it,
    /// possibly only after a reconnect, so a second slot click made while waiting replaces the
    /// choice.
    /// </summary>
    private int exchangeItemId;
    /// <summary>
    /// Zero-based exchange slot index (0–6), sent as a byte alongside exchangeItemId.
    /// </summary>
    private int ExchangeBtnNum;
    private TableManager tableMgr;
    /// <summary>
    /// Loaded in Awake. Start reads records 1 and 2 from it into fishBamboo and fishMaple.
    /// </summary>
    private FishPackageTable Fishtable;
    private FishPackage fishBamboo;
    private FishPackage fishMaple;
    /// <summary>
    /// Rebuilt on every slot click from the slot's item id. Its NeedFish value is compared with
    /// Bank.Fishs to decide between the buy dialog and the exchange request.
    /// </summary>
    private FishConversionLocalizationWrapper ItemFishCost;
    private FishConversionTable ItemFishCostTable;
    private ItemTable itemtable;
    private ItemLocalizationWrapper item;
    /// <summary>
    /// Replaced by the server list in InitRandomExchangeItems. OnExchange overwrites entries 0–6 in
    /// place, so the list must already hold seven entries by then.
    /// </summary>
    private List<ExchangeItemData> exchangeItemDataList =new List<ExchangeItemData>();
    /// <summary>
    /// Filled by OnLotteryEntry (one entry) or On10LotteryEntry (ten entries). ShowLotteryResult
    /// reads it 2.3 s later.
    /// </summary>
    private List<LotteryItemData> lotteryItemDataList=new List<LotteryItemData>(); 
  
    /// <summary>
    /// Chooses which request BeforeLotteryEntry sends, and is passed to the result popup so it can
    /// lay out one or ten results.
    /// </summary>
    private bool is10Lottery=false;

    static Action<bool> bkn;
    static Action<bool> bko;
    // Use this for initialization
    // making the awake load the necessary tables for the shop
    void Awake()
    {
        // Caches the tables that Start and the exchange handlers read. Unity runs Awake before
        // Start, so Fishtable is ready when Start looks up records.
        tableMgr = SystemEnv.GetInstance().GetManager<TableManager>();
        Fishtable = tableMgr.GetTable<FishPackageTable>();
        ItemFishCostTable = tableMgr.GetTable<FishConversionTable>();
        itemtable = tableMgr.GetTable<ItemTable>();
    }

    void OnEnable()
    {
        // Runs on every re-activation, so the label is correct even if the fish count changed
        // while the screen was hidden.
        fishCount.text = (Convert.ToString(PublicHolder.Instance.GlobalData.Bank.Fishs));
    }

    void Start()
    {
        // Resets the exchange list to its first item each time the component starts.
        exchangeScrollList.ScrollToIndex(0);
        
        fishCount.text = (Convert.ToString(PublicHolder.Instance.GlobalData.Bank.Fishs));
        fishBamboo = Fishtable.GetRecordByKey(1);
        fishMaple = Fishtable.GetRecordByKey(2);
        // Registers for bank change notifications. The matching DelNotify call is in
        // ClickCloseLotteryInterface.
        PublicHolder.Instance.GlobalData.Bank.AddNotify(UpdateFishNum);
        // Starts the idle loop: the first CatMoe runs after 2 s and then every 5 s.
        PlayCatMoeAnim();
    }
	

	// Update is called once per frame
    void Update()
    {
    }

    public void ClickCloseLotteryInterface()
    {
        // isBtnNotWork is the shared debounce flag that DisableBtn sets for the given number of
        // seconds. While it is set, the click is ignored entirely.
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        PublicHolder.Instance.GlobalData.Bank.DelNotify(UpdateFishNum);
        CSBtnManager.singleBtnManager.DisableBtn(0.5f);

  
        // After hiding the lottery screen, re-activates the dragon object if one exists, otherwise
        // the character object. Only one of them is restored.
        CSBtnManager.singleBtnManager.hideLotteryInterface();
        if ((CSBtnManager.singleBtnManager.theObjDragon != null))
        {
            CSBtnManager.singleBtnManager.theObjDragon.gameObject.SetActive(true);
        }
        else if (CSBtnManager.singleBtnManager.theObjCharacter != null)
        {
            CSBtnManager.singleBtnManager.theObjCharacter.gameObject.SetActive(true);
        }
        else if (!PublicHolder.Instance.GlobalData.isLotteryOnMenu)
        {
        }
    }

    public void ClickLotteryBtn()
    {


        // Draws are allowed only while the weapon list is below the package capacity. For example,
        // with 20 weapons and a capacity of 20, the error popup with message 5 appears instead.
        if (PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Count < PublicHolder.Instance.GlobalData.weaponPackageNum)
        {
            // One draw needs at least 30 fish. At 29 fish the buy dialog opens and no request is
            // sent.
            if (PublicHolder.Instance.GlobalData.Bank.Fishs < 30)
            {
                CSBtnManager.singleBtnManager.ShowBuyCoin(3);
            }
            else
            {
                if (CSBtnManager.singleBtnManager.isBtnNotWork)
                {
                    return;
                }
                // A 3 s lock covers the request round trip and the start of the animation, so
                // repeated taps don't queue extra draws.
                CSBtnManager.singleBtnManager.DisableBtn(3f);
                // Tags the draw size for the social share context before the request goes out.
                SocialManager.PhotoShareContext = "lotto_1";
                AfterClickLotteryBtn(false);
            }
        }
        else
        {
            // Creates a new error popup under altCanvas at unit scale. Zeroing anchoredPosition
            // and both offsets places it exactly on its anchors with no margin.
            TheNinjaWarError = (GameObject)Instantiate(ObjNinjaWarError);
            TheNinjaWarError.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
            TheNinjaWarError.transform.localScale = Vector3.one;
            RectTransform theTransform = TheNinjaWarError.GetComponent<RectTransform>();
            theTransform.anchoredPosition = Vector3.zero;
            theTransform.offsetMin = Vector2.zero;
            theTransform.offsetMax = Vector2.zero;
            TheNinjaWarError.GetComponent<CsNinjaWarError>().ShowErrorMessage(5);
        }
    }
    public void Click10LotteryBtn()
    {
        if (PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Count < PublicHolder.Instance.GlobalData.weaponPackageNum)
        {
            // Ten draws need at least 298 fish, checked the same way as the single draw.
            if (PublicHolder.Instance.GlobalData.Bank.Fishs < 298)
            {
                CSBtnManager.singleBtnManager.ShowBuyCoin(3);
            }
            else
            {
                if (CSBtnManager.singleBtnManager.isBtnNotWork)
                {
                    return;
                }
                // Same 3 s lock and chain as the single draw. Only the share tag and the
                // is10Lottery flag differ.
                CSBtnManager.singleBtnManager.DisableBtn(3f);
                SocialManager.PhotoShareContext = "lotto_10";
                AfterClickLotteryBtn(true);
            }
        }
        else
        {
            TheNinjaWarError = (GameObject)Instantiate(ObjNinjaWarError);
            TheNinjaWarError.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
            TheNinjaWarError.transform.localScale = Vector3.one;
            RectTransform theTransform = TheNinjaWarError.GetComponent<RectTransform>();
            theTransform.anchoredPosition = Vector3.zero;
            theTransform.offsetMin = Vector2.zero;
            theTransform.offsetMax = Vector2.zero;
            TheNinjaWarError.GetComponent<CsNinjaWarError>().ShowErrorMessage(5);
        }
    }

    /// <summary>
    /// Records the draw size, then either continues at once or waits for the network. If the
    /// heartbeat fails, queued packets are cleared and EnableServer(false) is called, and
    /// BeforeLotteryEntry runs later when NetStatusChangedEvent reports the outcome.
    /// </summary>
    private void AfterClickLotteryBtn(bool _is10Lottery)
    {
        is10Lottery = _is10Lottery;
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            // Removing the handler before adding it keeps one subscription even if the player taps
            // again while the first wait is pending.
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeLotteryEntry;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += BeforeLotteryEntry;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            BeforeLotteryEntry(true);
        }
    }

    /// <summary>
    /// Unsubscribes itself first, so a later status change can't trigger a second draw. When
    /// isSuccess is false, only the wait circle is hidden and no request is sent.
    /// </summary>
    private void BeforeLotteryEntry(bool isSuccess)
    {
        // The flag is set whether or not the connection succeeded.
        PublicHolder.Instance.GlobalData.isNeedReadSystemActivity = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeLotteryEntry;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess == true)
        {
            // Blocks input from the moment the request goes out. Both draw handlers clear it and
            // set it again on success, and ShowLotteryResult then hides it.
            disableTouchLayer.gameObject.SetActive(true);
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            // Each draw size uses its own callback event and server request. Both use the same
            // remove-then-add guard against double subscription.
            if (!is10Lottery)
            {
                PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithFish_Event -= OnLotteryEntry;
                PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithFish_Event += OnLotteryEntry;
                PublicHolder.Instance.GlobalData.client.GoodLuckWithFish(PublicHolder.Instance.GlobalData.myId, true);
            }
            else
            {
                PublicHolder.Instance.NetworkCallback.Callback_GoodLuckMultiplyTenWithFish_Event -= On10LotteryEntry;
                PublicHolder.Instance.NetworkCallback.Callback_GoodLuckMultiplyTenWithFish_Event += On10LotteryEntry;
                PublicHolder.Instance.GlobalData.client.GoodLuckMultiplyTenWithFish(PublicHolder.Instance.GlobalData.myId, true);
            }

        }
    }

    /// <summary>
    /// Handles the single-draw reply. Row 0 holds: [0] result code (0 means success), [1] fish
    /// balance, [2] item id, [3] item count, [4] weapon instance id, [5] new total of the item. The
    /// handler unsubscribes itself first, so a stale reply can't run it twice.
    /// </summary>
    private void OnLotteryEntry(bool isSuccess, Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithFish_Event -= OnLotteryEntry;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        disableTouchLayer.gameObject.SetActive(false);
        Debug.LogWarning(tab);
        if (isSuccess && tab != null)
        {
            int tempNum = -1;
            // A result code that can't be parsed becomes -1, which skips the success branch.
            if (!int.TryParse(tab.Value[0][0], out tempNum))
            {
                tempNum = -1;
            }

            // The fish balance is applied before the result code is checked, so a non-zero code
            // still updates the fish count.
            PublicHolder.Instance.GlobalData.Bank.ResetFish(tab.Value[0][1]);

            if (tempNum == 0)
            {
                int deltaOfSC1 = 0; 
                int.TryParse(tab.Value[0][1], out deltaOfSC1);
                deltaOfSC1 -= (int)PublicHolder.Instance.GlobalData.Bank.Fishs;

                int deltaOfHC1 = 0;
                int deltaOfSC2 = 0;
                ((Component)disableTouchLayer).gameObject.SetActive(true);
                lotteryItemDataList.Clear();
                LotteryItemData tempdata = new LotteryItemData();
                uint tempItemid = 0;
                uint templeftcount = 0;
                ulong templeftItem = 0;
                // Each unparsable field falls back to 0. An item id of 0 then falls through to the
                // treasure branch.
                if (!uint.TryParse(tab.Value[0][2], out tempItemid))
                {
                    tempItemid = 0;
                }
                if (!uint.TryParse(tab.Value[0][3], out templeftcount))
                {
                    templeftcount = 0;
                }
                if (!ulong.TryParse(tab.Value[0][4], out templeftItem))
                {
                    templeftItem = 0;
                }
                int numOfResult = 0;
                int numOfAccount = 0;
                int.TryParse(tab.Value[0][5], out numOfAccount);
                tempdata.itemId = tempItemid;
                tempdata.itemCount = templeftcount;
                tempdata.weaponInst = templeftItem;
                // Item id 1 updates jades and id 2 updates coins, both from the total in field 5.
                // For example, with 100 jades and a field value of "130", deltaOfHC1 is 30 and the
                // jade balance becomes 130.
                if (tempItemid == 1u)
                { 
                    deltaOfHC1 = numOfAccount - (int)PublicHolder.Instance.GlobalData.Bank.Jades;

                    PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][5], true);
                }
                else if (tempItemid == 2u)
                {
                    deltaOfSC2 = numOfAccount - (int)PublicHolder.Instance.GlobalData.Bank.Coins;
                    PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][5], true);
                }
                else if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect((int)tempItemid))
                {
                    // A weapon counts as one item and is queued in list_BanWeaponTemp together
                    // with its server instance id.
                    numOfResult = 1;
                    PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Add(new BanWeaponTemp((int)tempItemid, 1, templeftItem));
                }
                else
                {
                    // Treasure quantity is the new total minus the amount held before the reset.
                    // For example, holding 2 with a field value of "5" gives numOfResult 3.
                    numOfResult = numOfAccount - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount((TreasureName)((int)tempItemid));
                    PublicHolder.Instance.GlobalData.Treasure.Reset((TreasureName)(int)tempItemid, tab.Value[0][5]);
                }
                lotteryItemDataList.Add(tempdata);

                // Animation timeline from the reply: pull at 0 s, run at 0.8 s, coin sprite and
                // roll sound at 1.4 s, cat sound at 1.8 s, result popup at 2.3 s. Invoke looks
                // methods up by name, so renaming any of them silently breaks the sequence.
                PlayCatPullAnim();
                Invoke("PlayCatAnim", 0.8f);
                Invoke("AddCatCoinSprite", 1.4f);
                PublicHolder.Instance.GlobalData.Logger("lottery itemlist count is" + lotteryItemDataList.Count, false);
                PublicHolder.Instance.GlobalData.Logger("lottery item1's id is" + (int)lotteryItemDataList[0].itemId, false);
                PublicHolder.Instance.GlobalData.Logger("lottery item1's count is" + (int)lotteryItemDataList[0].itemCount, false);
                Invoke("ShowLotteryResult", 2.3f);
                Invoke("PlayCatAudio", 1.8f);
                Invoke("PlayRollAudio", 1.4f);
                // Starts as the numeric id. TryGetValue replaces it with the database entry when
                // the id is present there.
                string tempItemid_string = tempItemid + string.Empty; //need to put a string to force key lookup
                IDToEnglishDatabase.database.TryGetValue((int)tempItemid, out tempItemid_string);
                Dictionary<string, string> dicDataField;
                Dictionary<string, string> eventDictionary = new Dictionary<string, string>()
                {
                    {"event", "transaction"},
                    {"event_type", "use_lotto_1"},
	                {"event_subtype", "fish_lotto"},
                    {"item_gained", tempItemid_string + string.Empty},
                    {"item_gained_qty", numOfResult + string.Empty}
                };
                dicDataField = eventDictionary;
                // Analytics keys by item: jades go under hc1_change, coins (deltaOfSC2) under
                // sc1_change, and the fish difference under sc2_change only when it isn't zero.
                if (tempItemid == 1u)
                {
                    dicDataField.Add("hc1_change", deltaOfHC1 + string.Empty);
                }
                else if (tempItemid == 2u)
                {
                    dicDataField.Add("sc1_change", deltaOfSC2 + string.Empty);
                }
                if (deltaOfSC1 != 0)
                {
                    dicDataField.Add("sc2_change", deltaOfSC1 + string.Empty);
                }
                // The event name and dictionary are sent through the Swrve SDK as one named event
                // per single draw.
                SwrveComponent.Instance.SDK.NamedEvent("transaction.lotto.fish_lotto.1", dicDataField);

                // Each single draw advances the Play Games achievement by one step. The ten-draw
                // handler advances it by ten.
                GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("FISHING_AROUND_ACHIEVEMENT_ID", 1, (bool success) =>
                {
                    Debug.Log("Incremented 'Fishing Around' achievement by 1 with output: " + success.ToString());
                });
            }
            else
            {
                // A non-zero result code only logs. The fish balance was already reset above, and
                // the touch layer stays off.
                PublicHolder.Instance.GlobalData.Logger(" exception on lottery", false);
            }
        }
        // Runs on every reply, including failures, so the notification badges always follow the
        // latest server state.
        CSBtnManager.singleBtnManager.RefreshFishLotteryNotifications();
    }

    /// <summary>
    /// Handles the ten-draw reply. After the result code [0] and fish balance [1], there are ten
    /// four-field records starting at index 2: id at i*4+2, count at i*4+3, instance at i*4+4, new
    /// total at i*4+5. For example, record i=3 uses fields 14–17, and the last record uses 38–41,
    /// so the row needs at least 42 fields.
    /// </summary>
    private void On10LotteryEntry(bool isSuccess, Table tab)
    {
        PublicHolder.Instance.GlobalData.Logger(" on 10 lottery entry " + isSuccess.ToString() + " tab is " + tab, false);
        PublicHolder.Instance.NetworkCallback.Callback_GoodLuckMultiplyTenWithFish_Event -= On10LotteryEntry;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        disableTouchLayer.gameObject.SetActive(false);
        if (isSuccess && tab != null)
        {
            int tempNum = -1;
            if (!int.TryParse(tab.Value[0][0], out tempNum))
            {
                tempNum = -1;
            }

            PublicHolder.Instance.GlobalData.Bank.ResetFish(tab.Value[0][1]);
            if (tempNum == 0)
            {

                // Blocks input again until ShowLotteryResult. The list is cleared so that only
                // this batch's ten results are shown.
                disableTouchLayer.gameObject.SetActive(true);
                lotteryItemDataList.Clear();
                int deltaOfHC1 = 0;
                int deltaOfSC2 = 0;
                for (int i = 0; i < 10; i++)
                {
                    LotteryItemData tempdata = new LotteryItemData();
                    uint tempItemid = 0;
                    uint templeftcount = 0;
                    ulong templeftItem = 0;
                    if (!uint.TryParse(tab.Value[0][i * 4 + 2], out tempItemid))
                    {
                        tempItemid = 0;
                    }
                    if (!uint.TryParse(tab.Value[0][i * 4 + 3], out templeftcount))
                    {
                        templeftcount = 0;
                    }
                    if (!ulong.TryParse(tab.Value[0][i * 4 + 4], out templeftItem))
                    {
                        templeftItem = 0;
                    }
                    tempdata.itemId = tempItemid;
                    tempdata.itemCount = templeftcount;
                    tempdata.weaponInst = templeftItem;
                    if (tempItemid == 1u)
                    {
                        // leftHc starts at the current jade count, so an unparsable total yields a
                        // delta of 0. Deltas add up across records because the bank is reset after
                        // each one. For example, with 100 jades, a record total of 110 and then
                        // one of 125, deltaOfHC1 ends at 25.
                        int leftHc = (int)PublicHolder.Instance.GlobalData.Bank.Jades;
                        int.TryParse( tab.Value[0][i*4+5], out leftHc);
                        int deltaHc = leftHc - (int)PublicHolder.Instance.GlobalData.Bank.Jades;

                        deltaOfHC1 += deltaHc;

                        PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][i * 4 + 5], true);
                    }
                    else if (tempItemid == 2u)
                    {
                        // Coins follow the same rule, starting from the current balance. For
                        // example, 500 coins followed by totals of 550 and 600 gives deltaOfSC2 =
                        // 100.
                        int leftSc = (int)PublicHolder.Instance.GlobalData.Bank.Coins;
                        int.TryParse(tab.Value[0][i * 4 + 5], out leftSc);
                        int deltaSc = leftSc - (int)PublicHolder.Instance.GlobalData.Bank.Coins;
                        deltaOfSC2 += deltaSc;

                        PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][i * 4 + 5], true);
                    }
                    else if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect((int)tempItemid))
                    {
                        // Each weapon record adds its own temp entry, so two weapons in one batch
                        // add two entries.
                        PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Add(new BanWeaponTemp((int)tempItemid, 1, templeftItem));
                    }
                    else
                    {
                        // Treasure totals are set directly from each record. Unlike the single
                        // draw, no per-record quantity is computed here.
                        PublicHolder.Instance.GlobalData.Treasure.Reset((TreasureName)((int)tempItemid), tab.Value[0][i * 4 + 5]);
                    }
                    lotteryItemDataList.Add(tempdata);
                }

                // Same timed sequence as the single draw, driven by the shared
                // lotteryItemDataList.
                PlayCatPullAnim();
                Invoke("PlayCatAnim", 0.8f);
                Invoke("AddCatCoinSprite", 1.4f);
                PublicHolder.Instance.GlobalData.Logger("lottery itemlist count is" + lotteryItemDataList.Count, false);
                PublicHolder.Instance.GlobalData.Logger("lottery item1's id is" + (int)lotteryItemDataList[0].itemId, false);
                PublicHolder.Instance.GlobalData.Logger("lottery item1's count is" + (int)lotteryItemDataList[0].itemCount, false);
                Invoke("ShowLotteryResult", 2.3f);
                Invoke("PlayCatAudio", 1.8f);
                Invoke("PlayRollAudio", 1.4f);
                Dictionary<string, string> eventDictionary = new Dictionary<string, string>()
                {
                    {"event", "transaction"},
                    {"event_type", "use_lotto_10"},
	                {"event_subtype", "fish_lotto"}
                };

                // Adds item_1_gained through item_10_gained with the English name when known. The
                // quantities are the server-sent counts from field i*4+3.
                for (int i = 0; i < lotteryItemDataList.Count; i++)
                {
                    string tempItemid_string = lotteryItemDataList[i].itemId + string.Empty; //need to put a string to force key lookup
                    IDToEnglishDatabase.database.TryGetValue((int)lotteryItemDataList[i].itemId, out tempItemid_string);
                    eventDictionary.Add("item_" + (i + 1) + "_gained", tempItemid_string);
                    eventDictionary.Add("item_" + (i + 1) + "_gained_qty", lotteryItemDataList[i].itemCount + string.Empty);
                }
                // Currency changes are added only when non-zero. This event has no fish-change
                // field.
                if (deltaOfHC1 != 0)
                {
                    eventDictionary.Add("hc1_change", deltaOfHC1 + string.Empty);
                }
                if (deltaOfSC2 != 0)
                {
                    eventDictionary.Add("sc1_change", deltaOfSC2 + string.Empty);
                }
                SwrveComponent.Instance.SDK.NamedEvent("transaction.lotto.fish_lotto.10", eventDictionary);

                // Ten draws advance the same achievement by 10 steps in one call.
                GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("FISHING_AROUND_ACHIEVEMENT_ID", 10, (bool success) =>
                {
                    Debug.Log("Incremented 'Fishing Around' achievement by 10 with output: " + success.ToString());
                });
            }
            else
            {
                PublicHolder.Instance.GlobalData.Logger(" exception on lottery", false);
            }
        }
        CSBtnManager.singleBtnManager.RefreshFishLotteryNotifications();
    }

    /// <summary>
    /// Called by name through Invoke 1.8 s into the draw sequence.
    /// </summary>
    private void PlayCatAudio()
    {
        CSAudioControl.singleAudio.PlayCat();
    }

    /// <summary>
    /// The roll sound starts at 1.4 s, and ShowLotteryResult stops it at 2.3 s.
    /// </summary>
    private void PlayRollAudio()
    {
        CSAudioControl.singleAudio.PlayAu_ResultGetScore();
    }

    /// <summary>
    /// Closes the draw sequence: releases the input lock and stops the roll sound. If the list is
    /// non-empty, it replaces the previous popup with a new one under this object's grandparent.
    /// With an empty list, only the lock and the sound are handled.
    /// </summary>
    private void ShowLotteryResult()
    {
        ((Component)disableTouchLayer).gameObject.SetActive(false);
        CSAudioControl.singleAudio.StopAu_ResultGetScore();
        if (lotteryItemDataList.Count > 0)
        {
            if (TheLotteryResult != null)
            {
                Destroy(TheLotteryResult);
            }
            TheLotteryResult =(GameObject)Instantiate(ObjLotteryResult);
            // Parented to transform.parent.parent, so this object must sit at least two levels
            // below a parent.
            TheLotteryResult.transform.SetParent(transform.parent.parent);
            TheLotteryResult.transform.localScale = Vector3.one;
            RectTransform theTransform = TheLotteryResult.GetComponent<RectTransform>();
            theTransform.anchoredPosition = Vector3.zero;
            theTransform.offsetMin = Vector2.zero;
            theTransform.offsetMax = Vector2.zero;
            // The popup receives the result list, this transform and the draw-size flag. The list
            // object is shared, not rebuilt, so the next draw's Clear empties the same list.
            TheLotteryResult.GetComponent<CSLotteryResult>().ShowLottery(lotteryItemDataList, transform,is10Lottery);
            if (gameObject != null)
            {
            // Moves the cat to z = -45 while the result is shown. ChangeCatBack restores z = -1.
            ChangeCatForward();
            }
        }
    }

    /// <summary>
    /// Spawns the coin effect under this object at the world position of the cat's "run" bone, then
    /// schedules its destruction 0.8 s later.
    /// </summary>
    private void AddCatCoinSprite()
    {
        if (TheCatCoinSprite != null)
        {
            Destroy(TheCatCoinSprite);
        }
        TheCatCoinSprite = (GameObject)Instantiate(ObjCatCoinSprite);
        TheCatCoinSprite.transform.SetParent(transform);
        TheCatCoinSprite.transform.localScale = Vector3.one;
        RectTransform theTransform = TheCatCoinSprite.GetComponent<RectTransform>();
        theTransform.position = CatAnim.GetBoneTransform("run").position;
        Destroy(TheCatCoinSprite, 0.8f);
    }

    /// <summary>
    /// Stops the idle clip, plays "pull" and cancels any pending CatMoe, so the 5 s idle loop can't
    /// interrupt the draw. The loop restarts only through PlayCatMoeAnim.
    /// </summary>
    public void PlayCatPullAnim()
    {
        ((Component)CatAnim).GetComponent<Animation>().Stop("moe");
        ((Component)CatAnim).GetComponent<Animation>().Play("pull");
        CancelInvoke("CatMoe");
    }

    public void ClickRewordBtn()
    {
    }

    public void ClickFishGiftbtn()
    {
    }

    /// <summary>
    /// Exchange request chain. It uses the item id and slot number that the slot handler stored
    /// just before. It has the same 0.5 s lock and the same heartbeat fallback as the lottery.
    /// </summary>
    public void ClickExchangebtn()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(.5f);
        Debug.Log(exchangeItemId);
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            // Guarded subscription: if the player taps again while waiting for the network,
            // ExchangeEntry is still subscribed only once.
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ExchangeEntry;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += ExchangeEntry;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            ExchangeEntry(true);
        }

    }

    /// <summary>
    /// Unsubscribes itself, then on success sends the slot index as a byte and the item id as a
    /// uint. On failure it only hides the wait circle.
    /// </summary>
    private void ExchangeEntry(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ExchangeEntry;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess == true)
        {
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_CT_ExchangeItemByFish_Event -= OnExchange;
            PublicHolder.Instance.NetworkCallback.Callback_CT_ExchangeItemByFish_Event += OnExchange;
            PublicHolder.Instance.GlobalData.Logger(" exchange entry with btn num  " + ExchangeBtnNum.ToString()+" item id is"+exchangeItemId.ToString(), false);
            PublicHolder.Instance.GlobalData.client.CT_ExchangeItemByFish(PublicHolder.Instance.GlobalData.myId, (byte)ExchangeBtnNum, (uint)exchangeItemId, true);

        }
    }

    /// <summary>
    /// Handles the exchange reply. The fields are: [0] result code, [1] fish left, [2] received
    /// item id, [3] instance id, then seven three-field slots from index 4 (item id at 4+3i, cost
    /// at 5+3i, remaining count at 6+3i). The last slot uses fields 22–24, so the row needs at
    /// least 25 fields.
    /// </summary>
    private void OnExchange(bool isSuccess, Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_CT_ExchangeItemByFish_Event -= OnExchange;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.GlobalData.Logger(" on exchange " + isSuccess.ToString() + " tab is " + tab, false);
        if (isSuccess && tab != null)
        {
            int tempNum = -1;
            if (!int.TryParse(tab.Value[0][0], out tempNum))
            {
                tempNum = -1;
            }
            if (tempNum == 0)
            {
                int deltaOfSC2 = 0;
                int fishleft = 0;
                int.TryParse(tab.Value[0][1], out fishleft);
                // The delta is taken before ResetFish, so it is the fish spent. For example, 500
                // fish before and "380" in the reply gives -120.
                deltaOfSC2 = fishleft - (int)PublicHolder.Instance.GlobalData.Bank.Fishs;

                PublicHolder.Instance.GlobalData.Bank.ResetFish(tab.Value[0][1]);
                int resultItemID = 0;
                if (!int.TryParse(tab.Value[0][2], out resultItemID))
                {
                    resultItemID = 0;
                }
                ulong resultItemInst = 0;
                // The item is granted only when the instance id parses. Then a valid weapon id
                // goes to BanUIController and any other id adds one treasure. An unparsable
                // instance id grants nothing locally.
                if (!ulong.TryParse(tab.Value[0][3], out resultItemInst))
                {
                    resultItemInst = 0;
                }
                else if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect( resultItemID))
                {
                    BanUIController.Instance.AddWeapon(resultItemInst, resultItemID, 1);
                }
                else
                {
                    PublicHolder.Instance.GlobalData.Treasure.AddTreasure((TreasureName)resultItemID, 1);
                }

                // Reads the item id of every slot (fields 4, 7, …, 22). These are used below to
                // find the slot matching the received item.
                int leftItemId0 = 0;
                if (!int.TryParse(tab.Value[0][4], out leftItemId0))
                {
                    leftItemId0 = 0;
                }
                int leftItemId1 = 0;
                if (!int.TryParse(tab.Value[0][7], out leftItemId1))
                {
                    leftItemId1 = 0;
                }
                int leftItemId2 = 0;
                if (!int.TryParse(tab.Value[0][10], out leftItemId2))
                {
                    leftItemId2 = 0;
                }
                int leftItemId3 = 0;
                if (!int.TryParse(tab.Value[0][13], out leftItemId3))
                {
                    leftItemId3 = 0;
                }
                int leftItemId4 = 0;
                if (!int.TryParse(tab.Value[0][16], out leftItemId4))
                {
                    leftItemId4 = 0;
                }
                int leftItemId5 = 0;
                if (!int.TryParse(tab.Value[0][19], out leftItemId5))
                {
                    leftItemId5 = 0;
                }
                int leftItemId6 = 0;
                if (!int.TryParse(tab.Value[0][22], out leftItemId6))
                {
                    leftItemId6 = 0;
                }

                // Each slot whose id equals the received item overwrites leftItemCount with that
                // slot's remaining count (fields 6, 9, …, 24), so the last matching slot wins.
                // With no match, the count stays 0.
                int leftItemCount = 0;
                if (resultItemID==leftItemId0&&!int.TryParse(tab.Value[0][6], out leftItemCount))
                {
                    leftItemCount = 0;
                }
                if (resultItemID==leftItemId1&&!int.TryParse(tab.Value[0][9], out leftItemCount))
                {
                    leftItemCount = 0;
                }
                if (resultItemID==leftItemId2 && !int.TryParse(tab.Value[0][12], out leftItemCount))
                {
                    leftItemCount = 0;
                }
                if (resultItemID==leftItemId3 && !int.TryParse(tab.Value[0][15], out leftItemCount))
                {
                    leftItemCount = 0;
                }
                if (resultItemID==leftItemId4 && !int.TryParse(tab.Value[0][18], out leftItemCount))
                {
                    leftItemCount = 0;
                }
                if (resultItemID==leftItemId5 && !int.TryParse(tab.Value[0][21], out leftItemCount))
                {
                    leftItemCount = 0;
                }
                if (resultItemID==leftItemId6 && !int.TryParse(tab.Value[0][24], out leftItemCount))
                {
                    leftItemCount = 0;
                }
                // Replaces any open exchange popup with a new one that shows the received item
                // with a quantity of 1.
                if (TheExchangeResult != null)
                {
                    Destroy(TheExchangeResult);
                }
                TheExchangeResult = (GameObject)Instantiate(ObjExchangeResult);
                TheExchangeResult.transform.SetParent(transform.parent.parent);
                TheExchangeResult.transform.localScale = Vector3.one;
                RectTransform theTransform = TheExchangeResult.GetComponent<RectTransform>();
                theTransform.anchoredPosition = Vector3.zero;
                theTransform.offsetMin = Vector2.zero;
                theTransform.offsetMax = Vector2.zero;
                TheExchangeResult.GetComponent<CSLotteryResult>().ShowExchangeReword((uint)resultItemID, 1, transform);
                Dictionary<string, string> eventDictionary;
                if (resultItemID != -1)
                {
                    // Analytics are sent only for ids below 400 or above 500. For example, 450 is
                    // skipped while 399 and 501 are reported. The name is read with the indexer,
                    // not TryGetValue.
                    if ((resultItemID<400)||(resultItemID>500))
                    {
                        Dictionary<string, string> eventDictionary2 = new Dictionary<string, string>()
                        {
                            {"event", "transaction"},
                            {"event_type", "purchase_item"},
	                        {"event_subtype", "fish_lotto"},
	                        {"sc1_change", "0"},
	                        {"sc2_change", deltaOfSC2.ToString()},
	                        {"item_gained", IDToEnglishDatabase.database[resultItemID].ToString()},
	                        {"item_gained_qty", "1"},
	                        {"item_remaining", leftItemCount.ToString()}
                        }; 
                        eventDictionary = eventDictionary2;
                        SwrveComponent.Instance.SDK.NamedEvent("transaction.purchase_item." + eventDictionary["event_subtype"], eventDictionary);
                    }
                    
                }
                 
                // Refreshes the seven slots in place. Despite the names, left holds the slot's
                // item id and fishGiftID its remaining count. The cost field is parsed only so a
                // failure can be logged.
                uint fishGiftID = 0;
                uint tempCost = 0;
                uint left = 0;
                for (int i = 0; i < 7; i++)
                {
                    ExchangeItemData tempData = new ExchangeItemData();
                    if (!uint.TryParse(tab.Value[0][i * 3 + 4], out left))
                    {
                       PublicHolder.Instance.GlobalData.Logger(" item id is not correct", false);
                        left = 0;
                    }
                    if (!uint.TryParse(tab.Value[0][i * 3 + 5], out tempCost))
                    {
                        PublicHolder.Instance.GlobalData.Logger(" cost fish is not correct", false);
                        tempCost = 0;
                    }
                    if (!uint.TryParse(tab.Value[0][i * 3 + 6], out fishGiftID))
                    {
                        PublicHolder.Instance.GlobalData.Logger(" left count is not correct", false);
                        fishGiftID = 0;
                    }
                    exchangeItemDataList[i].itemId = left;
                    exchangeItemDataList[i].curCount = fishGiftID;
                }
                // Rebuilds the scroll list with the same slot-to-handler mapping as
                // InitRandomExchangeItems. The handlers read exchangeItemDataList by index, so the
                // order must match.
                _exchangeListData.Clear();
                for(int i = 0; i < 7; i++)
                {
                    System.Action clickMethod = null;
                    switch(i)
                    {
                        case 0:
                            clickMethod = ClickExchangeItemBtn1;
                            break;
                        case 1:
                            clickMethod = ClickExchangeItemBtn2;
                            break;
                        case 2:
                            clickMethod = ClickExchangeItemBtn3;
                            break;
                        case 3:
                            clickMethod = ClickExchangeItemBtn4;
                            break;
                        case 4:
                            clickMethod = ClickExchangeItemBtn5;
                            break;
                        case 5:
                            clickMethod = ClickExchangeItemBtn6;
                            break;
                        case 6:
                            clickMethod = ClickExchangeItemBtn7;
                            break;
                        
                    }
                    _exchangeListData.Add(new ExchangeItem(
                        exchangeItemDataList[i],
                        new ItemLocalizationWrapper(itemtable.GetRecordByKey(exchangeItemDataList[i].itemId)),
                        clickMethod
                        ));
                }
                exchangeScrollList.Initialize(_exchangeListData);
                // Shows the lottery screen again after the list has been rebuilt.
                CSBtnManager.singleBtnManager.showLotteryInterface(false);
            }
        }
        // Runs on every reply, even a failed one, so the notification badges reflect the latest
        // server data.
        CSBtnManager.singleBtnManager.RefreshFishLotteryNotifications();
    }

    public void PlayCatAnim()
    {
        ((Component)CatAnim).GetComponent<Animation>().Stop("pull");
        ((Component)CatAnim).GetComponent<Animation>().Play("run");
    }

    /// <summary>
    /// Fills the exchange screen from the server ack. Only errCode 0 is handled; any other code
    /// leaves the list and the screen unchanged.
    /// </summary>
    public void InitRandomExchangeItems(GetRandomExchangeItemsAck _stAck)
    {
        if (_stAck.errCode == 0)
        {

            
            PublicHolder.Instance.GlobalData.Logger("enter the check random list" + _stAck.items.Count.ToString(), false);
            ItemFishCostTable = tableMgr.GetTable<FishConversionTable>();
            // The list is taken over from the ack, so later in-place edits in OnExchange change
            // the ack's list too.
            exchangeItemDataList = _stAck.items;
            CSBtnManager.singleBtnManager.hideNinjaWarInterface();
            _exchangeListData.Clear();
            // Exactly seven items are required. Any other count shows error 6 and destroys this
            // screen. Initialize then still runs with the just-cleared empty list, because Unity's
            // Destroy takes effect at the end of the frame.
            if (exchangeItemDataList.Count == 7)
            {
                for (int i = 0; i < 7; i++)
                {
                    Debug.Log("exchange item count is"+exchangeItemDataList[i].curCount);
                    Debug.Log("exchange itemid is"+(int)exchangeItemDataList[i].itemId);
                    ItemFishCost = new FishConversionLocalizationWrapper(ItemFishCostTable.GetRecordByKey((exchangeItemDataList[i].itemId)));

                    // Binds each slot index to its fixed click handler. The ExchangeItem gets the
                    // slot data, the localized item record and that callback.
                    System.Action clickMethod = null;
                    switch(i)
                    {
                        case 0:
                            clickMethod = ClickExchangeItemBtn1;
                            break;
                        case 1:
                            clickMethod = ClickExchangeItemBtn2;
                            break;
                        case 2:
                            clickMethod = ClickExchangeItemBtn3;
                            break;
                        case 3:
                            clickMethod = ClickExchangeItemBtn4;
                            break;
                        case 4:
                            clickMethod = ClickExchangeItemBtn5;
                            break;
                        case 5:
                            clickMethod = ClickExchangeItemBtn6;
                            break;
                        case 6:
                            clickMethod = ClickExchangeItemBtn7;
                            break;

                    }
                    _exchangeListData.Add(new ExchangeItem(
                        exchangeItemDataList[i],
                        new ItemLocalizationWrapper(itemtable.GetRecordByKey(exchangeItemDataList[i].itemId)),
                        clickMethod
                        ));
                }

            }
            else
            {
                TheNinjaWarError = (GameObject)Instantiate(ObjNinjaWarError);
                TheNinjaWarError.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
                TheNinjaWarError.transform.localScale = Vector3.one;
                RectTransform theTransform = TheNinjaWarError.GetComponent<RectTransform>();
                theTransform.anchoredPosition = Vector3.zero;
                theTransform.offsetMin = Vector2.zero;
                theTransform.offsetMax = Vector2.zero;
                TheNinjaWarError.GetComponent<CsNinjaWarError>().ShowErrorMessage(6);
                if (gameObject != null)
                {
                    Destroy(gameObject);
                }
            }
            exchangeScrollList.Initialize(_exchangeListData);
        }
    }

    /// <summary>
    /// Slot handlers 1–5 share one pattern. They look up the cost by the slot's item id, open the
    /// buy dialog when fish are short, and otherwise store the id and slot number and start
    /// ClickExchangebtn. For example, with NeedFish 120 and 100 fish, the buy dialog opens.
    /// </summary>
    public void ClickExchangeItemBtn1()
    {
        ItemFishCost = new FishConversionLocalizationWrapper(ItemFishCostTable.GetRecordByKey((exchangeItemDataList[0].itemId)));
        if (PublicHolder.Instance.GlobalData.Bank.Fishs < ItemFishCost.NeedFish)
        {
            CSBtnManager.singleBtnManager.ShowBuyCoin(3);
        }
        else
        {
            
            // The id and slot index must be stored before ClickExchangebtn, because ExchangeEntry
            // may read them only after a reconnect.
            SetExchangeItemID((int)exchangeItemDataList[0].itemId);
            ExchangeBtnNum = 0;
            ClickExchangebtn();
        }
    }

    public void ClickExchangeItemBtn2()
    {
        ItemFishCost = new FishConversionLocalizationWrapper(ItemFishCostTable.GetRecordByKey((exchangeItemDataList[1].itemId)));
        if (PublicHolder.Instance.GlobalData.Bank.Fishs < ItemFishCost.NeedFish)
        {
            CSBtnManager.singleBtnManager.ShowBuyCoin(3);
        }
        else
        {
            
            SetExchangeItemID((int)exchangeItemDataList[1].itemId);
            ExchangeBtnNum = 1;
            ClickExchangebtn();
        }
    }

    public void ClickExchangeItemBtn3()
    {
        ItemFishCost = new FishConversionLocalizationWrapper(ItemFishCostTable.GetRecordByKey((exchangeItemDataList[2].itemId)));
        if (PublicHolder.Instance.GlobalData.Bank.Fishs < ItemFishCost.NeedFish)
        {
            CSBtnManager.singleBtnManager.ShowBuyCoin(3);
        }
        else
        {
            
            SetExchangeItemID((int)exchangeItemDataList[2].itemId);
            ExchangeBtnNum = 2;
            ClickExchangebtn();
        }
    }

    public void ClickExchangeItemBtn4()
    {
        ItemFishCost = new FishConversionLocalizationWrapper(ItemFishCostTable.GetRecordByKey((exchangeItemDataList[3].itemId)));
        if (PublicHolder.Instance.GlobalData.Bank.Fishs < ItemFishCost.NeedFish)
        {
            CSBtnManager.singleBtnManager.ShowBuyCoin(3);
        }
        else
        {
            
            SetExchangeItemID((int)exchangeItemDataList[3].itemId);
            ExchangeBtnNum = 3;
            ClickExchangebtn();
        }
    }

    public void ClickExchangeItemBtn5()
    {
        ItemFishCost = new FishConversionLocalizationWrapper(ItemFishCostTable.GetRecordByKey((exchangeItemDataList[4].itemId)));
        if (PublicHolder.Instance.GlobalData.Bank.Fishs < ItemFishCost.NeedFish)
        {
            CSBtnManager.singleBtnManager.ShowBuyCoin(3);
        }
        else
        {
            
            SetExchangeItemID((int)exchangeItemDataList[4].itemId);
            ExchangeBtnNum = 4;
            ClickExchangebtn();
        }
    }

    /// <summary>
    /// Slots 6 and 7 also require free weapon package space, the same gate the lottery uses. A full
    /// package shows error 5 before the cost is checked.
    /// </summary>
    public void ClickExchangeItemBtn6()
    {
        if (PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Count < PublicHolder.Instance.GlobalData.weaponPackageNum)
        {
            ItemFishCost = new FishConversionLocalizationWrapper(ItemFishCostTable.GetRecordByKey((exchangeItemDataList[5].itemId)));
            if (PublicHolder.Instance.GlobalData.Bank.Fishs < ItemFishCost.NeedFish)
            {
                CSBtnManager.singleBtnManager.ShowBuyCoin(3);
            }
            else if (PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Count < PublicHolder.Instance.GlobalData.weaponPackageNum)
            {
                
                SetExchangeItemID((int)exchangeItemDataList[5].itemId);
                ExchangeBtnNum = 5;
                ClickExchangebtn();
            }
            else
            {
                TheNinjaWarError = (GameObject)Instantiate(ObjNinjaWarError);
                TheNinjaWarError.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
                TheNinjaWarError.transform.localScale = Vector3.one;
                RectTransform theTransform = TheNinjaWarError.GetComponent<RectTransform>();
                theTransform.anchoredPosition = Vector3.zero;
                theTransform.offsetMin = Vector2.zero;
                theTransform.offsetMax = Vector2.zero;
                TheNinjaWarError.GetComponent<CsNinjaWarError>().ShowErrorMessage(5);
            }
        }
        else
        {
            TheNinjaWarError = (GameObject)Instantiate(ObjNinjaWarError);
            TheNinjaWarError.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
            TheNinjaWarError.transform.localScale = Vector3.one;
            RectTransform theTransform = TheNinjaWarError.GetComponent<RectTransform>();
            theTransform.anchoredPosition = Vector3.zero;
            theTransform.offsetMin = Vector2.zero;
            theTransform.offsetMax = Vector2.zero;
            TheNinjaWarError.GetComponent<CsNinjaWarError>().ShowErrorMessage(5);
        }
    }

    public void ClickExchangeItemBtn7()
    {
        
        // Same gate as slot 6: capacity first, then fish, then the request with slot index 6.
        if (PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Count < PublicHolder.Instance.GlobalData.weaponPackageNum)
        {
            ItemFishCost = new FishConversionLocalizationWrapper(ItemFishCostTable.GetRecordByKey((exchangeItemDataList[6].itemId)));
            if (PublicHolder.Instance.GlobalData.Bank.Fishs < ItemFishCost.NeedFish)
            {
                CSBtnManager.singleBtnManager.ShowBuyCoin(3);
            }
            else if (PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Count < PublicHolder.Instance.GlobalData.weaponPackageNum)
            {
                SetExchangeItemID((int)exchangeItemDataList[6].itemId);
                ExchangeBtnNum = 6;
                ClickExchangebtn();
            }
            else
            {
                TheNinjaWarError = (GameObject)Instantiate(ObjNinjaWarError);
                TheNinjaWarError.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
                TheNinjaWarError.transform.localScale = Vector3.one;
                RectTransform theTransform = TheNinjaWarError.GetComponent<RectTransform>();
                theTransform.anchoredPosition = Vector3.zero;
                theTransform.offsetMin = Vector2.zero;
                theTransform.offsetMax = Vector2.zero;
                TheNinjaWarError.GetComponent<CsNinjaWarError>().ShowErrorMessage(5);
                
            }
            
        }
        else
        {
            TheNinjaWarError = (GameObject)Instantiate(ObjNinjaWarError);
            TheNinjaWarError.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
            TheNinjaWarError.transform.localScale = Vector3.one;
            RectTransform theTransform = TheNinjaWarError.GetComponent<RectTransform>();
            theTransform.anchoredPosition = Vector3.zero;
            theTransform.offsetMin = Vector2.zero;
            theTransform.offsetMax = Vector2.zero;
            TheNinjaWarError.GetComponent<CsNinjaWarError>().ShowErrorMessage(5);
        }
    }

    /// <summary>
    /// The two gift buttons differ only in the id they store before the shared purchase chain
    /// starts.
    /// </summary>
    public void ClickBuyFishGift1()
    {
        SetFishGiftId(1);
        ClickBuyFishGiftbtn();
    }

    public void ClickBuyFishGift2()
    {
        SetFishGiftId(2);
        ClickBuyFishGiftbtn();
    }

    /// <summary>
    /// Purchase chain with the same 0.5 s lock and heartbeat fallback as the other server actions.
    /// It sends the gift id stored by the button.
    /// </summary>
    public void ClickBuyFishGiftbtn()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(.5f);
        Debug.Log(fishGiftId);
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

    /// <summary>
    /// Unsubscribes itself from the network status event. On success it subscribes the reply
    /// handler and sends BuyFish with the gift id as a byte.
    /// </summary>
    public void ClickBuyFishGiftbtnEntry(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickBuyFishGiftbtnEntry;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess == true)
        {
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_BuyFish_Event -= OnClickBuyFishGiftbtn;
            PublicHolder.Instance.NetworkCallback.Callback_BuyFish_Event += OnClickBuyFishGiftbtn;
            PublicHolder.Instance.GlobalData.client.BuyFish(PublicHolder.Instance.GlobalData.myId, (byte)fishGiftId, true);
        }
    }

    /// <summary>
    /// Handles the purchase reply. The fields are [0] result code, [1] jade balance, [2] fish
    /// balance, [3] item id. The balances are applied only when the row has at least 4 fields, and
    /// before the result code is checked.
    /// </summary>
    private void OnClickBuyFishGiftbtn(bool isSuccess, Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_BuyFish_Event -= OnClickBuyFishGiftbtn;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        // tempNum stays -10 when the call failed or tab is null. That keeps the popup branch below
        // from reading tab, since the branch requires a code of 0.
        int tempNum = -10;
        if (isSuccess && tab != null)
        {
            if (!int.TryParse(tab.Value[0][0], out tempNum))
            {
                tempNum = -10;
            }
            if (tab.FieldCount >= 4)
            {
                PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][1], true);
                PublicHolder.Instance.GlobalData.Bank.ResetFish(tab.Value[0][2]);
            }
        }
        if (tempNum == 0)
        {
            uint tempItemID = 0;
            if (!uint.TryParse(tab.Value[0][3], out tempItemID))
            {
                tempItemID = 0;
            }

            if (TheExchangeResult != null)
            {
                Destroy(TheExchangeResult);
            }
            TheExchangeResult = (GameObject)Instantiate(ObjExchangeResult);
            TheExchangeResult.transform.SetParent(transform.parent.parent);
            TheExchangeResult.transform.localScale = Vector3.one;
            RectTransform theTransform = TheExchangeResult.GetComponent<RectTransform>();
            theTransform.anchoredPosition = Vector3.zero;
            theTransform.offsetMin = Vector2.zero;
            theTransform.offsetMax = Vector2.zero;
            // The popup gets 4 as its first argument and the parsed item id as its second, the
            // reverse of the argument order OnExchange uses.
            TheExchangeResult.GetComponent<CSLotteryResult>().ShowExchangeReword((uint)4, tempItemID, transform);
        }
    }

    /// <summary>
    /// A z of -45 brings the cat in front while a result popup is shown. ChangeCatBack returns it
    /// to -1.
    /// </summary>
    public void ChangeCatForward()
    {
        CatAnim.transform.localPosition = new Vector3(CatAnim.transform.localPosition.x, CatAnim.transform.localPosition.y, -45);
    }
    public void ChangeCatBack()
    {
        // Refreshes every exchange entry before moving the cat back, so the slots show counts
        // updated during the popup.
        exchangeScrollList.UpdateAll();
        CatAnim.transform.localPosition = new Vector3(CatAnim.transform.localPosition.x, CatAnim.transform.localPosition.y, -1);
    }

    public void UpdateFishNum()
    {
        // The label is read 0.1 s after the bank notification. Several notifications within that
        // window each schedule their own refresh.
        Invoke("RealUpdateFishNum", 0.1f);
    }

    private void RealUpdateFishNum()
    {
        PublicHolder.Instance.GlobalData.Logger("updatefishnum", false);
        fishCount.text = PublicHolder.Instance.GlobalData.Bank.Fishs.ToString();
    }

    private void SetExchangeItemID(int _exitemId)
    {
        exchangeItemId = _exitemId;
    }

    private void SetFishGiftId(int _fishGiftId)
    {
        fishGiftId = _fishGiftId;
    }

    public void ClickBuyFishBtn()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        // Opens the fish gift shop through the shared button manager unless the debounce lock is
        // active.
        CSBtnManager.singleBtnManager.ShowBuyFishGift();
    }

    public void PlayCatMoeAnim()
    {
        // The first idle clip plays after 2 s. CatMoe then reschedules itself every 5 s until
        // PlayCatPullAnim cancels it.
        Invoke("CatMoe", 2f);
    }

    private void CatMoe()
    {
        ((Component)CatAnim).GetComponent<Animation>().Play("moe");
        Invoke("CatMoe", 5f);
    }

    /// <summary>
    /// Removes the lottery and exchange handlers so a late server reply can't call into a destroyed
    /// object. The buy-fish handlers remove themselves when they run.
    /// </summary>
    private void OnDestroy()
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeLotteryEntry;
        PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithFish_Event -= OnLotteryEntry;
        PublicHolder.Instance.NetworkCallback.Callback_GoodLuckMultiplyTenWithFish_Event -= On10LotteryEntry;

        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ExchangeEntry;
        PublicHolder.Instance.NetworkCallback.Callback_CT_ExchangeItemByFish_Event -= OnExchange;
    }

}
