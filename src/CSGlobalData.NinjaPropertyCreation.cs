/*
 * Builds the fixed configuration for one ninja. The constructor turns an integer index into a
 * NinjaName, and a switch fills in that ninja's data: skill unlock levels, skill texts, skin
 * requirements, element, per-level coin and jade cost tables, unlock method and price, level caps,
 * star rating and skill timing pairs. Single int and uint values are stored XORed with
 * GlobalData.myintSecretor or myuintSecretor, and float values are stored with
 * GlobalData.myfloatSecretor subtracted. Int tables are passed through GlobalData.EncrptyInts, and
 * only its result is kept. Both the field initializers and the constructor read
 * PublicHolder.Instance.GlobalData, so that object must exist before any NinjaProperty is created.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class CSGlobalData : MonoBehaviour
{
    public partial class NinjaProperty
    {
        /// <summary>
        /// Both upgrade-cost arguments are plain 0, so each stored value is the int secretor
        /// itself; XORing it with the same secretor gives back 0. The secretor is read when the
        /// instance is created, so any later decoding must use that same value.
        /// </summary>
        private NinjaUpgradeCost ninjaUpgradeCost = new NinjaUpgradeCost(0 ^ PublicHolder.Instance.GlobalData.myintSecretor,0 ^ PublicHolder.Instance.GlobalData.myintSecretor);
        /// <summary>
        /// The skin list starts with the single id 0, so a freshly built ninja holds one skin entry
        /// before anything else is added.
        /// </summary>
        private List<byte> mAllNinjaSkin = new List<byte>() {(byte)0};
        /// <summary>
        /// Six bounds, each stored as its plain value minus the float secretor. Adding the secretor
        /// back restores the value within float rounding, e.g. (7.9f - s) + s gives about 7.9.
        /// readonly fixes only the array reference, so its elements can still be written.
        /// </summary>
        private readonly float[] maxSkillBound = { 7.9f - PublicHolder.Instance.GlobalData.myfloatSecretor, 25.6f - PublicHolder.Instance.GlobalData.myfloatSecretor, 23.4f - PublicHolder.Instance.GlobalData.myfloatSecretor,
                                                             25f - PublicHolder.Instance.GlobalData.myfloatSecretor, 26f - PublicHolder.Instance.GlobalData.myfloatSecretor, 5.7f - PublicHolder.Instance.GlobalData.myfloatSecretor};
        /// <summary>
        /// Starts empty. Every branch of the constructor's switch, default included, adds exactly
        /// two entries, so a constructed NinjaProperty holds two skin-unlock treasure requirements.
        /// </summary>
        private List<NinjaUnlockSkinTreasure> mUnlockSkinTreasure1 = new List<NinjaUnlockSkinTreasure>();

        /// <summary>
        /// The index must lie in 0 to NinjaKind - 1. Anything outside that range, including
        /// negatives, is replaced by 0 rather than rejected, so a bad index quietly yields the
        /// index-0 ninja's data, e.g. -3 or NinjaKind itself both become 0.
        /// </summary>
        public NinjaProperty(int _nn)
        {
            if (_nn < 0 || _nn >= PublicHolder.Instance.GlobalData.NinjaKind)
            {
                _nn = 0;
            }
            // The enum value is a direct cast of the range-checked index, so which case runs
            // depends on how the NinjaName values line up with 0..NinjaKind-1. An index whose
            // value has no case below goes to default.
            name = (NinjaName)_nn;
            switch (name)
            {
                // The only branch that sets mIsLocked and the only one using UnlockType.ByNothing.
                // Its unlock price is plain 0, but it is still XORed like every other price, so it
                // is read the same way.
                case NinjaName.XiaoHei:
                    {

                        // Three unlock levels sit beside four description slots. The literal table
                        // is what to edit; EncrptyInts' result is what gets stored.
                        mUnlockSkillLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[3]{30,60,90});
                        // Slot 0 is empty here. Every case keeps exactly four slots and uses
                        // string.Empty for slots without text, so indexing up to 3 stays in range.
                        mSkillDescribe = new string[4]{string.Empty,"Master of Shadow: Start with a Scroll of Decoy","Guardian of Fire: Start with a Fire Scroll.","Fire Substitute: All Scrolls are Fire." };
                        // One-element table for the skin requirement level, stored through
                        // EncrptyInts like the other int tables.
                        mPutOnSkinLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[1]{60});
                        // First of the two treasure requirements this branch adds to the initially
                        // empty list: 5 HuoWenShi, then 10 ZhiHunShi.
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.HuoWenShi, 5));
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.ZhiHunShi, 10));
                    mProperty = PropertyName.Fire;
                    // Plain 0 XORed with the int secretor; XOR with the same secretor restores 0.
                    mIsLocked = 0 ^ PublicHolder.Instance.GlobalData.myintSecretor;
                    unlockType = UnlockType.ByNothing;
                        iUnlockCost = 0u ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                    // Two level caps, plain 60 and 100, each XORed with the int secretor, e.g.
                    // stored = 60 ^ s and stored ^ s = 60.
                    mMaxLevel = new int[2]{60 ^ PublicHolder.Instance.GlobalData.myintSecretor,100 ^ PublicHolder.Instance.GlobalData.myintSecretor};
                    // The star rating is stored as a plain int, unlike the masked values around
                    // it.
                    mNinjaStar = 1;
                        // 99 coin costs rising in bands that grow by 50, 100, 150, 200, 250, 300
                        // and then 400 per step. That is one fewer entry than the larger cap, 100.
                        NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{50,100,150,200,250,300,350,400,450,500,600,700,800,900,1000,1100,1200,1300,1400,1500,1600,1700,1800,1900,2000,2100,2200,2300,2400,2500,2650,2800,2950,3100,3250,3400,3550,3700,3850,4000,4200,4400,4600,4800,5000,5200,5400,5600,5800,6000,6250,6500,6750,7000,7250,7500,7750,8000,8250,8500,8800,9100,9400,9700,10000,10300,10600,10900,11200,11500,11800,12100,12400,12700,13000,13300,13600,13900,14200,14500,14800,15100,15400,15700,16000,16400,16800,17200,17600,18000,18400,18800,19200,19600,20000,20400,20800,21200,21600});
                        // 40 jade costs in blocks of ten: 10, 20, 30 and 40.
                        NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{10,10,10,10,10,10,10,10,10,10,20,20,20,20,20,20,20,20,20,20,30,30,30,30,30,30,30,30,30,30,40,40,40,40,40,40,40,40,40,40});
                        // Six rows of two floats, each value stored minus the float secretor. Row
                        // five starts from plain 0. Row six has a negative second value, -0.3,
                        // which is negative again once the secretor is added back.
                        skillTimeBound = new float[6][] {new float[] { 2f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 9f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{6f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.4f - PublicHolder.Instance.GlobalData.myfloatSecretor}, new float[]{ 7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.6f - PublicHolder.Instance.GlobalData.myfloatSecretor},
                                                new float[]{ 0f - PublicHolder.Instance.GlobalData.myfloatSecretor, 1f - PublicHolder.Instance.GlobalData.myfloatSecretor},  new float[]{ 15f - PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor } };
                        break;
                    }
                // Only the second of the four description slots has text. This ninja is unlocked
                // with coins at a plain price of 8000.
                case NinjaName.AJMD:
                    {
                        mUnlockSkillLevel = PublicHolder.Instance.GlobalData.EncrptyInts( new int[3]{30,60,90});
                        mSkillDescribe = new string[4] { string.Empty, "Run Like The Wind: +1s boost for Wind Orbs.", string.Empty, string.Empty };
                        mPutOnSkinLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[1]{60});
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.HuoWenShi, 10));
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.ZhiHunShi, 20));

                        mProperty = PropertyName.Wind;
                        // 59 coin costs ending at 8250. That is one fewer than the first cap, 60,
                        // not the second cap, 100. The entries match the first 59 of XiaoHei's
                        // table.
                        NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{50,100,150,200,250,300,350,400,450,500,600,700,800,900,1000,1100,1200,1300,1400,1500,1600,1700,1800,1900,2000,2100,2200,2300,2400,2500,2650,2800,2950,3100,3250,3400,3550,3700,3850,4000,4200,4400,4600,4800,5000,5200,5400,5600,5800,6000,6250,6500,6750,7000,7250,7500,7750,8000,8250});
                        // 20 jade costs: ten of 10, then ten of 20.
                        NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{10,10,10,10,10,10,10,10,10,10,20,20,20,20,20,20,20,20,20,20});
                        unlockType = UnlockType.ByCoin;
                        // Plain 8000 XORed with the uint secretor. It is read together with the
                        // ByCoin unlockType set just above.
                        iUnlockCost = 8000u ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mMaxLevel = new int[2]{60 ^ PublicHolder.Instance.GlobalData.myintSecretor, 100 ^ PublicHolder.Instance.GlobalData.myintSecretor};
                        mNinjaStar = 1;
                        // Same six-row layout as XiaoHei with different plain values, e.g. first
                        // row 2.5 and 0.2, last row 15 and -0.5.
                        skillTimeBound = new float[6][] {new float[] { 2.5f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 5f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.4f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor},
                                                new float[]{ 0f - PublicHolder.Instance.GlobalData.myfloatSecretor, 1f - PublicHolder.Instance.GlobalData.myfloatSecretor}, new float[]{ 15f - PublicHolder.Instance.GlobalData.myfloatSecretor,-0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor } };
                        break;
                    }
                // Both level caps are plain 80, and the star rating is 2. Slot 0 of the
                // descriptions carries text here, unlike the two cases above.
                case NinjaName.TieJia:
                    {
                        mUnlockSkillLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[3]{30,60,90});
                        mSkillDescribe = new string[4] { "Power Absorb: Damage received fills your skill meter.", "Pre-Charge: Start With a 30% full skill meter.", string.Empty, string.Empty };
                        mPutOnSkinLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[1]{60});
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.HuoWenShi, 10));
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.ZhiHunShi, 20));

                        mProperty = PropertyName.Thunder;
                        // 79 coin costs from 160 to 15600, one fewer than the cap of 80. The same
                        // 79 values open the coin table of the case further down whose price
                        // depends on the isPromotion attribute.
                        NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{160,240,320,400,480,560,640,720,800,880,1000,1120,1240,1360,1480,1600,1720,1840,1960,2080,2200,2320,2440,2560,2680,2800,2960,3120,3280,3440,3600,3760,3920,4080,4240,4400,4600,4800,5000,5200,5400,5600,5800,6000,6240,6480,6720,6960,7200,7440,7680,7920,8160,8400,8640,8880,9120,9360,9600,9900,10200,10500,10800,11100,11400,11700,12000,12300,12600,12900,13200,13500,13800,14100,14400,14700,15000,15300,15600});
                        // 20 jade costs: ten of 10, then ten of 20.
                        NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{10,10,10,10,10,10,10,10,10,10,20,20,20,20,20,20,20,20,20,20});
                        unlockType = UnlockType.ByCoin;
                        // Plain coin price 20000, XORed with the uint secretor.
                        iUnlockCost = 20000u ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mMaxLevel = new int[2]{80 ^ PublicHolder.Instance.GlobalData.myintSecretor ,80 ^ PublicHolder.Instance.GlobalData.myintSecretor};
                        mNinjaStar = 2;
                        // Fifth row starts at plain 5 instead of 0, as it does for XiaoShimei,
                        // Baifa and the isPromotion case.
                        skillTimeBound = new float[6][] {new float[] { 2f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.6f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 8f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.6f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 5f - PublicHolder.Instance.GlobalData.myfloatSecretor, 1f - PublicHolder.Instance.GlobalData.myfloatSecretor}, new float[]{ 15f - PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor }  };
                        break;
                    }

                // Skill unlock levels move to 40, 70 and 100, and all four description slots carry
                // text. This ninja is unlocked with jade.
                case NinjaName.XiaoShimei:
                    {
                        // 40/70/100 is the pattern every case from here down uses; the earlier
                        // three cases and default use 30/60/90.
                        mUnlockSkillLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[3]{40,70,100});
                        mSkillDescribe = new string[4]{ "Triple Jump: Jump a third time while in the air.","Alchemy: Convert all Silver into Gold Coins.","Water Buff: Earn extra points for using Water based attacks.","Demon Shield: Convert Water Orbs into Ice Shields."};
                        // The skin requirement is plain 70 here, as it is for Baifa.
                        mPutOnSkinLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[1]{70});
                        // Uses ShuiZhiLin for the first treasure instead of HuoWenShi, plus 30
                        // ZhiHunShi for the second.
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.ShuiZhiLin, 10));
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.ZhiHunShi, 30));

                        mProperty = PropertyName.Water;
                        // 119 coin costs from 200 to 31520, one fewer than the larger cap, 120.
                        // Monkey, Sigui and Yuxue use leading slices of this same sequence, 99 and
                        // 109 entries long.
                        NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{200,300,400,500,600,700,800,900,1000,1150,1300,1450,1600,1750,1900,2050,2200,2350,2500,2650,2800,2950,3100,3250,3400,3550,3700,3900,4100,4300,4500,4700,4900,5100,5300,5500,5750,6000,6250,6500,6750,7000,7240,7480,7720,7960,8200,8440,8680,8920,9160,9400,9640,9880,10120,10360,10600,10880,11160,11440,11720,12000,12280,12560,12840,13120,13400,13720,14040,14360,14680,15000,15320,15640,15960,16280,16600,16920,17240,17560,17880,18200,18560,18920,19280,19640,20000,20360,20720,21080,21440,21800,22160,22520,22880,23240,23600,23960,24320,24680,25040,25400,25760,26120,26480,26840,27200,27560,27920,28280,28640,29000,29360,29720,30080,30440,30800,31160,31520});
                        // 60 jade costs: ten each of 10, 20, 30 and 40, then twenty of 50.
                        NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{10,10,10,10,10,10,10,10,10,10,20,20,20,20,20,20,20,20,20,20,30,30,30,30,30,30,30,30,30,30,40,40,40,40,40,40,40,40,40,40,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50});
                        unlockType = UnlockType.ByJade;
                        // Plain price 400, read together with the ByJade unlockType above.
                        iUnlockCost = 400u ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        // Caps of plain 100 and 120, each XORed with the int secretor.
                        mMaxLevel = new int[2]{100 ^ PublicHolder.Instance.GlobalData.myintSecretor, 120 ^ PublicHolder.Instance.GlobalData.myintSecretor};
                        mNinjaStar = 3;
                        // Last row starts at plain 12 instead of 15, as it does for Baifa.
                        skillTimeBound = new float[6][] {new float[] { 2.5f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 9f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 5f - PublicHolder.Instance.GlobalData.myfloatSecretor, 1f - PublicHolder.Instance.GlobalData.myfloatSecretor}, new float[]{ 12f - PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor } };
                        break;
                    }

                // Thunder element, unlocked with coins at plain 68000. Both caps are plain 100 and
                // the star rating is 3.
                case NinjaName.monkey:
                    {
                        mUnlockSkillLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[3]{40,70,100});
                        mSkillDescribe = new string[4]{"Magic Cloud: Call out a Magical Cloud after double jumping.", "Coin Magnet: Collects Coins while riding your Magical Cloud.",string.Empty, string.Empty };
                        mPutOnSkinLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[1]{80});
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.HuoWenShi, 10));
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.ZhiHunShi, 20));

                        mProperty = PropertyName.Thunder;
                        // 99 coin costs, exactly the first 99 of XiaoShimei's sequence, ending at
                        // 24320 and one fewer than the cap of 100.
                        NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{200,300,400,500,600,700,800,900,1000,1150,1300,1450,1600,1750,1900,2050,2200,2350,2500,2650,2800,2950,3100,3250,3400,3550,3700,3900,4100,4300,4500,4700,4900,5100,5300,5500,5750,6000,6250,6500,6750,7000,7240,7480,7720,7960,8200,8440,8680,8920,9160,9400,9640,9880,10120,10360,10600,10880,11160,11440,11720,12000,12280,12560,12840,13120,13400,13720,14040,14360,14680,15000,15320,15640,15960,16280,16600,16920,17240,17560,17880,18200,18560,18920,19280,19640,20000,20360,20720,21080,21440,21800,22160,22520,22880,23240,23600,23960,24320});
                        // 40 jade costs in blocks of ten: 10, 20, 30 and 40.
                        NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{10,10,10,10,10,10,10,10,10,10,20,20,20,20,20,20,20,20,20,20,30,30,30,30,30,30,30,30,30,30,40,40,40,40,40,40,40,40,40,40});
                        unlockType = UnlockType.ByCoin;
                        // Plain 68000 XORed with the uint secretor.
                        iUnlockCost = 68000u ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mMaxLevel = new int[2]{ 100^PublicHolder.Instance.GlobalData.myintSecretor,100^PublicHolder.Instance.GlobalData.myintSecretor };
                        mNinjaStar = 3;
                        skillTimeBound = new float[6][] {new float[] { 3f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 8f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 0f - PublicHolder.Instance.GlobalData.myfloatSecretor, 1f - PublicHolder.Instance.GlobalData.myfloatSecretor}, new float[]{ 15f - PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor } };
                        break;
                    }

                // Fire element, unlocked with jade at plain 900. Both caps are plain 110 and the
                // star rating is 4.
                case NinjaName.Sigui:
                    {
                        mUnlockSkillLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[3]{40,70,100});
                        mSkillDescribe = new string[4]{"Hellfire: Rain fire down from the sky to all enemies.", "Ghost Whistle: Start the Game with Ghost Fire.",string.Empty, string.Empty };
                        mPutOnSkinLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[1]{80});
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.HuoWenShi, 10));
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.ZhiHunShi, 20));

                        mProperty = PropertyName.Fire;
                        // 109 coin costs ending at 27920, one fewer than the cap of 110. Yuxue's
                        // table holds the same values.
                        NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{200,300,400,500,600,700,800,900,1000,1150,1300,1450,1600,1750,1900,2050,2200,2350,2500,2650,2800,2950,3100,3250,3400,3550,3700,3900,4100,4300,4500,4700,4900,5100,5300,5500,5750,6000,6250,6500,6750,7000,7240,7480,7720,7960,8200,8440,8680,8920,9160,9400,9640,9880,10120,10360,10600,10880,11160,11440,11720,12000,12280,12560,12840,13120,13400,13720,14040,14360,14680,15000,15320,15640,15960,16280,16600,16920,17240,17560,17880,18200,18560,18920,19280,19640,20000,20360,20720,21080,21440,21800,22160,22520,22880,23240,23600,23960,24320,24680,25040,25400,25760,26120,26480,26840,27200,27560,27920});
                        // 50 jade costs: ten each of 10, 20, 30, 40 and 50.
                        NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{10,10,10,10,10,10,10,10,10,10,20,20,20,20,20,20,20,20,20,20,30,30,30,30,30,30,30,30,30,30,40,40,40,40,40,40,40,40,40,40,50,50,50,50,50,50,50,50,50,50});
                        unlockType = UnlockType.ByJade;
                        iUnlockCost = 900u ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        // Both caps are plain 110, each XORed with the int secretor.
                        mMaxLevel = new int[2]{110 ^ PublicHolder.Instance.GlobalData.myintSecretor,110 ^ PublicHolder.Instance.GlobalData.myintSecretor};
                        mNinjaStar = 4;
                        skillTimeBound = new float[6][] {new float[] { 3f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 10f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{8f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor},
                                                new float[]{ 0f - PublicHolder.Instance.GlobalData.myfloatSecretor, 1f - PublicHolder.Instance.GlobalData.myfloatSecretor},  new float[]{ 15f - PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor } };
                        break;
                    }

                // Highest star rating (5) and, among the fixed prices, the second-highest coin
                // price. The skin treasures are 20 FengZhiYu and 50 ZhiHunShi.
                case NinjaName.Baifa:
                    {
                        mUnlockSkillLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[3]{40,70,100});
                        mSkillDescribe = new string[4]{"Asura Awaken: Gain Triple Jump, and earn double points from enemies killed.", "Storm Rush: Rush 200m forward at the start of the game.", "Black Storm: Rush 400m forward at the start of the game, earning bonus points for enemies killed.", "Levitate: Hover when a Wind Orb is collected, and earn extra points." };
                        mPutOnSkinLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[1]{70});
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.FengZhiYu, 20 ));
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.ZhiHunShi, 50));

                        mProperty = PropertyName.Wind;
                        // 129 coin costs from 240 to 38500, one fewer than the larger cap, 130.
                        // The last band climbs by 500 per step.
                        NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{240,360,480,600,720,840,960,1080,1200,1320,1480,1640,1800,1960,2120,2280,2440,2600,2760,2920,3080,3240,3400,3560,3720,3880,4040,4200,4400,4600,4800,5000,5200,5400,5600,5800,6000,6200,6400,6600,6800,7000,7240,7480,7720,7960,8200,8440,8680,8920,9160,9400,9640,9880,10120,10360,10600,10880,11160,11440,11720,12000,12280,12560,12840,13120,13400,13720,14040,14360,14680,15000,15320,15640,15960,16280,16600,16920,17240,17560,17880,18200,18560,18920,19280,19640,20000,20360,20720,21080,21440,21800,22160,22520,22880,23240,23600,24000,24400,24800,25200,25600,26000,26400,26800,27200,27600,28000,28500,29000,29500,30000,30500,31000,31500,32000,32500,33000,33500,34000,34500,35000,35500,36000,36500,37000,37500,38000,38500});
                        // 70 jade costs: ten each of 10, 20, 30 and 40, then thirty of 50.
                        NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{10,10,10,10,10,10,10,10,10,10,20,20,20,20,20,20,20,20,20,20,30,30,30,30,30,30,30,30,30,30,40,40,40,40,40,40,40,40,40,40,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50});
                        unlockType = UnlockType.ByCoin;
                        // Plain 300000 fits well inside uint before the XOR with the uint
                        // secretor.
                        iUnlockCost = 300000u ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        // Caps of plain 120 and 130.
                        mMaxLevel = new int[2]{120 ^ PublicHolder.Instance.GlobalData.myintSecretor,130 ^ PublicHolder.Instance.GlobalData.myintSecretor};
                        mNinjaStar = 5;
                        skillTimeBound = new float[6][] {new float[] { 3.5f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 8f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 8f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.7f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 8f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 5f - PublicHolder.Instance.GlobalData.myfloatSecretor, 1f - PublicHolder.Instance.GlobalData.myfloatSecretor}, new float[]{ 12f - PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor } };
                        break;
                    }

                // The description texts match TieJia's and default's, and the coin and jade tables
                // hold the same values as Sigui's. The coin price, plain 880000, is the highest
                // fixed price in this switch.
                case NinjaName.Yuxue:
                    {
                        mUnlockSkillLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[3]{40,70,100});
                        mSkillDescribe = new string[4]{"Power Absorb: Damage received fills your skill meter.", "Pre-Charge: Start With a 30% full skill meter.",string.Empty, string.Empty };
                        mPutOnSkinLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[1]{80});
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.HuoWenShi, 10));
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.ZhiHunShi, 20));

                        mProperty = PropertyName.Water;
                        // 109 coin costs ending at 27920, one fewer than the cap of 110.
                        NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{200,300,400,500,600,700,800,900,1000,1150,1300,1450,1600,1750,1900,2050,2200,2350,2500,2650,2800,2950,3100,3250,3400,3550,3700,3900,4100,4300,4500,4700,4900,5100,5300,5500,5750,6000,6250,6500,6750,7000,7240,7480,7720,7960,8200,8440,8680,8920,9160,9400,9640,9880,10120,10360,10600,10880,11160,11440,11720,12000,12280,12560,12840,13120,13400,13720,14040,14360,14680,15000,15320,15640,15960,16280,16600,16920,17240,17560,17880,18200,18560,18920,19280,19640,20000,20360,20720,21080,21440,21800,22160,22520,22880,23240,23600,23960,24320,24680,25040,25400,25760,26120,26480,26840,27200,27560,27920});
                        // 50 jade costs: ten each of 10 through 50.
                        NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{10,10,10,10,10,10,10,10,10,10,20,20,20,20,20,20,20,20,20,20,30,30,30,30,30,30,30,30,30,30,40,40,40,40,40,40,40,40,40,40,50,50,50,50,50,50,50,50,50,50});
                        unlockType = UnlockType.ByCoin;
                        // Plain 880000 XORed with the uint secretor.
                        iUnlockCost = 880000u ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        mMaxLevel = new int[2]{110 ^ PublicHolder.Instance.GlobalData.myintSecretor,110 ^ PublicHolder.Instance.GlobalData.myintSecretor};
                        mNinjaStar = 4;
                        skillTimeBound = new float[6][] {new float[] { 3f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 8f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 9f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.8f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 0f - PublicHolder.Instance.GlobalData.myfloatSecretor, 1f - PublicHolder.Instance.GlobalData.myfloatSecretor}, new float[]{ 15f - PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor } };
                        break;
                    }

                // The only case whose price is not a single constant: it is chosen from a remote
                // attribute when the object is built. Its skin requirement level is plain 1, the
                // lowest of all cases.
                case NinjaName.SteveAoki:
                    {
                        mUnlockSkillLevel = PublicHolder.Instance.GlobalData.EncrptyInts( new int[3]{40,70,100});
                        mSkillDescribe = new string[4]{"Magic Raft: Call out a Magical Raft after double jumping.", "Coin Magnet: Collect Coins while riding your Magical Raft.","Rhythm Storm: Bring down music from above to destroy all enemies.","Rocket Raft: Rocket 200m forward on the raft at start of the game." };
                        // One-element table holding plain 1, stored through EncrptyInts.
                        mPutOnSkinLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[1] { 1 });
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.HuoWenShi, 5));
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.ZhiHunShi, 10));

                        mProperty = PropertyName.Thunder;
                        // 119 coin costs. The first 79 equal TieJia's table, followed by steps of
                        // 300 up to 16500 and then steps of 330 up to 28710. That is one fewer
                        // than the larger cap, 120.
                        NextLevelCoinCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{160,240,320,400,480,560,640,720,800,880,1000,1120,1240
                            ,1360,1480,1600,1720,1840,1960,2080,2200,2320,2440,2560,2680,2800,2960,3120,3280,3440,3600,3760,3920,4080,4240,4400,4600
                            ,4800,5000,5200,5400,5600,5800,6000,6240,6480,6720,6960,7200,7440,7680,7920,8160,8400,8640,8880,9120,9360,9600,9900,10200
                            ,10500,10800,11100,11400,11700,12000,12300,12600,12900,13200,13500,13800,14100,14400,14700,15000,15300,15600,15900,16200
                        ,16500,16830,17160,17490,17820,18150,18480,18810,19140,19470,19800,20130,20460,20790,21120,21450,21780,22110
                            ,22440,22770,23100,23430,23760,24090,24420,24750,25080,25410,25740,26070,26400,26730,27060,27390,27720,28050,28380,28710 });
                        // 60 jade costs: ten each of 10, 20, 30 and 40, then twenty of 50.
                        NextLevelJadeCost = PublicHolder.Instance.GlobalData.EncrptyInts(new int[]{10,10,10,10,10,10,10,10,10,10,20,20,20,20,20,20,20,20,20,20,30,30,30,30,30,30,30,30,30,30,40,40,40,40,40,40,40,40,40,40,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50,50});
                        unlockType = UnlockType.ByCoin;
                        // Reads the string attribute isPromotion of a remote resource. The third
                        // argument, "0", is the value returned when the attribute is absent. The
                        // lookup runs on every construction, so the price reflects whatever value
                        // is available at that moment.
                        string tmp_promotion = SwrveComponent.Instance.SDK.ResourceManager.GetResourceAttribute<string>(
                            "com.zenvalor_na.nmd2.guest_runner", "isPromotion", "0");
                        // Only the exact string "1" selects the lower price. "0", null, or any
                        // other text gives the higher one.
                        if(tmp_promotion == "1")
                        {
                            // Plain 10000 XORed with the uint secretor.
                            iUnlockCost = 10000u ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        }
                        else
                        {
                            // Plain 40000 XORed with the uint secretor.
                            iUnlockCost = 40000u ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        }
                        
                        // First cap plain 60, second cap plain 120.
                        mMaxLevel = new int[2]{60 ^ PublicHolder.Instance.GlobalData.myintSecretor,120 ^ PublicHolder.Instance.GlobalData.myintSecretor};
                        mNinjaStar = 2;
                        // Same plain timing values as TieJia's rows.
                        skillTimeBound = new float[6][] {new float[] { 2f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.2f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{ 7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.6f - PublicHolder.Instance.GlobalData.myfloatSecretor },
                                                new float[]{ 8f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.5f - PublicHolder.Instance.GlobalData.myfloatSecretor }, new float[]{7f - PublicHolder.Instance.GlobalData.myfloatSecretor, 0.6f - PublicHolder.Instance.GlobalData.myfloatSecretor},
                                                new float[]{ 5f - PublicHolder.Instance.GlobalData.myfloatSecretor, 1f - PublicHolder.Instance.GlobalData.myfloatSecretor}, new float[]{ 15f - PublicHolder.Instance.GlobalData.myfloatSecretor,-0.3f - PublicHolder.Instance.GlobalData.myfloatSecretor } };
                        break;
                    }

                // Reached for any index whose NinjaName has no case above. It sets the skill
                // levels, descriptions, skin level, caps, treasures and a coin price. It does not
                // touch mProperty, NextLevelCoinCost, NextLevelJadeCost, mNinjaStar,
                // skillTimeBound or mIsLocked, so those keep whatever values they held before the
                // constructor body ran.
                default:
                    {
                        mUnlockSkillLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[3]{30,60,90});
                        mSkillDescribe = new string[4] { "Power Absorb: Damage received fills your skill meter.", "Pre-Charge: Start With a 30% full skill meter.", string.Empty, string.Empty };
                        mPutOnSkinLevel = PublicHolder.Instance.GlobalData.EncrptyInts(new int[1]{80});
                        // Caps of plain 60 and 100, XORed like the named cases.
                        mMaxLevel = new int[2]{60 ^ PublicHolder.Instance.GlobalData.myintSecretor,100 ^ PublicHolder.Instance.GlobalData.myintSecretor};
                        // Still adds two treasures, so the two-entry rule for mUnlockSkinTreasure1
                        // holds here as well.
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.HuoWenShi, 10));
                        mUnlockSkinTreasure1.Add(new NinjaUnlockSkinTreasure(TreasureName.ZhiHunShi, 20));

                        unlockType = UnlockType.ByCoin;
                        // Plain 10000 XORed with the uint secretor, read together with the ByCoin
                        // unlockType above.
                        iUnlockCost = 10000u ^ PublicHolder.Instance.GlobalData.myuintSecretor;
                        break;

                    }
            }
        }
    }
}
