/*
 * Declares the state and Inspector references of a MonoBehaviour that covers both the menus and a
 * running game. Its fields hold the menu, leaderboard, HUD, revival, score-summary and pre-game
 * shop UI, plus run state for movement, dragon, boost, rush, skills and scoring. Awake publishes
 * the instance through the static singleNinja so other code can reach it. Distance, coins, score
 * parts and several timers live in private backing fields behind properties that offset the stored
 * number by PublicHolder.Instance.GlobalData.myfloatSecretor, or XOR it with myintSecretor, and
 * undo that on read, so every access must go through the property. CheckCoins, once called, keeps
 * polling CSOfferWall every ten seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class CSNinja : MonoBehaviour
{
  /// <summary>
  /// Both Header attributes sit on menuNinjaLevelText, so the Inspector draws two stacked headings
  /// above it, and the uGUI group runs down to coinText, where the Leaderboards header takes over.
  /// </summary>
  [Header("Menu General")]
  [Header("uGUI Port Variables")]
  public DynamicSpriteText menuNinjaLevelText;
  public DynamicSpriteText menuWeaponLevelText;
  public DynamicImage menuNinjaHeadImage;
  public UnityEngine.UI.Image menuDragonHeadImage;
  public uGUISpriteLibrary dragonHeadLibrary;
  public Transform menuTitle;
  public NotificationControl messageNotification;
  public UnityEngine.UI.Text jadeText;
  public UnityEngine.UI.Text coinText;

  [Header("Leaderboards")]
  public LeaderboardFriendsScrollList leaderboardFriendsList;
  public LeaderboardRankedScrollList leaderboardRankedScrollList;
  public Transform leaderboardContainerParent;
  public Transform leaderboardMoveableContainer;
  public GameObject leaderboardFriendButtonActive;
  public GameObject leaderboardRankedButtonActive;
  public Transform leaderboardRankedRulesContainer;
  public Transform leaderboardRankedLotteryContainer;
  public Transform leaderboardAddFriendButton;
  public Transform leaderboardRankedCooldownContainer;
  public UnityEngine.UI.Text leaderboardRankedListTitle;
  public UnityEngine.UI.Text dailyListText;
  public UnityEngine.UI.Text friendsListText;

  [Header("HUD General")]
  public Transform hudRoot;
  public Transform hudTopRoot;
  public Transform hudTopLeftRoot;
  public UnityEngine.UI.Image skillLogoImage;
  public UnityEngine.UI.Image skillLogoFilterImage;
  public uGUISpriteLibrary skillLogoLibrary;
  public CSSkillUpgarde skillUpgrade;
  public Transform coinCollectionTarget;
  public UnityEngine.UI.Image pressLeftImage;
  public UnityEngine.UI.Image pressRightImage;
  public uGUISpriteLibrary movementSpriteLibrary;
  public uGUIPanelTweener skillButtonContainer;
  public RectTransform[] skillObjects;
  public UnityEngine.UI.Text scoreText;
  public GameObject skillUnusedRewardPrefab;

  [Header("HUD Right-Side")]
  public uGUIPanelTweener bonusContainer;
  public DynamicSpriteText bonusText;
  public uGUISpriteLibrary bonusMultiplierLibrary;
  public UnityEngine.UI.Image bonusMultiplierImage;
  public CSCharacterData characterDataContainer;
  public uGUIPanelTweener treasureContainer;
  public DynamicImage treasureImage;
  public UnityEngine.UI.Text treasureText;
  
  [Header("Revival Screen")]
  public GameObject revivalMenuPrefab;
  public Transform revivalRootParent;

  [Header("Score Summary Screen")]
  public RectTransform summaryRoot;
  public uGUIPanelTweener summaryLeftRoot;
  public uGUIPanelTweener summaryRightRoot;
  public RectTransform summaryNextButton;
  public RectTransform summaryPerformanceRoot;
  public uGUISpriteLibrary performanceSpriteLibrary;
  public UnityEngine.UI.Image performanceImage;
  public UnityEngine.UI.Image performanceLightImage;
  public RectTransform performanceProgressRoot;
  public RectTransform performanceProgress;
  public UnityEngine.UI.Text summaryCoinsTotal;
  public UnityEngine.UI.Text summaryCoinsGained;
  public UnityEngine.UI.Image summaryScoreModifierImage;
  public UnityEngine.UI.Text distanceText;
  public DynamicSpriteText finalScoreText;
  public RectTransform summaryShareButton;
  public uGUISpriteLibrary summaryBestScoreLibrary;
  public UnityEngine.UI.Image summaryBestScoreImage;
  public Transform summaryScoreGainedRoot;
  public UnityEngine.UI.Text summaryScoreGained;
  public uGUISpriteLibrary gameModeLibrary;
  public UnityEngine.UI.Image summaryGameModeImage;
  public RectTransform summaryDetailsRoot;
  public DynamicImage summaryCharacterImage;
  public UnityEngine.UI.Text preGameNinjaScoreBonusText;
  public UnityEngine.UI.Text preGameNinjaGoldBonusText;
  public UnityEngine.UI.Text preGameNinjaCritBonusText;
  public UnityEngine.GameObject theBlack;

  [Header("Pre-Game Shop")]
  public DynamicSpriteText[] preGameShopPrices = new DynamicSpriteText[0];
  public NotificationControl[] preGameShopNotifications = new NotificationControl[0];
  public UnityEngine.UI.Image[] preGameShopIsUsingImages = new UnityEngine.UI.Image[0];
  public Transform[] preGameShopBuyButtons = new Transform[0];
  public Transform[] preGameShopIsUsingBkgs = new Transform[0];
  
  [Header("Prefabs")]
  public GameObject serverBroadcastPrefab;
  public GameObject summaryFriendInfoPrefab;
  public RectTransform summaryFriendInfoParent;
  public GameObject summaryScoreDetailPrefab;
  public RectTransform summaryScoreDetailParent;
  public GameObject sharePicturePrefab;
  public RectTransform sharePictureParent;
  public GameObject acceptEnergyPrefab;
  public GameObject friendCharacterInfoScreenPrefab;
  public GameObject dailyRewardPopup;
  public GameObject facebookSettingsPromptPrefab;
  public GameObject xpGainedPrefab;
  public GameObject unlockedLevelExamPrefab;
  public GameObject dragonProgressBarPrefab;
  public GameObject newTitlePrefab;
  public GameObject dailyRankingPopup;
  public GameObject newRankStartPrefab;
  public GameObject passFriendPrefab;
  public GameObject weaponTutorialPrefab;
  public GameObject gameplayTutorialPrefab;
  public GameObject ObjRankReward;
  /// <summary>
  /// The Header attribute applies to weaponTutorialObjects. It starts the Tutorial group directly
  /// after ObjRankReward, with no blank gap in the Inspector.
  /// </summary>
  [Header("Tutorial")]
  public Transform[] weaponTutorialObjects = new Transform[0];

  /// <summary>
  /// It is public but hidden from the Inspector, so any link to a CSTutorialHint has to be made
  /// from code rather than by dragging in the editor.
  /// </summary>
  [HideInInspector]
  public CSTutorialHint csTutorialHint;

  [Header("Steve Aoki Integration")]
  public Transform TrSteveAokiRaft;
  public Transform TrSteveAokiRocket;

  /// <summary>
  /// Being static, the chosen ninja is shared by every CSNinja and outlives the instance, so a
  /// value set in the menu is still there when a new scene creates a fresh component.
  /// </summary>
  public static NinjaName chosenNinja;
  private float fFixChaseTime = 5f;
  /// <summary>
  /// Six fixed costs are held as uint, so none can be negative. Reading at index 6 or above throws
  /// ArgumentOutOfRangeException.
  /// </summary>
  private List<uint> ListOpenCost = new List<uint>(){500, 200, 800, 800, 1000, 800};
  private GameObject _facebookSettingsPrompt;
  /// <summary>
  /// Public fields are serialized, so on a loaded instance a value saved in the Inspector replaces
  /// this initializer of true; the private flags below keep their initializers.
  /// </summary>
  public bool hasInitFriendList = true;
  private bool isFirstInitFriendList = true;
  private bool isFirstReadMsg = true;

  [Header("Other Variables")]
  public GameObject theBG;
  public GameObject theBlack_noTrans;
  /*====================GAME=====================*/
  public Transform TrDragonHead;
  public SmoothMoves.BoneAnimation NinjaAnim;
  private Transform myTrans;
  public CapsuleCollider NinjaColider;
  public CSReuseablePicture PSWeapon;
  public GameObject ObjBlood;
  public PackedSprite PSHintInHand;
  public bool isDying;
  public Transform TrPressSkillHint;
  private bool isNinjaShowAfterDie;
  public bool isDisableNinjaAction;
  public bool monkeyDisableNinjaAction;
  public CSMainCamera csCamera;
  public Transform TrailRender;
  public Texture2D[] picTrailRender;
  public Transform theSelectedTrailRender;
  private float prePosX;
  public GameObject p_smokefoot;
  public GameObject p_smokejump;
  public GameObject p_smokejump2;
  public GameObject p_smokedown;
  /// <summary>
  /// The static queue has no initializer, so it stays null until some code assigns a Queue, and it
  /// is shared by every instance.
  /// </summary>
  public static Queue<GameObject> qSmokeFoot;
  /// <summary>
  /// The backing field holds the shifted distance. Read and write it only through flDistance below,
  /// or values come out offset by the secretor.
  /// </summary>
  private float mFlDistance = 0f;
  
  /// <summary>
  /// The setter stores value minus myfloatSecretor and the getter adds it back. With a secretor of
  /// 3, setting 10 stores 7 and reading returns 10. The secretor is read on every access, so a
  /// value only reads back unchanged while myfloatSecretor stays the same; until the first set, the
  /// getter returns the secretor itself, because the field starts at 0.
  /// </summary>
  public float flDistance
  {
    set {mFlDistance = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mFlDistance + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  public float fDisAdd;
  public GameObject ObjHead;
  public Transform TrHeadContainer;
  public PackedSprite[] PSAllHead;
  public PackedSprite[] PSAllHeadUpDress;
  private PackedSprite theCurHead;
  public GameObject ObjSkirt;
  public GameObject ObjYuXueSkirt;
  public GameObject ObjXiaoShiMeiSkirt;
  private GameObject theSkirt;
  public GameObject ObjBaiFaAttack;
  private GameObject TheBaiFaAttack;
  public Material MatNinjaSelected;
  public Material MatFriendNinjaChange;
  public Material MatNinjaChange;
  public float flUpYvalue;
  public float flDownYvalue;
  public float flmoveFactor;
  public float flXoffsetOnScreen;
  private float speed;
  private Vector3 prePos;
  private Vector3 upPos;
  private Vector3 movePos;
  private float preYValue;
  public Transform TrAnim_SkillName;
  public Transform TrAnim_SkillOutlook;
  private int intYLimit;
  /// <summary>
  /// jumpCount uses the anti-cheat library's ObscuredInt type directly, instead of the
  /// secretor-offset scheme used by the neighbouring counters.
  /// </summary>
  private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt jumpCount;
  private bool isScreenAction;
  private bool isJump;
  public bool isDown;
  private bool isFly;
  public bool isToLineDown;
  private bool is0Degree;
  private bool isSkyToOtherSide;
  private bool isSkyToNormal;
  private bool isBambooDie;
  private bool isBladeDie;
  private Transform TrBambooInsideNinja;
  private bool is180Degree;
  private bool isRotate;
  private bool isShowNinja;
  private bool isFloatShown;
  public GameObject ObjCloudAppear;
  public GameObject ObjConfettiAppear;
  public GameObject ObjCloudTrail;
  private GameObject theCloudTrail;
  public Transform TrMonkeyCloud;
  /// <summary>
  /// mCoinNum and mCoinTotal hold shifted values and are read through CoinNum and CoinTotal, which
  /// use the same subtract-on-set, add-on-get scheme as flDistance.
  /// </summary>
  private float mCoinNum = 0;
  private float mCoinTotal = 0;
  
  public float CoinNum
  {
    set {mCoinNum = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mCoinNum + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  public float CoinTotal
  {
    set {mCoinTotal = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mCoinTotal + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  /// <summary>
  /// The backing field starts at 0, so before the first set, Add_Coin reads as myintSecretor rather
  /// than 0.
  /// </summary>
  private int mAdd_Coin = 0;
  
  /// <summary>
  /// XOR undoes itself, so applying it with the same key on set and on get gives back the original.
  /// With a key of 5, setting 3 stores 6, and reading gives 6 ^ 5 = 3. Negative values round-trip
  /// too, since XOR acts on the raw bits.
  /// </summary>
  private int Add_Coin
  {
    set {mAdd_Coin = value ^ PublicHolder.Instance.GlobalData.myintSecretor;}
    get {return (mAdd_Coin ^ PublicHolder.Instance.GlobalData.myintSecretor);}
  }
  private float mScore_Before = 0;
  
  /// <summary>
  /// Score_Before is private and kept in the shifted float form, like the score parts that follow.
  /// </summary>
  private float Score_Before
  {
    set {mScore_Before = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mScore_Before + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  private float mScore_Total;
  
  /// <summary>
  /// Score_Total has no setter and ignores mScore_Total. Each read rebuilds it from the five
  /// decoded parts, each cast to int before adding.
  /// </summary>
  public float Score_Total
  {
    // Each (int) cast drops the fraction toward zero before summing. With Score_Base 10.7,
    // Score_LevelAdd 2.9 and the rest 0, the result is 10 + 2 = 12, not 13.6. The int sum then
    // widens back to float on return.
    get {return ((int)Score_Base + (int)Score_LevelAdd + (int)Score_Character + (int)Score_Weapon + (int)Score_Other);}
  }
  private float mScore_Base = 0;
  
  /// <summary>
  /// Score_Base, Score_LevelAdd, Score_Character, Score_Weapon and Score_Other all store value
  /// minus myfloatSecretor and read it back by adding, so each one reads as the secretor until
  /// first assigned.
  /// </summary>
  public float Score_Base
  {
    set {mScore_Base = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mScore_Base + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  private float mScore_LevelAdd = 0;
  
  public float Score_LevelAdd
  {
    set {mScore_LevelAdd = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mScore_LevelAdd + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  private float mScore_Character = 0;
  
  public float Score_Character
  {
    set {mScore_Character = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mScore_Character + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  private float mScore_Weapon = 0;
  
  public float Score_Weapon
  {
    set {mScore_Weapon = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mScore_Weapon + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  private float mScore_Other = 0;
  
  public float Score_Other
  {
    set {mScore_Other = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mScore_Other + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  private int mAdd_Level = 0;
  
  /// <summary>
  /// Add_Level, Add_Character, Add_Weapon and Add_Other repeat the Add_Coin XOR scheme with
  /// myintSecretor, each with its own backing field starting at 0.
  /// </summary>
  private int Add_Level
  {
    set {mAdd_Level = value ^ PublicHolder.Instance.GlobalData.myintSecretor;}
    get {return (mAdd_Level ^ PublicHolder.Instance.GlobalData.myintSecretor);}
  }
  private int mAdd_Character = 0;
  
  private int Add_Character
  {
    set {mAdd_Character = value ^ PublicHolder.Instance.GlobalData.myintSecretor;}
    get {return (mAdd_Character ^ PublicHolder.Instance.GlobalData.myintSecretor);}
  }
  private int mAdd_Weapon = 0;
  
  private int Add_Weapon
  {
    set {mAdd_Weapon = value ^ PublicHolder.Instance.GlobalData.myintSecretor;}
    get {return (mAdd_Weapon ^ PublicHolder.Instance.GlobalData.myintSecretor);}
  }
  private int mAdd_Other = 0;
  
  private int Add_Other
  {
    set {mAdd_Other = value ^ PublicHolder.Instance.GlobalData.myintSecretor;}
    get {return (mAdd_Other ^ PublicHolder.Instance.GlobalData.myintSecretor);}
  }
  private float mUnattackTime;
  
  /// <summary>
  /// flUnattackTime is private and uses the float offset scheme, so timers that count it down or up
  /// must go through the property and never through mUnattackTime.
  /// </summary>
  private float flUnattackTime
  {
    set {mUnattackTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mUnattackTime + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  private bool isTouchForBlade;
  private float flTouchBladeTime;
  /// <summary>
  /// Because it is static, this flag is shared across instances and scene loads, so a value left
  /// true carries into the next scene until something clears it.
  /// </summary>
  public static bool isChangingBG = false;
  public GameObject theHornCD;
  private Vector3 v3DragonPos;
  private float flDragonNinjaPos;
  private bool isDragonNinjaDown = false;
  private bool isDragonToNinja;
  private bool isDragonBGMoveDown;
  private bool isDragonNinjaToPos1;
  private bool isDragonNinjaToPos2;
  private bool isShowOnNewScene;
  private bool isDragonOut;
  private bool isSceneJump;
  private bool isSceneDown;
  private bool isScenePlace;
  private bool isBaiFaAttack;
  private bool orbsChecked;
  public Transform TrDragon;
  public int iDragonIndex;
  public SmoothMoves.BoneAnimation DragonAnim;
  public Transform[] Transporter;
  public SmoothMoves.BoneAnimation[] AnimTransporter;
  private Texture2D thePic;
  private UnityEngine.Object picDragon;
  private int fDragonScoreAdd;
  private float fDragonFlyDistance;
  public GameObject ObjCloud;
  public GameObject[] InnerScene;
  public GameObject[] OuterScene;
  public GameObject GameBG;
  private Texture2D theGameBG;
  private UnityEngine.Object picGameBG;
  private Texture2D theSmallBG;
  private UnityEngine.Object picSmallBG;
  public Material[] matSmallBG;
  private GameObject ObjCurInnerScene;
  private GameObject ObjCurOuterScene;
  /// <summary>
  /// The static scene choice survives reloads of the component, while iSceneIdx and iSceneNum below
  /// start fresh on each instance, with an empty index array and a count of 0.
  /// </summary>
  public static int intSceneChoice = 0;
  private int[] iSceneIdx = new int[0];
  private int iSceneNum = 0;
  public Transform TrLinesContainer;
  public Transform[] TrLines;
  public Transform[] TrLinePoint;
  private int iDistance;
  private MySecret.MyBool isUnattackable;
  public GameObject Dragon;
  public GameObject Dragon_Gold;
  private GameObject theDragon;
  private GameObject theDragon2;
  public Transform[] TrDragonDisPos;
  private float iDragonTime;
  private GameObject theTianLun;
  public GameObject FireBuff;
  public GameObject ObjCameraShadow;
  public Transform[] theShadow;
  public ParticleSystem ParLine;
  public GameObject ObjParLine;
  public bool isOnBoosting;
  private int intBoostCount;
  public float flPreMoveRate;
  private float mHaveBoostTime;

  /// <summary>
  /// The signs here are the reverse of the other float properties: the setter adds myfloatSecretor
  /// and the getter subtracts it. A set then get still returns the value; with a secretor of 3,
  /// setting 4 stores 7 and reads 4. Before any set, though, it reads as minus the secretor, not
  /// plus.
  /// </summary>
  private float flHaveBoostTime
  {
    set {mHaveBoostTime = value + PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mHaveBoostTime - PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  private bool isWaitBoosting;
  private bool isToBoostPlace;
  private bool isBoosting;
  private bool isBoostWillEnd;
  private bool isBoostWeapon;
  public bool isThundering;
  private GameObject theThuShield;
  private float mHaveAutoCoinTime;

  /// <summary>
  /// flHaveAutoCoinTime is public but uses the same subtract-on-set, add-on-get scheme, so outside
  /// code reads and writes the plain number while mHaveAutoCoinTime holds the shifted one.
  /// </summary>
  public float flHaveAutoCoinTime
  {
    set {mHaveAutoCoinTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mHaveAutoCoinTime + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  private GameObject theCoinFollow;
  private bool isCoinFollowWarning;
  public GameObject theProShield;
  public GameObject protectExp;
  private float flEnergyAdd;
  private float mSpecialKillRate;

  /// <summary>
  /// fSpecialKillRate is private and follows the same float offset scheme; it reads as the secretor
  /// until first set.
  /// </summary>
  private float fSpecialKillRate
  {
    set {mSpecialKillRate = value - PublicHolder.Instance.GlobalData.myfloatSecretor;}
    get {return (mSpecialKillRate + PublicHolder.Instance.GlobalData.myfloatSecretor);}
  }
  public List<int> listOfContinueNinja;
  public List<int> listOfOurCharacter;
  public int iPreContinueNinja;
  public bool isContinuePause;
  public bool isContinueForCoin;

  public Transform TrLineChasePoint;
  public Transform TrLineNinjaFoot;
  public Transform TrLineNotSeen;
  public Transform TrLineOverPos;
  private bool isLineStateChasing;
  private bool isNinjaRetreat;
  private bool isNinjaGoForward;
  private bool isLineReachNinjaFoot;
  public bool isLineToNotSeenPos;
  private bool isLineFallOver;
  private float flCurChaseTime;
  public PackedSprite PSToiletPaper;
  public GameObject ObjSmokeWhite;
  public GameObject ObjToiletFall;
  public GameObject ObjSmokeBandage;
  public CSEnemyInit csEnemy;
  public CSBtnManager csBtnManager;
  public GameObject ObjClearScreen;
  public GameObject ObjClearScreen_Fire;
  public GameObject ObjClearScreen_Music;
  public GameObject ObjClearFire;
  public GameObject ObjClearMusic;

  public GameObject p_coinTrail;
  public GameObject EnemyToScore;
  public Transform TrCoinInGame;
  public PackedSprite PSCoinHint;
  private List<TreasureName> ListTreasureName;
  /// <summary>
  /// isOpenRush is static and so is shared by all instances, while the rush fields below are
  /// per-instance state that start false or 0 on each new component.
  /// </summary>
  public static bool isOpenRush;
  private int fRushNinjaPos;
  private float fRushAngle;
  private bool isRushPrepare;
  private bool isRushForward;
  private bool isRushBackward;
  private bool isRushing;
  private float fRushingTime;
  private bool isRushEnding;
  private bool isRushInputCtl;
  /*====================GAME=====================*/

  public bool isReadMsg;
  /*====================FRIEND=====================*/
  public CSReuseablePicture PSPoolLogo;
  public SpriteText STPoolName;
  public Transform[] BtnEnables;
  public SpriteText STFriend;
  public Transform[] BtnDisables;
  public SpriteText[] STBtnStates;
  public bool hasInitRankList;
  public int iFriendIndex;
  public Transform TrFriendNinja;
  private bool isInitFriendNinja;
  public SmoothMoves.BoneAnimation Anim_FriendNinja;
  /*====================FRIEND=====================*/

  /*====================MENU=====================*/
  private int iLastRank;
  public bool isTitleChange;
  public GameObject ObjUpPerTitle;
  public GameObject ObjNewTitle;
  private GameObject theNewTitle;
  public bool isTutorialRestart;
  public Transform TrCirclePos;

  /// <summary>
  /// Awake assigns this static field, so it points at the most recently awakened CSNinja and is
  /// null before any instance has woken.
  /// </summary>
  public static CSNinja singleNinja;
  public CSGlobalData.TutorialProperty SelectedTP;

  private int iRankRewardNum;
  public List<int> listRankSpot;
  /// <summary>
  /// The static list has no initializer and stays null until assigned; listRankSpot above is a
  /// public field, so Unity serialization gives it an empty list instead.
  /// </summary>
  public static List<int> listRankReward;
  private bool isStartGetRankList = false;
  /// <summary>
  /// Static and uninitialized, adjustDeltaTime starts at 0 and is shared by every instance.
  /// </summary>
  public static float adjustDeltaTime;
  /*====================MENU=====================*/
  private GameObject theLevelUp;
  private GameObject theTitleUp;
  private byte LoadingNewPopUp;
  private byte bPopUpIdx = 0;
  private bool isHaoJiaoAnim = false;
  public Shader shaderTrans;
  public Shader shaderNormal;
  public bool isFirstPlayGame;
  private GameObject theQuickLoading;
  /// <summary>
  /// Being public and serialized, isMoveOkay takes its Inspector value on loaded instances, so the
  /// initializer of true only holds where nothing else was saved.
  /// </summary>
  public bool isMoveOkay = true;
  public GameObject ObjOnlineNotice;
  public GameObject ObjQuickLooking;
  public GameObject ObjTransferGuestToYixin;

  public GameObject ObjNameNinja;

  /*===================GAMESTART===============*/
  public GameObject ObjChangeToYixin;
  public GameObject ObjSkillName;
  private GameObject theSkillName;
  public GameObject ObjWaitChange;
  public GameObject ObjKillFriend;
  private GameObject theKillFriendEffect;
  private GameObject theScoreDetail;
  private GameObject theBroadCast;
  public GameObject ObjGameOverRetry;
  private GameObject theGameOverRetry;
  private GameObject theGameCharacter;

  /*===================GAMESTART===============*/

  /*===================ENEMY===============*/
  public GameObject ObjFireRain;
  private GameObject theFireRain;
  public GameObject ObjMusicRain;
  private GameObject theMusicRain;
  /*===================ENEMY===============*/

  /*===================OTHERPUB===============*/
  public GameObject TimeLimitGift;
  public GameObject theTimeLimitGift;
  /*===================OTHERPUB===============*/

  /*===================SKILL===============*/
  public GameObject ObjUpToolExp;
  public GameObject ObjBombSmoke;
  /*===================SKILL===============*/

  /*===================WEAPON===============*/
  public GameObject thuShield;
  public GameObject thuExplosure;
  public GameObject customerAttack;
  public GameObject ObjFriendCoin;
  public GameObject spiderAttack;
  /*===================WEAPON===============*/

  public GameObject ZhenYuan;
  private GameObject theZhenYuan;
  public GameObject protectShield;

  public GameObject ObjCoinFollow;
  private GameObject theIceSword;
  public GameObject ObjIceSword;
  private GameObject theWindBlade;
  public GameObject ObjWindBlade;
  private GameObject theCakeBlade;
  public GameObject ObjCakeBlade;
  public GameObject ObjWaterBlade;
  public GameObject TheWaterBlade;
  public GameObject ObjWaterBladeClear;
  public bool isHaveWaterBlade;
  public GameObject[] Obj5StarBladeEffect;
  private GameObject the5StarBladeEffect;

  /*===================Element===============*/
  public GameObject PreFireBuff;
  public GameObject PreFireBuff_Blue;
  public GameObject TianLun;
  /*===================Element===============*/

  private GameObject TheNewFriendWindow;

  public GameObject theNewWeaponGuide;
  public GameObject ObjNewWeaponReward;
  private GameObject theNewWeaponReward;
  public GameObject ObjNewWeaponFinish;
  private GameObject theNewWeaponFinish;
  public SmoothMoves.BoneAnimation NinjaWing;

  /*===================BAIFAGODSKILL===============*/
  public bool isBaifaGodSkill;
  public bool isEnterBaifaGodSkill;
  public bool isWaitBaifaGodSkill;
  public bool isBeforeBaifaGodSkill;
  public bool isinBaifaGodSkill;
  public bool isEndBaifaGodSkill;
  public bool isAfterBaifaGodSkill;
  public bool isBaifaGodSkillAcc;
  public bool isBaifaGodSkillAccBack;
  public bool isBaifaGodSkillAccEnd;
  public bool isBaifaGodWeaponTrigger;
  public float flBaifaGodSkillYValue;
  public float BaifaGodSkillTime;
  private float flBaifaGodSkillTime;
  public GameObject ObjFeatherBrust;
  private GameObject TheFeatherBrust;
  public GameObject ObjFeatherFly;
  private GameObject TheFeatherFly;
  public GameObject ObjFeatherEnd;
  private GameObject TheFeatherEnd;
  public GameObject ObjJiaZi;
  private GameObject TheJiaZi;
  public Transform TrMenuBat;
  private byte iDeathKind;

  /*===================BAIFAGODSKILL===============*/

  /*===================GlobalData===============*/
  public int iInjuredNum;
  private int iClearScreenNum;
  public byte[] itemAmount;
  public float[] itemTime;
  public int[] ControlID;
  public int[] RunDistance;
  public byte[] DeathKind;
  public byte[] buyAmount;
  public byte[] getAmount;
  public bool disableFlight;
  private int consumablesCollected = 0;
  /// <summary>
  /// NonSerialized keeps this counter out of Unity serialization, so it always starts at 0 on a new
  /// instance and never takes an Inspector or saved value, even though it is public.
  /// </summary>
  [NonSerialized] public int runSkillActivations = 0;
  /*===================GlobalData===============*/

  public bool isBonus = false;
  private bool isReadCompetitionReward = false;
  public bool isShowNewRank;
  public bool isWeekNewRank;
  private int ifriend = 0;
  private int cost = 0;
  private int iOpenIdx = 0;

  /*===================shader===============*/
  private bool isiPhone20 = false;
  /*===================shader===============*/

  /*===================change background===============*/
  private bool isCircleChangeToColor;
  private bool isCircleChangeToGrey;
  private bool isNormalChangeToColor;
  private float fRadius;
  private float fGreyFactor;
  private int iChangeBGCount;
  /*===================change background===============*/

  /*===================SKILL===============*/
  private bool isSkillTrigger = false;
  /*===================SKILL===============*/

  /*===================WEAPON ATK===============*/
  private bool isFiveYuanJian = false;
  /*===================WEAPON ATK===============*/

  public Material tempChangeMat;
  public Material stdMat;
  private Transform TrTutorialHint;
  /// <summary>
  /// These tutorial flags and counters are static, so their values carry across scene loads and all
  /// instances until code resets them.
  /// </summary>
  public static bool isTutorialNotControl = false;
  public static bool isFreeMove = false;
  public static int iTryTutorialNum = 0;
  public int iFingerTag;
  private int iPauseTag;
  private int iPauseTime;
  private int iWordTag;
  public Transform TrTutorialFocus;
  private float flFocusType;
  private float flFocusRadiusX;
  private float flFocusRadiusY;
  private int iMovtionHint;

  /*===================SKILL===============*/
  public byte iUpgradeToolTag1;
  public byte iUpgradeToolTag2;
  /*===================SKILL===============*/
  public bool isUnattack;
  public bool isGetMagnet;
  private bool isTesting;

  /// <summary>
  /// With no access modifier this field is private, and it starts at 0.
  /// </summary>
  int iKillFriendNum=0;

  public GameObject theContinueBoard;
  private bool isMoneyContinueNinja;
  private bool isClickMoneyContinue;
  public int iContinueNum;

  private bool isNetFriend;
  private bool isThisWeekNewScore;
  private bool isHistoryNewScore;
  private bool isBestScore;

  public PerformName Curpn;

  /// <summary>
  /// Unlike the m-prefixed fields above, these run statistics have no wrapping property and hold
  /// plain values directly.
  /// </summary>
  private float mGameTime = 0;
  private int mPauseCount;
  private float mPauseTime;
  private int mKillEnemy;
  private int mKillEnemyScore;
  private int mObstacle;
  private int mObstacleScore;
  private int mCoinScore;
  private int mCoinCount;
  private int mCoinTotalNum;
  private int mTotalJumpCount;
  private int mTotalRollDownCount;
  private float mTotalFlyTime;
  public Transform TrBeChangedTitle;
  private bool isChangeOperationModeWhenTutorial;
  private int iClassicMode;
  private int iSpeedMode;

  public bool isHaveRoll;
  private bool isHaveFireRoll;
  private bool mIsSyncTimeGift;

  private int iSyncBankIndex;

  private GameObject theFriendWindow;
  private GameObject theContineInfo;

  private PackedSprite theFriendNinjaHead;
  private UnityEngine.Object picFriendNinja;
  private Texture2D theFriendNinja;
  private UnityEngine.Object picNinja;
  private Texture2D theNinja;
  private GameObject theSkirt_customer;

  public GameObject ObjLimitBtn;
  public GameObject theObjLimitBtn;

  private int iscore = 100;
  /// <summary>
  /// Four fixed prices are stored as bytes, so each must lie between 0 and 255. Reading at index 4
  /// or above throws IndexOutOfRangeException.
  /// </summary>
  private byte[] ninjaPrice = new byte[]{3, 10, 20, 40};
  /// <summary>
  /// It starts at -1, which is not a valid index into any array or list.
  /// </summary>
  private int iContinueIndex = -1;
  /// <summary>
  /// Both strings start empty rather than null, so string methods and comparisons on them work
  /// before any value is set.
  /// </summary>
  private string _lastNinjaUsedInResurrection = string.Empty;
  private string _ressurectionPlayerID = string.Empty;
  /// <summary>
  /// Seven int counters start at 0, indexed 0 to 6.
  /// </summary>
  private int[] enemyAmount = new int[7];

  /// <summary>
  /// Unity calls Awake once when the instance loads, before Start, and here it only registers the
  /// instance in the static singleNinja.
  /// </summary>
  private void Awake ()
  {
    // The assignment overwrites any earlier instance, so with two CSNinja components the later one
    // to wake is the one singleNinja returns.
    singleNinja = this;
  }

  /// <summary>
  /// Each call requests coins once and then schedules itself again, so one call starts a loop that
  /// repeats every 10 seconds until CancelInvoke is called or the object is destroyed. Calling it
  /// twice starts two loops.
  /// </summary>
  private void CheckCoins()
  {
    CSOfferWall.RequestCoins();

    // Invoke finds the method by its string name, so renaming CheckCoins without updating this
    // string stops the repeat without any compile error.
    Invoke("CheckCoins", 10);
  }

  /// <summary>
  /// The list starts empty, not null, so code can add to it or count it without first checking that
  /// it exists.
  /// </summary>
  private List<RectTransform> _activeSkillObjects = new List<RectTransform>();
}
