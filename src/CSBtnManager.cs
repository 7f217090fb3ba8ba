/*
 * Runs the game's menu, pre-game, pause and reward interface as one scene component, reached
 * through singleBtnManager. The button handlers share one input lock, isBtnNotWork, which
 * DisableBtn sets with a real-time timeout and Update clears. Most server calls follow one
 * pattern. If client.HeartBeat fails, the handler subscribes to NetStatusChangedEvent and
 * reconnects with EnableServer(false); otherwise it continues at once. The continuation subscribes
 * to a reply event, sends the request, and copies columns of the reply's DataFormat.Table into
 * PublicHolder.Instance.GlobalData. A classic run goes ClickPlayBtn → StartGame2 → OnStartGame2 →
 * NinjaReadyToPlay, and then Update moves the ninja through a flag-driven jump, a slow-motion
 * shake and a fall before GamePlay. The egg reward runs OnOpenMiracleEgg → ClickOpenTreasureBox2 →
 * ClickOpenBox2 → RewardTreasure2 → ClickCloseTreasureBox2, in that order, sharing MiracleType,
 * sSyncMiracleNum and iSpecialTreasure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PublicEnum.StateMachine;
using System;
using PublicEnum;
using GameProto;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// Inspector fields are scene references and prefabs. The private Ninja Wars fields named The* hold
/// the live copy of the matching Obj* prefab. Where this class creates such a copy, it destroys the
/// previous copy first, so the field never keeps a stale reference.
/// </summary>
public class CSBtnManager : MonoBehaviour
{
    #region ---Inspector Variables---

    /// <summary>
    /// The uGUIPanelTweener containers are slid in and out with Show and Hide. This class passes 0
    /// as the first argument for an instant change and 0.5 for an animated one, as ShowTopMenu,
    /// ShowMenu1 and HideMenu1 show with their instant flag.
    /// </summary>
    [Header("Menu Containers")]
    public Transform mainCanvas;
    /// <summary>
    /// Parent for modal pop-ups: the force-quit screen, the insufficient-currency dialog, the
    /// insufficient-fish dialog, the fish purchase dialog and ShowNotEnoughLv dialogs. Menu screens
    /// go under mainCanvas instead.
    /// </summary>
    public Transform altCanvas;
    public Transform menuRoot;                      // Contains the reskinned UI
    public Transform menuRightRoot;                 // Container for all things on the right.
    public uGUIPanelTweener menuLeaderboardContainer;   // Holds the leaderboard stuff.
    public uGUIPanelTweener menuPreGameContainer;       // Holds the regular game menu stuff.
    public uGUIPanelTweener menuContainerTopRoot;
    public uGUIPanelTweener menuContainerBottomRoot;
    public uGUIPanelTweener menuContainerBottomLeftRoot;
    /// <summary>
    /// Start replaces this reference with the DojoUIController scene instance's GameObject whenever
    /// that instance exists.
    /// </summary>
    public GameObject theSchool;
    public Transform leagueButton;

    [Header("Misc References")]
    public uGUIPanelTweener dailyMissionButton;    // The daily mission button that only shows in-game over.
    public uGUIPanelTweener cancelPlayButton;      // Button that appears to let you back out of equipment select.

    /// <summary>
    /// CheckMenuNewLogoState refreshes the NotificationControl badges together, giving each one a
    /// count read from GlobalData. Some single badges are refreshed on their own, for example the
    /// mission badge in ClickCloseDailyMission.
    /// </summary>
    [Header("Notifications")]
    public NotificationControl notificationMission;      //daily mission notification image.
    public NotificationControl notificationTitle;
    public NotificationControl notificationDojo;
    public NotificationControl notificationMount;
    public NotificationControl notificationWeapon;       //weapon menu notification.
    public NotificationControl notificationJadeBonus;        //jade store notification.
    public NotificationControl notificationLottery;         //fish lottery notification.
    /// <summary>
    /// The new-content markers are shown by setting localScale to one and hidden by setting it to
    /// zero, not by SetActive. Start hides the weapon marker at launch.
    /// </summary>
    public Transform newContentImageCharacter;
    public Transform newContentImageWeapon;
    public Transform newContentImageMount;
    public Transform newContentImagePlay;
    

    [Header("Play Buttons")]
    public uGUIPanelTweener gameModesButtonContainer; 	// The container shared by the two modes
    public uGUIPanelTweener playButtonContainer;			// The container shared by the two modes    
    public uGUIPanelTweener feedbackButton; //Button that will bring to a 
    public Transform playButtonNormal;              //Classic mode play button
    public Transform playButtonWarp;                //Warp mode play button
    public Animation playButtonEnergy;              //Energy animation
    public uGUISpriteLibrary energyLibrary;             //all team spites
    public Transform playButtonEnergyBonusRoot;         //the hint for fan tuan function
    public Text playButtonEnergyBonusText;          // the text  for fan tuan function

    
    public GameObject titleButton;                  //title button to check nice things!

    [Header("In-Game References")]
    public Store          storeMenu;				//the main store reference.
    /// <summary>
    /// Hidden while the pause menu is open. GameResume and ClickResumeSceneToMenu show it again.
    /// </summary>
    public GameObject       pauseButton;

    // Children of ingame canvas
    public GameObject       pauseMenuContainer;
    public GameObject       pauseMenuCountdownContainer;    // This holds our countdown stuff
    public DynamicSpriteText       pauseMenuCountdown;     // Shows during the 3..2..1..
    /// <summary>
    /// Full-screen fade overlay. Handlers activate it, tween its alpha with iTween.ColorTo, and
    /// deactivate it in TheBlackaTo0 once it has faded out. Tweens that run while the game is
    /// paused pass ignoretimescale, because Time.timeScale is 0 then.
    /// </summary>
    public GameObject        theBlack;
    [Header("Pre-Game shop")]
    public Transform goldenEggFreeContainer;
    public Transform goldenEggMoneyContainer;
    public DynamicSpriteText goldenEggPrice;
    public Transform treasureRewardContainer;                       // The container that holds the reward stuff
    public Transform treasureRewardButton;                          // The button you may press to open the treasure chest..or free gift.
    public UnityEngine.UI.Image treasureRewardImage;                             // The image shown when you are rewarded with using something.
    public uGUISpriteLibrary treasureRewardTypeLibrary;                              // The library for the type of box (gift, chest, or egg)
    public Transform treasureRewardLightImage;                      // The light that shows behind the reward		
    public Transform treasureRewardTreasureContainer;               // The container of the reward treasure.
    public Transform[] treasureRewardTreasureList;                  // List of treasures you can get in the openbox2
    public UnityEngine.UI.Text treasureRewardQty;                               // Normally we give 1.  But some may give 2 or more
    public UnityEngine.UI.Text treasureRewardFameCoinRewardQty;     // Use this to modify the reward of daily mission
    public Transform treasureRewardClose;                           // Container holding the 'Awesome' button
    public UnityEngine.UI.Text treasureRewardTitle;                             // Title of the reward
    public UnityEngine.UI.Text treasureRewardDescription;                       // Description of the reward

    /// <summary>
    /// Prefab copies are parented to a canvas and stretched the same way: localPosition and
    /// anchoredPosition are zeroed, scale is set to one, and offsetMin and offsetMax are zeroed.
    /// Zero offsets pin the rect's edges to its anchors, so a prefab with stretched anchors fills
    /// the canvas.
    /// </summary>
    [Header("Prefabs")]
    public GameObject titleSubmenuPrefab;       //databoard ninja prefab
    public GameObject insufficientCurrencyPrefab;   //insufficient prefab
    public GameObject insufficientFishPrefab;       //fish insufficient
    public GameObject purchaseFishPrefab;           //buy fish!
    public GameObject dailyMissionPrefab;               // daily mission prefab!
    public GameObject characterMenuPrefab;
    public GameObject mountMenuPrefab;
    public GameObject dialogPrefab;
    public GameObject addFriendPrefab;
    public GameObject unlockWarpModePrefab;
    public GameObject activityCodePrefab;
    public GameObject lowRankEnergyPrefab;
    public GameObject dailyBonusPrefab;
    public GameObject forceQuitPrefab;
    #endregion


    [Header("WIP Variables")]
    public GameObject ObjBoxExplosure;
    /// <summary>
    /// Root of the 3D menu scene. It plays Anim_MenuShake during the landing, is deactivated when
    /// the store opens, and is reset to local (0, 0, 20) whenever the menu returns.
    /// </summary>
    public Transform TrMenu;
    /// <summary>
    /// Effect parented to playButtonEnergy at local z -20 each time a classic or battle run starts.
    /// </summary>
    public GameObject ObjFanTuanExp;

    [Header("Other Variables")]
    public int iSpecialTreasure;				//The index of the treasure that requires special processing.
    public CSNinja csNinja;
    /// <summary>
    /// Real time at which the countdown digit last changed. Update advances the digit once 0.8 real
    /// seconds have passed since this time.
    /// </summary>
    private float flCountDownTime;
    /// <summary>
    /// True while the 3-2-1 resume countdown runs. ClickResumeBtn sets it, and ChangeCountDownText
    /// or ClickResumeSceneToMenu clears it.
    /// </summary>
    public bool isCountDown = false;

    public Material MatSC1;
    int width, height;
    public int intSCIndex;
    /// <summary>
    /// Menu ninja moved directly by Update's jump states. Its parent switches between Camera.main
    /// and the camera's parent depending on whether the ninja is in the menu or in the run.
    /// </summary>
    public Transform TrNinja;
    public float fltest;

    public GameObject ObjSchool;

    public UIScrollList scrollListOpenItems;

    /// <summary>
    /// Besides DisableBtn, some flows set or clear this flag directly. A direct set, as in
    /// NinjaShowOn, has no timeout and stays on until code clears it.
    /// </summary>
    public bool isBtnNotWork = false;			//to prevent some physical conflict
    /// <summary>
    /// Master flag of the menu-to-run jump. Update steps through isNinjaJumpUp, isNinjaSky,
    /// isNinjaJumpDown1, isNinjaShakeCamera and isNinjaJumpDown2, and each stage raises the next
    /// stage's flag when it finishes.
    /// </summary>
    public bool isNinjaJumpToPlay = false;
    public GameObject ObjJumpSmoke;
    public bool isNinjaJumpUp = false;
    public bool isNinjaSky = false;
    /// <summary>
    /// Hang time left at the top of the jump, in seconds. It is set to 1 and reduced by
    /// CSNinja.adjustDeltaTime.
    /// </summary>
    public float flNinjaSkyTime = 0;

    public bool isNinjaJumpDown1 = false;
    /// <summary>
    /// Real-time bookkeeping for the shake stage. That stage runs while Time.timeScale is 0.1, so
    /// it measures its own deltas from Time.realtimeSinceStartup instead of using scaled time.
    /// </summary>
    public float flpreTime = 0;
    public float flTimeDelt = 0;
    /// <summary>
    /// Real time at which the shake began. The shake stage ends 0.5 real seconds after this.
    /// </summary>
    public float flNinjaPauseTime;
    public bool isNinjaJumpDown2 = false;
    public bool isNinjaShakeCamera = false;
    /// <summary>
    /// PlayNinjaJumpOnArena places the ninja at TrNinjaPos_NoSeen before its fall. TrNinjaPos_Menu
    /// is the landing point, and TrNinjaPos_NoSeen_Forward is the target while the ninja rises.
    /// </summary>
    public Transform TrNinjaPos_NoSeen;
    public Transform TrNinjaPos_Menu;
    public Transform TrNinjaPos_NoSeen_Forward;
    /// <summary>
    /// isNinjaJumpUpShow drives the rise toward TrNinjaPos_NoSeen_Forward, and isNinjaJumpShow
    /// drives the descent onto the menu. isPlayStandAnim asks for the Floor-then-stand animation on
    /// landing instead of the ninja's menu animation.
    /// </summary>
    public bool isNinjaJumpUpShow = false;
    public bool isNinjaJumpShow = false;			//ninja jump to menu.   
    public bool isPlayStandAnim = false;
    /// <summary>
    /// Distance between TrNinjaPos_NoSeen and TrNinjaPos_Menu, measured once in Start.
    /// </summary>
    public float fPreMagnitude;
    /// <summary>
    /// Daily mission panel, created on demand and reused. When it exists after a chest reward is
    /// collected, it is refreshed through DailyMissionReward.
    /// </summary>
    public GameObject theDailyMission = null;
    public Transform TrArena;
    public Transform TrTutorial;
    public UIScrollList SLOpenItems;
    public CCScrollList SLTutorialList;
    public Transform TrBtnHome;
    public Transform TrNotYourTurn;
    #region private or static variable

    /// <summary>
    /// Cache for singleBtnManager.
    /// </summary>
    private static CSBtnManager                    _instance;
    public GameObject theObjCharacter;
    private List<LotteryItemData> lotteryItemDataList = new List<LotteryItemData>();
    private LotteryRewardData lotteryRewardData = new LotteryRewardData();
    private List<LotteryItemData> lotteryItemData = new List<LotteryItemData>();
    private List<WeaponItemData> weaponList = new List<WeaponItemData>();
    public GameObject theObjDragon;
    public GameObject ObjBuyDialog;
    private GameObject theBuyDialog;
    /// <summary>
    /// Insufficient-currency dialog. ShowBuyCoin creates it once and reuses it for jade and silver.
    /// </summary>
    private GameObject theBuyCoin;
    private int iBuyIndex;	//0 FishMagnet,1-6 treasure for buy coin
    public GameObject theAddFriend;

    public GameObject    ObjPurchasedHint;

    public SpriteText STVersion;

    public GameObject ObjMessage;
    public GameObject ObjOpenSpeedMode;
    public Transform TrRankNextCDBg;

    private float maxTimeOut = 1f;
    public Transform[] TrHideBtns;

    #region NinjaWars  variables

    private int completeCode = 0;
    private int uncompleteCode = 0;
    private int ErrorCode = 0;
    private int modeCode = 0;
    private byte[] CoNickName = null;
    private List<PvpResultPair> resultList = null;
    private List<PvpResultPair> resultListDetail = null;
    private PvpCompleteData CoData = null;  //the opponent data.
    private PvpCompleteData MyData = null;  //mydata

    private PvpResultPair resultPair = null;  //the result for player.

    private int lotteryItemId;  //lottery item first number.
    private int lotteryItemCount;	//lottery item second number.
    private int fishGiftId;     //the fish gift awarded by opponent.
    private int exchangeItemId;     //the item id that you exchanged.
    private int myWinCoinJade;      //myrankpoint.
    private int myWinCup;           //cup win or lose
    private int myWinFish;          //fish win or lose.


    private MobileClient.PvpCost pvpCoinCost;  //the cost that the use have paid for this match.
    private MobileClient.PvpCost pvpJadeCost;  //the cost that the use have paid for this match.

    private string mJadeToSync = string.Empty;

    public GameObject ObjNinjaWarEntry;
    public GameObject ObjNinjaWarsInterface;
    /// <summary>
    /// Live copies created from the prefab field above each one. They are destroyed through the
    /// matching hide method, or before a new copy is made.
    /// </summary>
    private GameObject TheNinjaWarsInterface = null;
    public GameObject ObjNinjaWars;
    private GameObject TheNinjaWars = null;
    public GameObject ObjNinjaWarsEnd;
    private GameObject TheNinjaWarsEnd = null;
	public GameObject ObjLotteryInterface;
	private GameObject TheLotteryInterface = null;
    public GameObject ObjNinjaWarHistory;
    private GameObject TheNinjaWarHistory = null;
    public GameObject ObjNinjaWarResult;
    private GameObject TheNinjaWarResult = null;

    public GameObject ObjNinjaWarHistoryDetail;
    public GameObject ObjNinjaWarChoose;
    private GameObject TheNinjaWarChoose = null;
    public GameObject ObjLotteryResult;
	private GameObject TheLotteryResult = null;
	public GameObject ObjExchangeResult;
	private GameObject TheExchangeResult = null;

    #endregion

    #region GachaMachinesVariables
    int WeaponLotteryModel = 0;
    public GameObject ObjWeaponLotteryInterface;
    private GameObject TheWeaponLotteryInterface;
    public GameObject ObjWeaponLotteryResult;
    private GameObject TheWeaponLotteryResult;
    #endregion

    /// <summary>
    /// Store tab chosen in ShowPurchaseView: 0 opens the jade store and any other value opens the
    /// silver store. It is kept in a field because the choice may be applied later, in a sync
    /// callback.
    /// </summary>
    int mLastPos = 0;
    public Transform TrJiaZi;
    public Transform TrActivityCode;
    private GameObject TheBuyFishDialog;
    public GameObject TheBuyFish;
    private GameObject unlockWarpModeObj;
    /// <summary>
    /// Handed to the character menu's CSCharacterControl in ClickCharacter.
    /// </summary>
    public JadeBuyDialog jadeBuyDialog;
    /// <summary>
    /// Set by ClickNewWeapon and cleared by LeaveWeaponMenu. GetNewWeapon re-sorts the weapon list
    /// only while it is true.
    /// </summary>
    public bool inWeaponScreen = false;

    #endregion

    #region Registered Listener Delegate
    /// <summary>
    /// Real time of the last DisableBtn call. Together with maxTimeOut, it decides when Update
    /// lifts the lock.
    /// </summary>
    private float lastRealTime = 0f;
    /// <summary>
    /// True only while a DisableBtn timeout is pending. A lock set by assigning isBtnNotWork
    /// directly has no timeout.
    /// </summary>
    bool isBtnNotWorkCountDown = false;

	public bool isGamePause = false;
	/// <summary>
	/// Tutorial state saved by ClickPauseBtn and restored by GameResume. Resuming a tutorial
	/// returns it to its earlier time scale and hole-overlay visibility rather than forcing 1 and
	/// hidden.
	/// </summary>
	float preTimeScale;
	bool preHoleShown;
	/// <summary>
	/// Real time of the last GamePause. GameResume adds the elapsed real time to csNinja.PauseTime.
	/// </summary>
	float prePauseTime;
	private bool isTutorialResume = false;
    #endregion

    public GameObject theBuyEnergy = null;
    /// <summary>
    /// Chooses the daily-mission chest flow (true) or the egg flow (false) in RewardTreasure2 and
    /// ClickCloseTreasureBox2.
    /// </summary>
    private bool isMissionTreasure = false;
    /// <summary>
    /// Backing field of MiracleType. It is stored XORed with GlobalData.myintSecretor, so read and
    /// write it only through the property.
    /// </summary>
    private int mMiracleType = 0;
    /// <summary>
    /// Column 4 of the egg reply, the server's value for the won item. ClickCloseTreasureBox2
    /// applies it when the box closes.
    /// </summary>
    private string sSyncMiracleNum = string.Empty;
    /// <summary>
    /// Coin price of the current egg, taken in ClickTreasureOnMenu2 and quoted in the result
    /// message. A price of 0 selects the free-egg message.
    /// </summary>
    private int miracleCost = 0;
    int iRandomNum;
    /// <summary>
    /// Quantity shown as "x" plus this number for egg rewards. For mission chests it holds the coin
    /// amount instead.
    /// </summary>
    int numToAdd;
    byte bRandonIndex;
    int iTreasureIdx;
    private GameObject theDialog;
    private GameObject theObjNinjaTitle = null;
    public bool isChangingID = false;
    /// <summary>
    /// When true, ClickMessage reads messages from the server. After a read it stays false for 10
    /// seconds, and clicks during that time just reopen the panel.
    /// </summary>
    private bool isGetMsgFromServer = true;
    private GameObject theMessage = null;
    /// <summary>
    /// The first add-friend click fetches invited IDs from the server. Later clicks open the panel
    /// directly.
    /// </summary>
    bool isFirstClickAddFriendWithID = true;
    public GameObject theSetting = null;
    public string strWord;
    public float wordTime;
    public Transform TrFameTesting;
    public GameObject ObjReward;
    int[] RndBound = new int[] { 120, 240, 360, 480, 600, 640, 680, 750, 820, 890, 950, 960, 963, 997 };

    #region Properties

    /// <summary>
    /// Finds the scene's CSBtnManager on first access and caches it. It returns null while the
    /// scene has none, and tries again on each access until it finds one.
    /// </summary>
    public static CSBtnManager singleBtnManager
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CSBtnManager>();
            }

            return _instance;
        }
    }

    #endregion

    #region Functions

    /// <summary>
    /// One-time setup: picks up the dojo scene object, hides the weapon marker, requests dragon
    /// feed info, measures fPreMagnitude, shows the first menu page, and creates the Ninja Wars
    /// result containers.
    /// </summary>
    private void Start()
    {
        if (DojoUIController.SceneInstance != null)
        {
            theSchool = DojoUIController.SceneInstance.gameObject;
        }
        newContentImageWeapon.localScale = Vector3.zero;
        // Requests dragon feed info from the server at start, so the mount notification count is
        // current before the player opens that menu.
        UpdateDragonStats();
        fPreMagnitude = (TrNinjaPos_NoSeen.position - TrNinjaPos_Menu.position).magnitude;

        ShowMenu1Items();
        // Shows the rank-next cooldown background unless the PlayerPrefs key IsRankNextCD holds a
        // non-zero value.
        if (PlayerPrefs.GetInt("IsRankNextCD", 0) == 0)
            TrRankNextCDBg.gameObject.SetActive(true);

        // completeCode is 2 and uncompleteCode is 1. The lists and PvpCompleteData objects start
        // empty here, not at field declaration.
        completeCode = 2;
        uncompleteCode = 1;
        resultList = new List<PvpResultPair>();
        resultListDetail = new List<PvpResultPair>();
        CoData = new PvpCompleteData();
        MyData = new PvpCompleteData();

        resultPair = new PvpResultPair();
        TrActivityCode.gameObject.SetActive(true);
    }
    /// <summary>
    /// Refreshes the egg purchase box from GlobalData: whether the next egg is free, and its price.
    /// </summary>
    private void ShowBuyOpenItemState()
    {
        CSGlobalData globalData = PublicHolder.Instance.GlobalData;

        // Index 0 shows the free container and hides the priced one; any other index does the
        // opposite. For example, index 2 shows the priced container with buyOpenItemCost[2] as the
        // price text.
        goldenEggFreeContainer.localScale = Vector3.one * (globalData.BuyOpenItemIndex == 0 ? 1 : 0);
        goldenEggMoneyContainer.localScale = Vector3.one * (globalData.BuyOpenItemIndex == 0 ? 0 : 1);
        goldenEggPrice.SetText(globalData.buyOpenItemCost[(int)globalData.BuyOpenItemIndex].ToString());

        return;
    }

    /// <summary>
    /// Runs every frame. It expires the input lock, advances the resume countdown, and, in the menu
    /// state, moves the ninja for the landing, rising and jump-into-run animations.
    /// </summary>
    private void Update()
    {
        // Nothing runs until global data exists, so the timers and animations stay frozen during
        // startup.
        if (PublicHolder.Instance.GlobalData == null)
            return;
        #region update systemtime_realtimetable
        // Lifts the DisableBtn lock once maxTimeOut real seconds have elapsed. Real time is used
        // so the lock also expires while Time.timeScale is 0 in the pause menu.
        if (this.isBtnNotWorkCountDown)
        {
            if ((Time.realtimeSinceStartup - this.lastRealTime) > this.maxTimeOut)
            {
                this.isBtnNotWorkCountDown = false;
                this.isBtnNotWork = false;
            }
        }

        if (this.isCountDown)
        {
            if (Time.realtimeSinceStartup > this.flCountDownTime + 0.8f)
                this.ChangeCountDownText();
        }
        #endregion
        #region Menu1ToPlay
        // All ninja movement below runs only in the GameMenu state. Speeds are multiplied by
        // CSNinja.adjustDeltaTime rather than by Unity's deltaTime.
        if (PublicHolder.Instance.GlobalData.theGameState == GameState.GameMenu)
        {

            #region Ninja Jump to menu
            // Descent onto the menu. The ninja moves straight toward TrNinjaPos_Menu at 610 units
            // per adjusted second until it is within 10 units, then snaps to 30 units left of that
            // point and lifts the input lock.
            if (isNinjaJumpShow)
            {
                Vector3 v = TrNinja.position - TrNinjaPos_Menu.position;
                if (v.magnitude > 10)
                {
                    TrNinja.position -= CSNinja.adjustDeltaTime * (TrNinja.position - TrNinjaPos_Menu.position).normalized * 610;
                }
                else
                {
                    TrNinja.position = TrNinjaPos_Menu.position + new Vector3(-30, 0, 0);
                    isNinjaJumpShow = false;
                    isBtnNotWork = false;
                    // A pending stand request plays the landing clip Floor and switches to stand 1
                    // second later. Without one, the selected ninja's menu animation starts.
                    if (!isPlayStandAnim)
                    {
                        PlayMenuCharacterAnim();
                    }
                    else
                    {
                        csNinja.NinjaAnim.GetComponent<Animation>().Play("Floor");
                        Invoke("PlayStandAnim", 1f);
                        isPlayStandAnim = false;
                    }
                    // A landing smoke puff is spawned just below and left of the menu point and
                    // parented to the camera, so it moves with the view.
                    GameObject smokejump = (GameObject)Instantiate(csNinja.p_smokedown, TrNinjaPos_Menu.position + new Vector3(-10, -17, 0), Quaternion.identity);
                    smokejump.transform.parent = Camera.main.transform;
                    isBtnNotWork = false;
                }
            }
            // Rise before an arena drop. The ninja heads toward TrNinjaPos_NoSeen_Forward at 600
            // units per adjusted second, with its trail turned off above world y 150. The rise
            // ends as soon as PlayNinjaJumpOnArena raises isNinjaJumpShow.
            if (isNinjaJumpUpShow)
            {
                Vector3 v = TrNinja.position;
                if (v.y > 150)
                {
                    DisableTrailRender();
                }
                if (!isNinjaJumpShow)
                {
                    Vector3 v1 = TrNinja.position - TrNinjaPos_NoSeen_Forward.position;
                    if (v1.magnitude > 0)
                        TrNinja.position -= CSNinja.adjustDeltaTime * (TrNinja.position - TrNinjaPos_NoSeen_Forward.position).normalized * 600;
                }
                else
                {
                    isNinjaJumpUpShow = false;
                }

            }
            #endregion

            #region NinjaJumpToPlay

            // Jump from the menu into a run, started by NinjaJumpToPlay. Each stage's else branch
            // hands over to the next stage, and the last one fades to black and calls GamePlay.
            if (isNinjaJumpToPlay)
            {
                // Stage 1 climbs 1000 and drifts right 300 local units per adjusted second until
                // local y reaches 500. Then the ninja is scaled to 0.8 and hangs for 1 second.
                if (isNinjaJumpUp)
                {
                    Vector3 v = TrNinja.localPosition;
                    if (v.y < 500)
                    {
                        TrNinja.localPosition += new Vector3(CSNinja.adjustDeltaTime * 300, CSNinja.adjustDeltaTime * 1000, 0);
                    }
                    else
                    {
                        isNinjaJumpUp = false;
                        isNinjaSky = true;
                        flNinjaSkyTime = 1;
                        TrNinja.localScale = Vector3.one * 0.8f;
                    }
                }

                // Stage 2 starts once the hang time runs out. It enlarges the trail, snaps local y
                // to 200, plays the down clip and the falling sound, and starts the first descent.
                if (isNinjaSky)
                {
                    flNinjaSkyTime -= CSNinja.adjustDeltaTime;
                    if (flNinjaSkyTime < 0)
                    {
                        csNinja.EnlargeTrailRender();
                        TrNinja.localPosition = new Vector3(TrNinja.localPosition.x, 200, TrNinja.localPosition.z);//Forwarding the ninja,preventing from not coming.
                        isNinjaJumpDown1 = true;
                        csNinja.NinjaAnim.GetComponent<Animation>().Play("down");
                        isNinjaSky = false;

                        CSAudioControl.singleAudio.PlayAU_OPFall();

                    }
                }

                // Stage 3 subtracts a negative x, so the ninja moves right 200 and down 1500 local
                // units per adjusted second until y is 50. The game then drops to 0.1 time scale
                // while the menu shake clip plays at speed 20.
                if (isNinjaJumpDown1)
                {
                    Vector3 v = TrNinja.localPosition;
                    if (v.y > 50)
                    {
                        TrNinja.localPosition -= new Vector3(CSNinja.adjustDeltaTime * -200, CSNinja.adjustDeltaTime * 1500, 0);
                    }
                    else
                    {
                        isNinjaJumpDown1 = false;
                        Time.timeScale = 0.1f;
                        TrMenu.gameObject.GetComponent<Animation>().Play("Anim_MenuShake");
                        TrMenu.GetComponent<Animation>()["Anim_MenuShake"].speed = 20f;
                        flNinjaPauseTime = flpreTime = Time.realtimeSinceStartup;
                        isNinjaShakeCamera = true;
                    }
                }



                // Stage 4 uses real-time deltas because Time.timeScale is 0.1. For 0.5 real
                // seconds the ninja slides right 50 and down 100 units per real second, while
                // TrMenu is held at x 0 and z 20.
                if (isNinjaShakeCamera)
                {
                    flTimeDelt = Time.realtimeSinceStartup - flpreTime;
                    flpreTime = Time.realtimeSinceStartup;

                    TrMenu.localPosition = new Vector3(0, TrMenu.localPosition.y, 20);

                    if (Time.realtimeSinceStartup - flNinjaPauseTime < 0.5f)
                    {
                        TrNinja.localPosition -= new Vector3(flTimeDelt * -50, flTimeDelt * 100, 0);
                        flpreTime = Time.realtimeSinceStartup;
                    }
                    else
                    {
                        // The shake ends: normal time scale and clip speed are restored, and the
                        // final fall begins.
                        isNinjaShakeCamera = false;
                        Time.timeScale = 1f;
                        TrMenu.GetComponent<Animation>()["Anim_MenuShake"].speed = 1f;
                        isNinjaJumpDown2 = true;
                    }
                }


                // Stage 5 falls at 1500 and drifts right 300 units per adjusted second until local
                // y passes -300. It then stops the menu animation, fades theBlack to opaque over
                // 0.2 s, and invokes GamePlay 0.201 s later, just after the fade ends.
                if (isNinjaJumpDown2)
                {
                    if (TrNinja.localPosition.y > -300)
                    {
                        TrNinja.localPosition -= new Vector3(CSNinja.adjustDeltaTime * -300, CSNinja.adjustDeltaTime * 1500, 0);
                    }
                    else
                    {
                        TrMenu.gameObject.GetComponent<Animation>().Stop();
                        isNinjaJumpDown2 = false;
                        theBlack.SetActive(true);
                        iTween.ColorTo(theBlack, iTween.Hash("a", 1, "time", 0.2f));
                        Invoke("GamePlay", 0.201f);
                        isNinjaJumpToPlay = false;
                    }
                }
            }
            #endregion



        }


        #endregion


    }

    /// <summary>
    /// Plays the menu idle for the ninja in use. It resets the run clip speed and stops the current
    /// clip first, then chooses clips by NinjaName; ninjas without a case play plain run.
    /// </summary>
    public void PlayMenuCharacterAnim()
    {
        csNinja.NinjaAnim["run"].speed = 1;
        csNinja.NinjaAnim.GetComponent<Animation>().Stop();
        switch (PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName)
        {
            case NinjaName.TieJia:
                csNinja.NinjaAnim.GetComponent<Animation>().Play("run");
                csNinja.NinjaAnim.GetComponent<Animation>().CrossFade("baifa");
                break;
            case NinjaName.monkey:
                csNinja.NinjaAnim.GetComponent<Animation>().Play("wukong");
                break;
            case NinjaName.AJMD:
                csNinja.NinjaAnim.GetComponent<Animation>().Play("run-ji");
                csNinja.NinjaAnim.GetComponent<Animation>().CrossFade("tiejia");
                csNinja.NinjaAnim["run-ji"].speed = 1f;
                break;
            case NinjaName.XiaoShimei:
                csNinja.NinjaAnim.GetComponent<Animation>().Play("run-girl");
                csNinja.NinjaAnim.GetComponent<Animation>().Play("sigui2");
                csNinja.NinjaAnim["run-girl"].speed = 1f;
                break;
            case NinjaName.Sigui:
                csNinja.NinjaAnim.GetComponent<Animation>().Play("run");
                csNinja.NinjaAnim.GetComponent<Animation>().CrossFade("sigui3");
                csNinja.NinjaAnim["run-girl"].speed = 1f;
                break;
            case NinjaName.Baifa:
                csNinja.NinjaAnim.GetComponent<Animation>().Play("run-white");
                csNinja.NinjaAnim["run-white"].speed = 1f;
                break;
            case NinjaName.Yuxue:
                csNinja.NinjaAnim.GetComponent<Animation>().Play("run-soul");
                csNinja.NinjaAnim["run-soul"].speed = 1f;
                break;
            case NinjaName.SteveAoki:
                csNinja.NinjaAnim.GetComponent<Animation>().Play("wukong");
                break;
            default:
                csNinja.NinjaAnim.GetComponent<Animation>().Play("run");
                break;
        }
    }

    //---------------------------------Menu & UI
    private void ChangeCountDownText()
    {
        // Steps the pause countdown from 3 to 2 to 1, restarting the 0.8 s timer at each step. Any
        // other text, including 1, hides the countdown and resumes the game.
        if (this.pauseMenuCountdown.Text == "3")
        {
            this.pauseMenuCountdown.SetText("2");
            this.flCountDownTime = Time.realtimeSinceStartup;
        }
        else if (this.pauseMenuCountdown.Text == "2")
        {
            this.pauseMenuCountdown.SetText("1");
            this.flCountDownTime = Time.realtimeSinceStartup;
        }
        else
        {
            this.pauseMenuCountdownContainer.SetActive(false);
            this.isCountDown = false;
            this.GameResume();
        }
    }

    /// <summary>
    /// Starts or restarts the shared input lock for _time real seconds. Each call replaces the
    /// previous timeout, so DisableBtn(20) followed by DisableBtn(2) unlocks 2 s after the second
    /// call. A pending EnableBtn invoke is cancelled so it cannot release this lock early.
    /// </summary>
    public void DisableBtn(float _time)
    {
        CancelInvoke("EnableBtn");
        this.lastRealTime = Time.realtimeSinceStartup;
        this.maxTimeOut = _time;
        this.isBtnNotWork = true;
        this.isBtnNotWorkCountDown = true;
    }



    /// <summary>
    /// Play button for every mode. It resets per-run state and checks energy for classic and battle
    /// runs, then starts classic through the server, battle through EnterNinjaWar, and any other
    /// mode straight into the jump sequence.
    /// </summary>
    public void ClickPlayBtn()
    {
        if (isBtnNotWork) return;

		// Leaving the menu ends the weapon tutorial's in-progress flag, so the tutorial does not
		// carry over into the run.
		if (CSWeaponGuide.menuTutorialInProgress)
		{
			CSWeaponGuide.menuTutorialInProgress = false;
		}

        // Clears the per-run skill activation counter that the run-finish analytics reports as
        // skill_activations.
        CSNinja.singleNinja.runSkillActivations = 0;

        // Clears the Android back-button stack, so back presses from menu screens do not apply
        // during the run.
        AndroidBackButtonHandler.Instance.ClearEventList();
        if (unlockWarpModeObj != null)
        {
            Destroy(unlockWarpModeObj);
        }

        // The title button reappears 5 s later, in scaled time. The 20 s lock is normally
        // shortened by a later DisableBtn call, such as the 2 s lock on a successful start reply.
        StartCoroutine(ShowTitleButton(5));
        DisableBtn(20f);
        System.GC.Collect();
        // Stores the current ninja's NinjaName as an int on csNinja before the run starts.
        csNinja.iPreContinueNinja = (int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
        // Classic and battle runs need energy or a selected fan tuan bonus. With neither, the
        // energy purchase screen opens and the input lock is lifted right away.
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle || PublicHolder.Instance.GlobalData.theGameMode == GameMode.Normal)
        {
            InterstitialHandler.RequestInterstitial();
            if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 0 && PublicHolder.Instance.GlobalData.Energy.Energy <= 0)
            {
                // A local notification is sent at most once per 4 hours of wall-clock time, and
                // only while the reminder setting equals 1. previousEnergyMessage is updated only
                // when the native plugin instance exists.
                if ((DateTime.Now - NativePlugin.previousEnergyMessage).TotalHours >= 4
                    && PublicHolder.Instance.GlobalData.isFanTuanRemindOn == 1)
                {
                    int iTransition = 3000;
                    if (NativePlugin.instance != null)
                    {
                        NativePlugin.instance.ShowNotification("Your energy has been replenished. Log in now and keep on running!", iTransition, "Speedy Ninja - Energy Replenished!", "Energy replenished");
                        NativePlugin.previousEnergyMessage = DateTime.Now;
                    }
                }
                SwrveGameMetricCalculator.Instance.RoadblockedPurchase("energy");
                ShowBuyEnergy();
                isBtnNotWork = false;
                return;
            }
        }
        // Classic mode asks the server to start, reconnecting first if the heartbeat fails; the
        // run actually begins in OnStartGame2. Battle mode plays the energy effect and enters
        // Ninja Wars after 1 s.
        switch (PublicHolder.Instance.GlobalData.theGameMode)
        {
            case GameMode.Normal:
                if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
                {
                    // Removing the handler before adding it keeps a single subscription, even if
                    // this path runs twice before the event fires.
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickPlayBtn_NormalMode;
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickPlayBtn_NormalMode;
                    CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                    PublicHolder.Instance.GlobalData.EnableServer(false);
                }
                else
                {
                    OnClickPlayBtn_NormalMode(true);
                }
                break;
            case GameMode.Battle:
                GameObject g = Instantiate(ObjFanTuanExp);
                g.transform.parent = playButtonEnergy.transform;
                g.transform.localPosition = new Vector3(0, 0, -20);
                playButtonEnergy.Play();
                Invoke("EnterNinjaWar", 1f);
                break;
            // Other modes, such as the tutorial, skip the server. They hide the school for a
            // moment and start the jump sequence after 1 s.
            default:
                if (DojoUIController.SceneInstance != null)
                {
                    DojoUIController.SceneInstance.HideSchoolForAMoment();
                }
                CancelInvoke("PlayStandAnim");
                Invoke("NinjaReadyToPlay", 1f);
                isGamePause = false;
                break;
        }
    }
    /// <summary>
    /// Waits waitTime scaled seconds, then reactivates the title button hidden by the menu-2
    /// screens.
    /// </summary>
    IEnumerator ShowTitleButton(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        titleButton.gameObject.SetActive(true);
    }
    void EnterSelectOpponent()
    {
        playButtonEnergy.Play();
    }
    /// <summary>
    /// Continuation after the connection check. It hides the wait circle, drops its one-shot
    /// subscription, and on success sends StartGame2 with the reply routed to OnStartGame2.
    /// </summary>
    private void OnClickPlayBtn_NormalMode(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickPlayBtn_NormalMode;
        if (isSuccess)
        {
            CSGlobalData globalData = PublicHolder.Instance.GlobalData;
            PublicHolder.Instance.NetworkCallback.Callback_StartGame2_Event -= OnStartGame2;
            PublicHolder.Instance.NetworkCallback.Callback_StartGame2_Event += OnStartGame2;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            // Queued outgoing packets are dropped before the start request is sent.
            globalData.client.ClearAllSendPackages();
            // Arguments in order: player id, device info, the constant 1, weapon index, fan tuan
            // index, 1 for battle mode or 0 otherwise, and true.
            globalData.client.StartGame2(
                globalData.myId
                , globalData.DeviceInfo
                , (byte)1
                , (byte)globalData.iWeaponIndex
                , (byte)globalData.iFanTuanIndex
                , (byte)(globalData.theGameMode == GameMode.Battle ? 1 : 0)
                , true
                );
        }
    }

    /// <summary>
    /// Handles the start-game reply. Column 0 of row 0 is a result code. On 0 it stores the run
    /// token, sends start analytics, applies the server's energy, bank, fame and time, and
    /// schedules NinjaReadyToPlay. Error codes show a message, reset a selection, or open the
    /// force-quit screen. A failed or empty reply does nothing beyond the bank sync.
    /// </summary>
    private void OnStartGame2(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.GlobalData.Logger(" OnStartGame" + isSuccess.ToString() + "tab is " + tab);
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_StartGame2_Event -= OnStartGame2;
        // Bank info is requested again whatever the outcome, so balances are refreshed even when
        // the start fails.
        PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();

        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            DisableBtn(2);

            // A non-numeric result code is treated as 0, which is the success case.
            int result = 0;
            if (!int.TryParse(tab.Value[0][0], out result))
            {
                result = 0;
            }

            switch (result)
            {
                case 0:
                    #region Success
                    if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
                    {
                        CSNinja.singleNinja.ShowNewWeaponGuide(null, (int)CSNinja.guideType.NearEndGame);
                    }

                    // Column 1 is the run token. A zero or unparsable token shows an error, logs
                    // an error event, and returns; no run starts and the 2 s lock simply runs out.
                    uint iTempToken = 0;
                    if (!uint.TryParse(tab.Value[0][1], out iTempToken))
                        iTempToken = 0;
                    if (iTempToken <= 0)
                    {
                        CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[(int)WordsInNinja.ninjaWordsIndex.errorgettoken], 2);
                        CSGlobalData globalData = PublicHolder.Instance.GlobalData;
                        SwrveGameMetricCalculator.Instance.LogErrorEvent("data_error", "start_game_normal", SwrveGameMetricCalculator.serverParameters, tab.ToString(), "connected", SwrveGameMetricCalculator.ServerLatency());
                        return;
                    }
                    PublicHolder.Instance.GlobalData.GameToken = iTempToken;

                    string sEnergyEvent = string.Empty;
                    if (PublicHolder.Instance.GlobalData.isSpeedMode)
                    {
                        sEnergyEvent = "warp";
                    }
                    else
                    {
                        sEnergyEvent = "normal";
                    }
                    // energy_change compares column 2, the new energy, with the cached PvE energy.
                    // For example, 4 now and 5 before logs -1.
                    int iEnergyRemaining = 0;
                    int iEnergyChange = 0;
                    int.TryParse(tab.Value[0][2], out iEnergyRemaining);
                    iEnergyChange = iEnergyRemaining - AnalyticsEventVariables.current_pve_energy;
                    string iBonusStartItem = string.Empty;
                    // Fan tuan index 1, 2 and 3 name the bonus start item; any other index is
                    // logged as none. The name is cached for the run-finish event.
                    switch (PublicHolder.Instance.GlobalData.iFanTuanIndex)
                    {
                        case 1:
                            iBonusStartItem = "Plum Balls";
                            break;
                        case 2:
                            iBonusStartItem = "Salmon Sushi";
                            break;
                        case 3:
                            iBonusStartItem = "Goldfish King Sushi";
                            break;
                        default:
                            iBonusStartItem = "none";
                            break;
                    }
                    if (AnalyticsEventVariables.run_data_cached.ContainsKey("bonus_start_item_name"))
                    {
                        AnalyticsEventVariables.run_data_cached["bonus_start_item_name"] = iBonusStartItem;
                    }
                    else
                    {
                        AnalyticsEventVariables.run_data_cached.Add("bonus_start_item_name", iBonusStartItem);
                    }
                    // Lists the power-ups the player owns at least one of. The start event reports
                    // these as used on this run, and the list is cached under run_powerups_used.
                    List<TreasureName> tempList = new List<TreasureName>();
                    if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.OpenRush) > 0)
                    {
                        tempList.Add(TreasureName.OpenRush);
                    }
                    if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Scroll) > 0)
                    {
                        tempList.Add(TreasureName.Scroll);
                    }
                    if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Fire) > 0)
                    {
                        tempList.Add(TreasureName.Fire);
                    }
                    if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Water) > 0)
                    {
                        tempList.Add(TreasureName.Water);
                    }
                    if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Thunder) > 0)
                    {
                        tempList.Add(TreasureName.Thunder);
                    }
                    if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Wind) > 0)
                    {
                        tempList.Add(TreasureName.Wind);
                    }
                    if (AnalyticsEventVariables.run_data_cached.ContainsKey("run_powerups_used"))
                    {
                        AnalyticsEventVariables.run_data_cached["run_powerups_used"] = tempList;
                    }
                    else
                    {
                        AnalyticsEventVariables.run_data_cached.Add("run_powerups_used", tempList);
                    }
                    // Each item_remaining_* value is the owned amount minus one, clamped at zero.
                    // For example, 3 charges report 2 and 0 charges report 0.
                    Dictionary<string, string> gameplay_run_start = new Dictionary<string, string>()
                    {
                        { "event", "gameplay" }
                        , { "event_type", "run_start" }
                        , { "event_subtype", sEnergyEvent }
                        , { "energy_change", iEnergyChange.ToString() }
                        , { "energy_remaining", iEnergyRemaining.ToString() }
                        , { "bonus_start_item", (string)AnalyticsEventVariables.run_data_cached["bonus_start_item_name"] }
                        , { "item_using_charge", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.OpenRush)).ToString() }
                        , { "item_remaining_charge", Mathf.Clamp((PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.OpenRush) - 1), 0, float.PositiveInfinity).ToString() }
                        , { "item_using_decoy", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Scroll)).ToString() }
                        , { "item_remaining_decoy", Mathf.Clamp((PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Scroll) - 1), 0, float.PositiveInfinity).ToString() }
                        , { "item_using_fire_orb", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Fire)).ToString() }
                        , { "item_remaining_fire_orb", Mathf.Clamp((PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Fire) - 1), 0, float.PositiveInfinity).ToString() }
                        , { "item_using_water_orb", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Water)).ToString() }
                        , { "item_remaining_water_orb", Mathf.Clamp((PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Water) - 1), 0, float.PositiveInfinity).ToString() }
                        , { "item_using_thunder_orb", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Thunder)).ToString() }
                        , { "item_remaining_thunder_orb", Mathf.Clamp((PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Thunder) - 1), 0, float.PositiveInfinity).ToString() }
                        , { "item_using_wind_orb", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Wind)).ToString() }
                        , { "item_remaining_wind_orb", Mathf.Clamp((PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Wind) - 1), 0, float.PositiveInfinity).ToString() }
                        , { "equipped_ninja_name", AnalyticsEventVariables.equipped_ninja_name + string.Empty }
                        , { "equipped_ninja_level", AnalyticsEventVariables.equipped_ninja_level + string.Empty }
                        , { "equipped_weapon_name", AnalyticsEventVariables.equipped_weapon_name + string.Empty }
                        , { "equipped_weapon_level", AnalyticsEventVariables.equipped_weapon_level + string.Empty }
                        , { "equipped_mount_name", AnalyticsEventVariables.equipped_mount_name + string.Empty }
                        , { "equipped_mount_level", AnalyticsEventVariables.equpped_mount_level + string.Empty }
                    };

					SwrveComponent.Instance.SDK.NamedEvent("gameplay.run_start." + gameplay_run_start["event_subtype"], gameplay_run_start);
					InterstitialHandler.RequestInterstitial ();
                    SwrveGameMetricCalculator.Instance.StartSession();


                    // Applies the server's values: energy from columns 2 and 3, bank from columns
                    // 5 and 4, fame coins from column 6, feather status from column 7, and server
                    // time from column 8. Unparsable fame or feather values become 0.
                    PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][2], tab.Value[0][3]);
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][5], tab.Value[0][4], true);
                    int iTempFeatherStatus = 0;
                    if (!int.TryParse(tab.Value[0][7], out iTempFeatherStatus)) iTempFeatherStatus = 0;
                    uint iTempFameCoin = 0;
                    if (!uint.TryParse(tab.Value[0][6], out iTempFameCoin)) iTempFameCoin = 0;
                    PublicHolder.Instance.GlobalData.Title.CoverTitleSystem(iTempFameCoin, (byte)iTempFeatherStatus);

                    PublicHolder.Instance.GlobalData.UpdateSystemTimeFromServer(tab.Value[0][8]);
                    csNinja.CheckWeponAndSkill();
                    CSAudioControl.singleAudio.PlayAu_NinjaGetSkillball();
                    // In classic mode the energy button shows the spend effect here. Battle mode
                    // already played it in ClickPlayBtn or ClickPlayBtnEntry.
                    if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Normal)
                    {
                        GameObject exp = Instantiate(ObjFanTuanExp);
                        exp.transform.parent = playButtonEnergy.transform;
                        exp.transform.localPosition = new Vector3(0, 0, -20);
                        playButtonEnergy.Play();
                    }
                    // Cancelling before Invoke leaves a single pending NinjaReadyToPlay, and stops
                    // a scheduled stand animation from overriding the op clip.
                    CancelInvoke("PlayStandAnim");
                    CancelInvoke("NinjaReadyToPlay");
                    Invoke("NinjaReadyToPlay", 1f);
                    isGamePause = false;
                    #endregion
                    break;

                // Data mismatches open the force-quit screen with the matching hint type. These
                // names are the start-game meanings of the shared codes.
                case (int)ServerErrorCode.errorSync:
                    #region Error Sync
                    GenForceQuit((int)CSForceQuit.ForceQuitType.DataMisMatch, (int)ServerErrorCode.errorSync);

                    break;
                #endregion
                case (int)ServerErrorCode.errorSyncDebt:
					GenForceQuit ((int)CSForceQuit.ForceQuitType.DebtAmount, (int)ServerErrorCode.errorSyncDebt);
                    break;
                // No weapon: shows a message, resets the weapon index to 0, and logs a data error,
                // without starting.
                case (int)ServerErrorCode.errorNoWeapon:
                    #region Error No Weapon
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.errorStartNoWeapon], 2);
                    PublicHolder.Instance.GlobalData.iWeaponIndex = 0;
                    SwrveGameMetricCalculator.Instance.LogErrorEvent("data_error_weapon", "start_game_normal", SwrveGameMetricCalculator.serverParameters, tab.ToString(), "connected", SwrveGameMetricCalculator.ServerLatency());
                    return;
                #endregion
                // No fan tuan: clears the selection, refreshes the energy button, and logs a data
                // error.
                case (int)ServerErrorCode.errorNoFanTuan:
                    #region Error No Fan Tuan
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.errorStartNoFanTuan], 2);
                    PublicHolder.Instance.GlobalData.iFanTuanIndex = 0;
                    ShowFanTuan();
                    SwrveGameMetricCalculator.Instance.LogErrorEvent("data_error_energy", "start_game_normal", SwrveGameMetricCalculator.serverParameters, tab.ToString(), "connected", SwrveGameMetricCalculator.ServerLatency());
                    return;
                #endregion
                // On this error the energy values come from columns 1 and 2, one column to the
                // left of the success layout, before the energy purchase screen opens.
                case (int)ServerErrorCode.errorNoEnergy:
                    #region Error No Energy
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.errorStartNoEnergy], 2);
                    PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][1], tab.Value[0][2]);
                    ShowBuyEnergy();
                    return;
                #endregion
                case (int)ServerErrorCode.errorSyncPvp:
                    #region Error sync pvp
                    CSReceiveRewardDialog.Instance.ShowReceivedWord("PVP Data Not Matched!", 2);
                    return;
                    #endregion
            } //end switch
        }//end if
    }//end function

    /// <summary>
    /// Opens the force-quit screen stretched over altCanvas. _idx is the hint type and _errorCode
    /// is the server code shown with it.
    /// </summary>
    public void GenForceQuit(int _idx, int _errorCode)
    {
        GameObject forceQuit = Instantiate(forceQuitPrefab);
        forceQuit.transform.SetParent(singleBtnManager.altCanvas);
        forceQuit.transform.localPosition = new Vector3(0f, 0f, 0f);
        forceQuit.transform.localScale = Vector3.one;
        RectTransform forceQuitRect = forceQuit.GetComponent<RectTransform>();
        forceQuitRect.anchoredPosition = Vector3.zero;
        forceQuitRect.offsetMin = Vector2.zero;
        forceQuitRect.offsetMax = Vector2.zero;
        forceQuit.GetComponent<CSForceQuit>().iForceHint = _idx;
        forceQuit.GetComponent<CSForceQuit>().ErrorCode = _errorCode;
        return;
    }

    /// <summary>
    /// Final pre-run step. It parents the ninja to the camera, plays the op clip, and schedules a
    /// color change at 0.4 s, the jump sound at 1.9 s and the jump at 2 s. Pending copies are
    /// cancelled first so repeated starts do not stack. Classic mode also slides the menu panels
    /// out.
    /// </summary>
    private void NinjaReadyToPlay()
    {
        PublicHolder.Instance.GlobalData.isUpdateMessage = true;
        TrNinja.parent = Camera.main.transform;
        csNinja.NinjaAnim.GetComponent<Animation>().Stop();
        csNinja.NinjaAnim.GetComponent<Animation>().Play("op");
        CancelInvoke("PlayNinjaJumpAudio");
        CancelInvoke("NinjaJumpToPlay");
        CancelInvoke("MenuSceneChangeColor");
        Invoke("PlayNinjaJumpAudio", 1.9f);
        Invoke("NinjaJumpToPlay", 2f);
        Invoke("MenuSceneChangeColor", 0.4f);
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Normal)
        {
            // Stops any running tween on the bottom root so the hide tween is not overridden.
            iTween.Stop(menuContainerBottomRoot.gameObject);
            menuContainerTopRoot.Hide(0.5f, 0f, true, false, 0f, null);
            menuPreGameContainer.Hide(0.5f, 0f, true, false, 0f, null);
            menuContainerBottomRoot.Hide(0.5f, 0f, true, false, 0f, DeactiveMenu1);
        }

    }

    private void MenuSceneChangeColor()
    {
        CSAudioControl.singleAudio.PlayAu_ShowSword();
        csNinja.NormalChangeToColor();
    }


    private void PlayNinjaJumpAudio()
    {
        CSAudioControl.singleAudio.PlayAU_OPJump();
    }
    /// <summary>
    /// Starts stage 1 of the jump in Update and leaves a smoke puff under TrMenu at the menu point.
    /// </summary>
    private void NinjaJumpToPlay()
    {
        isNinjaJumpToPlay = true;
        isNinjaJumpUp = true;
        GameObject smokejump = (GameObject)Instantiate(ObjJumpSmoke, TrNinjaPos_Menu.position + new Vector3(-7, -5, 0), Quaternion.identity);
        smokejump.transform.parent = TrMenu.transform;
    }

    /// <summary>
    /// Hands control to the run. It lifts the lock, moves the ninja from the camera to the camera's
    /// parent, places it at (-150, 150) at scale 0.3, starts play on csNinja, turns off the trail,
    /// and stops the menu music.
    /// </summary>
    public void GamePlay()
    {
        isBtnNotWork = false;
        PublicHolder.Instance.GlobalData.isUICameraMove = false;
        TrNinja.parent = Camera.main.transform.parent;
        TrNinja.position = new Vector3(-150, 150, TrNinja.position.z);
        TrNinja.localScale = Vector3.one * 0.3f;
		csNinja.PlayTheGame();
        DisableTrailRender();
        CSAudioControl.singleAudio.Au_Main.Stop();
    }
    /// <summary>
    /// Pause button. It is ignored while locked, while theBlack is active during a fade, or while
    /// the custom exit dialog is open. It then freezes time, shows the pause menu over a 0.6-alpha
    /// overlay, and logs the screen.
    /// </summary>
    public void ClickPauseBtn()
    {
        if (isBtnNotWork)
        {
            return;
        }
        if (theBlack.activeSelf)
        {
            return;
        }
        if (CustomExitDialog.dialogCloned)
        {
            return;
        }
        DisableBtn(0.5f);
        // In the tutorial, the current time scale and the hole overlay's visibility are saved and
        // the overlay is hidden. GameResume restores both.
        if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
        {
            preTimeScale = Time.timeScale;
            preHoleShown = csNinja.csTutorialHint.holeShaderImage.gameObject.activeSelf;
            csNinja.csTutorialHint.holeShaderImage.gameObject.SetActive (false);
        }
        isGamePause = true;
        CSAudioControl.singleAudio.StopBGMusic(false);
        // Also starts GlobalData's own button countdown, 0.2 s here, in addition to this class's
        // 0.5 s lock.
        PublicHolder.Instance.GlobalData.EnableBtnCountDown(0.2f);
        pauseButton.SetActive(false);
        pauseMenuContainer.SetActive(true);
		csNinja.csEnemy.ShowDistance ();
        theBlack.SetActive(true);
        iTween.Stop(theBlack);
        // The fade ignores time scale because GamePause sets Time.timeScale to 0 right after. A
        // scaled tween would stall at the starting alpha.
        iTween.ColorTo(theBlack, iTween.Hash("a", 0.6f, "time", 0.05f, "ignoretimescale", true));
        GamePause();
		// Battle runs hide the home button by scaling it to zero; other modes show it.
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle) {
			TrBtnHome.localScale = Vector3.zero;
		} else {
			TrBtnHome.localScale = Vector3.one;
		}
        // 新的Swtri。
        Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
            { "event", "ui" }
            ,{ "event_type", "interaction" }
            ,{ "event_subtype", "open" }
            ,{ "ui_screen", "pause_game" }
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
        Appsee.StartScreen("pause_game");
    }

    /// <summary>
    /// Freezes the run. In button control mode outside the tutorial the movement buttons are
    /// hidden, Time.timeScale goes to 0, csNinja's pause counter increments, and the real start
    /// time is stored for GameResume.
    /// </summary>
    private void GamePause()
    {
        if (PublicHolder.Instance.GlobalData.iOperationMode == (int)MenuEnum.operationMode.button && PublicHolder.Instance.GlobalData.theGameMode != GameMode.Tutorial)
        {
            csNinja.HideMovtionBtns();
        }
        Time.timeScale = 0;
        csNinja.PauseCount++;
        prePauseTime = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Resume button. Instead of resuming at once, it starts the 3-2-1 countdown that Update
    /// advances every 0.8 real seconds, so play continues about 2.4 s after the click.
    /// </summary>
    public void ClickResumeBtn()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(0.5f);
        PublicHolder.Instance.GlobalData.EnableBtnCountDown(5f);
        // Cancels any scheduled GamePause so it cannot freeze the game again after the countdown.
        CancelInvoke("GamePause");
        pauseMenuCountdownContainer.SetActive(true);
        pauseMenuCountdown.SetText("3");
        if (pauseMenuContainer.activeSelf)
        {
            pauseMenuContainer.SetActive(false);
        }
        isCountDown = true;
        flCountDownTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Ends a pause when the countdown finishes. It adds the paused real time to csNinja.PauseTime,
    /// restores time scale and buttons, and either resumes the run or restarts the continue-board
    /// countdown.
    /// </summary>
    private void GameResume()
    {
		csNinja.csEnemy.HideDisMark ();
        // For example, paused at 100.0 s and resumed at 103.5 s adds 3.5 s.
        csNinja.PauseTime += (Time.realtimeSinceStartup - prePauseTime);
        isGamePause = false;
        PublicHolder.Instance.GlobalData.isBtnClick = false;
        // A tutorial returns to its saved time scale and overlay visibility; any other mode
        // resumes at 1.
        if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
        {
            Time.timeScale = preTimeScale;
            csNinja.csTutorialHint.holeShaderImage.gameObject.SetActive (preHoleShown);
        }
		else
		{
		    Time.timeScale = 1;
		}

		
        if (PublicHolder.Instance.GlobalData.iOperationMode == (int)MenuEnum.operationMode.button)
        {
            csNinja.EnlargeMovtionBtns();
        }
        // When a continue board is open, its 10-unit countdown restarts and the overlay stays.
        // Otherwise the overlay is cleared at once and background music resumes.
        if(csNinja.theContinueBoard != null)
        {
            csNinja.theContinueBoard.GetComponent<CSContinueNinjaLogic>().StartCountDown(10);
        }
        else
        {
            theBlack.GetComponent<Renderer>().material.color = Vector4.zero;
            TheBlackaTo0();
            CSAudioControl.singleAudio.PlayBGWhenContinue();
        }
        pauseButton.SetActive(true);
        // The countdown container is hidden 0.5 s later, in scaled time, which runs again now that
        // time scale is back.
        Invoke("EmptyCountDownWord", 0.5f);
    }

    private void EmptyCountDownWord()
    {
        pauseMenuCountdownContainer.SetActive(false);
    }
    private void TheBlackaTo0()
    {
        theBlack.SetActive(false);
    }

    //-------------------------------------Gui 
    //---normal
    private void ClickContinueBtn()
    {
        csNinja.ContinueGame();
    }
    //--------------------------------------Screen Shot test
    private void ClickScreenShotTest()
    {
        if (intSCIndex > 2) return;
        intSCIndex = 1;
        StartCoroutine("DoScreenShot");
    }

    /// <summary>
    /// Fades theBlack to opaque over 0.5 s, then MenuStoreShow swaps the menu out.
    /// </summary>
    private void ClickMenuToStoreBtn()
    {
        if (isBtnNotWork) return;
        theBlack.SetActive(true);
        iTween.ColorTo(theBlack, iTween.Hash("a", 1, "time", 0.5f, "oncomplete", "MenuStoreShow", "oncompletetarget", gameObject));
    }
    /// <summary>
    /// Behind the opaque overlay, deactivates and resets TrMenu and plays run. The overlay fades
    /// out after a 0.3 s delay.
    /// </summary>
    private void MenuStoreShow()
    {
        TrMenu.gameObject.SetActive(false);
        TrMenu.localPosition = new Vector3(0, 0, 20);
        csNinja.NinjaAnim.GetComponent<Animation>().Play("run");
        iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.3f, "delay", 0.3f, "oncomplete", "TheBlackaTo0", "oncompletetarget", gameObject));
    }
    //-------------------------------------click 
    public void ClickEndSceneToMenu()
    {
        // The back-button event is removed before the lock check, so it is removed even when the
        // click is then ignored.
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        if (isBtnNotWork) return;
        print("click end scene to menu");
        DisableBtn(1);
        theBlack.SetActive(true);
        iTween.Stop(theBlack);
        // Sets the menu state at once, so Update's menu-only code can run during the 0.5 s fade
        // that ends in EndSceneMenuShow.
        PublicHolder.Instance.GlobalData.theGameState = GameState.GameMenu;
        iTween.ColorTo(theBlack, iTween.Hash("a", 1, "time", 0.5f, "ignoretimescale", true, "oncomplete", "EndSceneMenuShow", "oncompletetarget", gameObject));
        showNinjaWarEntry();
        CSNinja.singleNinja.OrbCheck();
        // When the social manager needs a reload after a run, the flag is cleared and the loading
        // scene is requested instead of only returning to the menu.
        if(SocialManager.RequiresReloadFromRun)
        {
            SocialManager.RequiresReloadFromRun = false;
            CSNinja.singleNinja.LoadLoadingScene();
        }
    }
    /// <summary>
    /// Called when the end-of-run fade is opaque. It resets the run, rebuilds the first menu page
    /// instantly, puts the ninja on the menu, and clears the rank and friend list flags. It fades
    /// in over 0.1 s and updates rank competition when the fade ends. After a battle it recreates
    /// the Ninja Wars end screen.
    /// </summary>
    public void EndSceneMenuShow()
    {
        print(" end scene menu show");
        csNinja.GameOverInitial();
        ShowMenu1(false);
        csNinja.FinalScoreBoardHide();
        csNinja.NinjaAtMenu();
        TrMenu.gameObject.SetActive(true);
        TrMenu.localPosition = new Vector3(0, 0, 20);
        iTween.Stop(theBlack);
        CSNinja.singleNinja.hasInitRankList = false;
        CSNinja.singleNinja.hasInitFriendList = false;
        iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.1f, "oncomplete", "UpdateRankCompetition", "oncompletetarget", gameObject));

        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
        {
            if (this.TheNinjaWarsEnd != null)
            {
                Destroy(this.TheNinjaWarsEnd);
            }
            TheNinjaWarsEnd = Instantiate(ObjNinjaWarsEnd);
        }

    }

    /// <summary>
    /// Fade-in callback. It hides the overlay and refreshes the rank competition unless global data
    /// is due to initialise again.
    /// </summary>
    private void UpdateRankCompetition()
    {
        TheBlackaTo0();
        if (!PublicHolder.Instance.GlobalData.IsNeedInitAgain)
        {
            csNinja.UpdateRankCompetition();
        }
    }

    /// <summary>
    /// Invoked shortly after the open-items view refreshes. It scrolls the list to the start and
    /// refreshes the coin and jade counters.
    /// </summary>
    private void MoveScrollList()
    {
        scrollListOpenItems.ScrollListTo(0);
        UpdateMoneyView();
    }

    /// <summary>
    /// Home button in the pause menu. It logs a quit run_finish event, plus a title-test or mission
    /// event when a tutorial hint exists, resets the run, and fades to black over 0.5 s, ignoring
    /// time scale, before ResumeSceneToMenu rebuilds the menu.
    /// </summary>
    public void ClickResumeSceneToMenu()
    {
        CSCallBackEvent.singleCallBack.showMenuOnDisconnect = false;
        string sEnergyEvent = string.Empty;
        if (PublicHolder.Instance.GlobalData.isSpeedMode)
        {
            sEnergyEvent = "warp";
        }
        else
        {
            sEnergyEvent = "normal";
        }
        int iTotalItemAmount = 0;
        for (int i = 0; i < CSNinja.singleNinja.itemAmount.Length; i++)
        {
            iTotalItemAmount += CSNinja.singleNinja.itemAmount[i];
        }
        // Counts entries of DeathKind that are non-zero. resurrect_count is one less, so [0, 2, 0,
        // 1] gives 2 deaths and 1 resurrection, and a run with no deaths reports -1.
        int idieCount = 0;
        for (int i = 0; i < CSNinja.singleNinja.DeathKind.Length; i++)
        {
            if (CSNinja.singleNinja.DeathKind[i] != 0)
            {
                idieCount++;

            }

        }

        int iResurrect_count = idieCount - 1;

        //the game mode
        Dictionary<string, string> gameplay_run_finish = new Dictionary<string, string>()
        {
            { "event", "gameplay" }
            , { "event_type", "run_finish" }
            , { "event_subtype", sEnergyEvent }
            , { "finish_type", "quit" }
            , { "item_collected_charge", CSNinja.singleNinja.getAmount[0].ToString() }
            , { "item_collected_decoy", CSNinja.singleNinja.getAmount[1].ToString() }
            , { "item_collected_fire_orb", CSNinja.singleNinja.getAmount[3].ToString() }
            , { "item_collected_water_orb", CSNinja.singleNinja.getAmount[6].ToString() }
            , { "item_collected_thunder_orb", CSNinja.singleNinja.getAmount[2].ToString() }
            , { "item_collected_wind_orb", CSNinja.singleNinja.getAmount[4].ToString() }
            , { "skill_activations", CSNinja.singleNinja.runSkillActivations + string.Empty }
            , { "total_hits", ((uint)CSNinja.singleNinja.iInjuredNum) + string.Empty }
            , { "resurrect_count", iResurrect_count.ToString() }
            , { "run_time", ((uint)CSNinja.singleNinja.gameTime) + string.Empty }
            , { "run_distance", ((uint)CSNinja.singleNinja.flDistance) + string.Empty }
            , { "base_coins", ((uint)CSNinja.singleNinja.CoinNum) + string.Empty }
            , { "bonus_coins", ((uint)(CSNinja.singleNinja.CoinTotal - CSNinja.singleNinja.CoinNum)) + string.Empty }
            , { "base_score", ((uint)CSNinja.singleNinja.Score_Base) + string.Empty }
            , { "score_bonus_player_level", ((uint)CSNinja.singleNinja.Score_LevelAdd) + string.Empty }
            , { "score_bonus_character_level", ((uint)CSNinja.singleNinja.Score_Character) + string.Empty }
            , { "score_bonus_weapon_level", ((uint)CSNinja.singleNinja.Score_Weapon) + string.Empty }
            , { "score_bonus_other", ((uint)CSNinja.singleNinja.Score_Other) + string.Empty }
            , { "total_score", ((uint)CSNinja.singleNinja.Score_Total) + string.Empty }
            , { "equipped_ninja_name", AnalyticsEventVariables.equipped_ninja_name + string.Empty }
            , { "equipped_ninja_level", AnalyticsEventVariables.equipped_ninja_level + string.Empty }
            , { "equipped_weapon_name", AnalyticsEventVariables.equipped_weapon_name + string.Empty }
            , { "equipped_weapon_level", AnalyticsEventVariables.equipped_weapon_level + string.Empty }
            , { "equipped_mount_name", AnalyticsEventVariables.equipped_mount_name + string.Empty }
            , { "equipped_mount_level", AnalyticsEventVariables.equpped_mount_level + string.Empty }
        };
        // Optional fields are added only when run_data_cached holds a key with that exact name.
        // Each item_using_* value is read from the cached run_powerups_used list.
        if (AnalyticsEventVariables.run_data_cached.ContainsKey("bonus_start_item_name"))
        {
            gameplay_run_finish.Add("bonus_start_item", (string)AnalyticsEventVariables.run_data_cached["bonus_start_item_name"]);
        }
        if (AnalyticsEventVariables.run_data_cached.ContainsKey("item_using_charge"))
        {
            gameplay_run_finish.Add("item_using_charge", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.OpenRush)).ToString());
        }
        if (AnalyticsEventVariables.run_data_cached.ContainsKey("item_using_decoy"))
        {
            gameplay_run_finish.Add("item_using_decoy", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Scroll)).ToString());
        }
        if (AnalyticsEventVariables.run_data_cached.ContainsKey("item_using_fire_orb"))
        {
            gameplay_run_finish.Add("item_using_fire_orb", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Fire)).ToString());
        }
        if (AnalyticsEventVariables.run_data_cached.ContainsKey("item_using_water_orb"))
        {
            gameplay_run_finish.Add("item_using_water_orb", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Water)).ToString());
        }
        if (AnalyticsEventVariables.run_data_cached.ContainsKey("item_using_thunder_orb"))
        {
            gameplay_run_finish.Add("item_using_thunder_orb", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Thunder)).ToString());
        }
        if (AnalyticsEventVariables.run_data_cached.ContainsKey("item_using_wind_orb"))
        {
            gameplay_run_finish.Add("item_using_wind_orb", (((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Wind)).ToString());
        }
        // Each upgrade-tool tag is mapped to a fixed IDToEnglishDatabase.database id for the item
        // name, with quantity 1. Tags without a case add nothing.
        switch (CSNinja.singleNinja.iUpgradeToolTag1)
        {
            case 1:
                {
                    gameplay_run_finish.Add("item_1_gained", IDToEnglishDatabase.database[201]);
                    gameplay_run_finish.Add("item_1_gained_qty", "1");
                    break;
                }
            default:
                {
                    break;
                }
        }
        switch (CSNinja.singleNinja.iUpgradeToolTag2)
        {
            case 1:
                {
                    gameplay_run_finish.Add("item_2_gained", IDToEnglishDatabase.database[106]);
                    gameplay_run_finish.Add("item_2_gained_qty", "1");
                    break;
                }
            case 2:
                {
                    gameplay_run_finish.Add("item_2_gained", IDToEnglishDatabase.database[1001]);
                    gameplay_run_finish.Add("item_2_gained_qty", "1");
                    break;
                }
            case 3:
                {
                    gameplay_run_finish.Add("item_2_gained", IDToEnglishDatabase.database[1002]);
                    gameplay_run_finish.Add("item_2_gained_qty", "1");
                    break;
                }
            case 4:
                {
                    gameplay_run_finish.Add("item_2_gained", IDToEnglishDatabase.database[202]);
                    gameplay_run_finish.Add("item_2_gained_qty", "1");
                    break;
                }
            case 5:
                {
                    gameplay_run_finish.Add("item_2_gained", IDToEnglishDatabase.database[203]);
                    gameplay_run_finish.Add("item_2_gained_qty", "1");
                    break;
                }
            case 6:
                {
                    gameplay_run_finish.Add("item_2_gained", IDToEnglishDatabase.database[204]);
                    gameplay_run_finish.Add("item_2_gained_qty", "1");
                    break;
                }
            case 7:
                {
                    gameplay_run_finish.Add("item_2_gained", IDToEnglishDatabase.database[205]);
                    gameplay_run_finish.Add("item_2_gained_qty", "1");
                    break;
                }
            default:
                {
                    break;
                }
        }
        SwrveComponent.Instance.SDK.NamedEvent("gameplay.run_finish." + gameplay_run_finish["event_subtype"], gameplay_run_finish);
        com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN");
        com.adjust.sdk.Adjust.trackEvent(adjustEvent);

        // When the background is changing, the clouds are turned off before the run is reset.
        if (CSNinja.isChangingBG)
        {
            csNinja.ObjCloud.GetComponent<CSCloudControl>().DisableCloud();
        }

        if (csNinja.csTutorialHint != null)
        {
            if (PublicHolder.Instance.GlobalData.isTitleExam)
            {
                // The title name for the event comes from IDToEnglishDatabase.titles, keyed by the
                // next title's int value.
                string sTitleName = PublicHolder.Instance.GlobalData.Title.NextTitle.ToString();
                IDToEnglishDatabase.titles.TryGetValue((int)PublicHolder.Instance.GlobalData.Title.NextTitle, out sTitleName);
                Dictionary<string, string> gameplay_title_test_finish = new Dictionary<string, string>()
                {
                    { "event", "gameplay" }
                    , { "event_type", "title_test_finish" }
                    , { "event_subtype", sTitleName }
                    , { "player_rank", AnalyticsEventVariables.player_level + string.Empty }
                    , { "finish_type", "exit_game" }
                    , { "distance", Mathf.RoundToInt(CSNinja.singleNinja.flDistance) + string.Empty }
                    , { "distance_total", CSNinja.singleNinja.SelectedTP.BonusOfFame + string.Empty }
                };
                SwrveComponent.Instance.SDK.NamedEvent("gameplay.title_test_finish." + sTitleName + ".exit_game", gameplay_title_test_finish);
            }
            else if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
            {
                // Mission exit event: the subtype is Daily or Novice, and play_type is new when
                // the selected mission has not been passed, replay otherwise.
                string iMissionName = string.Empty;
                string iNewOrReplay = string.Empty;
                string sEvent_Subtype = AnalyticsEventVariables.isMissionDaily ? "Daily" : "Novice";
                if (CSNinja.singleNinja.SelectedTP != null)
                {
                    iMissionName = CSNinja.singleNinja.SelectedTP.Name;
                    iNewOrReplay = (CSNinja.singleNinja.SelectedTP.State == TutorialState.NotPassed) ? "new" : "replay";
                }
                string iMissionXStar = CSNinja.singleNinja.csTutorialHint.iPassNum + string.Empty;
                string iBaseCoins = CSNinja.singleNinja.CoinNum + string.Empty;

                // A zero pass count falls back to the mission's BonusOfFame. Novice missions then
                // report distance 0 and distance_total 1, while daily missions report the rounded
                // run distance.
                if (iMissionXStar == "0" && CSNinja.singleNinja.SelectedTP != null) iMissionXStar = CSNinja.singleNinja.SelectedTP.BonusOfFame + string.Empty;
                if (sEvent_Subtype == "Novice")
                {
                    iBaseCoins = 0 + string.Empty;
                    iMissionXStar = 1 + string.Empty;
                }
                else
                {
                    iBaseCoins = Mathf.RoundToInt(CSNinja.singleNinja.flDistance) + string.Empty;
                }

                Dictionary<string, string> gameplay_mission_finish_exit = new Dictionary<string, string>()
                {
                    { "event", "gameplay" }
                    , { "event_type", "finish_mission" }
                    , { "event_subtype", sEvent_Subtype }
                    , { "mission_name", iMissionName + string.Empty }
                    , { "play_type", iNewOrReplay }
                    , { "player_rank", AnalyticsEventVariables.player_level + string.Empty }
                    , { "finish_type", "exit_game" }
                    , { "distance", iBaseCoins }
                    , { "distance_total", iMissionXStar }
                };
                SwrveComponent.Instance.SDK.NamedEvent("gameplay.mission_finish." + sEvent_Subtype, gameplay_mission_finish_exit);
            }

            csNinja.csTutorialHint.gameObject.SetActive(false);
        }
        // The game state returns to the menu before the fade starts, and time scale goes back to
        // 1, so the menu animations run during the fade.
        csNinja.GameOverInitial();
        PublicHolder.Instance.GlobalData.theGameState = GameState.GameMenu;

        Time.timeScale = 1;
        pauseButton.SetActive(true);
        pauseMenuContainer.SetActive(false);
        theBlack.SetActive(true);
        iTween.Stop(theBlack);
        iTween.ColorTo(theBlack, iTween.Hash("a", 1, "time", 0.5f, "ignoretimescale", true, "oncomplete", "ResumeSceneToMenu", "oncompletetarget", gameObject));
        CSNinja.singleNinja.hasInitRankList = false;
        CSNinja.singleNinja.hasInitFriendList = false;
        pauseMenuCountdownContainer.SetActive(false);
        isCountDown = false;
        CSNinja.singleNinja.OrbCheck();
        showNinjaWarEntry();
    }

    /// <summary>
    /// Called when the quit fade is opaque. It clears the title-exam flag, rebuilds the first menu
    /// page instantly, fades in, refreshes rankings after a finished new-weapon guide, and sets the
    /// mode back to classic.
    /// </summary>
    private void ResumeSceneToMenu()
    {
        if (PublicHolder.Instance.GlobalData.isTitleExam)
        {
            PublicHolder.Instance.GlobalData.isTitleExam = false;
        }
        PublicHolder.Instance.GlobalData.Logger("R         ResumeSceneToMenu", true);
        Time.timeScale = 1;
        ShowMenu1(false);
        csNinja.NinjaAtMenu();
        TrMenu.gameObject.SetActive(true);
        TrMenu.localPosition = new Vector3(0, 0, 20);
        iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.3f, "ignoretimescale", true, "oncomplete", "TheBlackaTo0", "oncompletetarget", gameObject));
        // Rank and friend lists are marked for reload and the competition refreshed only after the
        // new-weapon guide has finished.
        if (PublicHolder.Instance.GlobalData.isNewWeaponFinish)
        {
            CSNinja.singleNinja.hasInitRankList = false;
            CSNinja.singleNinja.hasInitFriendList = false;
            if (!PublicHolder.Instance.GlobalData.IsNeedInitAgain)
            {
                csNinja.UpdateRankCompetition();
            }
        }
        PublicHolder.Instance.GlobalData.theGameMode = GameMode.Normal;
    }
    void PlayStandAnim()
    {
        csNinja.NinjaAnim.GetComponent<Animation>().Play("stand");
    }

    void UpdateMoneyView()
    {
        csNinja.UpdateCoinNum();
        csNinja.UpdateJadeNum();
    }
    /// <summary>
    /// Opens the classic pre-game page. It registers the back handler, leaves warp mode, slides
    /// away the Ninja Wars entry, hides the title button, and, for players at title level index 2
    /// or higher in the weapon guide, shows the guide after 0.8 s.
    /// </summary>
    public void ClickNormalNextBtn()
    {
        if (isBtnNotWork)
            return;

		AndroidBackButtonHandler.Instance.AddEvent (ClickBackToMenu);

        DisableBtn(0.5f);
        PublicHolder.Instance.GlobalData.isSpeedMode = false;
        PublicHolder.Instance.GlobalData.theGameMode = GameMode.Normal;
        hideNinjaWarEntry();

        ShowMenu2Items();
        titleButton.gameObject.SetActive(false);
        if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
        {
            Invoke("ShowGuide", 0.8f);
        }

        // 新的Swtri。
        Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
            { "event", "ui" }
            ,{ "event_type", "interaction" }
            ,{ "event_subtype", "open" }
            ,{ "ui_screen", "consumables_classic" }
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
        Appsee.StartScreen("consumables_classic");
    }
    void ShowGuide()
    {
        CSNinja.singleNinja.ShowNewWeaponGuide(CSNinja.singleNinja.weaponTutorialObjects[2], (int)CSNinja.guideType.OpenButton);
    }
    /// <summary>
    /// Warp-mode button. Below player level 20 it only shows the unlock notice. The first entry at
    /// level 20 or above shows the warp introduction, records entry and reports the achievement,
    /// then returns. Later clicks open the warp pre-game page.
    /// </summary>
    public void ClickWindNextBtn()
    {
        if (isBtnNotWork) return;



        if (!CheckIfUnlockSpeedMode())
        {
            // The unlock notice marks warp mode as seen, which CheckIfClickSpeedMode uses to hide
            // the new-content marker.
            CSDataTool.Instance.SetString("isSpeedModeOpen", "1");
            GameObject unlockWarpMode = Instantiate(unlockWarpModePrefab);
            unlockWarpMode.transform.SetParent(singleBtnManager.mainCanvas);
            unlockWarpMode.transform.localPosition = new Vector3(0f, 0f, 0f);
            unlockWarpMode.transform.localScale = Vector3.one;
            RectTransform unlockWarpRect = unlockWarpMode.GetComponent<RectTransform>();
            unlockWarpRect.anchoredPosition = Vector3.zero;
            unlockWarpRect.offsetMin = Vector2.zero;
            unlockWarpRect.offsetMax = Vector2.zero;
            return;
        }
        else
        {
            AndroidBackButtonHandler.Instance.AddEvent(ClickBackToMenu);

            // The intro branch returns without opening the pre-game page, so a player sees the
            // introduction once and enters on the next click.
            if (CSDataTool.Instance.GetString("isEnterSpeedMode", "0") == "0")
            {
                CSDataTool.Instance.SetString("isEnterSpeedMode", "1");
                CSDataTool.Instance.SetString("isSpeedModeOpen", "1");
                unlockWarpModeObj = Instantiate(ObjOpenSpeedMode);
                unlockWarpModeObj.transform.SetParent(singleBtnManager.mainCanvas);
                unlockWarpModeObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                unlockWarpModeObj.transform.localScale = Vector3.one;
                RectTransform warpSpeedPopUp = unlockWarpModeObj.GetComponent<RectTransform>();
                warpSpeedPopUp.anchoredPosition = Vector3.zero;
                warpSpeedPopUp.offsetMin = Vector2.zero;
                warpSpeedPopUp.offsetMax = Vector2.zero;

                // 新的Swtri。
                Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
                    { "event", "ui" }
                    ,{ "event_type", "interaction" }
                    ,{ "event_subtype", "open" }
                    ,{ "ui_screen", "consumables_warp" }
                };
                SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
                Appsee.StartScreen("consumables_warp");

                //Unlock Achievement Warp Speed
                string achievementId = "ACHIEVEMENT_ID_WARP_SPEED";
                double progress = 100.0;
                //Report the progress of achievement
                Social.ReportProgress(achievementId, progress, (bool success) =>
                {
                    Debug.Log("Incremented 'Warp Speed' achievement by " + progress + "d with output: " + success);        // handle success or failure 
                });

                return;
            }
            titleButton.gameObject.SetActive(false);
            DisableBtn(0.5f);
            PublicHolder.Instance.GlobalData.isSpeedMode = true;
            PublicHolder.Instance.GlobalData.theGameMode = GameMode.Normal;

            hideNinjaWarEntry();

            ShowMenu2Items();
            // 新的Swtri。
            Dictionary<string, string> ui_interaction2 = new Dictionary<string, string>() {
                { "event", "ui" }
                ,{ "event_type", "interaction" }
                ,{ "event_subtype", "open" }
                ,{ "ui_screen", "consumables_warp" }
            };
            SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction2["event_subtype"], ui_interaction2);// 设置事件，触发统计
            Appsee.StartScreen("consumables_warp");
        }
    }

    /// <summary>
    /// Warp mode unlocks at player level 20 or above.
    /// </summary>
    private bool CheckIfUnlockSpeedMode()
    {
        if (AnalyticsEventVariables.player_level >= 20)
            return true;
        return false;
    }
    /// <summary>
    /// Shows the first menu page, with the leaderboard and the mode buttons, and hides the pre-game
    /// page and cancel button. It refreshes every badge and slides the Ninja Wars entry back in.
    /// </summary>
    public void ShowMenu1Items()
    {
        CSAudioControl.singleAudio.PlayAu_UIChangeRankTab();
        CheckMenuNewLogoState();
        menuLeaderboardContainer.gameObject.SetActive(true);
        menuPreGameContainer.Hide(0.5f, 0f, true, false, 0f, null);
        menuLeaderboardContainer.Show(0.5f, 0f, true, false, 0f, null);
        menuContainerTopRoot.Show(0.5f, 0f, true, false, 0f, null);
        menuContainerBottomRoot.Show(0.5f, 0f, true, false, 0f, null);
        menuContainerBottomLeftRoot.Show(0.5f, 0f, true, false, 0f, null);
        cancelPlayButton.Hide(0.5f, 0f, true, false, 0f, null);
        gameModesButtonContainer.Show(0.5f, 0f, true, false, 0f, null);
        playButtonContainer.Hide(0.5f, 0f, true, false, 0f, null);
        // The feedback button is shown only while the starter package has not been bought. None of
        // these methods shows it after purchase.
        if (!PublicHolder.Instance.GlobalData.purchasedStarterPackage)
        {
            feedbackButton.Show(0.5f, 0f, true, false, 0f, null);
            feedbackButton.transform.parent.gameObject.SetActive(true);
        }
        showNinjaWarEntry();
    }
    /// <summary>
    /// Shows the pre-game page. It shows the classic or warp play button according to isSpeedMode,
    /// hides the leaderboard and mode buttons, and refreshes the open items, egg price and energy
    /// button.
    /// </summary>
    public void ShowMenu2Items()
    {
        playButtonNormal.gameObject.SetActive(!PublicHolder.Instance.GlobalData.isSpeedMode);
        playButtonWarp.gameObject.SetActive(PublicHolder.Instance.GlobalData.isSpeedMode);
        CSAudioControl.singleAudio.PlayAu_UIChangeRankTab();
        menuPreGameContainer.gameObject.SetActive(true);
        menuPreGameContainer.Show(0.5f, 0f, true, false, 0f, null);
        menuLeaderboardContainer.Hide(0.5f, 0f, true, false, 0f, null);
        cancelPlayButton.Show(0.5f, 0f, true, false, 0f, null);
        menuContainerBottomLeftRoot.Hide(0.5f, 0f, true, false, 0f, null);
        gameModesButtonContainer.Hide(0.5f, 0f, true, false, 0f, null);
        playButtonContainer.Show(0.5f, 0f, true, false, 0f, null);
        feedbackButton.Hide(0.5f, 0f, true, false, 0f, null);
        feedbackButton.transform.parent.gameObject.SetActive(false);
        csNinja.UpdateMenu2View();
        UpdateOpenItemAndStartBtn();
        ShowBuyOpenItemState();
		ShowFanTuan ();
    }
    private void DeactiveMenu1Up()
    {
        menuLeaderboardContainer.gameObject.SetActive(false);
    }
    /// <summary>
    /// Back from the pre-game page. In battle mode only the mode is logged; otherwise the Ninja
    /// Wars entry and the first menu page return.
    /// </summary>
    public void ClickBackToMenu()
    {
        if (isBtnNotWork) return;
		AndroidBackButtonHandler.Instance.RemoveLastEvent ();
        DisableBtn(0.5f);
        titleButton.gameObject.SetActive(true);
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
        {
            Debug.Log("the game mode is " + PublicHolder.Instance.GlobalData.theGameMode);
        }
        else
        {
            Debug.Log("the game mode is " + PublicHolder.Instance.GlobalData.theGameMode);
            showNinjaWarEntry();
            ShowMenu1Items();
        }

    }
    /// <summary>
    /// instant passes 0 as the tween duration instead of 0.5.
    /// </summary>
    public void ShowTopMenu(bool instant = false)
    {
        menuRoot.gameObject.SetActive(true);
        menuContainerTopRoot.Show(instant ? 0 : 0.5f, 0f, true, false, 0f, null);
    }
    /// <summary>
    /// Rebuilds the first menu page after a run. The inner panels always switch with zero duration;
    /// instant affects only the top and bottom roots. It also hides the dojo school scene.
    /// </summary>
    public void ShowMenu1(bool instant = false)
    {
        menuRoot.gameObject.SetActive(true);
        menuContainerTopRoot.Show(instant ? 0 : 0.5f, 0f, true, false, 0f, null);
        menuContainerBottomRoot.Show(instant ? 0 : 0.5f, 0f, true, false, 0f, null);
        menuLeaderboardContainer.gameObject.SetActive(true);
        menuPreGameContainer.gameObject.SetActive(false);
        menuPreGameContainer.Hide(0, 0f, true, false, 0f, null);
        menuLeaderboardContainer.Show(0f, 0f, true, false, 0f, null);
        cancelPlayButton.Hide(0, 0f, true, false, 0f, null);
        menuContainerBottomLeftRoot.Show(0, 0f, true, false, 0f, null);
        gameModesButtonContainer.Show(0, 0f, true, false, 0f, null);
        playButtonContainer.Hide(0, 0f, true, false, 0f, null);
        if (!PublicHolder.Instance.GlobalData.purchasedStarterPackage)
        {
            feedbackButton.Show(0, 0f, true, false, 0f, null);
            feedbackButton.transform.parent.gameObject.SetActive(true);
        }
        CheckMenuNewLogoState();
        showNinjaWarEntry();
        if (DojoUIController.SceneInstance != null)
        {
            DojoUIController.SceneInstance.HideSchool();
        }
    }

    private void DeactiveMenu2Up()
    {
        menuPreGameContainer.gameObject.SetActive(false);
    }
    public void HideMenu1(bool instant = false)
    {
        menuContainerTopRoot.Hide(instant ? 0 : 0.5f, 0f, true, false, 0f, null);
        menuContainerBottomRoot.Hide(instant ? 0 : 0.5f, 0f, true, false, 0f, DeactiveMenu1);
    }

    /// <summary>
    /// Shows the energy button when a fan tuan is selected or energy is above 0, and sets its
    /// sprite by the fan tuan index. For index 2, for example, it shows sprite "2" and the bonus
    /// text entry tuanFlourInfo + 2; index 0 hides the bonus hint.
    /// </summary>
    public void ShowFanTuan()
    {
        if (PublicHolder.Instance.GlobalData.iFanTuanIndex != 0 || PublicHolder.Instance.GlobalData.Energy.Energy > 0)
        {
            playButtonEnergy.transform.localScale = Vector3.one;
            playButtonEnergy.GetComponent<CanvasGroup>().alpha = 1f;
        }
        else
        {
            playButtonEnergy.transform.localScale = Vector3.zero;
        }
        playButtonEnergy.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = energyLibrary.GetSpriteByID(PublicHolder.Instance.GlobalData.iFanTuanIndex.ToString());

        if (PublicHolder.Instance.GlobalData.iFanTuanIndex != 0)
        {
            playButtonEnergyBonusRoot.localScale = Vector3.one;
            playButtonEnergyBonusText.text = PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)(WordsInBtnManager.insufficientWords.tuanFlourInfo + PublicHolder.Instance.GlobalData.iFanTuanIndex)];
        }
        else
        {
            playButtonEnergyBonusRoot.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Refreshes the open-items view now and scrolls its list to the start 0.1 s later, giving the
    /// view time to rebuild first.
    /// </summary>
    public void UpdateOpenItemAndStartBtn()
    {
        Invoke("MoveScrollList", 0.1f);
        csNinja.UpdateOpenItemView();
    }

    private void DeactiveMenu1()
    {
    }

    /// <summary>
    /// Recomputes the menu's new-content markers and every notification badge from saved keys and
    /// global data.
    /// </summary>
    public void CheckMenuNewLogoState()
    {

        string strTemp = CSDataTool.Instance.GetString("DragonNewSatan", "0");
        // The mount marker shows while the Satan dragon is locked and its saved key is still "0".
        if (strTemp == "0" && PublicHolder.Instance.GlobalData.DragonList[(int)DragonName.Satan].IsLocked)
        {
            newContentImageMount.localScale = Vector3.one;
        }
        else
        {
            newContentImageMount.localScale = Vector3.zero;
        }

        // The character marker shows until the PlayerPrefs key isUpDress holds something other
        // than "0".
        if (PlayerPrefs.GetString("isUpDress", "0") == "0")
            newContentImageCharacter.localScale = Vector3.one;
        else
            newContentImageCharacter.localScale = Vector3.zero;
        CheckIfClickSpeedMode();
        RefreshFishLotteryNotifications();
        notificationMission.SetNotificationCount(PublicHolder.Instance.GlobalData.GetMissionAndActivityNum());
        // The title badge shows 1 when a new-title hint is pending or a title exam is available,
        // and 0 otherwise.
        if (PublicHolder.Instance.GlobalData.isShowNewTitleHint || PublicHolder.Instance.GlobalData.Title.HasTitleExam())
        {
            notificationTitle.SetNotificationCount(1);
        }
        else
        {
            notificationTitle.SetNotificationCount(0);

        }
        RefreshNoFinishTitleMissionAndTutorial();
        ShowDragonFeedRewardNum();

        ShowWeaponFreeLottery();
        ShowBuyJadeBonus();
    }

    /// <summary>
    /// One lottery draw per 30 fish, using integer division, so 95 fish shows 3.
    /// </summary>
    public void RefreshFishLotteryNotifications()
    {
        int fishLotteryCount = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Fish) / 30;
        notificationLottery.SetNotificationCount(fishLotteryCount);
    }

    public void ShowBuyJadeBonus()
    {
        notificationJadeBonus.SetNotificationCount(PublicHolder.Instance.GlobalData.PurchasedJadeRewards.isConditionForAcceptReward() ? 1 : 0);
    }

    public void ShowWeaponFreeLottery()
    {
        notificationWeapon.SetNotificationCount(PublicHolder.Instance.GlobalData.GetTotalKeyNum());
    }

    /// <summary>
    /// The play marker shows while warp mode was never marked seen, or while the player is level 20
    /// or above and has not entered it. Otherwise a visible marker shrinks away over 0.2 s.
    /// </summary>
    public void CheckIfClickSpeedMode()
    {
        if (CSDataTool.Instance.GetString("isSpeedModeOpen", "0") == "0" || (AnalyticsEventVariables.player_level >= 20 && PlayerPrefs.GetString("isEnterSpeedMode", "0") == "0"))
            newContentImagePlay.localScale = Vector3.one;
        else if (newContentImagePlay.localScale == Vector3.one)
        {
            iTween.ScaleTo(newContentImagePlay.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.spring));
        }
    }

    public void ShowDragonFeedRewardNum()
    {
        notificationMount.SetNotificationCount(PublicHolder.Instance.GlobalData.CheckDragonFeedRewardNum());
    }

    public void RefreshNoFinishTitleMissionAndTutorial()
    {
        notificationDojo.SetNotificationCount(PublicHolder.Instance.GlobalData.Tutorial.NotFinishTutorialCount() + PublicHolder.Instance.GlobalData.Tutorial.NotFinishTitleMissionCount());
    }

    /// <summary>
    /// Shows or hides the right-hand column, the bottom root and the feedback button together, for
    /// full-screen sub-menus. The rank and friend lists are rebuilt 0.1 s later.
    /// </summary>
    public void ChangeAllMenuItemsState(bool isShow)
    {
        if (isShow)
        {
            if (!PublicHolder.Instance.GlobalData.purchasedStarterPackage)
            {
                feedbackButton.Show(0f, 0f, true, false, 0f, null);
                feedbackButton.transform.parent.gameObject.SetActive(true);
            }
        }
        else
        {
            feedbackButton.Hide(0f, 0f, true, false, 0f, null);
            feedbackButton.transform.parent.gameObject.SetActive(false);
        }

        menuRightRoot.gameObject.SetActive(isShow);
        menuContainerBottomRoot.gameObject.SetActive(isShow);
        Invoke("ForceUpdateList", 0.1f);
    }

    private void ForceUpdateList()
    {
        csNinja.InitialFriendRankView();
        csNinja.InitialRankList();
    }

    /// <summary>
    /// Opens the character menu. It shrinks and moves the ninja aside, creates the menu once and
    /// reuses it, hands it the jade dialog, shows it, and hides the other menu items.
    /// </summary>
    public void ClickCharacter()
    {
        if (isBtnNotWork)
        {
            
            return;
        }
        DisableBtn(1f);
        TrNinja.localScale = Vector3.one * 0.4f;
        TrNinja.localPosition = new Vector3(-96, 0, 210);
        if (theObjCharacter == null)
        {
            theObjCharacter = Instantiate(characterMenuPrefab);
        }
        // The rect is stretched under mainCanvas first, then reparented. SetParent keeps world
        // placement by default, so the menu keeps the full-canvas layout under
        // menuContainerTopRoot, at sibling index 1.
        theObjCharacter.transform.SetParent(mainCanvas);
        theObjCharacter.transform.localPosition = new Vector2(0f, 0f);
        theObjCharacter.transform.localScale = Vector3.one;
        RectTransform theObjCharacterRect = theObjCharacter.GetComponent<RectTransform>();
        theObjCharacterRect.anchoredPosition = Vector3.zero;
        theObjCharacterRect.offsetMin = Vector2.zero;
        theObjCharacterRect.offsetMax = Vector2.zero;
        theObjCharacter.transform.SetParent(menuContainerTopRoot.transform);
        theObjCharacter.transform.SetSiblingIndex(1);
        theObjCharacter.GetComponent<CSCharacterControl>().jbd = jadeBuyDialog;
        theObjCharacter.SetActive(true);
        theObjCharacter.GetComponent<CSCharacterControl>().ShowSelf();
        ChangeAllMenuItemsState(false);

        Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
            { "event", "ui" }
            ,{ "event_type", "interaction" }
            ,{ "event_subtype", "open" }
            ,{ "ui_screen", "ninja_characters" }
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
        Appsee.StartScreen("ninja_characters");
    }

    /// <summary>
    /// Forwards a weapon to the open character menu; without one, nothing happens.
    /// </summary>
    public void ShowWeaponInfo(BanWeapon _weapon)
    {
        if (theObjCharacter != null)
        {
            theObjCharacter.GetComponent<CSCharacterControl>().ShowNewWeaponInfo(_weapon);
        }
    }

    void HideMenuForPerformance()
    {
        menuContainerBottomRoot.gameObject.SetActive(false);
    }
    /// <summary>
    /// Brings the ninja onto the menu. An arena jump plays the jump clip, starts the rise after
    /// 0.05 s and the fall from TrNinjaPos_NoSeen after 1.2 s. Otherwise the descent starts at once
    /// at scale 0.4.
    /// </summary>
    public void NinjaShowOn(bool isStandAnim = false, bool isArenaJump = false)
    {
        csNinja.NinjaAnim.Stop();
        isNinjaJumpUp = false;
        isNinjaJumpUpShow = false;
        if (isArenaJump)
        {
            GameObject smokejump = (GameObject)Instantiate(csNinja.p_smokejump, TrNinjaPos_Menu.position + new Vector3(-10, -10, 0), Quaternion.identity);
            smokejump.transform.parent = Camera.main.transform;
            csNinja.NinjaAnim.GetComponent<Animation>().Play("jump");
            Invoke("PlayNinjaJumpOnArena", 1.2f);
            Invoke("PlayNinjaJumpOnDelay", 0.05f);
        }
        else
        {
            TrNinja.localScale = Vector3.one * 0.4f;
            isNinjaJumpShow = true;
        }
        // This lock has no timeout. Only the landing branch in Update clears it.
        isBtnNotWork = true;
        if (isStandAnim)
        {
            isPlayStandAnim = true;
        }
    }
    private void PlayNinjaJumpOnDelay()
    {
        isNinjaJumpUpShow = true;
    }
    /// <summary>
    /// Top of the arena jump: teleports the ninja to TrNinjaPos_NoSeen, plays fall with the trail
    /// on, and raises the descent flag, which also ends the rise.
    /// </summary>
    private void PlayNinjaJumpOnArena()
    {
        isNinjaJumpUpShow = false;
        TrNinja.position = TrNinjaPos_NoSeen.position;
        csNinja.NinjaAnim.GetComponent<Animation>().Play("fall");
        EnableTrailRender();
        isNinjaJumpShow = true;
    }
    private void DisableTrailRender()
    {
        csNinja.DisableTrailRender();
    }
    private void EnableTrailRender()
    {
        csNinja.EnableTrailRender();
    }

    /// <summary>
    /// Mount button. The first time, it fetches dragon feed info from the server, reconnecting if
    /// needed. Later times it opens the mount menu directly.
    /// </summary>
    public void ClickDragon()
    {
        if (isBtnNotWork)
            return;
        DisableBtn(1f);
        if (!PublicHolder.Instance.GlobalData.isGetDragonFeedInfo)
        {
            if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
            {
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickDragon;
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickDragon;
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                PublicHolder.Instance.GlobalData.EnableServer(false);
            }
            else
            {
                OnClickDragon(true);
            }
        }
        else
        {
            ShowDragon();
        }
    }

    /// <summary>
    /// Connection result for the mount button. On success it requests feed info for the player,
    /// with OnGetDragonFeedInfo handling the reply.
    /// </summary>
    private void OnClickDragon(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickDragon;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedInfo_Event -= OnGetDragonFeedInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedInfo_Event += OnGetDragonFeedInfo;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.GetDragonFeedInfo(PublicHolder.Instance.GlobalData.myId);
        }
    }

    private void OnGetDragonFeedInfo(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedInfo_Event -= OnGetDragonFeedInfo;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        print(" on get dragon feed info " + isSuccess.ToString() + "tab is  " + tab.ToString());
        if (isSuccess && tab != null)
        {

            // Each dragon from index 1 takes three consecutive columns, so index 1 reads columns 0
            // to 2 and index 2 reads columns 3 to 5. Index 0 is not updated here.
            for (int i = 1; i < PublicHolder.Instance.GlobalData.DragonKind; i++)
            {
                PublicHolder.Instance.GlobalData.DragonList[i].ResetFeedState(tab.Value[0][3 * i - 3], tab.Value[0][3 * i - 2], tab.Value[0][3 * i - 1]);
            }
            ShowDragon();
        }
    }

    /// <summary>
    /// Marks feed info as loaded, creates the mount menu once at sibling index 0 of the top root,
    /// shows it, and hides the other menu items.
    /// </summary>
    private void ShowDragon()
    {

        PublicHolder.Instance.GlobalData.isGetDragonFeedInfo = true;

        if (theObjDragon == null)
        {
            theObjDragon = Instantiate(mountMenuPrefab);
            theObjDragon.transform.SetParent(mainCanvas);
            theObjDragon.transform.localPosition = new Vector2(0f, 0f);
            theObjDragon.transform.localScale = Vector3.one;
            RectTransform theObjDragonRect = theObjDragon.GetComponent<RectTransform>();
            theObjDragonRect.anchoredPosition = Vector3.zero;
            theObjDragonRect.offsetMin = Vector2.zero;
            theObjDragonRect.offsetMax = Vector2.zero;
            theObjDragon.transform.SetParent(menuContainerTopRoot.transform);
            theObjDragon.transform.SetSiblingIndex(0);
        }
        theObjDragon.GetComponent<MountUIController>().Show();
        ChangeAllMenuItemsState(false);
        Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
            { "event", "ui" }
            ,{ "event_type", "interaction" }
            ,{ "event_subtype", "open" }
            ,{ "ui_screen", "mount" }
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
        Appsee.StartScreen("mount");
    }

    /// <summary>
    /// Background refresh of dragon feed info used by Start. The reply only updates the mount badge
    /// and opens no menu.
    /// </summary>
    public void UpdateDragonStats()
    {
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnUpdateDragon;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnUpdateDragon;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnUpdateDragon(true);
        }
    }

    private void OnUpdateDragon(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnUpdateDragon;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedInfo_Event -= OnUpdateDragonFeedInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedInfo_Event += OnUpdateDragonFeedInfo;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.GetDragonFeedInfo(PublicHolder.Instance.GlobalData.myId);
        }
    }

    /// <summary>
    /// Same column layout as OnGetDragonFeedInfo, but it finishes by refreshing the mount
    /// notification count.
    /// </summary>
    private void OnUpdateDragonFeedInfo(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedInfo_Event -= OnUpdateDragonFeedInfo;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        print(" on get dragon feed info " + isSuccess.ToString() + "tab is  " + tab.ToString());
        if (isSuccess && tab != null)
        {
            for (int i = 1; i < PublicHolder.Instance.GlobalData.DragonKind; i++)
            {
                PublicHolder.Instance.GlobalData.DragonList[i].ResetFeedState(tab.Value[0][3 * i - 3], tab.Value[0][3 * i - 2], tab.Value[0][3 * i - 1]);
            }
            ShowDragonFeedRewardNum();
        }
    }

    /// <summary>
    /// Opens the jade store for pos 0 and the silver store otherwise. If the character menu has
    /// changes to the ninja, those are synced to the server first and the store opens in the
    /// callback.
    /// </summary>
    public void ShowPurchaseView(int pos)
    {
        mLastPos = pos;
        if (theObjCharacter != null)
        {
            CSCharacterControl c = theObjCharacter.GetComponent<CSCharacterControl>();
            if (c.IsNinjaOperated())
            {
                c.SyncNinjaInfoFromServer(true, OnShowPurchaseView);
            }
            else
            {
                OnShowPurchaseView();
            }
        }
        else
        {
            OnShowPurchaseView();
        }
    }

    private void OnShowPurchaseView()
    {
        if (mLastPos == 0)
        {
            storeMenu.ShowStore(StoreType.Jade);
        }
        else
        {
            storeMenu.ShowStore(StoreType.Silver);
        }
    }

    /// <summary>
    /// During a continue pause, sets csNinja.isContinueForCoin before opening the jade store.
    /// </summary>
    public void ClickShowJade()
    {
        if (isBtnNotWork)
        {
            return;
        }
        if (csNinja.isContinuePause == true)
        {
            csNinja.isContinueForCoin = true;
        }
        ShowPurchaseView(0);


    }

    public void ClickShowCoins()
    {
        if (isBtnNotWork)

        {
            return;
        }
        if (csNinja.isContinuePause == true)
        {
            csNinja.isContinueForCoin = true;
        }
        ShowPurchaseView(1);
    }

    /// <summary>
    /// Energy button. It refuses at 99 energy or more, or at 5 or more for players below level 5.
    /// For example, level 3 with 6 energy is refused and level 10 with 50 energy is allowed.
    /// Character-menu changes are synced before the store opens.
    /// </summary>
    public void ClickShowSoul()
    {
        if (isBtnNotWork)
        {
            return;
        }
        if (PublicHolder.Instance.GlobalData.Energy.Energy >= 99 || (PublicHolder.Instance.GlobalData.Energy.Energy >= 5 && AnalyticsEventVariables.player_level < 5))
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.tooQuickToGetSoul], 2);
            return;
        }
        if (theObjCharacter != null)
        {
            CSCharacterControl c = theObjCharacter.GetComponent<CSCharacterControl>();
            if (c.IsNinjaOperated())
            {
                c.SyncNinjaInfoFromServer(true, ShowBuyEnergy);
            }
            else
            {
                ShowBuyEnergy();
            }
        }
        else
        {
            ShowBuyEnergy();
        }
    }

    /// <summary>
    /// Players below level 5 get the low-rank energy dialog; others get the energy store. The
    /// screen-open analytics event is sent in both cases.
    /// </summary>
    public void ShowBuyEnergy()
    {
        if (AnalyticsEventVariables.player_level < 5)
        {
            GameObject lowRankEnergy = Instantiate(lowRankEnergyPrefab);
            lowRankEnergy.transform.SetParent(singleBtnManager.mainCanvas);
            lowRankEnergy.transform.position = Vector3.zero;
            lowRankEnergy.transform.localScale = Vector3.one;
            RectTransform lowRankEnergyRect = lowRankEnergy.GetComponent<RectTransform>();
            lowRankEnergyRect.anchoredPosition = Vector3.zero;
            lowRankEnergyRect.offsetMin = Vector2.zero;
            lowRankEnergyRect.offsetMax = Vector2.zero;
        }
        else
        {
            storeMenu.ShowStore(StoreType.Energy);
        }

        // 新的Swtri。
        Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
            { "event", "ui" }
            ,{ "event_type", "interaction" }
            ,{ "event_subtype", "open" }
            ,{ "ui_screen", "buy_energy" }
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
        Appsee.StartScreen("buy_energy");
    }

    /// <summary>
    /// ilogo 0 is jade, 1 is silver and 3 is fish; each of these is logged as a roadblocked
    /// purchase. Values below 3 reuse one insufficient-currency dialog. Fish recreates its dialog
    /// each time. Both branches lift the input lock.
    /// </summary>
    public void ShowBuyCoin(int ilogo)
    {
        switch (ilogo)
        {
            case 0: SwrveGameMetricCalculator.Instance.RoadblockedPurchase("jade"); break;
            case 1: SwrveGameMetricCalculator.Instance.RoadblockedPurchase("silver"); break;
            case 3: SwrveGameMetricCalculator.Instance.RoadblockedPurchase("fish"); break;
        }
        if (ilogo < 3)
        {
            isBtnNotWork = false;
            if (theBuyCoin == null)
            {
                theBuyCoin = Instantiate(insufficientCurrencyPrefab);
                theBuyCoin.transform.SetParent(altCanvas);
                theBuyCoin.transform.localPosition = new Vector2(0f, 0f);
                theBuyCoin.transform.localScale = Vector3.one;
                RectTransform theBuyCoinRect = theBuyCoin.GetComponent<RectTransform>();
                theBuyCoinRect.anchoredPosition = Vector3.zero;
                theBuyCoinRect.offsetMin = Vector2.zero;
                theBuyCoinRect.offsetMax = Vector2.zero;
            }
            theBuyCoin.GetComponent<CSBuyCoin>().ShowBuyCoin(ilogo);
        }
        else if (ilogo == 3)//show buy fish logo
        {
            isBtnNotWork = false;
            if (TheBuyFishDialog != null)
            {
                Destroy(TheBuyFishDialog);
            }
            TheBuyFishDialog = Instantiate(insufficientFishPrefab);
            TheBuyFishDialog.transform.SetParent(altCanvas);
            TheBuyFishDialog.transform.localPosition = new Vector2(0f, 0f);
            TheBuyFishDialog.transform.localScale = Vector3.one;
            RectTransform TheBuyFishDialogRect = TheBuyFishDialog.GetComponent<RectTransform>();
            TheBuyFishDialogRect.anchoredPosition = Vector3.zero;
            TheBuyFishDialogRect.offsetMin = Vector2.zero;
            TheBuyFishDialogRect.offsetMax = Vector2.zero;
        }

    }

    /// <summary>
    /// Replaces any open fish purchase dialog with a fresh one on altCanvas.
    /// </summary>
    public void ShowBuyFishGift()
    {
        if (TheBuyFish != null)
        {
            Destroy(TheBuyFish);
        }
        TheBuyFish = Instantiate(purchaseFishPrefab);
        TheBuyFish.transform.SetParent(altCanvas);
        TheBuyFish.transform.localScale = Vector3.one;
        RectTransform TheBuyFishRect = TheBuyFish.GetComponent<RectTransform>();
        TheBuyFishRect.anchoredPosition = Vector3.zero;
        TheBuyFishRect.offsetMin = Vector2.zero;
        TheBuyFishRect.offsetMax = Vector2.zero;
    }

    public void ClickWeaponAttack()
    {
        csNinja.CheckIfTiggerSkill();
    }

    /// <summary>
    /// Continue-screen choices 0 to 5 each lock input for 1 s and pass their index to
    /// csNinja.ContinueCharacter.
    /// </summary>
    private void ClickCtuCharacter0()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(1f);
        csNinja.ContinueCharacter(0);
    }
    private void ClickCtuCharacter1()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(1f);
        csNinja.ContinueCharacter(1);
    }
    private void ClickCtuCharacter2()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(1f);
        csNinja.ContinueCharacter(2);
    }
    private void ClickCtuCharacter3()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(1f);
        csNinja.ContinueCharacter(3);
    }
    private void ClickCtuCharacter4()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(1f);
        csNinja.ContinueCharacter(4);
    }
    private void ClickCtuCharacter5()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(1f);
        csNinja.ContinueCharacter(5);
    }
    /// <summary>
    /// Buttons 0 to 3 trigger the open skill with the same index.
    /// </summary>
    public void ClickOpenBtn0()
    {
        csNinja.OpenSkillTrigger(0);
    }
    public void ClickOpenBtn1()
    {
        csNinja.OpenSkillTrigger(1);
    }
    public void ClickOpenBtn2()
    {
        csNinja.OpenSkillTrigger(2);
    }
    public void ClickOpenBtn3()
    {
        csNinja.OpenSkillTrigger(3);
    }

    /// <summary>
    /// Reads and writes the egg reward type through an XOR with GlobalData.myintSecretor. XORing
    /// twice with the same key gives back the value: with key 5, type 6 is stored as 3 and read
    /// back as 6.
    /// </summary>
    private int MiracleType
    {
        get
        {
            return mMiracleType ^ PublicHolder.Instance.GlobalData.myintSecretor;
        }
        set
        {
            mMiracleType = value ^ PublicHolder.Instance.GlobalData.myintSecretor;
        }
    }

    /// <summary>
    /// Buys an egg from the pre-game page. It locks input for 5 s, takes the price for the current
    /// BuyOpenItemIndex, and asks the server to open the egg when local coins cover it. Otherwise
    /// it shows the silver shortage dialog, which lifts the lock.
    /// </summary>
    public void ClickTreasureOnMenu2()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(5f);
        PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();
        CSGlobalData globalData = PublicHolder.Instance.GlobalData;
        miracleCost = globalData.buyOpenItemCost[(int)globalData.BuyOpenItemIndex];
        if (globalData.Bank.Coins >= (ulong)miracleCost)
        {
            if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
            {
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickTreasureOnMenu2;
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickTreasureOnMenu2;
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                PublicHolder.Instance.GlobalData.EnableServer(false);
            }
            else
            {
                OnClickTreasureOnMenu2(true);
            }
        }
        else
        {
            ShowBuyCoin(1);
        }
    }

    /// <summary>
    /// Connection result for the egg purchase. On success it sends OpenMiracleEgg for the player,
    /// and OnOpenMiracleEgg handles the reply.
    /// </summary>
    private void OnClickTreasureOnMenu2(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickTreasureOnMenu2;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_OpenMiracleEgg_Event -= OnOpenMiracleEgg;
            PublicHolder.Instance.NetworkCallback.Callback_OpenMiracleEgg_Event += OnOpenMiracleEgg;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.OpenMiracleEgg(PublicHolder.Instance.GlobalData.myId);
        }
    }

    /// <summary>
    /// Handles the egg reply. Column 2 is the new coin balance, column 0 the result, column 3 the
    /// reward type and column 4 the server value for the reward. On success it stores the type,
    /// opens the egg panel and logs transaction events.
    /// </summary>
    private void OnOpenMiracleEgg(bool isSuccess, DataFormat.Table tab)
    {

        PublicHolder.Instance.GlobalData.Logger(" on open mirale egg" + isSuccess.ToString() + " tab is " + tab.ToString());
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_OpenMiracleEgg_Event -= OnOpenMiracleEgg;
        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            // useCoin is the server's balance minus the local balance: 1000 local and 800 on the
            // server gives -200. A non-numeric column 2 parses as 0, giving minus the local
            // balance.
            int prevCoin = (int)PublicHolder.Instance.GlobalData.Bank.Coins;
            int.TryParse(tab.Value[0][2], out prevCoin);
            int useCoin = prevCoin - (int)PublicHolder.Instance.GlobalData.Bank.Coins;
            PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][2], true);
            // Only a trimmed "0" in column 0 counts as success. Other results just keep the coin
            // update.
            if (tab.Value[0][0].Trim().Equals("0"))
            {
                // A price of 0 shows the free-egg message; otherwise the price is placed between
                // two localized phrases.
                if (miracleCost == 0)
                {
                    //released popup
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.audioRandomFree], 2);
                }
                else
                {
                    //released popup
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.randomCostWord] + " " + miracleCost.ToString() + " " + PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.audioRandomEnd], 2);
                }
                CSAudioControl.singleAudio.PlayAu_UseCoinJade();
                int iMiracleType = 0;
                if (!int.TryParse(tab.Value[0][3], out iMiracleType))
                    iMiracleType = 0;
                MiracleType = iMiracleType;

                sSyncMiracleNum = tab.Value[0][4];
                int tempJadeBefore = (int)PublicHolder.Instance.GlobalData.Bank.Jades;
                int tempJadeAfter = 0;
                int hc1Change = 0;
                // For jade, column 4 is the new jade total. With 100 jade before and 105 in the
                // reply, hc1Change is 5.
                if (iMiracleType == 10)
                {
                    int.TryParse(tab.Value[0][4], out tempJadeBefore);
                    tempJadeAfter = tempJadeBefore - (int)PublicHolder.Instance.GlobalData.Bank.Jades;
                    hc1Change = tempJadeAfter;
                }
                // The type must be stored before the panel opens, because RewardTreasure2 reads
                // MiracleType when the player taps the egg.
                ClickOpenTreasureBox2();
                string ItemGained = iMiracleType + string.Empty;
                int ItemGainedQty = hc1Change;

                // Names and quantities for the analytics event. Types 5, 11 and 12 are all logged
                // as Phoenix Feather, and 13 and 14 as Hammer. An unlisted type keeps its number
                // as the name and hc1Change as the quantity, which is 0 unless the type is jade.
                switch (iMiracleType)
                {
                    case 0:
                        ItemGained = "Charge";
                        ItemGainedQty = 1;
                        break;

                    case 1:
                        ItemGained = "Scroll of Decoy";
                        ItemGainedQty = 1;
                        break;

                    case 2:
                        ItemGained = "Wind Orb";
                        ItemGainedQty = 1;
                        break;

                    case 3:
                        ItemGained = "Fire Orb";
                        ItemGainedQty = 1;
                        break;

                    case 4:
                        ItemGained = "Thunder Orb";
                        ItemGainedQty = 1;
                        break;

                    case 5:
                        ItemGained = "Phoenix Feather";
                        ItemGainedQty = 1;
                        break;

                    case 6:
                        ItemGained = "Celedon";
                        ItemGainedQty = 1;
                        break;

                    case 7:
                        ItemGained = "Plum Balls";
                        ItemGainedQty = 1;
                        break;

                    case 8:
                        ItemGained = "Salmon Sushi";
                        ItemGainedQty = 1;
                        break;

                    case 9:
                        ItemGained = "Goldfish King Sushi";
                        ItemGainedQty = 1;
                        break;

                    case 10:
                        ItemGained = "Jade";
                        break;

                    case 11:
                        ItemGained = "Phoenix Feather";
                        ItemGainedQty = 1;
                        break;

                    case 12:
                        ItemGained = "Phoenix Feather";
                        ItemGainedQty = 1;
                        break;

                    case 13:
                        ItemGained = "Hammer";
                        ItemGainedQty = 1;
                        break;

                    case 14:
                        ItemGained = "Hammer";
                        ItemGainedQty = 1;
                        break;

                    case 15:
                        ItemGained = "Water Orb";
                        ItemGainedQty = 1;
                        break;
                }
                Dictionary<string, string> transaction_lucky_egg = new Dictionary<string, string>()
                {
                    {"event", "transaction"}
                    ,{"event_type", "use_lotto_1"}
                    ,{"event_subtype", "lucky_egg"}
                    ,{"item_gained", ItemGained + string.Empty}
                    ,{"item_gained_qty", ItemGainedQty + string.Empty}
                };
                if (MiracleType == 10)
                {
                    transaction_lucky_egg.Add("hc1_change", hc1Change + string.Empty);
                }
                
                if (useCoin != 0)//普通的金币
                {
                    transaction_lucky_egg.Add("sc1_change", useCoin + string.Empty);
                }
                SwrveComponent.Instance.SDK.NamedEvent("transaction.lotto.lucky_egg.1", transaction_lucky_egg);// 设置事件，触发统计
                // Type 6 also logs a mount-unlock event for the Celedon mount, with the coin
                // change when there was one.
                if (MiracleType == 6)
                {
                    string sUnlockName = "Celedon";
                    Dictionary<string, string> transaction_mount_unlock = new Dictionary<string, string>()
                    {
                        {"event", "transaction"}
                        ,{"event_type", "unlock_content"}
                        ,{"event_subtype", "mount"}
                        ,{"item_name", sUnlockName + string.Empty}
                    };
                    if (useCoin != 0)
                    {
                        transaction_mount_unlock.Add("sc1_change", useCoin + string.Empty);
                    }
                    sUnlockName.Trim();
                    sUnlockName.Replace(" ", "_");
                    SwrveComponent.Instance.SDK.NamedEvent("transaction.mount_unlock." + sUnlockName, transaction_mount_unlock);// 设置事件，触发统计
                }
            }
        }
    }

    /// <summary>
    /// Prepares the egg panel: clears its text, shows the egg sprite, and leaves only the tap
    /// button and light visible until ClickOpenBox2. It also lifts the input lock held since the
    /// purchase.
    /// </summary>
    private void ClickOpenTreasureBox2()
    {
        isBtnNotWork = false;
        isMissionTreasure = false;
        treasureRewardTitle.text = string.Empty;
        treasureRewardDescription.text = string.Empty;
        treasureRewardContainer.gameObject.SetActive(true);
        treasureRewardImage.sprite = treasureRewardTypeLibrary.GetSpriteByID("egg");
        CSAudioControl.singleAudio.PlayAu_BoxShow();
        treasureRewardContainer.localPosition = new Vector3(0, 0, treasureRewardContainer.localPosition.z);
        treasureRewardClose.localScale = Vector3.zero;
        treasureRewardButton.localScale = Vector3.one;
        treasureRewardLightImage.localScale = Vector3.one;
        treasureRewardTreasureContainer.transform.localScale = Vector3.zero;
        treasureRewardQty.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tap on the egg or chest. It locks input for 0.3 s, swaps the button and light for the close
    /// button, spawns the explosion in front of the camera, and reveals the reward through
    /// RewardTreasure2.
    /// </summary>
    public void ClickOpenBox2()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(0.3f);

        treasureRewardButton.localScale = Vector3.zero;
        treasureRewardLightImage.localScale = Vector3.zero;
        GameObject expsion4 = (GameObject)Instantiate(ObjBoxExplosure, treasureRewardContainer.transform.position, Quaternion.identity);
        expsion4.transform.parent = Camera.main.transform;
        expsion4.transform.localPosition = Vector3.zero;
        treasureRewardClose.localScale = Vector3.one;

        expsion4.transform.position += new Vector3(0, 0, -300);
        RewardTreasure2();
    }

    /// <summary>
    /// Chest version of ClickOpenTreasureBox2 for daily missions. It shows the chest sprite and
    /// marks the flow as a mission reward.
    /// </summary>
    public void ClickOpenTreasureBox()
    {
        treasureRewardTitle.text = string.Empty;
        treasureRewardDescription.text = string.Empty;
        isMissionTreasure = true;
        treasureRewardContainer.gameObject.SetActive(true);
        treasureRewardImage.sprite = treasureRewardTypeLibrary.GetSpriteByID("chest");
        CSAudioControl.singleAudio.PlayAu_BoxShow();
        treasureRewardContainer.localPosition = new Vector3(0, 0, treasureRewardContainer.localPosition.z);
        treasureRewardClose.localScale = Vector3.zero;
        treasureRewardButton.localScale = Vector3.one;
        treasureRewardLightImage.localScale = Vector3.one;
        treasureRewardTreasureContainer.transform.localScale = Vector3.zero;
        treasureRewardQty.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reveals the reward. A mission chest shows a coin reward sized by the current daily mission's
    /// index. An egg selects a treasure list entry by MiracleType, sets numToAdd, and chooses where
    /// the item will fly when the box closes.
    /// </summary>
    void RewardTreasure2()
    {
        treasureRewardTreasureContainer.transform.localScale = Vector3.one;
        treasureRewardQty.transform.gameObject.SetActive(true);

        if (isMissionTreasure)
        {
            // Mission index 1 pays 800, 2 pays 1000, 3 pays 1200, 4 pays 1400, and any other index
            // pays 1600. The early return skips the quantity text set at the end.
            switch (PublicHolder.Instance.GlobalData.CurrentDailyMission.MissionIndex)
            {
                case 1:
                    ShowMissionReward(800);
                    break;
                case 2:
                    ShowMissionReward(1000);
                    break;
                case 3:
                    ShowMissionReward(1200);
                    break;
                case 4:
                    ShowMissionReward(1400);
                    break;
                default:
                    ShowMissionReward(1600);
                    break;
            }
            return;
        }
        else
        {
            // iSpecialTreasure is reset to -1, no flight, before each egg reveal, so a previous
            // reward's target does not carry over.
            iSpecialTreasure = -1;
            numToAdd = 1;
            switch (MiracleType)
            {
                case 0:
                    ShowTreasure(0);
                    break;
                case 1:
                    ShowTreasure(1);
                    break;
                case 2:
                    ShowTreasure(2);
                    break;
                case 3:
                    ShowTreasure(3);
                    break;
                case 4:
                    ShowTreasure(4);
                    break;
                // Types 5 and 6 set only the flight target, the open-items list; no list entry is
                // selected for them here.
                case 5:
                    iSpecialTreasure = 2;
                    break;
                case 6:
                    iSpecialTreasure = 2;
                    break;
                // Fan tuan types select the new bonus at once and fly to the energy button, which
                // DisableNewLogo then refreshes with the matching sprite.
                case 7:
                    ShowTreasure(12);
                    PublicHolder.Instance.GlobalData.iFanTuanIndex = 1;
                    iSpecialTreasure = 0;
                    break;
                case 8:
                    ShowTreasure(13);
                    PublicHolder.Instance.GlobalData.iFanTuanIndex = 2;
                    iSpecialTreasure = 0;
                    break;
                case 9:
                    ShowTreasure(14);
                    PublicHolder.Instance.GlobalData.iFanTuanIndex = 3;
                    iSpecialTreasure = 0;
                    break;
                // Type 10 shows list entry 6 as x5, and type 12 shows entry 15 as x2. Types 13 and
                // 14 share entry 7, with 14 showing x5.
                case 10:
                    numToAdd = 5;
                    ShowTreasure(6);
                    break;
                case 11:
                    ShowTreasure(15);
                    break;
                case 12:
                    numToAdd = 2;
                    ShowTreasure(15);
                    break;
                case 13:
                    ShowTreasure(7);
                    break;
                case 14:
                    numToAdd = 5;
                    ShowTreasure(7);
                    break;
                case 15:
                    ShowTreasure(9);
                    break;
            }
        }
        // For example, type 14 shows "x5".
        treasureRewardQty.text = "x" + numToAdd.ToString();
    }

    /// <summary>
    /// Close button of the reward panel. A mission chest asks the server for the reward. An egg
    /// advances to the next egg price, applies the server's synced amount for the won type, starts
    /// the fly-to-target animation when one is set, and hides the panel 0.1 s later.
    /// </summary>
    public void ClickCloseTreasureBox2()
    {
        if (isMissionTreasure)
        {
            if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
            {
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickCloseMissionTreasureBox;
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickCloseMissionTreasureBox;
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                PublicHolder.Instance.GlobalData.EnableServer(false);
            }
            else
            {
                OnClickCloseMissionTreasureBox(true);
            }
            return;
        }

        // Each egg collected advances BuyOpenItemIndex, so the next egg uses the next entry of
        // buyOpenItemCost.
        PublicHolder.Instance.GlobalData.BuyOpenItemIndex += 1;
        ShowBuyOpenItemState();

        SLOpenItems.ForceUpdate();
        // sSyncMiracleNum is the server's amount, applied as given. Orb, charge and scroll rewards
        // also refresh the open-items view.
        switch (MiracleType)
        {
            case 0:	//Open Rush
                PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.OpenRush, sSyncMiracleNum);
                csNinja.UpdateOpenItemView();
                break;
            case 1:	//Scroll
                PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Scroll, sSyncMiracleNum);
                csNinja.UpdateOpenItemView();
                break;
            case 2:	//Wind
                PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Wind, sSyncMiracleNum);
                csNinja.UpdateOpenItemView();
                break;
            case 3:	//Fire
                PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Fire, sSyncMiracleNum);
                csNinja.UpdateOpenItemView();
                break;
            case 4:	//Thunder
                PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Thunder, sSyncMiracleNum);
                csNinja.UpdateOpenItemView();
                break;
            case 5:
                iSpecialTreasure = 2;
                break;
            case 6:
                iSpecialTreasure = 2;
                break;
            case 7:	//Plumball
                PublicHolder.Instance.GlobalData.iFanTuanIndex = 1;
                iSpecialTreasure = 0;
                break;
            case 8:	//Salmon
                PublicHolder.Instance.GlobalData.iFanTuanIndex = 2;
                iSpecialTreasure = 0;
                break;
            case 9:	//GoldFish
                PublicHolder.Instance.GlobalData.iFanTuanIndex = 3;
                iSpecialTreasure = 0;
                break;
            case 10:	//Jade
                PublicHolder.Instance.GlobalData.Bank.ResetJade(sSyncMiracleNum, true);
                break;
            case 11:	//Feather
                PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Feather, sSyncMiracleNum);
                break;
            case 12:	//FeatherMulti
                PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Feather, sSyncMiracleNum);
                break;
            case 13:	//Hammer
                PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer_Iron, sSyncMiracleNum);
                break;
            case 14:	//hamerMulti
                PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer_Iron, sSyncMiracleNum);
                break;
            case 15:	//Water
                PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Water, sSyncMiracleNum);
                csNinja.UpdateOpenItemView();
                break;
        }
        // Target 0 is playButtonEnergy, 1 is the menu dragon head, and anything above 1 is the
        // open-items list. The container pops to 1.5 scale over 0.5 s, settles back over 1 s, and
        // is moved out of the panel so hiding the panel does not hide it.
        if (iSpecialTreasure >= 0)	//Free Gift
        {
            CSTreasureMove tempMove = treasureRewardTreasureContainer.GetComponent<CSTreasureMove>();
            if (iSpecialTreasure == 0)
            {
                tempMove.TrTarget = playButtonEnergy.transform;
            }
            else if (iSpecialTreasure == 1)
            {
                tempMove.TrTarget = csNinja.menuDragonHeadImage.transform;
            }
            else
            {
                tempMove.TrTarget = SLOpenItems.transform;
            }
            iTween.ScaleTo(treasureRewardTreasureContainer.gameObject, iTween.Hash("scale", Vector3.one * 1.5f, "time", 0.5f));
            iTween.ScaleTo(treasureRewardTreasureContainer.gameObject, iTween.Hash("scale", Vector3.one, "time", 1f, "delay", 0.5f));
            treasureRewardTreasureContainer.transform.SetParent(treasureRewardContainer.transform.parent);
            tempMove.isMoveToTarget = true;
            DisableBtn(1f);
        }
        Invoke("DisableTreasureBox", 0.1f);
    }
    /// <summary>
    /// Connection result for a mission chest. On success it requests the daily-task reward, and
    /// OnTakeEverydayTaskReward handles the reply.
    /// </summary>
    private void OnClickCloseMissionTreasureBox(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickCloseMissionTreasureBox;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event -= OnTakeEverydayTaskReward;
            PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event += OnTakeEverydayTaskReward;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.TakeEverydayTaskReward(PublicHolder.Instance.GlobalData.myId);
            isMissionTreasure = false;

        }
    }
    /// <summary>
    /// Handles the daily-task reward reply. Result 0 applies the new title and fame (columns 1 and
    /// 2), bank (columns 4 and 3), feathers (column 5) and hammers (column 6). Other codes show
    /// their message, and some also log an error. Any successful call then refreshes the mission
    /// panel and hides the chest.
    /// </summary>
    private void OnTakeEverydayTaskReward(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event -= OnTakeEverydayTaskReward;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            if (tab != null && tab.Value.Count > 0)
            {
                int result = 0;
                // An unparsable code becomes errorOther. It matches no case in this switch, so the
                // default message and a system_error event are shown.
                if (!int.TryParse(tab.Value[0][0], out result))
                {
                    result = (int)ServerErrorCode.errorOther;
                }
                switch (result)
                {
                    case 0:

                        // ResetTitleAndFame returning true starts the level-up sequence and flags
                        // the rank list for update.
                        if (PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(tab.Value[0][1], tab.Value[0][2]))
                        {
                            CSNinja.singleNinja.InitLevelUp();
                            PublicHolder.Instance.GlobalData.isLevelUpRequireRankUpdate = true;
                        }
                        PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][3], true);
                        PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Feather, tab.Value[0][5]);
                        PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer_Iron, tab.Value[0][6]);

                        break;
                    case (int)ServerErrorCode.errorInsufficientFeather:
                        CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.errorFeatherNotEnough], 2);
                        break;
                    case (int)ServerErrorCode.errorInvalidTask:
                        CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.errorInvalidTask], 2);
                        SwrveGameMetricCalculator.Instance.LogErrorEvent("invalid_task", "take_everyday_task_reward", SwrveGameMetricCalculator.serverParameters, tab.ToString(), "connected", SwrveGameMetricCalculator.ServerLatency());
                        break;
                    case (int)ServerErrorCode.errorInvalidTaskId:
                        CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.errorInvalidTaskID], 2);
                        SwrveGameMetricCalculator.Instance.LogErrorEvent("invalid_task_id", "take_everyday_task_reward", SwrveGameMetricCalculator.serverParameters, tab.ToString(), "connected", SwrveGameMetricCalculator.ServerLatency());
                        break;
                    case (int)ServerErrorCode.errorAlreadyDone:
                        CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.errorTaskAlreadyDone], 2);
                        break;
                    default:
                        CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInBtnManager[(int)WordsInBtnManager.insufficientWords.errorDefault], 2);
                        SwrveGameMetricCalculator.Instance.LogErrorEvent("system_error", "take_everyday_task_reward", SwrveGameMetricCalculator.serverParameters, tab.ToString(), "connected", SwrveGameMetricCalculator.ServerLatency());
                        break;

                }
            }

            // The open mission panel reloads from the server 0.1 s later, so it reflects the
            // collected reward.
            if (theDailyMission != null)
            {
                Invoke("DailyMissionReward", 0.1f);
            }
            Invoke("DisableTreasureBox", 0.1f);
            isMissionTreasure = false;
        }
    }

    /// <summary>
    /// Ends the reward flight. The container goes back into the reward panel at local (0, 4, 0) and
    /// scale zero. A fan tuan reward refreshes the energy button, the item lists are updated, and
    /// the input lock is lifted.
    /// </summary>
    public void DisableNewLogo()
    {
        iTween.Stop(treasureRewardTreasureContainer.gameObject);
        treasureRewardTreasureContainer.transform.parent = treasureRewardContainer.transform;
        treasureRewardTreasureContainer.transform.localPosition = new Vector3(0, 4f, 0);
        treasureRewardTreasureContainer.transform.localScale = Vector3.zero;
        if (iSpecialTreasure == 0)
        {
            playButtonEnergy.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = energyLibrary.GetSpriteByID(PublicHolder.Instance.GlobalData.iFanTuanIndex.ToString());
            ShowFanTuan();
        }
        SLOpenItems.ForceUpdate();
        csNinja.UpdateMenu2View();
        isBtnNotWork = false;
    }
    /// <summary>
    /// Activates only the treasure list entry at _idx and takes the title and description from the
    /// localized tables at that same index. _idx therefore has to be valid for all three arrays.
    /// </summary>
    void ShowTreasure(int _idx)
    {
        for (int i = 0; i < treasureRewardTreasureList.Length; i++)
        {
            treasureRewardTreasureList[i].gameObject.SetActive(i == _idx);
        }
        treasureRewardTitle.text = PublicHolder.Instance.WordsInNinja.StrTreasureName[_idx];
        treasureRewardDescription.text = PublicHolder.Instance.WordsInNinja.StrTreasureDes[_idx];
        iTreasureIdx = _idx;
    }

    /// <summary>
    /// Coin rewards show the amount in the fame-coin text and leave the "x" quantity text empty.
    /// </summary>
    void ShowMissionReward(int _coin)
    {
        ShowTreasure((int)TreasureList.Coin);
        treasureRewardQty.text = string.Empty;
        treasureRewardFameCoinRewardQty.text = _coin.ToString();
        numToAdd = _coin;
    }

    /// <summary>
    /// Hides the reward panel if it is still active and refreshes the open-items list.
    /// </summary>
    void DisableTreasureBox()
    {
        if (treasureRewardContainer.gameObject.activeSelf)
        {
            treasureRewardContainer.gameObject.SetActive(false);
        }
        SLOpenItems.ForceUpdate();
    }

    /// <summary>
    /// Forces a server reload of missions before the open panel shows them again.
    /// </summary>
    void DailyMissionReward()
    {
        PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = true;
        theDailyMission.GetComponent<CSDailyMission>().ShowMissionAndActivity();
    }

    /// <summary>
    /// Opens a new dialog stretched over altCanvas each time, and passes the description and piece
    /// or sword details to CSDialog.
    /// </summary>
    public void ShowNotEnoughLv(string discription, bool isPiece = false, int pieceIndex = 0, bool isSword = false)
    {
        theDialog = Instantiate(dialogPrefab);
        theDialog.transform.SetParent(singleBtnManager.altCanvas);
        theDialog.transform.localPosition = new Vector2(0f, 0f);
        theDialog.transform.localScale = Vector3.one;
        RectTransform theDialogRect = theDialog.GetComponent<RectTransform>();
        theDialogRect.anchoredPosition = Vector3.zero;
        theDialogRect.offsetMin = Vector2.zero;
        theDialogRect.offsetMax = Vector2.zero;
        theDialog.GetComponent<CSDialog>().ShowNotEnoughLv(discription, isPiece, pieceIndex, isSword);

    }


    private void EnableBtn()
    {
        isBtnNotWork = false;
    }

    /// <summary>
    /// Title button. It is ignored while locked, or in warp mode while the daily mission button's
    /// parent is scaled to zero. A pending level-unlock exam starts instead of the menu. Otherwise
    /// the title sub-menu replaces any open one and the top and bottom menus hide instantly.
    /// Exceptions are caught and printed.
    /// </summary>
    public void ClickOpenMenuTitle()
    {
        try
        {
            if (isBtnNotWork || (PublicHolder.Instance.GlobalData.isSpeedMode && (dailyMissionButton.transform.parent.localScale == Vector3.zero)))
            {
                return;
            }
            if (PublicHolder.Instance.GlobalData.isLevelUnlockExam)
            {
                if (theDailyMission != null)
                {
                    Destroy(theDailyMission);
                }
                PublicHolder.Instance.GlobalData.isLevelUnlockExam = false;
                csNinja.InitLevelUnlockExam();
                return;
            }
            // The first visit clears the new-title hint and saves that. The badge clears only if
            // no title exam is waiting.
            if (PublicHolder.Instance.GlobalData.isShowNewTitleHint)
            {
                PublicHolder.Instance.GlobalData.isShowNewTitleHint = false;
                PlayerPrefs.SetString("isShowNewTitleHint", "1");
                if (!PublicHolder.Instance.GlobalData.Title.HasTitleExam())
                {
                    notificationTitle.SetNotificationCount(0);
                }
            }
            if (theObjNinjaTitle != null)
            {
                Destroy(theObjNinjaTitle);
            }
            playButtonContainer.Hide(0.5f, 0f, true, false, 0f, null);
            theObjNinjaTitle = Instantiate(titleSubmenuPrefab);
            theObjNinjaTitle.transform.SetParent(menuRoot.transform);
            theObjNinjaTitle.transform.localPosition = new Vector2(0f, 0f);
            theObjNinjaTitle.transform.localScale = Vector3.one;
            RectTransform theObjNinjaTitleRect = theObjNinjaTitle.GetComponent<RectTransform>();
            theObjNinjaTitleRect.anchoredPosition = Vector3.zero;
            theObjNinjaTitleRect.offsetMin = Vector2.zero;
            theObjNinjaTitleRect.offsetMax = Vector2.zero;
            menuContainerTopRoot.Hide(0f, 0f, true, false, 0f, null);
            menuContainerBottomRoot.Hide(0f, 0f, true, false, 0f, null);

            // 新的Swtri。
            Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
                { "event", "ui" }
                ,{ "event_type", "interaction" }
                ,{ "event_subtype", "open" }
                ,{ "ui_screen", "player_info" }
            };
            SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
            Appsee.StartScreen("player_info");
        }
        catch (Exception e)
        {
            print("on click menu tile " + e.Message);
        }

    }

    /// <summary>
    /// Mission button. When system activities need reading, it starts the read and waits for
    /// OnReadSystemActivity before showing missions. After 20 s the need-to-read flag is set back
    /// to true, so a later click reads again.
    /// </summary>
    public void ClickMission()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(1f);
        if (PublicHolder.Instance.GlobalData.isNeedReadSystemActivity)
        {
            CancelInvoke("EnableReadSystemActivity");

            Invoke("EnableReadSystemActivity", 20f);
            PublicHolder.Instance.GlobalData.ReadSystemActivity();
            PublicHolder.Instance.GlobalData.EventReadSystemActivity -= OnReadSystemActivity;
            PublicHolder.Instance.GlobalData.EventReadSystemActivity += OnReadSystemActivity;
        }
        else
        {
            ShowDailyMission();
        }
    }

    private void EnableReadSystemActivity()
    {
        PublicHolder.Instance.GlobalData.isNeedReadSystemActivity = true;
    }

    private void OnReadSystemActivity()
    {
        PublicHolder.Instance.GlobalData.EventReadSystemActivity -= OnReadSystemActivity;
        ShowDailyMission();
    }

    /// <summary>
    /// In the menu, the daily mission button slides in over 0.1 s and the panel opens from its
    /// callback. With false, the panel opens at once in its game-over form.
    /// </summary>
    public void ShowDailyMission(bool isShowInMenu = true)
    {
        if (isShowInMenu)
        {
            dailyMissionButton.Show(0.1f, 0f, true, false, 0f, LateShowDailyMission);
        }
        else
        {
            if (theDailyMission == null)
            {
                theDailyMission = Instantiate(dailyMissionPrefab);
            }
            theDailyMission.transform.SetParent(mainCanvas);
            theDailyMission.transform.localPosition = new Vector2(0f, 0f);
            theDailyMission.transform.localScale = Vector3.one;
            RectTransform theDailyMissionRect = theDailyMission.GetComponent<RectTransform>();
            theDailyMissionRect.anchoredPosition = Vector3.zero;
            theDailyMissionRect.offsetMin = Vector2.zero;
            theDailyMissionRect.offsetMax = Vector2.zero;
            theDailyMission.GetComponent<CSDailyMission>().ShowInGameOver();
        }
    }

    /// <summary>
    /// Callback of the menu path in ShowDailyMission. It creates the panel once, stretches it over
    /// mainCanvas, and shows missions and activities.
    /// </summary>
    void LateShowDailyMission()
    {
        if (theDailyMission == null)
        {
            theDailyMission = Instantiate(dailyMissionPrefab);
        }
        theDailyMission.transform.SetParent(mainCanvas);
        theDailyMission.transform.localPosition = new Vector2(0f, 0f);
        theDailyMission.transform.localScale = Vector3.one;
        RectTransform theDailyMissionRect = theDailyMission.GetComponent<RectTransform>();
        theDailyMissionRect.anchoredPosition = Vector3.zero;
        theDailyMissionRect.offsetMin = Vector2.zero;
        theDailyMissionRect.offsetMax = Vector2.zero;
        theDailyMission.GetComponent<CSDailyMission>().ShowMissionAndActivity();
    }

    /// <summary>
    /// Destroys the panel; the next open creates a new one. It also stops forcing the mission badge
    /// and recounts it.
    /// </summary>
    public void ClickCloseDailyMission()
    {
        if (theDailyMission != null)
        {
            Destroy(theDailyMission);
        }

        PublicHolder.Instance.GlobalData.isForceShowMissionRedPoint = false;
        notificationMission.SetNotificationCount(PublicHolder.Instance.GlobalData.GetMissionAndActivityNum());
    }

    /// <summary>
    /// Dojo button. It locks input for 3 s, loads title missions from the server first when they
    /// are not loaded and the player's title is Initiate or higher, then opens the dojo.
    /// </summary>
    public void ClickTutorialOnMenu()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(3f);

        if (!PublicHolder.Instance.GlobalData.Tutorial.IsTitleMissionInit)
        {
            if (PublicHolder.Instance.GlobalData.Title.Title >= NinjaTitle.Initiate)
            {
                PublicHolder.Instance.GlobalData.Tutorial.GetTitleMission -= OnGetTitleMission;
                PublicHolder.Instance.GlobalData.Tutorial.GetTitleMission += OnGetTitleMission;
                PublicHolder.Instance.GlobalData.Tutorial.GetTitleMissionFromServer();
            }
            else
            {
                OnGetTitleMission();
            }
        }
        else
        {
            OnGetTitleMission();
        }
    }

    /// <summary>
    /// Drops its one-shot subscription and lifts the lock before calling ClickTutorial, which would
    /// otherwise return at its own lock check.
    /// </summary>
    private void OnGetTitleMission()
    {
        PublicHolder.Instance.GlobalData.Tutorial.GetTitleMission -= OnGetTitleMission;
        isBtnNotWork = false;
        ClickTutorial();

        // 新的Swtri。
        Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
            { "event", "ui" }
            ,{ "event_type", "interaction" }
            ,{ "event_subtype", "open" }
            ,{ "ui_screen", "dojo" }
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
        Appsee.StartScreen("dojo");
    }

    /// <summary>
    /// Shows the dojo school scene and hides the top menu, leaderboard and bottom menu, leaving the
    /// cancel button. If the overlay is active, it fades out.
    /// </summary>
    public void ClickTutorial()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(1f);

        if (DojoUIController.SceneInstance != null)
        {
            DojoUIController.SceneInstance.ShowSchool();
        }

        TrMenu.gameObject.SetActive(true);
        TrMenu.localPosition = new Vector3(0, 0, 20);
        menuContainerTopRoot.Hide(0.1f, 0f, true, false, 0f, null);
        menuLeaderboardContainer.Hide(0.5f, 0f, true, false, 0f, null);
        menuContainerBottomRoot.Hide(0.5f, 0f, true, false, 0f, DeactiveMenu1);
        cancelPlayButton.Show(0.5f, 0f, true, false, 0f, null);
        if (theBlack.gameObject.activeInHierarchy)
        {
            iTween.Stop(theBlack);
            iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.2f, "oncomplete", "TheBlackaTo0", "oncompletetarget", gameObject));
        }
    }
    /// <summary>
    /// Leaves the dojo. It sets classic mode, shows the player's title, slides the menus back with
    /// a 0.2 s delay, and hides the school scene.
    /// </summary>
    public void ClickSchoolBackToMenu()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(0.5f);
        PublicHolder.Instance.GlobalData.theGameMode = GameMode.Normal;
        menuRoot.gameObject.SetActive(true);
        csNinja.menuTitle.GetComponent<CSTitleControl>().ShowTitle(PublicHolder.Instance.GlobalData.Title.Title, PublicHolder.Instance.GlobalData.bSpecialTitle);
        menuContainerTopRoot.Show(0.5f, 0.2f, true, false, 0f, null);
        menuContainerBottomRoot.Show(0.5f, 0.2f, true, false, 0f, null);
        ShowMenu1Items();

        if (DojoUIController.SceneInstance != null)
        {
            DojoUIController.SceneInstance.HideSchool();
        }
    }
    /// <summary>
    /// Messages button. It locks input for 5 s. The first click in any 10 s window reads messages
    /// from the server and opens the panel when they are ready; other clicks open it directly.
    /// </summary>
    public void ClickMessage()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(5f);
        if (isGetMsgFromServer)
        {
            isGetMsgFromServer = false;
            Invoke("EnableGetMsgFromServerSignal", 10f);
            PublicHolder.Instance.GlobalData.MsgReadyEvent -= OnMsgReady;
            PublicHolder.Instance.GlobalData.MsgReadyEvent += OnMsgReady;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.ReadMessageFromServer(false);
        }
        else
        {
            OnClickMessage();
        }
    }

    private void OnMsgReady()
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.GlobalData.MsgReadyEvent -= OnMsgReady;
        OnClickMessage();
    }

    private void EnableGetMsgFromServerSignal()
    {
        isGetMsgFromServer = true;
    }

    /// <summary>
    /// The panel opens only in the menu state, so a reply that arrives after a run has started
    /// opens nothing.
    /// </summary>
    private void OnClickMessage()
    {
        if (PublicHolder.Instance.GlobalData.theGameState == GameState.GameMenu)
        {
            isBtnNotWork = false;
            if (theMessage != null)
            {
                theMessage = CSMsgControl.SceneInstance.gameObject;
            }
            if (CSMsgControl.SceneInstance != null)
            {
                CSMsgControl.SceneInstance.Show();
            }
            // 新的Swtri。
            Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
                { "event", "ui" }
                ,{ "event_type", "interaction" }
                ,{ "event_subtype", "open" }
                ,{ "ui_screen", "messages" }
            };
            SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
            Appsee.StartScreen("messages");
        }
    }


    /// <summary>
    /// Opens a new activity-code dialog stretched over mainCanvas on each click.
    /// </summary>
    public void ClickActivityCode()
    {
        if (isBtnNotWork)
            return;
        GameObject exchange = Instantiate(activityCodePrefab);
        exchange.transform.SetParent(singleBtnManager.mainCanvas);
        exchange.transform.localPosition = new Vector3(0f, 0f, 0f);
        exchange.transform.localScale = Vector3.one;
        RectTransform ActivityRect = exchange.GetComponent<RectTransform>();
        ActivityRect.anchoredPosition = Vector3.zero;
        ActivityRect.offsetMin = Vector2.zero;
        ActivityRect.offsetMax = Vector2.zero;
    }

    public void ClickBonusButton()
    {
        if (isBtnNotWork)
            return;
        // 新的Swtri。
        Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
            { "event", "ui" }
            ,{ "event_type", "interaction" }
            ,{ "event_subtype", "open" }
            ,{ "ui_screen", "daily_bonus" }
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
        GameObject bonus = Instantiate(dailyBonusPrefab);
        bonus.transform.SetParent(singleBtnManager.mainCanvas);
        bonus.transform.localPosition = new Vector3(0f, 0f, 0f);
        bonus.transform.localScale = Vector3.one;
        RectTransform bonusRect = bonus.GetComponent<RectTransform>();
        bonusRect.anchoredPosition = Vector3.zero;
        bonusRect.offsetMin = Vector2.zero;
        bonusRect.offsetMax = Vector2.zero;
    }
    /// <summary>
    /// The first click fetches the invited-friend IDs and returns. The callback marks those friends
    /// and calls this method again, and because the first-click flag is now false, that second call
    /// opens the add-friend panel.
    /// </summary>
    public void ClickAddFriendWithID()
    {
        if (isBtnNotWork)
        {
            return;
        }
        if (isFirstClickAddFriendWithID)
        {
            isFirstClickAddFriendWithID = false;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_GetInvitedFriendId_Event -= OnGetInvitedFriendId;
            PublicHolder.Instance.NetworkCallback.Callback_GetInvitedFriendId_Event += OnGetInvitedFriendId;
            PublicHolder.Instance.GlobalData.client.GetInvitedFriendId(PublicHolder.Instance.GlobalData.myId);
        }
        else
        {
            if (theAddFriend == null)
            {
                theAddFriend = Instantiate(addFriendPrefab);
                theAddFriend.transform.SetParent(mainCanvas);
                theAddFriend.transform.localPosition = new Vector3(0, 0, 0);
                theAddFriend.transform.localScale = Vector3.one;
                RectTransform theAddFriendRect = theAddFriend.GetComponent<RectTransform>();
                theAddFriendRect.anchoredPosition = Vector3.zero;
                theAddFriendRect.offsetMin = Vector2.zero;
                theAddFriendRect.offsetMax = Vector2.zero;
            }

            // 新的Swtri。
            Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
                { "event", "ui" }
                ,{ "event_type", "interaction" }
                ,{ "event_subtype", "open" }
                ,{ "ui_screen", "add_friend" }
            };
            SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
            Appsee.StartScreen("add_friend");
        }
    }

    private void OnGetInvitedFriendId(bool isSuccess, DataFormat.Table tab)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_GetInvitedFriendId_Event -= OnGetInvitedFriendId;
        if (isSuccess && tab != null && tab.Value != null)
        {
            for (int i = 0; i < tab.Value.Count; i++)
            {
                CSSocialGuyInfo info = null;
                // Column 0 of each row is looked up in the channel's not-in-game friend list;
                // matches are flagged as invited.
                if (PublishChannelHandler.Singleton.NotInGameFriends!=null && PublishChannelHandler.Singleton.NotInGameFriends.TryGetValue(tab.Value[i][0],out info))
                {
                    info.IsInvited = true;
                }               
            }
        }
        // Called on failure too, so the panel still opens, only without invite marks.
        ClickAddFriendWithID();
    }
    public void ClickSetting()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(0.2f);
        if (SettingsUIController.SceneInstance != null)
        {
            theSetting = SettingsUIController.SceneInstance.gameObject;
            SettingsUIController.SceneInstance.Show();
        }

        // 新的Swtri。
        Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
            { "event", "ui" }
            ,{ "event_type", "interaction" }
            ,{ "event_subtype", "open" }
            ,{ "ui_screen", "settings" }
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
        Appsee.StartScreen("settings");
    }
    public void ForceShowSettings()
    {
        if (SettingsUIController.SceneInstance != null)
        {
            theSetting = SettingsUIController.SceneInstance.gameObject;
            SettingsUIController.SceneInstance.Show();
        }
    }
    /// <summary>
    /// 0 shows the jade hint, 1 the coin hint and 2 the fish hint. Other values create the hint
    /// object with none of them shown.
    /// </summary>
    public void InitPurchaseHint(int _hint)
    {
        GameObject purchasedHint = Instantiate(ObjPurchasedHint);
        purchasedHint.transform.parent = Camera.main.transform;
        purchasedHint.transform.localPosition = new Vector3(0, 0, 30);

        switch (_hint)
        {
            case 0: purchasedHint.GetComponent<CSPurchasedHint>().TrJade.gameObject.SetActive(true); break;
            case 1:
                purchasedHint.GetComponent<CSPurchasedHint>().TrCoin.gameObject.SetActive(true); break;
            case 2:
                purchasedHint.GetComponent<CSPurchasedHint>().TrFish.gameObject.SetActive(true); break;
        }
    }

    void ShowReloadingMenu()
    {
    }

    void ClickShowWord()
    {
        CSReceiveRewardDialog.Instance.ShowReceivedWord(strWord, wordTime);
    }

    void ClickShowHeadLogo()
    {
        ((CSNinjaCustomer)csNinja.TrFriendNinja.GetComponent<CSNinjaCustomer>()).TrHeadLogo.GetComponent<Renderer>().material.mainTexture = PublishChannelHandler.Singleton.PlayerInfo.ProfileTex;
    }
    void ClickUpgradeTitle()
    {

    }

    void ShowReward()
    {
        Instantiate(ObjReward);
    }
    void ClickTitleUp()
    {
        csNinja.InitTitleUp(0);
    }
    void ClickLevelUp()
    {
        csNinja.InitTitleUp(0);
    }

    void ClickTimeLimitGift()
    {
        csNinja.ClickTimeLimitGift();
    }

    /// <summary>
    /// Ninja Wars entry button. It first loads the domain and PvP rank status; the Ninja Wars
    /// interface opens only after a successful reply.
    /// </summary>
    void ClickNinjaWars()
    {
        GetRankStatus();
    }
    /// <summary>
    /// Opens the Ninja Wars interface, switches to battle mode, and shows the pre-game page.
    /// </summary>
    private void OnClickNinjaWars()
    {
        showNinjaWarInterface();

        PublicHolder.Instance.GlobalData.theGameMode = GameMode.Battle;
        hideNinjaWarEntry();
        ShowMenu2Items();
    }

    private void GetRankStatus()
    {
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= GetPlayerDomainRankStatus;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += GetPlayerDomainRankStatus;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            GetPlayerDomainRankStatus(true);
        }
    }

    private void GetPlayerDomainRankStatus(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= GetPlayerDomainRankStatus;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDomainRankStatus_Event -= OnGetPlayerDomainRankStatus;
            PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDomainRankStatus_Event += OnGetPlayerDomainRankStatus;
            PublicHolder.Instance.GlobalData.client.GetPlayerDomainRankStatus();
        }
    }

    /// <summary>
    /// Each row has a code in column 0: 10 applies domain state from columns 2 and 3, and 11
    /// applies PvP state from the same columns. Unknown or unparsable rows are skipped. A non-empty
    /// successful reply marks the status loaded and opens Ninja Wars.
    /// </summary>
    private void OnGetPlayerDomainRankStatus(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDomainRankStatus_Event -= OnGetPlayerDomainRankStatus;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        CSGlobalData.DomainSystem domainSystem = PublicHolder.Instance.GlobalData.DoSystem;
        PublicHolder.Instance.GlobalData.Logger(" on get player domain rank status" + isSuccess.ToString() + "tab is " + tab.ToString());
        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            for (int i = 0; i < tab.Value.Count; i++)
            {
                int result = 0;
                if (!int.TryParse(tab.Value[i][0], out result))
                {
                    result = (int)ServerErrorCode.errorOther;
                }
                switch (result)
                {
                    case (int)ServerErrorCode.errorGetDomainStatus:
                        domainSystem.ResetDomainState(tab.Value[i][2], tab.Value[i][3]);
                        break;
                    case (int)ServerErrorCode.errorGetPvpStatus:
                        domainSystem.ResetPvpState(tab.Value[i][2], tab.Value[i][3]);
                        break;
                    default:
                        continue;
                }
            }
            PublicHolder.Instance.GlobalData.DoSystem.IsGetRankStatusFromServer = true;
            PublicHolder.Instance.GlobalData.DoSystem.IsGetBestCountry = false;
            OnClickNinjaWars();
        }
    }
    /////////////////////////////NEW FUNCTION for ninja war!NW
    private void ClickPlayBtnEntry()
    {
        // Energy is checked first, and zero energy opens the energy purchase screen. Unlike
        // ClickPlayBtn, a selected fan tuan does not bypass this check.
        if (PublicHolder.Instance.GlobalData.Energy.Energy > 0)
        {
            if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
            {
                // Battle entry is refused outside the domain's valid time, before the lock is
                // checked.
                if (!PublicHolder.Instance.GlobalData.DoSystem.isDomainValidTime())
                {
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinjaWarsInterface[(int)WordsInNinjaWarsInterface.ninjaWords.pleaseComeBack], 2);
                    return;
                }
                if (isBtnNotWork)
                {
                    return;
                }
                DisableBtn(1f);
                GameObject g = Instantiate(ObjFanTuanExp);
                g.transform.parent = playButtonEnergy.transform;
                g.transform.localPosition = new Vector3(0, 0, -20);
                playButtonEnergy.Play();
                Invoke("EnterNinjaWar", 1f);
            }
            else//normal mode//
            {
                ClickPlayBtn();
            }
        }
        else
        {
            ShowBuyEnergy();
        }
    }

    /// <summary>
    /// Reconnects if needed, clearing queued packets, then OnNinjaWarEntry replaces any existing
    /// Ninja Wars object with a new one.
    /// </summary>
    void EnterNinjaWar()
    {
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnNinjaWarEntry;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnNinjaWarEntry;
            PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnNinjaWarEntry(true);
        }
    }

    private void OnNinjaWarEntry(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnNinjaWarEntry;
        if (isSuccess)
        {
            if (TheNinjaWars != null)
            {
                Destroy(TheNinjaWars);
            }
            TheNinjaWars = Instantiate(ObjNinjaWars);
        }
    }
    ///////////////////////////////////SHARED PART NW

    public void ClickCloseLotteryInterface()
    {
        // Closes the lottery interface and reopens the Ninja Wars interface. The input is locked
        // for 0.5 s first.
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(0.5f);
        singleBtnManager.hideLotteryInterface();
        singleBtnManager.showNinjaWarInterface();
    }

    /// <summary>
    /// Calls the cat animations of the open lottery interface; without one, nothing happens.
    /// </summary>
    public void ClickLotteryResultAcceptBtn()
    {
        if (TheLotteryInterface != null)
        {
            TheLotteryInterface.GetComponent<CSLottery>().ChangeCatBack();
			TheLotteryInterface.GetComponent<CSLottery>().PlayCatMoeAnim();
        }
    }

    /// <summary>
    /// Stores the lottery item id and count for later use by this class.
    /// </summary>
    public void SetLotteryItemAndCount(int _itemId, int _itemCount)
    {
        lotteryItemId = _itemId;
        lotteryItemCount = _itemCount;
    }

    /// <summary>
    /// Destroys any open interface and creates a fresh one.
    /// </summary>
    public void showNinjaWarInterface()
    {
        hideNinjaWarInterface();
        TheNinjaWarsInterface = Instantiate(ObjNinjaWarsInterface);
    }
    public void hideNinjaWarInterface()
    {
        if (this.TheNinjaWarsInterface != null)
        {
            Destroy(this.TheNinjaWarsInterface);
        }
    }
    /// <summary>
    /// Slides the Ninja Wars entry to local x -150 after a 0.5 s delay. hideNinjaWarEntry slides it
    /// to -300 at once. Both stop any running tween first, so the last call decides the position.
    /// </summary>
    public void showNinjaWarEntry()
    {
        iTween.Stop(ObjNinjaWarEntry);
        iTween.MoveTo(ObjNinjaWarEntry, iTween.Hash("x", -150, "islocal", true, "time", 0.5f, "delay", 0.5f));
    }
    public void hideNinjaWarEntry()
    {
        iTween.Stop(ObjNinjaWarEntry);
        iTween.MoveTo(ObjNinjaWarEntry, iTween.Hash("x", -300, "time", 0.5f, "islocal", true));
    }

    /// <summary>
    /// Opens the exchange store from the menu, marking the lottery as opened on the menu.
    /// </summary>
    public void ClickLotteryOnMenu()
    {
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(1f);
        showLotteryInterface(true);
    }

    public void showLotteryInterface(bool isOnMenu = false)
    {
        PublicHolder.Instance.GlobalData.isLotteryOnMenu = isOnMenu;
        CheckRandomExchangeItems();
    }
    private void CheckRandomExchangeItems()
    {
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= CheckRandomExchangeItemsEntry;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += CheckRandomExchangeItemsEntry;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            CheckRandomExchangeItemsEntry(true);
        }
    }

    /// <summary>
    /// Connection result for the exchange list. On success it requests the exchangeable items for
    /// the player.
    /// </summary>
    private void CheckRandomExchangeItemsEntry(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= CheckRandomExchangeItemsEntry;
        if (isSuccess)
        {
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_CT_GetExchangableItemList_Event -= OnCheckRandomExchangeItems;
            PublicHolder.Instance.NetworkCallback.Callback_CT_GetExchangableItemList_Event += OnCheckRandomExchangeItems;
            PublicHolder.Instance.GlobalData.client.CT_GetExchangableItemList(PublicHolder.Instance.GlobalData.myId);
        }
    }

    /// <summary>
    /// Builds the exchange list from row 0 and opens the lottery store with it.
    /// </summary>
    private void OnCheckRandomExchangeItems(bool isSuccess, DataFormat.Table tab)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_CT_GetExchangableItemList_Event -= OnCheckRandomExchangeItems;
        Debug.LogWarning(tab.ToString());
        if (isSuccess && tab != null)
        {
            GetRandomExchangeItemsAck newRandomExchangeItems = new GetRandomExchangeItemsAck();
            uint iCostFish = 0;
            uint iCount = 0;
            uint iID = 0;
            // Seven entries of three columns each: item id, fish cost and remaining count. Entry 2
            // uses columns 6, 7 and 8. Each unparsable field is logged and read as 0, and the id
            // and count are stored in the item.
            for (int i = 0; i < 7; i++)
            {
                ExchangeItemData edata = new ExchangeItemData();
                if (!uint.TryParse(tab.Value[0][i * 3], out iID))
                {
                    PublicHolder.Instance.GlobalData.Logger(" item id is not correct");
                    iID = 0;
                }
                if (!uint.TryParse(tab.Value[0][i * 3 + 1], out iCostFish))
                {
                    PublicHolder.Instance.GlobalData.Logger(" cost fish is not correct");
                    iCostFish = 0;
                }
                if (!uint.TryParse(tab.Value[0][i * 3 + 2], out iCount))
                {
                    PublicHolder.Instance.GlobalData.Logger(" left count is not correct");
                    iCount = 0;
                }
                edata.curCount = iCount;
                edata.itemId = iID;
                newRandomExchangeItems.items.Add(edata);

            }
            storeMenu.ShowStore(StoreType.Lottery);
            storeMenu.lottery.InitRandomExchangeItems(newRandomExchangeItems);
        }
    }

    /// <summary>
    /// Destroys the lottery interface if present and refreshes the open-items view.
    /// </summary>
    public void hideLotteryInterface()
    {
        if (TheLotteryInterface != null)
        {
            Destroy(TheLotteryInterface);
        }
        csNinja.UpdateOpenItemView();
    }

    public void hideNinjaWar()
    {
        if (TheNinjaWars != null)
        {
            Destroy(TheNinjaWars);
        }
    }

    public void showJiazi()
    {
        TrJiaZi.gameObject.SetActive(true);
    }

    public void hideJiazi()
    {
        TrJiaZi.gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts only when the Ninja Wars interface is gone. It returns to the pre-game page, loads game
    /// background 13, and removes the Ninja Wars object.
    /// </summary>
    public void ClickNinjaWarErrorAcceptBtn()
    {
        if (TheNinjaWarsInterface == null)
        {
            ShowMenu2Items();
            CSNinja.singleNinja.InitGameBG(13, true);
            hideNinjaWar();
        }
    }

    //-----------------------------------------------Settle The Cup Count Change!!NW
    public int CalcWinCup(int _myCupCount, int _coCupCount)
    {
        float fltest_K = 60;
        float fltest_K2 = 40;

        // This matches the Elo expected-score formula; the cup gain is 60 × (1 − expected). Equal
        // cups give 0.5, which yields 30. An opponent 400 cups higher gives 1/11 ≈ 0.091, and
        // floor(54.5) yields 54.
        float fltest2 = (float)(1 / (1f + Mathf.Pow(10, (_coCupCount - _myCupCount) * 1f / 400)));
        return Mathf.FloorToInt(fltest_K * (1 - fltest2));
    }

    /// <summary>
    /// Starts a Ninja Wars run through the same path as classic: OnClickPlayBtn_NormalMode sends
    /// StartGame2, flagged as battle while the mode is Battle.
    /// </summary>
    public void StartNinjaWar()
    {
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickPlayBtn_NormalMode;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickPlayBtn_NormalMode;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnClickPlayBtn_NormalMode(true);
        }
    }

    /// <summary>
    /// Slides the top and bottom menus out over 0.5 s.
    /// </summary>
    public void RemoveMenu()
    {
        menuContainerTopRoot.Hide(0.5f, 0f, true, false, 0f, null);
        menuContainerBottomRoot.Hide(0.5f, 0f, true, false, 0f, DeactiveMenu1);
    }

    /// <summary>
    /// Fades the overlay to opaque in 0.1 s. The fade ignores time scale, so it also runs while the
    /// game is paused.
    /// </summary>
    public void showTheBlack()
    {
        theBlack.SetActive(true);
        iTween.Stop(theBlack);
        iTween.ColorTo(theBlack, iTween.Hash("a", 1, "time", 0.1f, "ignoretimescale", true));
    }
    /// <summary>
    /// Fades the overlay out in 0.1 s, then runs EndSceneMenuShow, which rebuilds the menu after a
    /// run.
    /// </summary>
    public void hideTheblack()
    {
        iTween.Stop(theBlack);
        iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.1f, "ignoretimescale", true, "oncomplete", "EndSceneMenuShow", "oncompletetarget", gameObject));
    }

    private void ClickCatFish()
    {
        print(" click cat fish");
    }

    #region newkindofpvp
    /// <summary>
    /// Re-sorts the weapon list for a newly gained weapon, only while the weapon screen is open and
    /// its controller exists.
    /// </summary>
    public void GetNewWeapon()
    {
        if (inWeaponScreen && BanUIController.Instance != null)
        {
            BanUIController.Instance.SortWeaponSystem();
        }
    }

    public void LeaveWeaponMenu()
    {
        inWeaponScreen = false;
    }

    /// <summary>
    /// Opens the weapon screen with the weapon of the ninja in use and hides the other menu items.
    /// inWeaponScreen is set before the lock check, so it becomes true even when the click is
    /// ignored.
    /// </summary>
    public void ClickNewWeapon()
    {
        inWeaponScreen = true;
        if (isBtnNotWork)
        {
            return;
        }
        DisableBtn(1f);
        ChangeAllMenuItemsState(false);
        BanUIController.Instance.ComeWeaponSystem(PublicHolder.Instance.GlobalData.GetBanWeaponTempByInstID(PublicHolder.Instance.GlobalData.ninjaInUse.WeaponInstID));

        // 新的Swtri。
        Dictionary<string, string> ui_interaction = new Dictionary<string, string>() {
            { "event", "ui" }
            ,{ "event_type", "interaction" }
            ,{ "event_subtype", "open" }
            ,{ "ui_screen", "weapon" }
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + ui_interaction["event_subtype"], ui_interaction);// 设置事件，触发统计
        Appsee.StartScreen("weapon");
    }

    /// <summary>
    /// Hides the right column, bottom root and feedback button, as sub-menus do.
    /// </summary>
    public void DisableMenu()
    {
        ChangeAllMenuItemsState(false);
    }

    #endregion
    #region NinjaWars

    /// <summary>
    /// Result codes for three server replies. The start-game reply uses -6 to -1, the daily-task
    /// reward uses -1 to -4, and the rank status uses 10 and 11. Numbers repeat across groups, so
    /// -1 means errorSync in OnStartGame2 and errorInsufficientFeather in OnTakeEverydayTaskReward.
    /// Each switch uses only its own group's names.
    /// </summary>
    enum ServerErrorCode
    {
        errorSyncPvp = -6
        ,	errorNoEnergy = -5
        ,	errorNoFanTuan = -4
        ,	errorNoWeapon = -3
        ,	errorSyncDebt = -2
        ,	errorSync = -1
        ,	errorOther = -5
        ,	errorInsufficientFeather = -1
        ,	errorInvalidTask = -2
        ,	errorInvalidTaskId = -3
        ,	errorAlreadyDone = -4
        ,	errorGetDomainStatus = 10
        ,	errorGetPvpStatus = 11
    }

    #endregion

    #endregion

}
