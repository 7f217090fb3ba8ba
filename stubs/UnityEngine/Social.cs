// Stand-in for the Unity engine: Social and UnityEngine.SocialPlatforms. Sign-in is not rebuilt: the local user signs
// in as the user named by the environment variable GAME_SIGNIN_USER; without it the sign-in fails (callback false).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
	public interface IUserProfile {
		string userName { get; }
		string id { get; }
		UserState state { get; }
	}
	public interface ILocalUser : IUserProfile {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
	public interface IAchievement {
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}
}

namespace UnityEngine {
	public static class Social {
		class LocalUser : ILocalUser {
			public string userName { get; set; } = "";
			public string id { get; set; } = "";
			public UserState state { get; set; } = UserState.Offline;
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback) {
				string user = Environment.GetEnvironmentVariable("GAME_SIGNIN_USER");
				authenticated = !string.IsNullOrEmpty(user);
				userName = id = authenticated ? user : "";
				state = authenticated ? UserState.Online : UserState.Offline;
				Debug.Log(authenticated ? "Social: signed in as " + user : "Social: sign-in cancelled (GAME_SIGNIN_USER not set)");
				if (callback != null) callback(authenticated);
			}
		}
		class Achievement : IAchievement {
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
			public DateTime lastReportedDate { get; set; }
		}

		static readonly LocalUser user = new LocalUser();
		static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

		public static ILocalUser localUser { get { return user; } }

		/// <summary>
		/// Progress is kept only in this process while signed in; Unity's call goes to the social
		/// platform.
		/// </summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Debug.Log("Social.ReportProgress " + achievementID + " " + progress);
			if (user.authenticated)
				lock (achievements) achievements[achievementID] = new Achievement { id = achievementID, percentCompleted = progress, lastReportedDate = DateTime.Now };
			if (callback != null) callback(user.authenticated);
		}
		public static void LoadAchievements(Action<IAchievement[]> callback) {
			IAchievement[] list;
			lock (achievements) list = new List<IAchievement>(achievements.Values).ToArray();
			Debug.Log("Social.LoadAchievements: " + list.Length);
			if (callback != null) callback(list);
		}
		/// <summary>
		/// Only logs the count; Unity opens the platform's achievements screen.
		/// </summary>
		public static void ShowAchievementsUI() {
			lock (achievements) Debug.Log("Social.ShowAchievementsUI: " + achievements.Count + " achievements reported");
		}
	}
}
