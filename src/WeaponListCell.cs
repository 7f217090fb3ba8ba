using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Icon for one weapon or material, in a WeaponList or standing alone (material slots, info
/// views). A cell inside a list links itself to its weapon as banWeaponIcon, so the weapon's
/// Select methods reach it.
/// </summary>
public class WeaponListCell : UICell<WeaponListCell, WeaponListData> {
	public GameObject go_CurSelect;
	public GameObject go_Shield;
	public DynamicImage texture_Weapon;
	public Text text_Level;
	public Text text_Exp;
	public Text text_Info;
	public CSWeaponStars stars;
	public DynamicImage sprite_RoleHead;
	public Image sprite_Property;
	public uGUISpriteLibrary propertyLibrary;
	public Color color_MaterialNotEnough;
	public Color color_MaterialCount;

	public BanWeapon referWeapon;
	[HideInInspector]
	public int tempWeaponID = -1;

	public void SetData(WeaponListData data) {
		Initialize(_list, data);
		Refresh();
	}

	// Table-only view of a weapon id, with no BanWeapon behind it.
	public void SetDataById(int weaponID, int info) {
		tempWeaponID = weaponID;
		referWeapon = null;
		texture_Weapon.SetSprite(BanDataManager.Instance.GetItem(weaponID).PictrueID);
		InfoAndStar(BanDataManager.Instance.GetWeapon(weaponID).Star, info);
		go_CurSelect.SetActive(false);
		text_Level.gameObject.SetActive(false);
		sprite_RoleHead.gameObject.SetActive(false);
		sprite_Property.gameObject.SetActive(false);
	}

	public void SetSelectedAndInactiveState(bool selected, bool inactive) {
		Selected = selected;
		go_CurSelect.SetActive(selected);
		go_Shield.SetActive(inactive);
	}

	public void ClickCell() {
		if(_list != null)
			((WeaponList)_list).Tap(DataIndex);
	}

	protected override void _Refresh() {
		if(Data == null)
			return;
		BanWeapon weapon = Data.weapon;
		tempWeaponID = -1;
		if(_list != null) {
			if(referWeapon != null && referWeapon.banWeaponIcon == this)
				referWeapon.banWeaponIcon = null;
			weapon.banWeaponIcon = this;
		}
		referWeapon = weapon;
		bool material = BanTools.IsMaterial(weapon.weaponID);

		texture_Weapon.SetSprite(weapon.weaponPictureID);
		text_Level.gameObject.SetActive(!material);
		text_Level.text = "Lv." + weapon.curLevel;
		text_Exp.gameObject.SetActive(Data.showExp);
		if(Data.showExp)
			text_Exp.text = BanWeaponUpgrade.Instance.CalculateWeaponEatExp(weapon) + BanStringController.Instance.GetString(1);
		InfoAndStar(material ? 0 : weapon.star, Data.info);
		// Materials show how many are owned, unless shown alone.
		if(material) {
			text_Info.gameObject.SetActive(!Data.single);
			text_Info.color = weapon.owner <= 0 ? color_MaterialNotEnough : color_MaterialCount;
			text_Info.text = "x" + weapon.owner;
		}
		sprite_RoleHead.gameObject.SetActive(!material && BanTools.HasOwner(Data.owner));
		if(sprite_RoleHead.gameObject.activeSelf)
			sprite_RoleHead.SetSprite(PublicHolder.Instance.GlobalData.NinjaList[Data.owner].Suffix);
		sprite_Property.gameObject.SetActive(Data.showProperty && weapon.protertyIndex >= 0);
		if(sprite_Property.gameObject.activeSelf)
			sprite_Property.sprite = propertyLibrary.GetSpriteByID(weapon.protertyIndex.ToString());
		// flagState: 1 weapon picked, 2 material picked, 3 shielded.
		SetSelectedAndInactiveState(Selected || weapon.flagState == 1 || weapon.flagState == 2, weapon.flagState == 3);
	}

	// info 1 and 4 hide the stars; 1 says the material is missing, 2, 3 and 5 put a status line
	// in text_Exp.
	private void InfoAndStar(int star, int info) {
		stars.gameObject.SetActive(star > 0 && info != 1 && info != 4);
		if(stars.gameObject.activeSelf)
			stars.ShowWeaponStars(star);
		text_Info.gameObject.SetActive(info == 1);
		if(info == 1) {
			text_Info.color = color_MaterialNotEnough;
			text_Info.text = BanStringController.Instance.GetString(2);
		} else if(info == 2 || info == 3 || info == 5) {
			text_Exp.gameObject.SetActive(true);
			text_Exp.color = info == 5 ? Color.green : Color.red;
			text_Exp.text = BanStringController.Instance.GetString(info == 2 ? 3 : (info == 3 ? 2 : 16));
		} else if(info == 4) {
			text_Exp.gameObject.SetActive(false);
		}
	}
}
