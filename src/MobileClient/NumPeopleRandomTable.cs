/*
 * Loads NumPeopleRandom rows from XML, each keyed by a byte Time and holding two lower/upper uint
 * pairs. NumPeopleRandomTable reads a file or a byte buffer through __Load. It keeps rows in
 * document order and in a Time-keyed dictionary, and returns null for a missing Time or an
 * out-of-range index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace MobileClient
{
    public class NumPeopleRandom
    {
        public byte Time;
        
        /// <summary>
        /// The loader does not check that LowerLimit_1 is at most UpperLimit_1, nor the same for
        /// pair 2. Each value is stored as written.
        /// </summary>
        public uint LowerLimit_1;
        
        public uint UpperLimit_1;
        
        public uint LowerLimit_2;
        
        public uint UpperLimit_2;
    }

    public class NumPeopleRandomTable : IBaseTable
    {
        private string m_strFileName = string.Empty;
		private Dictionary<byte, NumPeopleRandom> m_mapKeyValues = new Dictionary<byte, NumPeopleRandom>();
		private ArrayList m_vecData = new ArrayList();
		//³õÊ¼»¯
		public NumPeopleRandomTable()
		{
			m_strFileName = string.Empty;
		}
		//¶ÁÈ¡×Ö¶Î£¨ÓÃÓÚ¶ÁÈ¡Xml¡££¬Êý¾Ýº£Á¿¹ý´óÊ±²»ÒªÊ¹ÓÃ£©
		private bool __Load( XmlDocument xmlDoc ) {
			XmlNodeList nodes = xmlDoc.SelectNodes("/NumPeopleRandomTable/NumPeopleRandom");
			if( nodes == null ) {
				return false;	
			}
			foreach( XmlNode node in nodes ) {
				NumPeopleRandom Instance = new NumPeopleRandom();
				// Time goes through Convert.ToByte, so a value like 300 throws OverflowException
				// and stops the load.
				Instance.Time = Convert.ToByte( node.Attributes["Time"].Value );
				Instance.LowerLimit_1 = Convert.ToUInt32( node.Attributes["LowerLimit_1"].Value );
				Instance.UpperLimit_1 = Convert.ToUInt32( node.Attributes["UpperLimit_1"].Value );
				Instance.LowerLimit_2 = Convert.ToUInt32( node.Attributes["LowerLimit_2"].Value );
				Instance.UpperLimit_2 = Convert.ToUInt32( node.Attributes["UpperLimit_2"].Value );
				m_vecData.Add( Instance );
				
			// A later row with the same Time replaces the earlier one for key lookups, but both
			// stay in the list.
			m_mapKeyValues[ Instance.Time ] = Instance;
			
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
		public NumPeopleRandom GetRecordByIndex(uint nIndex)
		{
			// Both sides widen to long before comparing, so the unsigned index and the int Count
			// compare correctly. With 5 rows, indexes 0–4 return a row and 5 returns null.
			if(nIndex >= m_vecData.Count) {
				return null;
			}
			return (NumPeopleRandom)m_vecData[(int)nIndex];
		}
    
		public NumPeopleRandom GetRecordByKey(byte key1)
		{
		    if( m_mapKeyValues.ContainsKey( key1 ) ) {
		        return ( NumPeopleRandom )m_mapKeyValues[ key1 ];
		    }
		    return null;
		}
    }
}
