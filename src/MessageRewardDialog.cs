/*
 * Reads a reward table row, applies each reward to the global game data, and sends an analytics
 * transaction event. It then shows up to four reward widgets in preset layout slots, or just the
 * message text when there are no rewards. Weapons are queued in list_BanWeaponTemp. Coins and jade
 * are reset on the bank. Other treasures are reset on Treasure. Fame and title are kept in fields,
 * and CloseDialog applies them and refreshes the bank and menu indicators. The expected order is
 * ShowRewardFromTab or ShowReward, then CloseDialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DataFormat;

public class MessageRewardDialog : MonoBehaviour {

    public RectTransform [] TrRewards;

    /// <summary>
    /// Maps reward id to a count (treasures) or a level (weapons), feeding the widget display.
    /// </summary>
    private Dictionary<int, int> DicReward = new Dictionary<int,int>();

    private bool isFameAdd = false;
    private string sFame = null;
    private string sTitle = null;
    public Text STTitle;
    public Text STContent;
    public Text STLongContent;

    public MessageWeaponReward[] ObjRewardWeapons;
    public MessageTreasureReward[] ObjRewardTreasures;

    /// <summary>
    /// 显示奖励 消息来源
    /// </summary>
    /// <param name="tab"></param>
    /// <param name="_content"></param>
    public void ShowRewardFromTab(Table tab,string _content)
    {
        DicReward.Clear();
        // Columns 3 and 4 of the first row give default fame and title values, which a Fame entry
        // can override.
        sFame = tab.Value[0][3];
        sTitle = tab.Value[0][4];
        int tempidx = 0;
        int tempnum = 0;
        // The event's subtype is read here, before it is cleared at the end of the method.
        Dictionary<string, string> rewardEvent = new Dictionary<string, string>() {
			{"event", "transaction"},
			{"event_type", "system_reward"},
			{"event_subtype", AnalyticsEventVariables.systemActionSubtype}
		};
        int count = 1;
        int sc1_change = 0;
        int hc1_change = 0;
        // Rewards come in groups of four columns starting at column 1: id, count, uid or title,
        // and level or amount. So i = 1 covers columns 1 to 4 and i = 5 covers columns 5 to 8.
        for (int i = 1; i < tab.FieldCount; i += 4)
        {
            if (int.TryParse(tab.Value[0][i], out tempidx))
            {
                // Only complete groups are read. A trailing partial group is skipped.
                if (i + 3 < tab.FieldCount)
                {
                    if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(tempidx))
                    {
                        ulong tempuid = 0;
                        // A weapon without a parsable uid is dropped entirely.
                        if (!ulong.TryParse(tab.Value[0][i + 2], out tempuid)) continue;
                        int tempLv = 1;
                        // A failed TryParse leaves 0 in the out value, so the default level of 1
                        // has to be set again.
                        if (!int.TryParse(tab.Value[0][i + 3], out tempLv)) tempLv = 1;
                        PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Add(new BanWeaponTemp(tempidx, tempLv, tempuid));
                        AddRewardToDic(tempidx, tempLv);
                    }
                    else if (System.Enum.IsDefined(typeof(TreasureName), (TreasureName)tempidx))
                    {
                        // Only a positive count in column i+1 is shown and logged as an item.
                        if (int.TryParse(tab.Value[0][i + 1], out tempnum) && tempnum > 0)
                        {
                            AddRewardToDic(tempidx, tempnum);

                            // Analytics event: user got reward from system
                        
                            string item;
                            if (!IDToEnglishDatabase.database.TryGetValue(tempidx, out item))
                                item = "id" + tempidx;
                            // Key numbers come from count, which increases after every pair, so
                            // Add never receives a duplicate key.
                            rewardEvent.Add("item_" + count + "_gained", item);
                            rewardEvent.Add("item_" + count + "_gained_qty", tempnum + "");
                            count += 1;
                        }

                        if (tempidx == (int)TreasureName.Coin)
                        {
                            // The logged quantity is the real bank difference after resetting from
                            // column i+3, not the table value. It is recorded as a separate item
                            // pair.
                            int oldCoin = (int)PublicHolder.Instance.GlobalData.Bank.Coins;
                            PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][i + 3], true);
                            int change = (int)PublicHolder.Instance.GlobalData.Bank.Coins - oldCoin;

                            rewardEvent.Add("item_" + count + "_gained", "silver");
                            rewardEvent.Add("item_" + count + "_gained_qty", change + "");
                            count += 1;

                            sc1_change += change;
                        }
                        else if (tempidx == (int)TreasureName.Jade)
                        {
                            int oldJade = (int)PublicHolder.Instance.GlobalData.Bank.Jades;
                            PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][i + 3], true);
                            int change = (int)PublicHolder.Instance.GlobalData.Bank.Jades - oldJade;

                            rewardEvent.Add("item_" + count + "_gained", "jade");
                            rewardEvent.Add("item_" + count + "_gained_qty", change + "");
                            count += 1;
                            hc1_change += change;
                        }
                        else if (tempidx == (int)TreasureName.Fame)
                        {  // 荣誉
                            // A Fame group overrides the defaults: the fame value from column i+3
                            // and the title from column i+2.
                            sFame = tab.Value[0][i + 3];
                            sTitle = tab.Value[0][i + 2];
                        }
                        else
                        {
                            //宝物
                            PublicHolder.Instance.GlobalData.Treasure.Reset(tab.Value[0][i + 0], tab.Value[0][i + 3]);
                        }
                    }
                }
            }
        }

        // Widgets are shown before the analytics event is finished.
        ShowReward(DicReward, sFame, sTitle, _content);

        // Currency totals are only added when they grew.
        if (sc1_change > 0)
        {
            rewardEvent.Add("sc1_change", sc1_change + "");
        }
        if (hc1_change > 0)
        {
            rewardEvent.Add("hc1_change", hc1_change + "");
        }

        if (!string.IsNullOrEmpty(AnalyticsEventVariables.systemActionFriendID))
        {
            rewardEvent.Add("friend_id", AnalyticsEventVariables.systemActionFriendID);
            // The friend id and subtype are consumed here and cleared so they don't carry over
            // into the next reward.
            AnalyticsEventVariables.systemActionFriendID = string.Empty;
        }

        // Without a subtype no event is sent at all.
        if (!string.IsNullOrEmpty(AnalyticsEventVariables.systemActionSubtype))
        {
            SwrveComponent.Instance.SDK.NamedEvent("transaction.System_Reward." + AnalyticsEventVariables.systemActionSubtype, rewardEvent);
            AnalyticsEventVariables.systemActionSubtype = string.Empty;
        }
    }

    /// <summary>
    /// Keeps the first value for each id. Later duplicates in the table don't change the display.
    /// </summary>
    private void AddRewardToDic(int _type, int _num)
    {
        if (!DicReward.ContainsKey(_type))
        {
            DicReward.Add(_type, _num);
        }
    }

    /// <param name="_dic">Key:Type value:num</param>
    public void ShowReward(Dictionary<int, int> _dic, string _sfame, string _stitle, string _content)
    {
        int Count = _dic.Count;
        // Four layouts exist, so at most four rewards are shown.
        Count = Mathf.Clamp(Count, 0, 4);
        sFame = _sfame;
        sTitle = _stitle;
        for (int i = 0; i < ObjRewardWeapons.Length; i++) ObjRewardWeapons[i].gameObject.SetActive(false);
        for (int i = 0; i < ObjRewardTreasures.Length; i++) ObjRewardTreasures[i].gameObject.SetActive(false);
        if (Count > 0)
        {
            // Enables the first Count entries of TrRewards.
            ShowCount(Count);
            int tempCount = 0;
            List<GameObject> TempObjList = new List<GameObject>();
            foreach (KeyValuePair<int, int> kvp in _dic)
            {   // 等于荣誉时  就把变量打开 确认时再结算
                // Fame is only flagged here. It is settled in CloseDialog once the player
                // confirms.
                if (kvp.Key == (int)TreasureName.Fame)
                {
                    isFameAdd = true;
                }
                GameObject TempObj = null;
                if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(kvp.Key))
                {
                    // Both widget arrays use the same slot index. The other array's widget in that
                    // slot is hidden, so each array needs at least as many entries as rewards
                    // shown.
                    TempObj = ObjRewardWeapons[tempCount].gameObject;
                    ObjRewardWeapons[tempCount].gameObject.SetActive(true);
                    ObjRewardWeapons[tempCount].ShowWeapon(kvp.Key, kvp.Value);
                    ObjRewardTreasures[tempCount].gameObject.SetActive(false);
                    TempObjList.Add(ObjRewardWeapons[tempCount].gameObject);
                }
                else//宝箱
                {
                    TempObj = ObjRewardTreasures[tempCount].gameObject;
                    ObjRewardTreasures[tempCount].gameObject.SetActive(true);
                    ObjRewardTreasures[tempCount].ShowTreasure(kvp.Key, kvp.Value);
                    ObjRewardWeapons[tempCount].gameObject.SetActive(false);
                    TempObjList.Add(ObjRewardTreasures[tempCount].gameObject);
                }
                // TempObj is set in both branches, so every entry takes a slot, and the loop stops
                // after the fourth.
                if (TempObj != null)
                {
                    tempCount += 1;
                    if (tempCount > 3)
                        break;
                }
            }


            // The layout for n rewards starts at TrRewards index n(n-1)/2. For 1, 2, 3 and 4
            // rewards that is 0, 1, 3 and 6. So four rewards need TrRewards entries 6 to 9.
            switch (Count)
            {
			case 1:
				TempObjList[0].GetComponent<RectTransform>().position = TrRewards[0].position;
				break;
			case 2:
				TempObjList[0].GetComponent<RectTransform>().position = TrRewards[1].position;
				TempObjList[1].GetComponent<RectTransform>().position = TrRewards[2].position;
				break;
			case 3:
				TempObjList[0].GetComponent<RectTransform>().position = TrRewards[3].position;
				TempObjList[1].GetComponent<RectTransform>().position = TrRewards[4].position;
				TempObjList[2].GetComponent<RectTransform>().position = TrRewards[5].position;
				break;
			case 4:
				TempObjList[0].GetComponent<RectTransform>().position = TrRewards[6].position;
				TempObjList[1].GetComponent<RectTransform>().position = TrRewards[7].position;
				TempObjList[2].GetComponent<RectTransform>().position = TrRewards[8].position;
				TempObjList[3].GetComponent<RectTransform>().position = TrRewards[9].position;
				break;
			default:
				break;
			}
        }
        else  // count = 0 只显示文本
        {
            ShowContentInMiddle(_content);
        }
    }

    private void ShowContentInMiddle(string _content)
    {
        if (!string.IsNullOrEmpty(_content))
        {
            // With no rewards, the long text is moved to a fixed central position.
            STLongContent.transform.localPosition = new Vector3(0, -5, -5);
            STLongContent.text = _content;
        }
        else
        {
            // With neither rewards nor content, there is nothing to show, so the dialog hides
            // itself.
            this.gameObject.SetActive(false);
        }
    }

    public void ShowTitleContent(string _title, string _content)
    {
        // Each text field is optional, so either can be left unassigned.
        if (STTitle != null)
        {
            STTitle.text = _title;
        }
        if (STContent != null)
        {
            STContent.text = _content;
        }
    }

    private void ShowCount(int _count)
    {
        for (int i = 0; i < TrRewards.Length; i++)
        {
            if (i < _count)
            {
                TrRewards[i].gameObject.SetActive(true);
            }
            else
            {
                TrRewards[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 关闭功能
    /// </summary>
    public void CloseDialog()
    {
        // Fame and title are applied only when a Fame reward was shown and both strings are
        // non-empty.
        if (isFameAdd && !string.IsNullOrEmpty(sFame) && !string.IsNullOrEmpty(sTitle))
        {
            if (PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(sFame, sTitle))
            {
                // The level-up step runs only when the title reset reports true.
                CSNinja.singleNinja.InitLevelUp();
            }
        }
        // The flag is cleared so that a later dialog doesn't apply fame again.
        isFameAdd = false;
        // The bank refresh and the menu badge check run on every close, so currency changes made
        // while the dialog was open get displayed.
        PublicHolder.Instance.GlobalData.Bank.OnChange();
        CSBtnManager.singleBtnManager.CheckMenuNewLogoState();



        this.gameObject.SetActive(false);
    }
}
