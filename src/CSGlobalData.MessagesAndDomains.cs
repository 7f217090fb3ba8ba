/*
 * Keeps the client's message inbox and its domain ranking data, as classes nested in CSGlobalData.
 * MsgUnit turns a raw message type and content string into a display title, sender name and text.
 * MessageSystem sorts units into category lists by type, hands them out by category number and
 * re-indexes them after removals. It also flags new broadcasts by comparing the broadcast list
 * against a snapshot taken when lists are cleared, so Clear or ClearAsWish must run before
 * refilling and ReRankAllUnit after. DomainProperty is one player's ranking row, ordered by
 * DomainPropertySortByRankAndCup, and DomainSystem holds four domain names, their player lists and
 * countdown times built from server-relative seconds.
 */
using UnityEngine;
using System;
using System.Timers;
using System.Collections.Generic;

public partial class CSGlobalData : MonoBehaviour
{
    //-------------------------------------------------------------------
    // 消息系统相关
    //-------------------------------------------------------------------
    public partial class MsgUnit
    {
        //构造函数
        public MsgUnit(MsgType _msgType, uint _senderId, string _beginValid,
            string _endValid, string _msgContent,
            int _idx, bool _hasGift, uint _giftCode,
            GiftLooking _giftLooking, uint _msgId, uint _type, uint _total, uint _current)
        {
            // Copies the raw fields first; the display strings are then built per message type in
            // the switch below.
            mMsgType = _msgType;
            mBeginValid = _beginValid;
            mEndValid = _endValid;
            mSenderId = _senderId;
            mHasGift = _hasGift;
            mGiftCode = _giftCode;
            mGiftLooking = _giftLooking;
            mMsgId = _msgId;
            // These three go through their property setters, so the backing fields hold XOR-ed
            // values rather than the arguments as passed.
            Type = _type;
            TotalAmount = _total;
            CurrentAmount = _current;
            
            // What _msgContent carries depends on the type: a sender name, a number, a payment
            // code, a title and body, or plain text.
            switch (_msgType)
            {
                case MsgType.AddFriendConfirm:
                    mTitle = "Confirm Friend Request";
                    // For a friend request the raw content is the requester's name, used both as
                    // sender name and inside the message text.
                    mSenderName = _msgContent;
                    mMsgContent = _msgContent + " wants to be your Friend.";
                    break;
                case MsgType.ContinueBonus:
                    mTitle = "Summon Reward";
                    mSenderName = _msgContent;
                    mMsgContent = _msgContent + " summoned your Ninja. You earned 100 Silver for helping!";
                    break;
                case MsgType.Energy:
                    // With no name in the content, the sender name falls back to the text form of
                    // GlobalData.Encrypt applied to the sender id; otherwise the trimmed content
                    // is used.
                    if (string.IsNullOrEmpty(_msgContent))
                    {
                        mSenderName = PublicHolder.Instance.GlobalData.Encrypt(_senderId).ToString();
                    }
                    else
                    {
                        mSenderName = _msgContent.Trim();
                    }
                    mTitle = "Free Energy!";
                    mMsgContent = mSenderName + " gave you free energy to keep running!";
                    break;
                case MsgType.AddFriendBonus:
                    mTitle = "Friend Bonus Reward!";
                    if (string.IsNullOrEmpty(_msgContent))
                    {
                        mFlag = 0;
                    }
                    else
                    {
                        // The content is read as a friend count. For example "3" gives mFlag 3 and
                        // the text "You have added 3 friends and earned a Bonus!", while empty or
                        // non-numeric content gives 0.
                        if (!int.TryParse(_msgContent, out mFlag))
                            mFlag = 0;
                    }
                    // This type has no named sender, so the name is empty rather than null.
                    mSenderName = string.Empty;
                    mMsgContent = "You have added " + mFlag + " friends and earned a Bonus!";
                    break;
                case MsgType.TitleBonus:
                    mTitle = "Friend Level Up Reward";
                    if (string.IsNullOrEmpty(_msgContent))
                    {
                        // Same fallback as the Energy case: the text form of Encrypt(_senderId)
                        // when no name was sent, otherwise the trimmed content.
                        mSenderName = PublicHolder.Instance.GlobalData.Encrypt(_senderId).ToString();
                    }
                    else
                    {
                        mSenderName = _msgContent.Trim();
                    }
                    mMsgContent = mSenderName + " has leveled up, here is a gift to celebrate!";
                    break;

                //// 活动信息
                //////////////////////////////////////////////////////////////////
                case MsgType.ActivityPopUp:
                    mTitle = "New Event!";
                    // Activity and system messages all use the fixed sender name "System".
                    mSenderName = "System";
                    mMsgContent = _msgContent;
                    break;

                // 付款信息
                //////////////////////////////////////////////////////////////////
                case MsgType.PaidInfo:
                    mTitle = "Payment Confirmation";
                    mSenderName = "System";
                    // A comma-separated payload is read as a purchase; the exact value "0,0" has
                    // its own fixed text.
                    if (_msgContent.Contains(","))
                    {
                        if (_msgContent.Equals("0,0"))
                        {
                            mMsgContent = "Your monthly subscription purchase was successful!";
                        }
                        else
                        {
                            // Everything before the first comma becomes the amount shown. For
                            // example "60,5" becomes "Your 60 Jade purchase was successful!".
                            mMsgContent = "Your " + _msgContent.Substring(0, _msgContent.IndexOf(',')) + " Jade purchase was successful!";
                        }
                    }
                    else if (_msgContent.Trim().Equals("-1"))
                    {
                        // The trimmed codes "-1" and "-2" each map to a fixed text; any other
                        // payload without a comma is shown verbatim.
                        mMsgContent = "Your Gift Box purchase was successful!";
                    }
                    else if(_msgContent.Trim().Equals("-2"))
                    {
                        mMsgContent = "Your Summoning reward has been sent.";
                    }
                    else
                    {
                        mMsgContent = _msgContent;
                    }
                    break;
                case MsgType.TextOnly:
                    // A payload containing "@@" is split into a title and a body at the first '@'.
                    if (_msgContent.Contains("@@"))
                    {
                        // Example: for "Notice@@Server restart", pos is 6, the title is "Notice"
                        // and the body starts two characters later, giving "Server restart".
                        int pos = _msgContent.IndexOf('@');
                        mTitle = _msgContent.Substring(0, pos);
                        // When nothing follows "@@", mMsgContent stays null. This branch never
                        // sets mSenderName either, so it stays null.
                        if (_msgContent.Length > pos + 2)
                        {
                            mMsgContent = _msgContent.Substring(pos + 2, _msgContent.Length - pos - 2);
                        }
                    }
                    else
                    {
                        mTitle = "System Message";
                        mSenderName = "System";
                        mMsgContent = _msgContent;
                    }
                    break;
                // 系统信息(其他)
                //////////////////////////////////////////////////////////////////
                default:
                    // Every type without its own case, including activity rewards, ad boards and
                    // broadcasts, gets the generic system title and its raw content.
                    mTitle = "System Message";
                    mSenderName = "System";
                    mMsgContent = _msgContent;
                    break;
            }
        }

        //// 属性
        //////////////////////////////////////////////////////////////////
        // 消息类型
        public MsgType MsgType
        {
            get { return mMsgType; }
            set { mMsgType = value; }
        }
        // 发送人
        public uint SenderId
        {
            get { return mSenderId; }
        }
        // 开始有效期
        public string BeginValid
        {
            get { return mBeginValid; }
        }
        // 结束有效期
        public string EndValid
        {
            get { return mEndValid; }
        }
        // 消息内容
        public string MsgContent
        {
            get { return mMsgContent; }
            set { mMsgContent = value; }
        }
        // 是否附带礼物信息
        public bool HasGift
        {
            get { return mHasGift; }
        }
        // 礼物码
        public uint GiftCode
        {
            get { return mGiftCode; }
        }
        // 礼物形象
        public GiftLooking GiftLooking
        {
            get { return mGiftLooking; }
        }
        // 消息Id
        public uint MsgId
        {
            get { return mMsgId; }
        }
        /// <summary>
        /// Set only by the constructor. It can be empty for friend bonuses or null for split
        /// TextOnly messages.
        /// </summary>
        public string SenderName
        {
            get { return mSenderName; }
        }
        public string Title
        {
            get { return mTitle; }
        }

        /// <summary>
        /// The friend count parsed for AddFriendBonus messages; 0 for every other type.
        /// </summary>
        public int Flag
        {
            get { return mFlag; }
        }

        public uint Type
        {
            // The field holds the value XOR-ed with GlobalData.myuintSecretor, and the getter XORs
            // again to undo it. Setting 5 stores 5 ^ myuintSecretor and reads back 5, as long as
            // myuintSecretor does not change in between.
            get { return mType ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
            set { mType = value ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
        }
        
        public uint TotalAmount
        {
            // Same XOR round trip as Type, applied to the total amount.
            get { return mTotalAmount ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
            set { mTotalAmount = value ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
        }
        
        public uint CurrentAmount
        {
            // Same XOR round trip as Type, applied to the current amount.
            get { return mCurrentAmount ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
            set { mCurrentAmount = value ^ PublicHolder.Instance.GlobalData.myuintSecretor; }
        }
    }

    /// <summary>
    /// Holds MsgUnits in per-category lists. Category numbers are shared by GetUnit, ExeMsg,
    /// ReRankAllUnit and Clear: 1 energy, 2 continue bonus, 3 friend, 4 system, and 5 for
    /// broadcasts in Clear only.
    /// </summary>
    public class MessageSystem
    {
        // 饭团消息列表
        private List<MsgUnit> mListOfFanTuan;
        // 提醒消息列表
        private List<MsgUnit> mListOfContinueInfo;
        // 友情消息列表
        private List<MsgUnit> mListOfFriendInfo;
        // 系统消息列表
        private List<MsgUnit> mListOfSystem;
        // 活动消息列表
        private List<MsgUnit> mListOfActivity;
        // 广播列表
        private List<MsgUnit> mListOfBroadCast;
        
        /// <summary>
        /// Copy of the broadcast list taken by Clear and ClearAsWish before they empty lists.
        /// ReRankAllUnit compares against it to detect new broadcasts.
        /// </summary>
        private List<MsgUnit> mListOfPreBroadCast;
        
        /// <summary>
        /// Set to true by ReRankAllUnit when the broadcast list changed; only the IsBroadCast
        /// setter clears it.
        /// </summary>
        private bool mIsBroadCast;

        //// 方法
        //////////////////////////////////////////////////////////////////

        // 构造
        public MessageSystem()
        {
            mListOfFanTuan = new List<MsgUnit>();
            mListOfContinueInfo = new List<MsgUnit>();
            mListOfFriendInfo = new List<MsgUnit>();
            mListOfSystem = new List<MsgUnit>();
            mListOfBroadCast = new List<MsgUnit>();
            mListOfPreBroadCast = new List<MsgUnit>();
            mListOfContinueInfo = new List<MsgUnit>();
            mListOfActivity = new List<MsgUnit>();
        }

        // 饭团消息列表
        public List<MsgUnit> ListOfFanTuan
        {
            get { return mListOfFanTuan; }
        }
        // 提醒消息列表
        public List<MsgUnit> ListOfContinueInfo
        {
            get { return mListOfContinueInfo; }
        }
        // 友情消息列表
        public List<MsgUnit> ListOfFriendInfo
        {
            get { return mListOfFriendInfo; }
        }
        // 系统消息列表
        public List<MsgUnit> ListOfSystem
        {
            get { return mListOfSystem; }
        }
        // 活动消息列表
        public List<MsgUnit> ListOfActivity
        {
            // AddMsgUnit routes no type into this list, so it is filled by callers through this
            // reference. PostDeal and ClearAsWish read it.
            get { return mListOfActivity; }
        }
        // 广播列表
        public List<MsgUnit> ListOfBroadCast
        {
            get { return mListOfBroadCast; }
        }
        /// <summary>
        /// Looks only in the system list. An AdBoard unit lands there through AddMsgUnit's default
        /// branch.
        /// </summary>
        public bool isHaveAdBoard()
        {
            if (mListOfSystem.Count > 0)
            {
                if (mListOfSystem.Find(obj => obj.MsgType == MsgType.AdBoard) != null)
                {
                    return true;
                }
            }
            return false;
        }
        public int Count
        {
            get
            {
                if (isHaveAdBoard())
                {
                    // The AdBoard entry is left out of the total. For example, with 2 energy, 0
                    // continue, 1 friend and 3 system units including an AdBoard, the result is 5.
                    // Only one is subtracted even if several AdBoards exist.
                    return mListOfFanTuan.Count + mListOfContinueInfo.Count + mListOfFriendInfo.Count + mListOfSystem.Count - 1;
                }

                // Activity and broadcast lists are never counted.
                return mListOfFanTuan.Count + mListOfContinueInfo.Count + mListOfFriendInfo.Count + mListOfSystem.Count;
            }
        }
        public bool IsBroadCast
        {
            get { return mIsBroadCast; }
            set { mIsBroadCast = value; }
        }

        // 获取消息对象
        public MsgUnit GetUnit(int _type, int _idx)
        {
            // Category numbers follow the list at the class head. An unknown category or an index
            // outside the list returns null instead of throwing.
            switch (_type)
            {
                // 饭团消息
                case 1:
                    if (_idx < 0 || _idx >= mListOfFanTuan.Count)
                    {
                        return null;
                    }
                    return mListOfFanTuan[_idx];
                // 邀约通知
                case 2:
                    if (_idx < 0 || _idx >= mListOfContinueInfo.Count)
                    {
                        return null;
                    }
                    return mListOfContinueInfo[_idx];
                // 友情消息
                case 3:
                    if (_idx < 0 || _idx >= mListOfFriendInfo.Count)
                    {
                        return null;
                    }
                    return mListOfFriendInfo[_idx];
                // 系统消息
                case 4:
                    if (_idx < 0 || _idx >= mListOfSystem.Count)
                    {
                        return null;
                    }
                    return mListOfSystem[_idx];
                default:
                    return null;
            }
        }

        // 添加消息对象
        public void AddMsgUnit(MsgUnit _mu)
        {
            // Routes by MsgType, so a unit's category is fixed by its type at construction.
            switch (_mu.MsgType)
            {
                // 饭团消息
                case MsgType.Energy:
                    mListOfFanTuan.Add(_mu);
                    break;
                // 邀约通知
                case MsgType.ContinueBonus:
                    mListOfContinueInfo.Add(_mu);
                    break;
                // 友情消息
                case MsgType.AddFriendBonus:
                // Both friend bonus and friend confirmation messages share category 3.
                case MsgType.AddFriendConfirm:
                    mListOfFriendInfo.Add(_mu);
                    break;
                // 广播消息
                case MsgType.SystemBroadcast:
                    mListOfBroadCast.Add(_mu);
                    break;
                // This type is dropped and stored in no list.
                case MsgType.SystemNotBroadcast:
                    break;
                // 其他系统消息
                default:
                    // Everything else, including activity popups, activity rewards and ad boards,
                    // goes to the system list.
                    mListOfSystem.Add(_mu);
                    break;
            }
        }

        /// <summary>
        /// Only activity type 2 does anything: it asks the client to run ExecSystemActivity for the
        /// local player id. Every other type returns without effect.
        /// </summary>
        public void AddAmount(uint _activityType, uint _addAmount)
        {
            // 0:无; 1:微博关注; 2:留名活动;
            switch (_activityType)
            {
                case 2:
                    {
                        PublicHolder.Instance.GlobalData.client.ExecSystemActivity(PublicHolder.Instance.GlobalData.myId, 0, 1, false);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Post-processing after a batch of messages is loaded; the activity and system lists must
        /// already be filled. It first triggers follow-up calls for activity units, then resolves
        /// reward messages against those activities.
        /// </summary>
        public void PostDeal()
        {
            // 添加Activity类型的自动提示
            /* 把需要刷新的type统一处理*/
            for (int i = 0; i < mListOfActivity.Count; i++)
            {
                MsgUnit msgUnit = mListOfActivity[i];
                if (msgUnit == null)
                {
                    continue;
                }

                if (msgUnit.MsgType == MsgType.ActivityNotPopUp || msgUnit.MsgType == MsgType.ActivityPopUp)
                {
                    // 0:无; 1:微博关注; 2:留名活动;
                    switch (msgUnit.Type)
                    {
                        case 1:
                            {
                                // This call goes to the MessageSystem held by GlobalData, not
                                // necessarily to this instance.
                                PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(1, 1);
                                break;
                            }
                        default:
                            break;
                    }
                }
            }
            // 处理ActivityReward
            for (int i = mListOfSystem.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards so that RemoveAt does not shift entries that have not
                // been visited yet.
                MsgUnit msgUnit = mListOfSystem[i];
                if (msgUnit == null)
                {
                    mListOfSystem.RemoveAt(i);
                    continue;
                }
                if (msgUnit.MsgType == MsgType.ActivityReward)
                {
                    // A reward unit's content holds the id of its activity as decimal text. For
                    // example, content "42" matches the activity unit whose MsgId is 42.
                    MsgUnit activityMsgUnit = mListOfActivity.Find(obj => obj.MsgId.ToString().Equals(msgUnit.MsgContent));
                    if (activityMsgUnit == null)
                    {
                        // A reward with no matching activity, like a null entry, is dropped from
                        // the system list.
                        mListOfSystem.RemoveAt(i);
                        continue;
                    }
                    else
                    {
                        // The reward takes over the activity's message text, so PostDeal should
                        // run once per batch; a second run finds no match against the replaced
                        // text.
                        msgUnit.MsgContent = activityMsgUnit.MsgContent;
                    }
                }
            }
        }

        // 序列化消息池
        public void ReRankAllUnit(int _type = 0)
        {
            // Writes each unit's list position into its idx field so the stored indexes match
            // positions again after inserts or removals.
            switch (_type)
            {
                case 1:
                    for (int i = 0; i < mListOfFanTuan.Count; i++)
                    {
                        mListOfFanTuan[i].idx = i;
                    }
                    break;
                case 2:
                    for (int i = 0; i < mListOfContinueInfo.Count; i++)
                    {
                        mListOfContinueInfo[i].idx = i;
                    }
                    break;
                case 3:
                    for (int i = 0; i < mListOfFriendInfo.Count; i++)
                    {
                        mListOfFriendInfo[i].idx = i;
                    }
                    break;
                case 4:
                    for (int i = 0; i < mListOfSystem.Count; i++)
                    {
                        mListOfSystem[i].idx = i;
                    }
                    break;
                default:
                    // Category 0 and any unknown number re-index all four categories.
                    for (int i = 0; i < mListOfFanTuan.Count; i++)
                    {
                        mListOfFanTuan[i].idx = i;
                    }
                    for (int i = 0; i < mListOfContinueInfo.Count; i++)
                    {
                        mListOfContinueInfo[i].idx = i;
                    }
                    for (int i = 0; i < mListOfFriendInfo.Count; i++)
                    {
                        mListOfFriendInfo[i].idx = i;
                    }
                    for (int i = 0; i < mListOfSystem.Count; i++)
                    {
                        mListOfSystem[i].idx = i;
                    }
                    break;
            }

            // 广播判断
            if (mListOfPreBroadCast.Count != mListOfBroadCast.Count)
            {
                // A changed broadcast count counts as new broadcasts.
                mIsBroadCast = true;
            }
            else
            {
                // With equal counts, any current broadcast id missing from the snapshot sets the
                // flag. For example, a snapshot of ids 7, 8 and a current list of 7, 9 sets it
                // because 9 is new. A pure reordering does not.
                for (int i = 0; i < mListOfBroadCast.Count; i++)
                {
                    MsgUnit msgUnit = mListOfPreBroadCast.Find(obj => obj.MsgId == mListOfBroadCast[i].MsgId);
                    if (msgUnit == null)
                    {
                        mIsBroadCast = true;
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// The broadcast snapshot is taken before clearing so ReRankAllUnit can detect changes.
        /// Category 5 empties the broadcast list, and 0 or any unknown number empties all five
        /// lists; the activity list is never cleared here.
        /// </summary>
        public void Clear(int _type = 0)
        {
            // save
            mListOfPreBroadCast = new List<MsgUnit>(mListOfBroadCast);
            switch (_type)
            {
                case 1:
                    mListOfFanTuan.Clear();
                    break;
                case 2:
                    mListOfContinueInfo.Clear();
                    break;
                case 3:
                    mListOfFriendInfo.Clear();
                    break;
                case 4:
                    mListOfSystem.Clear();
                    break;
                case 5:
                    mListOfBroadCast.Clear();
                    break;
                default:
                    mListOfFanTuan.Clear();
                    mListOfContinueInfo.Clear();
                    mListOfFriendInfo.Clear();
                    mListOfSystem.Clear();
                    mListOfBroadCast.Clear();
                    break;
            }
        }

        /// <summary>
        /// Takes the same broadcast snapshot as Clear, then removes nulls and every activity or
        /// broadcast unit from all six lists while keeping every other unit.
        /// </summary>
        public void ClearAsWish()
        {
            // save
            mListOfPreBroadCast = new List<MsgUnit>(mListOfBroadCast);

            // The same predicate is repeated for each list: null entries or the two activity and
            // two broadcast types are removed.
            mListOfFanTuan.RemoveAll(obj =>
                {
                    if (obj == null)
                    {
                        return true;
                    }
                    return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast;
                }
            );
            mListOfContinueInfo.RemoveAll(obj =>
                {
                    if (obj == null)
                    {
                        return true;
                    }
                    return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast;
                }
            );
            mListOfFriendInfo.RemoveAll(obj =>
                {
                    if (obj == null)
                    {
                        return true;
                    }
                    return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast;
                }
            );
            mListOfActivity.RemoveAll(obj =>
                {
                    if (obj == null)
                    {
                        return true;
                    }
                    return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast;
                }
            );
            mListOfSystem.RemoveAll(obj =>
                {
                    if (obj == null)
                    {
                        return true;
                    }
                    return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast;
                }
            );
            mListOfBroadCast.RemoveAll(obj =>
                {
                    if (obj == null)
                    {
                        return true;
                    }
                    return obj.MsgType == MsgType.ActivityNotPopUp || obj.MsgType == MsgType.ActivityPopUp || obj.MsgType == MsgType.SystemBroadcast || obj.MsgType == MsgType.SystemNotBroadcast;
                }
            );
        }

        /// <summary>
        /// Null entries are skipped. The type check matters only if other types were placed in this
        /// list directly.
        /// </summary>
        public bool CheckContainEnergyUnit()
        {
            for (int i = 0; i < mListOfFanTuan.Count; i++)
            {
                MsgUnit msgUnit = mListOfFanTuan[i];
                if (msgUnit == null)
                {
                    continue;
                }

                if (msgUnit.MsgType == MsgType.Energy)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan as CheckContainEnergyUnit, on the continue list and the ContinueBonus type.
        /// </summary>
        public bool CheckContainContinueInfoUnit()
        {
            for (int i = 0; i < mListOfContinueInfo.Count; i++)
            {
                MsgUnit msgUnit = mListOfContinueInfo[i];
                if (msgUnit == null)
                {
                    continue;
                }

                if (msgUnit.MsgType == MsgType.ContinueBonus)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Walks backwards so RemoveAt does not skip items, and removes nulls as well as Energy
        /// units. Indexes are not renumbered; ReRankAllUnit does that.
        /// </summary>
        public void RemoveAllEnergyUnit()
        {
            for (int i = mListOfFanTuan.Count - 1; i >= 0; i--)
            {
                MsgUnit msgUnit = mListOfFanTuan[i];
                if (msgUnit == null || msgUnit.MsgType == MsgType.Energy)
                {
                    mListOfFanTuan.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Same backward removal as RemoveAllEnergyUnit, on the continue list and ContinueBonus.
        /// </summary>
        public void RemoveAllContinueUnit()
        {
            for (int i = mListOfContinueInfo.Count - 1; i >= 0; i--)
            {
                MsgUnit msgUnit = mListOfContinueInfo[i];
                if (msgUnit == null || msgUnit.MsgType == MsgType.ContinueBonus)
                {
                    mListOfContinueInfo.RemoveAt(i);
                }
            }
        }

        // 执行内容
        public void ExeMsg(int _type, int _idx)
        {
            // Handles a unit after it is acted on by removing it from its category. An
            // out-of-range index or unknown category removes nothing.
            switch (_type)
            {
                case 1:
                    if (_idx >= 0 && _idx < mListOfFanTuan.Count)
                    {
                        mListOfFanTuan.RemoveAt(_idx);
                    }
                    break;
                case 2:
                    if (_idx >= 0 && _idx < mListOfContinueInfo.Count)
                    {
                        mListOfContinueInfo.RemoveAt(_idx);
                    }
                    break;
                case 3:
                    if (_idx >= 0 && _idx < mListOfFriendInfo.Count)
                    {
                        mListOfFriendInfo.RemoveAt(_idx);
                    }
                    break;
                case 4:
                    if (_idx >= 0 && _idx < mListOfSystem.Count)
                    {
                        mListOfSystem.RemoveAt(_idx);
                    }
                    break;
            }
            // Always re-indexes afterwards, even when nothing was removed. An unknown category
            // re-indexes all four lists.
            ReRankAllUnit(_type);
        }
    }
    //-------------------------------------------------------------------
    // 消息系统相关 end
    //-------------------------------------------------------------------

    //-------------------------------------------------------------------
    // 战域相关
    //-------------------------------------------------------------------
    // 异域排行信息
    public class RankData
    {
        public RankData()
        {
        }
    }

    //-------------------------------------------------------------------
    // 战域相关 End
    //-------------------------------------------------------------------

    //-------------------------------------------------------------------
    // 战域相关
    //-------------------------------------------------------------------

    public class DomainProperty
    {
        //下标
        private int mIdx;
        //角色Id
        private uint mId;
        //排名
        private uint mRank;
        //称号
        private TitleName mTitle;
        //指挥官
        private string mName;
        //忍者
        private NinjaName mNinja;
        //忍者等级
        private byte mNinjaLevel;
        //贴吧称号标记
        public byte bSpecialTitleTag;
        ///////////////////////////////////
        //拥有武器
        private int mweaponID;
        //武器等级
        private int mSwordLevel;
        //然武
        private DragonName mDragon;
        //然武等级
        private byte mDragonLevel;
        //Cup
        private uint mCup;
        //战域名字
        private string mNextDistrictName;

        /// <summary>
        /// Raw skin index. Set stores it without the range check, so reads should go through
        /// SkinIndex.
        /// </summary>
        private byte mSkinIndex;

        /// <summary>
        /// Written only by Set; SetBestPlayer leaves it unchanged.
        /// </summary>
        private uint mFame;

        private CSGlobalData.CharacterDetails mCharDetails;

        //construct
        public DomainProperty()
        {
        }

        /// <summary>
        /// Position slot for the row; nothing in this class writes it.
        /// </summary>
        public int Idx
        {
            get { return mIdx; }
            set { mIdx = value; }
        }

        //角色Id
        public uint ID
        {
            get { return mId; }
            set { mId = value; }
        }
        //排名
        public uint Rank
        {
            get { return mRank; }
            set { mRank = value; }
        }
        //称号
        public TitleName Title
        {
            get { return mTitle; }
        }
        //指挥官
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        //忍者
        public NinjaName Ninja
        {
            get { return mNinja; }
            set { mNinja = value; }
        }
        //忍者等级
        public byte NinjaLevel
        {
            get { return mNinjaLevel; }
            set { mNinjaLevel = value; }
        }
        /// <summary>
        /// Looked up from GlobalData by weaponID on every read, so it follows later changes to
        /// weaponID.
        /// </summary>
        public string weaponPic
        {
            get
            {
                return PublicHolder.Instance.GlobalData.GetWeaponPicByID(weaponID);
            }
        }
        public string namePic
        {
            get
            {
                return PublicHolder.Instance.GlobalData.GetWeaponNamePicByID(weaponID);
            }
        }
        //拥有武器
        public int weaponID
        {
            get { return mweaponID; }
            set { mweaponID = value; }
        }
        //武器等级
        public int SwordLevel
        {
            get { return mSwordLevel; }
            set { mSwordLevel = value; }
        }
        //然武
        public DragonName Dragon
        {
            get { return mDragon; }
            set { mDragon = value; }
        }
        //然武等级
        public byte DragonLevel
        {
            get { return mDragonLevel; }
            set { mDragonLevel = value; }
        }
        //Cup
        public uint Cup
        {
            get { return mCup; }
            set { mCup = value; }
        }
        public string NextDistrictName
        {
            get { return mNextDistrictName; }
            set { mNextDistrictName = value; }
        }

        public byte SkinIndex
        {
            // Returns 0 when the stored index is not below GlobalData.SkinCount or the ninja has
            // no dress-up, whatever was stored.
            get
            {
                // 当忍者没有穿装扮或者设置的值超出装扮的范围的时候，忍者没有皮肤
                if (mSkinIndex >= PublicHolder.Instance.GlobalData.SkinCount ||
                    !PublicHolder.Instance.GlobalData.isNinjaHasUpDress(Ninja))
                {
                    return 0;
                }
                return mSkinIndex;
            }
            set
            {
                // Clamps into 0..SkinCount-1. For example, with SkinCount 4, setting 9 stores 3.
                mSkinIndex = (byte)Mathf.Clamp(value, 0, PublicHolder.Instance.GlobalData.SkinCount - 1);
            }
        }

        // 速度优化 直接从属性里构建忍者图片的后缀
        public string Suffix
        {
            get
            {
                // Built from the ninja enum's number and the guarded skin index. For example,
                // ninja value 3 with skin 2 gives "3_2".
                return ((int)Ninja) + "_" + SkinIndex;
            }
        }

        public uint Fame
        {
            get { return mFame; }
        }

        public CSGlobalData.CharacterDetails CharDetails
        {
            get { return mCharDetails; }
            set { mCharDetails = value; }
        }

        /// <summary>
        /// Fills a full domain row and resets Rank to 0, so a rank must be assigned afterwards if
        /// it is needed.
        /// </summary>
        public void Set(
             uint id,                     // 玩家ID
             uint cup,                    // 战域奖杯
             string name,                 // 玩家姓名
             NinjaName ninja,             // 忍者种类
             byte ninjaLevel,             // 忍者等级
             int sword,                   // 武器种类
             int swordLevel,              // 武器等级
             DragonName dragon,           // 然武种类
             byte dragonLevel,            // 然武等级
             string _nextDic,             // 战域名字
             byte _title,                 // 兵团称号
             byte _specialtag,            // 是否获取了兵团头衔
             byte _skinIndex,             // 皮肤Index
             uint _fame
             )
        {
            mRank = 0;

            mId = id;
            mCup = cup;
            mName = name;
            mNinja = ninja;
            mNinjaLevel = ninjaLevel;
            mweaponID = sword;
            mSwordLevel = swordLevel;
            mDragon = dragon;
            mDragonLevel = dragonLevel;
            mNextDistrictName = _nextDic;
            // The raw title byte is mapped through GlobalData.AdjustTitle before it is cast to
            // TitleName.
            mTitle = (TitleName)(PublicHolder.Instance.GlobalData.AdjustTitle(_title));
            mFame = _fame;
            // Stored unclamped; the SkinIndex getter applies the range and dress-up checks on
            // read.
            mSkinIndex = _skinIndex;
            bSpecialTitleTag = _specialtag;
        }

        /// <summary>
        /// Fills a best-player row with Rank set from type. Dragon level, skin index, fame and
        /// character details keep whatever values they had.
        /// </summary>
        public void SetBestPlayer(
            uint type,                      // 名次
            string _nextDic,                // 战域名字
            uint _id,                       // 玩家ID
            string _name,                   // 玩家姓名
            uint _cup,                      // 战域奖杯
            NinjaName _ninja,               // 忍者种类
            byte _ninjaLv,                  // 忍者等级
            int _sword,                     // 武器种类
            int _swordLv,                   // 武器等级
            byte _title,                    // 兵团称号
            DragonName _dragon,             // 然武种类
            byte _bTitle                    // 头衔称号
            )
        {
            mRank = type;

            mNextDistrictName = _nextDic;
            // Going through the ID, weaponID and SwordLevel properties has the same effect as
            // writing the fields, since these setters only assign.
            ID = _id;
            mName = _name;
            mCup = _cup;
            mNinja = _ninja;
            mNinjaLevel = _ninjaLv;
            weaponID = _sword;
            SwordLevel = _swordLv;
            mTitle = (TitleName)PublicHolder.Instance.GlobalData.AdjustTitle(_title);
            mDragon = _dragon;
            bSpecialTitleTag = _bTitle;
        }

        /// <summary>
        /// Shows the first two characters of the district name followed by " is No.1". For example,
        /// "Eastwood" gives "Ea is No.1"; an empty or null name gives an empty string.
        /// </summary>
        public string GetBestDistrictName()
        {
            if (string.IsNullOrEmpty(mNextDistrictName))
            {
                return string.Empty;
            }
            
            if (mNextDistrictName.Length > 2)
            {
                return mNextDistrictName.Substring(0, 2) + " is No.1";
            }

            return mNextDistrictName + " is No.1";
        }
    }

    // 忍者战域排名类
    public class DomainPropertySortByRankAndCup : IComparer<DomainProperty>
    {
        public DomainPropertySortByRankAndCup()
        {
        }
        /// <summary>
        /// Orders by Rank ascending, then Cup descending, with the local player placed after others
        /// on a full tie. A null on either side compares as equal.
        /// </summary>
        public int Compare(DomainProperty _left, DomainProperty _right)
        {
            if (_left == null || _right == null)
            {
                return 0;
            }

            if (_left.Rank.CompareTo(_right.Rank) == 0)
            {
                if (_left.Cup == _right.Cup)
                {
                    // On equal rank and cup, the row whose ID is GlobalData.myId sorts after the
                    // other. If neither row is the local player, the Cup comparison below returns
                    // 0.
                    if (_left.ID == PublicHolder.Instance.GlobalData.myId)
                    {
                        return 1;
                    }
                    else if (_right.ID == PublicHolder.Instance.GlobalData.myId)
                    {
                        return -1;
                    }
                }

                // The negation gives descending cups. For example, with cups 500 and 300 it
                // returns -1, so 500 sorts first.
                return -_left.Cup.CompareTo(_right.Cup);
            }

            return _left.Rank.CompareTo(_right.Rank);
        }
    }
    public partial class DomainSystem
    {
        //是否已经请求过战域名字
        private bool mIsRequestName;
        //战域数据是否有效
        private bool mIsDomainValid;
        //是否同等级区域
        private bool mIsSameCity;
        //战域名字
        private uint[] mDomainRank;
        private string[] mDomainNames;
        //战域玩家列表
        private List<DomainProperty>[] mListOfDomainProperty;
        //下次刷新排行榜时间
        public System.DateTime[] NextRefreshTime;
        //是否收到服务器发送的血脉远征状态
        private bool mIsGetRankStatusFromServer;
        //血脉远征下次刷新时间
        private System.DateTime mNextDomainTime;
        //血脉远征下次计算新血诞生时间
        public System.DateTime NextCalNewGodTime;
        //Pvp开始和结束时间
        public System.DateTime ClosePvpTime;
        public System.DateTime OpenPvpTime;
        //世界排行
        private List<DomainProperty> mListOfCountryRank;
        //世界第一名的玩家
        private DomainProperty mNo1Player;
        private bool mIsGetBestCountry;

        /// <summary>
        /// Sets up four name slots and four player lists, one per domain. Starting all times at now
        /// means isDomainValidTime reads false and isPvpTime reads true until the server sends
        /// states.
        /// </summary>
        public DomainSystem()
        {
            // 战域名字
            mIsRequestName = false;
            mIsDomainValid = false;
            mIsSameCity = false;
            mDomainNames = new string[4];
            for (int i = 0; i < mDomainNames.Length; i++)
            {
                mDomainNames[i] = string.Empty;
            }
            // 战域排行
            mListOfDomainProperty = new List<DomainProperty>[4];
            // One refresh time per domain slot, left at default DateTime values here.
            NextRefreshTime = new System.DateTime[4];
            for (int i = 0; i < mListOfDomainProperty.Length; i++)
            {
                mListOfDomainProperty[i] = new List<DomainProperty>();
            }

            ClosePvpTime = System.DateTime.Now;
            OpenPvpTime = System.DateTime.Now;

            NextDomainTime = System.DateTime.Now;

            NextCalNewGodTime = System.DateTime.Now;
        }

        // 是否已经请求过战域名字
        public bool IsRequestName
        {
            get { return mIsRequestName; }
            set { mIsRequestName = value; }
        }

        // 战域数据是否有效
        public bool IsDomainValid
        {
            get { return mIsDomainValid; }
        }

        // 是否同等级区域
        public bool IsSameCity
        {
            get { return mIsSameCity; }
        }

        // 战域名字
        public string FirstName
        {
            get { return mDomainNames[0]; }
        }
        public string SecondName
        {
            get { return mDomainNames[1]; }
        }
        public string ThirdName
        {
            get { return mDomainNames[2]; }
        }
        public string FourthName
        {
            get { return mDomainNames[3]; }
        }
        // 战域排行榜
        public List<DomainProperty> ListOfFirstDomain
        {
            get { return mListOfDomainProperty[0]; }
        }
        public List<DomainProperty> ListOfSecondDomain
        {
            get { return mListOfDomainProperty[1]; }
        }
        public List<DomainProperty> ListOfThirdDomain
        {
            get { return mListOfDomainProperty[2]; }
        }
        public List<DomainProperty> ListOfFourthDomain
        {
            get { return mListOfDomainProperty[3]; }
        }

        //是否已经收到血脉远征状态
        public bool IsGetRankStatusFromServer
        {
            get { return mIsGetRankStatusFromServer; }
            set { mIsGetRankStatusFromServer = value; }
        }

        //血脉远征剩余时间
        public System.DateTime NextDomainTime
        {
            get { return mNextDomainTime; }
            set { mNextDomainTime = value; }
        }

        /// <summary>
        /// Null until assigned from outside; the constructor does not create it.
        /// </summary>
        public List<DomainProperty> ListOfCountryRank
        {
            get { return mListOfCountryRank; }
            set { mListOfCountryRank = value; }
        }

        public DomainProperty No1Player
        {
            get { return mNo1Player; }
            set { mNo1Player = value; }
        }

        public bool IsGetBestCountry
        {
            get { return mIsGetBestCountry; }
            set { mIsGetBestCountry = value; }
        }

        // 根据服务器的时间收到的相对时间(秒)，重置刷新时间
        public void ResetDomainState(string _nextClose, string _nextOpen)
        {
            // The server sends relative seconds as text. Unparsable text becomes 0, which makes
            // the time equal to now.
            int nextcloseTime;
            if (!int.TryParse(_nextClose, out nextcloseTime))
                nextcloseTime = 0;
            int nextOpenTime;
            if (!int.TryParse(_nextOpen, out nextOpenTime))
                nextOpenTime = 0;

            // Example: "3600" puts the domain close time one hour after the moment this runs.
            NextDomainTime = System.DateTime.Now.AddSeconds(nextcloseTime);
            NextCalNewGodTime = System.DateTime.Now.AddSeconds(nextOpenTime);
        }
        /// <summary>
        /// Same parsing as ResetDomainState, applied to the PVP close and open times.
        /// </summary>
        public void ResetPvpState(string _nextClose, string _nextOpen)
        {
            int nextcloseTime;
            if (!int.TryParse(_nextClose, out nextcloseTime))
                nextcloseTime = 0;
            int nextOpenTime;
            if (!int.TryParse(_nextOpen, out nextOpenTime))
                nextOpenTime = 0;
            ClosePvpTime = System.DateTime.Now.AddSeconds(nextcloseTime);
            OpenPvpTime = System.DateTime.Now.AddSeconds(nextOpenTime);
        }

        /// <summary>
        /// True while the domain close time still lies in the future.
        /// </summary>
        public bool isDomainValidTime()
        {
            return NextDomainTime > System.DateTime.Now;
        }

        public bool isPvpTime()
        {
            // Once the open time has passed, the server rank status flag is cleared as a side
            // effect of this check.
            if (OpenPvpTime <= System.DateTime.Now)
            {
                IsGetRankStatusFromServer = false;
            }
            // PVP counts as active before the close time or from the open time on, so it is false
            // only between close and open.
            return ClosePvpTime > System.DateTime.Now || OpenPvpTime <= System.DateTime.Now;
        }

        // 设置战域名字
        public bool ResetName(string first, string second, string third, string fourth)
        {
            // Returns false and changes nothing when the second, third and fourth names are all
            // empty. The first name is not part of this check.
            if (string.IsNullOrEmpty(second)
                && string.IsNullOrEmpty(third)
                && string.IsNullOrEmpty(fourth))
            {
                return false;
            }
            first = first.Trim();
            second = second.Trim();
            third = third.Trim();
            fourth = fourth.Trim();
            // Clear(0) runs before the new names are stored, and the domain is then marked valid.
            Clear(0);
            mDomainNames[0] = first;
            mDomainNames[1] = second;
            mDomainNames[2] = third;
            mDomainNames[3] = fourth;
            mIsDomainValid = true;
            // The same-city flag is true when the second and third trimmed names are equal.
            mIsSameCity = mDomainNames[1].Equals(mDomainNames[2]);
            return true;
        }



    }
    //-------------------------------------------------------------------
    // 战域相关 end
    //-------------------------------------------------------------------
}
