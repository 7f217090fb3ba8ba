/*
 * Gathers the game's localized text into 36 public string-array fields, one for each screen or
 * feature, so other scripts can read text groups from this component. Start builds every field as
 * an AutoLocalizedStringArray from a key string, the shared table name "CSWordsInNinja" and a size
 * chosen per group. Nothing is built before Start runs. Code that reads a field earlier, for
 * example from another script's Awake, sees whatever the field held then, which is null if nothing
 * set it.
 */
using UnityEngine;

/// <summary>
/// As a MonoBehaviour it must sit on an active GameObject; otherwise Start never runs and the
/// fields keep their earlier values.
/// </summary>
public class CSWordsInNinja : MonoBehaviour
{
    /// <summary>
    /// Each field is public so other scripts can read a text group straight from this component.
    /// </summary>
    public AutoLocalizedStringArray StrTips;
    public AutoLocalizedStringArray StrWordsInLoading;
    public AutoLocalizedStringArray StrWordsInNinja;
    public AutoLocalizedStringArray StrWordsInBtnManager;
    public AutoLocalizedStringArray StrTreasureName;
    public AutoLocalizedStringArray StrTreasureDes;
    public AutoLocalizedStringArray StrWordsInActivityCode;
    public AutoLocalizedStringArray StrWordsInActivityUnit;
    public AutoLocalizedStringArray StrWordsInAddFriend;
    public AutoLocalizedStringArray StrWordsInBuyCoin;
    public AutoLocalizedStringArray StrChinese_CharDes;
    public AutoLocalizedStringArray StrChinese_CharUp;
    public AutoLocalizedStringArray StrCharacterName;
    public AutoLocalizedStringArray StrChinese;
    public AutoLocalizedStringArray StrWordsInCharacterControl;
    public AutoLocalizedStringArray StrWordsInCharacterWeapon;
    public AutoLocalizedStringArray StrWordsInContinueInfo;
    public AutoLocalizedStringArray StrWordsInContinueNinjaLogic;
    /// <summary>
    /// Built from key CSWIN_TIPS_DAILY, which is separate from StrTips and its key CSWIN_TIPS.
    /// </summary>
    public AutoLocalizedStringArray sDailyTips;
    public AutoLocalizedStringArray StrWordsInDailyMission;
    public AutoLocalizedStringArray StrChinese_DragonDes;
    public AutoLocalizedStringArray StrChinese_DragonSkill;
    /// <summary>
    /// Built from key CSWIN_DRAGON_FEED with size 5.
    /// </summary>
    public AutoLocalizedStringArray StrDraonFeed;
    public AutoLocalizedStringArray StrWordsInDragonControl;
    public AutoLocalizedStringArray StrWordsInFriendWindow;
    public AutoLocalizedStringArray strLevelUpHint;
    public AutoLocalizedStringArray StrWordsInMsgControl;
    public AutoLocalizedStringArray StrWordsInNameNinja;
    public AutoLocalizedStringArray StrWordsInNinjaTitle;
    public AutoLocalizedStringArray StrWordsInRankBonus;
    public AutoLocalizedStringArray StrWordsInSetting;
    public AutoLocalizedStringArray StrWordsInShareLogic;
    public AutoLocalizedStringArray StrWordsInTutorialHint;
    public AutoLocalizedStringArray StrWordsInWeaponGuide;
    public AutoLocalizedStringArray StrWordsInNinjaWarsInterface;
    /// <summary>
    /// Its key is CSWIN_WORDS_IN_PURCHASE_JADE_REWARD, without the D of the field name, so search
    /// the table by the key.
    /// </summary>
    public AutoLocalizedStringArray StrWordsInPurchasedJadeReward;
    // Use this for initialization
    void Start()
    {
        // Every call passes the same table name with its own key and size. The sizes run from 3
        // (loading, buy coin, tutorial hint, jade reward) up to 35 (setting). Adding a group means
        // adding both a field and a line here.
        StrTips = new AutoLocalizedStringArray("CSWIN_TIPS", "CSWordsInNinja", 10);
        StrWordsInLoading = new AutoLocalizedStringArray("CSWIN_WORDS_IN_LOADING", "CSWordsInNinja", 3);
        // Each key is CSWIN_ followed by the group name in capitals, and the table name matches
        // the class name.
        StrWordsInNinja = new AutoLocalizedStringArray("CSWIN_WORDS_IN_NINJA", "CSWordsInNinja", 20);
        StrWordsInBtnManager = new AutoLocalizedStringArray("CSWIN_WORDS_IN_BTNMANAGER", "CSWordsInNinja", 16);
        StrTreasureName = new AutoLocalizedStringArray("CSWIN_TREASURE_NAME", "CSWordsInNinja", 17);
        StrTreasureDes = new AutoLocalizedStringArray("CSWIN_TREASURE_DESCRIPTION", "CSWordsInNinja", 16);
        StrWordsInActivityCode = new AutoLocalizedStringArray("CSWIN_WORDS_IN_ACTIVITY_CODE", "CSWordsInNinja", 10);
        StrWordsInActivityUnit = new AutoLocalizedStringArray("CSWIN_WORDS_IN_ACTIVITY_UNIT", "CSWordsInNinja", 10);
        StrWordsInAddFriend = new AutoLocalizedStringArray("CSWIN_WORDS_IN_ADD_FRIEND", "CSWordsInNinja", 8);
        StrWordsInBuyCoin = new AutoLocalizedStringArray("CSWIN_WORDS_IN_BUY_COIN", "CSWordsInNinja", 3);
        StrChinese_CharDes = new AutoLocalizedStringArray("CSWIN_CHINESE_CHAR_DES", "CSWordsInNinja", 9);
        StrChinese_CharUp = new AutoLocalizedStringArray("CSWIN_CHINESE_CHAR_UP", "CSWordsInNinja", 9);
        StrCharacterName = new AutoLocalizedStringArray("CSWIN_CHARACTER_NAME", "CSWordsInNinja", 9);
        StrChinese = new AutoLocalizedStringArray("CSWIN_CHINESE", "CSWordsInNinja", 10);
        StrWordsInCharacterControl = new AutoLocalizedStringArray("CSWIN_WORDS_IN_CHARACTER_CONTROL", "CSWordsInNinja", 21);
        StrWordsInCharacterWeapon = new AutoLocalizedStringArray("CSWIN_WORDS_IN_CHARACTER_WEAPON", "CSWordsInNinja", 7);
        StrWordsInContinueInfo = new AutoLocalizedStringArray("CSWIN_WORDS_IN_CONTINUE_INFO", "CSWordsInNinja", 7);
        StrWordsInContinueNinjaLogic = new AutoLocalizedStringArray("CSWIN_WORDS_IN_CONTINUE_NINJA_LOGIC", "CSWordsInNinja", 7);
        // Daily tips get size 4, while the general tips at the top get 10.
        sDailyTips = new AutoLocalizedStringArray("CSWIN_TIPS_DAILY", "CSWordsInNinja", 4);
        StrWordsInDailyMission = new AutoLocalizedStringArray("CSWIN_WORDS_IN_DAILY_MISSION", "CSWordsInNinja", 5);
        StrChinese_DragonDes = new AutoLocalizedStringArray("CSWIN_CHINESE_DRAGON_DES", "CSWordsInNinja", 5);
        StrChinese_DragonSkill = new AutoLocalizedStringArray("CSWIN_CHINESE_DRAGON_SKILL", "CSWordsInNinja", 5);
        StrDraonFeed = new AutoLocalizedStringArray("CSWIN_DRAGON_FEED", "CSWordsInNinja", 5);
        StrWordsInDragonControl = new AutoLocalizedStringArray("CSWIN_WORDS_IN_DRAGON_CONTROL", "CSWordsInNinja", 22);
        StrWordsInFriendWindow = new AutoLocalizedStringArray("CSWIN_WORDS_IN_FRIEND_WINDOW", "CSWordsInNinja", 5);
        strLevelUpHint = new AutoLocalizedStringArray("CSWIN_LEVEL_UP_HINT", "CSWordsInNinja", 5);
        StrWordsInMsgControl = new AutoLocalizedStringArray("CSWIN_WORDS_IN_MSG_CONTROL", "CSWordsInNinja", 23);
        StrWordsInNameNinja = new AutoLocalizedStringArray("CSWIN_WORDS_IN_NAME_NINJA", "CSWordsInNinja", 5);
        StrWordsInNinjaTitle = new AutoLocalizedStringArray("CSWIN_WORDS_IN_NINJA_TITLE", "CSWordsInNinja", 5);
        StrWordsInRankBonus = new AutoLocalizedStringArray("CSWIN_WORDS_IN_RANK_BONUS", "CSWordsInNinja", 6);
        StrWordsInSetting = new AutoLocalizedStringArray("CSWIN_WORDS_IN_SETTING", "CSWordsInNinja", 35);
        StrWordsInShareLogic = new AutoLocalizedStringArray("CSWIN_WORDS_IN_SHARE_LOGIC", "CSWordsInNinja", 11);
        StrWordsInTutorialHint = new AutoLocalizedStringArray("CSWIN_WORDS_IN_TUTORIAL_HINT", "CSWordsInNinja", 3);
        StrWordsInWeaponGuide = new AutoLocalizedStringArray("CSWIN_WORDS_IN_WEAPON_GUIDE", "CSWordsInNinja", 21);
        StrWordsInNinjaWarsInterface = new AutoLocalizedStringArray("CSWIN_WORDS_IN_NINJA_WARS_INTERFACE", "CSWordsInNinja", 11);
        // This is the last assignment. Once Start returns, all 36 fields hold new instances that
        // replace any value set before.
        StrWordsInPurchasedJadeReward = new AutoLocalizedStringArray("CSWIN_WORDS_IN_PURCHASE_JADE_REWARD", "CSWordsInNinja", 3);
    }
}
