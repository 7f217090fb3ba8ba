/*
 * Reads per-Level rows from XML into DragonUsed objects: Gigot and Milk counts for slots 1, 2, 3
 * and 5, and a single Feather count for slot 4. DragonUsedTable parses a file or a byte buffer
 * through one shared routine. It keeps rows in document order and in a dictionary keyed by Level,
 * and answers lookups with null when nothing matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace MobileClient
{
    public class DragonUsed
    {
        public byte Level;
        
        public int Gigot_1;
        
        public int Milk_1;
        
        public int Gigot_2;
        
        public int Milk_2;
        
        public int Gigot_3;
        
        public int Milk_3;
        
        /// <summary>
        /// Slot 4 has a Feather value and no Gigot or Milk value. The loader reads exactly these
        /// nine attributes plus Level.
        /// </summary>
        public int Feather_4;
        
        public int Gigot_5;
        
        public int Milk_5;
    }

    public class DragonUsedTable : IBaseTable
    {
        private string m_strFileName = string.Empty;
		private Dictionary<byte, DragonUsed> m_mapKeyValues = new Dictionary<byte, DragonUsed>();
		private ArrayList m_vecData = new ArrayList();
		//³õÊ¼»¯
		public DragonUsedTable()
		{
			m_strFileName = string.Empty;
		}
		//¶ÁÈ¡×Ö¶Î£¨ÓÃÓÚ¶ÁÈ¡Xml¡££¬Êý¾Ýº£Á¿¹ý´óÊ±²»ÒªÊ¹ÓÃ£©
		private bool __Load( XmlDocument xmlDoc ) {
			// The XPath is absolute, so nodes under any other root element name are ignored and
			// yield no rows.
			XmlNodeList nodes = xmlDoc.SelectNodes("/DragonUsedTable/DragonUsed");
			if( nodes == null ) {
				return false;	
			}
			foreach( XmlNode node in nodes ) {
				DragonUsed Instance = new DragonUsed();
				Instance.Level = Convert.ToByte( node.Attributes["Level"].Value );
				Instance.Gigot_1 = Convert.ToInt32( node.Attributes["Gigot_1"].Value );
				Instance.Milk_1 = Convert.ToInt32( node.Attributes["Milk_1"].Value );
				Instance.Gigot_2 = Convert.ToInt32( node.Attributes["Gigot_2"].Value );
				Instance.Milk_2 = Convert.ToInt32( node.Attributes["Milk_2"].Value );
				Instance.Gigot_3 = Convert.ToInt32( node.Attributes["Gigot_3"].Value );
				Instance.Milk_3 = Convert.ToInt32( node.Attributes["Milk_3"].Value );
				Instance.Feather_4 = Convert.ToInt32( node.Attributes["Feather_4"].Value );
				Instance.Gigot_5 = Convert.ToInt32( node.Attributes["Gigot_5"].Value );
				Instance.Milk_5 = Convert.ToInt32( node.Attributes["Milk_5"].Value );
				m_vecData.Add( Instance );
				
			// Runs after the list append. If two rows share a Level, GetRecordByKey returns the
			// later one, while index access still reaches both.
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
			// Needs an earlier path-based Load. If the file was deleted since, ClearData has
			// already run, so the table ends up empty and the call returns false.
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
		public DragonUsed GetRecordByIndex(uint nIndex)
		{
			if(nIndex >= m_vecData.Count) {
				return null;
			}
			return (DragonUsed)m_vecData[(int)nIndex];
		}
    
		public DragonUsed GetRecordByKey(byte key1)
		{
		    if( m_mapKeyValues.ContainsKey( key1 ) ) {
		        return ( DragonUsed )m_mapKeyValues[ key1 ];
		    }
		    return null;
		}
    }
}
