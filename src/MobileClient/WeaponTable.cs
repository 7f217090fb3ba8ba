/*
 * Weapon rows read from XML and looked up by WeaponID.
 */
namespace MobileClient
{
    public class Weapon
    {
        public uint WeaponID;
        /// <summary>
        /// Star, MaxLevel, AdvancedUse_WeaponCount and Property are bytes, so attribute values
        /// above 255 stop the load with an overflow.
        /// </summary>
        public byte Star;
        public byte MaxLevel;
        public uint SkillID;
        public uint TargetWeaponID;
        public uint AdvancedUse_WeaponID;
        public byte AdvancedUse_WeaponCount;
        public uint AdvancedUse_renbi;
        public uint InitialExp;
        public byte Property;
        public string Description;
    }

    public class WeaponTable : XmlTable<uint, Weapon>
    {
        protected override uint KeyOf(Weapon row) { return row.WeaponID; }

        public Weapon GetRecordByKey(uint key1) { return Find(key1); }
    }
}
