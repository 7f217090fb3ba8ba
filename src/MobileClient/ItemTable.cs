/*
 * Loads Item rows from XML, each with a uint ItemID, a byte Type and four strings: Name,
 * PictrueID, Description and NamePictrue. ItemTable runs every load through __Load, which appends
 * rows in document order and indexes them by ItemID. Its getters return null for an unknown ID or
 * an index past the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace MobileClient
{
    public class Item
    {
        public uint ItemID;
        
        public byte Type;
        
        public string Name;
        
        /// <summary>
        /// Kept as a string rather than a number, so leading zeros or non-digit text in the XML
        /// survive unchanged.
        /// </summary>
        public string PictrueID;
        
        public string Description;
        
        public string NamePictrue;
    }

    public class ItemTable : IBaseTable
    {
        private string m_strFileName = string.Empty;
		private Dictionary<uint, Item> m_mapKeyValues = new Dictionary<uint, Item>();
		private ArrayList m_vecData = new ArrayList();
		//³õÊ¼»¯
		public ItemTable()
		{
			m_strFileName = string.Empty;
		}
		//¶ÁÈ¡×Ö¶Î£¨ÓÃÓÚ¶ÁÈ¡Xml¡££¬Êý¾Ýº£Á¿¹ý´óÊ±²»ÒªÊ¹ÓÃ£©
		private bool __Load( XmlDocument xmlDoc ) {
			XmlNodeList nodes = xmlDoc.SelectNodes("/ItemTable/Item");
			if( nodes == null ) {
				return false;	
			}
			foreach( XmlNode node in nodes ) {
				Item Instance = new Item();
				Instance.ItemID = Convert.ToUInt32( node.Attributes["ItemID"].Value );
				Instance.Type = Convert.ToByte( node.Attributes["Type"].Value );
				// Convert.ToString returns the attribute text as is, so an empty Name is accepted,
				// while a missing attribute throws.
				Instance.Name = Convert.ToString( node.Attributes["Name"].Value );
				Instance.PictrueID = Convert.ToString( node.Attributes["PictrueID"].Value );
				Instance.Description = Convert.ToString( node.Attributes["Description"].Value );
				Instance.NamePictrue = Convert.ToString( node.Attributes["NamePictrue"].Value );
				m_vecData.Add( Instance );
				
			m_mapKeyValues[ Instance.ItemID ] = Instance;
			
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
			// ClearData runs before the reload so rows are not doubled. Without it, each ReLoad
			// would append a second copy of every row.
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
		public Item GetRecordByIndex(uint nIndex)
		{
			if(nIndex >= m_vecData.Count) {
				return null;
			}
			return (Item)m_vecData[(int)nIndex];
		}
    
		/// <summary>
		/// A missing ItemID yields null, so the result needs a null check before the Item is used.
		/// </summary>
		public Item GetRecordByKey(uint key1)
		{
		    if( m_mapKeyValues.ContainsKey( key1 ) ) {
		        return ( Item )m_mapKeyValues[ key1 ];
		    }
		    return null;
		}
    }
}
