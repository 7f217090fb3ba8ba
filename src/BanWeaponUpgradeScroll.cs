/*
 * Fills the weapon-upgrade scroll list from BanWeaponUpgrade's weapon list and forwards taps and
 * holds to that singleton, ignoring input while its animation flag is set. Read resets the list,
 * reuses or creates icons for visible slots, then, during the new-weapon guide at step 5, points
 * the guide at one icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class BanWeaponUpgradeScroll : ScrollSystem 
{
	public Transform TrBlack;
	public override void OnTap(int index)
	{
		if(BanWeaponUpgrade.Instance.b_InAnim)
			return;
		BanWeaponUpgrade.Instance.OnTap(index);
	}
	
	
	public override void OnHold(int index)
	{
		if(BanWeaponUpgrade.Instance.b_InAnim)
			return;
		BanWeaponUpgrade.Instance.OnHold(index);
	}
	
	public override void OnReadIcon(BanWeaponIcon icon, BanWeapon weapon)
	{
		icon.Read(weapon, true, false, 0, true, weapon.owner, true, false);
		// Icons take the prefab's scale.
		icon.transform.localScale = prefab_Cube.transform.localScale;
	}
	
	public void Read()
	{
		scrollList.OnInit();
		scrollList.AllReset();
		List<BanWeapon> list = BanWeaponUpgrade.Instance.list_Weapon;
		if(BanUIController.Instance.b_ReuseCell)
		{
			scrollList.SetData(list);
			// Bounded by both capacity and data, e.g. capacity 6 with 10 weapons fills 6 icons.
			for(int i = 0; i < scrollList.i_MaxCount && i < list.Count; ++i)
			{
				BanWeaponIcon wi = scrollList.GetWeaponIcon(i);
				GameObject obj;
				// Null means no cell exists yet at this slot, so one is created at the slot's
				// position.
				if (wi == null)
				{
					obj = (GameObject)Instantiate(prefab_Cube);
					
					obj.transform.position = scrollList.GetPos(i);
					wi = obj.GetComponent<BanWeaponIcon>();
					scrollList.AddScrollItem(wi);
				}
				
				BanWeapon weapon = list[i];
				OnReadIcon(wi, weapon);
			}
			scrollList.CalculateMaxOffset2();
		}
		if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
		{
			// Any guide step other than 5 ends Read here.
			if (CSNinja.singleNinja.theNewWeaponGuide.GetComponent<CSWeaponGuide>().step != 5)
			{
				return;
			}
			
			if (TrBlack != null)
				TrBlack.gameObject.SetActive(true);
			int num = scrollList.list_ScrollItem.FindIndex((BanWeaponIcon x) => x.referWeapon.weaponPictureID == "201");
			Debug.LogError(num);
			// Without a matching icon the guide falls back to the first list item.
			if (num == -1)
			{
				num = 0;
			}
			
			CSNinja.singleNinja.ShowNewWeaponGuide(scrollList.list_ScrollItem[num].transform, 5);
		}

	}
}
