// Stand-in for the Helpshift customer-support plug-in facade: no support screens here, each call is written to the log.
using UnityEngine;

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
