/*
 * Holds game-wide session state as one Unity component: saved settings, device and player details,
 * weapon and currency data, PvP records, subsystem objects, and events that other code raises
 * through it. InitAllMembers must run before most members are used. It keeps the object across
 * scene loads, reads saved preferences, draws random masks, builds the lookup tables and creates
 * the subsystems. Several counters are stored XORed with, or offset by, those masks, so their
 * fields read correctly only while the masks stay the same. The weapon list property keeps a
 * filtered, sorted cache that it rebuilds when its source list changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

using ClientProvider;
using GameProto;

using ProtoBuf;




[ExecuteInEditMode]
public partial class CSGlobalData : MonoBehaviour
{	
	public event EnemyHide EnemyHideEvent;

	public bool isUICameraMove = true;

	private const byte maxDragonLevel = 10;	
	public const byte iRankCount = 3;

	/// <summary>
	/// Passes the object to every handler on EnemyHideEvent. The null check skips the call when no
	/// handler is attached, because invoking an empty event throws NullReferenceException.
	/// </summary>
	public void HideEnemy(GameObject _obj)
	{
		if(EnemyHideEvent != null)
			EnemyHideEvent(_obj);
	}

	public event Action OnTitleLevelChange;
	
	public event BeginLoad BeginLoadEvent;

	public event LoadingStatus LoadingStatusEvent;


	public event Action NotNetEvent;
	public event Action CoverYixinAccount;
	public event Action TransferGuestPropertyEvent;

	public event OnFronzenAccount FrozenAccountEvent;

	public event Action EventReadSystemActivity;
	public event EventOnReadMessage OnReadMsg;
	public event Action MsgReadyEvent;

    

	public char _Seperator = '|';
	public char _INTERAL_MASK = ',';	
	public string Version = string.Empty;

    //===============================================================================
        
    public List<PvpResultPair> resultListDetail = new List<PvpResultPair>();//pvp对战历史结果列表
	/// <summary>
	/// Starts one day before the object is created, so the stored refresh time is already a day old
	/// at startup.
	/// </summary>
	public DateTime lastAutoRefreshPVPHistory = DateTime.Now.AddDays(-1);
	public Pvp_Player_Matching_Data MyData = new Pvp_Player_Matching_Data();//自己的info
	public Pvp_Player_Matching_Data CoData = new Pvp_Player_Matching_Data();//对手的info

	public int weaponPackageNum = 99;//忍具包最大存储数量
    //===============================================================================
	public bool isForceShowMissionRedPoint = false;

    public bool isAcceptedUpgradeNinjaFeedBack = true;

    #region ------------------------------------------new weapon system-----------------------------------------------
    public List<BanWeaponTemp> list_BanWeaponTemp = new List<BanWeaponTemp>();	
    /// <summary>
    /// Cached result of list_BanWeaponWithoutMaterial: the entries of list_BanWeaponTemp that are
    /// not materials, kept in sorted order.
    /// </summary>
    private List<BanWeaponTemp> mlist_BanWeaponWithoutMaterial = new List<BanWeaponTemp>();

    /// <summary>
    /// Snapshot of the source list's count and contents at the last rebuild. The property compares
    /// against it to detect changes.
    /// </summary>
    private int iPreBanWeaponNum = 0;
    private List<BanWeaponTemp> mlist_PreBanWeaponTemp = new List<BanWeaponTemp>();
    public List<BanWeaponTemp> list_BanWeaponWithoutMaterial
    {
        get
        {		
			// Rebuilds when the cache is empty, the count changed, or any current entry is missing
			// from the snapshot (matched by the element's Equals). A replaced entry with the same
			// count is caught by the TrueForAll check: 5 entries with one swapped still gives 5,
			// but the new entry fails Contains. An empty source list, or one with only materials,
			// leaves the cache empty and forces a rebuild on every read. While isNewWeaponGuide is
			// set and the title level index is 2 or more, every read rebuilds.
			if (this.mlist_BanWeaponWithoutMaterial.Count == 0 || this.list_BanWeaponTemp.Count != this.iPreBanWeaponNum || !this.list_BanWeaponTemp.TrueForAll(this.mlist_PreBanWeaponTemp.Contains) || (this.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2))
			{
				this.mlist_BanWeaponWithoutMaterial.Clear();
				for (int i = 0; i < this.list_BanWeaponTemp.Count; i++)
				{
					if (!BanTools.IsMaterial(this.list_BanWeaponTemp[i].id))
					{
						mlist_BanWeaponWithoutMaterial.Add(this.list_BanWeaponTemp[i]);
					}
				}
				// Order comes entirely from BanWeaponTempCompare, so lookups that take the first
				// match depend on it.
				this.mlist_BanWeaponWithoutMaterial.Sort(new BanWeaponTempCompare());
				this.iPreBanWeaponNum = this.list_BanWeaponTemp.Count;
				// Copies the list, so later edits to list_BanWeaponTemp do not also change the
				// snapshot. The elements are shared, not copied.
				this.mlist_PreBanWeaponTemp = new List<BanWeaponTemp>(this.list_BanWeaponTemp);
			}
            // Returns the cache itself. Callers that modify it change what later reads see, until
            // the next rebuild.
            return this.mlist_BanWeaponWithoutMaterial;
        }
    }
      
    public  ulong iCurrentWeaponInstID = 0;

	/// <summary>
	/// Fallback used by the weapon helpers below. It is created in InitAllMembers, so those helpers
	/// throw NullReferenceException when an id is invalid before that call.
	/// </summary>
	public BanWeaponTemp weaponTemp_Default;

	public int CurrentFantuanLeft = 0;

	public bool isTimeLimitGift;
	public byte bSpecialTitle;
	public bool isLotteryOnMenu;
	public bool isNewWeaponGuide;
	public bool isNewWeaponFinish;
	public DateTime Certainly5StarWeaponTime;
	public ulong uNewWeaponGuideInstID;
	public string[] FirstBuyJadeTag;
	public bool purchasedStarterPackage;
	public string JadeSale;

	public bool IsNinjaIndexCorrect(int _index)
	{
		// Accepts 0 through NinjaKind-1. NinjaKind is 9 after InitAllMembers, so 0 to 8 pass.
		// Before that it is 0 and every index fails.
		return _index >= 0 && _index < this.NinjaKind;
	}

    public bool IsWeaponIDCorrect(int _idx)
    {
        // Valid weapon ids are 501 to 600 inclusive. The default template created in
        // InitAllMembers uses 501, the lowest of them.
        return (_idx >= 501 && _idx <= 600);
    }

	public string GetWeaponPicByID(int _weapon)
	{
        // Any id outside 501 to 600 is replaced by the default template's id before the lookup.
        // For example, 700 becomes 501.
        if(!IsWeaponIDCorrect(_weapon))
        {
            _weapon = weaponTemp_Default.id;
        }

		ItemLocalizationWrapper temp = BanDataManager.Instance.GetItem(_weapon);
		return temp.PictrueID;
	}

	public string GetWeaponNamePicByID(int _weapon)
	{
        if (!IsWeaponIDCorrect(_weapon))
        {
            _weapon = weaponTemp_Default.id;
        }

		ItemLocalizationWrapper temp = BanDataManager.Instance.GetItem(_weapon);
		return temp.NamePictrue;
	}

    public int GetWeaponStarByID(int _weaponId)
	{
        int weaponStar = 1;

		// Reads the star value from the weapon table record instead of the item data used by the
		// picture helpers. The initial value of 1 is always overwritten.
		MobileClient.TableManager _tblMgr = MobileClient.SystemEnv.GetInstance().GetManager<MobileClient.TableManager>();
		MobileClient.WeaponTable _weaponTbl = _tblMgr.GetTable<MobileClient.WeaponTable>();
		WeaponLocalizationWrapper _weaponTemplate = null;

        int weaponid = _weaponId;
		if (!PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(weaponid))
		{
			weaponid = PublicHolder.Instance.GlobalData.weaponTemp_Default.id;
		}

		// The table key is the weapon id cast to uint. After the fallback above, the id is always
		// in the 501 to 600 range.
		_weaponTemplate = new WeaponLocalizationWrapper(_weaponTbl.GetRecordByKey((uint)weaponid));

		weaponStar = _weaponTemplate.Star;

		return weaponStar;
	}

    public BanWeaponTemp GetBanWeaponTempByInstID(ulong _InstId)
    {
        // Searches the filtered cache, which may rebuild first, so material entries are never
        // returned even when their instance id matches.
        BanWeaponTemp _banWeaponTemp = list_BanWeaponWithoutMaterial.Find(
            delegate(BanWeaponTemp obj)
            {
                return (obj.instID == _InstId);
            }
        );

        // No match gives the default template instead of null. Callers cannot tell a missing
        // instance from the default weapon.
        if(null == _banWeaponTemp)
        {
            _banWeaponTemp = this.weaponTemp_Default;
        }

        return _banWeaponTemp;
    }
#endregion
    //===============================================================================
	public byte GetAppChannel()
	{
		// Maps the publish channel to a byte code. Three channels use theAppChannel, three
		// specific channels get the fixed codes 22, 23 and 24, and all others, including the
		// explicit group below, use the channel's ChannelCode. The starting value of 1 is
		// overwritten in every branch. The byte casts keep only the low 8 bits, so a code of 300
		// becomes 44.
		byte retCode = 1;
        switch (PublishChannelHandler.Singleton.Channel.ChannelType)
        {
            case PublishChannelTypes.Channel_360:
            case PublishChannelTypes.Channel_Yixin:
            case PublishChannelTypes.Channel_duandai:
                retCode = (byte)PublicHolder.Instance.GlobalData.theAppChannel;
                break;                 
            case PublishChannelTypes.Channel_Meizu:
            case PublishChannelTypes.Channel_Oppo:
            case PublishChannelTypes.Channel_Vivo:
            case PublishChannelTypes.Channel_Lenovo:
            case PublishChannelTypes.Channel_Huawei:
                retCode = (byte)PublicHolder.Instance.PublishChannelHanderer.Channel.ChannelCode;
                break;   
            
			case PublishChannelTypes.Channel_Meizu_sdk:
				retCode = 22;
				break;
			case PublishChannelTypes.Channel_Meizu_self:
				retCode = 23;
				break;
			case PublishChannelTypes.Channel_Meizu_37:
				retCode = 24;			
				break;			
            default:
                retCode = (byte)PublicHolder.Instance.PublishChannelHanderer.Channel.ChannelCode;
                break;
        }          		

		return retCode;
	}
	//===============================================================================
	
	public string GetDesByRewardName(TreasureName _type)
	{
		string desRewardName = string.Empty;
		// Uses the TreasureName enum value directly as the item id. When no item is found the
		// result stays an empty string.
		ItemLocalizationWrapper temp = BanDataManager.Instance.GetItem((int)_type);
		if (temp != null)
		{
			desRewardName = temp.Name;
		}

		return desRewardName;
	}

	public AppChannel theAppChannel;
	public GameState theGameState;
	public GameMode theGameMode;
	public PoolType thePoolType;
	public PoolType lastPoolType;
	public YixinShareWordType theYixinShareType;
	
	public int intCurrentLevel;
 	public int iContinueNinja;
	public int curLevel;
	public bool isGameWillStart;
	public bool isNinjaFootSmoke;
	public bool isBtnClick;
	public float flBtnEnableTime;



	public bool widescreen;
	public int iShowMarkDis;

	public float flmoveRate;
	public float flBaseMoveRate;

	public bool isCameraShake;

	public bool logSwitch;

	public float flDelayInitTime;

	
	public List<GameObject> AllSmallEnemys;
	public List<GameObject> AllEnemys;
	public List<GameObject> AllCoins;
	public List<GameObject> AllBenefit;

	public bool isAutoGetCoin;
	public bool isIncreaseCoin;
	public bool isDragonGetCoin;
	public bool isBoss1Shadow;

	public int intSkillIndex;

	public int ScoreRate;

	private float mflCurSkill;
	public float flCurSkill
	{
		// Stored as value minus a random float offset and read back by adding it. With an offset
		// of 1200, setting 35 stores -1165 and reading gives 35. Float rounding can shift the
		// result slightly for large values.
		get { return this.mflCurSkill+PublicHolder.Instance.GlobalData.myfloatSecretor; }
		set { this.mflCurSkill=value-PublicHolder.Instance.GlobalData.myfloatSecretor; }
	}

	private int mIntBaseSkill;
	public int intBaseSkill
	{
		// Stored XORed with myintSecretor, and XOR again restores it. With a mask of 6, setting 10
		// stores 12, and 12^6 reads 10. A value written under one mask reads wrongly once the mask
		// changes.
		get { return this.mIntBaseSkill^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { this.mIntBaseSkill=value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}

	public bool isSkillUp;
	public bool isSkillReady;
	public bool isPauseCollectSkill;

	public bool isLineDeactive;
	public bool isLineChasing;

	private int mIsServerSelectable = 0;
	
	public bool isServerSelectable
	{
		// Backed by an int. Only 1 reads true, and the setter writes only 1 or 0.
		get { return (bool)(this.mIsServerSelectable == 1); }
		set { this.mIsServerSelectable = (value ? 1 : 0); }
	}
	
	public int NinjaIndex;
	public int iScrollHorIndex;
	public bool isFireFly;

	public bool isTestingEnemy;
	public string StrTestEnemy;

	public int iFanTuanIndex;
	public int iWeaponIndex;
	
	public int iTotalFriendAdd;
	
	public bool isMenuTitleChange;
	
	public bool isLevelUpRequireRankUpdate;
	public bool isHideRankReward;
	public int iLeftLimit;
	public int iRightLimit;
	
	public int iAreaFriendIdx;
	
	public string DeviceModel;
	public uint ScreenHeight;
	public uint ScreenWeight;
	public string OperatingSystem;
	
	public ulong myulongSecretor;
	public float myfloatSecretor;
	public uint myuintSecretor;
	public int myintSecretor;

	public bool isMusicOn;
	public bool isSoundEffect;
	public int isFanTuanRemindOn;
	public int isMelmeLioRemindOn;
	public int iOperationMode;
	public bool isShowNewTitleHint;

	public bool isFirstBuy;
	public bool isNeedLoadDailyMissionFromServer;

	public int iDailyMissionTip;

	public bool isUpdateMessage;

	public bool isShowGiftBox;

	public bool isAddGrandBam;
	public bool isAddFlyBam;

	public bool isTitleExam = false;
    public bool isLoadingTitleUp = false;
	public bool isLevelUnlockExam = false;

	public bool isFirstChangeCoin1;
	public bool isFirstChangeCoin2;

	public bool isIphone20Open;
	public bool isMoyandaoOpen;
	
	public bool isRatingApp;
	
	public int iSetNickNameCount;
	public bool isGetMedalNum;
	public bool isGetDragonFeedInfo;

	public ServerType theServerType;
	public bool isNeedReadSystemActivity = false;

	/// <summary>
	/// public byte BuyOpenItemIndex
	/// impact on the consume when server side is on operation
	/// if VALUE is 0, client is assense the consume;	
	/// if VALUE is 1, client is asking the consume;
	/// </summary>
	private byte mBuyOpenItemIndex;
	public byte BuyOpenItemIndex
    {
        // Both directions clamp to valid indexes of buyOpenItemCost. With the four costs set in
        // InitAllMembers, setting 9 stores 3. Access throws while buyOpenItemCost is still null.
        get { return (byte)Mathf.Clamp(mBuyOpenItemIndex, 0, buyOpenItemCost.Length-1); }
        set { mBuyOpenItemIndex = (byte)Mathf.Clamp(value, 0, buyOpenItemCost.Length-1); }
    }
	public int[] buyOpenItemCost;

	private uint mGameToken=0;
	public uint GameToken
	{
        // Uses the uint mask. InitAllMembers does not re-encode mGameToken, so a read before any
        // set returns myuintSecretor rather than 0.
        get { return mGameToken^myuintSecretor; }
        set { mGameToken = value^myuintSecretor; }
	}

	private int mCurrentTitleExamIndex = 0;
	public int CurrentTitleExamIndex
	{
		// Same XOR scheme with this object's int mask. TargetTitle, TotalHammerAdd and PvPCount
		// below work the same way.
		get { return mCurrentTitleExamIndex^myintSecretor; }
		set { mCurrentTitleExamIndex = value^myintSecretor; }
	}

    private int mTargetTitle = 0;
    public int TargetTitle
    {
		get { return mTargetTitle ^ myintSecretor; }
		set { mTargetTitle = value ^ myintSecretor; }
    }

    private int mTotalHammerAdd = 0;
    public int TotalHammerAdd
    {
        get { return mTotalHammerAdd ^ myintSecretor; }
        set { mTotalHammerAdd = value ^ myintSecretor; }
    }

	private int mGetFeatherNum = 0;
	public int GetFeatherNum
	{
		// These three take the mask from PublicHolder.Instance.GlobalData rather than this. They
		// match the other masked fields only when this object is that instance.
		get { return mGetFeatherNum^PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mGetFeatherNum = value^PublicHolder.Instance.GlobalData.myintSecretor; }
	}
    private int mMeatAndMilkNum = 0;
	public int MeatAndMilkNum
	{
        get { return mMeatAndMilkNum ^ PublicHolder.Instance.GlobalData.myintSecretor; }
        set { mMeatAndMilkNum = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}   
    private int mWeaponHammerNum = 0;
	public int WeaponHammerNum
	{
        get { return mWeaponHammerNum ^ PublicHolder.Instance.GlobalData.myintSecretor; }
        set { mWeaponHammerNum = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}   

    private int fishCount
    {
        get
        {
            return this.Treasure.TreasureAmount(TreasureName.Fish);
        }
    }

	public bool isSpeedMode;
	public bool isPvPMode;
	public int pvpCostMode;
	
	#region msg control
	public CSMsgControl MsgControl;

	private int cupCount;

	#endregion
	
    private int mPvPCount = 0;
    public int PvPCount
	{
		get
		{ return mPvPCount^myintSecretor;}
		set
		{mPvPCount = value^myintSecretor;}
	}

    private int mWeaponLotterCount;
	public int WeaponLotteryCount
    {
        // Clamps on read only, and the raw value is stored. Setting 0 reads as 1, and setting 7
        // reads as 4.
        get { return Mathf.Clamp(mWeaponLotterCount, 1, 4); }
        set { mWeaponLotterCount = value; }
    }

	public bool isShowNinjawarResult;
	public bool isEnterNinjaWarResultFromInterface;

	public int CoSkinIndex;	
	
	public Queue<GameObject> qRainDrop;
	public Queue<GameObject> qRainCircle;

	public uint myId;

	public byte mySnType;
	public string mySnId;

	public string myNickName;
	
	public string myServerIP;
	public int myServerPort;

	public string mySpecialIp;
	public int mySpecialPort;
	public string mySpecialPayUrl;

    public ulong PvpMathchId = 0;
	
	public string DeviceInfo;

	public string CoNickName;

	public string IDFA;

	private uint myEnBestScore=0;

	private uint mTotalBestScore=0;

	public NinjaProperty[] NinjaList;
	public NinjaInUse ninjaInUse;
	public NinjaHandler ninjaHandler;
	public DragonHandler dragonHandler;

	public int NinjaKind;
	public int OriginalNinjaKind = 7;
	public byte SkinCount;
	public byte PoolKind;
	
	private int SkillNameKind;
	
	public int DragonKind;
	public DragonProperty[] DragonList;

	public CurrencyExchange dollar2Jade;
	public CurrencyExchange jade2Coin;
	public CurrencyExchange jade2Energy;
	public NA_IAPManager.BankSystem Bank;
	public TreasureBox Treasure;
	public int[] ListOpenInt;
	
	public EnergySystem Energy;
	public BonusSystem CoinBonus;
	
	public Friend AllFriends;

    #region -----------------------rank award----------------------------------
    public int mCurRank = 0;

    //显示名次信息
    public bool isShowRankRewardWithoutBoard = false;
    //有奖励板子显示
    public bool isShowRankRewardWithBoard = false;
    public string StrRankDesTitle;//领取标题
    public string StrRankDesDetail;//领取正文
    #endregion

    #region -----------------------competition-----------------------------------
	public Competition AllCompetitions;
	public Competition AllCompetitionsRewards;
    #endregion

	public TitleSystem Title;
	public MissionUnit[] MissionList;

	private List<NinjaName> listNinjaAvail;
	private List<SwordName> listSwordAvail;
	private List<DragonName> listDragonAvail;

	public ClientAssistant client;
	public bool isServerConnected=false;	
	
	private uint myEncryptor;

	/// <summary>
	/// Empty until InitAllMembers fills them, so index lookups before that throw
	/// IndexOutOfRangeException.
	/// </summary>
	private string[] strNextUnlockDes = new string[0];
	public string[] strTitleName = new string[0];
	private byte[] unlockTitleLevel = new byte[0];
	private uint[] listOfLevelWithFame = new uint[0];
    public DailyRewardSystem DailyRewardSingleton = new DailyRewardSystem();

	/// <summary>
	/// The final argument, 8, equals the PoolKind value set in InitAllMembers.
	/// </summary>
	public AutoLocalizedStringArray PoolName = new AutoLocalizedStringArray("MENUS_MAIN_LEADERBOARD_RANKS", "Game.unity", 8);

    public List<CharacterDetails> ListCharcterDetails = new List<CharacterDetails>();

    public uint myLastWeekScore;

    public bool isRejectReceiveEnergy;

    private bool mIsSystemLoading=true;

    public bool IsNewSystemLoading;

    private string mNotPassedFromServer = string.Empty;
    private string mPassedFromServer = string.Empty;


	private DateTime mNextOpenCompetitionTime;
	private DateTime mNextCompetitionBonusTime;
	private int mSystemInitialDay;

	private float mInitStartUpTime;
	private DateTime mSystemInitTime;
	private bool mIsNeedInitAgain= false;

    public MonthlyCard TheMonthlyCard;

    public byte iRankIndex;
    public uint iRankScore;

	public ActivitySystem ActSystem;

	public uint[] SingleDailyAmout;
	public DailyUnit CurrentDailyMission;
	public int DMTypeKind;

	public	DragonName DragonInuse;

	public TutorialSystem Tutorial;
	public GiftSystem GiftSys;

	public int MsgTypeKind;
	public MessageSystem MsgSystem;
	private bool isReadAllMessageMode = false;

	public DomainSystem DoSystem;

	#region new features of ninja continue
	private List<ContinueNinjaProperty> mListOfContinueNinja;
	public int iContinueNinjaNum;
	#endregion
	#region new features of ninja continue

	public OnlineNotice NoticeSystem;
	
	public AllPoolUnit TheAllPoolUnit;
	#endregion

	private TimeLimitGift mLimitGift;
	public CSTimerLimitGift_Data AllTimerGift;

    #region -----------------------purchase extra rewards-----------------------
    public PurchasedJadeRewardSystem PurchasedJadeRewards;
    #endregion

	#region bundle version requirements
	/// <summary>
	/// Eight fixed store product identifiers. The trailing numbers mark each one's array index.
	/// </summary>
	public string[] productID = new string[8]
	{ 
		"com.zenvalor_na.nmd2.jade_001"     //0
		,"com.zenvalor_na.nmd2.jade_002"  //1
		,"com.zenvalor_na.nmd2.jade_003"    //2
		,"com.zenvalor_na.nmd2.jade_004"     //3
		,"com.zenvalor_na.nmd2.jade_005"     //4
		,"com.zenvalor_na.nmd2.jade_006"     //5
		,"com.zenvalor_na.nmd2.starter_package" //6
		,"com.zenvalor_na.nmd2.steve_aoki_skin"     //7
	};
	#endregion

	public List<CharacterProperty> ListAllCharacter = new List<CharacterProperty>();

	public int iMaxRankListCount = 29;

	/// <summary>
	/// Left empty. Unity constructs MonoBehaviours itself, and all setup happens in InitAllMembers.
	/// </summary>
	public CSGlobalData()
	{
	}

	#region aboutGolden Key

	public int GetTotalKeyNum()
	{
		// Sum of the gold and silver key counts in Treasure, read through the shared instance.
		return PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Gold) + PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Silver);
	}
	#endregion

	public void InitAllMembers()
	{
		// Keeps this GameObject, and with it all this state, alive when a new scene loads.
		UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
		this.iDailyMissionTip = PlayerPrefs.GetInt("iDailyMissionTip", 0);
		// Commas in the model string are replaced with underscores, so it contains no commas.
		this.DeviceModel = SystemInfo.deviceModel.Replace(",", "_");
		this.ScreenHeight = (uint)Screen.height;
		this.ScreenWeight = (uint)Screen.width;
		this.OperatingSystem = SystemInfo.operatingSystem;
		this.myNickName = string.Empty;
		new CSDataTool("12345678");
		// A stored "0", or no stored value, means on. Any other stored string turns music off.
		// Sound effects follow the same rule.
		this.isMusicOn = (PlayerPrefs.GetString("isMusicOn", "0") == "0");
		this.isSoundEffect = (PlayerPrefs.GetString("isSoundEffect", "0") == "0");
		this.isFanTuanRemindOn = PlayerPrefs.GetInt("isFanTuanRemindOn", 0);
		this.iOperationMode = PlayerPrefs.GetInt("iOperationMode", 0);
		// This one defaults to "1", so the hint is on only when "0" has been saved explicitly.
		this.isShowNewTitleHint = (PlayerPrefs.GetString("isShowNewTitleHint", "1") == "0");
		this.AllSmallEnemys = new List<GameObject>();
		this.AllEnemys = new List<GameObject>();
		this.AllCoins = new List<GameObject>();
		this.AllBenefit = new List<GameObject>();
		this.qRainDrop = new Queue<GameObject>();
		this.qRainCircle = new Queue<GameObject>();
		// Each mask byte comes from Random.Range(0, 256), whose integer maximum is exclusive,
		// giving 0 to 255. These draws happen before the reseed further down, so they use the
		// generator's earlier state.
		this.myulongSecretor = BitConverter.ToUInt64(new byte[]
		{
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256)
		}, 0);
		// The integer overload is used, so the float offset is a whole number from 500 to 4999.
		this.myfloatSecretor = (float)UnityEngine.Random.Range(500, 5000);
		this.myuintSecretor = BitConverter.ToUInt32(new byte[]
		{
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256)
		}, 0);
		this.myintSecretor = BitConverter.ToInt32(new byte[]
		{
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256),
			(byte)UnityEngine.Random.Range(0, 256)
		}, 0);
		// Player builds fill both IDFA and DeviceInfo from the device identifier and register it
		// with Appsee. In the editor only DeviceInfo is set, and IDFA keeps its previous value.
		if (!Application.isEditor)
		{
			this.IDFA = SystemInfo.deviceUniqueIdentifier.Trim();
			this.DeviceInfo = SystemInfo.deviceUniqueIdentifier.Trim();
			Appsee.SetUserID(this.IDFA);
		}
		else
		{
			this.DeviceInfo = SystemInfo.deviceUniqueIdentifier.Trim();
		}
		this.UpdateServerInfo();
		new CSLevelData();
		if (this.client == null)
		{
			this.client = new ClientAssistant();
		}
		// Limits automatic reconnects to 3.
		this.client.AutoReconnectLimit = 3;
		// Removing before adding keeps the handler attached exactly once, even if InitAllMembers
		// runs again. Removing a handler that is not attached does nothing.
		this.client.ConnectStatusChangedEvent -= new ClientAssistant.OnConnectStatusChanged(this.OnConnectStatusChanged);
		this.client.ConnectStatusChangedEvent += new ClientAssistant.OnConnectStatusChanged(this.OnConnectStatusChanged);
		// The int cast keeps only the low 32 bits of the tick count. Every random draw after this
		// follows the new seed.
		UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
		this.ScoreRate = 30;
		this.isGameWillStart = false;
		this.curLevel = 0;
		this.flmoveRate = 1.5f;
		this.flBaseMoveRate = 150f;
		this.dollar2Jade = new CSGlobalData.CurrencyExchange(6, "0.99,60,4.99,320,9.99,700,24.99,1800,49.99,3700,99.99,7500");
		this.jade2Coin = new CSGlobalData.CurrencyExchange(6, "50,5000,100,11000,200,23000,500,60000,1500,188000,3000,388000");
		this.strTitleName = new string[]
		{
			"Unproven",
			"Student",
			"Initiate",
			"Generalist",
			"Scout",
			"Vanguard",
			"Specialist",
			"Instructor",
			"Leader",
			"Elite"
		};
		// Eleven levels, 5 and then 10 to 100 in steps of 10, against ten title names. Index
		// lookups must stay within the shorter array they use.
		this.unlockTitleLevel = new byte[]
		{
			5,
			10,
			20,
			30,
			40,
			50,
			60,
			70,
			80,
			90,
			100
		};
		// Ascending table starting at 0. Each entry is at least the one before it.
		this.listOfLevelWithFame = new uint[]
		{
			0u,
			10u,
			20u,
			30u,
			40u,
			50u,
			60u,
			70u,
			80u,
			90u,
			100u,
			110u,
			130u,
			150u,
			170u,
			190u,
			210u,
			240u,
			270u,
			300u,
			330u,
			370u,
			410u,
			460u,
			510u,
			570u,
			630u,
			700u,
			780u,
			860u,
			950u,
			1050u,
			1160u,
			1280u,
			1410u,
			1550u,
			1700u,
			1860u,
			2030u,
			2210u,
			2400u,
			2610u,
			2830u,
			3060u,
			3310u,
			3570u,
			3850u,
			4140u,
			4450u,
			4780u,
			5100u,
			5500u,
			5900u,
			6300u,
			6800u,
			7300u,
			7800u,
			8300u,
			8800u,
			9400u,
			10000u,
			10700u,
			11500u,
			12300u,
			13100u,
			14000u,
			14900u,
			15900u,
			16900u,
			17900u,
			19000u,
			20300u,
			21600u,
			22900u,
			24300u,
			25700u,
			27200u,
			28800u,
			30400u,
			32100u,
			33800u,
			35800u,
			37800u,
			39900u,
			42100u,
			44300u,
			46600u,
			49000u,
			51500u,
			54000u,
			56600u,
			59400u,
			62300u,
			65300u,
			68400u,
			71600u,
			74900u,
			78200u,
			81600u,
			85100u,
			88700u,
			92400u
		};
		// Ten descriptions followed by three empty strings, so the array is longer than
		// strTitleName.
		this.strNextUnlockDes = new string[]
		{
			"Gain more Honor to reach the Student Title and unlock abilities below.",
			"Pass the Initiate Dojo challenge to unlock abilities below.",
			"Pass the Generalist Dojo challenge to unlock abilities below.",
			"Gain more Honor to reach the Scout Title and unlock abilities below.",
			"Pass the Vanguard Dojo challenge to unlock abilities below.",
			"Gain more Honor to reach the Specialist Title and unlock abilities below.",
			"Pass Instructor Dojo challenge to unlock abilities below.",
			"Gain more Honor to reach the Leader Title and unlock abilities below.",
			"Gain more Honor to reach the Elite Title and unlock abilities below.",
			"More Titles will become available soon!",
			string.Empty,
			string.Empty,
			string.Empty
		};
		// These counts size the arrays created just below. NinjaKind also bounds
		// IsNinjaIndexCorrect.
		this.NinjaKind = 9;
		this.SkinCount = 2;
		this.PoolKind = 8;
		this.iContinueNinjaNum = 7;
		// A new array holds only default elements. Entries must be assigned before their members
		// are used.
		this.NinjaList = new CSGlobalData.NinjaProperty[this.NinjaKind];
		this.DragonKind = 6;
		this.DragonList = new CSGlobalData.DragonProperty[this.DragonKind];
		this.SkillNameKind = 6;
		this.MsgTypeKind = 14;
		this.ninjaHandler = new CSGlobalData.NinjaHandler();
		this.dragonHandler = new CSGlobalData.DragonHandler();
		this.CoinBonus = new CSGlobalData.BonusSystem(10);
		this.Treasure = new CSGlobalData.TreasureBox();
		this.AllFriends = new CSGlobalData.Friend();
		this.AllCompetitions = new CSGlobalData.Competition();
		this.AllCompetitionsRewards = new CSGlobalData.Competition();
		this.listNinjaAvail = new List<NinjaName>();
		this.listSwordAvail = new List<SwordName>();
		this.listDragonAvail = new List<DragonName>();
		this.DMTypeKind = 12;
		// One slot per daily mission type, DMTypeKind being 12.
		this.SingleDailyAmout = new uint[this.DMTypeKind];
		this.CurrentDailyMission = new CSGlobalData.DailyUnit();
		this.Tutorial = new CSGlobalData.TutorialSystem();
		this.GiftSys = new CSGlobalData.GiftSystem();
		this.MsgSystem = new CSGlobalData.MessageSystem();
		this.ActSystem = new CSGlobalData.ActivitySystem();
		this.DoSystem = new CSGlobalData.DomainSystem();
		this.myEncryptor = BitConverter.ToUInt32(new byte[]
		{
			0,
			0,
			0,
			0
		}, 0);
		this.mListOfContinueNinja = new List<CSGlobalData.ContinueNinjaProperty>();
		this.NoticeSystem = new CSGlobalData.OnlineNotice();
		// Four costs, so BuyOpenItemIndex is clamped to 0 through 3.
		this.buyOpenItemCost = new int[]
		{
			0,
			100,
			300,
			500
		};
		// Re-encodes zero under the masks just drawn. 0 ^ mask stores the mask, so these getters
		// read 0. The float field stores minus the offset, so flCurSkill reads 0. intBaseSkill and
		// GameToken are not reset here.
		this.mTargetTitle = (0 ^ this.myintSecretor);
		this.mflCurSkill = 0f - this.myfloatSecretor;
		this.mCurrentTitleExamIndex = (0 ^ this.myintSecretor);
		this.mTotalHammerAdd = (0 ^ this.myintSecretor);
		this.mGetFeatherNum = (0 ^ this.myintSecretor);
		this.mMeatAndMilkNum = (0 ^ this.myintSecretor);
		this.mWeaponHammerNum = (0 ^ this.myintSecretor);
		this.mPvPCount = (0 ^ this.myintSecretor);
		this.isNeedLoadDailyMissionFromServer = true;
		// The fallback weapon helpers above read this object, so it must exist before any lookup
		// that receives an invalid id.
		this.weaponTemp_Default = new BanWeaponTemp(501, 1, 0uL);
		// Starts at the current local time.
		this.Certainly5StarWeaponTime = DateTime.Now;
	}
}
