/*
 * Weapon level experience rows keyed by Level. Because Level is a byte, values above 255 fail to
 * convert on load.
 */
namespace MobileClient
{
    public class WeaponExp
    {
        public byte Level;
        public int Exp;
        public int ExpSUM;
    }

    public class WeaponExpTable : XmlTable<byte, WeaponExp>
    {
        protected override byte KeyOf(WeaponExp row) { return row.Level; }

        public WeaponExp GetRecordByKey(byte key1) { return Find(key1); }
    }
}
