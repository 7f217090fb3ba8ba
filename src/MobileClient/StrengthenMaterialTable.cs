/*
 * Strengthen material rows read through XmlTable and found by ItemID.
 */
namespace MobileClient
{
    public class StrengthenMaterial
    {
        public uint ItemID;
        public uint Exp;
        public int Property;
    }

    public class StrengthenMaterialTable : XmlTable<uint, StrengthenMaterial>
    {
        protected override uint KeyOf(StrengthenMaterial row) { return row.ItemID; }

        /// <summary>
        /// Returns null when no loaded row has this ItemID.
        /// </summary>
        public StrengthenMaterial GetRecordByKey(uint key1) { return Find(key1); }
    }
}
