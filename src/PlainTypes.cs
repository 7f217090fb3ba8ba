using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameProto;

// Counter shared by the weapon guide's analytics steps.
public static class SwrveTutorialStep {
	public static int tutorialStep;
}

// One entry of the pvp history: both players' results and the opponent's name.
public class PvpResultPair {
	public PvpCompleteData selfData;
	public PvpCompleteData compititorData;
	public byte[] nickname;
}

// The time-limited gifts of the shop package reply; each lasts its expiry days from when it is added.
public class CSTimerLimitGift_Data {
	private List<DateTime> mEndTimes = new List<DateTime>();

	public void Add_TimerGift(int giftId, int spPrice, int expirDay, int gpPrice, int coinType, int coinAmount, int productName,
		int propsId1, int propsNum1, int propsId2, int propsNum2, int propsId3, int propsNum3, int swordId, int swordNum) {
		mEndTimes.Add(DateTime.Now.AddDays(expirDay));
	}

	public void ClearGiftData() {
		mEndTimes.Clear();
	}

	public DateTime GetEndTimeGiftTime() {
		DateTime end = DateTime.MinValue;
		foreach (DateTime t in mEndTimes) {
			if (t > end) end = t;
		}
		return end;
	}
}

// A row of the fish exchange list in CSLottery.
public class ExchangeItem {
	public ExchangeItemData data;
	public ItemLocalizationWrapper item;
	public Action onClick;

	public ExchangeItem(ExchangeItemData data, ItemLocalizationWrapper item, Action onClick) {
		this.data = data;
		this.item = item;
		this.onClick = onClick;
	}
}

public class StoreExchangeCell : UICell<StoreExchangeCell, ExchangeItem> {
	public Text itemName;
	public Text itemCount;

	protected override void _Refresh() {
		base._Refresh();
		if (Data != null) {
			if (itemName != null) itemName.text = Data.item.Name;
			if (itemCount != null) itemCount.text = Data.data.curCount.ToString();
		}
	}

	public void ClickExchange() {
		if (Data != null && Data.onClick != null) Data.onClick();
	}
}

public class StoreExchangeList : UIList<StoreExchangeCell, ExchangeItem> { }
