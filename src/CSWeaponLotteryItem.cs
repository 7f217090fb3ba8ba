/*
 * Fills one reward tile in one of two layouts: a weapon (name, image, level text, star row) or a
 * hammer (name, image, quantity). Both methods reset the animation's scale to one and play it.
 * Show mode 1 also scales the container by ratio. Both parse the name string as an integer and use
 * it to decide whether a sprite is shown.
 */
using UnityEngine;
public class CSWeaponLotteryItem : MonoBehaviour {
	
	public DynamicImage itemName;
	
	public DynamicImage itemImage;
	
	public UnityEngine.UI.Text itemLevel;
	
	public Transform weaponContainer;
	
	public Transform hammerContainer;
	
	public Transform[] stars = new Transform[0];
	
	public Animation weaponAnimation;
	
	public Animation hammerAnimation;
	
	public DynamicImage hammerName;
	
	public DynamicImage hammerImage;
	
	public DynamicSpriteText hammerQty;
	
    //to adjust the size of the weapon
    public float ratio;

    public void showWeaponItemDetail(string _itemId, string _itemName, int _itemLv, int _itemStar, int _showmode, int _weaponLv)
    {
        if (_showmode == 1)
        {
            weaponContainer.localScale = new Vector3(ratio, ratio, ratio);
        }
        weaponAnimation.transform.localScale = new Vector3(1, 1, 1);
        weaponAnimation.GetComponent<Animation>().Play();
		
        itemName.SetSprite(_itemName);
		
		// _itemName must parse as an integer or int.Parse throws. Values above 201 show the item
		// image and hide it otherwise.
		if (int.Parse (_itemName) > 201)
        {
            
			itemImage.gameObject.SetActive(true);
			itemImage.SetSprite(_itemId);
		}else
		{
			itemImage.gameObject.SetActive(false);
		}		
		
		// The level text uses _weaponLv, not _itemLv.
		itemLevel.text = "Lv" + _weaponLv.ToString ();

        Debug.Log(_itemName);
		
		// Indices 0 through 4 are always touched, so stars needs at least five entries. The first
		// _itemStar are shown; for example, 3 lights stars 0, 1 and 2.
		for(int iStar = 0; iStar <= 4; iStar++)
		{
			if(iStar < _itemStar)
			{
				stars[iStar].gameObject.SetActive(true);
			}
			else
			{
				stars[iStar].gameObject.SetActive(false);
			}
		}
	}

    public void showHammerItemDetail(string _itemId, string _itemName, int _itemCount, int _showmode)
    {
        if (_showmode == 1)
        {
            hammerContainer.localScale = new Vector3(ratio, ratio, ratio);
        }
        hammerAnimation.transform.localScale = new Vector3(1, 1, 1);
		hammerAnimation.GetComponent<Animation>().Play();

		// Here the same numeric test on the name toggles the name sprite, while the hammer image
		// is always set.
		if (int.Parse (_itemName) > 201)
		{


			hammerName.gameObject.SetActive(true);
			hammerName.SetSprite(_itemName);
		}else
		{
            hammerName.gameObject.SetActive(false);
		}

		hammerImage.SetSprite(_itemId);

        // A count of 3 reads as x3.
        hammerQty.SetText("x" + _itemCount);
	}
}
