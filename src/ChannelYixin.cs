/// <summary>
/// The Yixin channel: login by Yixin oauth code, friends and invites through the Yixin SDK.
/// </summary>
public class ChannelYixin : IChannel
{
	public override bool isLoginByYinxin() {
		return true;
	}

	public void SyncFriendFromYixin() {
		SyncFriends();
	}
}
