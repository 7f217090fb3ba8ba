/*
 * Shows one tier of the purchase reward track at a time and lets the player page through tiers
 * with arrow buttons or a horizontal drag, then claim the tier's reward. Start binds to the shared
 * reward system in global data, and ShowReward redraws every label, button and reward view from
 * it. A claim runs as a chain of one-shot callbacks: ClickAcceptBtn checks the connection,
 * OnAcceptReward sends the request, and OnTakeBuyJadeBonus applies the returned rewards, shows the
 * reward board and sends an analytics event. ClickConfirmGetReward closes the board and either
 * redraws for the next tier or removes the panel. OnDestroy returns the shared view index to the
 * claimable tier.
 */
using UnityEngine;
using System.Collections.Generic;
using DataFormat;

public class CSPurchasedJadeReward : MonoBehaviour {

    /// <summary>
    /// ShowReward sets the visibility of both arrows on every redraw.
    /// </summary>
    public Transform TrMoveLeftBtn;
    public Transform TrMoveRightBtn;
	public CCNumericSprite STLevel;
	public CCNumericSprite STRewardNumber;

    /// <summary>
    /// ShowRewardWithDetails keeps only one of the three views active, and weapon stars are
    /// parented under element 1 so they hide with the weapon view.
    /// </summary>
    public Transform[] TrRewards;
    // 0 表示道具集气 or 宝箱 ; 1 表示武器  2 货币 
    public CSReuseablePicture PSTreasure;
    public CSReuseablePicture PSWeapon;

    public SpriteText STRewardDescribe;
    public SpriteText STRewardRequiredNum;
    public SpriteText STCurrentProgress;

    public CSSkillProgress purchaseProgress;

    public SpriteText STPurchasedRewardLv;
    public CCTipsHint STAcceptLv;

    public Transform[] TrBtns; // 0 可领取  1 领取
    /// <summary>
    /// These hold the pointer's screen x at press and at release, and ShowReward's paging depends
    /// on their difference.
    /// </summary>
    private float preMousePos;
    private float curMousePos;
    /// <summary>
    /// This is set only when the press landed on a collider tagged scrollArea, so a release whose
    /// press started elsewhere is ignored.
    /// </summary>
    private bool isTouchArea;
    private Ray ray;

    public Transform TrRewardBoard;
    /// <summary>
    /// This is cloned from TrRewardLogo on a successful claim and destroyed in
    /// ClickConfirmGetReward.
    /// </summary>
    private Transform theRewardLogo;
    public Transform TrRewardLogo;

    public Transform TrStar;
    /// <summary>
    /// There are five star slots, created from TrStar when needed and destroyed when the weapon has
    /// fewer stars.
    /// </summary>
    public Transform[] Stars;

    /// <summary>
    /// CurrentShowTag is the tier on screen. The left arrow is hidden unless it is past AcceptTag,
    /// and OnDestroy resets it to AcceptTag.
    /// </summary>
    private CSGlobalData.PurchasedJadeRewardSystem PJR;

    void Start()
    {
        // Every other method dereferences PJR, so without it the panel logs, destroys itself and
        // returns before ShowReward runs.
        if (PublicHolder.Instance.GlobalData.PurchasedJadeRewards != null)
        {
            PJR = PublicHolder.Instance.GlobalData.PurchasedJadeRewards;
        }
        else
        {
            PublicHolder.Instance.GlobalData.Logger("Exception purchased jade rewards system is null ", false);
            Destroy(gameObject);
            return;
        }

        ShowReward();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A swipe starts only when the ray from the main camera through the pointer hits the
            // scrollArea collider.
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider.tag == "scrollArea")
            {
                preMousePos = Input.mousePosition.x;
                curMousePos = Input.mousePosition.x;
                isTouchArea = true;
            }
        }

        if (Input.GetMouseButtonUp(0) && isTouchArea)
        {
            curMousePos = Input.mousePosition.x;

            // The drag must exceed 30 pixels either way. For example, a press at x=100 and a
            // release at x=150 gives +50, which pages back one tier. A release at x=120 gives +20
            // and does nothing.
            if (curMousePos - preMousePos > 30f)
            {
                ClickMoveLeftBtn();
            }
            else if(curMousePos - preMousePos < -30)
            {
                ClickMoveRightBtn();
            }

            // This is cleared so a later release without a new qualifying press does nothing.
            isTouchArea = false;
        }
    }

    /// <summary>
    ///  点击向左的按钮
    /// </summary>
    void ClickMoveLeftBtn()
    {
        // The index stops at 0, but the view is redrawn anyway.
        if (PJR.CurrentShowTag > 0)
        {
            PJR.CurrentShowTag -= 1;
        }
        ShowReward();
    }

    /// <summary>
    /// 点击向右的按钮
    /// </summary>
    void ClickMoveRightBtn()
    {
        PJR.CurrentShowTag += 1;
        ShowReward();
    }

    /// <summary>
    /// 显示奖励的基本功能
    /// </summary>
    void ShowReward()
    {
        PublicHolder.Instance.GlobalData.Logger(" show reward with index " + PJR.CurrentShowTag, false);

        // The claim button and the hint badge (1 or 0) both follow whether the shown tier can be
        // claimed now.
        ShowAcceptBtn(PJR.isConditionForAcceptReward());

        // 显示当前积分奖励
        STPurchasedRewardLv.Text = PJR.GetCurrentAcceptLv();
        // The level shown is one-based, so tag 0 displays "1".
        STLevel.Text = (PJR.CurrentShowTag + 1).ToString();
        STRewardDescribe.Text = PJR.GetCurrentDescribe();

        STCurrentProgress.Text = PJR.GetCurrentProgressDescribe();
        STRewardRequiredNum.Text = PJR.GetCurrentRequiredNum(true);
        purchaseProgress.ShowProgress(PJR.GetCurrentProgress());
        // The required amount turns green when the player's total is larger than the requirement
        // and red otherwise.
        if (PJR.isTotalJadeLargeThanCurrent())
        {
            STRewardRequiredNum.FontColor = Color.green;
        }
        else
        {
            STRewardRequiredNum.FontColor = Color.red;
        }
        
        // For example, with TotalRewardKind 5, AcceptTag 1 and tag 4, the left arrow shows and the
        // right arrow hides. Both arrows hide on the last reward.
        TrMoveLeftBtn.gameObject.SetActive(PJR.CurrentShowTag > PJR.AcceptTag && !PJR.isLastJadeReward());
        TrMoveRightBtn.gameObject.SetActive(PJR.CurrentShowTag < PJR.TotalRewardKind - 1 && !PJR.isLastJadeReward());

        // The reward id picks the view. A valid weapon id gives view 1, an id above 2000 gives the
        // currency view 2, and any other id gives the treasure view 0, which is animated with that
        // id.
        int index = PJR.GetCurrentRewardType();
        int rewardNum = PJR.GetCurrentRewardNum();

        if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(index))
        {
            ShowRewardWithDetails(1);
            
            PSWeapon.DoAnim(index);
            STRewardNumber.Text = string.Empty;

            WeaponLocalizationWrapper tempWeapon = BanDataManager.Instance.GetWeapon(index);

			int star = tempWeapon.Star;

			// The weapon's star rating is capped for display. A rating of 7 or more shows 5 stars,
			// 4 to 6 shows 4, and anything lower shows as is. For example, a rating of 6 shows 4
			// stars.
			if (star >= 7)
			{
				star = 5;
			}
			else if (star >= 4)
			{
				star = 4;
			}

			ShowWeaponStar(star);
        }
        else if (index > 2000) // 货币性奖励
        {
            ShowRewardWithDetails(2);
            STRewardNumber.Text = "x" + rewardNum;
        }
        else // 道具,宝箱, 集气
        {
            ShowRewardWithDetails(0);
            PSTreasure.DoAnim(index);
            STRewardNumber.Text = "x" + rewardNum;
        }
    }

    void ShowWeaponStar(int _num)
    {
        // The first _num slots are placed in a row centred on x=75, 10 units apart. For example,
        // with _num=3, x is 65, 75 and 85. Slots past _num are destroyed.
        for (int i = 0; i < 5; i++)
        {
            if(i < _num)
            {
                if(Stars[i] == null)
                {
                    // A missing slot is cloned from the template and parented under the weapon
                    // view.
                    Stars[i] = (Transform)Instantiate(TrStar);
                    Stars[i].transform.parent = TrRewards[1];
                }

                Stars[i].localPosition = new Vector3((_num - 1) * -5 + i * 10 + 75, -20f, -1f);
            }
            else
            {
                if (Stars[i] != null)
                {
                    Destroy(Stars[i].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// 是否有领取按钮的显示
    /// </summary>
    void ShowAcceptBtn(bool isAcceptable)
    {
        // Exactly one of the two buttons is active at a time.
        TrBtns[0].gameObject.SetActive(!isAcceptable);
        TrBtns[1].gameObject.SetActive(isAcceptable);
        STAcceptLv.HintBadgeNum = isAcceptable ? 1 : 0;
    }

    void ShowRewardWithDetails(int _index)
    {
        // An out-of-range index selects the nearest view, so 5 becomes 2.
        _index = Mathf.Clamp(_index, 0, 2);

        for (int i = 0; i < 3; i++)
        {
            TrRewards[i].gameObject.SetActive(i == _index);
        }
    }

    /// <summary>
    ///  点击领取奖励按钮
    /// </summary>
    void ClickAcceptBtn()
    {
        // When HeartBeat fails, the claim waits for the next network status event, with the wait
        // circle shown, after calling EnableServer(false). Otherwise it proceeds at once. Removing
        // the handler before adding it keeps it from being subscribed twice.
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnAcceptReward;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnAcceptReward;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnAcceptReward(true);
        }
    }

    void OnAcceptReward(bool isSuccess)
    {
        // The handler unsubscribes at once, so later status changes cannot resend the claim. A
        // failed status ends the chain with the wait circle hidden.
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnAcceptReward;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_TakeBuyJadeBonus_Event -= OnTakeBuyJadeBonus;
            // The same remove-then-add step keeps exactly one result handler. The request goes out
            // with the player's id.
            PublicHolder.Instance.NetworkCallback.Callback_TakeBuyJadeBonus_Event += OnTakeBuyJadeBonus;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.TakeBuyJadeBonus(PublicHolder.Instance.GlobalData.myId, true);
        }
    }

    void OnTakeBuyJadeBonus(bool isSuccess, Table tab)
    {
        // This is also one-shot, so the wait circle is hidden on every result, including failures.
        PublicHolder.Instance.NetworkCallback.Callback_TakeBuyJadeBonus_Event -= OnTakeBuyJadeBonus;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        PublicHolder.Instance.GlobalData.Logger(" on take buy jade bonus" + isSuccess + " tab is " + tab, false);

        if (isSuccess && tab != null)
        {
            int iTempResult = 0;
            // The result code is the first cell of the first row. A code that cannot be parsed is
            // treated as -1.
            if (!int.TryParse(tab.Value[0][0], out iTempResult))
            {
                // 服务器中的问题
                iTempResult = -1;
            }

            string sDescribe = string.Empty;
            // Code 0 means success. Codes -1, -2 and -3 pick message 0, 1 or 2, and -3 also logs a
            // data error. Any other code shows nothing.
            switch (iTempResult)
            {
                case 0:
                    //首充场景中领奖
                    #region  swrve 埋点和处理业务逻辑
                    Dictionary<string, string> toSwrve = new Dictionary<string, string>
                    {
                        {"event", "transaction"},
                        {"event_type", "system_reward"},
                        {"event_subtype", "purchase_reward"},
                        {"reward_level", tab.Value[0][2]}
                    };

                    // all sums the coin gain. reward_number numbers the analytics item keys from
                    // 1.
                    int all = 0;
                    int reward_number = 1;
                    // Cells 1 and 2 go to the reward system before any item is processed. Cell 2
                    // is also the reward level sent to analytics.
                    PJR.ResetTotalJadeAndAcceptTag(tab.Value[0][1], tab.Value[0][2]);

                    // Reward cells come in groups of four from cell 3. Cell i holds the id, i+2
                    // the weapon instance id and i+3 the new amount. For example, FieldCount 11
                    // gives groups at cells 3 and 7.
                    for (int i = 3; i < tab.FieldCount; i += 4)
                    {
                        int n;
                        if(!int.TryParse(tab.Value[0][i], out n))
                        {
                            PublicHolder.Instance.GlobalData.Logger("take buy jade bonus id not correct" + tab.Value[0][i], false);
                            // A bad id ends the handler here. The board and the analytics event
                            // are skipped, but ResetTotalJadeAndAcceptTag has already run.
                            return;
                        }

                        // Id 0 marks an empty group and is skipped.
                        if (n != 0)
                        {
                            // 武器
                            if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(n))
                            {
                                ulong iInstID = 0;
                                if (!ulong.TryParse(tab.Value[0][i + 2], out iInstID))
                                {
                                    PublicHolder.Instance.GlobalData.Logger(" take buy jade bonus instID not correct" + tab.Value[0][i + 2], false);
                                    return;
                                }

                                // A weapon is queued in list_BanWeaponTemp with a count of 1 and
                                // its server instance id.
                                PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Add(new BanWeaponTemp(n , 1, iInstID));
                                string sWeaponName = "id" + n;
                                IDToEnglishDatabase.database.TryGetValue(n, out sWeaponName);

                                toSwrve.Add("item_" + reward_number + "_gained", sWeaponName);
                                toSwrve.Add("item_" + reward_number + "_gained_qty", "1");
                                reward_number++;
                            }
                            //银币
                            else if(n == 2)
                            {
                                // The coin gain is the balance after ResetCoin minus the balance
                                // before. For example, 1000 then 1500 logs 500.
                                int iTempBefore = (int)PublicHolder.Instance.GlobalData.Bank.Coins;
                                PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][i + 3], true);
                                int iTempAfter = (int)PublicHolder.Instance.GlobalData.Bank.Coins - iTempBefore;
                                all += iTempAfter;
                                toSwrve.Add("item_" + reward_number + "_gained", "silver");
                                toSwrve.Add("item_" + reward_number + "_gained_qty", iTempAfter + string.Empty);
                                reward_number++;
                            }
                            //物品
                            else
                            {
                                string sName = "id" + n;                                
                                // The item gain is read before Treasure.Reset below changes the
                                // amount. For example, holding 3 when the cell says 5 logs a gain
                                // of 2.
                                int iTemp = (int)PublicHolder.Instance.GlobalData.Treasure.TreasureAmount((TreasureName)n);
                                int iTempAfter = iTemp;
                                int.TryParse(tab.Value[0][i + 3], out iTempAfter);
                                int result = iTempAfter - iTemp;
                                IDToEnglishDatabase.database.TryGetValue(n, out sName);

                                toSwrve.Add("item_" + reward_number + "_gained", sName);
                                toSwrve.Add("item_" + reward_number + "_gained_qty", result + string.Empty);
                                reward_number++;
                            }

                            // Every nonzero id, including weapons and coins, is also passed with
                            // its new amount to Treasure.Reset.
                            PublicHolder.Instance.GlobalData.Treasure.Reset(tab.Value[0][i],tab.Value[0][i + 3]);
                        }
                    }

                    // After all groups are applied, the board opens with a fresh logo clone at a
                    // fixed local position.
                    TrRewardBoard.gameObject.SetActive(true);

                    theRewardLogo = (Transform)Instantiate(TrRewardLogo);
                    theRewardLogo.parent = TrRewardBoard;
                    theRewardLogo.localPosition = new Vector3(-76f, -4f, -1f);

                    CSBtnManager.singleBtnManager.ShowBuyJadeBonus();
                    // The coin total is reported only when it is not negative.
                    if (all >= 0)
                    {
                        toSwrve.Add("sc1_change", all + string.Empty);
                    }
                    // One analytics event is sent per successful claim, carrying the item keys
                    // built above.
                    SwrveComponent.Instance.SDK.NamedEvent("transaction.system_reward.purchase_reward", toSwrve);
                    break;
                    #endregion
                case -1:
                    sDescribe = PublicHolder.Instance.WordsInNinja.StrWordsInPurchasedJadeReward[0];
                    break;
                case -2:
                    sDescribe = PublicHolder.Instance.WordsInNinja.StrWordsInPurchasedJadeReward[1];
                    break;
                case -3:
                    sDescribe = PublicHolder.Instance.WordsInNinja.StrWordsInPurchasedJadeReward[2];
                    SwrveGameMetricCalculator.Instance.LogErrorEvent("data_error", "tabe_buy_jade_bonus", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
                    break;
            }

            // Only the error codes set a message, so a success shows no popup.
            if (!string.IsNullOrEmpty(sDescribe))
            {
                CSReceiveRewardDialog.Instance.ShowReceivedWord(sDescribe, 2f);
            }
        }        
    }

    /// <summary>
    /// 点击确认领取奖励按钮
    /// </summary>
    void ClickConfirmGetReward()
    {
        // The logo must go before the board hides. The reward system is told the tier was received
        // before the panel checks whether every tier is done.
        if (theRewardLogo != null)
        {
            Destroy(theRewardLogo.gameObject);
        }
        TrRewardBoard.gameObject.SetActive(false);

        PJR.ConfirmReceivedCurrentJade();

        if (PJR.isReceivedAllJadeRewards())
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord(PJR.sReceivedAllJadeDescribe, 2f);
            // When every tier has been received, the panel shows the final message and removes
            // itself. Otherwise it redraws for the next tier.
            Destroy(gameObject);
        }
        else
        {
            ShowReward();
        }
    }


    void OnDestroy()
    {
        // The view goes back to the claimable tier for the next panel. Both handlers are removed
        // so no late callback reaches this destroyed component.
        PJR.CurrentShowTag = PJR.AcceptTag;

        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnAcceptReward;
        PublicHolder.Instance.NetworkCallback.Callback_TakeBuyJadeBonus_Event -= OnTakeBuyJadeBonus;
    }
}
