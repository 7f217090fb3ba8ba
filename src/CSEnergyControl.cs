/*
 * Runs the energy store dialog, which offers two ways to refill energy. The first is a jade-paid
 * refill sent to the game server. ClickFunTuanBtn checks the button lock, full energy, jades and
 * player level. If the heartbeat fails, it waits for reconnection through OnClickFanTuanBtn, which
 * sends FillEnergy4Running; OnFillEnergy4Running then reads the reply table. The second way is a
 * money payment through PublishChannelHandler. HanlePayCallback only stores the result, and Update
 * handles it on the next frame through LadeHanlePayCallback. OnDestroy unsubscribes every handler,
 * so replies that arrive after the dialog closes are not delivered to it.
 */
using UnityEngine;
using DataFormat;
using System.Collections.Generic;

public class CSEnergyControl : MonoBehaviour {
	
	/// <summary>
	/// Message shown when energy is already full, both before a request is sent and when the server
	/// answers -1.
	/// </summary>
	public string sFullEnergy;
	public Transform TrJadeBuy;
	public Transform TrMoneyBuy;
	
	public SpriteText EnergySTSMSPay;
	
	/// <summary>
	/// When true, Start registers ClickCloseBuyEnergy with the Android back button, and
	/// ClickCloseBuyEnergy removes that entry again.
	/// </summary>
	public bool isPrefab;
	/// <summary>
	/// Set by HanlePayCallback and consumed by Update; PayStatus and PayDescription hold the
	/// callback's arguments until then.
	/// </summary>
	private bool isHandlePayCallBack;
	private CCChannelPayStatus PayStatus;
	private string PayDescription;
	
	// Use this for initialization
	void Start () {
	
		if(isPrefab) {
			AndroidBackButtonHandler.Instance.AddEvent(ClickCloseBuyEnergy);
		}
		
		Debug.Log("Sending event: 'monetization.store.energy.enter'");
        SwrveComponent.Instance.SDK.NamedEvent("monetization.store.energy.enter");
	}
	
	void Update() {
		
		if(isHandlePayCallBack) {
			// The flag is cleared before handling, so each stored pay result is processed only
			// once.
			isHandlePayCallBack = false;
			LadeHanlePayCallback(PayStatus, PayDescription);
		}
		
		if(PublicHolder.Instance.GlobalData == null) {
			return;	
		}
	}
	
	#region 饭团 补充能量
	public void ClickFunTuanBtn() {
		
		if(CSBtnManager.singleBtnManager.isBtnNotWork) {
			return;
		}
		// OnClickFanTuanBtn clears isBtnNotWork once the network step answers.
		CSBtnManager.singleBtnManager.DisableBtn(5.0f);
		
		//检查能量值是否还需要补充
		if(PublicHolder.Instance.GlobalData.Energy.Energy >= 99) {
		
			CSReceiveRewardDialog.Instance.ShowReceivedWord(sFullEnergy, 2.0f);
			return;
		}
		
		// A refill is allowed with at least 20 jades, or for any player below level 5 whatever
		// their jades; otherwise the buy page opens.
		if(PublicHolder.Instance.GlobalData.Bank.Jades >= 20 || AnalyticsEventVariables.player_level < 5) {
			SwrveGameMetricCalculator.Instance.RoadblockUnblocked();
			// With no heartbeat, the request is delayed until the network status changes. Removing
			// the handler before adding it keeps a single subscription on repeated clicks.
			if(!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickFanTuanBtn;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickFanTuanBtn;
				
				//显示等待圆圈
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				
				PublicHolder.Instance.GlobalData.EnableServer(false);
				return;
			}
			// The connection is alive, so the request goes ahead as if reconnection had succeeded.
			OnClickFanTuanBtn(true);
		} else {
			
			CSBtnManager.singleBtnManager.ShowBuyCoin(0);
		}
	}
	
	/// <summary>
	/// Releases the button lock and hides the wait circle on every outcome; only a success goes on
	/// to send the refill request.
	/// </summary>
	void OnClickFanTuanBtn (bool isSuccess)
	{
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickFanTuanBtn;
		
		//隐藏等待圆圈
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(!isSuccess) {
			return;
		}
		
		PublicHolder.Instance.NetworkCallback.Callback_FillEnergy4Running_Event -= OnFillEnergy4Running;
		PublicHolder.Instance.NetworkCallback.Callback_FillEnergy4Running_Event += OnFillEnergy4Running;
		
		//显示等待圆圈
		CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
		
		// The reply arrives in OnFillEnergy4Running, which was subscribed just above.
		PublicHolder.Instance.GlobalData.client.FillEnergy4Running(PublicHolder.Instance.GlobalData.myId, true);
		
		Debug.Log((ushort)62);
	}
	
	void OnFillEnergy4Running(bool isSuccess, Table tab) {
		
		//隐藏等待圆圈
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_FillEnergy4Running_Event -= OnFillEnergy4Running;
		

		// -4 stays when the request failed, the table is empty or the first cell is not an
		// integer; -4 matches no case below, so ShowFanTuan still runs.
		int iError = -4;
		if (isSuccess)
		{		
			if (tab != null && tab.Value.Count > 0)
			{

				// Column 0 is the result code. Column 1 is read as the new energy and column 3 is
				// compared with the current jades; the deltas must be computed before Energy.Reset
				// and Bank.Reset overwrite the old values.
				if (!int.TryParse(tab.Value[0][0], out iError))
				{
					iError = -4;
				}

				for(int i = 0; i < tab.FieldCount; i++)  
				{
					print(" tab value is " + i.ToString() + "    " + tab.Value[0][i]);
				}
                int iUpWeaponEnergy = 0,i_JadeChangeCoin = 0;
                int i_dtCB_i_num=0,i_dtCB_jade=0;
                if (int.TryParse(tab.Value[0][3], out i_dtCB_i_num))
                {
                }
                else
                {
                    i_dtCB_i_num = 0;
                }
                if (int.TryParse(tab.Value[0][1], out i_dtCB_jade))
                {
                }
                else
                {
                    i_dtCB_jade = 0;
                }
                // Example: column 1 holds 100 and current energy is 40, so energy_change is 60.
                iUpWeaponEnergy = i_dtCB_jade - PublicHolder.Instance.GlobalData.Energy.Energy;

                if (AnalyticsEventVariables.player_level >= 5)
                {
                    // Example: column 3 holds 80 and the bank holds 100 jades, so hc1_change is
                    // -20; below level 5 it is reported as 0.
                    i_JadeChangeCoin = i_dtCB_i_num - (int)PublicHolder.Instance.GlobalData.Bank.Jades;
                }
                else
                {
                    i_JadeChangeCoin = 0;
                }
                Dictionary<string, string> myvariables_fillenergy = new Dictionary<string, string>
                    {
                        { "event", "transaction" },
                        { "event_type", "currency_exchange" },
                        { "event_subtype", "jade_to_energy" },
                        { "hc1_change", i_JadeChangeCoin.ToString() },
                        { "sc1_change", "0" },
                        { "sc2_change", "0" },
                        { "energy_change", iUpWeaponEnergy.ToString() },
                        
                    };
                // The event name becomes "transaction.currency_exchange.jade_to_energy".
                SwrveComponent.Instance.SDK.NamedEvent("transaction.currency_exchange." + myvariables_fillenergy["event_subtype"], myvariables_fillenergy);         





				PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][1], tab.Value[0][2]);
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][3], true);
			}
		}

		switch(iError)
		{
			//成功
		case 0:
			
			PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.FillEnergy, 1);
			
			//增加饭团的音效
			CSAudioControl.singleAudio.PlayAu_UseCoinJade();
			
			break;
			
		case -1:
			//能量满了
			CSReceiveRewardDialog.Instance.ShowReceivedWord(sFullEnergy, 2.0f);
			break;
			
		case -2:
			//勾玉不足
			//显示购买勾玉页面
			
			CSBtnManager.singleBtnManager.ShowBuyCoin(0);
			
			// Returns early, so neither ShowFanTuan nor the level-5 close runs after the buy page
			// opens.
			return;
		}
		
		//显示饭团
		CSBtnManager.singleBtnManager.ShowFanTuan();
		
		//小于等级5 直接关掉
		if(AnalyticsEventVariables.player_level < 5) {
			// Players below level 5 get the dialog closed automatically after a refill.
			Destroy(gameObject);
		}
	}
	#endregion
	
	
	#region 通过钱购买能量
	/// <summary>
	/// Subscribes once to the pay result, shows the wait overlay and starts payment for product
	/// "sms_energy5"; the result comes to HanlePayCallback.
	/// </summary>
	void ClickMoneyBuyEntergy() {
		
		PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
		PublishChannelHandler.Singleton.EventPayNativeCallback += HanlePayCallback;
		CSCallBackEvent.singleCallBack.ShowWaitBuy();
		PublishChannelHandler.Singleton.DoPay("sms_energy5");
        SwrveGameMetricCalculator.Instance.RoadblockUnblocked();
	}

	/// <summary>
	/// Only records the status and description; the UI work is deferred to the next Update.
	/// </summary>
	public void HanlePayCallback(CCChannelPayStatus payStatus, string descrp)
	{	
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
		PayStatus = payStatus;
		PayDescription = descrp;
		
		isHandlePayCallBack = true;

	}
	
	/// <summary>
	/// On success, energy is re-read through SyncEnergy; every other status shows the channel's
	/// description for 2 seconds.
	/// </summary>
	void LadeHanlePayCallback(CCChannelPayStatus payStatus, string descrp) {
		
		CSCallBackEvent.singleCallBack.HideWaitBuy();
			
			switch(payStatus) {
			case (CCChannelPayStatus.PayStatus_PayFail):
				CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2.0f);
				break;
				
			case (CCChannelPayStatus.PayStatus_PaySuccess):
				PublicHolder.Instance.GlobalData.SyncEnergy();
				break;
				
			case (CCChannelPayStatus.PayStatus_PayWaitingSuccess):
				CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2.0f);
				break;
				
			default:
				CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2.0f);
				break;
		}
	}
	#endregion
	
	
	public void ClickCloseBuyEnergy() {
		if(isPrefab) {
			AndroidBackButtonHandler.Instance.RemoveLastEvent();
		}
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Removes all three subscriptions so late network or pay callbacks don't reach this destroyed
	/// object, and sends the exit event that pairs with Start's enter event.
	/// </summary>
	void OnDestroy() {
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickFanTuanBtn;
		PublicHolder.Instance.NetworkCallback.Callback_FillEnergy4Running_Event -= OnFillEnergy4Running;
		PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
		
		Debug.Log("Sending event: 'monetization.store.energy.exit'");
        SwrveComponent.Instance.SDK.NamedEvent("monetization.store.energy.exit");
	}
}
