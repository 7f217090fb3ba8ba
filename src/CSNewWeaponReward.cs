/*
 * Handles a reward popup that claims an upgrade benefit from the server: type 2 from the close
 * button, type 3 from the finish button. backButtonType decides which of the two the back button
 * triggers. TakeUpgradeBenefit stores the type in BenefitType and, when the heartbeat fails, waits
 * for NetStatusChangedEvent before BeforeTakeUpgradeBenefit sends the request.
 * OnTakeUpgradeBenefit applies the reply cells to weapon, bank and treasure data according to
 * BenefitType, then destroys the popup.
 */
using UnityEngine;
using DataFormat;

public class CSNewWeaponReward : MonoBehaviour {

    /// <summary>
    /// Type of the pending claim; it is read again when the reply arrives, so it must stay the same
    /// between request and reply.
    /// </summary>
    uint BenefitType;
    /// <summary>
    /// 2 maps the back button to ClickFinishBtn (a type 3 claim) and 3 maps it to ClickCloseBtn (a
    /// type 2 claim); any other value registers nothing.
    /// </summary>
    public int backButtonType = 2;


	void Start () {
        if (backButtonType == 2)
        {
            AndroidBackButtonHandler.Instance.AddEvent(ClickFinishBtn);
        }
        else if (backButtonType == 3)
        {
            AndroidBackButtonHandler.Instance.AddEvent(ClickCloseBtn);
        }
        
	}
	
	public void ClickCloseBtn()
    {
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        TakeUpgradeBenefit(2);
	}

    /// <summary>
    /// Runs directly or from the status event, and detaches first so a later status change does not
    /// send again. A failed reconnect only hides the wait circle and leaves the popup open.
    /// </summary>
    void BeforeTakeUpgradeBenefit(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeTakeUpgradeBenefit;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_TakeUpgradeBenifit_Event -= OnTakeUpgradeBenefit;
            PublicHolder.Instance.NetworkCallback.Callback_TakeUpgradeBenifit_Event += OnTakeUpgradeBenefit;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.TakeUpgradeBenifit(PublicHolder.Instance.GlobalData.myId, (byte)BenefitType);
        }
    }

    void OnTakeUpgradeBenefit(bool isSuccess, Table tab)
    {
        PublicHolder.Instance.GlobalData.Logger(" on take upgrade benefit " + (tab != null ? tab.ToString() : "null"));
        PublicHolder.Instance.NetworkCallback.Callback_TakeUpgradeBenifit_Event -= OnTakeUpgradeBenefit;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        // A failed call or null table leaves the popup open. Otherwise types 2 and 3 destroy it
        // even when the code is not positive; an unparsable code cell makes TryParse write 0,
        // which takes the logging branch.
        if (isSuccess && tab != null)
        {
            int _ret = -1;
            int.TryParse(tab.Value[0][0], out _ret);
            switch (BenefitType)
            {
                case 2:
                    if (_ret > 0)
                    {
                        ulong _instanceId;
                        // For type 2, cell 1 is the weapon instance id, cell 2 the coin total and
                        // cell 3 the iron hammer count. An unparsable id skips all of them, but
                        // the popup is still destroyed.
                        if (ulong.TryParse(tab.Value[0][1], out _instanceId))
                        {
                            BanUIController.Instance.AddWeapon(_instanceId, 505, 1);
                            PublicHolder.Instance.GlobalData.uNewWeaponGuideInstID = _instanceId;
                            PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][2]);
                            PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer_Iron, tab.Value[0][3]);
                            CSNinja.singleNinja.GenerateNewWeaponGuide();
                        }

                    }
                    else
                    {
                        PublicHolder.Instance.GlobalData.Logger(" exception on take upgrade benefit 2");
                    }
                    Destroy(gameObject);
                    break;

                case 3:
                    if (_ret > 0)
                    {
                        // For type 3, cell 1 is jade, cell 2 iron hammers and cell 3 silver keys;
                        // isNewWeaponFinish is cleared whatever the result.
                        PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][1]);
                        PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer_Iron, tab.Value[0][2]);
                        PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Key_Silver, tab.Value[0][3]);
                    }
                    else
                    {
                        PublicHolder.Instance.GlobalData.Logger(" exception on take upgrade benefit 3");
                    }
                    PublicHolder.Instance.GlobalData.isNewWeaponFinish = false;
                    Destroy(gameObject);
                    break;
            }
        }
    }

    /// <summary>
    /// Starts the type 3 claim, then sends InitBetaUser straight away without waiting for the
    /// claim's reply.
    /// </summary>
    public void ClickFinishBtn()
    {
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        TakeUpgradeBenefit(3);
		
		PublicHolder.Instance.GlobalData.client.InitBetaUser(PublicHolder.Instance.GlobalData.myId, false);
		Debug.Log("Initializing Beta user...");


	}

    void TakeUpgradeBenefit(uint _type)
    {
        BenefitType = _type;
        
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeTakeUpgradeBenefit;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += BeforeTakeUpgradeBenefit;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer();
        }else
        {
            BeforeTakeUpgradeBenefit(true);
        }
		
    }

}
