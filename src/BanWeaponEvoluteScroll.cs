/*
 * Scroll list for the evolution screen: it forwards taps and holds to the active BanWeaponEvolute
 * and fills weapon icons from that screen's list_Weapon.
 */
using UnityEngine;
using System.Collections.Generic;

public class BanWeaponEvoluteScroll : ScrollSystem {
    public override void OnTap(int index) {
        BanWeaponEvolute.Instance.OnTap(index);
    }

    public override void OnHold(int index) {
        BanWeaponEvolute.Instance.OnHold(index);
    }

    public override void OnReadIcon(BanWeaponIcon icon, BanWeapon weapon) {
        // The icon receives evoluteInfo, so ready weapons (recoded to 5) can be drawn differently.
        icon.Read(weapon,false,false,weapon.evoluteInfo,true, weapon.owner,false,false);
        icon.transform.localScale = prefab_Cube.transform.localScale;
    }

    /// <summary>
    /// Fills cells only when cell reuse is on, creating up to i_MaxCount icons from the prefab
    /// where none exist yet, then recalculates the scroll limit.
    /// </summary>
    public void Read() {
        scrollList.OnInit();
        scrollList.AllReset();
        List<BanWeapon> list = BanWeaponEvolute.Instance.list_Weapon;
        if (BanUIController.Instance.b_ReuseCell) {
            scrollList.SetData(list);
            for (int i = 0; i < scrollList.i_MaxCount && i < list.Count; ++i) {
                BanWeaponIcon banWeaponIcon = scrollList.GetWeaponIcon(i);
                if (banWeaponIcon == null) {
                    GameObject go = Instantiate(prefab_Cube) as GameObject;
                    go.transform.position = scrollList.GetPos(i);
                    banWeaponIcon = go.GetComponent<BanWeaponIcon>();
                    scrollList.AddScrollItem(banWeaponIcon);
                }
                BanWeapon data = list[i];
                this.OnReadIcon(banWeaponIcon, data);
            }
            scrollList.CalculateMaxOffset2();
        }
    }
}
