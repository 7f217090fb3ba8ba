using System.Collections;

/// <summary>
/// The carrier-billing channel (Egame) and the base of the SMS channels: an order is opened for
/// the product and then traded.
/// </summary>
public class ChannelEgame : IChannel
{
	// IMSI type of the China Mobile cards that the MM 10086 billing serves.
	protected int mSMS_TAG_MM_10086 = 1;

	public override void Pay(string productName, ulong packageCode) {
		if (!mGoodsFromServer.ContainsKey(productName)) {
			PublishChannelHandler.Singleton.FirePayNativeCallBackEvent(CCChannelPayStatus.PayStatus_PayFail, "没有此道具.");
			return;
		}
		mCurrentOrder = new ChannelOrderInfo();
		mCurrentOrder.GoodsName = productName;
		StartCoroutine(doTrade(productName, packageCode));
	}

	protected virtual IEnumerator doTrade(string productName, ulong packageCode) {
		base.Pay(productName, packageCode);
		yield break;
	}

	protected virtual string ExtraDataForDoTrade(string productName) {
		return string.Empty;
	}
}
