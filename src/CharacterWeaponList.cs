/*
 * Shows one weapon in a list cell: its art, name, skill and element icons, level, stars, the
 * owning ninja's icon and whether it is the currently selected weapon. When the bound data equals
 * the last fully shown data, a refresh only re-evaluates the selection frame and the owner icon,
 * since those depend on global state. Null data does the same check and changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterWeaponCell : UICell<CharacterWeaponCell, BanWeaponTemp>
{
    public DynamicImage weaponImage;
    public DynamicImage weaponName;
    public DynamicImage weaponCharacterEquipped;
    public Image weaponSkill;
    public Image weaponElement;

    public uGUISpriteLibrary skillLibrary;
    public uGUISpriteLibrary elementLibrary;

    public Image weaponDeselected;
    public Image weaponSelected;

    public Text weaponLevel;
    public CSWeaponStars stars;
    public Text skillName;
    /// <summary>
    /// Data shown by the last full refresh; a refresh with data equal to it (by ==) skips reloading
    /// the sprites and texts.
    /// </summary>
    protected BanWeaponTemp mLastData;



    protected override void _Refresh()
    {
        base._Refresh();
        BanWeapon tempWeapon = null;
        // Null data falls through to the return without touching any visuals, leaving whatever the
        // cell last showed.
        if ((Data == null) || (Data == mLastData))
        {
            //  需要刷新蓝色边框，为了刷新武器是否被别人穿着
        

            if (Data != null)
            {


                tempWeapon = Data.ToBanWeapon();


                // The selected frame shows only for the weapon whose instance id matches the
                // globally current one; otherwise the deselected frame shows.
                if (PublicHolder.Instance.GlobalData.iCurrentWeaponInstID == tempWeapon.weaponInstID)
                {
                    weaponDeselected.gameObject.SetActive(false);
                    weaponSelected.gameObject.SetActive(true);

                }
                else
                {
                    weaponDeselected.gameObject.SetActive(true);
                    weaponSelected.gameObject.SetActive(false);
                }




                // The owner icon is shown at full scale with that ninja's sprite when the owner
                // index is valid, and hidden by zero scale otherwise.
                if (PublicHolder.Instance.GlobalData.IsNinjaIndexCorrect(tempWeapon.owner) == true)
                {
                    {

                        weaponCharacterEquipped.transform.localScale = new Vector3(1, 1, 1);
                        weaponCharacterEquipped.SetSprite(PublicHolder.Instance.GlobalData.NinjaList[tempWeapon.owner].Suffix);

                    }
                }
                else
                {
                    //  不存在穿搭忍者
                    weaponCharacterEquipped.transform.localScale = new Vector3(0, 0, 0);

                }

            }




            return;
        }
        // Recorded before the reload, so the next refresh with the same data takes the short path.
        mLastData = Data;

        tempWeapon = Data.ToBanWeapon();




        if (PublicHolder.Instance.GlobalData.IsNinjaIndexCorrect(tempWeapon.owner) == true)
        {
            {
                weaponCharacterEquipped.transform.localScale = new Vector3(1, 1, 1);
                weaponCharacterEquipped.SetSprite(PublicHolder.Instance.GlobalData.NinjaList[tempWeapon.owner].Suffix);

            }
        }
        else
        {
            //  不存在穿搭忍者
            weaponCharacterEquipped.transform.localScale = new Vector3(0, 0, 0);

        }







        weaponImage.SetSprite(tempWeapon.weaponPictureID);



        //武器名字
        weaponName.SetSprite(tempWeapon.namePictureID);

        weaponSkill.sprite = skillLibrary.GetSpriteByID(tempWeapon.skillType.ToString());


        // Weapons without an element hide the element icon; for the others the sprite is looked up
        // by the enum's numeric value as a string.
        if (tempWeapon.property == PropertyName.None)
        {

            weaponElement.transform.localScale = new Vector3(0, 0, 0);

        }
        else
        {
            weaponElement.transform.localScale = new Vector3(1, 1, 1);
            weaponElement.sprite = elementLibrary.GetSpriteByID(((int)tempWeapon.property).ToString());
        }


        skillName.text = "["+ tempWeapon.skillName+"]";





        if (PublicHolder.Instance.GlobalData.iCurrentWeaponInstID == tempWeapon.weaponInstID)
        {
            weaponDeselected.gameObject.SetActive(false);
            weaponSelected.gameObject.SetActive(true);

        }
        else
        {
            weaponDeselected.gameObject.SetActive(true);
            weaponSelected.gameObject.SetActive(false);
        }



        weaponLevel.text = Data.curLevel.ToString();




        stars.GetComponent<CSWeaponStars>().ShowWeaponStars(tempWeapon.star);
    }

    /// <summary>
    /// Opens the weapon info view for this cell's weapon; does nothing when no data is bound.
    /// </summary>
    public void ClickChangeWeapon()
    {
        if (Data != null)
        {
           CSBtnManager.singleBtnManager.ShowWeaponInfo(Data.ToBanWeapon());
        }
    }
}

public class CharacterWeaponList : UIList<CharacterWeaponCell, BanWeaponTemp>
{
}
