using UnityEngine;
using System.Collections.Generic;             // Dictionary<K,V>
using System.Linq;                            // Enumerable.Select()

public partial class CSLevelData
{
    /// <summary>
    /// Starts null; this file never assigns it, so callers must handle null.
    /// </summary>
    private static CSLevelData _instance = null;
}
