/// <summary>
/// Weapon list of the weapon screens. A tapped cell is passed to the OnTap of the screen that
/// owns this list.
/// </summary>
public class WeaponList : UIList<WeaponListCell, WeaponListData> {
	public void Tap(int index) {
		if(BanWeaponUpgrade.Instance != null && BanWeaponUpgrade.Instance.weaponList == this) {
			if(!BanWeaponUpgrade.Instance.b_InAnim)
				BanWeaponUpgrade.Instance.OnTap(index);
		} else if(BanWeaponSystem.Instance != null && BanWeaponSystem.Instance.weaponList == this) {
			BanWeaponSystem.Instance.OnTap(index);
		} else if(BanAllWeapon.Instance != null && BanAllWeapon.Instance.weaponList == this) {
			BanAllWeapon.Instance.OnTap(index);
		}
	}
}
