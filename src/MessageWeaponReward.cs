/*
 * Shows one weapon reward: an icon looked up by id, a "Lv." label, and a star row built from the
 * weapon's star grade.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageWeaponReward : MonoBehaviour {

    public Text STWeaponLv;
    public Transform[] TrStars;
    public Image PSWeapon;
    public uGUISpriteLibrary weaponLibrary;

    public void ShowWeapon(int _idx, int _level)
    {
        PSWeapon.sprite = weaponLibrary.GetSpriteByID(_idx + string.Empty);
        STWeaponLv.text = "Lv." + _level.ToString();
        // Defaults to one star when BanDataManager has no data for the id.
        int Star = 1;
        WeaponLocalizationWrapper weaponData = BanDataManager.Instance.GetWeapon(_idx);
        if (weaponData != null)
            Star = weaponData.Star;
        // Grades are compressed into five stars: 7 and above shows 5, 5 or 6 shows 4, and lower
        // grades show as they are. For example, grade 6 shows four stars.
        if (Star >= 7)
        {
            Star = 5;
        }
        else if (Star >= 5)
        {
            Star = 4;
        }
        Star = Mathf.Clamp(Star,1,5);
        for (int i = 0; i < TrStars.Length; i++)
        {
            // The first Star entries are shown and the rest are hidden.
            TrStars[i].gameObject.SetActive(i < Star);
        }
    }
}
