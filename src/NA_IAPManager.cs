/*
 * Wraps the Unibiller purchasing library in a lazily created manager that lasts across scene
 * loads, and reports every purchase outcome both as an analytics event and as a status on
 * PublishChannelHandler. Instance builds the manager on first use, and _Initialize subscribes to
 * the biller's events before starting it; _onBillerReady later sets Initialized and raises
 * onUnibillerInitialized. The nested BankSystem keeps Coin, Jade and Cup balances in Unibiller's
 * virtual currencies and refuses every change until Initialized is true, so it holds back its
 * first Reset until that event. Exchange tables in PublicHolder's GlobalData supply the jade
 * amounts reported for completed purchases and the rates used by Dollar2Jade, Jade2Energy and
 * Jade2Coin.
 */
#define V2

using UnityEngine;

using System.Collections.Generic;

// -----------------------------------------------------

public class NA_IAPManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton, filled either by the scene search or by the creation path in Instance.
	/// </summary>
	private static NA_IAPManager _instance;
	/// <summary>
	/// Outside code sets this before a purchase. When it is true, the completion handler reports
	/// twice the table's jade amount. It is cleared on failure, on cancel and after the doubling.
	/// </summary>
	public bool doubleJadePurchase = false;
	private bool _initialized = false;
	/// <summary>
	/// Stays CRITICAL_ERROR until _onBillerReady stores the state the biller reports.
	/// </summary>
	private UnibillState _state = UnibillState.CRITICAL_ERROR;

	/// <summary>
	/// Raised from _onBillerReady with true unless the state is CRITICAL_ERROR. BankSystem uses it
	/// to delay its first Reset.
	/// </summary>
	public event System.Action<bool> onUnibillerInitialized;

	public static NA_IAPManager Instance
	{
		get
		{
			if (_instance == null)
			{
				// An instance already in the scene is returned as it is. _Initialize is called
				// only for an instance created further down.
				NA_IAPManager _tempInstance = FindObjectOfType<NA_IAPManager>();
				if (_tempInstance != null)
				{
					_instance = _tempInstance;
				}
				else
				{
					// Create overarching container
                    GameObject _managers = GameObject.Find ("_Managers");

                    // Reuses a shared "_Managers" container if one exists and creates it
                    // otherwise. It is kept across scene loads, so the manager parented under it
                    // survives as well.
                    if (_managers == null)
                    {

                        _managers = new GameObject("_Managers");
                    }

                    DontDestroyOnLoad(_managers);


                    // Create manager gameobject
					var _managerIAPManager = new GameObject();
					_managerIAPManager.name = "_" + typeof(NA_IAPManager).ToString();
					_managerIAPManager.transform.SetParent(_managers.transform);
					_instance = _managerIAPManager.AddComponent<NA_IAPManager>();

					// Subscribes to the biller and starts it, but only for the instance made here.
					_instance._Initialize();
				}
			}
			return _instance;	
		}
	}

	/// <summary>
	/// Has no body. Calling Instance.Create() only makes the Instance getter run, which creates the
	/// manager if none exists yet.
	/// </summary>
	public void Create()
	{
		// Used to instantiate instance
	}

	/// <summary>
	/// Becomes true as soon as the biller-ready callback arrives, even when the state is
	/// CRITICAL_ERROR. It does not mean purchasing works; check State for that.
	/// </summary>
	public bool Initialized
	{
		get
		{
			return _initialized;
		}
	}

	public UnibillState State{

		get{
			return _state;
		}

	}

	/// <summary>
	/// The handlers are attached before Initialise, so a ready callback raised during Initialise
	/// still reaches _onBillerReady.
	/// </summary>
	void _Initialize()
	{
		Unibiller.onBillerReady += _onBillerReady;
		Unibiller.onPurchaseCancelled += _onPurchaseCancelled;
		Unibiller.onPurchaseCompleteEvent += _onPurchaseCompleteEvent;
		Unibiller.onPurchaseDeferred += _onPurchaseDeferred;
		Unibiller.onPurchaseFailed += _onPurchaseFailed;
		Unibiller.onTransactionsRestored += _onTransactionsRestored;

		Unibiller.Initialise(null);
	}

	/// <summary>
	/// Detaches the same handlers. Unibiller's events are static and would otherwise keep calling
	/// this destroyed component.
	/// </summary>
	void OnDestroy()
	{
		Unibiller.onBillerReady -= _onBillerReady;
		Unibiller.onPurchaseCancelled -= _onPurchaseCancelled;
		Unibiller.onPurchaseCompleteEvent -= _onPurchaseCompleteEvent;
		Unibiller.onPurchaseDeferred -= _onPurchaseDeferred;
		Unibiller.onPurchaseFailed -= _onPurchaseFailed;
		Unibiller.onTransactionsRestored -= _onTransactionsRestored;
	}

	// IAP supports --------
	public void Restore()
	{

		// If the biller is not ready, this reports Unsupport to the channel handler, shows a
		// five-second notice and hides the wait indicator. Otherwise the result arrives later
		// through _onTransactionsRestored.
		if (!Unibiller.Initialised)
			
		{
		
			PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_Unsupport, "Payment service not initalized. Failed to restore purchases.");

			CSReceiveRewardDialog.Instance.ShowReceivedWord("Payment service not initialized. Failed to restore purchases.", 5.0f);
			CSCallBackEvent.singleCallBack.HideWaitBuy ();
			return;
		}
			Unibiller.restoreTransactions();

	}

	/// <summary>
	/// Checks the biller and the item, sends an iap_attempt analytics event, then starts the
	/// purchase. The outcome comes back later through the _onPurchase handlers.
	/// </summary>
	public void PurchaseIAP(string id)
	{

		if (!Unibiller.Initialised){
			
			PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_Unsupport, "Payment service not initalized. Failed to purchase.");

			CSReceiveRewardDialog.Instance.ShowReceivedWord("Payment service not initialized. Failed to purchase.", 5.0f);
			CSCallBackEvent.singleCallBack.HideWaitBuy ();
			return;
		}

		PurchasableItem _item = Unibiller.GetPurchasableItemById(id);
		// An id the biller does not know is reported as Unsupport, and a notice is shown.
		if (_item == null)
		{
			PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_Unsupport, "Selected item is not a valid purchasable item. Failed to purchase.");

			CSReceiveRewardDialog.Instance.ShowReceivedWord("Selected item is not a valid purchasable item.", 5.0f);
			return;
		}

		// Swrve event: iap_attempt --------------------------------------------
		string _usdPriceString = string.Empty;
		// Maps known store product ids to fixed USD price labels that include a dollar sign. Any
		// other id leaves the string empty.
		switch (_item.LocalId) 
		{
		case "com.zenvalor_na.nmd2.jade_001":
			_usdPriceString = "$0.99";
			break;
		case "com.zenvalor_na.nmd2.jade_002":
			_usdPriceString = "$4.99";
			break;
		case "com.zenvalor_na.nmd2.jade_003":
			_usdPriceString = "$9.99";
			break;
		case "com.zenvalor_na.nmd2.jade_004":
			_usdPriceString = "$24.99";
			break;
		case "com.zenvalor_na.nmd2.jade_005":
			_usdPriceString = "$49.99";
			break;
		case "com.zenvalor_na.nmd2.jade_006":
			_usdPriceString = "$99.99";
			break;
		case "com.zenvalor_na.nmd2.starter_package":
			_usdPriceString = "$4.99";
			break;
		case "com.zenvalor_na.nmd2.steve_aoki_skin":
			_usdPriceString = "$4.99";
			break;
		default:
			break;
		}

		Dictionary<string, string> _iapAttemptEvent = new Dictionary<string, string>
		{
			{ "event", "transaction" },
			{ "event_type", "iap_attempt" },
			{ "iap_id", _item.Id },
			{ "product_id", _item.LocalId },
			{ "iap_name", _item.name },
			{ "iap_desc", _item.description },
			{ "local_cur_type", _item.isoCurrencySymbol },
			{ "local_cur_cost", _item.localizedPriceString }
		};

		// usd_cost is added only when the id matched above, so unknown products send the event
		// without that key.
		if (!string.IsNullOrEmpty (_usdPriceString)) {
			_iapAttemptEvent.Add ("usd_cost", _usdPriceString);
		}

		// The attempt event is sent before initiatePurchase, so it is recorded whatever the
		// purchase outcome turns out to be.
		SwrveComponent.Instance.SDK.NamedEvent ("transaction.iap_attempts", _iapAttemptEvent);
		// -------------------------------------------------------------------------
		Unibiller.initiatePurchase(id);
	}

	/// <summary>
	/// Listeners learn success from the bool argument, not from Initialized.
	/// </summary>
	private void _onBillerReady(UnibillState state)
	{
		Debug.Log("[x] NA_Marketplace ---> _onBillerReady completed with output: " + state.ToString());
		_initialized = true;

		_state = state;

		if (onUnibillerInitialized != null)
		{
			onUnibillerInitialized(state != UnibillState.CRITICAL_ERROR);
		}
	}

	private void _onPurchaseFailed(PurchasableItem product)
	{
		// Take the last error constant as the failure reason
		UnibillError[] _errors = Unibiller.Errors;
		string _errorMessage = string.Empty;

		// The last entry of Unibiller.Errors becomes fail_reason. With no errors, fail_reason is
		// an empty string.
		if (_errors.Length > 0)
		{ 
			_errorMessage = _errors[_errors.Length - 1].ToString();
		}

		// Swrve event: iap_fail --------------------------------------------
		var iapFailEvent = new Dictionary<string, string> {
			{ "event", "transaction" },
			{ "event_type", "iap_fail" },
			{ "iap_id", product.Id },
			{ "product_id", product.LocalId },
			{ "fail_reason", _errorMessage }
		};

		SwrveComponent.Instance.SDK.NamedEvent ("transaction.iap_fail", iapFailEvent);
		// ---------------------------------------------------------------------
		doubleJadePurchase = false;

		// The double-jade flag was cleared just above, so it cannot carry over into the next
		// purchase.
		PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "Payment failed.");
	}

	/// <summary>
	/// Sent to analytics as iap_fail with a fixed PURCHASE_CANCELLED reason, but reported to the
	/// channel handler as PayCancel rather than PayFail.
	/// </summary>
	private void _onPurchaseCancelled(PurchasableItem product)
	{
		// Swrve event: iap_fail --------------------------------------------
		var iapFailEvent = new Dictionary<string, string> {
			{ "event", "transaction" },
			{ "event_type", "iap_fail" },
			{ "iap_id", product.Id },
			{ "product_id", product.LocalId },
			{ "fail_reason", "PURCHASE_CANCELLED" }
		};

		SwrveComponent.Instance.SDK.NamedEvent ("transaction.iap_fail", iapFailEvent);
		// ---------------------------------------------------------------------
		doubleJadePurchase = false;

		PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayCancel, "Payment cancelled.");
	}

	/// <summary>
	/// Only reports the purchase: it works out the jade amount for analytics and fires PaySuccess.
	/// No balance is changed in this handler.
	/// </summary>
	private void _onPurchaseCompleteEvent(PurchaseEvent purchaseEvent)
	{
		string tmpGemCount = "DATA_ERROR";
		int index = -1;
		// Linear search of productID for the purchased item's Id. If the item is absent, index
		// stays -1 and hc1_change stays DATA_ERROR.
		for (int i = 0; i < PublicHolder.Instance.GlobalData.productID.Length; ++i)
		{
			if (PublicHolder.Instance.GlobalData.productID[i] == purchaseEvent.PurchasedItem.Id)
			{
				index = i;
				break;
			}
		} 
		if (index != -1)
		{
			// Swrve - implement buy 1 get 1 --------------------
			// find the tmpGemCount (given value)
			if (index >= 0 && index < PublicHolder.Instance.GlobalData.dollar2Jade.Count) 
			{
				// dollar2Jade is indexed in step with productID. For example, "500" with
				// doubleJadePurchase true becomes "1000". An entry that does not parse as an int
				// becomes DATA_ERROR.
				tmpGemCount = PublicHolder.Instance.GlobalData.dollar2Jade.GetTo (index);
				if (doubleJadePurchase) {
					int intTmpGemCount = 0;
					if (int.TryParse (tmpGemCount, out intTmpGemCount)) {
						intTmpGemCount = intTmpGemCount * 2;

						tmpGemCount = intTmpGemCount.ToString ();
					} else {
						tmpGemCount = "DATA_ERROR";
						Debug.LogError ("[x] NA_IAPManager ---> Swrve event: Jade: DATA ERROR");
					}
					// The flag is cleared only on this path, so a product missing from productID
					// leaves it set.
					doubleJadePurchase = false;
				}
			} 
			// -----------------------------------------------------
		}

		string IAP_PRICE_USD = string.Empty;
		// Same price table as PurchaseIAP but without the dollar sign. Unknown ids fall back to
		// priceInLocalCurrency, which is the local amount and is not converted to USD.
		switch (purchaseEvent.PurchasedItem.LocalId) 
		{
		case "com.zenvalor_na.nmd2.jade_001":
			IAP_PRICE_USD = "0.99";
			break;
		case "com.zenvalor_na.nmd2.starter_package":
			IAP_PRICE_USD = "4.99";
			break;
		case "com.zenvalor_na.nmd2.jade_002":
			IAP_PRICE_USD = "4.99";
			break;
		case "com.zenvalor_na.nmd2.steve_aoki_skin":
			IAP_PRICE_USD = "4.99";
			break;
		case "com.zenvalor_na.nmd2.jade_003":
			IAP_PRICE_USD = "9.99";
			break;
		case "com.zenvalor_na.nmd2.jade_004":
			IAP_PRICE_USD = "24.99";
			break;
		case "com.zenvalor_na.nmd2.jade_005":
			IAP_PRICE_USD = "49.99";
			break;
		case "com.zenvalor_na.nmd2.jade_006":
			IAP_PRICE_USD = "99.99";
			break;
		default:
			// assign the price in local currency
			IAP_PRICE_USD = purchaseEvent.PurchasedItem.priceInLocalCurrency.ToString();
			break;
		}

		// Swrve event: iap_transaction --------------------------------------------
		var iapTransactionEvent = new Dictionary<string, string> {
			{ "event", "transaction" },
			{ "event_type", "iap_transaction" },
			{ "iap_id", purchaseEvent.PurchasedItem.Id },
			{ "product_id", purchaseEvent.PurchasedItem.LocalId },
			{ "iap_name", purchaseEvent.PurchasedItem.name },
			{ "iap_desc", purchaseEvent.PurchasedItem.description },
			{ "local_cur_type", purchaseEvent.PurchasedItem.isoCurrencySymbol },
			{ "local_cur_cost", purchaseEvent.PurchasedItem.localizedPriceString },
			{ "usd_cost", IAP_PRICE_USD },
			{ "receipt_id", purchaseEvent.Receipt },
			{ "hc1_change", tmpGemCount },
			{ "sc1_change", "0" }
		};

		// hc1_change carries the jade figure worked out above, and sc1_change is always "0".
		SwrveComponent.Instance.SDK.NamedEvent ("transaction.iap_transaction", iapTransactionEvent);
		// ----------------------------------------------------------------------------

		PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PaySuccess, "Payment successful.");
	}

	/// <summary>
	/// A deferred purchase maps to PayStatus_Unknow, and no analytics event is sent.
	/// </summary>
	private void _onPurchaseDeferred(PurchasableItem product)
	{
		PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_Unknow, "Payment deferred.");
	}

	/// <summary>
	/// The restore result maps onto one of two channel statuses.
	/// </summary>
	private void _onTransactionsRestored(bool restored)
	{
		if (restored)
		{
			PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_TransactionsRestored, "Transactions Restored.");
		}
		else
		{
			PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_TransactionsRestoredFailed, "Transactions Not Restored.");
		}
	}
	// ---------------------

	[System.Serializable]
	public class BankSystem
	{
		/// <summary>
		/// Listeners use the NotifyMe delegate from CSGlobalData.BankSystem. Each successful
		/// balance change fires it through OnChange.
		/// </summary>
		public event CSGlobalData.BankSystem.NotifyMe valueChange;

		// Declare initial amounts
		private string _initialCoins = string.Empty;
		/// <summary>
		/// Starting balances kept as strings until the biller is ready, then applied by Reset.
		/// </summary>
		private string _initialJade = string.Empty;

		/// <summary>
		/// If the manager is already initialised, Reset runs at once; otherwise it waits for
		/// onUnibillerInitialized. Reading NA_IAPManager.Instance here also creates the manager if
		/// none exists.
		/// </summary>
		public BankSystem(ulong _ulongSecretor, string _coin, string _jade)
		{
			_initialCoins = _coin;
			_initialJade = _jade;

			// Our Unibiller initialization may have not completed when this BankSystem gets called - check:
			if (!NA_IAPManager.Instance.Initialized)
			{
				NA_IAPManager.Instance.onUnibillerInitialized += _OnBillerInitialized;

				Debug.LogWarning("[x] NA_Marketplace ---> Delaying BankSystem initialization until Unibiller complete.");
			}
			else
			{
				// If we have, continue the initialization process.
				_OnBillerInitialized(NA_IAPManager.Instance.State != UnibillState.CRITICAL_ERROR);
			}
		}

		/// <summary>
		/// Unibiller's "Coin" balance cast to ulong. Jades and Cups read their own currency names
		/// the same way.
		/// </summary>
		public ulong Coins
		{
			get
			{
				// Get the current Coin balance.
				return (ulong) Unibiller.GetCurrencyBalance ("Coin");
			}
		}

		public ulong Jades
		{
			get
			{
				// Get the current Jade balance.
				return (ulong) Unibiller.GetCurrencyBalance ("Jade");
			}
		}

		/// <summary>
		/// Fish are read from the Treasure store, not from Unibiller.
		/// </summary>
		public ulong Fishs
		{
			get
			{
				// Get the current amount of Fish from the central Treasure Manager.
				return (ulong) PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Fish);
			}
		}

		public ulong Cups
		{
			get
			{
				// Regarding Cups: strictly these are in-game currency and have no IAP association.
				return (ulong) Unibiller.GetCurrencyBalance ("Cup");
			}
		}
		/// <summary>
		/// Unsubscribes first, so it runs only once for each BankSystem. Reset still works after a
		/// failed start, because _onBillerReady has already set Initialized, which every balance
		/// method checks.
		/// </summary>
		private void _OnBillerInitialized(bool succeeded)
		{
			NA_IAPManager.Instance.onUnibillerInitialized -= _OnBillerInitialized;

			if (succeeded)
			{

			}
			else
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system (Unibill) failed to initialize - initializing BankSystem without purchasing.");
			}

			Reset(_initialCoins, _initialJade);

			Debug.Log("[x] NA_Marketplace ---> Finished initialization.");
		}

		public void AddNotify(CSGlobalData.BankSystem.NotifyMe me)
		{
			valueChange += me;
		}

		public void DelNotify(CSGlobalData.BankSystem.NotifyMe me)
		{
			valueChange -= me;
		}

		public void OnChange()
		{
			// The null check avoids invoking an event that has no subscribers.
			if (valueChange != null)
			{
				valueChange();
			}
		}

		/// <summary>
		/// Credits Unibiller's "Coin" currency. Returns false before initialisation or when amount
		/// is zero or less. reason only appears in the log.
		/// </summary>
		public bool AddCoin(decimal amount, string reason = "")
		{
			if (!NA_IAPManager.Instance.Initialized)
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system has not been initialized - unable to purchase.");
				return false;
			}

			if (amount > 0.0m)
			{
				Debug.Log("[x] NA_Marketplace ---> Adding Coins... Balance: " + Unibiller.GetCurrencyBalance ("Coin"));

				Unibiller.CreditBalance("Coin", amount);

				Debug.Log("[x] NA_Marketplace ---> Added " + amount.ToString() + " Coins to balance. New Balance: " + Unibiller.GetCurrencyBalance ("Coin") + ", Reason (not stored): " + reason);

				OnChange();

				return true;
			}

			Debug.LogError("[x] NA_Marketplace ---> Failed to add Coins: amount was <= 0.0m. Amount: " + amount.ToString());
			return false;
		}

		/// <summary>
		/// Same rules as AddCoin, applied to the "Jade" currency.
		/// </summary>
		public bool AddJade(decimal amount, string reason = "")
		{
			if (!NA_IAPManager.Instance.Initialized)
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system has not been initialized - unable to purchase.");
				return false;
			}

			if (amount > 0.0m)
			{
				Debug.Log("[x] NA_Marketplace ---> Adding Jade... Balance: " + Unibiller.GetCurrencyBalance ("Jade"));

				Unibiller.CreditBalance("Jade", amount);

				Debug.Log("[x] NA_Marketplace ---> Added " + amount.ToString() + " Jade to balance. New Balance: " + Unibiller.GetCurrencyBalance ("Jade") + ", Reason (not stored): " + reason);

				OnChange();

				return true;
			}

			Debug.LogError("[x] NA_Marketplace ---> Failed to add Jade: amount was <= 0.0m. Amount: " + amount.ToString());
			return false;
		}

		/// <summary>
		/// Same rules as AddCoin, applied to the "Cup" currency.
		/// </summary>
		public bool AddCup(decimal amount, string reason = "")
		{
			if (!NA_IAPManager.Instance.Initialized)
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system has not been initialized - unable to purchase.");
				return false;
			}

			if (amount > 0.0m)
			{
				Debug.Log("[x] NA_Marketplace ---> Adding Cup... Balance: " + Unibiller.GetCurrencyBalance ("Cup"));

				// Regarding Cups: strictly these are in-game currency and have no IAP association.
				Unibiller.CreditBalance("Cup", amount);

				Debug.Log("[x] NA_Marketplace ---> Added " + amount.ToString() + " Cup to balance. New Balance: " + Unibiller.GetCurrencyBalance ("Cup") + ", Reason (not stored): " + reason);

				OnChange();

				return true;
			}

			Debug.LogError("[x] NA_Marketplace ---> Failed to add Cup: amount was <= 0.0m. Amount: " + amount.ToString());
			return false;
		}

		/// <summary>
		/// Spends only when 0 &lt; theJades &lt;= the current balance; for a ulong, "&lt;= 0" means
		/// exactly 0. If an audio controller exists it plays the spend sound, then debits the
		/// balance and notifies listeners.
		/// </summary>
		public bool UseJade2(ulong theJades, string _reason = "")
		{
			if (!NA_IAPManager.Instance.Initialized)
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system has not been initialized - unable to purchase.");
				return false;
			}

			if (theJades > Jades || theJades <= 0)
			{
				Debug.LogWarning("[x] NA_Marketplace ---> Failed to spend Jade: amount was <= 0.0m or we do not have enough Jade. Amount: " + theJades.ToString() + ", Reason: " + _reason);
				return false;
			}

			if (CSAudioControl.singleAudio != null)
			{
				CSAudioControl.singleAudio.PlayAu_UseCoinJade();
			}
				
			// Remove the jades
			Unibiller.DebitBalance("Jade", theJades);

			OnChange();

			return true;
		}

		/// <summary>
		/// Same rules as UseJade2, applied to the Coin balance.
		/// </summary>
		public bool UseCoin2(ulong theCoins, string _reson = "")
		{
			if (!NA_IAPManager.Instance.Initialized)
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system has not been initialized - unable to purchase.");
				return false;
			}

			if (theCoins > Coins || theCoins <= 0)
			{
				Debug.LogWarning("[x] NA_Marketplace ---> Failed to spend Coins: amount was <= 0.0m or we do not have enough Coins. Amount: " + theCoins.ToString() + ", Reason: " + _reson);
				return false;
			}

			if (CSAudioControl.singleAudio != null)
			{
				CSAudioControl.singleAudio.PlayAu_UseCoinJade();
			}

			// RemoveCoins
			Unibiller.DebitBalance("Coin", theCoins);

			OnChange();

			return true;
		}

		/// <summary>
		/// Same rules as UseCoin2, applied to Cups, but no sound is played.
		/// </summary>
		public bool UseCup(ulong theCups, string _reason = "")
		{
			if (!NA_IAPManager.Instance.Initialized)
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system has not been initialized - unable to purchase.");
				return false;
			}

			if (theCups > Cups || theCups <= 0)
			{
				Debug.LogWarning("[x] NA_Marketplace ---> Failed to spend Cups: amount was <= 0.0m or we do not have enough Cups. Amount: " + theCups.ToString() + ", Reason: " + _reason);
				return false;
			}

			if (CSAudioControl.singleAudio != null)
			{
			}

			// RemoveCups
			Unibiller.DebitBalance("Cup", theCups);

			OnChange();

			return true;
		}

		/// <summary>
		/// Applies the coin target, then the jade target.
		/// </summary>
		public bool Reset(string strCoin, string strJade, bool isOnChange = true)
		{
			bool tmpResult = true;

			bool coinsToPurchase = ResetCoin(strCoin, isOnChange);
			bool jadeToPurchase = ResetJade(strJade, isOnChange);

			// == binds tighter than &&, so with tmpResult true this is jadeToPurchase &&
			// coinsToPurchase: true only when both succeed.
			return jadeToPurchase && coinsToPurchase == tmpResult;
		}

		public bool ResetCoin(string strCoin, bool isOnChange = true)
		{
			if (!NA_IAPManager.Instance.Initialized)
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system has not been initialized - unable to purchase.");
				return false;
			}

			ulong tmpCoin = 0;
			tmpCoin = 0;

			if (!ulong.TryParse(strCoin, out tmpCoin))
			{
				Debug.LogError("[x] NA_Marketplace ---> Failed to parse the return value of the strCoin string: " + strCoin);
				return false;
			}

			// Example: a target of "150" with 100 coins gives difference 50 and calls AddCoin(50);
			// a target of "80" gives -20 and calls UseCoin2(20). Equal balances take the else
			// branch with 0, which UseCoin2 rejects with a warning, yet this method still returns
			// true.
			int difference = ((int)tmpCoin - ((int)Coins));

			if (tmpCoin > Coins)
			{
				Debug.Log("[x] NA_Marketplace ---> ResetCoin: Current coin balance < parsed balance: Adding: " + difference);

				AddCoin((ulong)Mathf.Abs(difference), "Adding Coins.");
			}
			else
			{
				Debug.Log("[x] NA_Marketplace ---> ResetCoin: Current coin balance > parsed balance: Removing: " + Mathf.Abs(difference));

				UseCoin2((ulong)Mathf.Abs(difference), "Removing Coins.");
			}

			// AddCoin and UseCoin2 already fire OnChange when they change the balance, so passing
			// isOnChange false drops only this extra notification.
			if (isOnChange)
				OnChange();

			return true;
		}

		public bool ResetJade(string strJade, bool isOnChange = true)
		{
			if (!NA_IAPManager.Instance.Initialized)
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system has not been initialized - unable to purchase.");
				return false;
			}

			ulong tmpJade = 0;
			tmpJade = 0;

			if (!ulong.TryParse(strJade, out tmpJade))
			{
				Debug.LogError("[x] NA_Marketplace ---> Failed to parse the return value of the strJade string: " + strJade);
				return false;
			}

			// Same difference steps as ResetCoin, applied to the Jade balance.
			int difference = ((int)tmpJade - ((int)Jades));

			if (tmpJade > Jades)
			{
				Debug.Log("[x] NA_Marketplace ---> ResetJade: Current jade balance < parsed balance: Adding: " + difference);

				AddJade((ulong)Mathf.Abs(difference), "Adding Jade.");
			}
			else
			{
				Debug.Log("[x] NA_Marketplace ---> ResetJade: Current jade balance > parsed balance: Removing: " + Mathf.Abs(difference));

				UseJade2((ulong)Mathf.Abs(difference), "Removing Jade.");
			}

			if (isOnChange)
				OnChange();

			return true;
		}

		/// <summary>
		/// Always returns false and leaves Cups unchanged.
		/// </summary>
		public bool ResetCup(string strcup, bool isOnChange = true)
		{
			Debug.LogWarning("[x] NA_Marketplace ---> Calling nonfunctional method 'ResetCup'.");
			return false;
		}

		/// <summary>
		/// Passes the string to Treasure. There is no initialisation check here, unlike the
		/// Unibiller-backed balances.
		/// </summary>
		public void ResetFish(string strfish)
		{
			PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Fish, strfish);

			OnChange();
		}

		// Currency exchange methods ----------------------------------------------------------------------------
		public bool Dollar2Jade (int iExchangeType)
		{
			// iExchangeType indexes dollar2Jade, and its GetTo value is the jade granted. The
			// success dialog appears before AddJade runs, and the method returns AddJade's result.
			if (!NA_IAPManager.Instance.Initialized)
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system has not been initialized - unable to purchase.");
				return false;
			}

			if (iExchangeType < 0 || iExchangeType >= PublicHolder.Instance.GlobalData.dollar2Jade.Count) 
			{
				Debug.LogError("[x] NA_Marketplace ---> iExchangeType outside the bounds of the Currency Exchange object's range. iExchangeType: " + iExchangeType);
				return false;
			}

			ulong tmpJadeInput;
			if (!ulong.TryParse (PublicHolder.Instance.GlobalData.dollar2Jade.GetTo (iExchangeType), out tmpJadeInput)) 
			{
				Debug.LogError ("[x] NA_Marketplace ---> Failed to parse the return value of the Currency Exchange object to a ulong. iExchangeType: " + iExchangeType);
				return false;
			}

			CSReceiveRewardDialog.Instance.ShowReceivedWord(" You have successfully purchased " + tmpJadeInput + " Jade", 2.0f);

			Debug.Log ("[x] NA_Marketplace ---> Successfully retrieved the conversion value in Jade. iExchangeType: " + iExchangeType);
			return AddJade(tmpJadeInput, "6");
		}

		public bool Jade2Energy (int iExchangeType)
		{
			if (!NA_IAPManager.Instance.Initialized)
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system has not been initialized - unable to purchase.");
				return false;
			}

			// The table must exist and have at least one entry before any index is tried.
			if (PublicHolder.Instance.GlobalData.jade2Energy == null || PublicHolder.Instance.GlobalData.jade2Energy.Count == 0) 
			{
				Debug.LogError ("[x] NA_Marketplace ---> Jade to Energy currency exchange not set up - unable to purchase Energy with Jade.");
				return false;
			}

			// A missing Energy object is also rejected here, with the same out-of-range log
			// message.
			if (iExchangeType < 0 || iExchangeType >= PublicHolder.Instance.GlobalData.jade2Energy.Count || PublicHolder.Instance.GlobalData.Energy == null) 
			{
				Debug.LogError("[x] NA_Marketplace ---> iExchangeType outside the bounds of the Currency Exchange object's range. iExchangeType: " + iExchangeType);
				return false;
			}

			ulong theJades;
			if (!ulong.TryParse (PublicHolder.Instance.GlobalData.jade2Energy.GetFrom (iExchangeType), out theJades)) 
			{
				Debug.LogError ("[x] NA_Marketplace ---> Failed to parse the return value of the Currency Exchange object to a ulong (theJades). iExchangeType: " + iExchangeType);
				return false;
			}

			int theEnergy;
			if (!int.TryParse (PublicHolder.Instance.GlobalData.jade2Energy.GetTo (iExchangeType), out theEnergy)) 
			{
				Debug.LogError ("[x] NA_Marketplace ---> Failed to parse the return value of the Currency Exchange object to a ulong (theEnergy). iExchangeType: " + iExchangeType);
				return false;
			}

			// Zero energy is allowed; only negative values are rejected.
			if (theEnergy < 0) 
			{
				Debug.LogError ("[x] NA_Marketplace ---> theEnergy was < 0. iExchangeType: " + iExchangeType);
				return false;
			}

			// UseJade2 checks the balance and rejects a zero jade cost. Energy is added only after
			// the jade has been spent.
			if (UseJade2 (theJades, "Purchasing Energy with Jade.")) 
			{
				PublicHolder.Instance.GlobalData.Energy.AddEnergy(theEnergy, true);

				Debug.Log ("[x] NA_Marketplace ---> Successfully added energy. iExchangeType: " + iExchangeType);
				return true;
			}

			Debug.LogError ("[x] NA_Marketplace ---> Failed to spend jade. iExchangeType: " + iExchangeType);
			return false;
		}

		public bool Jade2Coin (int iExchangeType)
		{
			if (!NA_IAPManager.Instance.Initialized)
			{
				Debug.LogError("[x] NA_Marketplace ---> Purchasing system has not been initialized - unable to purchase.");
				return false;
			}

			if (iExchangeType < 0 || iExchangeType >= PublicHolder.Instance.GlobalData.jade2Coin.Count) 
			{
				Debug.LogError("[x] NA_Marketplace ---> iExchangeType outside the bounds of the Currency Exchange object's range. iExchangeType: " + iExchangeType);
				return false;
			}

			ulong theJades;
			if (!ulong.TryParse (PublicHolder.Instance.GlobalData.jade2Coin.GetFrom (iExchangeType), out theJades)) 
			{
				Debug.LogError ("[x] NA_Marketplace ---> Failed to parse the return value of the Currency Exchange object to a ulong (theJades). iExchangeType: " + iExchangeType);
				return false;
			}

			ulong theCoins;
			if (!ulong.TryParse (PublicHolder.Instance.GlobalData.jade2Coin.GetTo (iExchangeType), out theCoins)) 
			{
				Debug.LogError ("[x] NA_Marketplace ---> Failed to parse the return value of the Currency Exchange object to a ulong (theCoins). iExchangeType: " + iExchangeType);
				return false;
			}

			// Balance check done here before anything is spent, giving a specific log with both
			// amounts.
			if (theJades > Jades) 
			{
				Debug.LogError ("[x] NA_Marketplace ---> Not enough jade. Current: " + Jades + ", Required: " + theJades + ", iExchangeType: " + iExchangeType);
				return false;
			}

            // UseJade2 and AddCoin each fire OnChange, and one more follows, so listeners get
            // three notifications for a single exchange.
            UseJade2(theJades, string.Empty); // Remove Jade
            AddCoin(theCoins, string.Empty);  // Add Coin to local device balance
            OnChange();

			Debug.Log("[x] NA_Marketplace ---> Successfully added coins. iExchangeType: " + iExchangeType);
			return true;
		}
		// ------------------------------------------------------------------------------------------------------
	}
}
