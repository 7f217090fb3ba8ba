/*
 * Runs a weapon chest lottery screen. Awake loads cost records from the tables, Start shows the
 * prices and the key layouts, and each buy button checks inventory room and keys or currency
 * before sending one of three draw requests to the server. A request first checks the heartbeat;
 * if the link is down it subscribes to NetStatusChangedEvent, clears queued packages and restarts
 * the server connection, then continues from that callback. Each response handler unsubscribes
 * itself, hides the wait circle, overwrites balances and key counts from the response table, fills
 * weaponList and opens the result panel, sometimes after a hammer reward popup. WeaponLotteryModel
 * is set before every draw and selects the request, the handler and the draw-again cost.
 */
using System.Collections.Generic;
using System.Collections;
using DataFormat;
using MobileClient;
using com.adjust.sdk;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CSWeaponLotteryInterface : MonoBehaviour {

	[HeaderAttribute("uGUI Port Variables")]
	public Text[] lotteryCosts = new Text[0];
	/// <summary>
	/// Index 0 shows the silver key count and index 1 the gold key count; RefreshKeyCount writes
	/// both.
	/// </summary>
	public NotificationControl[] buyButtonNotifications = new NotificationControl[0];

	public Text coinFree;
	/// <summary>
	/// Silver chest price area. The coin cost container is shown when no silver key is held and the
	/// key cost container when at least one is held. They are switched by setting localScale to
	/// zero or one, not by deactivating them.
	/// </summary>
	public Transform silverChestCoinCostContainer;
	public Transform silverChestKeyCostContainer;
	public Transform silverChestBuyText;


	/// <summary>
	/// Epic chest counterparts of the silver containers, switched the same way by the gold key
	/// count.
	/// </summary>
	public Transform epicChestJadeCostContainer;
	public Transform epicChestKeyCostContainer;
	public Transform epicChestBuyText;

	/// <summary>
	/// Key labels use the form "n/1", where n is the held count, for example "3/1".
	/// </summary>
	public Text silverKeyCost;
	public Text goldKeyCost;
 
	/// <summary>
	/// Must carry a CSWeaponLotteryResult component; showWeaponLotteryResult calls it with
	/// weaponList.
	/// </summary>
	public Transform lotteryResultContainer;
	public Transform confirmRewardButton;
	public Transform drawAgainButton;
	/// <summary>
	/// showBtn sets the currency icon and cost for a repeat of the last draw type.
	/// </summary>
	public  Image  drawAgainCurrencySprite;
	public  DynamicSpriteText       drawAgainCost;
	/// <summary>
	/// Only one of the silver key, gold key and purchase containers is meant to be at scale one at
	/// any time.
	/// </summary>
	public  Transform drawAgainSilverKey;
	public  Transform drawAgainGoldKey;
	public Transform drawAgainPurchaseContainer;
	public Text drawAgainSilverKeyCost;
	public Text drawAgainGoldKeyCost;
	/// <summary>
	/// Looked up with the IDs "coin" and "jade" in showBtn.
	/// </summary>
	public uGUISpriteLibrary currencySpriteLibrary;
	public uGUISpriteLibrary keySpriteLibrary;
	/// <summary>
	/// Popup for the extra item that a jade draw can return. While it is open the result panel is
	/// held back until ClickHammerAcceptBtn runs.
	/// </summary>
	public Transform hammerRewardContainer;
	public 	DynamicImage hammerImage;
	public DynamicImage HammerName;
	public DynamicSpriteText   hammerQty;

	//	 WIP Variables
	[HeaderAttribute("Other Variables")]
	[HeaderAttribute("WIP Variables")]
	public GameObject ObjNinjaWarError;  
	/// <summary>
	/// Prefab for the full weapon list opened by ClickAllWeapon.
	/// </summary>
	public GameObject ObjBanAllWeapon;
	public string sPrefix5StarWeaponOpen;
	private GameObject TheNinjaWarError;

	/// <summary>
	/// Rebuilt on every successful draw response: cleared, filled with one entry (or ten for the
	/// ten-draw), then handed to the result view.
	/// </summary>
	private List<GameProto.WeaponItemData>  weaponList = new List<GameProto.WeaponItemData>();
	/// <summary>
	/// Set right after the coin request is issued. OnGoodLuckWithCoin reads it to decide whether
	/// the draw counts toward WeaponLotteryCount.
	/// </summary>
	private bool isSliverKeyBuy;
	/// <summary>
	/// Set the same way for gold key draws. It is written but not read in the handlers.
	/// </summary>
	private bool isGoldKeyBuy;
	private TableManager tableMgr;

	/// <summary>
	/// Cost records come from WeaponLotteryCostTable keyed by (type, tier). Type 1 is coins with
	/// WeaponLotteryCount as tier; types 2 and 3 are jade at tier 1.
	/// </summary>
	private WeaponLotteryCostTable Weaponcosttable;
	private ItemTable itemtable;
	/// <summary>
	/// Re-fetched whenever WeaponLotteryCount changes, so the coin price follows the number of
	/// counted coin draws.
	/// </summary>
	private WeaponLotteryCost WeaponCoinCost;
	private WeaponLotteryCost WeaponJadeCost1;
	private WeaponLotteryCost WeaponJadeCost10;
	private ItemLocalizationWrapper HammerItem;
	/// <summary>
	/// True while Certainly5StarWeaponTime lies in the future; Show5StarWeaponTime recomputes it.
	/// </summary>
	private bool is5StarWeaponOpenCD = false;
	/// <summary>
	/// 1 is the coin or silver key single draw, 2 the jade or gold key single draw, 3 the jade
	/// ten-draw. Any other value reaches the default branch of ClickWeaponLotteryEntry.
	/// </summary>
	private int WeaponLotteryModel;


	void Awake () 
	{
		// Table lookups happen in Awake so that Start can fill the labels from the records at
		// once.
		tableMgr = SystemEnv.GetInstance().GetManager<TableManager>();

		Weaponcosttable = tableMgr.GetTable<WeaponLotteryCostTable>();

		itemtable = tableMgr.GetTable<ItemTable>();

		PublicHolder.Instance.GlobalData.Logger("the weapon lottery count is"+PublicHolder.Instance.GlobalData.WeaponLotteryCount);
		// The current coin draw tier picks the coin price. The coin handler caps this count at 4
		// after each counted draw.
		WeaponCoinCost = Weaponcosttable.GetRecordByKey(1,PublicHolder.Instance.GlobalData.WeaponLotteryCount);

		WeaponJadeCost1 = Weaponcosttable.GetRecordByKey(2,1);

		WeaponJadeCost10 = Weaponcosttable.GetRecordByKey(3,1);

	}

	void Start () { 
		// Depends on Awake having found all three cost records; a missing record would stop Start
		// here.
		lotteryCosts[0].text = WeaponCoinCost.Cost.ToString();
		lotteryCosts[1].text = WeaponJadeCost1.Cost.ToString();
		lotteryCosts[2].text = WeaponJadeCost10.Cost.ToString();

		// Chooses between the key layout and the coin price layout from the silver key count.
		// RefreshStoreDisplay repeats this logic later.
		if(PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Silver) > 0)
		{
			silverChestCoinCostContainer.localScale = Vector3.zero ;
			silverChestBuyText.gameObject.SetActive(false);
			silverChestKeyCostContainer.localScale = Vector3.one;
			silverKeyCost.text =  PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Silver).ToString()+ "/1";
		}else
		{
			silverChestCoinCostContainer.localScale = Vector3.one;
			silverChestBuyText.gameObject.SetActive(true);
			silverChestKeyCostContainer.localScale = Vector3.zero;
		}


		if(PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Gold) > 0)
		{
			epicChestBuyText.gameObject.SetActive(false);
			epicChestJadeCostContainer.localScale = Vector3.zero ;
			epicChestKeyCostContainer.localScale = Vector3.one;
			goldKeyCost.text =  PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Gold).ToString()+ "/1";
		}else
		{
			epicChestBuyText.gameObject.SetActive(true);
			epicChestJadeCostContainer.localScale = Vector3.one;
			epicChestKeyCostContainer.localScale = Vector3.zero;
		}

		// Same reconnect pattern as ClickWeaponLottery. Removing the handler before adding it
		// keeps it to a single subscription even if this runs more than once.
		if (PublicHolder.Instance.GlobalData.client.HeartBeat() == false)
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGet5StarWeaponTime;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnGet5StarWeaponTime;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			// Queued packages are dropped and the server connection is restarted;
			// NetStatusChangedEvent then reports whether it came back.
			PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
			PublicHolder.Instance.GlobalData.EnableServer(false);
		} else
		{
			// With a live link the good luck status is requested straight away, as if the
			// reconnect had succeeded.
			OnGet5StarWeaponTime(true);
		}

		// After 0.1 s this also sets the notification counts and draw-again layout, which Start
		// does not touch.
		StartCoroutine(UpdateKeys(0.1f));
	}

	IEnumerator UpdateKeys(float waitTime){
		yield return new WaitForSeconds(waitTime);
		RefreshStoreDisplay();
	}

	/// <summary>
	/// Called either directly or by NetStatusChangedEvent. On failure nothing is requested, and
	/// Certainly5StarWeaponTime keeps its earlier value.
	/// </summary>
	void OnGet5StarWeaponTime(bool isSuccess)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGet5StarWeaponTime;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

		if (isSuccess)
		{//没有断网
			PublicHolder.Instance.NetworkCallback.Callback_GetGoodLuckStatus_Event -= OnGoodLuckStatus;
			PublicHolder.Instance.NetworkCallback.Callback_GetGoodLuckStatus_Event += OnGoodLuckStatus;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.GetGoodLuckStatus(PublicHolder.Instance.GlobalData.myId, true);
		}
	}

	/// <summary>
	/// Field [0] of the first row is the number of seconds left. For example "3600" sets
	/// Certainly5StarWeaponTime to one hour from now, so is5StarWeaponOpenCD becomes true. A value
	/// of 0 or one that does not parse leaves the stored time unchanged.
	/// </summary>
	void OnGoodLuckStatus(bool isSuccess, Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_GetGoodLuckStatus_Event -= OnGoodLuckStatus;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

		if (isSuccess && tab != null
			&& tab.Value != null && tab.Value.Count > 0)
		{//没有断网且通信正常
			int surplusSecond = 0;
			if (!Int32.TryParse(tab.Value[0][0], out surplusSecond))
			{
				surplusSecond = 0;
			}

			if (surplusSecond > 0)
			{
				PublicHolder.Instance.GlobalData.Certainly5StarWeaponTime = DateTime.Now.AddSeconds(surplusSecond);
			}
		} else
		{
			// A failed or empty response resets the time to now, which turns the cooldown flag
			// off.
			PublicHolder.Instance.GlobalData.Certainly5StarWeaponTime = DateTime.Now;
		}

		Show5StarWeaponTime();
	}

	void Show5StarWeaponTime()
	{
		if (PublicHolder.Instance.GlobalData.Certainly5StarWeaponTime > DateTime.Now)
		{
			is5StarWeaponOpenCD = true;
		} else
		{
			is5StarWeaponOpenCD = false;
		}
	}


	/// <summary>
	/// Reads both key counts from Treasure and pushes them to the button badges.
	/// </summary>
	void RefreshKeyCount(){
		buyButtonNotifications[0].SetNotificationCount(PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Silver));
		buyButtonNotifications[1].SetNotificationCount(PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Gold));
	}

	/// <summary>
	/// The silver block runs first and the gold block second, and both write the draw-again
	/// containers. For example, with 2 silver keys and 0 gold keys, the silver block shows the
	/// silver key, then the gold else branch hides it again and shows the purchase container.
	/// </summary>
	public void RefreshStoreDisplay(){
		RefreshKeyCount();

		if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Silver) > 0) {
			silverChestCoinCostContainer.localScale = Vector3.zero ;
			silverChestBuyText.gameObject.SetActive(false);
			silverChestKeyCostContainer.localScale = Vector3.one;
			drawAgainPurchaseContainer.localScale = Vector3.zero;
			drawAgainSilverKey.localScale = Vector3.one;
			drawAgainGoldKey.localScale = Vector3.zero;
			drawAgainSilverKeyCost.text =  PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Silver).ToString()+ "/1";
			silverKeyCost.text = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount (TreasureName.Key_Silver).ToString () + "/1";
		} else {
			drawAgainSilverKey.localScale = Vector3.zero;
			drawAgainPurchaseContainer.localScale = Vector3.one;
			drawAgainGoldKey.localScale = Vector3.zero;
			silverChestBuyText.gameObject.SetActive(true);
			silverChestCoinCostContainer.localScale = Vector3.one;
			silverChestKeyCostContainer.localScale = Vector3.zero;
		}

		if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Gold) > 0) {
			drawAgainPurchaseContainer.localScale = Vector3.zero;
			drawAgainSilverKey.localScale = Vector3.zero;
			drawAgainGoldKey.localScale = Vector3.one;
			epicChestBuyText.gameObject.SetActive(false);
			drawAgainGoldKeyCost.text = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount (TreasureName.Key_Gold).ToString () + "/1";
			goldKeyCost.text = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount (TreasureName.Key_Gold).ToString () + "/1";
		} else {
			drawAgainGoldKey.localScale = Vector3.zero;
			drawAgainSilverKey.localScale = Vector3.zero;
			drawAgainPurchaseContainer.localScale = Vector3.one;
			epicChestJadeCostContainer.localScale = Vector3.one;
			epicChestKeyCostContainer.localScale = Vector3.zero;
			epicChestBuyText.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Room check first: a draw is allowed only while the banned-without-material count is below
	/// weaponPackageNum. A silver key is used before coins.
	/// </summary>
	public void ClickCoinLottery()
	{
		if (PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Count < PublicHolder.Instance.GlobalData.weaponPackageNum)
		{
			if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount (TreasureName.Key_Silver) > 0) {
				SetWeaponLotteryModel (1);
				ClickWeaponLottery ();
				isSliverKeyBuy = true;
			} else {
				// The coin price is fetched again for the current count before comparing, so a
				// count changed by earlier draws is used. For example, with 800 coins and a cost
				// of 1000, the coin shop opens (ShowBuyCoin(1)) and no request is sent.
				WeaponCoinCost = Weaponcosttable.GetRecordByKey (1, PublicHolder.Instance.GlobalData.WeaponLotteryCount);
				  
				if (PublicHolder.Instance.GlobalData.Bank.Coins < (ulong)WeaponCoinCost.Cost) {
						CSBtnManager.singleBtnManager.ShowBuyCoin (1);
			  
			} else {
				SetWeaponLotteryModel (1);
				ClickWeaponLottery ();
				isSliverKeyBuy = false;
			}
			} 
		} else
		{
			// The error popup is parented to altCanvas and stretched to fill it: anchored position
			// and both offsets are set to zero.
			TheNinjaWarError = (GameObject)Instantiate(ObjNinjaWarError);
			TheNinjaWarError.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
			TheNinjaWarError.transform.localScale = Vector3.one;
			RectTransform TheNinjaWarErrorRect = TheNinjaWarError.GetComponent<RectTransform>();
			TheNinjaWarErrorRect.anchoredPosition = Vector3.zero;
			TheNinjaWarErrorRect.offsetMin = Vector2.zero;
			TheNinjaWarErrorRect.offsetMax = Vector2.zero;
			TheNinjaWarError.GetComponent<CsNinjaWarError>().ShowErrorMessage(5);
		}
	}

	/// <summary>
	/// Same flow as the coin draw, with gold keys ahead of jade. A jade shortfall opens
	/// ShowBuyCoin(0).
	/// </summary>
	public void ClickJadeLottery1()
	{
		if (PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Count < PublicHolder.Instance.GlobalData.weaponPackageNum)
		{
			if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount (TreasureName.Key_Gold) > 0) {
					SetWeaponLotteryModel (2);
					ClickWeaponLottery ();
					isGoldKeyBuy = true;
			} else if(PublicHolder.Instance.GlobalData.Bank.Jades < (ulong)WeaponJadeCost1.Cost)
			{
				CSBtnManager.singleBtnManager.ShowBuyCoin(0);
			} else {
				SetWeaponLotteryModel (2);
				ClickWeaponLottery ();
				isGoldKeyBuy = false;
			}
		} else
		{
			TheNinjaWarError = (GameObject)Instantiate(ObjNinjaWarError);
			TheNinjaWarError.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
			TheNinjaWarError.transform.localScale = Vector3.one;
			RectTransform TheNinjaWarErrorRect = TheNinjaWarError.GetComponent<RectTransform>();
			TheNinjaWarErrorRect.anchoredPosition = Vector3.zero;
			TheNinjaWarErrorRect.offsetMin = Vector2.zero;
			TheNinjaWarErrorRect.offsetMax = Vector2.zero;
			TheNinjaWarError.GetComponent<CsNinjaWarError>().ShowErrorMessage(5);
		}
	}

	public void ClickJadeLottery10()
	{
		// Needs room for ten new items. For example, with weaponPackageNum 50, a count of 40
		// passes and 41 fails.
		if (PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Count <= PublicHolder.Instance.GlobalData.weaponPackageNum - 10)
		{
			// The purchase metric starts before the key or jade check, so it is also recorded when
			// the jade shop opens instead.
			SwrveGameMetricCalculator.Instance.StartPurchase("jade10WeaponLottery");

			// A single held gold key is enough to take this branch for the ten-draw.
			if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount (TreasureName.Key_Gold) > 0) {
				SetWeaponLotteryModel (3);
				ClickWeaponLottery ();
				isGoldKeyBuy = true;
			} else if (PublicHolder.Instance.GlobalData.Bank.Jades < (ulong)WeaponJadeCost10.Cost) {
				CSBtnManager.singleBtnManager.ShowBuyCoin (0);
			} else {
				SetWeaponLotteryModel (3);
				ClickWeaponLottery ();
				isGoldKeyBuy = false;
			}
		} else
		{
			TheNinjaWarError = (GameObject)Instantiate(ObjNinjaWarError);
			TheNinjaWarError.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
			TheNinjaWarError.transform.localScale = Vector3.one;
			RectTransform TheNinjaWarErrorRect = TheNinjaWarError.GetComponent<RectTransform>();
			TheNinjaWarErrorRect.anchoredPosition = Vector3.zero;
			TheNinjaWarErrorRect.offsetMin = Vector2.zero;
			TheNinjaWarErrorRect.offsetMax = Vector2.zero;
			TheNinjaWarError.GetComponent<CsNinjaWarError>().ShowErrorMessage(5);
		}
	}

	/// <summary>
	/// The entry point for all three draw types. WeaponLotteryModel must already be set, because
	/// the continuation switches on it.
	/// </summary>
	public void ClickWeaponLottery()
	{
		if (PublicHolder.Instance.GlobalData.client.HeartBeat() == false)
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickWeaponLotteryEntry;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += ClickWeaponLotteryEntry;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
			PublicHolder.Instance.GlobalData.EnableServer(false);
		} else
		{
			ClickWeaponLotteryEntry(true);
		}
	}

	/// <summary>
	/// Runs on the reconnect result or directly. isNeedReadSystemActivity is set even when the link
	/// failed. The reconnect wait circle is hidden and a new one is shown for the draw request.
	/// </summary>
	public void ClickWeaponLotteryEntry(bool isSuccess)
	{
		PublicHolder.Instance.GlobalData.isNeedReadSystemActivity = true; 
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickWeaponLotteryEntry;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

		if (isSuccess)
		{//没有断网
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			switch (WeaponLotteryModel)
			{
			// Each case swaps in its own response handler before sending, so only one subscription
			// exists per event.
			case 1:
				PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithCoin_Event -= OnGoodLuckWithCoin;
				PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithCoin_Event += OnGoodLuckWithCoin;
				PublicHolder.Instance.GlobalData.client.GoodLuckWithCoin(PublicHolder.Instance.GlobalData.myId, true);

				break;

			case 2:
				PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithJade_Event -= OnGookLuckWithJade;
				PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithJade_Event += OnGookLuckWithJade;
				PublicHolder.Instance.GlobalData.client.GoodLuckWithJade(PublicHolder.Instance.GlobalData.myId, true);

				break;

			case 3:
				PublicHolder.Instance.NetworkCallback.Callback_GoodLuckMultiplyTenWithJade_Event -= OnGookLuckMultiplyTenWithJade;
				PublicHolder.Instance.NetworkCallback.Callback_GoodLuckMultiplyTenWithJade_Event += OnGookLuckMultiplyTenWithJade;
				PublicHolder.Instance.GlobalData.client.GoodLuckMultiplyTenWithJade(PublicHolder.Instance.GlobalData.myId, true);
				break;

			default:
				PublicHolder.Instance.GlobalData.Logger(" exception with click weapon lottery entry "+WeaponLotteryModel);
				break;
			}


			Debug.Log("the sent weapon lottery model is "+ WeaponLotteryModel);


		}
	}

	/// <summary>
	/// Response row layout: [0] result code (0 means success), [1] coin balance, [2] silver key
	/// count, [3] item cfgId, [4] level or quantity, [5] instance id.
	/// </summary>
	void OnGoodLuckWithCoin(bool isSuccess, Table tab)
	{
		PublicHolder.Instance.GlobalData.Logger(" On good luck wich coin back "+isSuccess+tab);

		PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithCoin_Event -= OnGoodLuckWithCoin;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

		if (isSuccess && tab != null)
		{//没有断网且通信正常
			// The confirm and draw-again buttons are hidden as soon as any valid response arrives.
			hideBtn();
			int result = -1;
			if (!Int32.TryParse(tab.Value[0][0], out result))
			{
				result = -1;
			}

			if (result == 0)


			{//抽取成功



				//方法开始前调用一次
				weaponList.Clear ();


                // Only coin-paid draws advance the tier, capped at 4. For example, a count of 4
                // goes to 5 and is set back to 4. The price label is then refreshed from the new
                // record.
                if(!isSliverKeyBuy)
                {
                    // 如果使用银钥匙则不计入抽取武器次数    
                    PublicHolder.Instance.GlobalData.WeaponLotteryCount++;
                    if (PublicHolder.Instance.GlobalData.WeaponLotteryCount > 4)
                    {
                        PublicHolder.Instance.GlobalData.WeaponLotteryCount = 4;
                    }
                    WeaponCoinCost = Weaponcosttable.GetRecordByKey(1, PublicHolder.Instance.GlobalData.WeaponLotteryCount);
                    lotteryCosts[0].text = WeaponCoinCost.Cost.ToString();

                }


				int jade = 0,coin = 0;

				int.TryParse( tab.Value[0][1],out coin);
				int.TryParse( tab.Value[0][2], out jade);

				// Both differences must be taken before ResetCoin and Reset overwrite the
				// balances. For example, a server coin total of 900 against 1000 held gives -100.
				// Despite its name, keyDif takes the server's silver key count (parsed into jade)
				// minus the held count, for example 1 - 2 = -1.
				int jadeDif = coin - (int)PublicHolder.Instance.GlobalData.Bank.Coins;
				int keyDif = jade - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Silver);

				PublicHolder.Instance.GlobalData.Bank.ResetCoin (tab.Value [0] [1],true);
				PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Key_Silver, tab.Value[0][2]);
		

				// Only the silver layout is updated here. The gold containers keep their current
				// state.
				if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Silver) > 0) {
					drawAgainPurchaseContainer.localScale = Vector3.zero;
					drawAgainSilverKey.localScale = Vector3.one;
					drawAgainGoldKey.localScale = Vector3.zero;
					silverChestBuyText.gameObject.SetActive (false);
					drawAgainSilverKeyCost.text = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount (TreasureName.Key_Silver).ToString () + "/1";
					silverKeyCost.text = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount (TreasureName.Key_Silver).ToString () + "/1";
				} else {
					drawAgainSilverKey.localScale = Vector3.zero;
					drawAgainPurchaseContainer.localScale = Vector3.one;
					drawAgainGoldKey.localScale = Vector3.zero;
					silverChestBuyText.gameObject.SetActive (true);
					silverChestCoinCostContainer.localScale = Vector3.one;
					silverChestKeyCostContainer.localScale = Vector3.zero;
				}


				GameProto.WeaponItemData newWeapon = new GameProto.WeaponItemData();

				uint _cfgId = 0;
				if (!UInt32.TryParse(tab.Value[0][3], out _cfgId))
				{
					_cfgId = 0;
				}

				uint _level = 0;
				if (!UInt32.TryParse(tab.Value[0][4], out _level))
				{
					_level = 0;
				}

				ulong _id = 0;
				if (!UInt64.TryParse(tab.Value[0][5], out _id))
				{
					_id = 0;
				}
				newWeapon.cfgId = _cfgId;
				string _level2 = _level.ToString();
				// For a weapon id, [4] is the level and [5] the instance id, and the analytics
				// quantity becomes "1". Otherwise [4] is stored as Count and reported as the
				// quantity; when the item is coins it also goes into sc2_change.
				if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect((int)_cfgId))
				{
					newWeapon.InstId = _id;

					newWeapon.level = _level;
					_level2 = "1";
				}
				else
				{
					newWeapon.Count = _level;
				}
				weaponList.Add(newWeapon);

				var weaponname = ((int)_cfgId).ToString();
				// Looks up an English item name for the analytics event.
				IDToEnglishDatabase.database.TryGetValue((int)_cfgId, out weaponname);

				Dictionary<string, string> parameters = new Dictionary<string, string>
					{
						{ "event", "transaction" },
						{ "event_type", "use_lotto_1" },
						{ "event_subtype", "silver_chest" },
						{ "item_gained",weaponname+string.Empty},
						{ "item_gained_qty", _level2},
					};
				// The change fields are added only when non-zero, so a key-paid draw reports
				// item_spent and a coin-paid draw reports sc1_change.
				if (jadeDif != 0) { parameters.Add("sc1_change", jadeDif + string.Empty); }
				if (keyDif != 0)
				{
					parameters.Add("item_spent", "Silver Key");
					parameters.Add("item_spent_qty", Mathf.Abs(keyDif) + string.Empty);
				}
				if (_cfgId == (uint)TreasureName.Coins) { parameters.Add("sc2_change", _level + string.Empty); }
				SwrveComponent.Instance.SDK.NamedEvent("transaction.lotto.silver_chest.1", parameters);


				//之后调用一次
				showWeaponLotteryResult();

				RefreshKeyCount();

            }
			else
			{//抽取失败
				PublicHolder.Instance.GlobalData.Logger(" exception on good luck with coin "+result);
			}
		} else
		{//断网或通信时出错
			Debug.LogError("Failed. Success: " + isSuccess + ", Table; " + tab);
		}
	}
    


    /// <summary>
    /// Response row layout: [0] result code, [1] jade balance, [2] gold key count, [3] extra item
    /// id or 0, [4] its amount, [5] weapon cfgId, [6] level, [7] instance id.
    /// </summary>
    void OnGookLuckWithJade(bool isSuccess, Table tab)
	{
		PublicHolder.Instance.GlobalData.Logger(" On good luck wich Jade back "+isSuccess+tab);

		PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithJade_Event -= OnGookLuckWithJade;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if (isSuccess && tab != null)
		{//没有断网且通信正常
			hideBtn();
			int result = -1;
			if (!Int32.TryParse(tab.Value[0][0], out result))
			{
				result = -1;
			}

			if (result == 0)
			{//领取成功
				int jade = 0, coin = 0;

				int.TryParse(tab.Value[0][1], out coin);
				int.TryParse(tab.Value[0][2], out jade);

				// Taken before ResetJade and Reset. jadeDif is the server jade total minus held
				// jade; keyDif is the gold key difference.
				int jadeDif = coin - (int)PublicHolder.Instance.GlobalData.Bank.Jades;
				int keyDif = jade - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Gold);

				//方法开始前调用一次
				weaponList.Clear ();
				PublicHolder.Instance.GlobalData.Bank.ResetJade (tab.Value[0][1],true);
				PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Key_Gold, tab.Value[0][2]);
				if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Gold) > 0) {
					drawAgainPurchaseContainer.localScale = Vector3.zero;
					drawAgainSilverKey.localScale = Vector3.zero;
					drawAgainGoldKey.localScale = Vector3.one;
					epicChestBuyText.gameObject.SetActive(false);
					drawAgainGoldKeyCost.text =  PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Gold).ToString()+ "/1";
					goldKeyCost.text =  PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Gold).ToString()+ "/1";
				} else {
					drawAgainGoldKey.localScale = Vector3.zero;
					drawAgainSilverKey.localScale = Vector3.zero;
					drawAgainPurchaseContainer.localScale = Vector3.one;
					epicChestJadeCostContainer.localScale = Vector3.one ;
					epicChestKeyCostContainer.localScale = Vector3.zero;
					epicChestBuyText.gameObject.SetActive(true);
				}


				uint _count1 = 0;
				if (!UInt32.TryParse(tab.Value[0][3], out _count1))
				{
					_count1 = 0;
				}

				uint _count2 = 0;
				if (!UInt32.TryParse(tab.Value[0][5], out _count2))
				{
					_count2 = 0;
				}
				uint _level2 = 0;
				if (!UInt32.TryParse(tab.Value[0][6], out _level2))
				{
					_level2 = 0;
				}

				ulong _id2 = 0;
				if (!UInt64.TryParse(tab.Value[0][7], out _id2))
				{
					_id2 = 0;
				}
			
				GameProto.WeaponItemData newWeapon0 = new GameProto.WeaponItemData();
				newWeapon0.cfgId = _count2;
				newWeapon0.level = _level2;
				newWeapon0.InstId = _id2;
				
				weaponList.Add(newWeapon0);

				// A non-zero extra item id opens the hammer popup. The item's stored amount is
				// reset to [4], the Android back button is bound to ClickHammerAcceptBtn, and the
				// result panel waits for that button.
				if(_count1 > 0) {
					
					PublicHolder.Instance.GlobalData.Treasure.Reset((TreasureName)(int)_count1, tab.Value[0][4]);
					HammerItem = new ItemLocalizationWrapper(itemtable.GetRecordByKey(_count1));
					hammerImage.SetSprite(HammerItem.PictrueID);
					HammerName.SetSprite(HammerItem.NamePictrue);
					hammerQty.SetText("x1");
					AndroidBackButtonHandler.Instance.AddEvent(ClickHammerAcceptBtn);
					hammerRewardContainer.gameObject.SetActive(true);

					int hammer = 1;
					int.TryParse(tab.Value[0][4], out hammer);
					var hammername1 = ((int)_count1).ToString();
					IDToEnglishDatabase.database.TryGetValue((int)_count1, out hammername1);

					Dictionary<string, string> parameters0 = new Dictionary<string, string>
					{
						{ "event", "transaction" },
						{ "event_type", "use_lotto_1" },
						{ "event_subtype", "silver_chest" },
						{ "item_gained", hammername1+string.Empty},
						{ "item_gained_qty", hammer+string.Empty},
					};
					SwrveComponent.Instance.SDK.NamedEvent("transaction.lotto.epic_chest_daily.1", parameters0);

				}else {
					showWeaponLotteryResult();
				}


				var chestname = ((int)_count2).ToString();
				IDToEnglishDatabase.database.TryGetValue((int)_count2, out chestname);

				Dictionary<string, string> parameters1 = new Dictionary<string, string>
					{
						{ "event", "transaction" },
						{ "event_type", "use_lotto_1" },
						{ "event_subtype", "epic_chest" },
						{ "item_gained", chestname+string.Empty},
						{ "item_gained_qty", "1"},
					};
					if (jadeDif != 0) { parameters1.Add("hc1_change", jadeDif + string.Empty); }
					if (keyDif != 0)
					{
					parameters1.Add("item_spent", "Gold Key");
					parameters1.Add("item_spent_qty", Mathf.Abs(keyDif) + string.Empty);
					}
					SwrveComponent.Instance.SDK.NamedEvent("transaction.lotto.epic_chest.1", parameters1);
				// Each single jade draw sends one Adjust event and adds 1 to the Play Games
				// achievement.
				AdjustEvent adjEvent = new AdjustEvent("ADJUST_EVENT_TOKEN");
				Adjust.trackEvent(adjEvent);
				GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("PLAY_GAMES_ACHIEVEMENT_ID", 1, (bool success) => {
					Debug.Log("Incremented 'Luck of the Draw' achievement by 1 with output: " + success);
				});

				}
				//之后调用一次
				RefreshKeyCount();
		}
	}

	/// <summary>
	/// Response row layout: [1] jade, [2] gold keys, [3] extra item id, then ten triples starting
	/// at index 4. Weapon i uses 3i+4, 3i+5 and 3i+6; for example, i = 9 uses 31, 32 and 33, so the
	/// row needs at least 34 fields.
	/// </summary>
	void OnGookLuckMultiplyTenWithJade(bool isSuccess, Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_GoodLuckMultiplyTenWithJade_Event -= OnGookLuckMultiplyTenWithJade;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if (isSuccess && tab != null)
		{//没有断网且通信正常
			hideBtn();
			int result = -1;
			if (!Int32.TryParse(tab.Value[0][0], out result))
			{
				result = -1;
			}

			if (result == 0)
			{//领取成功
				int jade = 0;

				int.TryParse(tab.Value[0][1], out jade);

				int jadeDif = jade- (int)PublicHolder.Instance.GlobalData.Bank.Jades;

				//方法开始前调用一次
				weaponList.Clear ();
				PublicHolder.Instance.GlobalData.Bank.ResetJade (tab.Value[0][1],true);
				PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Key_Gold, tab.Value[0][2]);
				RefreshKeyCount();
				// The draw-again area is forced to the purchase layout here, whatever keys remain.
				drawAgainGoldKey.localScale = Vector3.zero;
				drawAgainSilverKey.localScale = Vector3.zero;
				drawAgainPurchaseContainer.localScale = Vector3.one;

				uint _count1 = 0;
				if (!UInt32.TryParse(tab.Value[0][3], out _count1))
				{
					_count1 = 0;
				}

				uint _cfgId = 0;
				uint _level = 0;
				ulong _id = 0;

				// Failed parses become 0, so an entry can carry cfgId 0 and still be added.
				for (int i = 0; i<10; ++ i)
				{
					GameProto.WeaponItemData newWeapon = new GameProto.WeaponItemData();
					if (!UInt32.TryParse(tab.Value[0][3*i+4], out _cfgId))
					{
						_cfgId = 0;
					}

					if (!UInt32.TryParse(tab.Value[0][3*i+5], out _level))
					{
						_level = 0;
					}

					if (!UInt64.TryParse(tab.Value[0][3*i+6], out _id))
					{
						_id = 0;
					}
					newWeapon.cfgId = _cfgId;
					newWeapon.level = _level;
					newWeapon.InstId = _id;
					weaponList.Add(newWeapon);
				}
				if (_count1 > 0) {

					// Unlike the single jade draw, the extra item is added by 1 rather than reset
					// to a server amount.
					PublicHolder.Instance.GlobalData.Treasure.AddTreasure((TreasureName)(int)_count1, 1);
					HammerItem = new ItemLocalizationWrapper(itemtable.GetRecordByKey(_count1));
					hammerImage.SetSprite(HammerItem.PictrueID);
					HammerName.SetSprite(HammerItem.NamePictrue);
					hammerQty.SetText("x1");
					AndroidBackButtonHandler.Instance.AddEvent(ClickHammerAcceptBtn);
					hammerRewardContainer.gameObject.SetActive(true);

					int hammer = 1;
					int.TryParse(tab.Value[0][4], out hammer);
					var hammername = ((int)_count1).ToString();
					IDToEnglishDatabase.database.TryGetValue((int)_count1, out hammername);

					Dictionary<string, string> parameters0 = new Dictionary<string, string>
					{
						{ "event", "transaction" },
						{ "event_type", "use_lotto_1" },
						{ "event_subtype", "epic_chest" },
						{ "item_gained", hammername+string.Empty},
						{ "item_gained_qty", hammer+string.Empty},
					};
					SwrveComponent.Instance.SDK.NamedEvent("transaction.lotto.epic_chest_daily.1", parameters0);

				}else {
					showWeaponLotteryResult();
				}

				// Each of the ten weapons gets numbered fields, item_1_gained through
				// item_10_gained, each with a quantity of 1.
				Dictionary<string, string> parameters = new Dictionary<string, string>
					{
						{ "event", "transaction" },
						{ "event_type", "use_lotto_10" },
						{ "event_subtype", "epic_chest" },
					};
				for (int i = 0; i < weaponList.Count;i++){
					var weaponname = ((int)weaponList[i].cfgId).ToString();
					IDToEnglishDatabase.database.TryGetValue((int)weaponList [i].cfgId, out weaponname);
					parameters.Add("item_"+(i+1)+"_gained",weaponname);
					parameters.Add("item_" + (i + 1) + "_gained_qty", 1.ToString());

				}
					
					
					if (jadeDif != 0) { parameters.Add("hc1_change", jadeDif + string.Empty); }
					SwrveComponent.Instance.SDK.NamedEvent("transaction.lotto.epic_chest.10", parameters);
				AdjustEvent adjEvent = new AdjustEvent("ADJUST_EVENT_TOKEN");
				Adjust.trackEvent(adjEvent);
				// The ten-draw adds 10 to the achievement.
				GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("PLAY_GAMES_ACHIEVEMENT_ID", 10, (bool success) => {
					Debug.Log("Incremented 'Luck of the Draw' achievement by 10 with output: " + success);
				});

			}
		}
	}

	void OnClickWeaponLottery(bool isSuccess, Table tab)
	{
		Debug.LogWarning(DateTime.Now.Millisecond);
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
	}

	/// <summary>
	/// The model is passed along so the result view knows which draw type it is showing.
	/// </summary>
	void showWeaponLotteryResult(){
		lotteryResultContainer.gameObject.SetActive (true);
		lotteryResultContainer.GetComponent<CSWeaponLotteryResult>().ShowWeaponLotteryItem(weaponList,(uint)WeaponLotteryModel);

	}

	/// <summary>
	/// Removes the back button event pushed when the popup opened, then shows the results that were
	/// held back.
	/// </summary>
	public void ClickHammerAcceptBtn(){
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		hammerRewardContainer.gameObject.SetActive (false);
		
		showWeaponLotteryResult ();
	}

	/// <summary>
	/// Must be called before ClickWeaponLottery; ClickCoinLottery and the jade methods do this.
	/// </summary>
	public void SetWeaponLotteryModel(int _model)
	{
		WeaponLotteryModel = _model;
	}

	/// <summary>
	/// Any model other than 1 or 2 shows the ten-draw price. The coin price comes from the current
	/// WeaponCoinCost, so it reflects the updated tier.
	/// </summary>
	public void showBtn(){
		confirmRewardButton.gameObject.SetActive (true);
		drawAgainButton.gameObject.SetActive(true);
		drawAgainCurrencySprite.gameObject.SetActive (true);
		drawAgainCost.gameObject.SetActive (true);
		if (WeaponLotteryModel == 1) {
			drawAgainCurrencySprite.sprite =  currencySpriteLibrary.GetSpriteByID ("coin");
			drawAgainCost.SetText( WeaponCoinCost.Cost.ToString());

		} else if (WeaponLotteryModel == 2) {
			drawAgainCurrencySprite.sprite = currencySpriteLibrary.GetSpriteByID ("jade");
			drawAgainCost.SetText(WeaponJadeCost1.Cost.ToString());
		} else {
			drawAgainCurrencySprite.sprite = currencySpriteLibrary.GetSpriteByID ("jade");
			drawAgainCost.SetText(WeaponJadeCost10.Cost.ToString());
		}

	}

	/// <summary>
	/// Called at the start of every valid draw response.
	/// </summary>
	void hideBtn(){
		confirmRewardButton.gameObject.SetActive (false);
		drawAgainButton.gameObject.SetActive(false);
		drawAgainCurrencySprite.gameObject.SetActive (false);
		drawAgainCost.gameObject.SetActive (false);
	}

	/// <summary>
	/// Goes back through the full purchase checks for the last draw type. A model of 0, never set,
	/// falls into the ten-draw path.
	/// </summary>
	public void ClickOnceMoreBtn()
	{
	
		if (WeaponLotteryModel == 1) {
				ClickCoinLottery ();	
		}else if (WeaponLotteryModel == 2) {
				ClickJadeLottery1 ();
			}else {
				ClickJadeLottery10 ();
			}
	}

	public void ClickCloseLottery(){

		// Leaves teardown to BanUIController, which triggers OnDestroy.
		BanUIController.Instance.DestroyLotteryView ();
	}

	/// <summary>
	/// Pops the back event pushed by ClickAllWeapon, closes the weapon list and shows this screen
	/// again.
	/// </summary>
	public void ReturnFromWeaponView()
	{
		//关闭手机物理返回键
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		BanAllWeapon.Instance.BtnBack ();
		gameObject.SetActive (true);
	}

	/// <summary>
	/// The back event is pushed before the view opens so the Android back key returns here. The
	/// view is parented with worldPositionStays false, gets this transform as TrParent, and this
	/// screen is hidden.
	/// </summary>
	public void ClickAllWeapon(){
		AndroidBackButtonHandler.Instance.AddEvent(ReturnFromWeaponView);
		GameObject obj = Instantiate(ObjBanAllWeapon);
		obj.transform.SetParent(CSBtnManager.singleBtnManager.menuContainerTopRoot.transform, false);
		obj.GetComponent<BanAllWeapon>().TrParent = transform;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Removes all six network subscriptions so a late server reply cannot reach this destroyed
	/// screen.
	/// </summary>
	void OnDestroy()
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickWeaponLotteryEntry;
		PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithCoin_Event -= OnGoodLuckWithCoin;
		PublicHolder.Instance.NetworkCallback.Callback_GoodLuckWithJade_Event -= OnGookLuckWithJade;
		PublicHolder.Instance.NetworkCallback.Callback_GoodLuckMultiplyTenWithJade_Event -= OnGookLuckMultiplyTenWithJade;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGet5StarWeaponTime;
		PublicHolder.Instance.NetworkCallback.Callback_GetGoodLuckStatus_Event -= OnGoodLuckStatus;
	}
}
