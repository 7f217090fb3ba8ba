/*
 * Fills a scrolling list with one icon per entry of BanWeaponSystem.Instance.list_Weapon and
 * forwards taps and holds on those icons to BanWeaponSystem. While the new-weapon guide flag is
 * set and the title's current level index is at least 2, input is ignored and TrBlack is shown.
 */
using UnityEngine;

public class BanWeaponSystemScroll : ScrollSystem
{
    public Transform TrBlack;

    public override void OnTap(int index)
    {
        // The same guard appears in OnHold and Read; while it holds, the tap never reaches
        // BanWeaponSystem.
        if(PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
        {
            return;
        }
        BanWeaponSystem.Instance.OnTap(index);
    }

    public override void OnHold(int index)
    {
        if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
        {
            return;
        }
        BanWeaponSystem.Instance.OnHold(index);
    }

    public override void OnReadIcon(BanWeaponIcon icon, BanWeapon weapon)
    {
        icon.Read(weapon, false, false, 0, true, weapon.owner, false, false);
        // Copies the prefab's scale onto the icon.
        icon.transform.localScale = prefab_Cube.transform.localScale;
    }


    public void Read()
    {
        scrollList.OnInit();
        scrollList.AllReset();
        var li = BanWeaponSystem.Instance.list_Weapon;
        PublicHolder.Instance.GlobalData.Logger(" read ban weapon and count is " + li.Count, false);
        if (BanUIController.Instance.b_ReuseCell)
        {
            scrollList.SetData(li);
            // Bounded by both limits, so 30 weapons with i_MaxCount 10 fill only cells 0 to 9
            // here.
            for (int i = 0; i < scrollList.i_MaxCount && i < li.Count; i++)
            {
                BanWeaponIcon icon = scrollList.GetWeaponIcon(i);

                // A null cell at this index gets a new instance placed at GetPos(i) and registered
                // before being filled.
                if (icon == null)
                {
                    GameObject obj = (GameObject)Instantiate(prefab_Cube);
                    obj.transform.position = scrollList.GetPos(i);
                    icon = obj.GetComponent<BanWeaponIcon>();
                    scrollList.AddScrollItem(icon);

                }
                BanWeapon weapon = li[i];
                OnReadIcon(icon, weapon);
            }
            scrollList.CalculateMaxOffset2();
        }
        else
        {
            for (int i = 0; i < li.Count; i++)
            {
                BanWeapon item = li [i];
                GameObject obj = (GameObject)Instantiate (prefab_Cube);
                obj.transform.position = scrollList.GetPos(i);
                BanWeaponIcon banWeapon = obj.GetComponent<BanWeaponIcon>();
                // Same arguments as OnReadIcon, but without copying the prefab's scale.
                banWeapon.Read (item, false, false, 0, true, item.owner, false, false);
                scrollList.AddScrollItem (banWeapon);
            }
            scrollList.CalculateMaxOffset2();
        }
        // Shows TrBlack under the same condition that blocks input.
        if (PublicHolder.Instance.GlobalData.isNewWeaponGuide&& PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
        {
            TrBlack.gameObject.SetActive(true);
        }
    }
}
