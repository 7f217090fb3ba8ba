/*
 * Fills one exchange list entry from an item record. The picture and name come from the item, and
 * the fish price and description come from the fish conversion table. For type 6 items, stars and
 * a plus level are derived from the weapon table's Star value. The entry's own scale is set to one
 * as the last step.
 */
using UnityEngine;
using MobileClient;

public class CSExchangeItemList : MonoBehaviour {
	
	
	public SpriteText itemDescription;
	public CCNumericSprite exchangePirce;
	public CCNumericSprite WeaponPlus;
	public CSReuseablePicture ItemPic;
	public CSReuseablePicture ItemName;
	
	
	private FishConversionLocalizationWrapper weaponItem;
	
	private WeaponLocalizationWrapper weaponTableItem;
	
	public Transform[] TrPSStars;
	
	private int WeaponRank;
	
	private int WeaponLv;
	
	
		
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	public void SetExchangeItemTextures(ItemLocalizationWrapper _item) {
		
		
		
		
		TableManager manager = SystemEnv.GetInstance().GetManager<TableManager>();
		//武器基础表
		FishConversionTable weaponfish = manager.GetTable<FishConversionTable>();
		
		//乌金table
		WeaponTable weaponTable = manager.GetTable<WeaponTable>();
		
		//根据类型进行判断决定传图
		ItemPic.DoAnim(_item.PictrueID);
		//把图也设置好
		ItemName.DoAnim(_item.NamePictrue);
		
		
		
		// The same ItemID keys both the conversion table here and the weapon table below.
		weaponItem = new FishConversionLocalizationWrapper(weaponfish.GetRecordByKey(_item.ItemID));
		//设置需要的鱼量
		exchangePirce.Text = ((int)weaponItem.NeedFish).ToString();
		
		//设置武器兑换的描述
		itemDescription.Text = weaponItem.Description;


		// Only type 6 items touch the stars and WeaponPlus; other types leave them as they were.
		if( _item.Type == 6)
		{ 

	    //把武器的星级和等级分开，这样才能可以读图片作为 类似 L0这种的东西出来做成动画
		weaponTableItem = new WeaponLocalizationWrapper(weaponTable.GetRecordByKey(_item.ItemID));
	    WeaponRank = weaponTableItem.Star;
		// Star values 5 to 9 split into stars plus level: 6 gives 4 stars +2, and 8 gives 5 stars
		// +1. Other values keep Star as the star count and leave WeaponLv unchanged.
		switch (WeaponRank)
		{

			case 5:
			WeaponRank = 4;
	  		WeaponLv = 1;
			break;
			case 6:
			WeaponRank = 4;
	 		WeaponLv = 2;
			break;
			case 7:
			WeaponRank = 5;
	 		WeaponLv = 0;
			break;
			case 8:
			WeaponRank = 5;
	  		WeaponLv = 1;
			break;
			case 9:
			WeaponRank = 5;
	  		WeaponLv = 2;
			break;
		}
		

	
		
		//显示武器的阶数，0阶不显示
		if(WeaponLv > 0)
		{
			// A plus level of 0 hides the label by scaling it to zero.
			if(WeaponPlus != null)
			{
			    WeaponPlus.transform.localScale = new Vector3(1,1,1);
			    WeaponPlus.Text = "+" + WeaponLv;
			}
			
		}
		else
		{
			if(WeaponPlus != null)
			{
			    WeaponPlus.transform.localScale = new Vector3(0,0,0);
			}
		}
		
		//设置武器的星数
		for(int i = 0; i <= 4; i++)
		{
			// TrPSStars needs at least five entries. The first WeaponRank stars are shown; for
			// example, rank 4 shows stars 0 to 3 and hides star 4.
			if(TrPSStars[i] != null)
			{
				if(i < WeaponRank)
				{
			    TrPSStars[i].localScale = new Vector3(1,1,1);
				}
				else
				{
			    TrPSStars[i].localScale = new Vector3(0,0,0);
				}
		    }
		}
		}

		//最后把本体显示出来
		gameObject.transform.localScale = new Vector3(1,1,1);
	}
	
}
