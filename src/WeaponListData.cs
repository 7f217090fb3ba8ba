/// <summary>
/// What a WeaponListCell shows for one weapon or material; owner is the ninja index holding it.
/// </summary>
public class WeaponListData {
	public BanWeapon weapon;
	public bool showExp;
	public bool selected;
	public bool showProperty;
	public bool single;
	public int info;
	public int owner;

	public WeaponListData(BanWeapon weapon, bool showExp, bool selected, bool showProperty, bool single, int info, int owner) {
		this.weapon = weapon;
		this.showExp = showExp;
		this.selected = selected;
		this.showProperty = showProperty;
		this.single = single;
		this.info = info;
		this.owner = owner;
	}
}
