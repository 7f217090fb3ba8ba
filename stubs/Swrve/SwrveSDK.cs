// Stand-in for the Swrve analytics SDK (SwrveComponent, SwrveSDK, SwrveConfig, SwrveResourceManager,
// IapRewards and the listener interfaces). There is no Swrve server: each call is written to the
// log, and resources (A/B-tested values) are never downloaded, so their defaults apply. The one push
// or custom button action of the setting GAME_SWRVE_PUSH reaches the listeners once, in the game's scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Swrve {
	public interface ISwrvePushNotificationListener {
		void OnNotificationReceived(Dictionary<string, object> notificationJson);
		void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson);
	}
}

namespace Swrve.Messaging {
	public interface ISwrveCustomButtonListener {
		void OnAction(string customAction);
	}
}

namespace SwrveUnity {
	public class SwrveConfig {
		public string UserId;
	}

	public class SwrveResourceManager {
		readonly Dictionary<string, Dictionary<string, string>> resources = new Dictionary<string, Dictionary<string, string>>();

		public T GetResourceAttribute<T>(string resourceId, string attributeName, T defaultValue) {
			Dictionary<string, string> attributes;
			string value;
			if (resources.TryGetValue(resourceId, out attributes) && attributes.TryGetValue(attributeName, out value))
				return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			return defaultValue;
		}
	}

	public class SwrveSDK {
		public SwrveResourceManager ResourceManager = new SwrveResourceManager();
		public Swrve.ISwrvePushNotificationListener PushNotificationListener;
		public Swrve.Messaging.ISwrveCustomButtonListener GlobalCustomButtonListener;

		static string Describe(Dictionary<string, string> payload) {
			if (payload == null) return "{}";
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, string> p in payload) parts.Add(p.Key + "=" + p.Value);
			return "{" + string.Join(", ", parts) + "}";
		}

		public void NamedEvent(string name, Dictionary<string, string> payload = null) {
			Debug.Log("[Swrve] event " + name + " " + Describe(payload));
		}

		public void UserUpdate(Dictionary<string, string> attributes) {
			Debug.Log("[Swrve] user update " + Describe(attributes));
		}

		public void CurrencyGiven(string givenCurrency, double amount) {
			Debug.Log("[Swrve] currency given " + amount + " " + givenCurrency);
		}

		public void Purchase(string item, string currency, int cost, int quantity) {
			Debug.Log("[Swrve] purchase " + quantity + " x " + item + " for " + cost + " " + currency);
		}

		public void IapGooglePlay(string productId, double productPrice, string currency, IapRewards rewards, string purchaseData, string dataSignature) {
			Debug.Log("[Swrve] Google Play IAP " + productId + " " + productPrice + " " + currency + " rewards " + rewards);
		}
	}
}

public class IapRewards {
	readonly Dictionary<string, long> currencies = new Dictionary<string, long>();

	public IapRewards(string currencyName, long amount) {
		currencies[currencyName] = amount;
	}

	public override string ToString() {
		List<string> parts = new List<string>();
		foreach (KeyValuePair<string, long> c in currencies) parts.Add(c.Value + " " + c.Key);
		return string.Join(", ", parts);
	}
}

public class SwrveComponent : MonoBehaviour {
	static SwrveComponent instance;
	bool pushed;
	public SwrveUnity.SwrveSDK SDK = new SwrveUnity.SwrveSDK();
	public SwrveUnity.SwrveConfig Config = new SwrveUnity.SwrveConfig();

	// The scene's SwrveComponent; one is created when the scene has none.
	public static SwrveComponent Instance {
		get {
			if (instance == null) instance = FindObjectOfType<SwrveComponent>();
			if (instance == null) instance = new GameObject("SwrveComponent").AddComponent<SwrveComponent>();
			return instance;
		}
	}

	void Awake() {
		if (instance == null) instance = this;
	}

	// GAME_SWRVE_PUSH "key=value": a push opened with that field (e.g. launch_at=mount), or with the key "action" an
	// in-app message's custom button pressed; delivered once, on the first frame after the start scene has given way.
	void Update() {
		string push = Environment.GetEnvironmentVariable("GAME_SWRVE_PUSH");
		if (pushed || Application.loadedLevel == 0 || string.IsNullOrEmpty(push)) return;
		pushed = true;
		string key = push.Split('=')[0], value = push.Substring(Math.Min(push.Length, key.Length + 1));
		Debug.Log("[Swrve] " + (key == "action" ? "custom button " : "push opened ") + push);
		if (key == "action" && SDK.GlobalCustomButtonListener != null) SDK.GlobalCustomButtonListener.OnAction(value);
		else if (key != "action" && SDK.PushNotificationListener != null)
			SDK.PushNotificationListener.OnOpenedFromPushNotification(new Dictionary<string, object> { { key, value } });
	}

	public void Init(int appId, string apiKey) {
		Debug.Log("[Swrve] init app " + appId + " for user " + Config.UserId);
	}
}
