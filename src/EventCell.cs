/*
 * Renders one activity entry in the event list and handles claiming its reward. _Refresh picks
 * between two views. A regular activity shows its button only when the reward is claimable and a
 * progress bar otherwise, while the monthly card view takes its text and button from the card
 * state. A click checks the card state and the network, then sends a claim request. The matching
 * server callback unsubscribes itself, hides the wait circle, shows a reward dialog or a message,
 * removes the activity and refreshes the daily mission panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EventCell : UICell<EventCell, CSGlobalData.ActivityUnit>
{
    public DynamicImage treasureImage;
    public Text titleText;
    public Text contentText;
    public Text progressText;
    public Text rewardStateText;
    public Text buttonText;
    public Transform progressContainer;
    public ProgressBar activityProgressContainer;
    public Button rewardButton;
    public GameObject ObjReward;
    /// <summary>
    /// Reward amounts keyed by reward id for the monthly card dialog; cleared and refilled on each
    /// successful bonus.
    /// </summary>
    private Dictionary<int, int> DicReward = new Dictionary<int, int>();

    protected override void _Refresh()
    {
        base._Refresh();

        if (Data == null)
        {
            return;
        }

        rewardStateText.text = string.Empty;

        //  接着处理，没有的情况
        PublicHolder.Instance.GlobalData.Logger(" gift looking is " + Data.GiftLooking.ToString());
        // Non-positive gift looks are stored back into Data as 1, so the treasure sprite id is
        // never "0" or negative.
        if (Data.GiftLooking <= 0)
        {
            Data.GiftLooking = 1;
        }
        treasureImage.SetSprite(Data.GiftLooking.ToString());

        // Removing before adding keeps repeated refreshes from stacking duplicate click listeners.
        rewardButton.onClick.RemoveListener(ClickReadActivityBtn);
        rewardButton.onClick.AddListener(ClickReadActivityBtn);


        if (!Data.IsMonthlyCard)
        {
            titleText.text = Data.ActivityTitle;
            contentText.text = Data.ActivityContent;
            buttonText.text = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[6];    //   "领取";
            // Activities without a gift code hide both the button and the progress bar.
            if (Data.HasGiftCode == true)
            {

                // Status 3 is the claimable state, with the button shown and progress hidden; any
                // other status shows progress instead.
                if (Data.RewardStatus == 3)
                {
                    //处于可以领取的状态
                    ShowBtnState(true, false);
                }
                else
                {
                    ShowBtnState(false, true);
                    ProgressBar.ProgressBarOptions options = new ProgressBar.ProgressBarOptions();
                    options.animate = false;
                    options.style = ProgressBar.ProgressBarStyle.PERCENT;
                    // Single-distance activities show a two-state complete/incomplete label
                    // instead of a percentage.
                    if (Data.Type == ActivityType.Distance_Single)
                    {
                        options.style = ProgressBar.ProgressBarStyle.BOOLEAN;
                        options.booleanDisplayOptions = new[] { Language.Get("MENUS_DAILYMISSION_EVENT_TASK_COMPLETE", "Game.unity"), Language.Get("MENUS_DAILYMISSION_EVENT_TASK_INCOMPLETE", "Game.unity") };
                    }
                    activityProgressContainer.SetProgress(Data.CurrentAmount, Data.TotalAmount, options);
                }
                
            }
            else
            {
                //处于隐藏状态
                ShowBtnState(false, false);
                

            }
        }
        else
        {
            UpdateMonlyCardView();
        }
    }


    /// <summary>
    /// Fills the title and content from the monthly card state. State 1 is claimable: 5 days left
    /// gives text 3 + "5" + text 4, and 0 days gives the last-day text. State 2 means claimed
    /// today, with the button hidden. Any other state offers the purchase button.
    /// </summary>
    private void UpdateMonlyCardView()
    {
        titleText.text = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[2]; //"累计钻石卡";
        int m_CardState = PublicHolder.Instance.GlobalData.TheMonthlyCard.GetMonlyCardState();
        int m_LeftDays = PublicHolder.Instance.GlobalData.TheMonthlyCard.iMonthlyDays;
        string tempstr = string.Empty;
        switch (m_CardState)
        {
            // 疯狂领取
            case 1:
                if (m_LeftDays > 0)
                {
                    //   "疯狂领取\n剩余"
                    //   "天";
                    tempstr = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[3] + m_LeftDays.ToString() +
                        PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[4];
                }
                else
                {
                    //      最后一天了！赶紧领啊！
                    tempstr = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[5];
                }
                // 领取
                buttonText.text = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[6];
                ShowBtnState(true, false);
                break;
            // 领取
            case 2:
                //      "明天再来！\n剩余"  "天"
                tempstr = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[7] + m_LeftDays.ToString() +
                    PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[4];
                ShowBtnState(false, false);
                break;
            // 购买
            default:
                //       "购买钻石卡开启疯狂挂机之旅吧！"
                tempstr = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[8];
                buttonText.text = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[9];  //"购买";
                ShowBtnState(true, false);
                break;
        }

        contentText.text = tempstr;
    }

    /// <summary>
    /// Shows or hides the button and the progress bar by scaling them to one or zero, not by
    /// deactivating them.
    /// </summary>
    private void ShowBtnState(bool _isBtn, bool _isProgress)
    {
        rewardButton.transform.localScale = _isBtn ? Vector3.one : Vector3.zero;
        progressContainer.localScale = _isProgress ? Vector3.one : Vector3.zero;
    }


    /// <summary>
    /// A monthly card in state 0 opens purchase view 0 and closes the daily mission panel.
    /// Otherwise the claim proceeds at once when the heartbeat succeeds, or waits for the next
    /// network status change when it fails.
    /// </summary>
    public void ClickReadActivityBtn()
    {
        if (Data != null)
        {
            //如果是终身卡，则进入界面购买
            // 1. 如果是普通活动卡的话，先检查是否连通网络

            int _cardState = PublicHolder.Instance.GlobalData.TheMonthlyCard.GetMonlyCardState();


            //如果是月卡：且状态为0，则跳转月卡免费界面
            if (_cardState == 0 && Data.IsMonthlyCard)
            {
                CSBtnManager.singleBtnManager.ShowPurchaseView(0);
                if (CSBtnManager.singleBtnManager.theDailyMission != null)
                {
                    Destroy(CSBtnManager.singleBtnManager.theDailyMission);
                }
                return;
            }


            if (PublicHolder.Instance.GlobalData.client.HeartBeat() == false)
            {
                // Removing first keeps a single subscription if the player clicks again while
                // offline.
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickReadActivityBtn;
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickReadActivityBtn;
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

                PublicHolder.Instance.GlobalData.EnableServer(false);

                return;
            }
            OnClickReadActivityBtn(true);
        }
    }


    /// <summary>
    /// Runs once per click or network change. It unsubscribes itself and hides the wait circle, and
    /// only on success subscribes the matching result handler before sending either the activity
    /// reward request or the card bonus request.
    /// </summary>
    private void OnClickReadActivityBtn(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickReadActivityBtn;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        if (isSuccess)
        {
            if (!Data.IsMonthlyCard)
            {
                PublicHolder.Instance.NetworkCallback.Callback_TakeSystemActivityReward_Event -= OnTakeSystemActivityReward;
                PublicHolder.Instance.NetworkCallback.Callback_TakeSystemActivityReward_Event += OnTakeSystemActivityReward;

                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

                PublicHolder.Instance.GlobalData.client.TakeSystemActivityReward(PublicHolder.Instance.GlobalData.myId, Data.ActivityId, true);
            }
            else
            {
                PublicHolder.Instance.NetworkCallback.Callback_TakeAssetCardBonus_Event -= OnTakeAssetCardBonus;
                PublicHolder.Instance.NetworkCallback.Callback_TakeAssetCardBonus_Event += OnTakeAssetCardBonus;

                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

                PublicHolder.Instance.GlobalData.client.TakeAssetCardBonus(PublicHolder.Instance.GlobalData.myId, true);
            }
        }
    }

    /// <summary>
    /// On a successful bonus, row 0 of the table supplies bank values (columns 1 and 0) and card
    /// values (columns 2 and 3). The dialog lists reward 1 with amount 60 whatever the table holds.
    /// </summary>
    private void OnTakeAssetCardBonus(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.GlobalData.Logger(" on take asset card bonus " + isSuccess.ToString() + " tab is " + (tab == null ? "null" : tab.ToString()));
        PublicHolder.Instance.NetworkCallback.Callback_TakeAssetCardBonus_Event -= OnTakeAssetCardBonus;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;


        if (isSuccess && tab != null)
        {
            DicReward.Clear();
            PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][1], tab.Value[0][0]);

            PublicHolder.Instance.GlobalData.TheMonthlyCard.ResetMonthCard(tab.Value[0][2], tab.Value[0][3]);



            DicReward.Add(1, 60);

            // The dialog is parented to the main canvas with its offsets zeroed, so it fills its
            // anchors there.
            GameObject rewardobj = Instantiate(ObjReward);
            rewardobj.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
            rewardobj.transform.localPosition = new Vector3(0, 0, 0);
            rewardobj.transform.localScale = Vector3.one;
            RectTransform _rect = rewardobj.GetComponent<RectTransform>();
            _rect.anchoredPosition = Vector3.zero;
            _rect.offsetMin = Vector2.zero;
            _rect.offsetMax = Vector2.zero;

            rewardobj.GetComponent<CSRewardDialog>().ShowReward(DicReward, PublicHolder.Instance.GlobalData.Title.Fame.ToString(),
                ((int)PublicHolder.Instance.GlobalData.Title.Title).ToString(), string.Empty);


            //移除活动
            PublicHolder.Instance.GlobalData.ActSystem.RemoveActivityUnit(Data.Idx);

            //刷新显示

            if (CSBtnManager.singleBtnManager.theDailyMission != null)
            {
                CSBtnManager.singleBtnManager.theDailyMission.GetComponent<CSDailyMission>().UpdateActivity();
            }


        }
        
    }



    /// <summary>
    /// 发送领取奖励
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="tab"></param>
    private void OnTakeSystemActivityReward(bool isSuccess, DataFormat.Table tab)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_TakeSystemActivityReward_Event -= OnTakeSystemActivityReward;


        //不管领取不领取成功，弹窗提示
        string tempStr = string.Empty;

        string tab8Str = string.Empty;
        //!!!!!!!!!!!! 尼玛CS上通过SQL发放的活动礼品的Title是在另一个表里--_--
        if (Data != null)
        {
            tab8Str = Data.ActivityContent;
        }


        if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0)
        {
            // The first cell of row 0 is a result code; text that does not parse as an int is
            // treated as -1, the ineligible case.
            int reasonIndex = 0;
            if (!int.TryParse(tab.Value[0][0], out reasonIndex))
            {
                reasonIndex = -1;
            }


            switch (reasonIndex)
            {
                //活动奖励直接到达。保存array
                case 0:

                    // Code 0 with more than one field opens the reward dialog from the table,
                    // captioned with the activity content; with a single field the reward was
                    // already taken.
                    if (tab.FieldCount > 1)
                    {
                        GameObject rewardobj = Instantiate(ObjReward);
                        rewardobj.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
                        rewardobj.transform.localPosition = new Vector3(0, 0, 0);
                        rewardobj.transform.localScale = Vector3.one;
                        RectTransform _rect = rewardobj.GetComponent<RectTransform>();
                        _rect.anchoredPosition = Vector3.zero;
                        _rect.offsetMin = Vector2.zero;
                        _rect.offsetMax = Vector2.zero;
                        //活动奖励结算界面

                        AnalyticsEventVariables.activityID = Data.ActivityId + string.Empty;

                        rewardobj.GetComponent<CSRewardDialog>().ShowRewardFromTab(tab, tab8Str);
                    }
                    else
                    {
                        tempStr = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[1]; //已经领取该物品
                    }
                    break;
                case -1:
                    tempStr = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[0];    //不符合领取同行，再见
                    break;
                // Other codes show no message, but the activity is still removed below.
                default: break;
            }

            //成功的情况下，删除活动列表
            PublicHolder.Instance.GlobalData.ActSystem.RemoveActivityUnit(Data.Idx);

            //刷新显示

            if (CSBtnManager.singleBtnManager.theDailyMission != null)
            {
                CSBtnManager.singleBtnManager.theDailyMission.GetComponent<CSDailyMission>().UpdateActivity();
            }
        }
        else
        {
            // A failed claim or an empty table sends a Swrve analytics event marking the quest
            // claim as not rewarded, and the activity is kept.
            Dictionary<string, string> event_params = new Dictionary<string, string>();
            event_params.Add("event","gameplay");
            event_params.Add("event_type", "quest_claim");
            event_params.Add("quest_id", Data.ActivityId + string.Empty);
            event_params.Add("reward_claimed", "0");
            SwrveComponent.Instance.SDK.NamedEvent("gameplay.quest_claim", event_params);

            print(" get activity reward fail;..");
        }



        // Only the already-claimed and ineligible cases set a message to show.
        if (!string.IsNullOrEmpty(tempStr))
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord(tempStr, 2);
        }
    }
}
