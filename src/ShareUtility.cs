using UnityEngine;

/// <summary>
/// Shares a captured screen image through the Yixin or WeChat SDK of the platform plug-in.
/// </summary>
public class ShareUtility
{
	// isSession: to a friend's chat, else to the friend circle.
	public void SendImageMessageWithData(bool isSession, byte[] imageData, string descrp) {
		Share("ShareImageToYixin", isSession, imageData, descrp);
	}

	// isTimeline: to the WeChat moments, else to a chat.
	public void ShareImageMessageToWX(bool isTimeline, byte[] imageData, string descrp) {
		Share("ShareImageToWX", isTimeline, imageData, descrp);
	}

	void Share(string method, bool flag, byte[] imageData, string descrp) {
		try {
			PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call(method, flag, imageData, descrp);
		} catch (System.Exception e) {
			// Without the SDK nothing is shared.
			PublicHolder.Instance.GlobalData.Logger(method + ": " + e.Message, false);
		}
	}
}
