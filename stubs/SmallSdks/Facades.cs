// Stand-ins for small SDK facades: Appsee (screen recording analytics), Fiksu (install/purchase
// tracking) and HelpshiftManager (customer-support screens). None of these services exists here:
// each call is written to the log.
using UnityEngine;

public static class Appsee {
	public static void StartScreen(string screenName) {
		Debug.Log("[Appsee] screen " + screenName);
	}

	public static void SetUserID(string userID) {
		Debug.Log("[Appsee] user " + userID);
	}
}

public static class Fiksu {
	public enum FiksuPurchaseEvent { EVENT4 }

	public static void UploadPurchase(FiksuPurchaseEvent purchaseEvent, double price, string currency) {
		Debug.Log("[Fiksu] purchase " + purchaseEvent + " " + price + " " + currency);
	}
}

public static class HelpshiftManager {
	static string userIdentifier;
	public static bool Initialized { get; private set; }

	public static void Initialize() {
		Initialized = true;
		Debug.Log("[Helpshift] initialized");
	}

	public static void SetUserIdentifier(string identifier) {
		userIdentifier = identifier;
		Debug.Log("[Helpshift] user " + identifier);
	}

	public static void ShowFAQs() {
		Debug.Log("[Helpshift] FAQs for " + userIdentifier);
	}

	public static void ShowSingleFAQ(string faqId) {
		Debug.Log("[Helpshift] FAQ " + faqId + " for " + userIdentifier);
	}

	public static void ShowConversation() {
		Debug.Log("[Helpshift] conversation for " + userIdentifier);
	}
}
