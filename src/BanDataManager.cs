/*
 * Lazily built singleton that loads game data tables from the client's table manager and offers
 * typed lookups for weapons, weapon experience, items, skills, strengthen materials, five-star
 * abilities and strings. The constructor fetches each table, logs the ones that come back null,
 * and precomputes a star-keyed dictionary of score and crit growth from two rows of the
 * property-addition table. Most lookups wrap raw records in localization wrappers, and several
 * catch exceptions, log them and return null or a default. GetScoreAdd and GetCritRate build on
 * GetWeaponPropertyAddition to derive a value that grows linearly with level for a given star.
 */
using System;
using System.Collections.Generic;
using MobileClient;

public class BanDataManager
{

    /// <summary>
    /// Holds the instance that Instance creates on first access; being public, other code can also
    /// read or replace it directly.
    /// </summary>
    public static BanDataManager _Instance;
    private WeaponExpTable weaponExpTable;
    private WeaponTable weaponTable;
    private ItemTable itemTable;
    private SkillTable skillTable;
    private StrengthenMaterialTable materialTable;
    private WeaponPropertyAdditionTable weaponPropertyAdditionTable;
    /// <summary>
    /// Keyed by star 1 through 9 and filled only in the constructor; stays null when the
    /// property-addition table could not be obtained.
    /// </summary>
    private Dictionary<int, BanWeaponPropertyAddition> dic_WeaponPropertyAddition;
    private FiveStarWeaponAbilityTable fiveStarWeaponAbilityTable;

    private BanStringTable banStringTable;

    /// <summary>
    /// Private, so the only way to build the manager is through Instance, which runs all of this
    /// loading once.
    /// </summary>
    private BanDataManager()
    {
        SystemEnv env = MobileClient.SystemEnv.GetInstance();
        bool result = env.Init();
        TableManager tableMgr = env.GetManager<MobileClient.TableManager>();
        // These null checks only log; construction carries on with whatever each GetTable call
        // returned.
        if (tableMgr == null)
        {
            PublicHolder.Instance.GlobalData.Logger("tableMgr == null",
                true);
        }

        weaponTable = tableMgr.GetTable<WeaponTable>();
        if (weaponTable == null)
        {
            PublicHolder.Instance.GlobalData.Logger("weaponTable == null", true);
        }
        weaponExpTable = tableMgr.GetTable<WeaponExpTable>();
        if (weaponExpTable == null)
        {
            PublicHolder.Instance.GlobalData.Logger("weaponExpTable == null", true);
        }
        itemTable = tableMgr.GetTable<ItemTable>();
        if (itemTable == null)
        {
            PublicHolder.Instance.GlobalData.Logger("itemTable == null", true);
        }

        skillTable = tableMgr.GetTable<SkillTable>();
        if (skillTable == null)
        {
            PublicHolder.Instance.GlobalData.Logger("skillTable == null", true);
        }

        materialTable = tableMgr.GetTable<StrengthenMaterialTable>();
        if (materialTable == null)
        {
            PublicHolder.Instance.GlobalData.Logger("materialTable == null", true);
        }
        weaponPropertyAdditionTable = tableMgr.GetTable<WeaponPropertyAdditionTable>();
        if (weaponPropertyAdditionTable == null)
        {
            PublicHolder.Instance.GlobalData.Logger("weaponPropertyAdditionTable == null", true);
        }
        else
        {
            dic_WeaponPropertyAddition = new Dictionary<int, BanWeaponPropertyAddition>();

            // The row with key 1 supplies base values and the row with key 2 supplies per-level
            // increments; column N of each row belongs to star N.
            WeaponPropertyAddition scoreBaseRecord = weaponPropertyAdditionTable.GetRecordByKey(1);
            WeaponPropertyAddition scoreAddRecord = weaponPropertyAdditionTable.GetRecordByKey(2);

            // Each entry pairs one star's base and increment, e.g. star 3 takes ScoreBonus_3 and
            // CritRate_3 from both rows.
            dic_WeaponPropertyAddition.Add(1, new BanWeaponPropertyAddition(1, scoreBaseRecord.ScoreBonus_1, scoreAddRecord.ScoreBonus_1, scoreBaseRecord.CritRate_1, scoreAddRecord.CritRate_1));
            dic_WeaponPropertyAddition.Add(2, new BanWeaponPropertyAddition(2, scoreBaseRecord.ScoreBonus_2, scoreAddRecord.ScoreBonus_2, scoreBaseRecord.CritRate_2, scoreAddRecord.CritRate_2));
            dic_WeaponPropertyAddition.Add(3, new BanWeaponPropertyAddition(3, scoreBaseRecord.ScoreBonus_3, scoreAddRecord.ScoreBonus_3, scoreBaseRecord.CritRate_3, scoreAddRecord.CritRate_3));
            dic_WeaponPropertyAddition.Add(4, new BanWeaponPropertyAddition(4, scoreBaseRecord.ScoreBonus_4, scoreAddRecord.ScoreBonus_4, scoreBaseRecord.CritRate_4, scoreAddRecord.CritRate_4));
            dic_WeaponPropertyAddition.Add(5, new BanWeaponPropertyAddition(5, scoreBaseRecord.ScoreBonus_5, scoreAddRecord.ScoreBonus_5, scoreBaseRecord.CritRate_5, scoreAddRecord.CritRate_5));
            dic_WeaponPropertyAddition.Add(6, new BanWeaponPropertyAddition(6, scoreBaseRecord.ScoreBonus_6, scoreAddRecord.ScoreBonus_6, scoreBaseRecord.CritRate_6, scoreAddRecord.CritRate_6));
            dic_WeaponPropertyAddition.Add(7, new BanWeaponPropertyAddition(7, scoreBaseRecord.ScoreBonus_7, scoreAddRecord.ScoreBonus_7, scoreBaseRecord.CritRate_7, scoreAddRecord.CritRate_7));
            dic_WeaponPropertyAddition.Add(8, new BanWeaponPropertyAddition(8, scoreBaseRecord.ScoreBonus_8, scoreAddRecord.ScoreBonus_8, scoreBaseRecord.CritRate_8, scoreAddRecord.CritRate_8));
            dic_WeaponPropertyAddition.Add(9, new BanWeaponPropertyAddition(9, scoreBaseRecord.ScoreBonus_9, scoreAddRecord.ScoreBonus_9, scoreBaseRecord.CritRate_9, scoreAddRecord.CritRate_9));
        }

        fiveStarWeaponAbilityTable = tableMgr.GetTable<FiveStarWeaponAbilityTable>();
        if (fiveStarWeaponAbilityTable == null)
        {
            PublicHolder.Instance.GlobalData.Logger("fiveStarWeaponAbilityTable == null", true);
        }

        banStringTable = tableMgr.GetTable<BanStringTable>();
        if (banStringTable == null)
        {
            PublicHolder.Instance.GlobalData.Logger("banStringTable == null", true);
        }

    }
    /// <summary>
    /// Creates the manager on the first read and returns that same object afterwards; there is no
    /// locking around the check.
    /// </summary>
    public static BanDataManager Instance
    {
        get
        {
            if (null == _Instance)
            {
                _Instance = new BanDataManager();
            }
            return _Instance;
        }
    }

    public void Init()
    {

    }

    /// <summary>
    /// Any exception from the lookup or wrapper is logged and null is returned, so callers must
    /// check for null.
    /// </summary>
    public WeaponLocalizationWrapper GetWeapon(int weaponID)
    {
        WeaponLocalizationWrapper weapon = null;
        try
        {
            weapon = new WeaponLocalizationWrapper(weaponTable.GetRecordByKey((uint)weaponID));
        }
        catch (Exception e)
        {
            PublicHolder.Instance.GlobalData.Logger(" get weapon fail " + weaponID + e.Message, false);

        }

        return weapon;
    }

    /// <summary>
    /// Linear scan over every record by index: returns the ID of the first weapon whose
    /// TargetWeaponID equals the given ID, or 0 when none matches. Cost grows with the table size.
    /// </summary>
    public int GetPrivousWeapon(int weapon)
    {
        uint recordNum = weaponTable.GetRecordsCount();
        for (uint i = 0; i < recordNum; i++)
        {
            WeaponLocalizationWrapper tempWeapon = new WeaponLocalizationWrapper(weaponTable.GetRecordByIndex(i));
            if (tempWeapon.TargetWeaponID == weapon)
            {
                return (int)tempWeapon.WeaponID;
            }
        }
        return 0;
    }

    /// <summary>
    /// Level is cast to byte, so values above 255 wrap, e.g. 256 becomes key 0. On an exception the
    /// freshly constructed WeaponExp is returned instead of null.
    /// </summary>
    public WeaponExp GetWeaponExp(int level)
    {
        WeaponExp str = new WeaponExp();
        try
        {
            str = weaponExpTable.GetRecordByKey((byte)level);
        }
        catch (Exception e)
        {
            PublicHolder.Instance.GlobalData.Logger("GetWeaponExp:" + level + "\ne:" + e.ToString(), true);
        }
        return str;
    }

    /// <summary>
    /// The ID is cast to uint, so a negative ID becomes a very large key; failures are logged and
    /// yield null.
    /// </summary>
    public ItemLocalizationWrapper GetItem(int itemID)
    {
        ItemLocalizationWrapper item = null;
        try
        {
            item = new ItemLocalizationWrapper(itemTable.GetRecordByKey((uint)itemID));
        }
        catch (Exception e)
        {
            PublicHolder.Instance.GlobalData.Logger("itemID:" + itemID + "\ne:" + e.ToString(), true);
        }

        return item;
    }

    /// <summary>
    /// The ID is cast to Int16, so values above 32767 wrap, e.g. 32768 becomes -32768; failures are
    /// logged and yield null.
    /// </summary>
    public SkillLocalizationWrapper GetSkill(int skillID)
    {
        SkillLocalizationWrapper skill = null;
        try
        {
            skill = new SkillLocalizationWrapper(skillTable.GetRecordByKey((Int16)skillID));
        }
        catch (Exception e)
        {
            PublicHolder.Instance.GlobalData.Logger("skillID:" + skillID + "\ne:" + e.ToString(), true);
        }

        return skill;
    }

    /// <summary>
    /// No catch here: any exception from the lookup reaches the caller.
    /// </summary>
    public StrengthenMaterial GetMaterial(int itemID)
    {
        return materialTable.GetRecordByKey((uint)itemID);
    }


    /// <summary>
    /// Stars without an entry, anything outside 1 to 9, are logged and give null.
    /// </summary>
    public BanWeaponPropertyAddition GetWeaponPropertyAddition(int star)
    {
        BanWeaponPropertyAddition res;
        if (dic_WeaponPropertyAddition.TryGetValue(star, out res))
        {
            return res;
        }
        PublicHolder.Instance.GlobalData.Logger("can not find star:" + star, true);
        return null;
    }

    /// <summary>
    /// Score is scoreBase plus scoreAdd for each level above 1, truncated toward zero. Example:
    /// base 10, add 2.5, level 4 gives 10 + 3 × 2.5 = 17.5, returned as 17. Level 1 gives the base
    /// alone. Expects a star that has an entry.
    /// </summary>
    public int GetScoreAdd(int level, int star)
    {
        BanWeaponPropertyAddition propertyAddition = GetWeaponPropertyAddition(star);
        return (int)(propertyAddition.scoreBase + (level - 1) * propertyAddition.scoreAdd);
    }

    /// <summary>
    /// Same linear rule for crit rate: critBase 5 and critAdd 0.4 at level 3 give 5 + 2 × 0.4 =
    /// 5.8, returned as 5. Expects a star that has an entry.
    /// </summary>
    public int GetCritRate(int level, int star)
    {
        BanWeaponPropertyAddition propertyAddition = GetWeaponPropertyAddition(star);
        return (int)(propertyAddition.critBase + (level - 1) * propertyAddition.critAdd);

    }

    /// <summary>
    /// Presence is tested with the int ID before the record is read with the ID cast to uint; a
    /// weapon with no entry gives null.
    /// </summary>
    public FiveStarWeaponAbilityLocalizationWrapper GetFiveStarWeaponAbility(int weaponID)
    {
        if (fiveStarWeaponAbilityTable.HasKey(weaponID))
        {
            return new FiveStarWeaponAbilityLocalizationWrapper(fiveStarWeaponAbilityTable.GetRecordByKey((uint)weaponID));
        }

        return null;
    }

    /// <summary>
    /// Reads the record by the int ID and returns the wrapper's content text.
    /// </summary>
    public string GetString(int id)
    {
        BanStringLocalizationWrapper str = new BanStringLocalizationWrapper(banStringTable.GetRecordByKey(id));
        if (str != null)
        {
            return str.content;
        }

        return string.Empty;
    }

    /// <summary>
    /// One star's growth parameters: score and crit values at level 1 and the amount each adds per
    /// further level.
    /// </summary>
    public class BanWeaponPropertyAddition
    {
        public int star;
        public float scoreBase;
        public float scoreAdd;
        public float critBase;
        public float critAdd;

        public BanWeaponPropertyAddition(int star, float scoreBase, float scoreAdd, float critBase, float critAdd)
        {
            this.star = star;
            this.scoreBase = scoreBase;
            this.scoreAdd = scoreAdd;
            this.critBase = critBase;
            this.critAdd = critAdd;
        }
    }
}
