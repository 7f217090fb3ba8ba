/*
 * Drives a scroll list of weapon icons, forwards taps and holds to BanAllWeapon.Instance and
 * builds the icons from a list of BanWeapon. Both kinds of input are ignored while the new-weapon
 * guide is on and the title's level index is 2 or more. Read rebuilds the list in one of two
 * modes, chosen by BanUIController.Instance.b_ReuseCell.
 */
using System.Collections.Generic;
using UnityEngine;

public class BanAllWeaponScroll : ScrollSystem
{
    public override void OnTap(int index)
    {
        if (PublicHolder.Instance.GlobalData.isNewWeaponGuide 
            && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
        {
            return;
        }
        BanAllWeapon.Instance.OnTap(index); 
    }

    public override void OnHold(int index)
    {
        if (PublicHolder.Instance.GlobalData.isNewWeaponGuide 
            && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
        {
            return;
        }
        BanAllWeapon.Instance.OnHold(index); 
    }

    public override void OnReadIcon(BanWeaponIcon icon, BanWeapon weapon)
    {
        icon.Read(weapon, false, false, 0, true, weapon.owner, true, false);
        // Each icon takes the prefab's scale, so reused and new cells match.
        icon.transform.localScale = this.prefab_Cube.transform.localScale;
    }

    public void Read(List<BanWeapon> list = null)
    {
        scrollList.OnInit();
        scrollList.AllReset();
        // list must be non-null, because its Count is read here before any other use.
        PublicHolder.Instance.GlobalData.Logger(" read ban weapon and count is " + list.Count.ToString(), false);
        if (BanUIController.Instance.b_ReuseCell)
        {
            // Reuse mode fills at most i_MaxCount cells, so 41 weapons with an i_MaxCount of 12
            // give 12 icons. Existing icons are reused, and only missing ones are instantiated.
            scrollList.SetData(list);
            for (int i = 0; i < scrollList.i_MaxCount && i < list.Count; i++)
            {
                BanWeaponIcon script_Cube = scrollList.GetWeaponIcon(i);
                if (script_Cube == null )
                {
                    GameObject obj = GameObject.Instantiate(prefab_Cube) as GameObject;
                    obj.transform.position = scrollList.GetPos(i);
                    script_Cube = obj.GetComponent<BanWeaponIcon>();
                    scrollList.AddScrollItem(script_Cube);
                }
                BanWeapon d = list[i];
                OnReadIcon(script_Cube, d); // then read
            }
            scrollList.CalculateMaxOffset2();
        }
        else
        {
            // Without reuse, one icon is instantiated per weapon and read directly, with a
            // different flag from OnReadIcon and without copying the prefab scale.
            for (int i = 0; i < list.Count; i++)
            {
                BanWeapon d = list[i];
                GameObject obj = GameObject.Instantiate(prefab_Cube) as GameObject;
                obj.transform.position = scrollList.GetPos(i);
                BanWeaponIcon w = obj.GetComponent<BanWeaponIcon>();
                w.Read(d, false, false, 0, true, d.owner, false, false);
                scrollList.AddScrollItem(w);
            }
            scrollList.CalculateMaxOffset2();
        }

    }
}
