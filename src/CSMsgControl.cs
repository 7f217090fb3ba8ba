/*
 * Drives a four-tab message panel in Unity. The tab index iType picks one list from the shared
 * message system, and that list fills the scroll list, the tab buttons, the empty-state markers
 * and the count badges. Opening a message first checks the connection heartbeat; if it is down,
 * the request waits for the network status event and is sent from that handler. Each network reply
 * handler unsubscribes itself, hides the wait circle, reads the first row of the reply table,
 * updates energy, coins, jade or items, shows a text or reward dialog, marks the message executed
 * and redraws the tab. currentUsingMsgUnit and iMsg, set by ClickReadMsg, are the state that every
 * later request and reply reads, so a message must be opened before agree, reject or exec run. Two
 * replies only set flags, and Update does the UI work for them on a later frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DataFormat;

/// <summary>
/// Unity component for the message panel; Show opens it and ClickCloseMsg closes it.
/// </summary>
public class CSMsgControl : MonoBehaviour
{
	/// <summary>
	/// Set in Awake only while still null, so the first instance to wake keeps it; nothing here
	/// clears it.
	/// </summary>
	public static CSMsgControl SceneInstance;
	/// <summary>
	/// Optional root object; Show and ClickCloseMsg null-check it before toggling it.
	/// </summary>
	public GameObject ActiveContainer;

	public MessageScrollList SLMsg;

	private bool isLateShowMsg;

	/// <summary>
	/// TrBtnEnable, TrBtnDisable and STBtnName are indexed by tab slot iType-1. ShowEnableBtn loops
	/// over TrBtnEnable's length and uses the same index in the other two arrays, so those arrays
	/// must be at least as long.
	/// </summary>
	public Transform[] TrBtnEnable;

	public Transform[] TrBtnDisable;

	public Text[] STBtnName;

	/// <summary>
	/// Current tab, 1 to 4 (FanTuan, ContinueInfo, FriendInfo, System). It selects the list for
	/// GetUnit and ExeMsg and decides which tab a reply redraws.
	/// </summary>
	private int iType;

	/// <summary>
	/// ShowTipsNum indexes slots 0 to 3 directly, so four badges must be assigned.
	/// </summary>
	public NotificationControl[] STTips;

	/// <summary>
	/// Slot iType-1 is shown when that tab's list is empty (see ShowNoMsg).
	/// </summary>
	public Transform[] TrNoMsg;

	public Transform TrReceivedAllBtn;

	public Transform TrAddFriendConfirm;
	public Text STAddFriendDes;
	public MessageRewardDialog ObjReward;

	/// <summary>
	/// Maps reward type to amount for ShowReward. It is cleared at the start of every
	/// OnExecMessage. AddRewardToDic keeps the first amount given for a type.
	/// </summary>
	private Dictionary<int, int> DicReward = new Dictionary<int, int>();
	
	/// <summary>
	/// Index of the opened message within the current tab list; ExeMsg gets it together with iType.
	/// </summary>
	private int iMsg;
	
	/// <summary>
	/// The message being acted on. Agree, reject and exec requests read its sender, type, validity
	/// range and gift data.
	/// </summary>
	private CSGlobalData.MsgUnit currentUsingMsgUnit;

	/// <summary>
	/// Set by OnExecSysMessage and consumed by Update, which runs ExeMsgSuccess once per set.
	/// </summary>
	private bool isExeMsgSuccess;

	/// <summary>
	/// Set by OnExecAllMsg; Update clears it and then runs OnSyncExecAllMsg.
	/// </summary>
	private bool isOnSyncExecAllMsg;

	/// <summary>
	/// Energy before ClickReadAllMsg. OnSyncExecAllMsg subtracts it from the energy after the reply
	/// to report how much was gained.
	/// </summary>
	private int iPreEnergyCount;

	private void Awake()
	{
		if (SceneInstance == null)
		{
			SceneInstance = this;
		}
	}
	
	/// <summary>
	/// The back-button handler gets ClickCloseMsg pushed here; ClickCloseMsg pops it again with
	/// RemoveLastEvent. The panel registers itself in global data, draws its first tab at once
	/// through LateShowAllMsg, and redraws tab 1 again 0.05 s later.
	/// </summary>
	public void Show()
	{
		AndroidBackButtonHandler.Instance.AddEvent(ClickCloseMsg);
		PublicHolder.Instance.GlobalData.MsgControl = this;
		if (ActiveContainer != null)
		{
			ActiveContainer.SetActive(true);
		}
		// The delayed ClickFanTuan selects tab 1 whatever tab is showing when it fires.
		StartCoroutine(UpdateMessages(0.05f));
		LateShowAllMsg();
	}

	IEnumerator UpdateMessages(float waitTime) {
		yield return new WaitForSeconds (waitTime);
		ClickFanTuan ();
	}
	
	/// <summary>
	/// Flags set by network replies are consumed here, so their UI work runs inside Unity's frame
	/// loop.
	/// </summary>
	void Update()
	{
		if (this.isExeMsgSuccess)
		{
			this.ExeMsgSuccess();
			this.isExeMsgSuccess = false;
		}
		if (this.isOnSyncExecAllMsg)
		{
			this.isOnSyncExecAllMsg = false;
			this.OnSyncExecAllMsg();
		}
	}
		
	/// <summary>
	/// Refreshes every badge, hides the wait circle and opens tab 1. If the routing destination is
	/// "friends", it switches to tab 3 and clears the destination so the jump happens once.
	/// </summary>
	private void LateShowAllMsg()
	{
		ShowTipsNum(0);
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		this.iType = 1;
		this.ClickFanTuan();
		if (SwrveManager.menuRoutingInternalDestination == "friends") {
			ClickFriendInfo();
			SwrveManager.menuRoutingInternalDestination = string.Empty;
		}
	}
	
	/// <summary>
	/// Looks the message up in the current tab's list. A null result is still stored, so
	/// currentUsingMsgUnit becomes null before the early return.
	/// </summary>
	public void ClickReadMsg(int _idx)
	{
		this.currentUsingMsgUnit = PublicHolder.Instance.GlobalData.MsgSystem.GetUnit(this.iType, _idx);
		if (this.currentUsingMsgUnit == null)
		{
			print(" read msg is null");
			return;
		}
		this.iMsg = _idx;
		// Tabs 1 and 2 send an exec request right away. Tabs 3 and 4 branch on the message type.
		switch (this.iType)
		{
		case 1:
		case 2:
			this.ExecPlayerMessage();
			break;
		case 3:
		case 4:
			print("current msg  has gift is " + this.currentUsingMsgUnit.HasGift);
			// Matches on the enum's name as text, so each case label must spell a MsgType member
			// exactly.
			switch (this.currentUsingMsgUnit.MsgType.ToString())
			{
			// Only opens the confirm panel and pushes HideFriendConfirm on the back stack;
			// ClickAgreeAddFriend or ClickRejectAddFriend sends the answer.
			case "AddFriendConfirm":
				AndroidBackButtonHandler.Instance.AddEvent(HideFriendConfirm);
				TrAddFriendConfirm.gameObject.SetActive(true);
				STAddFriendDes.text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[0] + " " + this.currentUsingMsgUnit.SenderName + " " + PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[1];
				break;
			// Broadcast messages need no action when opened.
			case "SystemNotBroadcast":
			case "SystemBroadcast":
				break;
			// Resets the notice index to 0 and instantiates the online notice prefab from CSNinja.
			case "AdBoard":
				PublicHolder.Instance.GlobalData.NoticeSystem.OnlineIndex = 0;
				GameObject WinOnlineNotice = Instantiate(CSNinja.singleNinja.ObjOnlineNotice) as GameObject;
				break;
			default:
				this.ExecPlayerMessage();
				break;
			}
			break;
		}
		print(" msg type is " + this.iType.ToString() + " idx is " + _idx.ToString());
	}
	
	/// <summary>
	/// Pops the back-button entry pushed when the confirm panel opened, then hides the panel.
	/// </summary>
	public void HideFriendConfirm()
	{
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		TrAddFriendConfirm.gameObject.SetActive(false);
	}

	/// <summary>
	/// If the heartbeat fails, it subscribes OnExecPlayerMessage to the status event (removing it
	/// first so it is added once), shows the wait circle and calls EnableServer(false). The request
	/// is sent when that event fires. A live connection calls the handler directly with true.
	/// </summary>
	private void ExecPlayerMessage()
	{
		bool flag = !PublicHolder.Instance.GlobalData.client.HeartBeat();
		if (flag)
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnExecPlayerMessage);
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnExecPlayerMessage);
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			this.OnExecPlayerMessage(true);
		}
	}

	/// <summary>
	/// Runs at most once per subscription because it unsubscribes at once. On success it subscribes
	/// OnExecMessage the same remove-then-add way before sending ExecMessage, so the reply has a
	/// listener.
	/// </summary>
	private void OnExecPlayerMessage(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnExecPlayerMessage);
		if (isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnExecMessage);
			PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event += new CSNetWorkCallBack.CallbackDelegate(this.OnExecMessage);
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			// Extra request value by type: SystemForYouNotPopUp, SystemForYouPopUp and
			// ActivityReward send GiftCode, AddFriendBonus sends Flag cast to uint, and every
			// other type sends 0.
			uint flag = 0u;
			switch (this.currentUsingMsgUnit.MsgType)
			{
			case MsgType.SystemForYouNotPopUp:
			case MsgType.SystemForYouPopUp:
			case MsgType.ActivityReward:
				flag = this.currentUsingMsgUnit.GiftCode;
				break;
			case MsgType.AddFriendBonus:
				flag = (uint)this.currentUsingMsgUnit.Flag;
				break;
			}
			
			PublicHolder.Instance.GlobalData.client.ExecMessage(PublicHolder.Instance.GlobalData.myId, (byte)this.currentUsingMsgUnit.MsgType, this.currentUsingMsgUnit.BeginValid, this.currentUsingMsgUnit.EndValid, flag, true);
		}
	}
	
	/// <summary>
	/// Ignores a type already present, so a second amount for the same type is dropped.
	/// </summary>
	private void AddRewardToDic(int _type, int _num)
	{
		if (!this.DicReward.ContainsKey(_type))
		{
			this.DicReward.Add(_type, _num);
		}
	}
	
	/// <summary>
	/// Handles the ExecMessage reply. It needs success and at least one row, otherwise it only
	/// logs. Reward state is cleared and the handler removed before that check, so a failed reply
	/// leaves nothing subscribed.
	/// </summary>
	private void OnExecMessage(bool isSuccess, Table tab)
	{
		this.DicReward.Clear();
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnExecMessage);
		if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0)
		{
			int num = 0;
			// A status code is parsed only when the reply has exactly one field. A single
			// non-numeric field becomes -3. With two or more fields num stays 0. Example: one
			// field "-2" gives num -2; fields "2","50","300" give num 0.
			bool flag = tab.FieldCount == 1 && !int.TryParse(tab.Value[0][0], out num);
			if (flag)
			{
				num = -3;
			}
			// text holds a one-line result shown as a toast; text2 and text3 stay empty; text4 is
			// the message content passed to the reward dialogs.
			string text = string.Empty;
			string text2 = string.Empty;
			string text3 = string.Empty;
			string text4 = string.Empty;
			if (currentUsingMsgUnit != null)
			{
				text4 = currentUsingMsgUnit.MsgContent;
			}
			GameObject gameObject = null;
			switch (num)
			{
			// The negative codes -1, -2 and -3 each show their own localized text and log a
			// matching error event.
			case -1:
				text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[2];
				SwrveGameMetricCalculator.Instance.LogErrorEvent("invalid_gift_box", "execute_message", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
				break;
			case -2:
				text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[3];
				SwrveGameMetricCalculator.Instance.LogErrorEvent("invalid_message", "execute_message", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
				break;
			case -3:
				text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[4];
				SwrveGameMetricCalculator.Instance.LogErrorEvent("failed_to_open_message", "execute_message", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
				break;
			// Any other num is handled by message type; num is 0 whenever the reply has more than
			// one field.
			default:
				switch (this.currentUsingMsgUnit.MsgType)
				{
				// On num 0, energy is reset from columns 2 and 3 only when the row has more than
				// three fields, and an accept_energy analytics event is sent with sender and
				// recipient ids.
				case MsgType.Energy:
					if (num == 0)
					{
						text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[5];
						if (tab.FieldCount > 3)
						{
							PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][2], tab.Value[0][3]);
						}
						Dictionary<string, string> dictionary = new Dictionary<string, string>();
						dictionary.Add("event", "gameplay");
						dictionary.Add("event_type", "friend_action");
						dictionary.Add("event_subtype", "accept_energy");
						dictionary.Add("sender_id", string.Concat(this.currentUsingMsgUnit.SenderId));
						dictionary.Add("recipient_id", string.Concat(PublicHolder.Instance.GlobalData.myId));
						Dictionary<string, string> parameters = dictionary;
						SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.accept_energy", parameters);
					}
					else
					{
						text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[6];
					}
					break;
				// The bonus amount comes from column 1 and the new coin total from column 2. An
				// unparsable amount counts as 0 and adds no reward entry or coin change field.
				case MsgType.ContinueBonus:
					if (num == 0)
					{
						AnalyticsEventVariables.systemActionSubtype = "summon_bonus";
						Dictionary<string, string> bonusParameters = new Dictionary<string, string>();
						bonusParameters.Add("event", "transaction");
						bonusParameters.Add("event_type", "system_reward");
						bonusParameters.Add("event_subtype", AnalyticsEventVariables.systemActionSubtype);
						text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[7];
						uint num2 = 0u;
						if (!uint.TryParse(tab.Value[0][1], out num2))
						{
							num2 = 0u;
						}
						if (num2 > 0u)
						{
							bonusParameters.Add("sc1_change", string.Concat(num2));
							this.AddRewardToDic(2, (int)num2);
						}
						PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][2], false);
						// The subtype was set just above, so the event is sent; clearing the
						// shared static afterwards keeps it from leaking into a later event.
						bool flag2 = !string.IsNullOrEmpty(AnalyticsEventVariables.systemActionSubtype);
						if (flag2)
						{
							SwrveComponent.Instance.SDK.NamedEvent("transaction.system_reward." + AnalyticsEventVariables.systemActionSubtype, bonusParameters);
							AnalyticsEventVariables.systemActionSubtype = string.Empty;
						}
					}
					else
					{
						text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[8];
					}
					break;
				// Gift types hand the whole reply table and the message content to
				// ShowRewardFromTab, which builds its own reward view.
				case MsgType.SystemForYouNotPopUp:
				case MsgType.SystemForYouPopUp:
				case MsgType.ActivityReward:
					AnalyticsEventVariables.systemActionSubtype = "gift_code";
					ObjReward.gameObject.SetActive(true);
					ObjReward.ShowRewardFromTab(tab, text4);
					break;
				// Column 0 is the reward kind and column 1 the amount, read only when the kind is
				// above 0. An unparsable kind, such as "-1" for byte, becomes 0 and leaves the
				// amount 0.
				case MsgType.AddFriendBonus:
				{
					AnalyticsEventVariables.systemActionSubtype = "friend_bonus";
					byte b = 0;
					bool flag3 = !byte.TryParse(tab.Value[0][0], out b);
					if (flag3)
					{
						b = 0;
					}
					int num3 = 0;
					bool flag4 = b > 0 && !int.TryParse(tab.Value[0][1], out num3);
					if (flag4)
					{
						num3 = 0;
					}
					Dictionary<string, string> parameters2 = new Dictionary<string, string>();
					parameters2.Add("event", "transaction");
					parameters2.Add("event_type", "system_reward");
					parameters2.Add("event_subtype", AnalyticsEventVariables.systemActionSubtype);
					// An amount of 0 covers both a zero kind and a zero or unparsable amount;
					// either shows the localized failure text and logs failed_recieve_gift.
					bool flag5 = num3 == 0;
					if (flag5)
					{
						CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[9], 2f);
						SwrveGameMetricCalculator.Instance.LogErrorEvent("failed_recieve_gift", "execute_message", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
					}
					else
					{
						// Kind 1 adds coins (reward type 2), kind 2 adds jade (type 1), kind 3
						// adds Hammer_Iron (type 201); column 2 carries the new total. Example:
						// row "2","50","300" stores 1→50 and resets jade from "300".
						switch (b)
						{
						case 1:
							this.AddRewardToDic(2, num3);
							PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][2], false);
							parameters2.Add("sc1_change", string.Concat(num3));
							break;
						case 2:
							this.AddRewardToDic(1, num3);
							PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][2], false);
							parameters2.Add("hc1_change", string.Concat(num3));
							break;
						case 3:
							this.AddRewardToDic(201, num3);
							PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer_Iron, tab.Value[0][2]);
							parameters2.Add("item_1_gained", "Hammer");
							parameters2.Add("item_1_gained_qty", string.Concat(num3));
							break;
						default:
							CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[9], 2f);
							SwrveGameMetricCalculator.Instance.LogErrorEvent("failed_recieve_gift", "execute_message", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
							break;
						}
					}
					bool flag6 = !string.IsNullOrEmpty(AnalyticsEventVariables.systemActionSubtype);
					if (flag6)
					{
						SwrveComponent.Instance.SDK.NamedEvent("transaction.system_reward." + AnalyticsEventVariables.systemActionSubtype, parameters2);
						AnalyticsEventVariables.systemActionSubtype = string.Empty;
					}
					break;
				}
				// Resyncs the bank from the server. Materials are also synced when the message
				// content contains localized entry 22.
				case MsgType.PaidInfo:
					PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();
					if (currentUsingMsgUnit.MsgContent.Contains (PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[22])) {
						PublicHolder.Instance.GlobalData.SyncMaterial ();
					}
					break;
				}
				break;
			}
			// gameObject is never assigned here, so this condition rests on the message type and on
			// whether a failure text was set. Gift-code types already used ShowRewardFromTab and are
			// skipped here.
			if (gameObject == null && string.IsNullOrEmpty(text) && this.currentUsingMsgUnit.MsgType != MsgType.Energy && this.currentUsingMsgUnit.MsgType != MsgType.ContinueBonus && this.currentUsingMsgUnit.MsgType != MsgType.PaidInfo && this.currentUsingMsgUnit.MsgType != MsgType.SystemForYouNotPopUp && this.currentUsingMsgUnit.MsgType != MsgType.SystemForYouPopUp && this.currentUsingMsgUnit.MsgType != MsgType.ActivityReward)
			{
				// Types without a case above reach this with an empty DicReward; AddFriendBonus
				// brings the entry added in its branch.
				ObjReward.gameObject.SetActive(true);
				ObjReward.ShowReward(DicReward, text2, text3, text4);
			}
			// Any failure or success text from the switch is shown as a toast for 2 seconds.
			if (!string.IsNullOrEmpty(text))
			{
				CSReceiveRewardDialog.Instance.ShowReceivedWord(text, 2f);
			}
			// Marks the message executed in the current tab's list, then redraws that tab so its
			// list and badge are read again.
			PublicHolder.Instance.GlobalData.MsgSystem.ExeMsg(this.iType, this.iMsg);
			switch (this.iType)
			{
			case 1:
				this.ClickFanTuan();
				break;
			case 2:
				this.ClickContinueInfo();
				break;
			case 3:
				this.ClickFriendInfo();
				break;
			case 4:
				this.ClickShowSystem();
				break;
			}
		}
		else
		{
			print("on exec message failed!");
		}
	}
	
	/// <summary>
	/// Same heartbeat-then-wait pattern as ExecPlayerMessage, leading to OnClickAgreeAddFriend.
	/// </summary>
	public void ClickAgreeAddFriend()
	{
		bool flag = !PublicHolder.Instance.GlobalData.client.HeartBeat();
		if (flag)
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnClickAgreeAddFriend);
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnClickAgreeAddFriend);
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			this.OnClickAgreeAddFriend(true);
		}
	}
	
	/// <summary>
	/// Sends the confirm request for the stored message's sender. The accept_friend analytics event
	/// is sent here, before the server replies.
	/// </summary>
	private void OnClickAgreeAddFriend(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnClickAgreeAddFriend);
		if (isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_ConfirmToMakeFriend_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnAgreeAddFriend);
			PublicHolder.Instance.NetworkCallback.Callback_ConfirmToMakeFriend_Event += new CSNetWorkCallBack.CallbackDelegate(this.OnAgreeAddFriend);
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.ConfirmToMakeFriend(PublicHolder.Instance.GlobalData.myId, this.currentUsingMsgUnit.SenderId, true);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("event", "gameplay");
			dictionary.Add("event_type", "friend_action");
			dictionary.Add("event_subtype", "accept_friend");
			dictionary.Add("sender_id", string.Concat(this.currentUsingMsgUnit.SenderId));
			dictionary.Add("recipient_id", string.Concat(PublicHolder.Instance.GlobalData.myId));
			Dictionary<string, string> parameters = dictionary;
			SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.accept_friend", parameters);
		}
	}

	/// <summary>
	/// Handles the ConfirmToMakeFriend reply. An empty table or a non-numeric first cell becomes
	/// status 10, which falls into the default text.
	/// </summary>
	private void OnAgreeAddFriend(bool isSuccess, Table tab)
	{
		print(" on agree add friend");
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_ConfirmToMakeFriend_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnAgreeAddFriend);
		if (isSuccess)
		{
			int num = 0;
			bool flag = tab.Value.Count <= 0 || !int.TryParse(tab.Value[0][0], out num);
			if (flag)
			{
				num = 10;
			}
			print(" state is  " + num.ToString());
			string text = string.Empty;
			switch (num)
			{
			case 0:
				// Status 0 is success. Clearing hasInitFriendList before UpdateFriendList makes
				// CSNinja rebuild the list.
				text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[10] + " " + this.currentUsingMsgUnit.SenderName + " " + PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[11];
				CSNinja.singleNinja.hasInitFriendList = false;
				CSNinja.singleNinja.UpdateFriendList();
				print(" need to refresh friend list ");
				break;
			// Statuses -5 and -2 share one text; -3 and -4 each have their own; any other code
			// uses entry 15.
			case -5:
			case -2:
				text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[12];
				break;
			case -3:
				text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[13];
				break;
			case -4:
				text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[14];
				break;
			default:
				text = PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[15];
				break;
			}
			CSReceiveRewardDialog.Instance.ShowReceivedWord(text, 2f);
			TrAddFriendConfirm.gameObject.SetActive(false);
			// The request is marked executed only on a successful reply; a failed reply just
			// closes the panel.
			PublicHolder.Instance.GlobalData.MsgSystem.ExeMsg(this.iType, this.iMsg);
			ClickFriendInfo();
		}
		else
		{
			TrAddFriendConfirm.gameObject.SetActive(false);
			print(" on agree add friend fail ~~~~~");
		}
	}
	
	/// <summary>
	/// ExecSystemMessages runs right after, whether the reject was sent now or still waits for
	/// reconnection. It sends a request only when the stored message is one of the three gift
	/// types.
	/// </summary>
	public void ClickRejectAddFriend()
	{
		bool flag = !PublicHolder.Instance.GlobalData.client.HeartBeat();
		if (flag)
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnClickRejectAddFriend);
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnClickRejectAddFriend);
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			this.OnClickRejectAddFriend(true);
		}
		this.ExecSystemMessages();
	}
	
	/// <summary>
	/// Sends the cancel request for the stored message's sender and logs reject_friend at send
	/// time.
	/// </summary>
	private void OnClickRejectAddFriend(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnClickRejectAddFriend);
		if (isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_CancelToMakeFriend_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnCancelToMakeFriend);
			PublicHolder.Instance.NetworkCallback.Callback_CancelToMakeFriend_Event += new CSNetWorkCallBack.CallbackDelegate(this.OnCancelToMakeFriend);
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.CancelToMakeFriend(PublicHolder.Instance.GlobalData.myId, this.currentUsingMsgUnit.SenderId, true);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("event", "gameplay");
			dictionary.Add("event_type", "friend_action");
			dictionary.Add("event_subtype", "reject_friend");
			dictionary.Add("sender_id", string.Concat(this.currentUsingMsgUnit.SenderId));
			dictionary.Add("recipient_id", string.Concat(PublicHolder.Instance.GlobalData.myId));
			Dictionary<string, string> parameters = dictionary;
			SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.reject_friend", parameters);
		}
	}
	
	/// <summary>
	/// On success it shows a toast built from the sender name, closes the panel, marks the message
	/// executed and redraws tab 3.
	/// </summary>
	private void OnCancelToMakeFriend(bool isSuccess, Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_CancelToMakeFriend_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnCancelToMakeFriend);
		if (isSuccess)
		{
			CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[16] + this.currentUsingMsgUnit.SenderName + PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[17], 2f);
			this.TrAddFriendConfirm.gameObject.SetActive(false);
			PublicHolder.Instance.GlobalData.MsgSystem.ExeMsg(this.iType, this.iMsg);
			this.ClickFriendInfo();
		}
		else
		{
			this.TrAddFriendConfirm.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reuses the ExecMessage reply event but with OnExecSysMessage as listener and 0 as the extra
	/// value.
	/// </summary>
	private void ExecSystemMessages()
	{
		switch (this.currentUsingMsgUnit.MsgType)
		{
		case MsgType.SystemForYouNotPopUp:
		case MsgType.SystemForYouPopUp:
		case MsgType.ActivityReward:
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnExecSysMessage);
			PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event += new CSNetWorkCallBack.CallbackDelegate(this.OnExecSysMessage);
			PublicHolder.Instance.GlobalData.client.ExecMessage(PublicHolder.Instance.GlobalData.myId, (byte)this.currentUsingMsgUnit.MsgType, this.currentUsingMsgUnit.BeginValid, this.currentUsingMsgUnit.EndValid, 0u, true);
			break;
		}
	}
	
	/// <summary>
	/// Counts as success only when the first cell, trimmed, equals "0". The UI work is left to
	/// Update through isExeMsgSuccess.
	/// </summary>
	private void OnExecSysMessage(bool isSuccess, Table tab)
	{
		print ("on exec message");
		if (tab != null && tab.Value != null && tab.Value.Count > 0)
		{
			print (tab.Value[0][0]);
		}
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnExecSysMessage);
		if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0 && tab.Value[0][0].Trim().Equals("0"))
		{
			this.isExeMsgSuccess = true;
		}
	}
	
	/// <summary>
	/// Only tab 1 shows a toast: Energy also adds 1 energy locally, TitleBonus shows its own text,
	/// and AddFriendBonus shows nothing. The message is then marked executed and the badges
	/// refreshed; only tab 1 is redrawn here.
	/// </summary>
	private void ExeMsgSuccess()
	{
		print ("exe msg success");
		switch (this.iType)
		{
		case 1:
			switch (this.currentUsingMsgUnit.MsgType)
			{
			case MsgType.Energy:
				CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[18], 2f);
				PublicHolder.Instance.GlobalData.Energy.AddEnergy(1, false);
				break;
				case MsgType.AddFriendBonus:
				break;
			case MsgType.TitleBonus:
				CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[19], 2f);
				break;
			}
			break;
		case 2:
			break;
		case 3:
			break;
		}
		PublicHolder.Instance.GlobalData.MsgSystem.ExeMsg(this.iType, this.iMsg);
		ShowTipsNum(0);
		if (iType == 1) {
			ClickFanTuan();
		}
		CSNinja.singleNinja.isReadMsg = true;
	}
	
	/// <summary>
	/// Records the current energy before the request so the gain can be computed later, then
	/// subscribes OnExecAllMsg and asks the server to execute all messages.
	/// </summary>
	public void ClickReadAllMsg()
	{
		iPreEnergyCount = PublicHolder.Instance.GlobalData.Energy.Energy;
		CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_ExecAllMessages_Event += new CSNetWorkCallBack.CallbackDelegate(this.OnExecAllMsg);
		PublicHolder.Instance.GlobalData.client.ExecAllMessages(PublicHolder.Instance.GlobalData.myId, true);
	}
	
	/// <summary>
	/// On success, energy is reset from columns 0 and 1 of the first row when a row exists. The
	/// follow-up UI work is left to Update via isOnSyncExecAllMsg.
	/// </summary>
	private void OnExecAllMsg(bool isSuccess, Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_ExecAllMessages_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnExecAllMsg);
		if (isSuccess)
		{
			if (tab != null && tab.Value.Count > 0)
			{
				PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][0], tab.Value[0][1]);
			}
			this.isOnSyncExecAllMsg = true;
			// Unlike the single-message event, this accept_energy event has no sender_id.
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("event", "gameplay");
			dictionary.Add("event_type", "friend_action");
			dictionary.Add("event_subtype", "accept_energy");
			dictionary.Add("recipient_id", string.Concat(PublicHolder.Instance.GlobalData.myId));
			Dictionary<string, string> parameters = dictionary;
			SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.accept_energy", parameters);
		}
	}
	
	private void OnSyncExecAllMsg()
	{
		// Example: energy 3 before and 7 after gives 4, shown between localized entries 20 and 21;
		// no gain shows no toast.
		int num = PublicHolder.Instance.GlobalData.Energy.Energy - this.iPreEnergyCount;
		if (num > 0)
		{
			CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[20] + num.ToString() + PublicHolder.Instance.WordsInNinja.StrWordsInMsgControl[21], 2f);
		}
		this.TrReceivedAllBtn.gameObject.SetActive(false);
		// Removes the energy messages locally and redraws the FanTuan list without them;
		// ClickFanTuan then hides or shows the receive-all button from the new list.
		PublicHolder.Instance.GlobalData.MsgSystem.RemoveAllEnergyUnit();
		this.SLMsg.Initialize(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan);
		ShowTipsNum(1);
		CSNinja.singleNinja.isReadMsg = true;
		this.ClickFanTuan();
	}
	
	/// <summary>
	/// Pops the back-button entry only when isBtnNotWork is false, then refreshes the coin, jade
	/// and message counts on CSNinja and hides the container.
	/// </summary>
	public void ClickCloseMsg()
	{
		if (!CSBtnManager.singleBtnManager.isBtnNotWork)
		{
			AndroidBackButtonHandler.Instance.RemoveLastEvent();
		}
		CSNinja.singleNinja.UpdateCoinNum();
		CSNinja.singleNinja.UpdateJadeNum();
		CSNinja.singleNinja.UpdateMsgNum();
		if (this.ActiveContainer != null)
		{
			this.ActiveContainer.SetActive(false);
		}
	}
	
	public void ClickFanTuan()
	{
		bool b = true;
		this.iType = 1;
		// The receive-all button shows only when the FanTuan list has items and at least one is an
		// energy message.
		TrReceivedAllBtn.gameObject.SetActive(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan.Count > 0 && PublicHolder.Instance.GlobalData.MsgSystem.CheckContainEnergyUnit() == b);
		ShowEnableBtn();
		SLMsg.Initialize(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan);
		ShowTipsNum(1);
	}
	
	/// <summary>
	/// Tabs 2 to 4 set iType, hide the receive-all button, restyle the tab buttons, load their own
	/// list and refresh the badges.
	/// </summary>
	public void ClickContinueInfo()
	{
		this.iType = 2;
		TrReceivedAllBtn.gameObject.SetActive(false);
		ShowEnableBtn();
		SLMsg.Initialize(PublicHolder.Instance.GlobalData.MsgSystem.ListOfContinueInfo);
		ShowTipsNum(2);
	}
	
	public void ClickFriendInfo()
	{
		this.iType = 3;
		TrReceivedAllBtn.gameObject.SetActive(false);
		ShowEnableBtn();
		this.SLMsg.Initialize(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFriendInfo);
		ShowTipsNum(3);
	}
	
	public void ClickShowSystem()
	{
		this.iType = 4;
		TrReceivedAllBtn.gameObject.SetActive(false);
		ShowEnableBtn();
		this.SLMsg.Initialize(PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem);
		ShowTipsNum(4);
	}

	/// <summary>
	/// canShow is true when the current tab's list has items, and then every empty marker is
	/// hidden. Otherwise only marker iType-1 is shown. Any iType other than 1 to 3 checks
	/// ListOfSystem. Example: iType 3 with an empty friend list turns on TrNoMsg[2] only.
	/// </summary>
	void ShowNoMsg(){
		bool canShow = true;
		switch (this.iType)
		{
		case 1:
			if (PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan.Count <= 0)
			{
				canShow = false;
			}
			break;
		case 2:
			if (PublicHolder.Instance.GlobalData.MsgSystem.ListOfContinueInfo.Count <= 0)
			{
				canShow = false;
			}
			break;
		case 3:
			if (PublicHolder.Instance.GlobalData.MsgSystem.ListOfFriendInfo.Count <= 0)
			{
				canShow = false;
			}
			break;
		default:
			if (PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem.Count <= 0)
			{
				canShow = false;
			}
			break;
		}
		for (int i = 0; i < TrNoMsg.Length; i++) {
			if (canShow) {
				if (TrNoMsg [i] != null) {
					TrNoMsg [i].gameObject.SetActive (false);
				}
			} else {
				if (TrNoMsg [i] != null) {
					TrNoMsg [i].gameObject.SetActive (i == iType - 1);
				}
			}
		}
	}
	
	/// <summary>
	/// Updates the empty markers first. For slot i, the active tab (i == iType-1) shows its enabled
	/// graphic and a black label; the others show the disabled graphic and a grey label (0.72).
	/// Example: iType 2 highlights slot 1.
	/// </summary>
	private void ShowEnableBtn()
	{
		ShowNoMsg ();
		for (int i = 0; i < this.TrBtnEnable.Length; i++)
		{
			if (this.TrBtnEnable[i] != null)
			{
				this.TrBtnEnable[i].gameObject.SetActive(i == this.iType - 1);
			}
			if (this.TrBtnDisable[i] != null)
			{
				this.TrBtnDisable[i].gameObject.SetActive(!(i == this.iType - 1));
			}
			if (i == this.iType - 1)
			{
				this.STBtnName[i].color = Color.black;
			}
			else
			{
				this.STBtnName[i].color = new Color(0.72f, 0.72f, 0.72f, 1f);
			}
		}
	}
	
	/// <summary>
	/// Detaches the status and reply handlers this panel may have added, so the shared
	/// NetworkCallback does not call into a destroyed component; removing a handler that was never
	/// added changes nothing.
	/// </summary>
	private void OnDestroy()
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnClickAgreeAddFriend);
		PublicHolder.Instance.NetworkCallback.Callback_ConfirmToMakeFriend_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnAgreeAddFriend);
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnExecPlayerMessage);
		PublicHolder.Instance.NetworkCallback.Callback_ExecMessage_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnExecMessage);
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(this.OnClickRejectAddFriend);
		PublicHolder.Instance.NetworkCallback.Callback_CancelToMakeFriend_Event -= new CSNetWorkCallBack.CallbackDelegate(this.OnCancelToMakeFriend);
	}

	/// <summary>
	/// Sets all four badges from the list counts, then sets again the one named by _index. Any
	/// index outside 1 to 4, such as the 0 passed on open, sets all four again.
	/// </summary>
	void ShowTipsNum(int _index)
	{
		STTips[0].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan.Count);
		STTips[1].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfContinueInfo.Count);
		STTips[2].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFriendInfo.Count);
		STTips[3].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem.Count);

		switch (_index)
		{
		case 1:
			STTips[0].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan.Count);
			break;
		case 2:
			STTips[1].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfContinueInfo.Count);
			break;
		case 3:
			STTips[2].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFriendInfo.Count);
			break;
		case 4:
			STTips[3].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem.Count);
			break;
		default:
			STTips[0].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFanTuan.Count);
			STTips[1].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfContinueInfo.Count);
			STTips[2].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfFriendInfo.Count);
			STTips[3].SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem.Count);
			break;
		}
	}
}
