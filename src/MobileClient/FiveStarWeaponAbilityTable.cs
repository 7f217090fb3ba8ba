/*
 * Loads FiveStarWeaponAbility rows from XML, each keyed by WeaponID with two ability strings and
 * two float figures. FiveStarWeaponAbilityTable fills an ordered list and a WeaponID dictionary
 * from a file or a byte buffer. Unlike the null-returning getters elsewhere, GetRecordByKey does
 * no presence check, so HasKey is the test to call before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

namespace MobileClient
{
    public class FiveStarWeaponAbility
    {
        public uint WeaponID;
        
        public string Ability_1;
        
        public string Ability_2;
        
        /// <summary>
        /// Stored as float, so decimal text such as 0.15 keeps only single precision, about 7
        /// significant digits.
        /// </summary>
        public float Figure_1;
        
        public float Figure_2;
    }

    public class FiveStarWeaponAbilityTable : IBaseTable
    {
        private string m_strFileName = string.Empty;
		private Dictionary<uint, FiveStarWeaponAbility> m_mapKeyValues = new Dictionary<uint, FiveStarWeaponAbility>();
		private ArrayList m_vecData = new ArrayList();
		//³õÊ¼»¯
		public FiveStarWeaponAbilityTable()
		{
			m_strFileName = string.Empty;
		}
		//¶ÁÈ¡×Ö¶Î£¨ÓÃÓÚ¶ÁÈ¡Xml¡££¬Êý¾Ýº£Á¿¹ý´óÊ±²»ÒªÊ¹ÓÃ£©
		private bool __Load( XmlDocument xmlDoc ) {
			// Returns true even when no node matches, which leaves the table empty.
			XmlNodeList nodes = xmlDoc.SelectNodes("/FiveStarWeaponAbilityTable/FiveStarWeaponAbility");
			if( nodes == null ) {
				return false;	
			}
			foreach( XmlNode node in nodes ) {
				FiveStarWeaponAbility Instance = new FiveStarWeaponAbility();
				Instance.WeaponID = Convert.ToUInt32( node.Attributes["WeaponID"].Value );
				Instance.Ability_1 = Convert.ToString( node.Attributes["Ability_1"].Value );
				Instance.Ability_2 = Convert.ToString( node.Attributes["Ability_2"].Value );
				// Figures are written with a dot decimal separator, so they are parsed with the
				// invariant culture regardless of the device locale.
				Instance.Figure_1 = float.Parse( node.Attributes["Figure_1"].Value, CultureInfo.InvariantCulture );
				Instance.Figure_2 = float.Parse( node.Attributes["Figure_2"].Value, CultureInfo.InvariantCulture );
				m_vecData.Add( Instance );
				
			m_mapKeyValues[ Instance.WeaponID ] = Instance;
			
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
        /// Buffer loads skip File.Exists and the stored path. Invalid XML in the buffer throws from
        /// XmlDocument.Load.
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
		public FiveStarWeaponAbility GetRecordByIndex(uint nIndex)
		{
			if(nIndex >= m_vecData.Count) {
				return null;
			}
			return (FiveStarWeaponAbility)m_vecData[(int)nIndex];
		}

        /// <summary>
        /// Takes an int while the dictionary key is uint. In the default unchecked context, a
        /// negative key such as -1 becomes 4294967295 and finds nothing unless a row has that
        /// WeaponID.
        /// </summary>
        public bool HasKey(int key)
        {
            FiveStarWeaponAbility fsa_info = null;
            if (m_mapKeyValues.TryGetValue((uint)key, out fsa_info))
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Reads the dictionary indexer directly, so an absent key throws KeyNotFoundException
		/// instead of returning null.
		/// </summary>
		public FiveStarWeaponAbility GetRecordByKey(uint key1)
		{
            return m_mapKeyValues[key1];
		}
    }
}
