/*
 * Fills one weapon or material icon from either an owned BanWeapon or a bare weapon ID.
 * Read(BanWeapon, ...) takes the material path (ReadMaterial) when BanTools.IsMaterial says so,
 * and otherwise runs ReadBase followed by the shared exp, star, owner, property and flag steps.
 * Each path loads the picture and sets its own scale and rotation. It then toggles the level, exp
 * and info texts, star renderers and overlays. referWeapon remembers the weapon currently shown.
 * For a main icon, the previous weapon's banWeaponIcon link is cleared before it is replaced.
 */
using UnityEngine;

public class BanWeaponIcon : MonoBehaviour {

	public GameObject go_CurSelect;

	public SpriteText text_Level;
	public BanResourceTexture texture_Weapon;
	public PackedSprite[] spriteStars;
	public SpriteText text_Exp;
	
	public GameObject go_Selected;
	public GameObject go_Shiled;
	
	//display list & info
	public BanWeapon referWeapon;
	public CCNumericSprite number_Add;
	public SpriteText text_Info;
	
	public GameObject go_LevelBG;
	public CSReuseablePicture sprite_RoleHead;
	public PackedSprite sprite_Property;
	public Color color_MaterialNotEnough;
	public Color color_MaterialCount;
	
	public const float f_Weapon_Scale_X = 0.186773f;
	public const float f_Weapon_Scale_Z = 0.37355f;
	public const float f_Material_Scale_X = 0.186773f;
	public const float f_Material_Scale_Z = 0.186773f;
	public const float f_Weapon_Rotate_X = 60.0f;
	public const float f_Material_Rotate_X = 90.0f;
	
	[HideInInspector]
	public int tempWeaponID = -1;
    
	/// <summary>
	/// The info code is handed to InfoAndStar. Materials take every flag through ReadMaterial,
	/// while weapons handle exp, stars, owner head, property and flagState below.
	/// </summary>
	public void Read(BanWeapon banWeapon, bool showExp, bool selected, int info, bool mainIcon, int role, bool showProperty, bool single = false) {
		
		tempWeaponID = -1;
		if(BanTools.IsMaterial(banWeapon.weaponID)) {
			ReadMaterial(banWeapon, showExp, selected, info, mainIcon, role, showProperty, single);
		}else {
			ReadBase(banWeapon, mainIcon);
			
			if(showExp) {
				SetExp(showExp, BanWeaponUpgrade.Instance.CalculateWeaponEatExp(banWeapon));
			}else {
				SetExp(false);
			}
			
			InfoAndStar(banWeapon.star, info);
			
			if(sprite_RoleHead != null) {
				// The owner head is shown only when HasOwner(role) holds. NinjaList[role].Suffix
				// picks which animation plays.
				if(!BanTools.HasOwner(role)) {
					sprite_RoleHead.gameObject.SetActive(false);
				}else {
					sprite_RoleHead.gameObject.SetActive(true);
					sprite_RoleHead.DoAnim(PublicHolder.Instance.GlobalData.NinjaList[role].Suffix, false);
				}
			}
			
			//property
			if(sprite_Property != null) {
				if(showProperty) {
					// A negative protertyIndex hides the property sprite. A valid index is also
					// stored as defaultAnim so the sprite falls back to it.
					if(banWeapon.protertyIndex >= 0) {
						sprite_Property.gameObject.SetActive(true);
						sprite_Property.defaultAnim = banWeapon.protertyIndex;
						sprite_Property.PlayAnim(banWeapon.protertyIndex);
					}else {
						sprite_Property.gameObject.SetActive(false);
					}
				}else {
					sprite_Property.gameObject.SetActive(false);
				}
			}
			
			// ReadBase has just hidden go_CurSelect, and this switch decides the final overlays.
			// States 1 and 2 both show the current-select mark, 3 shows the shield, and any other
			// value leaves both as they are.
			switch(banWeapon.flagState) {
			case 0:
				ShowCurSelectAndShield(false, false);
				break;
			case 1:
				ShowCurSelectAndShield(true, false);
				break;
			case 2:
				ShowCurSelectAndShield(true, false);
				break;
			case 3:
				ShowCurSelectAndShield(false, true);
				break;
			}
		}
	}
	
	/// <summary>
	/// Builds the icon from the weapon and item tables alone and clears referWeapon. The texture
	/// transform, exp text and shield are left untouched.
	/// </summary>
	public void Read(int weaponID, int info = 0) {
		tempWeaponID = weaponID;
		referWeapon = null;
		WeaponLocalizationWrapper weaponTable = BanDataManager.Instance.GetWeapon(weaponID);
		ItemLocalizationWrapper itemTable = BanDataManager.Instance.GetItem(weaponID);
		texture_Weapon.Load(itemTable.PictrueID);
		
		InfoAndStar(weaponTable.Star, info);
		
		go_CurSelect.SetActive(false);
		
		go_LevelBG.SetActive(false);
		text_Level.gameObject.SetActive(false);
		
		if(sprite_RoleHead != null)
			sprite_RoleHead.gameObject.SetActive(false);
		
		if(sprite_Property != null)
			sprite_Property.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Info codes: 0 shows stars with the info text hidden. 1 hides stars and shows string 2 in the
	/// not-enough color. 2 and 3 show stars plus a red exp-text message (strings 3 and 2). 4 hides
	/// stars and the exp text but leaves text_Info alone. 5 shows a green string 16. Any other code
	/// changes nothing.
	/// </summary>
	private void InfoAndStar(int star, int info) {
		if(info == 0) {
			SetStar(star);
			text_Info.gameObject.SetActive(false);
		}else if(info == 1) {
			SetStar(0);
			text_Info.gameObject.SetActive(true);
			text_Info.FontColor = color_MaterialNotEnough;
			text_Info.Text = BanStringController.Instance.GetString(2);
		}else if(info == 2) {
			SetStar(star);
			text_Info.gameObject.SetActive(false);
			text_Exp.gameObject.SetActive(true);
			text_Exp.FontColor = Color.red;
			text_Exp.Text = BanStringController.Instance.GetString(3);
		}else if(info == 3) {
			SetStar(star);
			text_Info.gameObject.SetActive(false);
			text_Exp.gameObject.SetActive(true);
			text_Exp.FontColor = Color.red;
			text_Exp.Text = BanStringController.Instance.GetString(2);
		}else if(info == 4) {
			SetStar(0);
			text_Exp.gameObject.SetActive(false);
		}else if(info == 5) {
			SetStar(star);
			text_Info.gameObject.SetActive(false);
			text_Exp.gameObject.SetActive(true);
			text_Exp.FontColor = Color.green;
			text_Exp.Text = BanStringController.Instance.GetString(16);
		}
	}
	
	private void ReadMaterial(BanWeapon banWeapon, bool showExp, bool selected, int info, bool mainIcon, int role, bool showProperty, bool single) {
		text_Level.gameObject.SetActive(false);
		go_LevelBG.SetActive(false);
        
		texture_Weapon.Load("" + banWeapon.weaponPictureID);
		// Materials use equal X and Z scale, giving a square picture. Weapons use a Z twice as
		// large.
		texture_Weapon.transform.localScale = new Vector3(f_Material_Scale_X, 1.0f, f_Material_Scale_Z);
        texture_Weapon.transform.localEulerAngles = new Vector3(f_Material_Rotate_X, -90.0f, f_Material_Rotate_X);
		
		if(go_CurSelect != null) {
			go_CurSelect.SetActive(selected);
		}
		
		// Clears the old weapon's back-link so it stops pointing at this icon. This happens only
		// when it is the main icon.
		if(mainIcon && referWeapon != null) {
			referWeapon.banWeaponIcon = null;
		}
		referWeapon = banWeapon;
		
		if(showExp) {
			SetExp(showExp, BanWeaponUpgrade.Instance.CalculateWeaponEatExp(banWeapon));
		}else {
			SetExp(false);
		}
		
		// Passing 0 stars hides every star sprite for materials while still applying the info
		// code. The lines below then override text_Info visibility.
		InfoAndStar(0, info);

		if(single) {
			text_Info.gameObject.SetActive(false);
		}else {
			text_Info.gameObject.SetActive(true);
			if(banWeapon.owner <= 0) {
				text_Info.FontColor = color_MaterialNotEnough;
			}else {
				text_Info.FontColor = color_MaterialCount;
			}
		
			// An owner count of 3 gives "x3" in the count color, while 0 gives "x0" in the
			// not-enough color.
			text_Info.Text = "x" + banWeapon.owner;
		}
		
		if(sprite_RoleHead != null) {
			sprite_RoleHead.gameObject.SetActive(false);
		}
		
		if(sprite_Property != null) {
			if(showProperty) {
				if(banWeapon.protertyIndex >= 0) {
					sprite_Property.gameObject.SetActive(true);
					sprite_Property.defaultAnim = banWeapon.protertyIndex;
					sprite_Property.PlayAnim(banWeapon.protertyIndex);
				}else {
					sprite_Property.gameObject.SetActive(false);
				}
			}else {
				sprite_Property.gameObject.SetActive(false);
			}
		}
		
		switch(banWeapon.flagState) {
		case 0:
			ShowCurSelectAndShield(false, false);
			break;
		case 1:
			ShowCurSelectAndShield(true, false);
			break;
		case 2:
			ShowCurSelectAndShield(true, false);
			break;
		case 3:
			ShowCurSelectAndShield(false, true);
			break;
		}
	}
	
	private void ReadBase(BanWeapon banWeapon, bool mainIcon = false) {
		text_Level.gameObject.SetActive(true);
		text_Level.Text = "Lv." + banWeapon.curLevel;
		
		go_LevelBG.SetActive(true);
		texture_Weapon.Load("" + banWeapon.weaponPictureID);
		
		texture_Weapon.transform.localScale = new Vector3(f_Weapon_Scale_X, 1.0f, f_Weapon_Scale_Z);
        // X uses the weapon tilt of 60 and Z reuses the material value of 90.
        texture_Weapon.transform.localEulerAngles = new Vector3(f_Weapon_Rotate_X, -90.0f, f_Material_Rotate_X);

		if(go_CurSelect != null) {
			go_CurSelect.SetActive(false);
		}
		
		if(mainIcon && referWeapon != null) {
			referWeapon.banWeaponIcon = null;
		}
		referWeapon = banWeapon;
	}
	
	/// <summary>
	/// Above 4 stars the extra is shown as "+n". For example, 6 gives 4 stars and "+2", 7 gives 5
	/// stars with no number, and 9 gives 5 stars and "+2". Counts above 9 only log, so starCount
	/// stays the raw count.
	/// </summary>
	private void SetStar(int count) {
		int starCount = count;
		if(count <= 4) {
			number_Add.gameObject.SetActive(false);
		}else if(count <= 6) {
			number_Add.gameObject.SetActive(true);
			number_Add.Text = "+" + (count - 4);
			starCount = 4;
		}else if(count == 7) {
			number_Add.gameObject.SetActive(false);
			starCount = 5;
		}else if(count <= 9) {
			number_Add.gameObject.SetActive(true);
			number_Add.Text = "+" + (count - 7);
			starCount = 5;
		}else {
			Debug.Log("can not come here");	
		}
		
		// Unused stars are hidden by disabling their renderer, so their objects stay active.
		for(int i = 0; i < spriteStars.Length; i++) {
			if(i < starCount) {
				spriteStars[i].GetComponent<Renderer>().enabled = true;
			}else {
				spriteStars[i].GetComponent<Renderer>().enabled = false;
			}
		}
	}
	
	private void SetExp(bool showExp, int exp = 0) {
		if(text_Exp != null) {
			if(showExp) {
				text_Exp.gameObject.SetActive(true);
				// The exp value is followed by localized string 1.
				text_Exp.Text = "" + exp + BanStringController.Instance.GetString(1);
			}else {
				text_Exp.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// The null checks let prefabs without a select mark or shield use this.
	/// </summary>
	public void ShowCurSelectAndShield(bool _isCurSelect, bool _isShield) {
		if(go_CurSelect != null) {
			go_CurSelect.SetActive(_isCurSelect);
		}
		
		if(go_Shiled != null) {
			go_Shiled.SetActive(_isShield);
		}
	}
}
