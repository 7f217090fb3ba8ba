/*
 * Holds client-side state types nested in CSGlobalData: domain leaderboards, daily rewards, online
 * notices, pool rank rewards, a time-limited gift and tiered rewards for total jade purchased.
 * Several read shared values through PublicHolder.Instance.GlobalData, such as the player's id,
 * cups, equipped ninja, PoolKind and ServerTime. Leaderboard entries are upserted by ID first and
 * ranked afterwards: AddOrReplace then SortAndRank for the four domain lists, and
 * AddCountryRankDomainProperty then SortCountryRank for the country list. Most other types parse
 * raw strings from the server with TryParse and fall back to zero or reject the update when
 * parsing fails.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameProto;
using Facebook.Unity;


public partial class CSGlobalData : MonoBehaviour
{

    /// <summary>
    /// Plain record of a friend's ninja and weapon; Suffix joins the ninja index and skin index
    /// into a key such as "3_1" for ninja 3 with skin 1.
    /// </summary>
    public class FriendDetail
    {
        public uint NinjaIndex;
        public uint NinjaLv;
        public uint WeaponId;
        public uint WeaponLv;
        public int WeaponStar;

        public int SkinIndex;

        public FriendDetail(uint _NinjaIndex, uint _NinjaLv, int _skinIndex, uint _WeaponId, uint _WeaponLv, int _WeaponStar)
        {
            NinjaIndex = _NinjaIndex;
            NinjaLv = _NinjaLv;
            WeaponId = _WeaponId;
            WeaponLv = _WeaponLv;
            WeaponStar = _WeaponStar;
            SkinIndex = _skinIndex;
        }

        public string Suffix
        {
            get
            {
                return ((int)NinjaIndex).ToString() + "_" + SkinIndex.ToString();
            }
        }
    }

    /// <summary>
    /// One past PvP match as received, kept field for field; Suffix builds the same "ninja_skin"
    /// key as FriendDetail.
    /// </summary>
    public class NinjaWarHistoryDetail
    {
        public uint roleId;
        public uint pvpScore;
        public uint pvpDistance;
        public uint pvpMode;
        public uint Result;
        public uint Reword;
        public int cupCount;
        public int Score;
        public uint ninjaIndex;
        public uint title;
        public uint costMode;
        public byte[] NickName;
        public int myScore;
        public int SkinIndex;

        public NinjaWarHistoryDetail(uint _roleID, uint _pvpScore, uint _pvpDistance,
           uint _pvpMode, uint _Result, uint _Reword, int _cupCount, int _Score,
           uint _ninjaIndex, uint _title, uint _costMode, byte[] _NickName, int _myScore, int _skinIndex)
        {
            roleId = _roleID;
            pvpScore = _pvpScore;
            pvpDistance = _pvpDistance;
            pvpMode = _pvpMode;
            Result = _Result;
            Reword = _Reword;
            cupCount = _cupCount;
            Score = _Score;
            ninjaIndex = _ninjaIndex;
            title = _title;
            costMode = _costMode;
            NickName = _NickName;
            myScore = _myScore;
            SkinIndex = _skinIndex;
        }

        public string Suffix
        {
            get
            {
                return ((int)ninjaIndex).ToString() + "_" + SkinIndex.ToString() ;
            }
        }
    }

    public partial class DomainSystem
    {
        /// <summary>
        /// Upserts one entry into domain list type - 1, so type must be 1 to 4. An entry with zero
        /// cups is rejected unless it is the local player, so the player always appears even with
        /// no cups. An existing entry with the same ID is updated in place rather than added twice;
        /// returns false only when rejected.
        /// </summary>
        public bool AddOrReplace(int type, uint id, uint cup, string name, NinjaName ninja, byte ninjaLevel,
            int sword, int swordLevel, DragonName dragon, byte dragonLevel, string _nextDic,
            byte _title, byte _specialTag, byte _skinIndex, uint _fame)
        {
            if (type <= 0 || type > 4 || (cup <= 0 && id != PublicHolder.Instance.GlobalData.myId)) return false;

            DomainProperty j = mListOfDomainProperty[type - 1].Find(obj => obj.ID == id);
            if (j == null)
            {
                j = new DomainProperty();
                mListOfDomainProperty[type - 1].Add(j);
            }

            j.Set(id, cup, name, ninja, ninjaLevel, sword, swordLevel, dragon, dragonLevel, _nextDic,
                _title,_specialTag,_skinIndex, _fame);

            return true;
        }

        public void ResetNextRefreshTime(int _index)
        {
            // The index is clamped to 0..3 so any value selects one of the four domains; the time
            // comes from the local clock, not ServerTime.
            NextRefreshTime[Mathf.Clamp(_index, 0, 3)] = DateTime.Now.AddSeconds(120);
        }

        /// <summary>
        /// Same upsert-by-ID rule as AddOrReplace, but for the single country ranking list, which
        /// is created on first use.
        /// </summary>
        public void AddCountryRankDomainProperty(uint type, string _DomainName, uint _id, string _name, uint _cup, NinjaName _ninja, byte _ninjaLv, int _sword,
            int _swordLv, byte _title, DragonName _dragon, byte _bTitle)
        {
            if (mListOfCountryRank == null) mListOfCountryRank = new List<DomainProperty>();
            DomainProperty j = mListOfCountryRank.Find(obj => obj.ID == _id);
            if (j == null)
            {
                j = new DomainProperty();
                mListOfCountryRank.Add(j);
            }

            j.SetBestPlayer(type, _DomainName, _id, _name, _cup, _ninja, _ninjaLv, _sword, _swordLv, _title,_dragon,_bTitle);
        }

        /// <summary>
        /// Expects AddCountryRankDomainProperty to have created the list. After sorting, the first
        /// entry moves out into mNo1Player and leaves the list, so each call takes one more entry
        /// off the front.
        /// </summary>
        public void SortCountryRank()
        {
            mListOfCountryRank.Sort(new DomainPropertySortByRankAndCup());

            if (mListOfCountryRank.Count > 0)
            {
                if (mNo1Player == null) mNo1Player = new DomainProperty();
                mNo1Player = mListOfCountryRank[0];
                mListOfCountryRank.RemoveAt(0);
                mIsGetBestCountry = true;
            }
        }

        /// <summary>
        /// Picks the district name shown as the next step up from domain _type. Types 1 and 2 give
        /// mDomainNames[1] and mDomainNames[2]. When mIsSameCity is set, type 2 skips ahead to
        /// mDomainNames[3] and type 3 gets an empty string. Any other type also gets an empty
        /// string.
        /// </summary>
        private string GetNextDistrictNamt(int _type)
        {
            switch (_type)
            {
                case 1:
                    {
                        return mDomainNames[1];
                    }
                case 2:
                    if (mIsSameCity == true)
                    {
                        return mDomainNames[3];
                    }
                    else
                    {
                        return mDomainNames[2];
                    }
                case 3:
                    if (mIsSameCity == true)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return mDomainNames[3];
                    }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// First re-inserts the local player with current cups, equipment and title, so the player
        /// is always ranked. It then sorts and gives each entry its zero-based position and its
        /// rank. Returns false without changes when type is outside 1 to 4.
        /// </summary>
        public bool SortAndRank(int type,uint whatIsMyId)
        {
            if (type <= 0 || type > 4) return false;

            // Logs the cup count with the flag set to true.
            PublicHolder.Instance.GlobalData.Logger(" sort and rank " + PublicHolder.Instance.GlobalData.Bank.Cups.ToString(), true);

            AddOrReplace(type, PublicHolder.Instance.GlobalData.myId,
                (uint)PublicHolder.Instance.GlobalData.Bank.Cups,
                PublicHolder.Instance.GlobalData.myNickName,
                PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName,
                PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel,
                PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.weaponID,
                PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.curLevel,
                PublicHolder.Instance.GlobalData.ninjaInUse.DragonName,
                PublicHolder.Instance.GlobalData.ninjaInUse.DragonLevel,
                GetNextDistrictNamt(type),
                (byte)PublicHolder.Instance.GlobalData.Title.Title,
                PublicHolder.Instance.GlobalData.bSpecialTitle,
                PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex,
                PublicHolder.Instance.GlobalData.Title.Fame);

            // Orders entries by cups descending, then name ascending, then ninja level ascending;
            // a null on either side compares equal.
            mListOfDomainProperty[type - 1].Sort(delegate(DomainProperty left, DomainProperty right)
            {
                if (left == null || right == null) return 0;
                if ( left.Cup == right.Cup )
                {
                    if ( left.Name == right.Name )
                    {
                        return left.NinjaLevel.CompareTo(right.NinjaLevel);
                    }
                    else
                    {
                        return left.Name.CompareTo(right.Name);
                    }
                }
                else
                {
                    return -left.Cup.CompareTo(right.Cup);
                }
            });


            // Starting topCup at uint.MaxValue makes the first entry open a new rank. Tied entries
            // share the rank of the first one in their group: cups 100, 100, 90 give ranks 1, 1,
            // 3.
            uint topCup = uint.MaxValue;
            uint topRank = 1;
            DomainProperty j;
            int n;
            for (int i = 0, size = mListOfDomainProperty[type - 1].Count; i < size ; ++i)
            {
                j = mListOfDomainProperty[type - 1][i];
                if (j == null) continue;

                j.Idx = i;
                if (j.Cup < topCup)
                {
                    topCup = j.Cup;
                    topRank = (uint)(i + 1);
                }
                j.Rank = topRank;

                // Only when the player's own entry sorts last and the list holds 99 or more
                // entries is its rank replaced with 111.
                if (i >= size -1 && j.ID == whatIsMyId)
                {
                    n = size;
                    if ( n >= 99)
                    {
                        j.Rank = 111;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Type 0 clears all four domain lists. Types 1 to 4 clear just that list. Types above 4
        /// return false.
        /// </summary>
        public bool Clear(int type = 0)
        {
            if (type == 0)
            {
                mListOfDomainProperty[0].Clear();
                mListOfDomainProperty[1].Clear();
                mListOfDomainProperty[2].Clear();
                mListOfDomainProperty[3].Clear();
                return true;
            }

            if (type > 4) return false;

            mListOfDomainProperty[type - 1].Clear();
            return true;
        }
    }

    /// <summary>
    /// Holds the seven daily reward slots, the claimed count, the server's day value and whether a
    /// reward is available; LoadNormalDailyReward fills all of them at once.
    /// </summary>
    public class DailyRewardSystem
    {
        /// <summary>
        /// Always seven units, created in the constructor, so LoadNormalDailyReward can index 0..6
        /// directly.
        /// </summary>
        private DailyRewardUnit[] mTheDailyRewarUnits;
        private byte mReceivedDailyRewardTag;
        private bool mHasDailyReward;
        private uint mToday;
        private bool mIsFirst7Day;

        public DailyRewardSystem()
        {
            mTheDailyRewarUnits = new DailyRewardUnit[7];
            for (int i = 0; i < mTheDailyRewarUnits.Length; ++i)
            {
                mTheDailyRewarUnits[i] = new DailyRewardUnit();
            }
        }

        public DailyRewardUnit[] TheDailyRewardUnits
        {
            get
            {
                return mTheDailyRewarUnits;
            }
        }

        public byte ReceivedDailyRewardTag
        {
            get
            {
                return mReceivedDailyRewardTag;
            }
        }

        public bool HasDailyReward
        {
            get { return mHasDailyReward; }
            set { mHasDailyReward = value; }
        }

        public uint Today
        {
            get { return mToday; }
        }

        public bool IsFirst7Day
        {
            get { return mIsFirst7Day; }
        }

        /// <summary>
        /// Slot i, counted from zero, takes the server's type and amount only when _stage is at
        /// least i + 1; otherwise it keeps a fixed built-in pair. For example, _stage 3 takes slots
        /// 0 to 2 from the arguments and fills slots 3 to 6 with defaults.
        /// </summary>
        public void LoadNormalDailyReward(byte _count, byte _stage, uint _today, 
            int _type0, uint _amount0, int _type1, uint _amount1,
            int _type2, uint _amount2, int _type3, uint _amount3,
            int _type4, uint _amount4, int _type5, uint _amount5, int _type6, uint _amount6,
            bool _hasDaily)
        {
            mHasDailyReward = _hasDaily;
            mReceivedDailyRewardTag = _count;
            mToday = _today;

            if (_stage < 1)
            {
                mTheDailyRewarUnits[0].InitDailyUnit(2, 700);
            }
            else
            {
                mTheDailyRewarUnits[0].InitDailyUnit(_type0, _amount0);
            }

            if (_stage < 2)
            {
                mTheDailyRewarUnits[1].InitDailyUnit(1, 30);
            }
            else
            {
                mTheDailyRewarUnits[1].InitDailyUnit(_type1, _amount1);
            }

            if (_stage < 3)
            {
                mTheDailyRewarUnits[2].InitDailyUnit(4, 60);
            }
            else
            {
                mTheDailyRewarUnits[2].InitDailyUnit(_type2, _amount2);
            }

            if (_stage < 4)
            {
                mTheDailyRewarUnits[3].InitDailyUnit(2, 3000);
            }
            else
            {
                mTheDailyRewarUnits[3].InitDailyUnit(_type3, _amount3);
            }

            if (_stage < 5)
            {
                mTheDailyRewarUnits[4].InitDailyUnit(1, 60);
            }
            else
            {
                mTheDailyRewarUnits[4].InitDailyUnit(_type4, _amount4);
            }

            if (_stage < 6)
            {
                mTheDailyRewarUnits[5].InitDailyUnit(4, 90);
            }
            else
            {
                mTheDailyRewarUnits[5].InitDailyUnit(_type5, _amount5);
            }

            if (_stage < 7)
            {
                mTheDailyRewarUnits[6].InitDailyUnit(1, 100);
            }
            else
            {
                mTheDailyRewarUnits[6].InitDailyUnit(_type6, _amount6);
            }

            // mIsFirst7Day is only ever set to true here; a later call with _stage 7 or more
            // leaves the earlier value in place.
            if (_stage < 7)
            {
                mIsFirst7Day = true;
            }

         
        }
    }

    /// <summary>
    /// One reward slot; the type and amount stay zero until InitDailyUnit is called.
    /// </summary>
    public class DailyRewardUnit
    {
        private int mRewardType;
        private uint mRewardNum;

        public DailyRewardUnit()
        {
        }

        public int RewardType
        {
            get { return mRewardType; }
        }

        public uint RewardNum
        {
            get { return mRewardNum; }
        }

        public void InitDailyUnit(int _rewardType, uint _rewardNum)
        {
            mRewardType = _rewardType;
            mRewardNum = _rewardNum;
        }
    }

    
    /// <summary>
    /// Callback signatures for loading, hiding an enemy object, frozen-account notice, loading
    /// status text and unread message count.
    /// </summary>
    public delegate void BeginLoad();
    public delegate void EnemyHide(GameObject obj);
    public delegate void OnFronzenAccount(string unfreezeTime, string freezeReason);
    public delegate void LoadingStatus(string sStatus);

    public delegate void EventOnReadMessage(int num);

    /// <summary>
    /// Read-only snapshot of another player's ninja, weapon and dragon. SkinIndex is not part of
    /// the constructor, so it stays 0 until it is assigned through the setter.
    /// </summary>
    public class ContinueNinjaProperty
    {
        private uint mId;
        private string mName;
        private NinjaName mNinja;
        private byte mNinjaLv;
        private int mWeaponID;
        private byte mSkinIndex;
        private int mSwordLv;
        private DragonName mDragon;
        
        

        public ContinueNinjaProperty(uint _id, string _name, NinjaName _ninja, byte _ninjaLv,
            int _swordName, int _swordLv, DragonName _dragon)
        {
            mId = _id;
            mName = _name;
            mNinja = _ninja;
            mNinjaLv = _ninjaLv;
            mWeaponID = _swordName;
            mSwordLv = _swordLv;
            mDragon = _dragon;
        }

        public uint Id
        {
            get { return mId; }
        }

        public string Name
        {
            get { return mName; }
        }

        public NinjaName Ninja
        {
            get { return mNinja; }
        }

        public byte NinjaLv
        {
            get { return mNinjaLv; }
        }

        public int weaponID
        {
            get { return mWeaponID; }
        }

        public byte SkinIndex
        {
            get { return mSkinIndex; }
            set { mSkinIndex = value; }
        }

        public string Suffix
        {
            get
            {
                return ((int)(Ninja)).ToString() + "_" + SkinIndex.ToString();
            }
        }

        /// <summary>
        /// Both picture names are looked up from weaponID on each read through the global data, not
        /// stored.
        /// </summary>
        public string weaponPic
        {
            get { return PublicHolder.Instance.GlobalData.GetWeaponPicByID(weaponID); }
        }

        public string namePic
        {
            get { return PublicHolder.Instance.GlobalData.GetWeaponNamePicByID(weaponID); }
        }

        public int SwordLv
        {
            get { return mSwordLv; }
        }

        public DragonName Dragon
        {
            get { return mDragon; }
        }
    }

    /// <summary>
    /// Keeps notice addresses and their numeric IDs in two lists that share indexes, plus a read
    /// cursor, mOnlineIndex, that steps through the addresses.
    /// </summary>
    public class OnlineNotice
    {
        private List<MsgUnit> mListOfOnlineNotice;
        private byte mOnlineIndex;
        private List<String> mOnlineNoticeAddress;
        public List<String> OnlineNoticeAddress;
        private byte mOnlineNoticeCount;

        private List<uint> mOnlineNoticeID;

        public OnlineNotice()
        {
            mOnlineNoticeAddress = new List<string>();
            mListOfOnlineNotice = new List<MsgUnit>();
            mOnlineNoticeID = new List<uint>();

            mOnlineIndex = 0;
        }

        public List<MsgUnit> ListOfOnlineNotice
        {
            get { return mListOfOnlineNotice; }
        }

        public byte OnlineIndex
        {
            set { mOnlineIndex = value; }
            get { return mOnlineIndex; }
        }

        /// <summary>
        /// True while the cursor has not passed the last address, meaning
        /// GetLoadingOnlineNoticeAddress still has one to return.
        /// </summary>
        public bool HasOnlineNotice
        {
            get
            {
                return mOnlineIndex < mOnlineNoticeAddress.Count;
            }
        }

        public byte OnlineNoticeCount
        {
            get { return (byte)mOnlineNoticeAddress.Count; }
        }

        public List<uint> OnlineNoticeId
        {
            get { return mOnlineNoticeID; }
        }

        private void ClearNoticeList()
        {
            mOnlineNoticeAddress.Clear();
            mOnlineNoticeID.Clear();
        }

        /// <summary>
        /// The title must parse as an unsigned number, which becomes the notice ID. When it does
        /// not, neither list is changed, so mOnlineNoticeID and mOnlineNoticeAddress stay the same
        /// length and aligned.
        /// </summary>
        public void AddOnlineNotice(string _notice, string _title, int _idx)
        {
            uint id = 0;
            if (!uint.TryParse(_title, out id))
            {
                return; // Do not add this in
            }
            mOnlineNoticeID.Add(id);
            mOnlineNoticeAddress.Add(_notice);
        }

        /// <summary>
        /// Finds the ID's position in the ID list and returns the address at the same position, or
        /// an empty string when the ID is not present.
        /// </summary>
        public string GetUrlByOnticeId(uint id)
        {
            int idx = mOnlineNoticeID.IndexOf(id);
            if (idx < 0 || idx >= mOnlineNoticeAddress.Count)
            {
                return string.Empty;
            }
            return mOnlineNoticeAddress[idx];
        }

        /// <summary>
        /// Returns the address under the cursor and advances it, so repeated calls walk the list
        /// once. Setting OnlineIndex back to 0 restarts the walk; past the end it returns an empty
        /// string.
        /// </summary>
        public string GetLoadingOnlineNoticeAddress()
        {
            if (mOnlineIndex < mOnlineNoticeAddress.Count)
            {
                String sAddress = mOnlineNoticeAddress[mOnlineIndex];
                mOnlineIndex++;
                return sAddress;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Random access by position that leaves the cursor alone; out-of-range positions give an
        /// empty string.
        /// </summary>
        public string GetCurrentOnlineNoticeAddress(int _idx)
        {
            if (_idx < 0 || _idx >= mOnlineNoticeAddress.Count)
            {
                return string.Empty;
            }

            return mOnlineNoticeAddress[_idx];
        }
    }

    /// <summary>
    /// Fame and coin paid for one rank bracket of a pool.
    /// </summary>
    public class PoolUnit
    {
        private int mFame;
        private int mCoin;

        public PoolUnit(int _fame, int _coin)
        {
            mFame = _fame;
            mCoin = _coin;
        }

        public int Fame
        {
            get { return mFame; }
        }

        public int Coin
        {
            get { return mCoin; }
        }
    }

    /// <summary>
    /// Builds the reward brackets for one pool from fixed tables chosen by pool index and tracks a
    /// medal count for each pool kind.
    /// </summary>
    public class AllPoolUnit
    {
        private PoolUnit[] mAllUnits;

        private int[] mFameReward;
        private int[] mCoinReward;
        private int[] mMedal;

        public AllPoolUnit(int _poolIndex)
        {
            // Medal array length follows PoolKind from the global data, and each count starts at
            // zero.
            int poolKind = PublicHolder.Instance.GlobalData.PoolKind;
            int[] fameReward = new int[0];
            int[] coinReward = new int[0];

            mAllUnits = new PoolUnit[poolKind];
            mMedal = new int[poolKind];
            for (int i = 0; i < poolKind; ++i)
            {
                mMedal[i] = 0;
            }

            // Each case lists seven brackets from best to worst rank. Pool indexes outside 0 to 7
            // fall back to the same values as pool 0.
            switch (_poolIndex)
            {
                case 0:
                    {
                        fameReward = new int[] { 100, 90, 80, 70, 60, 50, 50 };
                        coinReward = new int[] { 0,0,0,0,0,0,0 };
                        break;
                    }
                case 1:
                    {
                        fameReward = new int[] { 120, 110, 100, 90, 80, 75, 70 };
                        coinReward = new int[] { 3000, 2000, 2000, 1000, 1000, 0, 0 };
                        break;
                    }
                case 2:
                    {
                        fameReward = new int[] { 130, 120, 110, 100, 90, 85, 80 };
                        coinReward = new int[] { 4000, 3000, 3000, 2000, 2000, 1000, 1000 };
                        break;
                    }
                case 3:
                    {
                        fameReward = new int[] { 150, 140, 130, 120, 110, 100, 90 };
                        coinReward = new int[] { 6000, 5000, 5000, 4000, 4000, 3000, 3000 };
                        break;
                    }
                case 4:
                    {
                        fameReward = new int[] { 170, 160, 150, 140, 130, 120, 110 };
                        coinReward = new int[] { 8000, 7000, 7000, 6000, 6000, 5000, 5000 };
                        break;
                    }
                case 5:
                    {
                        fameReward = new int[] { 190, 180, 170, 160, 150, 140, 130 };
                        coinReward = new int[] { 10000, 9000, 9000, 8000, 8000, 7000, 7000 };
                        break;
                    }
                case 6:
                    {
                        fameReward = new int[] { 210, 200, 190, 180, 170, 160, 150 };
                        coinReward = new int[] { 13000, 12000, 12000, 11000, 11000, 10000, 10000 };
                        break;
                    }
                case 7:
                    {
                        fameReward = new int[] { 230, 220, 210, 200, 190, 180, 170 };
                        coinReward = new int[] { 15000, 14000, 14000, 13000, 13000, 12000, 12000 };
                        break;
                    }
                default:
                    {
                        fameReward = new int[] { 100, 90, 80, 70, 60, 50, 50 };
                        coinReward = new int[] { 0, 0, 0, 0, 0, 0, 0 };
                        break;
                    }
            }

            for (int i = 0; i < 7; ++i)
            {
                mAllUnits[i] = new PoolUnit(fameReward[i], coinReward[i]);
                
            }

            // These hold the rank-1 fame and coin of pools 0 through 7, matching the first entry
            // of each case above.
            mFameReward = new int[] { 100, 120, 130, 150, 170, 190, 210, 230 };
            mCoinReward = new int[]{0,3000,4000,6000,8000,10000,13000,15000 };
        }

        public PoolUnit[] AllUnits
        {
            get { return mAllUnits; }
        }

        public int[] FameReward
        {
            get { return mFameReward; }
        }

        public int[] CoinReward
        {
            get { return mCoinReward; }
        }

        public int[] Medal
        {
            get { return mMedal; }
        }

        /// <summary>
        /// Both arguments arrive as strings. A failed parse of either becomes 0. An index from 1 to
        /// PoolKind is shifted down by one because the caller counts from 1 and mMedal from 0.
        /// </summary>
        public void ResetMedalNum(string _idx, string _num)
        {
            int idx = 0;
            if (!int.TryParse(_idx, out idx))
            {
                idx = 0;
            }

            if (idx >= 1 && idx <= PublicHolder.Instance.GlobalData.PoolKind)
            {
                idx--; // _idx is base 1; while mMedal is base 0;
            }

            int num = 0;
            if (!int.TryParse(_num, out num))
            {
                num = 0;
            }

            mMedal[idx] = num;
        }


        /// <summary>
        /// Maps a rank onto the seven brackets: 1, 2, 3, 4–5, 6–10, 11–20, and all other values,
        /// including 0 and negatives, fall into the last. For example, rank 15 in pool 3 lands in
        /// bracket 5 and gives 100 fame.
        /// </summary>
        public int GetFameReward(int _rank)
        {
            if (_rank == 1)
            {
                return mAllUnits[0].Fame;
            }
            else if (_rank == 2)
            {
                return mAllUnits[1].Fame;
            }
            else if (_rank == 3)
            {
                return mAllUnits[2].Fame;
            }
            else if (_rank >= 4 && _rank <= 5)
            {
                return mAllUnits[3].Fame;
            }
            else if (_rank >= 6 && _rank <= 10)
            {
                return mAllUnits[4].Fame;
            }
            else if (_rank >= 11 && _rank <= 20)
            {
                return mAllUnits[5].Fame;
            }
            else
            {
                return mAllUnits[6].Fame;
            }
        }

        /// <summary>
        /// Uses the same brackets as GetFameReward; rank 15 in pool 3 gives bracket 5 and 3000
        /// coin.
        /// </summary>
        public int GetCoinReward(int _rank)
        {
            if (_rank == 1)
            {
                return mAllUnits[0].Coin;
            }
            else if (_rank == 2)
            {
                return mAllUnits[1].Coin;
            }
            else if (_rank == 3)
            {
                return mAllUnits[2].Coin;
            }
            else if (_rank >= 4 && _rank <= 5)
            {
                return mAllUnits[3].Coin;
            }
            else if (_rank >= 6 && _rank <= 10)
            {
                return mAllUnits[4].Coin;
            }
            else if (_rank >= 11 && _rank <= 20)
            {
                return mAllUnits[5].Coin;
            }
            else
            {
                return mAllUnits[6].Coin;
            }
        }
    }

    /// <summary>
    /// One limited-time offer refreshed from server strings; the end time is kept as an absolute
    /// ServerTime value so expiry checks need no countdown.
    /// </summary>
    public class TimeLimitGift
    {
        private uint mGiftID;
        private uint mBuyCountLeft;
        private string mDisappearDescribe;
        private string mShowValue;

        private uint mJadeCost;
        private bool mIsMessagePayOpen;
        private string mTitle;
        private DateTime mEndTime;
        private string sContent;

        public TimeLimitGift()
        { }

        public uint GiftID
        {
            get { return mGiftID; }
        }

        public uint BuyCountLeft
        {
            get { return mBuyCountLeft; }
        }

        public string DisappearDescribe
        {
            get { return mDisappearDescribe; }
        }

        public string ShowValue
        {
            get { return mShowValue; }
        }


        public uint JadeCost
        {
            get { return mJadeCost; }
        }

        public bool IsMessagePayOpen
        {
            get { return mIsMessagePayOpen; }
        }

        public string Title
        {
            get { return mTitle; }
        }

        public DateTime EndTime
        {
            get { return mEndTime; }
        }

        public string Content
        {
            get { return sContent; }
        }

        /// <summary>
        /// Parses fields in order and returns false at the first failure. Fields set before that
        /// point keep their new values, so mGiftID may already be updated. A remaining count of
        /// zero is also rejected. _isMessagePay counts as open for any value except "0", and the
        /// end time is ServerTime plus _secondsLeft.
        /// </summary>
        public bool ResetLimitGift(string _giftID, string _leftCount, string _disappear, string _showValue,
            string _jadeCost, string _isMessagePay, string _title, string _secondsLeft, string _content)
        {
            uint tempUint = 0;
            if (!uint.TryParse(_giftID, out tempUint))
            {
                return false;
            }
            mGiftID = tempUint;

            if (!uint.TryParse(_leftCount, out tempUint))
            {
                return false;
            }

            if (tempUint <= 0)
            {
                return false;
            }

            mBuyCountLeft = tempUint;

            mDisappearDescribe = "The Gift Bag will disappear on " + _disappear + ".";
            mShowValue = "Orignal Price: $" + _showValue;

            if (!uint.TryParse(_jadeCost, out tempUint))
            {
                return false;
            }
            mJadeCost = tempUint;
            mIsMessagePayOpen = !(_isMessagePay.Equals("0"));
            mTitle = _title;

            if (!uint.TryParse(_secondsLeft, out tempUint))
            {
                return false;
            }

            mEndTime = PublicHolder.Instance.GlobalData.ServerTime.AddSeconds(tempUint);


            sContent = _content;
            return true;
        }

        /// <summary>
        /// Uses up one purchase and returns whether any remain; the caller learns from false that
        /// the offer is sold out.
        /// </summary>
        public bool OnBuyTimeLimitGift()
        {
            mBuyCountLeft--;
            return mBuyCountLeft != 0;
        }

        public bool CheckIfTimeUp()
        {
            return mEndTime < PublicHolder.Instance.GlobalData.ServerTime;
        }

        /// <summary>
        /// A reload is wanted once the offer has expired by server time or has no purchases left.
        /// </summary>
        public bool CheckIfNeedLoadDataFromServer()
        {
            return mEndTime < PublicHolder.Instance.GlobalData.ServerTime
                || mBuyCountLeft == 0;
        }
    }

    /// <summary>
    /// The constructor replaces the initial empty lists with the caller's lists, so both objects
    /// refer to the same lists.
    /// </summary>
    public class CharacterDetails
    {
        private uint mPvpWin;
        public List<FriendDetail> ListFriendDetail = new List<FriendDetail>();
        public List<ViewDragonInfoData> ListDragon = new List<ViewDragonInfoData>();

        public CharacterDetails(List<FriendDetail> _ListFriendDetail, List<ViewDragonInfoData> _ListDragon, uint _PvpWin)
        {
            ListFriendDetail = _ListFriendDetail;
            ListDragon = _ListDragon;
            PvpWin = _PvpWin;
        }

        public uint PvpWin
        {
            get { return mPvpWin; }
            set { mPvpWin = value; }
        }
    }

    /// <summary>
    /// Tracks claims against thirteen jade-total thresholds. AcceptTag is the index of the next
    /// tier to claim, so it also counts claimed tiers. CurrentShowTag is the tier being displayed.
    /// Thresholds, reward rows and descriptions share the same index.
    /// </summary>
    public class PurchasedJadeRewardSystem
    {
        private int[] mJadeRewardTag;
        private int mTotalJade;
        private byte mAcceptTag;
        private byte mTotalRewardKind;
        private byte mCurrentMatchTag;
        private byte mCurrentShowTag;
        private int[,] mAllPurchasedJadeRewards;
        public string[] PurchasedJadeDescribe;
        public string sReceivedAllJadeDescribe;

        /// <summary>
        /// ResetTotalJadeAndAcceptTag runs before the tables exist; it writes fields directly, so
        /// it does not depend on TotalRewardKind.
        /// </summary>
        public PurchasedJadeRewardSystem(string _totalJade, string _acceptTag)
        {
            ResetTotalJadeAndAcceptTag(_totalJade, _acceptTag);

            mJadeRewardTag = new int[] { 20, 100, 300, 500, 1000, 2000, 3500, 6000,
                10000, 15000, 20000, 30000,50000};

            mTotalRewardKind = (byte)(mJadeRewardTag.Length);

            // Each row is {reward type, amount}; GetCurrentRewardType reads column 0 and
            // GetCurrentRewardNum reads column 1 of the row for CurrentShowTag.
            mAllPurchasedJadeRewards = new int[,] { { 2, 10000 }, { 517, 1 }, {4, 300 },{521,1},{ 8888, 2 },  { 2, 100000 },{ 1101, 5 },{ 540, 1 },{ 8888, 5 },{ 1101, 10 },{ 585, 1 },{ 1104, 5 },{ 528, 1 }
            };

            PurchasedJadeDescribe = new string[]{
                "10,000 Silver",
                "3 Star Deepstar (1x)",
                "300x Goldfish",

                "4 Star Arcane Brush (1x)",
                "Wind Hammer, Fire Hammer, Thunder Hammer, Ice Hammer (2x Each)",

                "100,000 Silver",
                "5x Soul Stones",
                "5 Star Gravemaker (1x)",
                
                "Wind Hammer, Fire Hammer, Storm Hammer, Ice Hammer (5x Each)",
                "10x Soul Stones",
                "5 Star Absolute Zero (1x)",
                "5x Wind Feather",
                "5 Star Shadowfang (1x)"
            };

            sReceivedAllJadeDescribe = "You have received all rewards!";
        }

        public int[] JadeRewardTag
        {
            get { return mJadeRewardTag; }
        }

        public int TotalJade
        {
            get { return mTotalJade; }
            set { mTotalJade = value; }
        }

        public byte AcceptTag
        {
            get { return mAcceptTag; }
            set { mAcceptTag = value; }
        }

        public byte TotalRewardKind
        {
            get { return mTotalRewardKind; }
        }

        /// <summary>
        /// Reading clamps to a valid tier index, 0..12. Writing also clamps up to AcceptTag, so the
        /// display cannot move back to a tier already claimed. With AcceptTag 4, setting 1 stores
        /// 4.
        /// </summary>
        public byte CurrentShowTag
        {
            get { return (byte)(Mathf.Clamp(mCurrentShowTag, 0, TotalRewardKind - 1)); }
            set
            {
                mCurrentShowTag = (byte)Mathf.Clamp(value, AcceptTag, TotalRewardKind - 1);
            }
        }

        public int[,] AllPurchasedJadeRewards
        {
            get { return mAllPurchasedJadeRewards; }
        }

        /// <summary>
        /// Text for the shown tier, clamped again to the description array.
        /// </summary>
        public string GetCurrentDescribe()
        {
            int tag = CurrentShowTag;
            tag = Mathf.Clamp(tag, 0, PurchasedJadeDescribe.Length - 1);
            return PurchasedJadeDescribe[tag];
        }

        public string GetCurrentRequiredNum(bool isRequireJade = true)
        {
            if (isRequireJade)
            {
                int num = GetRequireNum();
                return num.ToString() + " Jade";
            }
            else
            {
                return GetRequireNum().ToString();
            }
        }

        /// <summary>
        /// True when the total purchased reaches the shown tier's threshold.
        /// </summary>
        public bool isTotalJadeLargeThanCurrent()
        {
            return GetRequireNum() <= TotalJade;
        }

        /// <summary>
        /// Claimable only when the threshold is met, the shown tier is the next unclaimed one and
        /// tiers remain. For example, TotalJade 350 with AcceptTag 2 shows the 300 threshold and
        /// can claim.
        /// </summary>
        public bool isConditionForAcceptReward()
        {
            return isTotalJadeLargeThanCurrent() && CurrentShowTag == AcceptTag && AcceptTag != TotalRewardKind;
        }

        /// <summary>
        /// Tier numbers are shown counting from 1.
        /// </summary>
        public string GetCurrentAcceptLv()
        {
            return "Receive Lv." + (CurrentShowTag + 1);
        }

        /// <summary>
        /// The threshold for the shown tier; clamped so an AcceptTag of 13 still reads the last
        /// threshold.
        /// </summary>
        private int GetRequireNum()
        {
            int tag = CurrentShowTag;
            tag = Mathf.Clamp(tag, 0, JadeRewardTag.Length - 1);
            return JadeRewardTag[tag];
        }

        public string GetCurrentProgressDescribe()
        {
            return TotalJade.ToString() + "/" + GetCurrentRequiredNum(false);
        }

        /// <summary>
        /// Fraction of the shown threshold reached, clamped to 0..1; 350 against 500 gives 0.7.
        /// Thresholds are all positive, so the division is never by zero.
        /// </summary>
        public float GetCurrentProgress()
        {
            float percent = (float)TotalJade / (float)(GetRequireNum());
            PublicHolder.Instance.GlobalData.Logger(" get current percent is " + percent, false);
            return Mathf.Clamp(percent, 0.0f, 1.0f);
        }

        /// <summary>
        /// True when only the final tier is left to claim.
        /// </summary>
        public bool isLastJadeReward()
        {
            return AcceptTag == TotalRewardKind - 1;
        }

        /// <summary>
        /// All tiers have been claimed once AcceptTag reaches the tier count, 13.
        /// </summary>
        public bool isReceivedAllJadeRewards()
        {
            PublicHolder.Instance.GlobalData.Logger(" is received all rewards "
                + AcceptTag + " total rewards kind is " + TotalRewardKind, false);
            return AcceptTag >= TotalRewardKind;
        }

        /// <summary>
        /// Moves the display to AcceptTag through the clamping setter, so after a claim it shows
        /// the next tier, or the last tier once all are claimed.
        /// </summary>
        public void ConfirmReceivedCurrentJade()
        {
            CurrentShowTag = AcceptTag;
        }

        /// <summary>
        /// Counts how many thresholds the total has reached, without regard to claims: 350 jade
        /// passes 20, 100 and 300, giving 3.
        /// </summary>
        public byte CurrentRewardTag
        {
            get
            {
                mCurrentMatchTag = 0;
                for (int i = 0; i < JadeRewardTag.Length; ++i)
                {
                    if (TotalJade >= JadeRewardTag[i])
                    {
                        mCurrentMatchTag++;
                    }
                }
                return mCurrentMatchTag;
            }
        }

        public int GetCurrentRewardType()
        {
            return AllPurchasedJadeRewards[CurrentShowTag, 0];
        }

        public int GetCurrentRewardNum()
        {
            return AllPurchasedJadeRewards[CurrentShowTag, 1];
        }

        /// <summary>
        /// Unparsable input becomes 0. Both tags are written directly, bypassing the CurrentShowTag
        /// setter's clamp, so the display starts on the next tier to claim.
        /// </summary>
        public void ResetTotalJadeAndAcceptTag(string _totalJade, string _acceptTag)
        {
            int tempInt = 0;
            if (!int.TryParse(_totalJade, out tempInt))
            {
                tempInt = 0;
            }

            mTotalJade = tempInt;

            byte tempByte = 0;
            if (!byte.TryParse(_acceptTag, out tempByte))
            {
                tempByte = 0;
            }

            mAcceptTag = mCurrentShowTag = tempByte;
        }
    }
}
