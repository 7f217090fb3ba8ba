/*
 * Holds the game's currency, treasure, energy, bonus and ranking data as classes nested in
 * CSGlobalData. BankSystem stores coin, jade and cup balances XORed with ulongSecretor and
 * converts between currencies using the dollar2Jade, jade2Energy and jade2Coin tables. After most
 * balance changes it calls OnChange so registered listeners can refresh. Fish counts live in
 * TreasureBox, a per-TreasureName counter that BankSystem reads and resets. EnergySystem works out
 * regenerated energy from elapsed wall-clock time when it is asked, and BonusSystem pays out
 * grouped coin bonuses through an event. The friend and competition classes hold per-player rank
 * records, with comparers that order them by weekly score, fame and id.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class CSGlobalData : MonoBehaviour
{
    public partial class BankSystem
    {
        /// <summary>
        /// Fish are not kept in BankSystem's own fields; this reads the int count held by the
        /// global TreasureBox and casts it to ulong.
        /// </summary>
        public ulong Fishs
        {
            get
            {
                return (ulong)PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Fish);
            }
        }

        #region method of notification
        /// <summary>
        /// Adds a listener to the valueChange delegate, which OnChange invokes after balance
        /// updates; registering the same handler twice makes it run twice per change.
        /// </summary>
        public void AddNotify(NotifyMe me)
        {
            valueChange += me;
        }

        /// <summary>
        /// Removes one registration of the handler; a handler that was never added leaves the
        /// delegate unchanged.
        /// </summary>
        public void DelNotify(NotifyMe me)
        {
            valueChange -= me;
        }

        /// <summary>
        /// Runs every registered listener synchronously, and is skipped when none are registered so
        /// a null delegate is never invoked.
        /// </summary>
        public void OnChange()
        {
            if(valueChange!=null)
                valueChange();
        }
        #endregion

        #region reset
        /// <summary>
        /// Overwrites both balances from strings, typically from stored or received data; nothing
        /// is added to the current values.
        /// </summary>
        public void Reset(string strCoin, string strJade, bool isOnChange = true)
        {
            ulong ulCoin;
            // Any text ulong cannot parse, including null, negative numbers like "-5" or values
            // above ulong.MaxValue, resets the balance to 0 instead of failing.
            if (!ulong.TryParse(strCoin, out ulCoin))
            {
                ulCoin = 0;
            }
            // Balances are held only in this XORed form; every read in this class XORs with
            // ulongSecretor again to get the plain amount, so both sides of each update must use
            // the same key.
            ulEncrypedCoin = (ulong)(ulCoin ^ ulongSecretor);

            ulong ulJade;
            if (!ulong.TryParse(strJade, out ulJade))
            {
                ulJade = 0;
            }
            ulEncrypedJade = (ulong)(ulJade ^ ulongSecretor);

            // Callers that reset several values in a row can pass false and raise OnChange once
            // themselves at the end.
            if (isOnChange)
                OnChange();
        }
        /// <summary>
        /// Same parsing and zero-on-failure rule as Reset, applied to the coin balance alone.
        /// </summary>
        public void ResetCoin(string strCoin, bool isOnChange = true)
        {
            ulong ulCoin;
            if (!ulong.TryParse(strCoin, out ulCoin))
            {
                ulCoin = 0;
            }
            ulEncrypedCoin = (ulong)(ulCoin ^ ulongSecretor);

            if (isOnChange)
                OnChange();
        }
        /// <summary>
        /// Same parsing and zero-on-failure rule as Reset, applied to the jade balance alone.
        /// </summary>
        public void ResetJade(string strJade, bool isOnChange = true)
        {
            ulong ulJade;
            if (!ulong.TryParse(strJade, out ulJade))
            {
                ulJade = 0;
            }
            ulEncrypedJade = (ulong)(ulJade ^ ulongSecretor);

            if (isOnChange)
                OnChange();
        }
        /// <summary>
        /// Unlike the coin and jade resets, this one has no flag to suppress the change
        /// notification, so listeners always run.
        /// </summary>
        public void ResetCup(string strcup)
        {
            ulong ulcup;
            if (!ulong.TryParse(strcup, out ulcup))
                ulcup = 0;
            ulEncrypedCup = (ulong)(ulcup ^ ulongSecretor);
            OnChange();
        }
        /// <summary>
        /// Writes the fish count into TreasureBox under TreasureName.Fish, so later reads of Fishs
        /// see the new value.
        /// </summary>
        public void ResetFish(string strfish)
        {
            PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Fish, strfish);

            // The fish lottery notifications are refreshed before listeners run, so they already
            // reflect the new fish count.
            CSBtnManager.singleBtnManager.RefreshFishLotteryNotifications();

            OnChange();
        }
        #endregion

        #region change exchange
        /// <summary>
        /// Looks up the jade amount for a purchase option and credits it; returns false for an
        /// out-of-range index or a table entry that does not parse.
        /// </summary>
        public bool Dollar2Jade(int iExchangeType)
        {
            if (iExchangeType < 0 || iExchangeType >= PublicHolder.Instance.GlobalData.dollar2Jade.Count)
            {
                return false;
            }

            ulong exchagerAmount;
            string strExchagerAmount = PublicHolder.Instance.GlobalData.dollar2Jade.GetTo(iExchangeType);
            if (!ulong.TryParse(strExchagerAmount, out exchagerAmount))
            {
                return false;
            }
            // The purchase message is shown before AddJade runs, so it appears even in the case
            // where AddJade returns false.
            CSReceiveRewardDialog.Instance.ShowReceivedWord(" You have purchased " + exchagerAmount.ToString() + " Jade", 2f);

            // The string passed as the reason is handed to AddJade, which does not use it in its
            // body here.
            return AddJade(exchagerAmount, "6");
        }
        /// <summary>
        /// Validates the exchange option and its jade cost and energy amount, then spends the jade;
        /// the result is whatever UseJade2 returns.
        /// </summary>
        public bool Jade2Energy(int iExchageType)
        {
            // An out-of-range option, or a missing global EnergySystem, fails before any balance
            // is touched.
            if (iExchageType < 0 || iExchageType >= PublicHolder.Instance.GlobalData.jade2Energy.Count || PublicHolder.Instance.GlobalData.Energy == null)
            {
                return false;
            }

            ulong exchagerJade;
            string strExchagerJade = PublicHolder.Instance.GlobalData.jade2Energy.GetFrom(iExchageType);
            if (!ulong.TryParse(strExchagerJade, out exchagerJade))
            {
                return false;
            }

            int exchangerEnergy;
            string strExchangerEnergy = PublicHolder.Instance.GlobalData.jade2Energy.GetTo(iExchageType);//energy amount
            if (!int.TryParse(strExchangerEnergy, out exchangerEnergy))
            {
                return false;
            }
            // A negative energy amount parses as an int but is rejected, so only zero or positive
            // amounts get as far as spending jade.
            if (exchangerEnergy < 0)
            {
                return false;
            }

            // UseJade2 also rejects a zero cost and plays the spend sound, so a "0" cost entry
            // makes the whole exchange return false.
            if (UseJade2(exchagerJade, "7"))//buy energy use jades
            {
                return true;
            }

            return false;

        }
        /// <summary>
        /// Trades jade for coins in one step; for example with 100 jade and an entry of 30 to 3000,
        /// jade becomes 70 and coins rise by 3000.
        /// </summary>
        public bool Jade2Coin(int iExchangeType)
        {
            if (iExchangeType < 0 || iExchangeType >= PublicHolder.Instance.GlobalData.jade2Coin.Count)
            {
                return false;
            }

            ulong exchagerJade;
            string strExchagerJade = PublicHolder.Instance.GlobalData.jade2Coin.GetFrom(iExchangeType);
            if (!ulong.TryParse(strExchagerJade, out exchagerJade))
            {
                return false;
            }

            ulong exchangerCoin;
            string strExchangerCoin = PublicHolder.Instance.GlobalData.jade2Coin.GetTo(iExchangeType);
            if (!ulong.TryParse(strExchangerCoin, out exchangerCoin))
            {
                return false;
            }

            // The balance check happens before either field changes, so a failed exchange leaves
            // both balances untouched.
            if (exchagerJade > ((ulong)ulEncrypedJade ^ ulongSecretor))
            {
                return false;
            }

            // Jade and coins are updated directly rather than through UseJade2, so no spend sound
            // plays and a zero-jade entry is allowed through.
            ulEncrypedJade = ((ulEncrypedJade ^ ulongSecretor) - exchagerJade) ^ ulongSecretor;
            ulEncrypedCoin = ((ulEncrypedCoin ^ ulongSecretor) + exchangerCoin) ^ ulongSecretor;
            // One notification covers both the jade and the coin change.
            OnChange();

            return true;

        }

        #endregion

        #region business
        /// <summary>
        /// Credits jade and returns true on success; it returns true even for zero, which changes
        /// nothing and raises no notification.
        /// </summary>
        public bool AddJade(ulong theJades, string _reason)
        {
            // Outside the Unity editor, a client without a valid network connection gets false and
            // no jade is added.
            if (!Application.isEditor)
            {
                if (!PublicHolder.Instance.GlobalData.client.IsNetworkValid)
                {
                    return false;
                }
            }

            if (theJades > 0)
            {
                ulEncrypedJade = ((ulEncrypedJade ^ ulongSecretor) + theJades) ^ ulongSecretor;
                OnChange();
            }
            return true;
        }
        public void UploadMoneyChangeRecord(string _reson, ulong num) 
        {
            var gd = PublicHolder.Instance.GlobalData;
        }
        /// <summary>
        /// Spends jade only when the amount is non-zero and no larger than the balance; for
        /// example, with a balance of 50, spending 50 leaves 0 and spending 51 returns false.
        /// </summary>
        public bool UseJade2(ulong theJades, string _reason)
        {
            if (theJades > (ulEncrypedJade ^ ulongSecretor) || theJades <= 0)
            {
                return false;
            }
            CSAudioControl.singleAudio.PlayAu_UseCoinJade();
            // The subtraction cannot underflow because the guard above already rejected amounts
            // above the plain balance.
            ulEncrypedJade = ((ulEncrypedJade ^ ulongSecretor) - theJades) ^ ulongSecretor;
            OnChange();
            return true;
        }

        /// <summary>
        /// Unlike AddJade there is no network check, so this always returns true; a zero amount
        /// skips both the update and the notification.
        /// </summary>
        public bool AddCoin(ulong theCoins, string _reason) 
        {
            if (theCoins > 0)
            {
                // Adding to the plain value is unchecked, so a sum beyond ulong.MaxValue wraps
                // around.
                ulEncrypedCoin = ((ulEncrypedCoin ^ ulongSecretor) + theCoins) ^ ulongSecretor;
                OnChange();
            }
            return true;
        }
        /// <summary>
        /// Mirrors UseJade2 for coins: it rejects zero or over-balance amounts, otherwise plays the
        /// spend sound, subtracts and notifies.
        /// </summary>
        public bool UseCoin2(ulong theCoins, string _reson) 
        {
            if (theCoins > (ulEncrypedCoin ^ ulongSecretor) || theCoins <= 0) 
            {
                return false;
            }
            CSAudioControl.singleAudio.PlayAu_UseCoinJade();
            ulEncrypedCoin = ((ulEncrypedCoin ^ ulongSecretor) - theCoins) ^ ulongSecretor;
            OnChange();
            return true;
        }
        #endregion

    }

    /// <summary>
    /// Counts each TreasureName as an int. Some names also trigger UI refreshes or register
    /// BanWeaponTemp entries in global data when their count is set or changed.
    /// </summary>
    public class TreasureBox
    {
        Dictionary<TreasureName, int> mTreasureDictionary;
        public TreasureBox()
        {
            if (mTreasureDictionary == null)
            {
                mTreasureDictionary = new Dictionary<TreasureName, int>();
            }

            // Seeds every defined TreasureName with 0, so TreasureAmount reports a real stored
            // count for each name from the start.
            foreach (TreasureName curName in Enum.GetValues(typeof(TreasureName)))
            {
                if (!mTreasureDictionary.ContainsKey(curName))
                {
                    mTreasureDictionary.Add(curName, 0);
                }
            }
        }

        /// <summary>
        /// Unknown names read as 0 rather than throwing.
        /// </summary>
        public int TreasureAmount(TreasureName name)
        {
            if (mTreasureDictionary.ContainsKey(name))
            {
                return mTreasureDictionary[name];
            }

            return 0;
        }

        /// <summary>
        /// Adds the amount without a range check, so a negative amount lowers the count and large
        /// sums can overflow int.
        /// </summary>
        public void AddTreasure(TreasureName name, int iAmount)
        {
            if (mTreasureDictionary.ContainsKey(name))
            {
                mTreasureDictionary[name] += iAmount;
            }
            else
            {
                mTreasureDictionary.Add(name, iAmount);
            }

            // Gold and silver key counts drive the free weapon lottery button, so it is refreshed
            // whenever they change, provided the button manager exists.
            if (name == TreasureName.Key_Gold || name == TreasureName.Key_Silver)
            {
                if (CSBtnManager.singleBtnManager != null)
                {
                    CSBtnManager.singleBtnManager.ShowWeaponFreeLottery();
                }
            }

            // Names whose numeric value is 201 to 205 get one BanWeaponTemp entry, created with
            // this call's amount; later calls leave an existing entry as it is.
            if ((int)name >= 201 && (int)name <= 205)
            {
                var item = PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Find((obj) => { return obj.id == (int)name; });
                if (item == null)
                {
                    PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Add(new BanWeaponTemp((int)name,iAmount));
                }
            }

        }

        /// <summary>
        /// Subtracts without a floor, so counts can go negative; an unknown name is only logged and
        /// the key refresh below still runs.
        /// </summary>
        public void UseTreasure(TreasureName name, int iAmount)
        {
            if (mTreasureDictionary.ContainsKey(name))
            {
                mTreasureDictionary[name] -= iAmount;
            }
            else
            {
                PublicHolder.Instance.GlobalData.Logger("something wrong when use treasure",false);
            }

            if (name == TreasureName.Key_Gold || name == TreasureName.Key_Silver)
            {
                if (CSBtnManager.singleBtnManager != null)
                {
                    CSBtnManager.singleBtnManager.ShowWeaponFreeLottery();
                }
            }
        }

        /// <summary>
        /// Takes the treasure id as numeric text; text that does not parse as uint logs a warning
        /// and changes nothing.
        /// </summary>
        public void Reset(string name, string _amount)
        {
            uint iName;
            if (!uint.TryParse(name, out iName))
            {
                Debug.LogWarning("Fail To Reset Treasure : " + name);
                return;
            }

            // The cast accepts any number; the overload below ignores ids that are not defined
            // TreasureName values.
            Reset((TreasureName)iName, _amount);
        }

        /// <summary>
        /// Replaces the stored count with the parsed amount, which becomes 0 when the text does not
        /// parse as an int.
        /// </summary>
        public void Reset(TreasureName name, string _amount)
        {
            if (Enum.IsDefined(typeof(TreasureName), name))
            {
                int iAmount;
                if (!int.TryParse(_amount, out iAmount))
                {
                    iAmount = 0;
                }

                if (mTreasureDictionary.ContainsKey(name))
                {
                    mTreasureDictionary[name] = iAmount;
                }
                else
                {
                    mTreasureDictionary.Add(name, iAmount);
                }

                // Uses the same 201 to 205 registration as AddTreasure, so a reset can also create
                // the first BanWeaponTemp entry.
                if ((int)name >= 201 && (int)name <= 205)
                {
                    var item = PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Find((obj) => { return obj.id == (int)name; });
                    if (item == null)
                    {
                        PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Add(new BanWeaponTemp((int)name,iAmount));
                    }
                }

                if (name == TreasureName.Key_Gold || name == TreasureName.Key_Silver)
                {
                    if (CSBtnManager.singleBtnManager != null)
                    {
                        CSBtnManager.singleBtnManager.ShowWeaponFreeLottery();
                    }
                }
            }
        }

    }

    /// <summary>
    /// Tracks energy that regenerates one point per RecoveryPeriod minutes. Elapsed time is only
    /// converted into energy when CheckRecovery runs, directly or through AddEnergy.
    /// </summary>
    public class EnergySystem
    {
        int maxEnergy;
        int curEnergy;
        /// <summary>
        /// Start of the recovery interval currently in progress; CheckRecovery moves it forward by
        /// whole periods as points are credited.
        /// </summary>
        DateTime BeginRecoveryTime;
        /// <summary>
        /// Length of one recovery step in minutes, as used by AddMinutes and by the seconds
        /// conversion in CheckRecovery.
        /// </summary>
        float RecoveryPeriod;

        /// <summary>
        /// Energy text that cannot be parsed starts the player at full energy, and negative values
        /// become 0.
        /// </summary>
        public EnergySystem(int iMaxEnergy, float flRecovery, string _curEnergy, string _lastUsedTime)
        {
            maxEnergy = iMaxEnergy;
            RecoveryPeriod = flRecovery;

            if (!int.TryParse(_curEnergy, out curEnergy))
            {
                curEnergy = iMaxEnergy;
            }
            curEnergy = curEnergy >= 0 ? curEnergy : 0;

            double dblLastUsedTime;
            // The last-used value is read as seconds already elapsed in the current interval;
            // unparseable or negative text counts as 0.
            if (!double.TryParse(_lastUsedTime, out dblLastUsedTime))
            {
                dblLastUsedTime = 0;
            }
            if (dblLastUsedTime < 0)
            {
                dblLastUsedTime = 0;
            }

            // Puts the interval start that many seconds in the past; for example, "90" makes the
            // interval appear to have begun 90 seconds ago.
            BeginRecoveryTime = DateTime.Now.AddSeconds(-dblLastUsedTime);
        }

        /// <summary>
        /// Repeats the constructor's parsing rules on an existing instance, keeping maxEnergy and
        /// RecoveryPeriod unchanged.
        /// </summary>
        public void Reset(string _curEnergy, string _lastUsedTime)
        {
            if (!int.TryParse(_curEnergy, out curEnergy))
            {
                curEnergy = maxEnergy;
            }
            curEnergy = curEnergy >= 0 ? curEnergy : 0;

            double dblLastUsedTime;
            if (!double.TryParse(_lastUsedTime, out dblLastUsedTime))
            {
                dblLastUsedTime = 0;
            }
            if (dblLastUsedTime < 0)
            {
                dblLastUsedTime = 0;
            }

            BeginRecoveryTime = DateTime.Now.AddSeconds(-dblLastUsedTime);
        }

        /// <summary>
        /// Writes the current energy and the interval start time, each followed by the global
        /// _INTERAL_MASK separator.
        /// </summary>
        public override string ToString()
        {
            return curEnergy.ToString() + PublicHolder.Instance.GlobalData._INTERAL_MASK + BeginRecoveryTime.ToString() + PublicHolder.Instance.GlobalData._INTERAL_MASK;
        }

        public int MaxEnergy
        {
            get
            {
                return maxEnergy;
            }
        }
        public int Energy
        {
            get
            {
                return curEnergy;
            }
        }
        /// <summary>
        /// Non-positive amounts are ignored; the isAddToServer argument is not read here.
        /// </summary>
        public void AddEnergy(int iAddAmount = 1, bool isAddToServer = true)
        {
            if (iAddAmount > 0)
            {
                // Pending recovery is credited first so the elapsed time is counted before the
                // added points are applied.
                CheckRecovery();
                // The result may go above maxEnergy; GetTimeLeft then shows the surplus as "+n".
                curEnergy += iAddAmount;
                // If the interval start lies at or after the current time, it is moved back to now
                // so the next countdown starts from the present.
                if (DateTime.Compare(BeginRecoveryTime, DateTime.Now) >= 0)
                {
                    BeginRecoveryTime = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Builds the countdown text for the next energy point, or "MAX" when energy equals the cap
        /// and "+n" when it is above it.
        /// </summary>
        public string GetTimeLeft()
        {
            if (curEnergy == maxEnergy)
            {
                return "MAX";
            }
            else if(curEnergy > maxEnergy)
            {
                return "+" + (curEnergy - maxEnergy).ToString();
            }
            
            // Time left is the end of the current interval minus now; a finished interval reads
            // "00:00" until CheckRecovery credits it.
            TimeSpan ts = BeginRecoveryTime.AddMinutes(RecoveryPeriod) - DateTime.Now;
            if (ts.Ticks <= 0)
            {
                return "00:00";
            }

            // Minutes come from TotalMinutes, so a period over an hour shows a minutes count above
            // 59 rather than hours.
            long lh = (long)ts.TotalMinutes;
            int ls = ts.Seconds;
            // Seconds are rounded up by one so the display never shows 0 while time is still left;
            // for example 1m 59.5s has ls 59, becomes 0 and carries to "02:00", while 2m 30.4s
            // shows "02:31".
            if (ls == 59)
            {
                ls = 0;
                lh += 1;
            }
            else
            {
                ls += 1;
            }

            string h, s;
            h = lh >= 10 ? lh.ToString() : "0" + lh.ToString();
            s = ls >= 10 ? ls.ToString() : "0" + ls.ToString();
            return h + ":" + s;
        }

        /// <summary>
        /// Converts elapsed time into whole energy points, never raising energy above maxEnergy and
        /// doing nothing when already at or above it.
        /// </summary>
        public void CheckRecovery()
        {
            if (curEnergy >= maxEnergy)
            {
                return;
            }

            TimeSpan ts = DateTime.Now - BeginRecoveryTime;
            // For example, with a 5-minute period, 12 minutes elapsed gives 720 / 300 = 2 points;
            // the partial third period is kept for later.
            int iEnergyInc = (int)(ts.TotalSeconds / (RecoveryPeriod * 60));
            if (iEnergyInc > 0)
            {
                // Clamps the gain so energy stops at the cap; with current energy 3 and cap 5 the
                // gain of 2 stays 2, while a gain of 4 would become 2.
                iEnergyInc = Mathf.Clamp(curEnergy + iEnergyInc, curEnergy, maxEnergy) - curEnergy;
                curEnergy += iEnergyInc;

                // Below the cap, the interval start moves ahead by exactly the credited periods,
                // so leftover progress carries over; at the cap it stays put, and the AddEnergy
                // reset or the next check work from there.
                if (curEnergy < maxEnergy)
                {
                    BeginRecoveryTime = BeginRecoveryTime.AddMinutes(RecoveryPeriod * iEnergyInc);
                }
            }
        }
    }
     
    /// <summary>
    /// Collects coin bonuses into numbered blocks held in a fixed-size ring of slots. Each block
    /// fires BonusOccurEvent once with its total after its units have counted down.
    /// </summary>
    public class BonusSystem
    {
        /// <summary>
        /// Bonus
        /// </summary>
        private class CoinBonusBlock
        {
            /// <summary>
            /// Slot index the block was created for; stored only and not read by the block's own
            /// methods.
            /// </summary>
            int iCoinTag;
            /// <summary>
            /// Number of units still to count down; AddBlockUnit raises it and CountDown lowers it.
            /// </summary>
            int iBlockCount;
            uint iFullBonus;
            /// <summary>
            /// Set once the block has paid out, so later CountDown calls on the same block return
            /// false until ResetBlock.
            /// </summary>
            bool isRewarded;

            public CoinBonusBlock(int iTag)
            {
                iCoinTag = iTag;
                ResetBlock();
            }

            public uint Bonus
            {
                get
                {
                    return iFullBonus;
                }
            }

            public void ResetBlock()
            {
                iBlockCount = 0;
                iFullBonus = 0;
                isRewarded = false;
            }

            /// <summary>
            /// Each unit adds to both the pending count and the total paid when the block
            /// completes; the uint total wraps on overflow.
            /// </summary>
            public void AddBlockUnit(uint iBonus)
            {
                iBlockCount++;
                iFullBonus += iBonus;
            }

            /// <summary>
            /// Returns true exactly once, when the count reaches zero or below; for example, units
            /// of 5 and 7 give a count of 2, and the second call returns true with Bonus 12.
            /// </summary>
            public bool CountDown()
            {
                if (isRewarded)
                {
                    return false;
                }

                iBlockCount--;
                // A block with no units reaches -1 on its first count and still pays out, with a
                // bonus of 0.
                if (iBlockCount <= 0)
                {
                    isRewarded = true;
                    return true;
                }

                return false;

            }
        }

        // use to store state of every block
        int MaxCoinBlock;
        CoinBonusBlock[] CoinBonusList;
        /// <summary>
        /// Next slot index to hand out; it wraps back to 0 once it reaches MaxCoinBlock.
        /// </summary>
        int iAvailableCoinTag;

        /// <summary>
        /// A size of zero or less falls back to 10 slots; slot objects are created lazily in
        /// BeginBonusBlock.
        /// </summary>
        public BonusSystem(int iMaxCoinBlock)
        {
            if (iMaxCoinBlock <= 0)
            {
                iMaxCoinBlock = 10;
            }

            MaxCoinBlock = iMaxCoinBlock;
            CoinBonusList = new CoinBonusBlock[iMaxCoinBlock];
            iAvailableCoinTag = 0;
        }

        public delegate void BonusOccur(uint iBonus);
        public event BonusOccur BonusOccurEvent;
        public void RegisterBonusOccurEvent(BonusOccur OnBonusOccur)
        {
            BonusOccurEvent += OnBonusOccur;
        }
        public void IgnoreBonusOccurEvent(BonusOccur OnBonusOccur)
        {
            BonusOccurEvent -= OnBonusOccur;
        }
        void TriggerWhenBonusOccur(uint iBonus)
        {
            if (BonusOccurEvent != null)
            {
                BonusOccurEvent(iBonus);
            }
        }

        /// <summary>
        /// Hands out slots in rotation; for example, with 3 slots the tags go 0, 1, 2, 0, and a
        /// reused slot is reset, discarding any block still counting there.
        /// </summary>
        public int BeginBonusBlock()
        {
            iAvailableCoinTag = iAvailableCoinTag < MaxCoinBlock ? iAvailableCoinTag : 0;
            if (CoinBonusList[iAvailableCoinTag] == null)
            {
                CoinBonusList[iAvailableCoinTag] = new CoinBonusBlock(iAvailableCoinTag);
            }
            CoinBonusList[iAvailableCoinTag].ResetBlock();
            
            int backTag = iAvailableCoinTag;
            iAvailableCoinTag++;

            return backTag;
        }

        /// <summary>
        /// Checks only the index range, not whether BeginBonusBlock has created that slot yet.
        /// </summary>
        bool IsTagValid(int iCoinTag)
        {
            if (iCoinTag < 0 || iCoinTag >= MaxCoinBlock)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false for out-of-range tags; valid tags add the unit to whatever block currently
        /// occupies that slot.
        /// </summary>
        public bool AddBlockUnit(int iCoinTag, uint iUnitBonus)
        {
            if (!IsTagValid(iCoinTag))
            {
                return false;
            }

            CoinBonusList[iCoinTag].AddBlockUnit(iUnitBonus);
            return true;
        }

        /// <summary>
        /// Returns true for any valid tag, whether or not this call completed the block; completion
        /// shows only through BonusOccurEvent.
        /// </summary>
        public bool CountDown(int iCoinTag)
        {
            if (!IsTagValid(iCoinTag))
            {
                return false;
            }

            if (CoinBonusList[iCoinTag].CountDown())
            {
                TriggerWhenBonusOccur(CoinBonusList[iCoinTag].Bonus);
            }

            return true;
        }

    }

    /// <summary>
    /// Orders friends by this week's high score, highest first; ties are broken by the rules below,
    /// and a null entry compares equal to anything.
    /// </summary>
    public class FriendPropertyComparedByScore : IComparer<FriendProperty>
    {
        public int Compare(FriendProperty _left, FriendProperty _right)
        {
            if (_left == null || _right == null)
            {
                return 0;
            }

            //Two people have the same thisWeekHighScore
            if (_left.thisWeekHighScore.CompareTo(_right.thisWeekHighScore) == 0)
            {
                //judge whether it is the player itself, if so, set it to top
                if (_left.id == PublicHolder.Instance.GlobalData.myId)
                {
                    return 1;
                }
                if (_right.id == PublicHolder.Instance.GlobalData.myId)
                {
                    return -1;
                }
                //if not , refer to fame
                if (_left.fame.CompareTo(_right.fame) != 0)
                {
                    return -_left.fame.CompareTo(_right.fame);
                }
                //if fame is the same ,then refer to id, the small one is before
                return _left.id.CompareTo(_right.id);
            }
            //if two people don't have the same thisWeekHighScore ,then refer to score
            else
            {
                return -_left.thisWeekHighScore.CompareTo(_right.thisWeekHighScore);
            }
        }
    }

    public class FriendProperty : CSGlobalData.CharacterProperty
    {
        public DateTime nextGiveEnergy;

        private DateTime mRecoveryTime;
        private bool mIsRejectReceiveEnergy;

        public byte AddMethod;

        public DateTime RecoveryTime
        {
            get
            {
                return mRecoveryTime;
            }

            set
            {
                mRecoveryTime = value;
            }
        }

        public bool IsRejectReceiveEnergy
        {
            get
            {
                return mIsRejectReceiveEnergy;
            }
        }

        /// <summary>
        /// True once server time is at least 6 hours past RecoveryTime.
        /// </summary>
        public bool isCanBeUseForContinue
        {
            get
            {
                return PublicHolder.Instance.GlobalData.ServerTime >= RecoveryTime.AddHours(6) ? true : false;
            }
        }

        /// <summary>
        /// The ninja is replaced by XiaoHei when its value is outside 0 to NinjaKind - 1, and the
        /// title is passed through AdjustTitle before being stored.
        /// </summary>
        public FriendProperty(uint _id, string _nickname, uint _lastWeekHighScore, uint _thisWeekHighScore, NinjaName _ninja, byte _NinjaLevel, int _sword, int _SwordLevel, uint _fame, TitleName _title, string _nextGiveEnergy, DragonName _dragon, byte _dragonlv, string _recoveryTime, byte _snType, string _snID, bool _isReject, byte _addMethod,byte _bTitle,byte _skinIndex)
        {
            id = _id;
            nickname = _nickname;
            lastWeekHighScore = _lastWeekHighScore;
            thisWeekHighScore = _thisWeekHighScore;

            if (_ninja < 0 || (int)_ninja >= PublicHolder.Instance.GlobalData.NinjaKind)
            {
                ninja = NinjaName.XiaoHei;
            }
            else
            {
                ninja = _ninja;
            }

            NinjaLevel = _NinjaLevel;

            weaponID = _sword;
            SwordLevel = _SwordLevel;

            fame = _fame;

            title = (TitleName)PublicHolder.Instance.GlobalData.AdjustTitle((int)_title);

            dragon = _dragon;
            dragonLevel = _dragonlv;

            // Both time strings go through GetTimeByString, each with its own numeric second
            // argument as given in these calls.
            nextGiveEnergy = PublicHolder.Instance.GlobalData.GetTimeByString(_nextGiveEnergy, 5399);

            // Idx stays -1 until Friend.Rerange or DelFriend assigns the list position.
            Idx = -1;
            RecoveryTime = PublicHolder.Instance.GlobalData.GetTimeByString(_recoveryTime, -21601);
            SnType = _snType;
            SnID = _snID;
            mIsRejectReceiveEnergy = _isReject;
            AddMethod = _addMethod;
            bSpecialTitleTag = _bTitle;
            SkinIndex = _skinIndex;
        }

        /// <summary>
        /// Formats the time left in the 6-hour window after RecoveryTime; for example, 2h 0m 30s
        /// gives "2h", 5m 7s gives "5m:7", and 40s gives "40".
        /// </summary>
        public string GetCoolDownTime()
        {
            TimeSpan ts = RecoveryTime.AddHours(6) - PublicHolder.Instance.GlobalData.ServerTime;
            if (ts.Ticks > 0)
            {
                string output = string.Empty;
                // Days are not read from the TimeSpan, so the hour branch shows only the Hours
                // component.
                if (ts.Hours > 0)
                {
                    output += ts.Hours.ToString() + "h";
                    if (ts.Minutes > 0)
                    {
                        output += ":" + ts.Minutes.ToString() + "m";
                    }

                    return output;
                }
                else
                {
                    if (ts.Minutes > 0)
                    {
                        output += ts.Minutes.ToString() + "m";
                        if (ts.Seconds > 0)
                        {
                            output += ":" + ts.Seconds.ToString();
                        }

                        return output;
                    }
                    else
                    {
                        if (ts.Seconds > 0)
                        {
                            output = ts.Seconds.ToString();

                            return output;
                        }
                        else
                        {
                            // A positive span under one second also reads as "CoolDown".
                            return "CoolDown";
                        }
                    }
                }
            }
            else
            {
                return "CoolDown";
            }
        }
    }

    /// <summary>
    /// Wraps the list of friend records; Sort reorders it and Rerange writes each record's list
    /// position into Idx.
    /// </summary>
    public class Friend
    {
        List<FriendProperty> listFriend = new List<FriendProperty>();

        public Friend()
        {
        }

        public int Count
        {
            get
            {
                return listFriend.Count;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers that change it directly must run
        /// Rerange themselves.
        /// </summary>
        public List<FriendProperty> ListAllFriend
        {
            get
            {
                return listFriend;
            }
        }

        public void AddFriend(uint _id, string _nickname, uint _lastWeekHighScore, uint _thisWeekHighScore, NinjaName _ninja, byte _NinjaLevel, int _sword, byte _SwordLevel, uint _fame, TitleName _title, string _nextGiveEnergy, DragonName _dragon, byte _dragonLv, string _recoveryTime, byte _snType, string _snID, bool _isReject, byte _addMethod,byte _bTitle,byte _skinIndex)
        {
            // An empty nickname is filled from the publish channel's in-game friend data when that
            // data has an entry for the social id.
            if (string.IsNullOrEmpty(_nickname) && PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(_snID))
                _nickname = PublishChannelHandler.Singleton.InGameFriends[_snID].Name;

            // Records are appended without sorting or reindexing, so their Idx stays -1 until
            // Rerange runs.
            listFriend.Add(new FriendProperty(_id, _nickname, _lastWeekHighScore, _thisWeekHighScore, _ninja, _NinjaLevel, _sword, _SwordLevel, _fame, _title, _nextGiveEnergy, _dragon, _dragonLv, _recoveryTime, _snType, _snID, _isReject, _addMethod, _bTitle, _skinIndex));
        }
        /// <summary>
        /// Recreates the list if the field is null, so the object remains usable afterwards.
        /// </summary>
        public void Clear()
        {
            if (listFriend != null)
            {
                listFriend.Clear();
            }
            else
            {
                listFriend = new List<FriendProperty>();
            }
        }

        // Sort by score, Descend
        static Predicate<FriendProperty> isMatchMyId = (FriendProperty someone) =>
        {
            return someone == null ? false : someone.id == PublicHolder.Instance.GlobalData.myId ? true : false;
        };
        public void Sort(bool isSyncBestScore = false)
        {
            // With isSyncBestScore set, the player's own listed weekly score is copied into the
            // global myBestScore before sorting, so the global value follows the record.
            FriendProperty me = listFriend.Find(isMatchMyId);
            if (me != null)
            {
                if (isSyncBestScore)
                {
                    PublicHolder.Instance.GlobalData.myBestScore = me.thisWeekHighScore;
                }
            }

            listFriend.Sort(new FriendPropertyComparedByScore());
        }
        /// <summary>
        /// Must follow any Sort or insertion so each record's Idx matches its position in the list.
        /// </summary>
        public void Rerange()
        {
            for (int i = 0; i < listFriend.Count; i++)
            {
                listFriend[i].Idx = i;
            }
        }
        /// <summary>
        /// Builds the player's own record from global data, using "0" for both time strings and 0
        /// for the add method, then sorts and reindexes so it takes its ranked place.
        /// </summary>
        public void AddMyRecordAndRerange()
        {
            listFriend.Add(new FriendProperty(
                PublicHolder.Instance.GlobalData.myId, PublicHolder.Instance.GlobalData.myNickName, PublicHolder.Instance.GlobalData.myLastWeekScore,
                PublicHolder.Instance.GlobalData.myBestScore, PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel,
                PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.weaponID, PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.curLevel, PublicHolder.Instance.GlobalData.Title.Fame,
                PublicHolder.Instance.GlobalData.Title.Title, "0", PublicHolder.Instance.GlobalData.ninjaInUse.DragonName, PublicHolder.Instance.GlobalData.ninjaInUse.DragonLevel, "0",
                PublicHolder.Instance.GlobalData.mySnType, PublicHolder.Instance.GlobalData.mySnId,PublicHolder.Instance.GlobalData.isRejectReceiveEnergy,0,PublicHolder.Instance.GlobalData.bSpecialTitle,PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex));
            Sort(false);
            Rerange();
        }
        /// <summary>
        /// Only raises fame: a higher global Fame updates the own record's fame and title, re-sorts
        /// the list and refreshes the rank view, while equal or lower fame does nothing.
        /// </summary>
        public void UpdateMyFame()
        {
            FriendProperty friendMyself = listFriend.Find((FriendProperty someone) => { return someone.id == PublicHolder.Instance.GlobalData.myId; });
            if (friendMyself != null)
            {
                uint newFame = PublicHolder.Instance.GlobalData.Title.Fame;
                if (newFame > friendMyself.fame)
                {
                    friendMyself.fame = newFame;
                    friendMyself.title = PublicHolder.Instance.GlobalData.Title.Title;
                    Sort(false);
                    Rerange();
                    CSNinja.singleNinja.InitialFriendRankView();
                }
            }
        }
        /// <summary>
        /// An out-of-range index removes nothing but still reindexes from that point, clamped at 0.
        /// </summary>
        public void DelFriend(int _idx)
        {
            if ((_idx >= 0) && (_idx < listFriend.Count))
            {
                listFriend.RemoveAt(_idx);
            }
            // Only records after the removed one shift, so reindexing starts at the removed index
            // instead of at 0.
            for (int i = Math.Max(_idx, 0); i < listFriend.Count; i++)
            {
                listFriend[i].Idx = i;
            }
        }
    }

    /// <summary>
    /// Shared per-player record behind the friend and competition ranking entries; fields are
    /// public and filled by the subclass constructors.
    /// </summary>
    public class CharacterProperty
    {
        public uint id;
        public string nickname;
        public uint lastWeekHighScore;
        public uint thisWeekHighScore;
        public NinjaName ninja;
        public byte NinjaLevel;
        public int weaponID;
        public int SwordLevel;//indicates sword's level
        public uint fame;
        public TitleName title;
        public int Idx;
        public DragonName dragon;
        public byte dragonLevel;
        public byte SnType;
        public string SnID;
        
        public byte bSpecialTitleTag;

        /// <summary>
        /// Resolved from weaponID through global data each time it is read.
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

        byte mSkinIndex;
        public byte SkinIndex
        {
            get
            {
                // Checked again on every read because ninja is a public field that can change
                // after the index is set; an out-of-range index or a ninja without an upgraded
                // dress reads as skin 0.
                if ((mSkinIndex >= PublicHolder.Instance.GlobalData.SkinCount) || !PublicHolder.Instance.GlobalData.isNinjaHasUpDress(ninja))
                {
                    return 0;
                }

                return mSkinIndex;
            }

            set
            {
                // Clamps the stored index to between 0 and SkinCount - 1; for example, with 3
                // skins, setting 7 stores 2.
                mSkinIndex = (byte)Mathf.Clamp(value, 0, PublicHolder.Instance.GlobalData.SkinCount - 1);
            }
        }

        /// <summary>
        /// Joins the ninja's numeric value and the effective skin; for example, ninja 2 with skin 1
        /// gives "2_1".
        /// </summary>
        public string Suffix
        {
            get
            {
                return ((int)ninja).ToString() + "_" + SkinIndex.ToString();
            }
        }

        CharacterDetails mCharDetails;
        public CharacterDetails CharDetails
        {
            get
            {
                return mCharDetails;
            }
            set
            {
                mCharDetails = value;
            }
        }
    }

    /// <summary>
    /// Same ordering as the friend comparer (score descending, then fame descending, then id
    /// ascending) but with no special place for the player.
    /// </summary>
    public class CharacterPropertyComparedByScore : IComparer<CharacterProperty>
    {
        public int Compare(CharacterProperty _left, CharacterProperty _right)
        {
            if (_left == null || _right == null)
            {
                return 0;
            }

            //Two people have the same thisWeekHighScore
            if (_left.thisWeekHighScore.CompareTo(_right.thisWeekHighScore) == 0)
            {
                //if not , refer to fame
                if (_left.fame.CompareTo(_right.fame) != 0)
                {
                    return -_left.fame.CompareTo(_right.fame);
                }
                //if fame is the same ,then refer to id, the small one is before
                return _left.id.CompareTo(_right.id);
            }
            //if two people don't have the same thisWeekHighScore ,then refer to score
            else
            {
                return -_left.thisWeekHighScore.CompareTo(_right.thisWeekHighScore);
            }
        }
    }

    /// <summary>
    /// This shorter constructor keeps the ninja as given and leaves the weapon, fame and skin
    /// fields at their defaults.
    /// </summary>
    public class CompetitionProperty : CharacterProperty//used to store the rank in Main Panel
    {
        public int rankDiff;
        public bool isClickAddFriend = false;

        public CompetitionProperty(NinjaName _nn, string _name, TitleName _titile, uint _score, uint _id)
        {
            ninja = _nn;
            nickname = _name;
            title = (TitleName)PublicHolder.Instance.GlobalData.AdjustTitle((int)_titile);
            thisWeekHighScore = _score;
            rankDiff = 0;
            id = _id;
            SnType = 0;
        }

        /// <summary>
        /// Unlike FriendProperty, this also checks the weapon id and falls back to the default
        /// weapon template's id when IsWeaponIDCorrect rejects it.
        /// </summary>
        public CompetitionProperty(uint _id, string _nickname, uint _lastWeekHighScore, uint _thisWeekHighScore, NinjaName _ninja, byte _NinjaLevel, int _sword, int _SwordLevel, uint _fame, TitleName _title, DragonName _dragon, byte _dragonlv,byte _bTitle,byte _skinIndex)
        {
            id = _id;
            nickname = _nickname;
            lastWeekHighScore = _lastWeekHighScore;
            thisWeekHighScore = _thisWeekHighScore;

            if (_ninja < 0 || (int)_ninja >= PublicHolder.Instance.GlobalData.NinjaKind)
            {
                ninja = NinjaName.XiaoHei;
            }
            else
            {
                ninja = _ninja;
            }

            NinjaLevel = _NinjaLevel;

            if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(_sword))
            {
                weaponID = _sword;
            }
            else
            {
                weaponID = PublicHolder.Instance.GlobalData.weaponTemp_Default.id;
            }
            SwordLevel = _SwordLevel;

            fame = _fame;

            title = (TitleName)PublicHolder.Instance.GlobalData.AdjustTitle((int)_title);

            dragon = _dragon;
            dragonLevel = _dragonlv;

            Idx = -1;
            SnType = 0;
            bSpecialTitleTag = _bTitle;
            SkinIndex = _skinIndex;
        }
    }

    /// <summary>
    /// Orders packs by score, highest first; a null on either side compares equal.
    /// </summary>
    public class LastWeekScorePackComparedByLastRound : IComparer<LastWeekScorePack>
    {

        public int Compare(LastWeekScorePack _left, LastWeekScorePack _right)
        {
            if (_left == null || _right == null)
            {
                return 0;
            }

            return -_left.score.CompareTo(_right.score);
        }
    }

    public partial class CompetitionPropertyComparedByCurrRound : IComparer<CompetitionProperty>
    {
        public CompetitionPropertyComparedByCurrRound()
        {
        }
    }
}
