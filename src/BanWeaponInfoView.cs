/*
 * Detail panel for one weapon, filled either from a table ID or from an owned BanWeapon. It shows
 * the description, icon, star bonus, name image and full evolution chain. While enabled, it hides
 * the Default layer from the UI camera and restores the saved culling mask on disable. Destory,
 * registered with the Android back-button handler, pops that event and asks the UI controller to
 * destroy the view. InUse reports whether _Instance is set, and OnDestroy clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

public class BanWeaponInfoView : MonoBehaviour {
	public static BanWeaponInfoView _Instance = null;
	
	//full name, use, detail & path
	public Text itemDescription;
	public Text itemOwnedStatus;
	public Text itemUpgradePath;
	public Text itemUpgradePathLabel;
	
	public WeaponListCell weaponIcon;
	public DynamicSpriteText weaponBonus;
	
	public DynamicImage texture_WeaponName;

	private int _cameraLayerMask;
    public static bool InUse()
    {
        return _Instance != null;
    }
	void OnEnable() {
        AndroidBackButtonHandler.Instance.AddEvent(Destory);
        // The mask is saved before it is changed so OnDisable can restore it exactly.
        _cameraLayerMask = UnityEngine.Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask;
        // Clears only the Default layer's bit. If Default is layer 0, bit 1 is removed.
        UnityEngine.Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask &= ~(1 << (LayerMask.NameToLayer("Default")));
    }

    void OnDisable()
    {
        UnityEngine.Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask = _cameraLayerMask;
    }

    public void Destory()
    {
        // Pops the most recent back-button event, which is expected to be the one added in
        // OnEnable.
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        BanUIController.Instance.DestroyWeaponInfoView();
    }
    void OnDestroy() {
		_Instance = null;
	}
	
	public void Read(int weaponID) {
		itemDescription.text = BanDataManager.Instance.GetItem(weaponID).Description;
		weaponIcon.SetDataById(weaponID, 0);
		ReadAdd(weaponID);
		itemOwnedStatus.text = BanStringController.Instance.GetString(12);
		itemUpgradePath.text = BanStringController.Instance.GetString(11);
		// Replaces the label text. The BanWeapon overload instead appends to whatever the label
		// already holds.
		itemUpgradePathLabel.text = Language.Get("MENUS_WEAPON_EVOLVE_INFO_UPGRADE_PATH_LABEL", "Game.unity") + GetWeaponEvolutePath(weaponID);
		
		ItemLocalizationWrapper itemTable = BanDataManager.Instance.GetItem(weaponID);
		texture_WeaponName.SetSprite(itemTable.NamePictrue);
	}
	public void Read(BanWeapon weapon) {
		itemDescription.text = weapon.weaponInfo;
		weaponIcon.SetData(new WeaponListData(weapon, false, false, false, false, 0, 0));
		weaponIcon.SetSelectedAndInactiveState(true, false);
		ReadAdd(weapon.weaponID);
		itemOwnedStatus.text = BanStringController.Instance.GetString(13);
		itemUpgradePath.gameObject.SetActive(false);
		itemUpgradePathLabel.text += GetWeaponEvolutePath(weapon.weaponID);
		texture_WeaponName.SetSprite(weapon.namePictureID);
	}

	/// <summary>
	/// Uses the same thresholds as the icon's star display but only shows the bonus number. For
	/// example, star 5 gives "+1", 8 gives "+1", and 4 or 7 hide it.
	/// </summary>
	public void ReadAdd(int weaponID) {
		int star = BanDataManager.Instance.GetWeapon(weaponID).Star;
		
		if(star <= 4) {
			weaponBonus.gameObject.SetActive(false);
		}else if(star <= 6) {
			weaponBonus.gameObject.SetActive(true);
			weaponBonus.SetText("+" + (star - 4));
			star = 4;
		}else if(star == 7) {
			weaponBonus.gameObject.SetActive(false);
			star = 5;
		}else if(star <= 9) {
			weaponBonus.gameObject.SetActive(true);
			weaponBonus.SetText("+" + (star - 7));
			star = 5;
		}else {
			Debug.Log("can not come here");	
		}
	}

    /// <summary>
    /// Walks backward with GetPrivousWeapon, inserting each ID at the front, then forward with
    /// TargetWeaponID, until either lookup returns 0.
    /// </summary>
    public string GetWeaponEvolutePath(int weaponID)
    {
        int nextWeaponID = weaponID;
        int prevWeaponID = weaponID;
        List<int> weaponList = new List<int>();
        weaponList.Add(weaponID);

        while(true)
        {
            prevWeaponID = BanDataManager.Instance.GetPrivousWeapon(prevWeaponID);
            if (prevWeaponID != 0)
            {
                weaponList.Insert(0, prevWeaponID);
            }
            else
            {
                break;
            }
        }

        while (true)
        {

            nextWeaponID = (int)BanDataManager.Instance.GetWeapon(nextWeaponID).TargetWeaponID;
            if (nextWeaponID != 0)
            {
                weaponList.Add(nextWeaponID);
            }
            else
            {
                break;
            }
        }

        string result = string.Empty;
        string curName = string.Empty;
        for (int i = 0; i < weaponList.Count; i++)
        {
            int curWeaponID = weaponList[i];
            string newName = BanDataManager.Instance.GetItem(curWeaponID).Name;
            // Consecutive weapons with the same name collapse, so the chain A, A, B yields "A->B".
            if (curName != newName)
            {
                result += BanDataManager.Instance.GetItem(curWeaponID).Name + "->";
            }
            curName = newName;
        }
         
        // Drops the trailing "->" left after the last name.
        return result.Substring(0, result.Length - 2);
    }
}
