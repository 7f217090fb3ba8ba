/*
 * Generic base for tables loaded from XML. The load methods parse a document, __Load turns each
 * row node into a TRow by reflection, and the rows are kept both in file order and in a map built
 * with KeyOf. Subclasses only supply KeyOf and typed lookups over Find.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace MobileClient
{
    /// <summary>
    /// Rows are the /&lt;Table&gt;/&lt;Row&gt; nodes; each attribute fills the row field of the same name.
    /// </summary>
    public abstract class XmlTable<TKey, TRow> : IBaseTable where TRow : class, new()
    {
        private string m_strFileName = string.Empty;
        private Dictionary<TKey, TRow> m_mapKeyValues = new Dictionary<TKey, TRow>();
        private List<TRow> m_vecData = new List<TRow>();

        protected abstract TKey KeyOf(TRow row);

        private bool __Load(XmlDocument xmlDoc)
        {
            // For SkillTable the path is /SkillTable/Skill, so the root element must match the
            // table class name.
            XmlNodeList nodes = xmlDoc.SelectNodes("/" + GetType().Name + "/" + typeof(TRow).Name);
            if (nodes == null)
            {
                return false;
            }
            foreach (XmlNode node in nodes)
            {
                TRow row = new TRow();
                foreach (FieldInfo field in typeof(TRow).GetFields())
                {
                    // Every public field must appear as an attribute; a missing one yields a null
                    // attribute and throws. Values are parsed with the invariant culture, so
                    // decimals such as 0.5 use a dot.
                    field.SetValue(row, Convert.ChangeType(node.Attributes[field.Name].Value, field.FieldType, CultureInfo.InvariantCulture));
                }
                m_vecData.Add(row);
                m_mapKeyValues[KeyOf(row)] = row;
            }
            return true;
        }

        public bool Load(string strPath)
        {
            if (!File.Exists(strPath))
            {
                return false;
            }
            m_strFileName = strPath;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(strPath);
            // Loading again without ClearData appends the new rows to those already held.
            return __Load(xmlDoc);
        }

        public bool Load(byte[] buf)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(new MemoryStream(buf));
            return __Load(xmlDoc);
        }

        public bool ReLoad()
        {
            // Only a path load sets m_strFileName, so after buffer-only loads ReLoad returns false
            // and keeps the current data.
            return m_strFileName != string.Empty && ClearData() && Load(m_strFileName);
        }

        public bool ClearData()
        {
            m_vecData.Clear();
            m_mapKeyValues.Clear();
            return true;
        }

        public uint GetRecordsCount()
        {
            return (uint)m_vecData.Count;
        }

        public TRow GetRecordByIndex(uint nIndex)
        {
            return nIndex < m_vecData.Count ? m_vecData[(int)nIndex] : null;
        }

        protected TRow Find(TKey key)
        {
            TRow row;
            m_mapKeyValues.TryGetValue(key, out row);
            return row;
        }
    }
}
