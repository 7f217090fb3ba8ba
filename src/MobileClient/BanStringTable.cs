/*
 * Loads BanString records, each with an id and content, from XML given as a file path or a byte
 * buffer. Every load goes through __Load, which keeps records in document order and in an id-keyed
 * dictionary. Load appends to what is already held; only ReLoad clears first. The getters return
 * null rather than throwing when a record is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace MobileClient
{
    public class BanStringTable : IBaseTable
    {
        private string m_strFileName = string.Empty;
		/// <summary>
		/// Holds one entry per id. When two nodes share an id, the later one wins here, while
		/// m_vecData keeps both.
		/// </summary>
		private Dictionary<int, BanString> m_mapKeyValues = new Dictionary<int, BanString>();
		private ArrayList m_vecData = new ArrayList();
		//³õÊ¼»¯
		public BanStringTable()
		{
			m_strFileName = string.Empty;
		}
		//¶ÁÈ¡×Ö¶Î£¨ÓÃÓÚ¶ÁÈ¡Xml¡££¬Êý¾Ýº£Á¿¹ý´óÊ±²»ÒªÊ¹ÓÃ£©
		private bool __Load( XmlDocument xmlDoc ) {
			XmlNodeList nodes = xmlDoc.SelectNodes("/BanStringTable/BanString");
			if( nodes == null ) {
				return false;	
			}
			foreach( XmlNode node in nodes ) {
				BanString Instance = new BanString();
				Instance.id = Convert.ToInt32( node.Attributes["id"].Value );
				Instance.content = Convert.ToString( node.Attributes["content"].Value );
				m_vecData.Add( Instance );
				
			m_mapKeyValues[ Instance.id ] = Instance;
			
				}
			return true;
		}
		//¼ÓÔØ±í¸ñ£¬³É¹¦·µ»Øtrue£¬Ê§°Ü·µ»Øfalse
		public bool Load(string strPath)
		{
			// A missing file returns false and leaves the remembered path unchanged. An existing
			// file is remembered before parsing, so ReLoad retries it even if XmlDocument.Load
			// throws on bad XML.
			if(!File.Exists(strPath)) {
				return false;
			}
			m_strFileName = strPath;
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load( strPath );
			return __Load( xmlDoc );
		}

        /// <summary>
        /// Does not record a path. A later ReLoad therefore uses the last file loaded by path, or
        /// returns false if there was none.
        /// </summary>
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
		public BanString GetRecordByIndex(uint nIndex)
		{
			if(nIndex >= m_vecData.Count) {
				return null;
			}
			return (BanString)m_vecData[(int)nIndex];
		}
    
		public BanString GetRecordByKey(int key1)
		{
		    if( m_mapKeyValues.ContainsKey( key1 ) ) {
		        return ( BanString )m_mapKeyValues[ key1 ];
		    }
		    return null;
		}
    }
}
