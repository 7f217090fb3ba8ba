// Stand-in for the Unibill in-app purchase plug-in. Billing is not rebuilt: every purchase the
// game starts answers failed (the device has no billing service: no items are loaded). Only a test's own call to
// Unibiller.CompletePurchase makes the next purchase of an item succeed; the store then knows its receipt as paid. Virtual currency balances are kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public enum UnibillError { GOOGLEPLAY_BILLING_UNAVAILABLE }

public class PurchasableItem {
	public string Id, LocalId, name, description, isoCurrencySymbol, localizedPriceString, receipt;
	public decimal priceInLocalCurrency, localizedPrice;
}

public class PurchaseEvent {
	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }

	public PurchaseEvent(PurchasableItem item, string receipt) {
		PurchasedItem = item;
		Receipt = receipt;
	}
}

public static class Unibiller {
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseDeferred;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<bool> onTransactionsRestored;

	static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
	static readonly List<UnibillError> errors = new List<UnibillError>();
	static readonly Dictionary<string, string> approved = new Dictionary<string, string>(), paid = new Dictionary<string, string>();

	public static bool Initialised { get; private set; }

	public static UnibillError[] Errors {
		get { return errors.ToArray(); }
	}

	public static void Initialise(List<object> mutators = null) {
		Initialised = true;
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	// Without a billing service no items are loaded (null); only an item a test has paid for is known, by its id alone,
	// until the server has checked the receipt.
	public static PurchasableItem GetPurchasableItemById(string id) {
		lock (paid) return id != null && (approved.ContainsKey(id) || paid.ContainsValue(id)) ? items[id] : null;
	}

	// Fails unless the test has paid for this purchase (CompletePurchase); then it completes with that receipt.
	public static void initiatePurchase(string purchasableId, string developerPayload = "") {
		PurchasableItem item = GetPurchasableItemById(purchasableId);
		string receipt;
		if (approved.TryGetValue(purchasableId, out receipt) && approved.Remove(purchasableId)) {
			item.receipt = receipt;
			lock (paid) paid[receipt] = purchasableId;
			if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(item, receipt));
			return;
		}
		Debug.Log("[Unibill] purchase of " + purchasableId + " failed: no billing service");
		errors.Add(UnibillError.GOOGLEPLAY_BILLING_UNAVAILABLE);
		if (onPurchaseFailed != null) onPurchaseFailed(item);
	}

	// For tests only: the store is paid for the next purchase of the item, which completes with this receipt.
	public static void CompletePurchase(string purchasableId, string receipt) {
		approved[purchasableId] = receipt;
		if (!items.ContainsKey(purchasableId))
			items[purchasableId] = new PurchasableItem { Id = purchasableId, LocalId = purchasableId, name = purchasableId, description = string.Empty,
				isoCurrencySymbol = string.Empty, localizedPriceString = string.Empty };
	}

	// The store's answer to a server that checks a posted receipt: paid for this item, and not checked before.
	public static bool ConsumeReceipt(string purchasableId, string receipt) {
		string id;
		lock (paid) return receipt != null && paid.TryGetValue(receipt, out id) && id == purchasableId && paid.Remove(receipt);
	}

	public static void restoreTransactions() {
		if (onTransactionsRestored != null) onTransactionsRestored(false);
	}

	public static decimal GetCurrencyBalance(string currencyId) {
		decimal balance;
		decimal.TryParse(PlayerPrefs.GetString("Unibill.balance." + currencyId, "0"), NumberStyles.Number, CultureInfo.InvariantCulture, out balance);
		return balance;
	}

	public static void CreditBalance(string currencyId, decimal amount) {
		SetBalance(currencyId, GetCurrencyBalance(currencyId) + amount);
	}

	public static bool DebitBalance(string currencyId, decimal amount) {
		decimal balance = GetCurrencyBalance(currencyId);
		if (amount > balance) return false;
		SetBalance(currencyId, balance - amount);
		return true;
	}

	static void SetBalance(string currencyId, decimal balance) {
		PlayerPrefs.SetString("Unibill.balance." + currencyId, balance.ToString(CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}
}
