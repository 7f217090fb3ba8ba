/*
 * Three XML tables of weapon probabilities: two keyed by WeaponID and one keyed by Star.
 */
namespace MobileClient
{
    public class WeaponLotteryBox_GouYu
    {
        public uint WeaponID;
        public uint Probability;
    }

    /// <summary>
    /// These tables have no typed key lookup, so their rows are read through GetRecordsCount and
    /// GetRecordByIndex.
    /// </summary>
    public class WeaponLotteryBox_GouYuTable : XmlTable<uint, WeaponLotteryBox_GouYu>
    {
        protected override uint KeyOf(WeaponLotteryBox_GouYu row) { return row.WeaponID; }
    }

    public class WeaponLotteryBox_RenBi
    {
        public uint WeaponID;
        public uint Probability;
    }

    public class WeaponLotteryBox_RenBiTable : XmlTable<uint, WeaponLotteryBox_RenBi>
    {
        protected override uint KeyOf(WeaponLotteryBox_RenBi row) { return row.WeaponID; }
    }

    public class WeaponTenthProbability
    {
        public byte Star;
        public uint Probability;
    }

    /// <summary>
    /// Rows sharing a Star keep only the last one in the key map, but all of them stay in index
    /// order.
    /// </summary>
    public class WeaponTenthProbabilityTable : XmlTable<byte, WeaponTenthProbability>
    {
        protected override byte KeyOf(WeaponTenthProbability row) { return row.Star; }
    }
}
