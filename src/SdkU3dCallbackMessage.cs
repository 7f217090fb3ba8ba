using UnityEngine;
using SimpleJSON;

/// <summary>
/// Receiver of the Android channel plug-in's messages (the plug-in is told this object's name);
/// each comes as {"code":int,"msg":string} and goes on to the channel.
/// </summary>
public class SdkU3dCallbackMessage : MonoBehaviour
{
	public IChannelAndroidCallbackPlugin channel;

	public void onLoginDone(string json) {
		JSONNode n = JSON.Parse(json);
		channel.onLoginDone(n["code"].AsInt, n["msg"].Value);
	}

	public void onLogoutDone(string json) {
		JSONNode n = JSON.Parse(json);
		channel.onLogoutDone(n["code"].AsInt, n["msg"].Value);
	}

	public void onOrderCheck(string json) {
		JSONNode n = JSON.Parse(json);
		channel.onOrderCheck(n["code"].AsInt, n["msg"].Value);
	}

	public void onExitGame(string json) {
		JSONNode n = JSON.Parse(json);
		channel.onExitGame(n["code"].AsInt, n["msg"].Value);
	}

	public void OnQueryMyAccountFinished(string json) {
		channel.OnQueryMyAccountFinished(json);
	}

	public void OnQueryFriendListFinished(string json) {
		channel.OnQueryFriendListFinished(json);
	}

	public void OnQueryAvailablesInviteesFinished(string json) {
		channel.OnQueryAvailablesInviteesFinished(json);
	}

	public void OnApplyFriendFinished(string json) {
		channel.OnApplyFriendFinished(json);
	}
}
