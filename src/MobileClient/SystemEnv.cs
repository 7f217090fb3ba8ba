/*
 * Lazily created single holder that maps each manager type to one instance. Init registers a
 * TableManager rooted at DataPath, and GetManager<TableManager>() hands it back.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MobileClient
{
    /// <summary>
    /// Holds the client's managers; the data tables are read from the Data folder beside the program.
    /// </summary>
    public class SystemEnv
    {
        private static SystemEnv s_instance;
        private Dictionary<Type, object> m_managers = new Dictionary<Type, object>();

        public string DataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");

        public static SystemEnv GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new SystemEnv();
            }
            return s_instance;
        }

        public bool Init()
        {
            // Repeated Init calls keep the first TableManager, even if DataPath has changed since.
            if (!m_managers.ContainsKey(typeof(TableManager)))
            {
                m_managers[typeof(TableManager)] = new TableManager(DataPath);
            }
            // The manager is registered even when the folder is missing; the result only reports
            // whether the folder exists.
            return Directory.Exists(DataPath);
        }

        public T GetManager<T>() where T : class
        {
            object manager;
            m_managers.TryGetValue(typeof(T), out manager);
            return manager as T;
        }
    }
}
