/*
 * Resolves text through Language.Get each time it is read, so a language switch shows up without
 * rebuilding the objects. AutoLocalizedString holds a key and an optional sheet. Each table
 * wrapper keeps one record from a TableLocalizationHelper, sends its text fields through the
 * "Tables" sheet and passes every other field through unchanged.
 */
using System;
using MobileClient;

[System.Serializable]
public class AutoLocalizedString : object
{
	public string key   = string.Empty ;
	public string sheet = string.Empty ;

	public AutoLocalizedString()
	{
		key   = string.Empty;
		sheet = string.Empty;
	}

	public AutoLocalizedString( string key , string sheet = "" )
	{
		this.key   = key;
		this.sheet = sheet;
	}

	public string LocalizedValue
	{
		// A null or empty sheet uses the key-only overload: key "x" with sheet "" calls
		// Language.Get("x").
		get { return string.IsNullOrEmpty(sheet) ? Language.Get(key) : Language.Get(key, sheet); }
	}
}

public class TableLocalizationHelper<T>
{
	/// <summary>
	/// The wrapped record, set once by the constructor and read by every property of the
	/// subclasses.
	/// </summary>
	protected T _data = default(T) ;
	
	public TableLocalizationHelper( T data )
	{
		_data = data;
	}
}

public class BanStringLocalizationWrapper: TableLocalizationHelper<BanString>
{
	public BanStringLocalizationWrapper( BanString data ) : base(data){}
		
	public int    id       {  get { return _data.id ;                        }  }
	/// <summary>
	/// The record's content value is used as the localization key, not shown as it is.
	/// </summary>
	public string content  {  get { return Language.Get( _data.content , "Tables" ) ;  }  }
}

public class FishConversionLocalizationWrapper: TableLocalizationHelper<FishConversion>
{
	public FishConversionLocalizationWrapper( FishConversion data ) : base(data){}
	
	public uint   ID            {  get { return _data.ID ;                                     }  }
	public uint   NeedFish      {  get { return _data.NeedFish ;                               }  }
	public string Description   {  get { return Language.Get( _data.Description , "Tables" ) ; }  }
	/// <summary>
	/// The byte values are returned raw, with no localization.
	/// </summary>
	public byte   AllowDuplicate  {  get { return _data.AllowDuplicate ;                       }  }
	public byte   LimitNum        {  get { return _data.LimitNum ;                             }  }
}

public class FiveStarWeaponAbilityLocalizationWrapper: TableLocalizationHelper<FiveStarWeaponAbility>
{
	public FiveStarWeaponAbilityLocalizationWrapper( FiveStarWeaponAbility data ) : base(data){}
	
	public uint   WeaponID  {  get { return _data.WeaponID ;                                        }  }
	public string Ability_1 {  get { return Language.Get( _data.Ability_1 , "Tables" ) ;  }  }
	public string Ability_2 {  get { return Language.Get( _data.Ability_2 , "Tables" ) ;  }  }
	public float  Figure_1  {  get { return _data.Figure_1 ;                                        }  }
	public float  Figure_2  {  get { return _data.Figure_2 ;                                        }  }
}

public class ItemLocalizationWrapper: TableLocalizationHelper<Item>
{
	public ItemLocalizationWrapper( Item data ) : base(data){}
	
	public uint   ItemID         {  get { return _data.ItemID ;                               }  }
	public byte   Type       {  get { return _data.Type ;                               }  }
	public string Name       {  get { return Language.Get( _data.Name , "Tables" ) ;  }  }
	/// <summary>
	/// Picture fields are returned as stored and are not passed through Language.Get.
	/// </summary>
	public string PictrueID    {  get { return _data.PictrueID ;                           }  }
	public string Description  {  get { return Language.Get( _data.Description , "Tables" ) ;  }  }
	public string NamePictrue  {  get { return _data.NamePictrue ;                           }  }
}

public class SkillLocalizationWrapper: TableLocalizationHelper<Skill>
{
	public SkillLocalizationWrapper( Skill data ) : base(data){}
	
	public short  SkillID           {  get { return _data.SkillID ;                            }  }
	public byte   Type           {  get { return _data.Type ;                            }  }
	public string SkillName      {  get { return Language.Get( _data.SkillName , "Tables" ) ;  }  }
	public byte   SkillLevel     {  get { return _data.SkillLevel ;                      }  }
	public float  SkillTime      {  get { return _data.SkillTime ;                       }  }
	public float  Count          {  get { return _data.Count ;                           }  }
	public string Description    {  get { return Language.Get( _data.Description , "Tables" ) ; }  }
	public string CountDescription {  get { return Language.Get( _data.CountDescription , "Tables" ) ; }  }
	public uint   MinSkillUsed   {  get { return _data.MinSkillUsed ;                    }  }
}

public class WeaponLocalizationWrapper: TableLocalizationHelper<Weapon>
{
	public WeaponLocalizationWrapper( Weapon data ) : base(data){}
	
	public uint   WeaponID       {  get { return _data.WeaponID ;                        }  }
	public byte   Property       {  get { return _data.Property ;                       }  }
	/// <summary>
	/// The leaderboard detail parsers read this as the per-ninja level value.
	/// </summary>
	public byte   Star           {  get { return _data.Star ;                            }  }
	public byte   MaxLevel       {  get { return _data.MaxLevel ;                        }  }
	public uint   SkillID        {  get { return _data.SkillID ;                         }  }
	public uint   TargetWeaponID {  get { return _data.TargetWeaponID ;                  }  }
	public uint   AdvancedUse_renbi { get { return _data.AdvancedUse_renbi ;             }  }
	public uint   AdvancedUse_WeaponID  { get { return _data.AdvancedUse_WeaponID ;      }  }
	public byte   AdvancedUse_WeaponCount { get { return _data.AdvancedUse_WeaponCount ; }  }
	public string Description    {  get { return Language.Get( _data.Description , "Tables" ) ; }  }
	public uint   InitialExp     {  get { return _data.InitialExp ;                      }  }
}
