using UnityEngine;
using System.Collections.Generic;             // Dictionary<K,V>
using System.Linq;                            // Enumerable.Select()

public partial class CSLevelData
{
    /// <summary>
    /// Set by the constructor (CSLevelData.Loading.cs); null until one is made.
    /// </summary>
    private static CSLevelData _instance = null;
}
