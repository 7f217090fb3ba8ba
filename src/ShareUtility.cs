using UnityEngine;

/// <summary>
/// Shares a captured screen image through the Yixin or WeChat SDK of the platform plug-in.
/// </summary>
public class ShareUtility
{
	// isSession: to a friend's chat, else to the friend circle.
	public void SendImageMessageWithData(bool isSession, byte[] imageData, string descrp) {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("ShareImageToYixin", isSession, imageData, descrp);
	}

	// isTimeline: to the WeChat moments, else to a chat.
	public void ShareImageMessageToWX(bool isTimeline, byte[] imageData, string descrp) {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("ShareImageToWX", isTimeline, imageData, descrp);
	}
}
