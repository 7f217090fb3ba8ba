/*
 * Lazily loads and caches one table object per table type, reading its XML file from the folder
 * given at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MobileClient
{
    public interface IBaseTable
    {
        bool Load(string strPath);
        bool Load(byte[] buf);
        bool ReLoad();
        bool ClearData();
    }

    /// <summary>
    /// Loads each table on first request from "&lt;TableClass&gt;.xml" in its folder; a missing file gives null.
    /// </summary>
    public class TableManager
    {
        private string m_strPath;
        private Dictionary<Type, IBaseTable> m_tables = new Dictionary<Type, IBaseTable>();

        public TableManager(string strPath)
        {
            m_strPath = strPath;
        }

        public T GetTable<T>() where T : class, IBaseTable, new()
        {
            IBaseTable table;
            // A failed load caches null under the type, so later calls return null without trying
            // the file again.
            if (!m_tables.TryGetValue(typeof(T), out table))
            {
                table = new T();
                // For example, GetTable<SkillTable>() reads SkillTable.xml inside the folder held
                // in m_strPath.
                if (!table.Load(Path.Combine(m_strPath, typeof(T).Name + ".xml")))
                {
                    table = null;
                }
                m_tables[typeof(T)] = table;
            }
            return table as T;
        }
    }
}
