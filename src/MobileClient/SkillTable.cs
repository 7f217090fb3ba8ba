/*
 * Skill rows read from XML through XmlTable and looked up by their SkillID.
 */
namespace MobileClient
{
    public class Skill
    {
        public short SkillID;
        public byte Type;
        public string SkillName;
        public byte SkillLevel;
        public float SkillTime;
        public float Count;
        public string Description;
        public string CountDescription;
        public uint MinSkillUsed;
    }

    public class SkillTable : XmlTable<short, Skill>
    {
        /// <summary>
        /// When several rows share a SkillID, the key lookup keeps only the last one.
        /// </summary>
        protected override short KeyOf(Skill row) { return row.SkillID; }

        public Skill GetRecordByKey(short key1) { return Find(key1); }
    }
}
