// Stand-in for the Facebook Unity SDK (Facebook.Unity.FB and its result types). Sign-in is not
// rebuilt: a login signs in as the user named by the environment variable GAME_SIGNIN_USER and
// reports a cancelled login when it is not set. The Graph API answers /me/permissions from the
// permissions granted in this session and an error for anything else (no Graph server here).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult {
		string Error { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult {
	}

	public interface IGraphResult : IResult {
	}

	class FBResult : ILoginResult, IGraphResult {
		public string Error { get; set; }
		public string RawResult { get; set; }
	}

	public static class FB {
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			// Expiry is not checked here, unlike the Facebook SDK, which also requires the token's
			// expiration time to lie in the future.
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null) {
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void Init(FacebookDelegate<ILoginResult> onInitComplete) {
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete(null);
		}

		public static void LogInWithReadPermissions(string permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(string permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			LogIn(permissions, callback);
		}

		static void LogIn(string permissions, FacebookDelegate<ILoginResult> callback) {
			FBResult result = new FBResult();
			string user = Environment.GetEnvironmentVariable("GAME_SIGNIN_USER");
			// Before Init this stub reports an error result, unlike the Facebook SDK, which
			// throws.
			if (!IsInitialized) {
				result.Error = "FB.Init must be called first";
				result.RawResult = string.Empty;
			} else if (string.IsNullOrEmpty(user)) {
				result.RawResult = "{\"cancelled\":true}";
			} else {
				HashSet<string> granted = new HashSet<string> { "public_profile" };
				if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.UserId == user) granted.UnionWith(AccessToken.CurrentAccessToken.Permissions);
				foreach (string p in (permissions ?? string.Empty).Split(',')) {
					if (p.Trim().Length > 0) granted.Add(p.Trim());
				}
				DateTime expires = DateTime.UtcNow.AddDays(60);
				string token = Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + expires.Ticks));
				AccessToken.CurrentAccessToken = new AccessToken(token, user, expires, granted);
				result.RawResult = "{\"user_id\":" + System.Text.Json.JsonSerializer.Serialize(user) + ",\"access_token\":\"" + token
					+ "\",\"permissions\":\"" + string.Join(",", granted) + "\",\"expiration_timestamp\":" + new DateTimeOffset(expires).ToUnixTimeSeconds() + "}";
			}
			Debug.Log("[FB] login: " + (result.Error ?? result.RawResult));
			if (callback != null) callback(result);
		}

		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null) {
			Graph(query, method, callback);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) {
			Graph(query, method, callback);
		}

		static void Graph(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) {
			FBResult result = new FBResult { RawResult = string.Empty };
			if (!IsLoggedIn) {
				result.Error = "not logged in";
			} else if (method == HttpMethod.GET && query.TrimEnd('/') == "/me/permissions") {
				List<string> entries = new List<string>();
				foreach (string p in AccessToken.CurrentAccessToken.Permissions) entries.Add("{\"permission\":\"" + p + "\",\"status\":\"granted\"}");
				result.RawResult = "{\"data\":[" + string.Join(",", entries) + "]}";
			} else {
				result.Error = "no Graph API server for " + method + " " + query;
			}
			Debug.Log("[FB] API " + method + " " + query + ": " + (result.Error ?? result.RawResult));
			if (callback != null) callback(result);
		}
	}
}
