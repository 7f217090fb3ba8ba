using UnityEngine;

/// <summary>Upgrade-tool pickup (tag item_upgradeTool); iToolTag is the treasure index 0 to 7 the ninja gets.</summary>
public class CSItem_useful : MonoBehaviour {
	public int iToolTag;
}
