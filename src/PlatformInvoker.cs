/*
 * Static wrappers that forward game calls to the Android plug-in object by Java method name,
 * passing the arguments in the same order.
 */
using UnityEngine;

/// <summary>
/// Calls into the platform plug-in that are not tied to one channel class.
/// </summary>
public static class PlatformInvoker
{
	public static class AndroidInvoker
	{
		/// <summary>
		/// Read from PublishChannelHandler on each call, so every method uses whichever plug-in
		/// instance it holds at that moment.
		/// </summary>
		static AndroidJavaObject Plugin { get { return PublishChannelHandler.Singleton.AnrdoidPlguinInstance; } }

		public static int getIMsiType() {
			return Plugin.Call<int>("GetIMsiType");
		}

		public static void regProduct(string pId, string pName, float pPrice, int eRatio, string payCode, string appId, string appKey) {
			Plugin.Call("RegistProduct", pId, pName, pPrice, eRatio, payCode, appId, appKey);
		}

		public static void ntCheckOrderZenvaLor(string pid, string orderId, string userName, string channel) {
			Plugin.Call("DoCheckOrderZenvaLor", pid, orderId, userName, channel);
		}

		public static void ntGameLoginSuccess(string platform, string playerId, string playerName) {
			Plugin.Call("GameLoginSuccess", platform, playerId, playerName);
		}

		public static void exit() {
			Plugin.Call("DoExit");
		}
	}
}
