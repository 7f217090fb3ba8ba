/// <summary>
/// The callbacks of the Android channel plug-in, passed on by SdkU3dCallbackMessage.
/// </summary>
public interface IChannelAndroidCallbackPlugin
{
	void onLoginDone(int code, string msg);
	void onLogoutDone(int code, string msg);
	void onOrderCheck(int code, string jsonOrder);
	void onExitGame(int code, string msg);
	void OnQueryMyAccountFinished(string json_msg);
	void OnQueryFriendListFinished(string json_msg);
	void OnQueryAvailablesInviteesFinished(string json_msg);
	void OnApplyFriendFinished(string json_msg);
}
