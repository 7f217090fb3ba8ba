using UnityEngine;

/// <summary>
/// Buys a jade package through the channel payment, like the jade tab of CSBuyDialog. The
/// payment answer may come from another thread, so it is handled in Update.
/// </summary>
public class JadeBuyDialog : MonoBehaviour {
	private int iBuyView;
	private bool isHandlePayCallBack;
	private CCChannelPayStatus PayStatus;
	private string PayDescription;

	public void ClickBuyJade(int index) {
		if(CSBtnManager.singleBtnManager.isBtnNotWork)
			return;
		CSBtnManager.singleBtnManager.DisableBtn(5f);
		iBuyView = index;
		PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
		PublishChannelHandler.Singleton.EventPayNativeCallback += HanlePayCallback;
		CSCallBackEvent.singleCallBack.ShowWaitBuy();
		PublishChannelHandler.Singleton.DoPay(PublicHolder.Instance.GlobalData.productID[iBuyView], 0);
	}

	public void HanlePayCallback(CCChannelPayStatus payStatus, string descrp) {
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
		PayStatus = payStatus;
		PayDescription = descrp;
		isHandlePayCallBack = true;
	}

	void Update() {
		if(!isHandlePayCallBack)
			return;
		isHandlePayCallBack = false;
		CSCallBackEvent.singleCallBack.HideWaitBuy();
		// The web services grant the jade for the store's receipt, as for the buy dialog; the bank is read back after.
		if(PayStatus == CCChannelPayStatus.PayStatus_PaySuccess) {
			PurchasableItem item = Unibiller.GetPurchasableItemById(PublicHolder.Instance.GlobalData.productID[iBuyView]);
			HttpServiceAction.googlePlayPurchaseAction(PublicHolder.Instance.GlobalData.myId, item.Id, item.receipt, PublicHolder.Instance.GlobalData.FirstBuyJadeTag[iBuyView] == "0",
				item.isoCurrencySymbol, item.priceInLocalCurrency + "", www => PublicHolder.Instance.GlobalData.SyncBankInfoFromServer());
			ClickClose();
		} else {
			CSReceiveRewardDialog.Instance.ShowReceivedWord(PayDescription, 2f);
			if(PayStatus == CCChannelPayStatus.PayStatus_PayWaitingSuccess)
				CSNinja.singleNinja.SyncBankInfo();
		}
	}

	public void ClickClose() {
		gameObject.SetActive(false);
	}

	void OnDestroy() {
		if(PublishChannelHandler.Singleton != null)
			PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
	}
}
