namespace MobileClient
{
    /// <summary>
    /// Type 1 is the coin draw (Times = draws made), 2 the single and 3 the ten-fold jade draw.
    /// </summary>
    public class WeaponLotteryCost
    {
        public int Type;
        public int Times;
        public uint Cost;
    }

    public class WeaponLotteryCostTable : XmlTable<(int, int), WeaponLotteryCost>
    {
        protected override (int, int) KeyOf(WeaponLotteryCost row) { return (row.Type, row.Times); }

        public WeaponLotteryCost GetRecordByKey(int key1, int key2) { return Find((key1, key2)); }
    }
}
