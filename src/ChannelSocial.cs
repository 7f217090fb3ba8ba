/// <summary>
/// A channel whose SDK keeps a friend list (Wandoujia): friends are synced and asked from it.
/// </summary>
public class ChannelSocial : IChannel
{
	public void SyncFriendFromChannel() {
		SyncFriends();
	}

	public void ntApplyFriend(string targetAccountId) {
		PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("DoApplyFriend", targetAccountId);
	}
}
