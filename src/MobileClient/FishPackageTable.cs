/*
 * Loads FishPackage rows from XML, each pairing a byte PackageID with Use_gouyu and Get_Fish uint
 * amounts and a byte Duration. FishPackageTable parses a file path or a byte buffer through
 * __Load. It stores each row in document order and by PackageID, and its getters return null when
 * a row is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace MobileClient
{
    public class FishPackage
    {
        public byte PackageID;
        
        public uint Use_gouyu;
        
        public uint Get_Fish;
        
        public byte Duration;
    }

    public class FishPackageTable : IBaseTable
    {
        private string m_strFileName = string.Empty;
		/// <summary>
		/// Keyed by a byte, so at most 256 distinct packages can be reached by key. Further rows
		/// sharing a PackageID are reachable only by index.
		/// </summary>
		private Dictionary<byte, FishPackage> m_mapKeyValues = new Dictionary<byte, FishPackage>();
		private ArrayList m_vecData = new ArrayList();
		//³õÊ¼»¯
		public FishPackageTable()
		{
			m_strFileName = string.Empty;
		}
		//¶ÁÈ¡×Ö¶Î£¨ÓÃÓÚ¶ÁÈ¡Xml¡££¬Êý¾Ýº£Á¿¹ý´óÊ±²»ÒªÊ¹ÓÃ£©
		private bool __Load( XmlDocument xmlDoc ) {
			XmlNodeList nodes = xmlDoc.SelectNodes("/FishPackageTable/FishPackage");
			if( nodes == null ) {
				return false;	
			}
			foreach( XmlNode node in nodes ) {
				FishPackage Instance = new FishPackage();
				Instance.PackageID = Convert.ToByte( node.Attributes["PackageID"].Value );
				Instance.Use_gouyu = Convert.ToUInt32( node.Attributes["Use_gouyu"].Value );
				Instance.Get_Fish = Convert.ToUInt32( node.Attributes["Get_Fish"].Value );
				// Duration is also a byte, so any Duration above 255 makes the load throw
				// OverflowException.
				Instance.Duration = Convert.ToByte( node.Attributes["Duration"].Value );
				m_vecData.Add( Instance );
				
			m_mapKeyValues[ Instance.PackageID ] = Instance;
			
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

		/// <summary>
		/// Empties the list and the dictionary together and returns true in every case. It keeps
		/// the stored path, so ReLoad still works afterwards.
		/// </summary>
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
		public FishPackage GetRecordByIndex(uint nIndex)
		{
			if(nIndex >= m_vecData.Count) {
				return null;
			}
			return (FishPackage)m_vecData[(int)nIndex];
		}
    
		public FishPackage GetRecordByKey(byte key1)
		{
		    if( m_mapKeyValues.ContainsKey( key1 ) ) {
		        return ( FishPackage )m_mapKeyValues[ key1 ];
		    }
		    return null;
		}
    }
}
