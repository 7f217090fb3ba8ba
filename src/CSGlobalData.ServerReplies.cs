/*
 * Turns server replies, which arrive as tables of string rows, into client state: friends,
 * activities, messages, competition timing, notices, weapons, materials, purchase bonuses and
 * ninja skins. While mIsSystemLoading is true, each reply handler sends the next request, forming
 * one chain from the friend list through messages, then competition status, notices, weapons,
 * items, jade bonus, good-luck status and skins; the last handler clears the flag. Outside
 * loading, the public entry points first call HeartBeat. If that fails, they call
 * EnableServer(false) and wait on NetStatusChangedEvent before sending their request. Each handler
 * is attached with -= then +=, so it is registered once, and it detaches itself when its reply
 * arrives.
 */
using System;
using System.Collections.Generic;
using ClientProvider;
using UnityEngine;

public partial class CSGlobalData : MonoBehaviour
{
    /// <summary>
    /// Rebuilds AllFriends from the rows by column position. A row whose id column fails to parse
    /// is dropped, but any other unparsable field falls back to a default. After a success during
    /// loading it starts the full message read; outside loading it adds the player's own record,
    /// re-ranks and refreshes the friend ranking view.
    /// </summary>
    private void OnGetFriendInfo(bool isSuccess, DataFormat.Table tab)
    {
        // During loading the wait circle is left alone here because the chain goes on to further
        // requests.
        if (!mIsSystemLoading)
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        // One-shot handler: a later friend request must subscribe again.
        PublicHolder.Instance.NetworkCallback.Callback_GetFriendInfo_Event -= this.OnGetFriendInfo;
        print(" on get friend info 0" + Time.realtimeSinceStartup);
        if (isSuccess && tab != null)
        {
            // Cleared only after a successful reply, so a failed read leaves the previous list in
            // place.
            AllFriends.Clear();
            for (int i = 0; i < tab.Value.Count; ++i)
            {
                //  頻道 (e.g. 反:反)，
                uint _id;
                // The id is the only field whose parse failure drops the whole row.
                if (!uint.TryParse(tab.Value[i][0], out _id)) continue;

                // 帳號(e.g. 帳)
                string _acc = tab.Value[i][1];

                // 暱稱 (e.g. 暱)
                string _nickname = tab.Value[i][2].Trim();
                // An empty or blank nickname becomes "Player" plus the id run through Encrypt, so
                // the shown number is not the raw id.
                if (string.IsNullOrEmpty(_nickname))
                    _nickname = "Player" + Encrypt(_id).ToString();

                // 等級 (e.g. 等)
                uint _lv; 
                if (!uint.TryParse(tab.Value[i][3], out _lv))
                    _lv = 0;

                // 幣量 (e.g. 翠)
                uint _jade;
                if (!uint.TryParse(tab.Value[i][4], out _jade))
                    _jade = 0;

                // 忍者 (e.g. 著)
                uint _exp;
                if (!uint.TryParse(tab.Value[i][5], out _exp))
                    _exp = 0;

                // 目前忍者形象 (e.g. 装)
                NinjaName _ninjaName = NinjaName.XiaoHei;
                int _ninjaName_temp = -1;
                // Only an index in 0..NinjaKind-1 is accepted; anything else keeps XiaoHei.
                if (int.TryParse(tab.Value[i][6], out _ninjaName_temp) && 
                    _ninjaName_temp >= 0 && _ninjaName_temp < NinjaKind)
                {
                    _ninjaName = (NinjaName)_ninjaName_temp;
                }
                

                // 目前忍者是否有皮肤 (e.g. 皤)
                byte _ninjaHasSkin = 0;
                if (!byte.TryParse(tab.Value[i][7], out _ninjaHasSkin))
                    _ninjaHasSkin = 0;

                // A skin flag of 0, including an unparsable one, forces XiaoHei whatever column 6
                // held.
                if (_ninjaHasSkin <= 0)
                    _ninjaName = NinjaName.XiaoHei;

                // 目前武器 (e.g. 装)
                int _weapon_Temp = weaponTemp_Default.id;
                int outId = 0;
                // The default weapon template is kept unless the id parses and IsWeaponIDCorrect
                // accepts it.
                if (int.TryParse(tab.Value[i][8], out outId) && IsWeaponIDCorrect(outId))
                {
                    _weapon_Temp = outId;
                }

                // 目前武器有无等级（e.g. 裝）
                byte _weaponLv;
                if (!byte.TryParse(tab.Value[i][9], out _weaponLv))
                    _weaponLv = 0;

                // A weapon level of 0 also reverts to the default weapon, even if the id was
                // valid.
                if (_weaponLv <= 0)
                {
                    _weapon_Temp = weaponTemp_Default.id;
                }

                // 目前的龙名 (e.g. 著)
                DragonName _dragonName = DragonName.Nothing;
                int _dragonName_temp = -1;
                if (!int.TryParse(tab.Value[i][10], out _dragonName_temp))
                    _dragonName_temp = 0;

                // A column value n maps to (DragonName)(n + 1), so 0 gives 1. Values from 0 to
                // DragonKind - 2 are accepted, and anything else, including a failed parse that
                // was set to 0 and then out of range, yields Nothing.
                if (_dragonName_temp >= 0 && _dragonName_temp < DragonKind - 1)
                    _dragonName = (DragonName)(_dragonName_temp + 1);
                else
                    _dragonName = DragonName.Nothing;

                // 目前的龙有无装分级 (e.g. 翠)
                byte _dragonLv;
                if (!byte.TryParse(tab.Value[i][11], out _dragonLv))
                    _dragonLv = 0;

                // A received 0 clears the dragon; any other level is reduced by one before
                // storing, so 3 becomes 2.
                if (_dragonLv <= 0)
                    _dragonName = DragonName.Nothing;
                else
                    _dragonLv -= 1;

                // Profile Pic 
                string _profilePic = tab.Value[i][12];

                // 检测是否使用ios系统
                byte _isAppleSystem;
                // If the column does not parse, the local player's own mySnType is used.
                if (!byte.TryParse(tab.Value[i][13], out _isAppleSystem))
                    _isAppleSystem = mySnType;
                // 检测是否使用pair
                byte _isPair;
                // Column 14 is not parsed here; it goes to AddFriend as a raw string.
                if (!byte.TryParse(tab.Value[i][15], out _isPair))
                    _isPair = 0;

                // 检测称号
                byte _title;
                if (!byte.TryParse(tab.Value[i][17], out _title))
                    _title = 0;

                // 检测是否使用优质武器
                byte _weaponQuality = 0;
                // Column 18 is read only when the table has at least 19 columns; otherwise the
                // value stays 0.
                if (tab.FieldCount > 18 && !byte.TryParse(tab.Value[i][18], out _weaponQuality))
                    _weaponQuality = 0;

                byte _pvpSkill;
                if (!byte.TryParse(tab.Value[i][20],out _pvpSkill))
                {
                    _pvpSkill = 0;
                }

                byte _pvpParticle;
                if (!byte.TryParse(tab.Value[i][21],out _pvpParticle))
                {
                    _pvpParticle = 0;
                }

                // The pair flag becomes a bool, with any nonzero byte counting as true.
                AllFriends.AddFriend(
                    _id, _nickname, _jade, _exp, _ninjaName, _ninjaHasSkin, 
                    _weapon_Temp, _weaponLv, _lv, (TitleName)_title, _acc, _dragonName,
                    _dragonLv, _profilePic, _isAppleSystem, tab.Value[i][14], _isPair != 0, 
                    _weaponQuality, _pvpSkill, _pvpParticle);
            }
            // 更新 Friend Ranking
            if (mIsSystemLoading)
            {
                // The friend read succeeded during loading: read all messages (request type 0)
                // with isReadAllMessageMode set, so OnReadMessage clears the whole message store.
                isReadAllMessageMode = true;
                PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event -= this.OnReadMessage;
                PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event += this.OnReadMessage;
                client.ReadMessage(myId, 0);
            }
            else
            {
                // Outside loading the player's own entry is added before ranking, and the view is
                // rebuilt from the new order.
                AllFriends.AddMyRecordAndRerange();
                CSNinja.singleNinja.InitialFriendRankView();
            }
        }
        else if (mIsSystemLoading)
        {
            // A failed friend read during loading still starts the message read so the chain does
            // not stall; outside loading a failure does nothing more.
            isReadAllMessageMode = true;
            PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event -= this.OnReadMessage;
            PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event += this.OnReadMessage;
            client.ReadMessage(myId, 0);
        }
    }

    // 读取系统广告板
    public void ReadSystemActivity()
    {
        // On a live connection, this goes straight to BeforeReadSystemActivity with true;
        // otherwise the reconnect result arrives through NetStatusChangedEvent.
        if(!PublicHolder.Instance.GlobalData.client.HeartBeat()) // 先检测连线
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.BeforeReadSystemActivity;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.BeforeReadSystemActivity;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            BeforeReadSystemActivity(true);
        }
    }

    /// <summary>
    /// Hides the circle left from the reconnect wait and detaches, then on success shows it again
    /// for the actual read.
    /// </summary>
    private void BeforeReadSystemActivity(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.BeforeReadSystemActivity;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event -= this.OnReadSystemActivity;
            PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event += this.OnReadSystemActivity;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.ReadSystemActivity(
                PublicHolder.Instance.GlobalData.myId);
        }
        else
        {
            Logger(" before read system activity failed ..", true);
        }
    }

    /// <summary>
    /// Snapshots each activity's id and current amount, clears and rebuilds the activity list, then
    /// compares the two to report progress. A Swrve event is sent only when an activity's amount
    /// rose. Runs the competition reward read when loading, whether or not this read succeeded.
    /// </summary>
    private void OnReadSystemActivity(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event -= this.OnReadSystemActivity;
        if (!mIsSystemLoading)
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess && tab != null)
        {
            // The re-read flag set by CheckIfNeedReadSystemActivity is reset only by a successful
            // read.
            isNeedReadSystemActivity = false;
            List<ActivityUnitSwrveHolder> _holder = new List<ActivityUnitSwrveHolder>();
            for (int i = 0; i < ActSystem.ListOfActivity.Count; ++i)
            {
                var _tempAct = new ActivityUnitSwrveHolder();
                _tempAct.ActivityID = ActSystem.ListOfActivity[i].ActivityId;
                _tempAct.CurrentAmount = ActSystem.ListOfActivity[i].CurrentAmount;
                _holder.Add(_tempAct);
            }
            ActSystem.Clear();

            if (isShowGiftBox)
            {
                // If a monthly-card unit is still in the list after Clear, it is reused; otherwise
                // a new one is created. Either way it is reset with the same fixed values, and
                // only a new one is added, so the list never gets two copies.
                ActivityUnit _gift =
                    ActSystem.ListOfActivity.Find((ActivityUnit obj) =>
                    {
                        return obj.IsMonthlyCard;
                    });
                bool _isNewInstance = false;
                if (_gift == null)
                {
                    _gift = new ActivityUnit();
            
                    _isNewInstance = true;
                }
                _gift.ResetActivityUnit("0", "0", string.Empty, string.Empty,
                        "1", string.Empty, string.Empty, string.Empty, 
                        "3", string.Empty, string.Empty, true);
                if (_isNewInstance)
                {
                    ActSystem.ListOfActivity.Add(_gift);
                }
            }

            for (int i = 0; i < tab.Value.Count; i++)
            {
                uint _activityId;
                // Rows with an unparsable activity id are skipped; the rest pass their twelve
                // columns as raw strings.
                if (!uint.TryParse(tab.Value[i][0], out _activityId)) continue;
                ActSystem.AddNewActivityUnit(tab.Value[i][0], tab.Value[i][1] ,tab.Value[i][2], 
                    tab.Value[i][3], tab.Value[i][4], tab.Value[i][5],
                    tab.Value[i][6], tab.Value[i][7], tab.Value[i][8], tab.Value[i][9], tab.Value[i][10], 
                        tab.Value[i][11], false);
            }

            // Matches snapshot to new entries by id. New activities with no snapshot, and
            // unchanged or lower amounts, send nothing. Progress is Math.Round(current / total, 2)
            // * 100 in decimal: 3 of 7 gives 0.43, sent as "43.00". quest_complete is "1" once
            // current reaches total.
            for (int i = 0; i < _holder.Count; ++i)
            {
                for (int j = 0; j < ActSystem.ListOfActivity.Count; ++j)
                {
                    if (_holder[i].ActivityID == ActSystem.ListOfActivity[j].ActivityId &&
                        _holder[i].CurrentAmount < ActSystem.ListOfActivity[j].CurrentAmount)
                    {
                        var _sdkDict = new Dictionary<string, string>
                        {
                            { "event", "gameplay" },
                            { "event_type", "quest_progress" },
                            { "quest_id", _holder[i].ActivityID+"" },
                            { "new_progress_amt",Math.Round((decimal)ActSystem.ListOfActivity[j].CurrentAmount / 
                                    ActSystem.ListOfActivity[j].TotalAmount ,2) * 100 +""},
                            { "quest_complete" , ActSystem.ListOfActivity[j].TotalAmount > 
                                             ActSystem.ListOfActivity[j].CurrentAmount ?"0":"1"},
                        };
                        SwrveComponent.Instance.SDK.NamedEvent("gameplay.quest_progress", _sdkDict);
                    }
                }
            }

            // EventReadSystemActivity is invoked only after a successful read.
            if (EventReadSystemActivity != null)
                EventReadSystemActivity();
        }
        else
        {
            Logger("Read System Activity Fail", true);
        }
        // Both flags send the reward read; only the IsNewSystemLoading path shows the wait circle.
        if (mIsSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event -= this.OnReadCompetitionReward;
            PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event += this.OnReadCompetitionReward;
            client.ReadCompetitionReward(myId);
        }
        if (IsNewSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event -= this.OnReadCompetitionReward;
            PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event += this.OnReadCompetitionReward;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            client.ReadCompetitionReward(myId);
        }
    }

    /// <summary>
    /// Predicts from local data whether adding num would complete an activity, and sets the
    /// red-point and re-read flags if so; it never clears them. A distance type checks activities
    /// of both distance kinds. Single-run ones compare num alone; total ones add the current
    /// amount, so current 4200 plus num 900 against 5000 gives 5100 and sets the flags.
    /// </summary>
    public void CheckIfNeedReadSystemActivity(ActivityType _type, int num)
    {
        for(int i = 0; i < ActSystem.ListOfActivity.Count;++i)
        {
            ActivityUnit _act = ActSystem.ListOfActivity[i];

            if(_type == ActivityType.Distance_Single || _type == ActivityType.Distance_Total)
            {
                switch(_act.Type)
                {
                    case ActivityType.Distance_Single:
                        if(num >= _act.TotalAmount)
                        {
                            isForceShowMissionRedPoint = true;
                            isNeedReadSystemActivity = true;
                        }
                        break;
                    case ActivityType.Distance_Total:
                        if(_act.CurrentAmount + num >= _act.TotalAmount)
                        {
                            isForceShowMissionRedPoint = true;
                            isNeedReadSystemActivity = true;
                        }
                        break;
                }
            }
            else
            {
                // For non-distance types only matching activities count, and the loop stops at the
                // first that would complete.
                if(_act.Type == _type && _act.CurrentAmount + num >= _act.TotalAmount)
                {
                    isForceShowMissionRedPoint = true;
                    isNeedReadSystemActivity = true;
                    break;
                }
            }
        }
    }

    public int GetMissionAndActivityNum() // 计算所有小红点数量（任务、活动）
    {
        // The forced flag returns 1 instead of the real count, enough to show a red point.
        if (isForceShowMissionRedPoint) return 1;
        return GetMissionNum() + GetActivityNum();
    }

    public int GetMissionNum()
    {
        // Counts one only while the daily mission is in NormalReward and not yet completed.
        if (PublicHolder.Instance.GlobalData.CurrentDailyMission.State == DMState.NormalReward && 
            !PublicHolder.Instance.GlobalData.CurrentDailyMission.HasCompleteMission)
            return 1;
        return 0;
    }

    public int GetActivityNum()
    {
        int num = 0;
        for (int i = 0; i < ActSystem.ListOfActivity.Count; i++)
        {
            ActivityUnit _act = ActSystem.ListOfActivity[i];
            // The monthly card counts unless its state is 2; other units count only with
            // RewardStatus 3.
            if (_act.IsMonthlyCard) // 月卡 处理
            {
                int _monthlyCardState = 
                    PublicHolder.Instance.GlobalData.TheMonthlyCard.GetMonlyCardState();
                if (_monthlyCardState != 2)
                    num += 1;
            }
            else if(_act.RewardStatus == 3)
            {
                num += 1;
            }
        }

        return num;
    }

    // 读取信件（（true）歷頻道）
    public void ReadMessageFromServer(bool isReadAll = false)
    {
        // Stored before the connection check because OnReadMessageFromServer and OnReadMessage
        // read it later, possibly after a reconnect.
        isReadAllMessageMode = isReadAll;
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) // 先检测连线
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnReadMessageFromServer;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.OnReadMessageFromServer;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnReadMessageFromServer(true);
        }
    }

    /// <summary>
    /// Reconnect result or direct call. On success it sends the read with request type 0 for all
    /// messages or 4 otherwise.
    /// </summary>
    private void OnReadMessageFromServer(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnReadMessageFromServer;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            // servers have been connected
            PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event -= this.OnReadMessage;
            PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event += this.OnReadMessage;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            client.ReadMessage(myId, (uint)(isReadAllMessageMode ? 0 : 4));
        }
    }

    /// <summary>
    /// Rebuilds the message store from the rows. In full mode everything is cleared; otherwise
    /// ClearAsWish decides what goes. During loading it continues to the login record even after a
    /// failure; outside loading it raises MsgReadyEvent.
    /// </summary>
    private void OnReadMessage(bool isSuccess, DataFormat.Table tab)
    {
        if (!mIsSystemLoading)
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_ReadMessage_Event -= this.OnReadMessage;
        if (isSuccess && tab != null)
        {
            // 非自己的频道消息全部清空
            if (isReadAllMessageMode)
            {
                MsgSystem.Clear();
            }
            else
            {
                MsgSystem.ClearAsWish();
            }
            for (int i = 0; i < tab.Value.Count; i++)
            {
                int _type;
                if (!int.TryParse(tab.Value[i][0], out _type)) continue;
                // Rows with an unparsable type or one outside 0..MsgTypeKind-1 are skipped.
                if (_type < 0 || _type >= MsgTypeKind) continue;
                
                uint _id;
                if (!uint.TryParse(tab.Value[i][1], out _id))
                    _id = 0;

                // A message has a gift only if both the gift count and sender columns parse;
                // either failure clears it.
                bool _having_gift = true;
                uint _gift_count;
                if (!uint.TryParse(tab.Value[i][5], out _gift_count))
                {
                    _having_gift = false;
                    _gift_count = 0;
                }

                byte _sender;
                if (!byte.TryParse(tab.Value[i][6], out _sender))
                {
                    _sender = 0;
                    _having_gift = false;
                }

                uint _val1;
                if (!uint.TryParse(tab.Value[i][7], out _val1))
                    _val1 = 0;

                uint _val2;
                if (!uint.TryParse(tab.Value[i][8], out _val2))
                    _val2 = 0;

                uint _date;
                if (!uint.TryParse(tab.Value[i][9], out _date))
                    _date = 0;

                uint _type2;
                if (!uint.TryParse(tab.Value[i][10], out _type2))
                    _type2 = 0;

                // The row index i is passed in, so units keep the server's order until
                // ReRankAllUnit.
                MsgSystem.AddMsgUnit(new MsgUnit((MsgType)_type, _id, tab.Value[i][2], tab.Value[i][3], tab.Value[i][4],
                        i, _having_gift, _gift_count, (GiftLooking)_sender, _val1, _val2, _date, _type2));
            }
            // 安排后送礼的 id 在最上方
            MsgSystem.ReRankAllUnit(0);
            // Runs after the re-rank, once every unit is added.
            MsgSystem.PostDeal();
        }
        else
        {
            Logger("Read Message Fail", true);
        }
        // During loading the chain continues even after a failed read. MsgReadyEvent is called only outside
        // loading.
        if (mIsSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetLoginRecord_Event -= this.OnGetLoginReward;
            PublicHolder.Instance.NetworkCallback.Callback_GetLoginRecord_Event += this.OnGetLoginReward;
            client.GetLoginRecord(myId);
        }
        else if (MsgReadyEvent != null)
        {
            MsgReadyEvent();
        }
    }

    /// <summary>
    /// XORs with myEncryptor, then reverses the four bytes, so 0x11223344 after the XOR becomes
    /// 0x44332211. GetBytes and ToUInt32 use the same byte order, so the reversal gives the same
    /// result on any platform.
    /// </summary>
    public uint Encrypt(uint _id)
    {
        _id ^= myEncryptor; // 机制问题，uint 不能取负
        byte[] _arr = BitConverter.GetBytes(_id);
        byte[] _conArr = new byte[4];
        _conArr[0] = _arr[3];
        _conArr[1] = _arr[2];
        _conArr[2] = _arr[1];
        _conArr[3] = _arr[0];
        return BitConverter.ToUInt32(_conArr, 0);
    }

    /// <summary>
    /// Undoes Encrypt in reverse order, reversing the bytes and then applying the XOR, so
    /// Decrypt(Encrypt(x)) equals x.
    /// </summary>
    public uint Decrypt(uint _id)
    {
        byte[] _arr = BitConverter.GetBytes(_id);
        byte[] _conArr = new byte[4];
        _conArr[0] = _arr[3];
        _conArr[1] = _arr[2];
        _conArr[2] = _arr[1];
        _conArr[3] = _arr[0];
        _id = BitConverter.ToUInt32(_conArr, 0);
        return _id ^ myEncryptor;
    }

    // 查询比赛状态
    public void GetCompetitionStatusFromServer()
    {
        // No wait circle or HeartBeat check here; the request is sent as is.
        PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionStatus_Event -= this.OnGetCompetitionStatus;
        PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionStatus_Event += this.OnGetCompetitionStatus;
        PublicHolder.Instance.GlobalData.client.GetCompetitionStatus();
    }

    /// <summary>
    /// Reads row 0, column 2 as the seconds until the next competition bonus, defaulting to 43200
    /// (12 hours) when it does not parse. Any exception while reading the row is logged and counts
    /// as failure.
    /// </summary>
    private void OnGetCompetitionStatus(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionStatus_Event -= this.OnGetCompetitionStatus;
        bool _success = false;
        if (isSuccess && tab != null)
        {
            try
            {
                int _bonusTime = 0;
                int _bonusTimeTemp = 0;
                if (!int.TryParse(tab.Value[0][2], out _bonusTimeTemp))
                    _bonusTimeTemp = (int)TimeSpan.FromHours(12).TotalSeconds;

                _bonusTime = _bonusTimeTemp;

                mNextCompetitionBonusTime = DateTime.Now.AddSeconds(_bonusTime); 
                _success = true;
            }
            catch (Exception e)
            {
                Logger("OnGetCompetitionStatus Fail: " + e.Message, true);
            }
        }

        if (!_success)
        {
            // Failure sets mNextOpenCompetitionTime, not the bonus time, 86400 seconds ahead.
            mNextOpenCompetitionTime = DateTime.Now.AddSeconds(24 /*hr*/* 3600);
        }
        if (mIsSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetCurrentOnlineNoticeInfo_Event -= this.OnGetCurrentOnlineNoticeInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetCurrentOnlineNoticeInfo_Event += this.OnGetCurrentOnlineNoticeInfo;
            client.GetCurrentOnlineNoticeInfo();
        }
    }

    /// <summary>
    /// Registers each notice from columns 0 and 3 with its row position. When a notice exists and
    /// the address at index 0 is non-empty, one AdBoard message is added to the system list. The
    /// Find check keeps repeated replies from adding a second one.
    /// </summary>
    private void OnGetCurrentOnlineNoticeInfo(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetCurrentOnlineNoticeInfo_Event -= this.OnGetCurrentOnlineNoticeInfo;
        if (isSuccess && tab != null)
        {
            for (int i = 0; i < tab.Value.Count;++i)
            {
                NoticeSystem.AddOnlineNotice(tab.Value[i][0], tab.Value[i][3], i);
            }
            // 开启警报
            if (NoticeSystem.HasOnlineNotice && !String.IsNullOrEmpty(NoticeSystem.GetCurrentOnlineNoticeAddress(0)) )
            {
                MsgUnit _NoticeBoardObj = MsgSystem.ListOfSystem.Find((obj) => {
                    return obj.MsgType == MsgType.AdBoard;
                    });
                if (_NoticeBoardObj == null)
                {
                    MsgSystem.ListOfSystem.Add(new MsgUnit(MsgType.AdBoard, 
                        0, string.Empty, string.Empty, "Ninja Notice Board",
                        0, false, 0, GiftLooking.Default, 0, 0, 0, 0));
                }
            }
        }
        if (mIsSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetWeaponList_Event -= this.WeaponSystemAnswer;
            PublicHolder.Instance.NetworkCallback.Callback_GetWeaponList_Event += this.WeaponSystemAnswer;
            client.GetWeaponList(myId);
        }
    }
    /// <summary>
    /// Rebuilds list_BanWeaponTemp on success. Rows with an unparsable instance id or weapon id are
    /// logged and skipped. For each kept row, the ninja index in column 1 gets that instance id
    /// when IsNinjaIndexCorrect accepts it.
    /// </summary>
    private void WeaponSystemAnswer(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetWeaponList_Event -= this.WeaponSystemAnswer;
        if (isSuccess && tab != null)
        {
            list_BanWeaponTemp.Clear ();
            for (int i = 0; i < tab.Value.Count; ++i)
            {
                 // A fresh record per row, filled field by field before being wrapped in
                 // BanWeaponTemp.
                 GameProto.PlayerWeaponData tempWeaponData = new GameProto.PlayerWeaponData ();

                UInt64 _weaponInstID = 0;
                if (!UInt64.TryParse (tab.Value [i] [0], out _weaponInstID)) 
                {
                    Logger(" inst id is not correct  ");
                    continue;
                }

                tempWeaponData.weaponInstId = _weaponInstID;
                //武器中轉ID
                uint _ninjaID;
                if (!uint.TryParse(tab.Value[i][1], out _ninjaID))
                    _ninjaID = 0;
                tempWeaponData.equipRole = _ninjaID;
                //武器ID
                uint _weaponID;
                if (!uint.TryParse(tab.Value[i][2], out _weaponID))
                {
                    Logger("weapon id is not correct ");
                    continue;
                }

                tempWeaponData.weaponId = _weaponID;

                //武器等级
                uint _weaponLv;
                if (!uint.TryParse(tab.Value[i][3], out _weaponLv))
                    _weaponLv = 0;

                tempWeaponData.weaponLv = _weaponLv;

                uint _exp;
                if (!uint.TryParse(tab.Value[i][4], out _exp))
                    _exp = 0;

                tempWeaponData.weaponExp = _exp;

                list_BanWeaponTemp.Add (new BanWeaponTemp (tempWeaponData));
                if (IsNinjaIndexCorrect ((int)_ninjaID)) {
                    NinjaList[_ninjaID].WeaponInstID = _weaponInstID;
                }
            }
        }
        if (mIsSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetGameItemList_Event -= this.MaterialAnswer;
            PublicHolder.Instance.NetworkCallback.Callback_GetGameItemList_Event += this.MaterialAnswer;
            client.GetGameItemList(myId);
        }
    }

    /// <summary>
    /// Same connection pattern as the other reads: direct on a live link, or through
    /// NetStatusChangedEvent after EnableServer(false).
    /// </summary>
    public void SyncMaterial()
    {
        if (!client.HeartBeat()) // 先检測連線
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnSyncMaterial;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.OnSyncMaterial;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            EnableServer(false);
        }
        else
        {
            OnSyncMaterial(true);
        }
    }

    private void OnSyncMaterial(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnSyncMaterial;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetGameItemList_Event -= this.MaterialAnswer;
            PublicHolder.Instance.NetworkCallback.Callback_GetGameItemList_Event += this.MaterialAnswer;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            client.GetGameItemList(myId);
        }
    }

    /// <summary>
    /// Resets one Treasure entry per row from columns 0 and 1. The extra tab.Value null check means
    /// a table without rows is ignored.
    /// </summary>
    private void MaterialAnswer(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetGameItemList_Event -= this.MaterialAnswer;
        if (isSuccess && tab != null && tab.Value != null)
        {
            for (int i = 0; i < tab.Value.Count; i++)
            {

                PublicHolder.Instance.GlobalData.Treasure.Reset(tab.Value[i][0], tab.Value[i][1]);
            }
        }
        if (mIsSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetBuyJadeBonus_Event -= OnBuyJadeBonus;
            PublicHolder.Instance.NetworkCallback.Callback_GetBuyJadeBonus_Event += OnBuyJadeBonus;
            client.GetBuyJadeBonus(myId);
        }
        else if (CSCallBackEvent.singleCallBack != null)
            CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
    }
    //獲取購买碎片何时结束
    private void OnBuyJadeBonus(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetBuyJadeBonus_Event -= OnBuyJadeBonus;
        if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0)
        {
            // Only the first row is used.
            PurchasedJadeRewards = new PurchasedJadeRewardSystem(tab.Value[0][0], tab.Value[0][1]);
        }
        else
        {
            // A failed or empty reply still leaves a non-null system built from "0", "0".
            PurchasedJadeRewards = new PurchasedJadeRewardSystem("0", "0");
        }
        if (mIsSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetGoodLuckStatus_Event -= this.OnGoodLuckStatus;
            PublicHolder.Instance.NetworkCallback.Callback_GetGoodLuckStatus_Event += this.OnGoodLuckStatus;
            client.GetGoodLuckStatus(PublicHolder.Instance.GlobalData.myId);
        }
    }
    private void OnGoodLuckStatus(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetGoodLuckStatus_Event -= this.OnGoodLuckStatus;
        if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0)
        {
            int _interval = 0;
            // Only a positive interval in seconds moves Certainly5StarWeaponTime; zero, negative
            // or unparsable values keep the previous time.
            if (!int.TryParse(tab.Value[0][0], out _interval))
                _interval = 0;
            if (_interval > 0)
                Certainly5StarWeaponTime = DateTime.Now.AddSeconds(_interval);
        }
        if (mIsSystemLoading)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetNinjaSkinInfo_Event -= this.OnGetNinjaSkinInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetNinjaSkinInfo_Event += this.OnGetNinjaSkinInfo;
            client.GetNinjaSkinInfo(myId);
        }
    }

    /// <summary>
    /// For each row, selects the ninja from column 0, then adds the skin number from column 1. An
    /// unparsable ninja skips the row. An unparsable skin skips only AddSkinToNina, after
    /// HandleNinja has already run.
    /// </summary>
    private void OnGetNinjaSkinInfo(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetNinjaSkinInfo_Event -= this.OnGetNinjaSkinInfo;
        if (isSuccess && tab != null)
        {
            int _ninja = 0;
            byte _num = 0;
            for (int i = 0; i < tab.Value.Count; ++i)
            {
                if (!int.TryParse(tab.Value[i][0], out _ninja))
                    continue;
                PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)_ninja);

                if (!byte.TryParse(tab.Value[i][1], out _num))
                    continue;
                PublicHolder.Instance.GlobalData.ninjaHandler.AddSkinToNina(_num);
            }
        }

        if (mIsSystemLoading)
        {
            // Last link of the loading chain: after this, handlers stop chaining and resume hiding
            // the wait circle themselves.
            mIsSystemLoading = false;
        }
    }
}
