/*
 * Runs an in-game shop dialog for buying jade with real money and for exchanging jade for coins,
 * with a third view (index 2) tied to energy. ShowPurchaseView sets iShowIndex and fills the
 * product rows from a CurrencyExchange table. A ClickBuyView handler stores the chosen slot in
 * iBuyView and opens a confirmation panel. Confirming checks the server heartbeat, waiting for
 * NetStatusChangedEvent if it fails, and then starts a store payment with DoPay or sends
 * AddCoinByJade. Both result handlers read iShowIndex and iBuyView again, so those must not change
 * while a request is pending, and OnDestroy unsubscribes the network and payment handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using EnumDefineOfFireError;
using DataFormat;

public class CSBuyDialog : MonoBehaviour 
{
	public Vector3 vPosOnCamera;
	/// <summary>
	/// Selects the current view: 0 is jade, 1 is coins, 2 is energy. Set by ShowPurchaseView and
	/// read by every later click and callback step.
	/// </summary>
	private int iShowIndex = 0;
	private int iBuyIndex = 0;//确定购买的索引
	public PackedSprite[] PSBuyBtnState;
	public PackedSprite[] PSBuyOutLook;
	public SpriteText[] STBuyNum;
	public SpriteText[] STBuyCost;
	public Transform TrBuyReceived;
	public PackedSprite PSReceivedLogo;
	public SpriteText STReceivedNum;
	
	public string StrNoToBuyJade;
	
	public GameObject ObjPurchasedJadeReward;
	/// <summary>
	/// Created the first time the jade view needs it, and only hidden or shown after that, so a
	/// single instance lives under the dialog.
	/// </summary>
	private GameObject thePurchasedJadeReward;
	
	public GameObject ObjFirstChangeCoin;
	/// <summary>
	/// Created lazily like thePurchasedJadeReward, but its two first-exchange flags are passed in
	/// only when it is created.
	/// </summary>
	private GameObject theFirstChangeCoin;
	
	public Transform TrChangeToYixin;
	public Transform TrConfirmToBuy;
	public SpriteText STBuyJadeNum;
	
	public SpriteText STBuyJadeCost;
	public GameObject ObjUnlockGuangJian;
	public Transform TrConfirmChangeCoin;
	public SpriteText STJadeNum;
	public SpriteText StJadeButtonNum;
	public SpriteText STCoinNum;
	
	public GameObject Obj_BtnMessagePay;
	public Transform TrMessagePayContainer;
	public Transform TrNormalPayContainer;
	public bool is12MessagePay;
	/// <summary>
	/// Ensures the twelve message-pay buttons are built only once per dialog, even when the jade
	/// tab is opened several times.
	/// </summary>
	private bool isInit12MessagePay;
	public GameObject ObjBuyFirstJade;
	public Transform TrMonthlyLogo;
	public SpriteText STMonlyCardInfo;
	public Transform TrJadeBuy;
	public Transform TrSMSBuy;
	public SpriteText STSMSCash;
	/// <summary>
	/// Holds one first-purchase badge per product slot, so the six entries match the six
	/// ClickBuyView handlers. FirstBuyJadeTag must not have more than six entries.
	/// </summary>
	private GameObject[] theBuyFirstJades = new GameObject[6];

	private string _lastStoreOpened = string.Empty;

	

	

	// Use this for initialization
	void Start () 
	{
		// Registers the close method with the back-button handler. ClickCloseBuyDialog removes it
		// again only when buttons are not disabled.
		AndroidBackButtonHandler.Instance.AddEvent( ClickCloseBuyDialog );
		
		// Parenting to the main camera and then setting localPosition keeps the dialog at the
		// fixed offset vPosOnCamera in front of the camera.
		this.transform.parent = Camera.main.transform;
		this.transform.localPosition = vPosOnCamera;
		isInit12MessagePay = false;

		// The monthly-card logo appears only when the gift box is enabled and the card is still
		// buyable. ShowPurchaseView later hides it in the coin view by scaling it to zero.
		TrMonthlyLogo.gameObject.SetActive( PublicHolder.Instance.GlobalData.isShowGiftBox && PublicHolder.Instance.GlobalData.TheMonthlyCard.GetMonlyCardState() == (int)MonthCardState.Buyable );
	}

	/// <summary>
	/// For the jade view, a badge is created for each slot whose FirstBuyJadeTag is "0", and
	/// destroyed once the tag changes. Badges are placed under the same parent as that slot's
	/// PSBuyOutLook sprite. Other views only disable the badges' renderers, so switching back to
	/// jade shows them again without creating them anew.
	/// </summary>
	private void UpdateBuyFirstJadeState( bool isJadeView )
	{
		if ( isJadeView )
		{
			for ( int i = 0; i < PublicHolder.Instance.GlobalData.FirstBuyJadeTag.Length; i++ )
			{
				if ( PublicHolder.Instance.GlobalData.FirstBuyJadeTag[i] == "0" )
				{
					if ( theBuyFirstJades[i] == null )
					{
						theBuyFirstJades[i] = Object.Instantiate( ObjBuyFirstJade ) as GameObject;
						theBuyFirstJades[i].transform.parent = PSBuyOutLook[i].transform.parent;
						theBuyFirstJades[i].transform.localPosition = new Vector3( -10f, 18f, -2f );
					}
				}
				else 
				{
					if ( theBuyFirstJades[i] != null )
					{
						Destroy( theBuyFirstJades[i] );
					}
				}
				
				// Runs after both branches, so a badge created just above is made visible at once,
				// and so is a badge that an earlier non-jade view had hidden.
				if ( theBuyFirstJades[i] != null )
				{
					theBuyFirstJades[i].GetComponent<Renderer>().enabled = true;
				}
			}
		}
		else 
		{
			for ( int i = 0; i < theBuyFirstJades.Length; i++ )
			{
				if ( theBuyFirstJades[i] != null )
				{
					theBuyFirstJades[i].GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// These three fields carry a payment result from HanlePayCallback to Update. Only the latest
	/// status and description are kept.
	/// </summary>
	bool isHandlePayCallBack = false;
	CCChannelPayStatus PayStatus;
	string PayDescription;
	
	void Update()
	{
		// The flag is cleared before the result is handled, so each stored result is processed
		// exactly once, in Unity's frame loop.
		if( isHandlePayCallBack )
		{
			isHandlePayCallBack = false;
			LadeHanlePayCallback( PayStatus, PayDescription );
		}
	}
	
	/// <summary>
	/// Buttons are re-enabled and the handler removes itself, so each DoPay produces at most one
	/// handled result. The real work is deferred to Update through isHandlePayCallBack.
	/// </summary>
	public void HanlePayCallback( CCChannelPayStatus payStatus, string descrp )
	{
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
	
		PayStatus = payStatus;
		PayDescription = descrp;
		isHandlePayCallBack = true;
	}
	
	/// <summary>
	/// Only PaySuccess grants the purchase, by calling HandleBuyViewClick with the slot saved in
	/// iBuyView. PayWaitingSuccess also re-syncs the bank. Every other status just shows the
	/// channel's description for two seconds.
	/// </summary>
	private void LadeHanlePayCallback( CCChannelPayStatus payStatus, string descrp )
	{	
		CSCallBackEvent.singleCallBack.HideWaitBuy();
		switch( payStatus )
		{
		case CCChannelPayStatus.PayStatus_GenTradeFail:
			CSReceiveRewardDialog.Instance.ShowReceivedWord( descrp, 2f );
			break;
		case CCChannelPayStatus.PayStatus_NetworkError:
			CSReceiveRewardDialog.Instance.ShowReceivedWord( descrp, 2f );
			break;
		case CCChannelPayStatus.PayStatus_PayCancel:
			CSReceiveRewardDialog.Instance.ShowReceivedWord( descrp, 2f );
			break;
		case CCChannelPayStatus.PayStatus_PayFail:
			CSReceiveRewardDialog.Instance.ShowReceivedWord( descrp, 2f );
			break;
		case CCChannelPayStatus.PayStatus_PaySuccess:
			HandleBuyViewClick( iBuyView );
			break;
		case CCChannelPayStatus.PayStatus_PayWaitingSuccess:
			CSReceiveRewardDialog.Instance.ShowReceivedWord( descrp, 2f );
			CSNinja.singleNinja.SyncBankInfo();
			break;
		case CCChannelPayStatus.PayStatus_Unknow:
			CSReceiveRewardDialog.Instance.ShowReceivedWord( descrp, 2f );
			break;
		case CCChannelPayStatus.PayStatus_Unsupport:
			CSReceiveRewardDialog.Instance.ShowReceivedWord( descrp, 2f );
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// The pos argument selects the view. The badge update, iShowIndex and the tab animations are
	/// applied before the switch, so an unknown pos still changes them but then returns without
	/// filling the rows.
	/// </summary>
	public void ShowPurchaseView( int pos )
	{
		UpdateBuyFirstJadeState( pos == 0 );
		
		iShowIndex = pos;
		for (int i = 0; i < PSBuyBtnState.Length; i++) 
		{
			if( pos == i )
			{
				// Animation 0 marks the selected tab and animation 1 marks the others.
				PSBuyBtnState[i].DoAnim( 0 );
			}
			else 
			{
				PSBuyBtnState[i].DoAnim( 1 );
			}
		}
		
		CSGlobalData.CurrencyExchange tmp;

		switch (iShowIndex) 
		{
		case 0:
			// The purchased-jade reward panel appears only while some jade rewards are still
			// unclaimed. Once all are claimed, any existing instance keeps its last active state.
			if ( !PublicHolder.Instance.GlobalData.PurchasedJadeRewards.isReceivedAllJadeRewards() )
			{
				if ( thePurchasedJadeReward == null )
				{
					thePurchasedJadeReward = Instantiate( ObjPurchasedJadeReward ) as GameObject;
					thePurchasedJadeReward.transform.parent = transform;
					thePurchasedJadeReward.transform.localPosition = new Vector3( 0f, -80f, -2f );		
				}
				else 
				{
					thePurchasedJadeReward.gameObject.SetActive( true );
				}
			}
			
			if ( theFirstChangeCoin != null )
			{
				theFirstChangeCoin.gameObject.SetActive( false );
			}
			
			tmp = PublicHolder.Instance.GlobalData.dollar2Jade;

			// The monthly-card logo is hidden in the coin view by scaling it to zero rather than
			// deactivating it, and scale one restores it here.
			TrMonthlyLogo.localScale = Vector3.one;
			this._lastStoreOpened = "jade";

			// Sends an analytics event whose name is built from event_subtype, giving
			// "ui.interaction.open".
			Dictionary<string, string> eventContent = new Dictionary<string, string>();
			eventContent.Add("event", "ui");
			eventContent.Add("event_type", "interaction");
			eventContent.Add("event_subtype", "open");
			eventContent.Add("ui_screen", "shop_jade");
			SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + eventContent["event_subtype"], eventContent);

			Appsee.StartScreen( "shop_jade" );
			
			com.adjust.sdk.AdjustEvent openShopJadeEvent = new com.adjust.sdk.AdjustEvent("YOUR_ADJUST_EVENT_TOKEN_OPEN_JADE_SHOP");
			com.adjust.sdk.Adjust.trackEvent(openShopJadeEvent);
			
			break;
		case 1:
			if( thePurchasedJadeReward != null )
			{
				thePurchasedJadeReward.gameObject.SetActive( false );
			}
			
			// The first-exchange panel appears if either of the two first-exchange bonuses is
			// still available.
			if ( PublicHolder.Instance.GlobalData.isFirstChangeCoin1 || PublicHolder.Instance.GlobalData.isFirstChangeCoin2 )
			{
				if ( theFirstChangeCoin == null )
				{
					theFirstChangeCoin = Object.Instantiate( ObjFirstChangeCoin ) as GameObject;
					theFirstChangeCoin.transform.parent = transform;
					theFirstChangeCoin.transform.localPosition = new Vector3( 0f, -78f, 0f );	
					theFirstChangeCoin.GetComponent<CSFirstChangeCoin>().ShowFirstChangeCoin( PublicHolder.Instance.GlobalData.isFirstChangeCoin1, PublicHolder.Instance.GlobalData.isFirstChangeCoin2 );
				}
				else 
				{
					theFirstChangeCoin.gameObject.SetActive( true );
				}
			}
			
			tmp = PublicHolder.Instance.GlobalData.jade2Coin;

			TrMonthlyLogo.localScale = Vector3.zero;
			this._lastStoreOpened = "coin";
			
			Dictionary<string, string> eventContent1 = new Dictionary<string, string>();
			eventContent1.Add("event", "ui");
			eventContent1.Add("event_type", "interaction");
			eventContent1.Add("event_subtype", "open");
			eventContent1.Add("ui_screen", "shop_silver");
			SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + eventContent1["event_subtype"], eventContent1);
			
			Appsee.StartScreen( "shop_silver" );
			break;
		case 2:
			// The energy view changes no panels; it only switches the exchange table.
			tmp = PublicHolder.Instance.GlobalData.jade2Energy;
			break;
		default:
			return;
		}
		
		// One row per PSBuyOutLook entry, so STBuyNum and STBuyCost need at least as many
		// elements.
		for (int i = 0; i < PSBuyOutLook.Length; i++) 
		{
			PSBuyOutLook[i].DoAnim( pos );
			
			STBuyNum[i].Text = "x" + tmp.GetTo( i );
			if( iShowIndex == 0 )
			{
				// In the jade view, the store's local price rounded to two decimals is preferred,
				// for example 4.989 becomes 4.99. The table's GetFrom value is used only when the
				// store returns no item for the product ID.
				string productKey = PublicHolder.Instance.GlobalData.productID[i];
				PurchasableItem item = (PurchasableItem)Unibiller.GetPurchasableItemById( productKey );
				if( item != null )
				{
					STBuyCost[i].Text = decimal.Round( item.priceInLocalCurrency, 2 ) + "";
				}
				else 
				{
					STBuyCost[i].Text = tmp.GetFrom( i );
				}
			}
			else 
			{
				STBuyCost[i].Text = tmp.GetFrom( i );
			}
		}
		
		// With message pay enabled, the jade view swaps the normal rows for a grid of twelve
		// message-pay buttons. Every other case shows the normal rows.
		if (is12MessagePay && pos == 0) 
		{
			if( !isInit12MessagePay )
			{
				GameObject tmpObj = null;
				for (int i = 0; i < 12; i++) 
				{
					tmpObj = Instantiate( Obj_BtnMessagePay ) as GameObject;
					// The button name "1" to "12" is what ClickMessagePayBtn later parses to get
					// the price and amount.
					tmpObj.name = (i + 1).ToString();
					tmpObj.transform.parent = TrMessagePayContainer;
					tmpObj.GetComponent<UIButton>().SetInputDelegate( ClickMessagePayBtn );
					tmpObj.GetComponent<CSMessagePayUnit>().ShowMessagePayUnit( "x" + ( ( i + 1 ) * 10 ).ToString(), ( i + 1 ).ToString() );
					// This gives a grid of six columns and two rows, 47 units apart across and 50
					// units down. For example, i = 7 lands in column 1 of row 1, at x = 47 − 112 =
					// −65 and y = −4 − 50 = −54.
					tmpObj.transform.localPosition = new Vector3((i % 6) * 47 - 112, -4 + (i / 6) * -50 , -2);
				}
				
				isInit12MessagePay = true;
			}
			
			ChangePayContainerState( false );
		}
		else 
		{
			ChangePayContainerState( true );
		}
	}
	
	/// <summary>
	/// Exactly one of the two containers stays active. The activeInHierarchy check only skips a
	/// redundant SetActive call on the container being shown.
	/// </summary>
	private void ChangePayContainerState( bool isNormalPay )
	{
		if (isNormalPay) 
		{
			if( !TrNormalPayContainer.gameObject.activeInHierarchy )
			{
				TrNormalPayContainer.gameObject.SetActive( true );
			}
			TrMessagePayContainer.gameObject.SetActive( false );
		}
		else 
		{
			if( !TrMessagePayContainer.gameObject.activeInHierarchy )
			{
				TrMessagePayContainer.gameObject.SetActive( true );
			}
			TrNormalPayContainer.gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Reacts only to taps. It reads the tapped button's name as its index n and shows a
	/// confirmation with a price of "$n" and n × 10 jade, so button "3" shows $3 and 30.
	/// </summary>
	void ClickMessagePayBtn( ref POINTER_INFO ptr ) 
	{
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP )
		{
			int iBuyPos = 1;
			PublicHolder.Instance.GlobalData.Logger(" click message pay btn " + ptr.hitInfo.collider.name );
			// When the name cannot be parsed, int.TryParse writes 0 into iBuyPos, replacing the
			// initial 1.
			int.TryParse( ptr.hitInfo.collider.name, out iBuyPos );
			
			TrConfirmToBuy.gameObject.SetActive( true );
			STBuyJadeCost.Text = "$" + iBuyPos.ToString(); 
			STBuyJadeNum.Text = ( iBuyPos * 10 ).ToString();
		}
	}

	/// <summary>
	/// Each of the six handlers records its slot in iBuyView before opening the confirmation. That
	/// field must stay set until the payment or exchange callback has read it.
	/// </summary>
	private void ClickBuyView0()
	{
		iBuyView = 0;
		OnClickBuyView();
	}

	private void ClickBuyView1()
	{
		iBuyView = 1;
		OnClickBuyView();
	}

	private void ClickBuyView2()
	{
		iBuyView = 2;
		OnClickBuyView();
	}

	private void ClickBuyView3()
	{
		iBuyView = 3;
		OnClickBuyView();
	}

	private void ClickBuyView4()
	{
		iBuyView = 4;
		OnClickBuyView();
	}

	private void ClickBuyView5()
	{
		iBuyView = 5;
		OnClickBuyView();
	}
	
	/// <summary>
	/// In the jade view, this fills the purchase confirmation. Any other view, including energy,
	/// fills the coin-exchange confirmation from the jade2Coin table.
	/// </summary>
	private void OnClickBuyView()
	{
		if( iShowIndex == 0 )
		{
			TrConfirmToBuy.gameObject.SetActive( true );
			
			CSGlobalData.CurrencyExchange tmp = PublicHolder.Instance.GlobalData.dollar2Jade;
			
			string productKey = PublicHolder.Instance.GlobalData.productID[iBuyView];
			PurchasableItem item = (PurchasableItem)Unibiller.GetPurchasableItemById( productKey );
			if( item != null )
			{
				STBuyJadeCost.Text = "$" + decimal.Round( item.priceInLocalCurrency, 2 );
			}
			else 
			{
				STBuyJadeCost.Text = "$" + tmp.GetFrom( iBuyView ).ToString();
			}

			// A slot that has not been bought before (tag "0") shows double the amount. For
			// example, a GetTo value of "60" displays 120, and an unparsable value displays 0.
			if ( PublicHolder.Instance.GlobalData.FirstBuyJadeTag[iBuyView] == "0" )
			{
				int firstBuyRewardJade = 0;
				if ( !int.TryParse( tmp.GetTo( iBuyView ), out firstBuyRewardJade ) )
				{
					firstBuyRewardJade = 0;
				}
				firstBuyRewardJade = firstBuyRewardJade * 2;
				STBuyJadeNum.Text = firstBuyRewardJade.ToString();
			}
			else 
			{
				STBuyJadeNum.Text = tmp.GetTo( iBuyView ).ToString();
			}
			
			// The monthly-card note is shown only for slot 1, and only under the same conditions
			// that show the monthly logo in Start.
			STMonlyCardInfo.gameObject.SetActive( iBuyView == 1 && PublicHolder.Instance.GlobalData.isShowGiftBox && PublicHolder.Instance.GlobalData.TheMonthlyCard.GetMonlyCardState() == (int)MonthCardState.Buyable );

			// Slots 0 and 1 can also be bought by SMS when the channel allows it. The two buttons
			// are then placed side by side at x −60 and +60. Otherwise the SMS button is hidden
			// and the jade button is centered.
			if( ( iBuyView == 0 || iBuyView == 1 ) && PublishChannelHandler.Singleton.isShowPayBySMSButton )
			{
				if( iBuyView == 0 )
				{
					STSMSCash.Text = "$6";
				}
				else 
				{
					STSMSCash.Text = "$30";
				}
				TrSMSBuy.gameObject.SetActive( true );
				TrJadeBuy.localPosition = new Vector3( -60f, TrJadeBuy.localPosition.y, TrJadeBuy.localPosition.z);
				TrSMSBuy.localPosition = new Vector3( 60f, TrSMSBuy.localPosition.y, TrSMSBuy.localPosition.z);
			}
			else 
			{
				TrSMSBuy.gameObject.SetActive( false );
				TrJadeBuy.localPosition = new Vector3( 0f, TrJadeBuy.localPosition.y, TrJadeBuy.localPosition.z);
			}
		}
		else 
		{
			TrConfirmChangeCoin.gameObject.SetActive( true );
			
			CSGlobalData.CurrencyExchange tmp = PublicHolder.Instance.GlobalData.jade2Coin;
			STJadeNum.Text = tmp.GetFrom( iBuyView ).ToString();
			StJadeButtonNum.Text = tmp.GetFrom( iBuyView ).ToString();
			// The first-exchange bonus applies only to slot 0 (flag 1) and slot 1 (flag 2), and
			// doubles the coin amount shown, for example 1000 becomes 2000.
			if( ( PublicHolder.Instance.GlobalData.isFirstChangeCoin1 && iBuyView == 0 ) || ( PublicHolder.Instance.GlobalData.isFirstChangeCoin2 && iBuyView == 1 ) )
			{
				int firstCoinNum = 0;
				if ( !int.TryParse( tmp.GetTo( iBuyView ), out firstCoinNum ) )
				{
					firstCoinNum = 0;
				}
				firstCoinNum = firstCoinNum * 2;
				STCoinNum.Text = firstCoinNum.ToString();
			}
			else 
			{
				STCoinNum.Text = tmp.GetTo( iBuyView ).ToString();
			}
		}
	}
	
	/// <summary>
	/// This is reached directly when the heartbeat succeeds, or via NetStatusChangedEvent after a
	/// reconnect attempt. On failure it only hides the wait circle, and buttons stay disabled by
	/// the earlier DisableBtn call.
	/// </summary>
	private void OnHandleJade2Coin( bool isSuccess )
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnHandleJade2Coin;
		if ( isSuccess ) 
		{		
			// Removing before adding keeps exactly one subscription, even if this runs again
			// before the previous reply arrives.
			PublicHolder.Instance.NetworkCallback.Callback_AddCoinByJade_Event -= OnAddCoinByJade;
			PublicHolder.Instance.NetworkCallback.Callback_AddCoinByJade_Event += OnAddCoinByJade;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;	
			// The server's item index starts at 1, so slot 0 is sent as 1.
			PublicHolder.Instance.GlobalData.client.AddCoinByJade( PublicHolder.Instance.GlobalData.myId, (byte)( iBuyView + 1 ), true );
		}
	}
	
	/// <summary>
	/// Handles the server's reply to AddCoinByJade and unsubscribes itself, so each request gets
	/// one reply handled. Row 0 of the table holds the result code in column 0, and columns 2 and 1
	/// are passed to Bank.Reset before the code is checked.
	/// </summary>
	private void OnAddCoinByJade( bool isSuccess, Table tab )
	{
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_AddCoinByJade_Event -= OnAddCoinByJade;

		Debug.Log("OnAddCoinByJade: Success: " + isSuccess);
		if( isSuccess )
		{
			int iBack = 0;
			// A code that cannot be parsed falls back to 0 and is then matched against the
			// FireError values like any other code.
			if (!int.TryParse(tab.Value[0][0].ToString(), out iBack))
			{
				iBack = 0;
			}
			Debug.Log("OnAddCoinByJade: Result: " + iBack);
			
			PublicHolder.Instance.GlobalData.Bank.Reset( tab.Value[0][2].ToString(), tab.Value[0][1].ToString(), true );
			Debug.Log( "OnAddCoinByJade: " + tab.ToString() );
			
			// Only SUCCESS and GAME_2OF_RESOURCE_NOT_ENOUGH get a response. Any other code closes
			// no panel and shows nothing.
			switch( iBack )
			{
			case (int)FireError.SUCCESS:
			
				CSGlobalData.CurrencyExchange ce = PublicHolder.Instance.GlobalData.jade2Coin;
				int jadesSpent = 0;
				int coinsEarned = 0;
				if ( !int.TryParse(ce.GetFrom(iBuyView), out jadesSpent) )
				{
					jadesSpent = 0;
				}
				if ( !int.TryParse(ce.GetTo(iBuyView), out coinsEarned) )
				{
					coinsEarned = 0;
				}
				// The multiplier is recorded for analytics. For example, slot 0 with
				// isFirstChangeCoin1 set and a GetTo value of "1000" reports sc1_change 2000 and
				// exchange_bonus "2x".
				float doubleExchange = 1.0f;
				if ( (PublicHolder.Instance.GlobalData.isFirstChangeCoin1 && iBuyView == 0) || (PublicHolder.Instance.GlobalData.isFirstChangeCoin2 && iBuyView == 1) )
				{
					doubleExchange = 2.0f;
					coinsEarned = coinsEarned * 2;
				}
			
				Debug.Log("Coins to recieve: " + coinsEarned);
				
				ulong previousCoinValue = PublicHolder.Instance.GlobalData.Bank.Coins;
				ulong newCoinValue = previousCoinValue + (ulong)coinsEarned;

				Dictionary<string, string> eventContent = new Dictionary<string, string>();
				eventContent.Add("event", "transaction");
				eventContent.Add("event_type", "currency_exchange");
				eventContent.Add("event_subtype", "jade_to_silver");
				eventContent.Add("hc1_change", "-" + jadesSpent.ToString());
				eventContent.Add("sc1_change", coinsEarned.ToString());
				eventContent.Add("sc2_change", "0");
				eventContent.Add("energy_change", "0");
				if (doubleExchange != 1.0f)
					eventContent.Add("exchange_bonus", doubleExchange.ToString() + "x");
				SwrveComponent.Instance.SDK.NamedEvent("transaction.currency_exchange." + eventContent["event_subtype"], eventContent);
				
				com.adjust.sdk.AdjustEvent exchangeCoinsAdjust = new com.adjust.sdk.AdjustEvent("YOUR_ADJUST_EVENT_TOKEN_EXCHANGE_SILVER");
				com.adjust.sdk.Adjust.trackEvent(exchangeCoinsAdjust);
				
				CSAudioControl.singleAudio.PlayAu_UseCoinJade();
			
				// The first-exchange flags are cleared later, in ClickBuySuccess, when this
				// success panel is dismissed.
				ShowBuySuccess( 0, coinsEarned.ToString() );
			break;
			case (int)FireError.GAME_2OF_RESOURCE_NOT_ENOUGH:
				CSBtnManager.singleBtnManager.ShowBuyCoin( 0 );
				break;
			}
		}
	}
	
	/// <summary>
	/// Reached directly or through NetStatusChangedEvent. The confirmation panel is closed whether
	/// or not the connection succeeded, and a purchase starts only on success.
	/// </summary>
	private void HandleOnClickBuyView( bool isSuccess )
	{
		TrConfirmToBuy.gameObject.SetActive( false );

		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= HandleOnClickBuyView;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if( isSuccess )
		{
			OnHandleBuyViewClick();
		}
	}
	
	private int jadeToGet;
	private int iBuyView;	// 商品的index
	private bool isSMSBuy;
	
	/// <summary>
	/// Starts a store payment only in the jade view. The result comes back through
	/// HanlePayCallback, which is subscribed with remove-then-add so a repeated purchase never
	/// registers it twice.
	/// </summary>
	private void OnHandleBuyViewClick()
	{
		if( iShowIndex == 0 )
		{
			// 购买钻石	//
			
			PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
			PublishChannelHandler.Singleton.EventPayNativeCallback += HanlePayCallback;
			
			string productKey = PublicHolder.Instance.GlobalData.productID[iBuyView];

			CSCallBackEvent.singleCallBack.ShowWaitBuy();
			// Sets the double-jade marker on the IAP manager for a slot's first purchase, before
			// DoPay starts the payment.
			if( PublicHolder.Instance.GlobalData.FirstBuyJadeTag[iBuyView] == "0" )
			{
				NA_IAPManager.Instance.doubleJadePurchase = true;
			}
			PublishChannelHandler.Singleton.DoPay( productKey, 0 );
		}
	}
	
	/// <summary>
	/// Grants and reports a purchase for the current view. Costs or amounts that cannot be parsed
	/// fall back to 100. The jade path uses btnIndex for the mission and activity amounts but
	/// iBuyView for the granted jade. These match when the call comes from the pay callback.
	/// </summary>
	private void HandleBuyViewClick( int btnIndex )
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

		iBuyIndex = btnIndex;
		CSGlobalData.CurrencyExchange ce = null;
		switch ( iShowIndex )
		{
		case 0:
			ce = PublicHolder.Instance.GlobalData.dollar2Jade;
			break;
		case 1:
			ce = PublicHolder.Instance.GlobalData.jade2Coin;
			break;
		case 2:
			ce = PublicHolder.Instance.GlobalData.jade2Energy;
			break;
		default:
			return;
		}
		
		uint costNum = 0;
		if( !uint.TryParse( ce.GetFrom( btnIndex ), out costNum ) )
		{
			costNum = 100;
		}
		
		int getNum = 0;
		if( !int.TryParse( ce.GetTo( btnIndex ), out getNum ) )
		{
			getNum = 100;
		}
		
		switch ( iShowIndex )
		{
		case 0:
			// 购买钻石	//
			PublicHolder.Instance.GlobalData.SyncBankInfoFromServer( );

			// Check if completed any "PURCHASE" events

			PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(MissionType.PURCHASE, (uint)getNum);

			// The jade actually granted is GetTo of the slot, doubled on a first purchase. For
			// example, "60" becomes 120 while the mission progress above still adds the undoubled
			// 60.
			jadeToGet = 0;
			if( !int.TryParse( ce.GetTo( iBuyView ), out jadeToGet ) )
			{
				jadeToGet = 0;
			}
			
			bool isFirstOfIAP = false;
			if ( PublicHolder.Instance.GlobalData.FirstBuyJadeTag[iBuyView] == "0" )
			{
				jadeToGet = jadeToGet * 2;
				isFirstOfIAP = true;
				
				// The first-purchase tag is set to "1" only when JadeSale is "0". Otherwise the
				// slot keeps its doubled first-purchase status for later purchases.
				if ( PublicHolder.Instance.GlobalData.JadeSale == "0" )
				{
					PublicHolder.Instance.GlobalData.FirstBuyJadeTag[iBuyView] = "1";
				}
			}
			
			string productKey = PublicHolder.Instance.GlobalData.productID[iBuyView];
			
			PurchasableItem item = (PurchasableItem)Unibiller.GetPurchasableItemById( productKey );
			IapRewards r = new IapRewards("HC1", jadeToGet);
						
			// send iap event to swrve
			if (item != null) 
			{
				// Sending Buy Jade event to server
				HttpServiceAction.googlePlayPurchaseAction( PublicHolder.Instance.GlobalData.myId, productKey,
				                                           item.receipt,isFirstOfIAP, item.isoCurrencySymbol,item.priceInLocalCurrency+"",googlePlayPurchaseAction);
				
				// The store receipt is parsed as JSON, and its "json" and "signature" fields are
				// forwarded to the analytics IAP call. A missing key leaves the matching string
				// null.
				Dictionary<string, object> payload = MiniJSON.Json.Deserialize(item.receipt) as Dictionary<string, object>;
				object rec = null;
				object sig = null;
				payload.TryGetValue("json", out rec);
				payload.TryGetValue("signature", out sig);
				string receipt = rec as string;
				string signature = sig as string;
				
				SwrveComponent.Instance.SDK.IapGooglePlay(productKey, (double)item.priceInLocalCurrency, item.isoCurrencySymbol, r, receipt, signature);
				
				Debug.Log("[x] NA_Marketplace ---> Sending Swrve Jade purchase analytics event for purchase: "+productKey);
				Debug.Log("[x] NA_Marketplace ---> Product: \n"+item.Id+"\n"+((double)item.priceInLocalCurrency).ToString()+"\n"+item.isoCurrencySymbol+"\n"+((double)item.localizedPrice).ToString());
				Debug.Log("[x] NA_Marketplace ---> Receipt: \n"+receipt);
				Debug.Log("[x] NA_Marketplace ---> Signature: \n"+signature);
			}
			
			ShowBuySuccess( 1, jadeToGet.ToString() );

			// Activity checks receive the undoubled table amount getNum, not jadeToGet.
			PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.PurchaseEvent, getNum);

			break;
		case 1:
			// 购买金币	//
			if( PublicHolder.Instance.GlobalData.Bank.Jades >= costNum )
			{				
				ShowBuySuccess( 0, ce.GetTo( btnIndex ) );
			}
			else 
			{
				CSBtnManager.singleBtnManager.ShowBuyCoin( 0 );
			}
			break;
		case 2:
			// 购买能量	//
			if( PublicHolder.Instance.GlobalData.Bank.Jades >= costNum )
			{				
				ShowBuySuccess( 2, ce.GetTo( btnIndex ) );
			}
			else 
			{
				CSBtnManager.singleBtnManager.ShowBuyCoin( 0 );
			}
			break;
		}
	}
	
	/// <summary>
	/// Callback for the purchase report sent in HandleBuyViewClick. The bank is re-synced only when
	/// the request returned no error.
	/// </summary>
	public void googlePlayPurchaseAction(WWW www)
	{
		Debug.Log("googlePlayPurchaseAction Completed!");
		Debug.Log("WWW: "+www.text);
		if (www.error != null)
		{
			Debug.LogError("WWW Error: " + www.error);
		}
		else
		{
			PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();
		}
	}
	
	public void appleAppstorePurchaseAction(WWW www)
	{
		Debug.Log("appleAppstorePurchaseAction Completed!");
		if (www.error != null)
		{
			Debug.LogError("WWW Error: " + www.error);
		}
		else
		{
			PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();
		}
	}
	
	/// <summary>
	/// Unsubscribes itself and re-syncs the bank whatever the reported success.
	/// </summary>
	private void OnJadeAddedToServer( bool isSuccess, Table table )
	{
		Debug.Log( "On jade added to server. Success: " + isSuccess );
		
		PublicHolder.Instance.NetworkCallback.Callback_AddJade_Event -= OnJadeAddedToServer;
		PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();
	}
	
	/// <summary>
	/// The anim index selects the logo shown. Callers pass 0 for coins, 1 for jade and 2 for
	/// energy.
	/// </summary>
	private void ShowBuySuccess( int anim, string strDes )
	{
		TrBuyReceived.gameObject.SetActive( true );
		PSReceivedLogo.DoAnim( anim );
		STReceivedNum.Text = strDes;
	}
	
	/// <summary>
	/// Closing the success panel commits UI state. The bank change is announced, a used
	/// first-exchange bonus is cleared for slot 0 or 1, and a paused continue board restarts its
	/// 10-second countdown before the dialog destroys itself.
	/// </summary>
	private void ClickBuySuccess()
	{
		PublicHolder.Instance.GlobalData.Bank.OnChange();
		
		try 
		{
			if (iShowIndex == 1)
			{
				if ( iBuyView == 0 )
	        	{
					PublicHolder.Instance.GlobalData.isFirstChangeCoin1 = false;
				}
				else if( iBuyView == 1 )
				{
					PublicHolder.Instance.GlobalData.isFirstChangeCoin2 = false;
				}
			}
			
			if( CSNinja.singleNinja.isContinueForCoin && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming ) 
			{
				CSNinja.singleNinja.isContinueForCoin = false;
				if( CSNinja.singleNinja.theContinueBoard != null )
				{
					CSNinja.singleNinja.theContinueBoard.GetComponent<CSContinueNinjaLogic>().StartCountDown( 10 );
					// The continue board's z is reset to 120 while its x and y are kept.
					CSNinja.singleNinja.theContinueBoard.transform.localPosition = new Vector3( CSNinja.singleNinja.theContinueBoard.transform.localPosition.x, CSNinja.singleNinja.theContinueBoard.transform.localPosition.y, 120f );
				}
			}
			
			if( gameObject != null )
			{
				Destroy( gameObject );
			}
		}
		catch (System.Exception e)
		{
			PublicHolder.Instance.GlobalData.Logger( "click buy success  " + e.Message );
		}
	}
	
	/// <summary>
	/// The back-button entry is removed only when buttons are enabled. The rest of the close runs
	/// either way, and any exception is logged instead of propagating.
	/// </summary>
	private void ClickCloseBuyDialog()
	{
		if( !CSBtnManager.singleBtnManager.isBtnNotWork )
		{
			AndroidBackButtonHandler.Instance.RemoveLastEvent();
		}
		
		PublicHolder.Instance.GlobalData.Bank.OnChange();

		try 
		{
			// This checks isContinuePause, while ClickBuySuccess checks isContinueForCoin. Both
			// restart the 10-second countdown and clear isContinueForCoin.
			if( CSNinja.singleNinja.isContinuePause && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming )
			{
				if( CSNinja.singleNinja.theContinueBoard != null )
				{
					CSNinja.singleNinja.theContinueBoard.transform.localPosition = new Vector3( CSNinja.singleNinja.theContinueBoard.transform.localPosition.x, CSNinja.singleNinja.theContinueBoard.transform.localPosition.y, 120f );
					CSNinja.singleNinja.theContinueBoard.GetComponent<CSContinueNinjaLogic>().StartCountDown( 10 );
				}
				CSNinja.singleNinja.isContinueForCoin = false;
			}
			
			if( gameObject != null )
			{
				Destroy( gameObject );
			}
		}
		catch (System.Exception e)
		{
			PublicHolder.Instance.GlobalData.Logger( " On close buy dialog " + e.Message );
		}
	}
	
	/// <summary>
	/// The jade and coin tabs call ShowPurchaseView with 0 and 1. No tab here opens view 2.
	/// </summary>
	private void ClickShowJade()
	{
		ShowPurchaseView( 0 );
	}
	
	private void ClickShowCoins()
	{
		ShowPurchaseView( 1 );
	}
	
	private void ClickChangeToYixin()
	{
		TrChangeToYixin.gameObject.SetActive( false );
		
		CSNinja.singleNinja.OnGuestToYixinLogin();
	}
	
	private void ClickCanleChangeYixin()
	{
		TrChangeToYixin.gameObject.SetActive( false );
	}
	
	private void ClickSMSBuy()
	{
		BuyJade( true );
	}
	
	private void ClickConfirmBuyJade()
	{		
		BuyJade( false );
	}
	
	/// <summary>
	/// The SMS and normal confirm buttons share this path, and _isSMSBuy is stored in isSMSBuy.
	/// When the heartbeat fails, the purchase waits for NetStatusChangedEvent after
	/// EnableServer(false). Otherwise it continues at once.
	/// </summary>
	private void BuyJade( bool _isSMSBuy )
	{
		if ( CSBtnManager.singleBtnManager.isBtnNotWork ) //5秒钟内不能点击多次购买
			return;
			
		CSBtnManager.singleBtnManager.DisableBtn( 5f );
		
		isSMSBuy = _isSMSBuy;// true时走短信购买
		
		if ( !PublicHolder.Instance.GlobalData.client.HeartBeat() )
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= HandleOnClickBuyView;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += HandleOnClickBuyView;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer( false );
		}
		else 
		{
			HandleOnClickBuyView( true );
		}
	}
	
    private void ClickCancelBuyJade()
    {
    	TrConfirmToBuy.gameObject.SetActive( false );
    }
    
    /// <summary>
    /// Follows the same guard-and-heartbeat pattern as BuyJade, but closes the exchange
    /// confirmation first and continues in OnHandleJade2Coin.
    /// </summary>
    private void ClickConfirmChangeCoin()
    {
    	if ( CSBtnManager.singleBtnManager.isBtnNotWork ) //5秒钟内不能点击多次购买
			return;
			
    	CSBtnManager.singleBtnManager.DisableBtn( 5f );
    	TrConfirmChangeCoin.gameObject.SetActive( false );
		
    	if ( !PublicHolder.Instance.GlobalData.client.HeartBeat() )
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnHandleJade2Coin;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnHandleJade2Coin;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer( false );
		}
		else 
		{
			OnHandleJade2Coin( true );
		}
    }
    
    private void ClickCancelChangeCoin()
    {
    	TrConfirmChangeCoin.gameObject.SetActive( false );
    }
    
    /// <summary>
    /// Re-enables RedUICamera and removes this component's network and payment handlers, so events
    /// raised after destruction do not reach this dialog.
    /// </summary>
    void OnDestroy()
    {
    	RedUICamera.SetCameraEnable( true );
    	PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= HandleOnClickBuyView;
		PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnHandleJade2Coin;
		PublicHolder.Instance.NetworkCallback.Callback_AddCoinByJade_Event -= OnAddCoinByJade;
    }
}
