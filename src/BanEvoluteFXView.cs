using UnityEngine;

/// <summary>
/// Shows the weapon an evolution produced; the OK button answers yes.
/// </summary>
public class BanEvoluteFXView : MonoBehaviour {
	public delegate void YesDelegate();

	public event YesDelegate myYesDelegate;

	public WeaponListCell weaponIcon;
	public DynamicImage texture_WeaponName;

	public void Read(int weaponID) {
		weaponIcon.SetDataById(weaponID, 0);
		texture_WeaponName.SetSprite(BanDataManager.Instance.GetItem(weaponID).NamePictrue);
	}

	public void BtnOK() {
		if(myYesDelegate != null)
			myYesDelegate();
	}
}
