/*
 * Item models for the pre-game store. ItemManager's feed loaders fill each one once through its
 * constructor, and the values are read-only from outside afterwards. ConsumableItem also pulls
 * three sprites out of a downloaded asset bundle when it is built; the other models keep only
 * numbers from the feed metadata.
 */
using System;
using UnityEngine;
using Object = System.Object;

/// <summary>
/// Item object model
/// </summary>
public class ConsumableItem
{
	/// <summary>
	/// Taken from the feed entry's item_id and passed to the store cell's click handler.
	/// </summary>
	public int itemID { get; private set; }
	/// <summary>
	/// Shown as the price text on the store cell and passed on click.
	/// </summary>
	public int price { get; private set; }
	public string description { get; private set; }
	public int name_index { get; private set; }
	public int skill_index { get; private set; }
	/// <summary>
	/// Read from the metadata's base_time as a float.
	/// </summary>
	public Single base_time { get; private set; }
	/// <summary>
	/// Shown as the store cell's icon image.
	/// </summary>
	public Sprite itemIcon { get; private set; }
	/// <summary>
	/// Shown as the cell's name image, so the item name comes from the bundle as an image.
	/// </summary>
	public Sprite itemNameSprite { get; private set; }
	public Sprite inGameSprite { get; private set; }

	public ConsumableItem(int _itemID, int _price, string _description, int _name_index, int _skill_index, Single _base_time, AssetBundle ab)
	{
		this.itemID = _itemID;
		this.price = _price;
		this.description = _description;
		this.name_index = _name_index;
		this.skill_index = _skill_index;
		this.base_time = _base_time;
		// Assets are looked up by fixed names; a missing asset, or one that is not a Sprite,
		// leaves the property null.
		this.itemIcon = ab.LoadAsset ("Image1", typeof(Sprite)) as Sprite;
		this.itemNameSprite = ab.LoadAsset ("Image2", typeof(Sprite)) as Sprite;
		this.inGameSprite = ab.LoadAsset ("Image3", typeof(Sprite)) as Sprite;
	}
}

/// <summary>
/// Built from picture_id, name_picture_id, movement_type and rate in the ninja feed metadata.
/// </summary>
public class NinjaItem
{
    public int pictureID { get; private set; }
    public int namePictureID { get; private set; }
    public int movementType { get; private set; }
    public float rate { get; private set; }

    public NinjaItem(int _pictureID, int _namePictureID, int _movementType, float _rate)
    {
        this.pictureID = _pictureID;
        this.namePictureID = _namePictureID;
        this.movementType = _movementType;
        this.rate = _rate;
    }
}

/// <summary>
/// Built from the skin feed, with move_rate_add and boost_time_add stored as moveRateAdd and
/// boostTimeAdd.
/// </summary>
public class SkinItem
{
    public int pictureID { get; private set; }
    public int namePictureID { get; private set; }
    public float moveRateAdd { get; private set; }
    public float boostTimeAdd { get; private set; }

    public SkinItem(int _pictureID, int _namePictureID, float _moveRateAdd, float _boostTimeAdd)
    {
        this.pictureID = _pictureID;
        this.namePictureID = _namePictureID;
        this.moveRateAdd = _moveRateAdd;
        this.boostTimeAdd = _boostTimeAdd;
    }
}

/// <summary>
/// Takes nine integers in the order the weapon loader reads them. All share one type, so a swapped
/// argument would store a value under the wrong property without error.
/// </summary>
public class WeaponItem
{
    public int pictureID { get; private set; }
    public int namePictureID { get; private set; }
    public int star { get; private set; }
    public int maxLevel { get; private set; }
    public int skillID { get; private set; }
    public int targetID { get; private set; }
    public int advUseWeaponID { get; private set; }
    public int advUseWeaponCount { get; private set; }
    public int initialEXP { get; private set; }

    public WeaponItem(int _pictureID, int _namePictureID, int _star, int _maxLevel, int _skillID, int _targetID, int _advUseWeaponID, int _advUseWeaponCount, int _initialEXP)
    {
        this.pictureID = _pictureID;
        this.namePictureID = _namePictureID;
        this.star = _star;
        this.maxLevel = _maxLevel;
        this.skillID = _skillID;
        this.targetID = _targetID;
        this.advUseWeaponID = _advUseWeaponID;
        this.advUseWeaponCount = _advUseWeaponCount;
        this.initialEXP = _initialEXP;
    }

}

/// <summary>
/// The numbered score and money pairs come from score_add1/money_add1 and score_add2/money_add2.
/// </summary>
public class MountItem
{
    public int pictureID { get; private set; }
    public int namePictureID { get; private set; }
    public int scoreAdd { get; private set; }
    public int distance { get; private set; }

    public int scoreAdd1 { get; private set; }
    public int moneyAdd1 { get; private set; }

    public int scoreAdd2 { get; private set; }
    public int moneyAdd2 { get; private set; }

    public MountItem(int _pictureID, int _namePictureID, int _scoreAdd, int _distance, int _scoreAdd1, int _moneyAdd1, int _scoreAdd2, int _moneyAdd2)
    {
        this.pictureID = _pictureID;
        this.namePictureID = _namePictureID;
        this.scoreAdd = _scoreAdd;
        this.distance = _distance;
        this.scoreAdd1 = _scoreAdd1;
        this.moneyAdd1 = _moneyAdd1;
        this.scoreAdd2 = _scoreAdd2;
        this.moneyAdd2 = _moneyAdd2;
    }

}
