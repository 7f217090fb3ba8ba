// Stand-in for the Adjust attribution SDK (com.adjust.sdk). There is no Adjust server: start and
// each tracked event are written to the log, and no attribution ever arrives.
using System;
using UnityEngine;

namespace com.adjust.sdk {
	public enum AdjustEnvironment { Sandbox, Production }

	public class AdjustAttribution {
		public string trackerToken { get; set; }
		public string trackerName { get; set; }
		public string network { get; set; }
		public string campaign { get; set; }
		public string adgroup { get; set; }
		public string creative { get; set; }
		public string clickLabel { get; set; }
	}

	public class AdjustConfig {
		public readonly string appToken;
		public readonly AdjustEnvironment environment;
		public Action<AdjustAttribution> attributionChangedDelegate;

		public AdjustConfig(string appToken, AdjustEnvironment environment) {
			this.appToken = appToken;
			this.environment = environment;
		}

		/// <summary>
		/// sceneName is ignored in this stub; in the Adjust Unity SDK it names the game object that
		/// receives the callbacks.
		/// </summary>
		public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust") {
			this.attributionChangedDelegate = attributionChangedDelegate;
		}
	}

	public class AdjustEvent {
		public readonly string eventToken;

		public AdjustEvent(string eventToken) {
			this.eventToken = eventToken;
		}
	}

	public static class Adjust {
		static AdjustConfig config;

		public static void start(AdjustConfig adjustConfig) {
			config = adjustConfig;
			Debug.Log("[Adjust] start " + config.appToken + " (" + config.environment + ")");
		}

		public static void trackEvent(AdjustEvent adjustEvent) {
			Debug.Log("[Adjust] event " + adjustEvent.eventToken + (config == null ? " (before start)" : string.Empty));
		}
	}
}
