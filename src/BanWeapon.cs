/*
 * Holds a weapon or strengthening material as the client shows it (BanWeapon) and a lighter record
 * (BanWeaponTemp) built from server or item data. BanWeaponTemp expands into a full BanWeapon
 * through ToBanWeapon, which looks up weapon, item, experience and skill tables in BanDataManager.
 * Most numeric fields are stored XORed with myintSecretor or shifted by myfloatSecretor and
 * decoded in their properties, so GlobalData must exist when either class is constructed and the
 * key must not change while values live. For ids that BanTools marks as materials, owner is read
 * from and written to the global Treasure store instead of a local field. BanWeapon also carries a
 * selection flag and an optional list icon that it keeps in step.
 */
using UnityEngine;
using UnityEngine.UI;
using MobileClient;
using GameProto;

public class BanWeapon
{
	public ulong weaponInstID;

	/// <summary>
	/// Holds weaponID XOR myintSecretor; the getter XORs again to restore the value, and the
	/// initializer encodes 0. Every m-prefixed int below follows the same pattern, so reading the
	/// backing field directly yields the encoded form.
	/// </summary>
	private int mWeaponID = 0^PublicHolder.Instance.GlobalData.myintSecretor;  
	public int weaponID
	{
		get { return mWeaponID^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mWeaponID = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}



	public string name;//武器名称
	public string weaponPictureID;//武器图片
	public string namePictureID;//名称图片
	public PropertyName property;//属性
	/// <summary>
	/// Maps property to a display index: None gives -1, underlying value 0 gives 0, Thunder 1, Fire
	/// 2, Water 3. None is tested first, so it wins if it shares a value with a later case.
	/// </summary>
	public int protertyIndex
	{
		get
		{
			if (property == PropertyName.None)
			{
				return -1;
			}
			else if ((int)property == 0)
			{
				return 0;
			}
			else if ((int)property == (int)PropertyName.Thunder)
			{
				return 1;
			}
			else if ((int)property == (int)PropertyName.Fire)
			{
				return 2;
			}
			else if ((int)property == (int)PropertyName.Water)
			{
				return 3;
			}
			// Reached for any other enum value; the error is logged and -2 is returned.
			PublicHolder.Instance.GlobalData.Logger("can not come here", true);
			return -2;
		}
	}
	/// <summary>
	/// Config tables number properties one higher than the enum: SetProperty(1) stores
	/// (PropertyName)0, which protertyIndex then reports as 0 unless None also equals 0.
	/// </summary>
	public void SetProperty(int temp)
	{
		property = (PropertyName)(temp - 1);	
	}
	public int star;//星级

	private int mMaxLevel = 0^PublicHolder.Instance.GlobalData.myintSecretor;
	public int maxLevel
	{
		get { return mMaxLevel^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mMaxLevel = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}


	private int mTargetWeaponID = 0^PublicHolder.Instance.GlobalData.myintSecretor;
	public int targetWeaponID
	{
		get { return mTargetWeaponID^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mTargetWeaponID = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}


	public string skillName;//技能名称


	/// <summary>
	/// Float fields subtract myfloatSecretor on set and add it back on get; the initializer stores
	/// the encoded form of 0.
	/// </summary>
	private float mLastTime = 0-PublicHolder.Instance.GlobalData.myfloatSecretor;
	public float lastTime
	{
		get { return mLastTime + PublicHolder.Instance.GlobalData.myfloatSecretor; }
		set { mLastTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
	}


	private float mCount = 0-PublicHolder.Instance.GlobalData.myfloatSecretor;
	public float count
	{
		get { return mCount + PublicHolder.Instance.GlobalData.myfloatSecretor; }
		set { mCount = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
	}

	public string skillInfo;//技能描述
	
	private int mSkillType = 0^PublicHolder.Instance.GlobalData.myintSecretor;
	public int skillType
	{
		get { return mSkillType^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mSkillType = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	
	private int mSkillLevel = 0^PublicHolder.Instance.GlobalData.myintSecretor;//技能等级
	public int SkillLevel
	{
		get { return mSkillLevel^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mSkillLevel = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	
	private int mSkillBseEnergy = 0^PublicHolder.Instance.GlobalData.myintSecretor;//技能消耗能量
	public int skillBaseEnergy
	{
		get { return mSkillBseEnergy^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mSkillBseEnergy = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}

	public string countInfo;//技能次数限制

	private int mCurLevel = 0^PublicHolder.Instance.GlobalData.myintSecretor;//武者现在达到的等级
	public int curLevel
	{
		get { return mCurLevel^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mCurLevel = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}

	/// <summary>
	/// Public, but it holds the shifted form; read scoreAdd for the real value.
	/// </summary>
	public float mScoreAdd = 0-PublicHolder.Instance.GlobalData.myfloatSecretor;//对于分数的加成
	public float scoreAdd
	{
		get { return mScoreAdd + PublicHolder.Instance.GlobalData.myfloatSecretor; }
		set { mScoreAdd = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
	}

	private float mCritOdds = 0-PublicHolder.Instance.GlobalData.myfloatSecretor;//武者暴击概率
	public float critOdds
	{
		get { return mCritOdds + PublicHolder.Instance.GlobalData.myfloatSecretor; }
		set { mCritOdds = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
	}

	public string weaponInfo;//武器简介
	/// <summary>
	/// Kept unencoded and used only when weaponID is not a material.
	/// </summary>
	private int mOwner;//武器拥有情况
	/// <summary>
	/// These defaults (500, 3000, 200) stay in place when ToBanWeapon takes its material path,
	/// which overwrites only eatExp.
	/// </summary>
	private int mEatExp = 500^PublicHolder.Instance.GlobalData.myintSecretor;//武器可吞掉的经验 需要计算
	public int eatExp
	{
		get { return mEatExp^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mEatExp = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}

	private int mUpgradeExp = 3000^PublicHolder.Instance.GlobalData.myintSecretor;//升级所需要的
	public int upgradeExp
	{
		get { return mUpgradeExp^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mUpgradeExp = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}

	private int mCurExp = 200^PublicHolder.Instance.GlobalData.myintSecretor;//现在经验值
	public int curExp
	{
		get { return mCurExp^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mCurExp = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}

	private int mMaterialID = 0^PublicHolder.Instance.GlobalData.myintSecretor;//进阶需要的武器
	public int materialID
	{
		get { return mMaterialID^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mMaterialID = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}

	private int mMaterialCount = 0^PublicHolder.Instance.GlobalData.myintSecretor;//所需要的数量
	public int materialCount
	{
		get { return mMaterialCount^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mMaterialCount = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}


	private int mEvolutionCoin = 0^PublicHolder.Instance.GlobalData.myintSecretor;//金币
	public int evolutionCoin
	{
		get { return mEvolutionCoin^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mEvolutionCoin = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	/// <summary>
	/// Material ids double as TreasureName values, so for materials the count comes from the shared
	/// Treasure store and any set changes that global count. weaponID must be assigned before
	/// owner, or the wrong branch is taken.
	/// </summary>
	public int owner
	{
		get
		{
			if (BanTools.IsMaterial(weaponID))
			{
				return PublicHolder.Instance.GlobalData.Treasure.TreasureAmount((TreasureName)weaponID);
			}
			return mOwner;
		}
		set
		{
			if (BanTools.IsMaterial(weaponID))
			{
				PublicHolder.Instance.GlobalData.Treasure.Reset((TreasureName)weaponID, value.ToString());

			}
			else
			{
				mOwner = value;
			}
		}
	}

	private int mIndex = 0^PublicHolder.Instance.GlobalData.myintSecretor;
	public int index
	{
		get { return mIndex^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mIndex = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}

	public WeaponListCell banWeaponIcon;

	public BanWeaponTemp banWeaponTemp;

	private int mEvoluteInfo = 0^PublicHolder.Instance.GlobalData.myintSecretor;
	public int evoluteInfo
	{
		get { return mEvoluteInfo^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mEvoluteInfo = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	/// <summary>
	/// Destroys the icon's GameObject and clears the reference so the Select methods and
	/// MaterialCountChange skip the icon afterwards; a second call only logs.
	/// </summary>
	public void DestroyIcon()
	{
		if (banWeaponIcon != null)
		{
			Object.Destroy(banWeaponIcon.gameObject);
			banWeaponIcon = null; ;

		}
		else
		{
			PublicHolder.Instance.GlobalData.Logger("banWeaponIcon is aready null", true);
		}
	}
	/// <summary>
	/// 0 means unselected, 1 selected as weapon, 2 as material, 3 as shield; deselecting through
	/// any Select method resets it to 0.
	/// </summary>
	public int flagState = 0;
	public void SelectWeapon(bool b)
	{
		if (b)
		{
			flagState = 1;
		}
		else
		{
			flagState = 0;
		}
		if (banWeaponIcon != null)
		{
			banWeaponIcon.SetSelectedAndInactiveState(b,false);
		}
	}
	
	public void SelectMaterial(bool b)
	{
		PublicHolder.Instance.GlobalData.Logger(" select material count "+b.ToString(),false);
		if (b)
		{
			flagState = 2;
		}
		else
		{
			flagState = 0;
		}
		if (banWeaponIcon != null)
		{
			banWeaponIcon.SetSelectedAndInactiveState(b,false);
		}
	}
	
	/// <summary>
	/// Unlike the other two Select methods, this one passes its flag as the icon call's second
	/// argument and false as the first.
	/// </summary>
	public void SelectShield(bool b)
	{
		if (b)
		{
			flagState = 3;
		}
		else
		{
			flagState = 0;
		}
		if (banWeaponIcon != null)
		{
			banWeaponIcon.SetSelectedAndInactiveState(false,b);
		}
	}

	/// <summary>
	/// Applies only to materials and only if the count stays non-negative: with owner 2, change -3
	/// is ignored silently, while change -2 leaves 0 and the icon shows "x0" centred in the
	/// not-enough colour.
	/// </summary>
	public void MaterialCountChange(int change)
	{
		if (BanTools.IsMaterial(weaponID))
		{
			// Every owner read here goes through the Treasure store, so the icon shows the stored
			// value after the write.
			if (owner + change >= 0)
			{
				owner += change;
				if (banWeaponIcon != null)
				{
					banWeaponIcon.text_Info.gameObject.SetActive(true);
					banWeaponIcon.text_Info.text = "x" + owner;
					if (owner <= 0)
					{
						banWeaponIcon.text_Info.color = banWeaponIcon.color_MaterialNotEnough;
						banWeaponIcon.text_Info.alignment = TextAnchor.MiddleCenter;
					}
					else
					{
						banWeaponIcon.text_Info.color = banWeaponIcon.color_MaterialCount;
						banWeaponIcon.text_Info.alignment = TextAnchor.MiddleRight;
					}
				}
			}
			
		}
		else
		{
			PublicHolder.Instance.GlobalData.Logger("can not come here", true);	
		}
	}
}


/// <summary>
/// Compact weapon record built from protocol data; ToBanWeapon expands it into a BanWeapon that
/// keeps a reference back to it.
/// </summary>
[System.Serializable]
public class BanWeaponTemp
{
	/// <summary>
	/// 临时的武者类
	/// </summary>
	public ulong instID;

	private int mID = 0^PublicHolder.Instance.GlobalData.myintSecretor;  
	public int id
	{
		get { return mID^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mID = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}

	private int mCurLevel = 0^PublicHolder.Instance.GlobalData.myintSecretor;//这里是将所获得的武者数据转化为临时的显示数据属性，方便使用
	public int curLevel
	{
		get { return mCurLevel^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mCurLevel = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}

	private int mCurExp = 0^PublicHolder.Instance.GlobalData.myintSecretor;
	public int curExp
	{
		get { return mCurExp^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mCurExp = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}

	private int mOwner;

	/// <summary>
	/// id is set before owner because owner's setter checks whether id is a material.
	/// </summary>
	public BanWeaponTemp(PlayerWeaponData data)
	{
		id = (int)data.weaponId;
		curLevel = (int)data.weaponLv;
		curExp = (int)data.weaponExp;
		owner = (int)data.equipRole;
		instID = data.weaponInstId;
	}

	/// <summary>
	/// Only id is recorded; level and experience keep their encoded zero.
	/// </summary>
	public BanWeaponTemp(int itemID, int itemCount)
	{
		id = itemID;
	}

	public BanWeaponTemp(dtGameItemData data)
	{
		id = (int)data.itemId;
		curLevel = (int)data.itemLv;
	}

	/// <summary>
	/// Sets owner to the fixed value 127 and experience to 0.
	/// </summary>
	public BanWeaponTemp(int weaponID,int weaponLevel,ulong instID)
	{
		id = weaponID;
		curLevel = weaponLevel;
		curExp = 0;
		owner = 127;
		this.instID = instID;
	}

	
	
	public int owner
	{
		get
		{
			if (BanTools.IsMaterial(id))
			{
				return PublicHolder.Instance.GlobalData.Treasure.TreasureAmount((TreasureName)id);
			}
			return mOwner;
		}
		set
		{
			if (BanTools.IsMaterial(id))
			{
				PublicHolder.Instance.GlobalData.Treasure.Reset((TreasureName)id, value.ToString());
				
			}
			else
			{
				mOwner = value;
			}
		}
	}
	/// <summary>
	/// Weapons take their picture from the item table; materials share the default template's
	/// picture.
	/// </summary>
	public string weaponPictureID
	{
		get 
		{
			if (!BanTools.IsMaterial(id))
			{
				ItemLocalizationWrapper temp = BanDataManager.Instance.GetItem(id);
				return temp.PictrueID;
			}
			else
			{
				return PublicHolder.Instance.GlobalData.weaponTemp_Default.weaponPictureID;
			}
		}
	}


	/// <summary>
	/// Materials return early with only experience, property, picture and description filled in and
	/// weaponInstID 0. Weapons gather weapon, item, level-experience and skill configs; each
	/// missing config is logged and its fields keep their defaults.
	/// </summary>
	public BanWeapon ToBanWeapon()
	{
		if (BanTools.IsMaterial (id)) 
		{
			StrengthenMaterial materialConfig = BanDataManager.Instance.GetMaterial (id);

			ItemLocalizationWrapper itemConfig = BanDataManager.Instance.GetItem (id);
			BanWeapon temp4 = new BanWeapon ();
			if (materialConfig != null) {
				temp4.eatExp = (int)materialConfig.Exp;
				temp4.SetProperty (materialConfig.Property);
			} else {
				PublicHolder.Instance.GlobalData.Logger (" material a material is null ", true);
			}
			if (itemConfig != null) {
				temp4.weaponPictureID = itemConfig.PictrueID;
				temp4.weaponInfo = itemConfig.Description;
			} else {
				PublicHolder.Instance.GlobalData.Logger (" material a item is null ", true);
			}
			temp4.weaponID = id;
			temp4.weaponInstID = 0;
			// Runs after weaponID is set so the new BanWeapon routes owner to the Treasure store.
			temp4.owner = owner;
			temp4.banWeaponTemp = this;
			return temp4;
		}
		BanWeapon temp = new BanWeapon();
		WeaponLocalizationWrapper weaponConfig = BanDataManager.Instance.GetWeapon(id);
		ItemLocalizationWrapper itemConfig1 = BanDataManager.Instance.GetItem(id);
		WeaponExp tempWeaponExp = BanDataManager.Instance.GetWeaponExp(this.curLevel);
		// The skill is looked up through the weapon config's SkillID, so a missing weapon config
		// also leaves the skill null.
		SkillLocalizationWrapper tempSkill = weaponConfig != null ? BanDataManager.Instance.GetSkill((int)weaponConfig.SkillID) : null;


		if (weaponConfig != null)
		{
			temp.SetProperty(weaponConfig.Property);
			temp.star = weaponConfig.Star;
			temp.maxLevel = weaponConfig.MaxLevel;
			temp.targetWeaponID = (int)weaponConfig.TargetWeaponID;
			temp.weaponInfo = weaponConfig.Description;

			temp.materialID = (int)weaponConfig.AdvancedUse_WeaponID;
			temp.materialCount = weaponConfig.AdvancedUse_WeaponCount;

			temp.evolutionCoin = (int)weaponConfig.AdvancedUse_renbi;
		}
		else
		{
			PublicHolder.Instance.GlobalData.Logger(" a weapon is null ", true);
		}

		if (itemConfig1 != null)
		{
			// Concatenating with string.Empty turns a null Name into an empty string.
			temp.name = 	string.Empty + itemConfig1.Name;
			temp.weaponPictureID = itemConfig1.PictrueID;
			temp.namePictureID = itemConfig1.NamePictrue;
		}
		else
		{
			PublicHolder.Instance.GlobalData.Logger(" a item is null ", true);
		}
		if (tempSkill != null)
		{


			temp.skillName = 		tempSkill.SkillName;
			temp.lastTime = 		tempSkill.SkillTime;
			temp.count = 			tempSkill.Count;
			temp.skillInfo = 		tempSkill.Description;
			temp.skillType = 		tempSkill.Type;
			temp.skillBaseEnergy = 	(int)tempSkill.MinSkillUsed;
			temp.countInfo = 		tempSkill.CountDescription;
			temp.SkillLevel = 		tempSkill.SkillLevel;

		}
		else
		{
			PublicHolder.Instance.GlobalData.Logger(" a skill is null ", true);
		}
		


		temp.weaponID = id;
		temp.weaponInstID = instID;
		temp.curLevel = this.curLevel;
		// curLevel and star must already be set; with no weapon config, star is 0 for both
		// lookups.
		temp.scoreAdd = BanDataManager.Instance.GetScoreAdd(temp.curLevel, temp.star);
		temp.critOdds = BanDataManager.Instance.GetCritRate(temp.curLevel, temp.star);
		
		temp.curExp = this.curExp;
		if (tempWeaponExp != null && weaponConfig != null)
		{


			// Cumulative level experience plus initial experience plus current experience: ExpSUM
			// 1000, InitialExp 50 and curExp 30 give 1080.
			temp.eatExp = (int)(tempWeaponExp.ExpSUM + weaponConfig.InitialExp) + temp.curExp;
			temp.upgradeExp = (int)tempWeaponExp.Exp;
		}
		else
		{
			if(tempWeaponExp == null)
			{
				PublicHolder.Instance.GlobalData.Logger(" a weapon exp is null ", true);
			}
			if(weaponConfig == null)
			{
				PublicHolder.Instance.GlobalData.Logger(" a weapon is null ", true);
			}
		}
		// Runs after weaponID is set, for the same routing reason as in the material path.
		temp.owner = owner;
		temp.banWeaponTemp = this;
		return temp;
	}
}
