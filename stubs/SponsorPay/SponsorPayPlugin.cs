// Stand-in for the SponsorPay (Fyber) Unity plug-in. Ads are not rebuilt: no video (BrandEngage)
// offer and no offer wall is ever available, so every request answers "none" and no coins are
// ever earned.
using UnityEngine;

namespace SponsorPay {
	public delegate void BrandEngageRequestResponseReceivedHandler(bool offersAvailable);
	public delegate void BrandEngageRequestErrorReceivedHandler(string message);
	public delegate void BrandEngageResultHandler(string message);
	public delegate void OfferWallResultHandler(string message);
	public delegate void SuccessfulCurrencyResponseReceivedHandler(SuccessfulCurrencyResponse response);
	public delegate void ErrorHandler(RequestError error);

	public class SponsorPayPlugin {
		public event BrandEngageRequestResponseReceivedHandler OnBrandEngageRequestResponseReceived;
		public event BrandEngageRequestErrorReceivedHandler OnBrandEngageRequestErrorReceived;
		public event BrandEngageResultHandler OnBrandEngageResultReceived;
		public event OfferWallResultHandler OnOfferWallResultReceived;
		public event SuccessfulCurrencyResponseReceivedHandler OnSuccessfulCurrencyRequestReceived;
		public event ErrorHandler OnDeltaOfCoinsRequestFailed;
		string credentials;

		public string Start(string appId, string userId, string securityToken) {
			credentials = appId + ":" + userId;
			Debug.Log("[SponsorPay] started for " + credentials);
			return credentials;
		}

		public void RequestBrandEngageOffers(string currencyName, bool queryVCS) {
			if (OnBrandEngageRequestResponseReceived != null) OnBrandEngageRequestResponseReceived(false);
		}

		public void StartBrandEngage() {
			if (OnBrandEngageResultReceived != null) OnBrandEngageResultReceived("ERROR");
		}

		public void LaunchOfferWall(string currencyName) {
			if (OnOfferWallResultReceived != null) OnOfferWallResultReceived("ERROR");
		}

		// No offer was ever completed, so the delta of coins since the last request is zero.
		public void RequestNewCoins() {
			if (credentials == null) {
				if (OnDeltaOfCoinsRequestFailed != null) OnDeltaOfCoinsRequestFailed(new RequestError { Type = "ERROR", Message = "SponsorPay was not started" });
				return;
			}
			if (OnSuccessfulCurrencyRequestReceived != null)
				OnSuccessfulCurrencyRequestReceived(new SuccessfulCurrencyResponse { DeltaOfCoins = 0, LatestTransactionId = "NO_TRANSACTION" });
		}
	}
}

public class SponsorPayPluginMonoBehaviour : MonoBehaviour {
	public static SponsorPay.SponsorPayPlugin PluginInstance = new SponsorPay.SponsorPayPlugin();
}
