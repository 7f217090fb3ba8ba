/*
 * Defines DragonAddition, a row of five ScoreAdd/MoneyAdd integer pairs keyed by a byte Level, and
 * DragonAdditionTable, which fills such rows from XML in a file or a byte buffer. Each
 * DragonAddition node becomes one row, appended to an ordered list and stored in a Level-keyed
 * dictionary. Load calls add to what is held, and only ReLoad clears first. Lookups by index or by
 * Level return null when out of range or absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace MobileClient
{
    public class DragonAddition
    {
        /// <summary>
        /// Parsed with Convert.ToByte, so a Level outside 0–255 in the XML throws OverflowException
        /// during load.
        /// </summary>
        public byte Level;
        
        public int ScoreAdd_1;
        
        public int MoneyAdd_1;
        
        public int ScoreAdd_2;
        
        public int MoneyAdd_2;
        
        public int ScoreAdd_3;
        
        public int MoneyAdd_3;
        
        public int ScoreAdd_4;
        
        public int MoneyAdd_4;
        
        public int ScoreAdd_5;
        
        public int MoneyAdd_5;
    }

    public class DragonAdditionTable : IBaseTable
    {
        private string m_strFileName = string.Empty;
		/// <summary>
		/// A repeated Level overwrites the earlier row here while the list keeps both.
		/// GetRecordsCount can then exceed the number of distinct Levels.
		/// </summary>
		private Dictionary<byte, DragonAddition> m_mapKeyValues = new Dictionary<byte, DragonAddition>();
		private ArrayList m_vecData = new ArrayList();
		//³õÊ¼»¯
		public DragonAdditionTable()
		{
			m_strFileName = string.Empty;
		}
		//¶ÁÈ¡×Ö¶Î£¨ÓÃÓÚ¶ÁÈ¡Xml¡££¬Êý¾Ýº£Á¿¹ý´óÊ±²»ÒªÊ¹ÓÃ£©
		private bool __Load( XmlDocument xmlDoc ) {
			XmlNodeList nodes = xmlDoc.SelectNodes("/DragonAdditionTable/DragonAddition");
			if( nodes == null ) {
				return false;	
			}
			// Each attribute read expects the attribute to exist. If a node lacks one, the indexer
			// yields null and the .Value access throws, ending the load partway with earlier rows
			// already stored.
			foreach( XmlNode node in nodes ) {
				DragonAddition Instance = new DragonAddition();
				Instance.Level = Convert.ToByte( node.Attributes["Level"].Value );
				Instance.ScoreAdd_1 = Convert.ToInt32( node.Attributes["ScoreAdd_1"].Value );
				Instance.MoneyAdd_1 = Convert.ToInt32( node.Attributes["MoneyAdd_1"].Value );
				Instance.ScoreAdd_2 = Convert.ToInt32( node.Attributes["ScoreAdd_2"].Value );
				Instance.MoneyAdd_2 = Convert.ToInt32( node.Attributes["MoneyAdd_2"].Value );
				Instance.ScoreAdd_3 = Convert.ToInt32( node.Attributes["ScoreAdd_3"].Value );
				Instance.MoneyAdd_3 = Convert.ToInt32( node.Attributes["MoneyAdd_3"].Value );
				Instance.ScoreAdd_4 = Convert.ToInt32( node.Attributes["ScoreAdd_4"].Value );
				Instance.MoneyAdd_4 = Convert.ToInt32( node.Attributes["MoneyAdd_4"].Value );
				Instance.ScoreAdd_5 = Convert.ToInt32( node.Attributes["ScoreAdd_5"].Value );
				Instance.MoneyAdd_5 = Convert.ToInt32( node.Attributes["MoneyAdd_5"].Value );
				m_vecData.Add( Instance );
				
			m_mapKeyValues[ Instance.Level ] = Instance;
			
				}
			return true;
		}
		//¼ÓÔØ±í¸ñ£¬³É¹¦·µ»Øtrue£¬Ê§°Ü·µ»Øfalse
		public bool Load(string strPath)
		{
			if(!File.Exists(strPath)) {
				return false;
			}
			m_strFileName = strPath;
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load( strPath );
			return __Load( xmlDoc );
		}

        public bool Load(byte[] buf)
        {
            MemoryStream m = new MemoryStream( buf );
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load( m );
            return __Load( xmlDoc );
        }
		//reload
		public bool ReLoad()
		{
			if(m_strFileName == string.Empty) {
				return false;
			}
			ClearData();
			return Load(m_strFileName);
		}

		public bool ClearData()
		{
					m_vecData.Clear();
		m_mapKeyValues.Clear();
			return true;
		}
		//±í¸ñ¼ÇÂ¼ÊýÄ¿
		public uint GetRecordsCount()
		{
			return (uint)m_vecData.Count;
		}
		//°´Ë÷Òý»ñµÃ¼ÇÂ¼
		public DragonAddition GetRecordByIndex(uint nIndex)
		{
			// nIndex is unsigned, so there is no negative case. With 3 rows, any index of 3 or
			// more returns null.
			if(nIndex >= m_vecData.Count) {
				return null;
			}
			return (DragonAddition)m_vecData[(int)nIndex];
		}
    
		public DragonAddition GetRecordByKey(byte key1)
		{
		    if( m_mapKeyValues.ContainsKey( key1 ) ) {
		        return ( DragonAddition )m_mapKeyValues[ key1 ];
		    }
		    return null;
		}
    }
}
