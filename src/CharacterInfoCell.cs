/*
 * Shows one friend's character summary in a list cell: an error marker when there is no data,
 * otherwise head and role sprites, ninja level, weapon picture and level, and up to five weapon
 * star icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterInfoCell : UICell<CharacterInfoCell, CSGlobalData.FriendDetail>
{
	public GameObject dataError;
	public DynamicImage ninjaHead;
	public DynamicImage ninjaRole;

	public Text ninjaLevel;
	public Text ninjaWeaponLevel;

	public DynamicImage ninjaWeapon;

	public Transform[] weaponStars = new Transform[5];

	protected CSGlobalData.FriendDetail _previousData;

	protected override void _Refresh ()
	{
		// With no data only the error marker changes, so the sprites, texts and stars keep
		// whatever they showed before.
		if( this.Data == null )
		{
			dataError.SetActive(true);
			return;
		}
		dataError.SetActive(false);

		this._previousData = this.Data;

		// Only NinjaIndex values up to 8 fill the visuals; larger values hide the error marker but
		// leave every other field as it was.
		if (this.Data.NinjaIndex <= 8u )
		{
			this.ninjaHead.SetSprite(this.Data.Suffix);
			this.ninjaRole.SetSprite( this.Data.Suffix );
            this.ninjaLevel.text = "Lv " + this.Data.NinjaLv.ToString();

			this.ninjaWeapon.SetSprite( PublicHolder.Instance.GlobalData.GetWeaponPicByID((int)this.Data.WeaponId) );
            this.ninjaWeaponLevel.text = "Lv " + this.Data.WeaponLv.ToString();

			for (int i = 0; i <= 4 /* max 5 star */; i++)
			{
				// Stars are hidden by scaling to zero rather than deactivating; for example,
				// WeaponStar 3 gives stars 0–2 scale 1 and stars 3–4 scale 0.
				if (i < this.Data.WeaponStar )
				{
					weaponStars[i].localScale = new Vector3(1f, 1f, 1f);
				}
				else
				{
					weaponStars[i].localScale = new Vector3(0f, 0f, 0f);
				}
			}
		}
	}
}
