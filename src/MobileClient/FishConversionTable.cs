/*
 * Loads FishConversion rows from XML, each with a uint ID, a NeedFish amount, a description and
 * two byte settings, AllowDuplicate and LimitNum. FishConversionTable builds them through __Load
 * from a file or a byte buffer. It keeps them in insertion order in a list and in an ID-keyed
 * dictionary, and returns null for unknown IDs or out-of-range indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace MobileClient
{
    public class FishConversion
    {
        public uint ID;
        
        public uint NeedFish;
        
        public string Description;

        /// <summary>
        /// AllowDuplicate and LimitNum are raw bytes from the XML that this file never interprets.
        /// A value above 255 makes Convert.ToByte throw OverflowException during load.
        /// </summary>
        public byte AllowDuplicate;

        public byte LimitNum;
    }

    public class FishConversionTable : IBaseTable
    {
        private string m_strFileName = string.Empty;
		private Dictionary<uint, FishConversion> m_mapKeyValues = new Dictionary<uint, FishConversion>();
		private ArrayList m_vecData = new ArrayList();
		//³õÊ¼»¯
		public FishConversionTable()
		{
			m_strFileName = string.Empty;
		}
		//¶ÁÈ¡×Ö¶Î£¨ÓÃÓÚ¶ÁÈ¡Xml¡££¬Êý¾Ýº£Á¿¹ý´óÊ±²»ÒªÊ¹ÓÃ£©
		private bool __Load( XmlDocument xmlDoc ) {
			XmlNodeList nodes = xmlDoc.SelectNodes("/FishConversionTable/FishConversion");
			if( nodes == null ) {
				return false;	
			}
			foreach( XmlNode node in nodes ) {
				FishConversion Instance = new FishConversion();
				// Negative text such as "-1" throws OverflowException here rather than wrapping to
				// a large unsigned value.
				Instance.ID = Convert.ToUInt32( node.Attributes["ID"].Value );
				Instance.NeedFish = Convert.ToUInt32( node.Attributes["NeedFish"].Value );
				Instance.Description = Convert.ToString( node.Attributes["Description"].Value );
				Instance.AllowDuplicate = Convert.ToByte(node.Attributes["AllowDuplicate"].Value);
                Instance.LimitNum = Convert.ToByte(node.Attributes["LimitNum"].Value);
				m_vecData.Add( Instance );
				
			m_mapKeyValues[ Instance.ID ] = Instance;
			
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

        /// <summary>
        /// Leaves the stored path untouched, so ReLoad after only buffer loads returns false.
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
		public FishConversion GetRecordByIndex(uint nIndex)
		{
			if(nIndex >= m_vecData.Count) {
				return null;
			}
			return (FishConversion)m_vecData[(int)nIndex];
		}
    
		public FishConversion GetRecordByKey(uint key1)
		{
		    if( m_mapKeyValues.ContainsKey( key1 ) ) {
		        return ( FishConversion )m_mapKeyValues[ key1 ];
		    }
		    return null;
		}
    }
}
