// The game's own small enums and index holders. Where a number is used as an id, an array or table
// index or a server value, it is the one the code using it relies on.

// Item ids (IDToEnglishDatabase.database): currencies 1-4, consumables 101-, hammers 201-, food 1001-, stones 1101-.
public enum TreasureName {
	Jade = 1, Coin = 2, Fame = 3, Fish = 4, Star = 5, StarterPackage = 6,
	OpenRush = 101, Scroll = 102, Thunder = 103, Fire = 104, Wind = 105, Feather = 106, Water = 107, Key_Silver = 108, Key_Gold = 109,
	Hammer_Iron = 201, Hammer_Wind = 202, Hammer_Thunder = 203, Hammer_Fire = 204, Hammer_Water = 205,
	Meat = 1001, Milk = 1002,
	ZhiHunShi = 1101, HuoWenShi = 1102, ShuiZhiLin = 1103, FengZhiYu = 1104,
	Coins = Coin
}

public static class TreasureList {
	public const int Coin = (int)TreasureName.Coin;
}

public static class Treasure {
	public enum Id { Feather_Wing = (int)TreasureName.Feather, Iron_Hammer = (int)TreasureName.Hammer_Iron, Key_Silver = (int)TreasureName.Key_Silver }
}

// Title index into strTitleName; the four exam titles come first, then titles by fame.
public enum TitleName {
	RenSheng, XiaRen, ZhongRen, ShangRen, KuangRen,
	ZhongRenZhen = ZhongRen, ShangeRenZhen = ShangRen, zhongFu = ZhongRen,
	Student = XiaRen, Genin = ZhongRen, Chunin = ShangRen, JoninItiate = KuangRen
}

public static class NinjaTitle {
	public const TitleName Studen = TitleName.XiaRen;
	public const TitleName Initiate = TitleName.ZhongRen;
}

public static class TitleRank {
	public const TitleName Disan = TitleName.ShangRen;
	public const TitleName ShenTou = (TitleName)5;
}

public static class TitleLevelIndex {
	public const TitleName DragTitle = (TitleName)5;
	public const TitleName KingTitle = (TitleName)9;
}

namespace Protocol {
	public static class TitleType {
		public const TitleName SeniorOfNinja = TitleName.ShangRen;
	}
}

public partial class CSGlobalData {
	public enum ActivityOrderInList { MONTHLY_CARD }
}

// The game sets only Normal, Tutorial and Battle; the other names stand for the normal run.
public enum GameMode {
	Normal, Tutorial, Battle,
	Default = Normal, Single = Normal, SinglePlay = Normal, Endless = Normal, Survival = Normal, Challenge = Normal, Game = Normal
}

// The game sets only these four; the menu and end names stand for them.
public enum GameState {
	GameMenu, GameWillStart, Gaming, GameOver,
	Menu = GameMenu, MainMenu = GameMenu, SelectMenu = GameMenu, Home = GameMenu, Startscreen = GameMenu,
	SHOP = GameMenu, Completed = GameOver, Stop = GameOver
}

// Server message types 0..MsgTypeKind-1; AdBoard is made locally.
public enum MsgType {
	Energy, ContinueBonus, AddFriendBonus, AddFriendConfirm, TitleBonus, SystemBroadcast, SystemNotBroadcast,
	ActivityPopUp, ActivityNotPopUp, ActivityReward, SystemForYouPopUp, SystemForYouNotPopUp, PaidInfo, TextOnly,
	AdBoard
}

// Index into SingleDailyAmout (DMTypeKind = 12).
public enum DMType {
	Distance, Score, Enemy, Friend, Coin, SkillBall, RideDragonCount, UseContinueCount, DeathTime, RollingTime, KillBatCount, UseToiletPaper
}

public enum DMState { WaitForNormal, NormalReward, Completed }

public enum TutorialState { None, Locked, NotPassed, Passed }

// Index into the tutorial list; the first six are the normal tutorials kept on the server.
public enum TutorialKind {
	BaseSkill, BatTeaching, SkyToGround, GroundBam, FlyBam, MoneyCloud,
	XiaRenExam, ZhongRenExam, ShangRenExam, KuangRenExam
}

// Weapon skillType - 1.
public enum SwordName {
	Default, BingJian, LieYanDao, YiLeiJian, GuangJian, LongHaoBi, FanZunJian, IPHONE20, MoYanDao, HeiFengJian,
	FengMoJian, ShuiJian, FiveYuanJian, AokiBlade, slingshot
}

// Row of skillTimeBound / maxSkillBound.
public enum SkillName { Boost, Fire, Thunder, Water, AbsorbEnergy, EscapeSpeed }

public enum NinjaSkillType {
	FirstSkill, SecondSkill, ThirdSkill, FourthSkill,
	ForthSkill = FourthSkill, UltimateSkill = ThirdSkill, Fire2 = ThirdSkill, BaifaGodSkill = ThirdSkill, HasIntegralSkill = FourthSkill
}

public enum SkillLevel { SkillLevel4 = (int)NinjaSkillType.FourthSkill }

public enum OldindexOfWeapon { FireBall, ThunderBall, WaterBall }

// Index into CSNinja's itemAmount/itemTime/buyAmount/getAmount, sent by FinishGame4: buyable-only OpenRush 0,
// untimed Scroll 1, orbs 2-4 in the server's item order, pick-up-only Magnet 5, Water and the 12th sword sent apart.
public enum DictionarySkillTime {
	OpenRush, Scroll, Boost, Fire, Thunder, Magnet, Water,
	WuMingDao, BingJian, LieYanDao, YiLeiJian, GuangJian, LongHaoBi, FanZunJian, Iphone20, MoYanDao, HeiFengJian, FengMoJian, ShuiJian
}

public enum UnlockType { ByNothing, ByCoin, ByJade, ByFish, ByPiece, ByOther }

// Weapon property: config value - 1.
public enum PropertyName { None = -1, Wind, Thunder, Fire, Water }

// Server activity types 0..10.
public enum ActivityType {
	Loading, Distance_Single, Distance_Total, LevelUp, FeedDragon, FillEnergy, PurchaseEvent, ShareForYXWX, MonthlySpecialOffer
}

// Activity counter types of MsgSystem.AddAmount (1, 2, 4, 6 and 7 are used by other callers).
public static class MissionType {
	public const uint PURCHASE = 3;
}

public enum MissionBonusName { RenBi }

public enum MissionLevels { }

public enum GiftLooking { Default }

// League, server value - 1.
public enum PoolType { Xinshou0, Qingtong1, Baiyin2, Huangjin3, Baijin4, Heijin5, Zuanshi6, Wangzhe7 }

public enum AppChannel { }

public enum YixinShareWordType { BestRecord, RankUp, FriendUp, GetNewTitle, AcceptRankBonus }

// Index into CSLoading's and CSCallBackEvent's TrTypeOfDialog.
public enum DialogType {
	NotNetBeforeMaintenance, SystemMaintenance, NotNetAfterMaintenance, NewVersion, TransferGuestToYixin, FrozenAccount,
	CoverYixinAccount, YixinTimeNotCorrect, FinishGame
}

public enum PublishChannelTypes {
	Channel_Appstore, Channel_Yixin, Channel_360, Channel_91, Channel_UC, Channel_Xiaomi, Channel_Huawei, Channel_Lenovo,
	Channel_Oppo, Channel_Vivo, Channel_Meizu, Channel_Meizu_37, Channel_Meizu_sdk, Channel_Meizu_self, Channel_Dangle,
	Channel_Duoku, Channel_Wandoujia, Channel_Egame, Channel_duandai, Channel_SMS_MM_10086, Channel_SMS_Wo_app,
	Channel_SMS_play_telecom, Channel_IOS_JailBreak_25pp, Channel_IOS_JailBreak_91, Channel_IOS_JailBreak_kuaiyong,
	Channel_IOS_JailBreak_tongbutui
}

public enum CCChannelLoginStatus {
	Status_OK, Status_Failed, Status_NetworkError, Status_ValidateFailFromGAS, Status_WebAuthCancel, Status_AppNotInstalled,
	Status_AppNotSupported, Status_AuthUserCancel, Status_AuthUserDenied, Status_DateTimeWrong
}

public enum CCChannelPayStatus {
	PayStatus_Unknow, PayStatus_PaySuccess, PayStatus_PayFail, PayStatus_PayCancel, PayStatus_NetworkError, PayStatus_Unsupport,
	PayStatus_GenTradeFail, PayStatus_PayWaitingSuccess, PayStatus_ShowContinueWaitTips, PayStatus_TransactionsRestored,
	PayStatus_TransactionsRestoredFailed
}

public enum CaptureScreenRequestType {
	CSRT_None, CSRT_ShareToFacebook, CSRT_ShareToFriendSession, CSRT_ShareToFrientCircleSession, CSRT_ShareToFriendSessionWX,
	CSRT_ShareToFrientCircleSessionWX
}

public enum TradingState { Trading_Paying, Trading_NeedRetry, Trading_Success, Trading_Failed }

// mySnType: 0 guest, 1 and 2 the social logins with a profile picture.
public enum SnsType { Weibo = 1, WeiXin = 2 }

public enum eSnType { SnType_Facebook = 1, SnType_GooglePlus = 2 }

// Columns of the CheckAccountExist reply.
public enum eAccountExistTable { Id, Sndid, Snalias, Sntype, Snicoimg }

// The num of CSNinja.EnemyTurnToEnergy: 3 scores a kill.
public enum HitType { chispio_range = 3 }

public enum VisualBlockType { E_BLOCK_GREEN = 3 }

public enum EnemyType { GroundBamboo }

// TheMonthlyCard.GetMonlyCardState(): 0 no days and no jades left.
public enum MonthCardState { Buyable }

public static class MenuEnum {
	public enum operationMode { button }
}

// Indices into CSWordsInNinja's string arrays.
public static class WordsInNinja {
	public enum ninjaWordsIndex { errorgettoken = 17 }
}

public static class WordsInBtnManager {
	public enum insufficientWords {
		errorStartNoWeapon, errorStartNoFanTuan, errorStartNoEnergy, tuanFlourInfo, tooQuickToGetSoul, audioRandomFree,
		randomCostWord, audioRandomEnd, errorFeatherNotEnough, errorInvalidTask, errorInvalidTaskID, errorTaskAlreadyDone, errorDefault
	}
}

public static class WordsInNinjaWarsInterface {
	public enum ninjaWords { pleaseComeBack = 10 }
}

// Ids for BanStringController.GetString.
public static class StringList {
	public enum StringID { GET_ITEM_FAILED = 8 }
}

// Replies to the weapon requests (BanUIController).
public enum ServerErrorCode { ERROR_CODE_SUCCESS, ERSVR_OTHER_ERROR = -1 }

namespace EnumDefineOfFireError {
	public enum FireError { SUCCESS, GAME_2OF_RESOURCE_NOT_ENOUGH = -1 }
}

public partial class CSNinja {
	// Steps of CSWeaponGuide.ShowNewWeaponGuideWithStep.
	public enum guideType { OpenButton = 11, NearEndGame = 12 }
}

// Imported by CSBtnManager; nothing in it is used.
namespace PublicEnum.StateMachine { }
