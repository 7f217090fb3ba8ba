// Stand-in for the Google Play Games plug-in. Sign-in is not rebuilt: it is Social.localUser's
// (the user named by the environment variable GAME_SIGNIN_USER; cancelled when it is not set).
// Achievement steps count only once signed in and are kept in memory for the session.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build() {
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames {
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform {
		static PlayGamesPlatform instance;
		public static bool DebugLogEnabled { get; set; }
		PlayGamesClientConfiguration configuration;
		readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();

		public static PlayGamesPlatform Instance {
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
			Instance.configuration = configuration;
		}

		public static PlayGamesPlatform Activate() {
			if (DebugLogEnabled) Debug.Log("[GPG] activated");
			return Instance;
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) {
			bool signedIn = Social.localUser.authenticated;
			if (signedIn) {
				int current;
				achievementSteps.TryGetValue(achievementID, out current);
				achievementSteps[achievementID] = current + steps;
			}
			if (DebugLogEnabled) Debug.Log("[GPG] IncrementAchievement " + achievementID + " +" + steps + ": " + signedIn);
			if (callback != null) callback(signedIn);
		}
	}
}
