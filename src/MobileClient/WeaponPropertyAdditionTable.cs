/*
 * Weapon property addition rows read from XML by XmlTable. Each row needs an ID and eighteen float
 * attributes, parsed with the invariant culture.
 */
namespace MobileClient
{
    /// <summary>
    /// Columns _1 to _9 are star ratings; row 1 holds base values and row 2 per-level increments.
    /// </summary>
    public class WeaponPropertyAddition
    {
        /// <summary>
        /// ID is the lookup key used by GetRecordByKey.
        /// </summary>
        public int ID;
        public float ScoreBonus_1;
        public float ScoreBonus_2;
        public float ScoreBonus_3;
        public float ScoreBonus_4;
        public float ScoreBonus_5;
        public float ScoreBonus_6;
        public float ScoreBonus_7;
        public float ScoreBonus_8;
        public float ScoreBonus_9;
        public float CritRate_1;
        public float CritRate_2;
        public float CritRate_3;
        public float CritRate_4;
        public float CritRate_5;
        public float CritRate_6;
        public float CritRate_7;
        public float CritRate_8;
        public float CritRate_9;
    }

    public class WeaponPropertyAdditionTable : XmlTable<int, WeaponPropertyAddition>
    {
        protected override int KeyOf(WeaponPropertyAddition row) { return row.ID; }

        /// <summary>
        /// Returns null when no row has this ID, for example when the file lacks row 2.
        /// </summary>
        public WeaponPropertyAddition GetRecordByKey(int key1) { return Find(key1); }
    }
}
