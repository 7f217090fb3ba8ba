/*
 * Collects player and device state for analytics events as static read-only properties that
 * compute each value from PublicHolder.Instance.GlobalData, SocialManager, Unity's Application and
 * SystemInfo, and the Facebook SDK at the moment they are read, caching nothing. Ids for weapons,
 * ninjas and mounts become English names through IDToEnglishDatabase where an entry exists, and
 * otherwise fall back to the raw id or enum name. Public static fields alongside hold fixed
 * version strings and mutable context for missions, system actions and social actions; this class
 * never assigns that context.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AnalyticsEventVariables : MonoBehaviour
{

    /// <summary>
    /// These version strings are fixed values, unlike version_name and engine_version below, which
    /// are read from game data and Unity when accessed.
    /// </summary>
    public static string version_code = "40";
    public static string first_version_name = "1.0.0";
    public static string first_version_code = "1";
    public static string first_sdk_version = "1.0.0";
    public static string first_engine_version = "Unity 4.6.2";

    public static Dictionary<string, object> run_data_cached = new Dictionary<string, object>();

    //Missions
    public static bool isMissionDaily = false;

    //System Action Values
    public static string systemActionSubtype = string.Empty;
    public static string systemActionFriendID = string.Empty;

    //Social Actions
    public static string activityID = string.Empty;

    /// <summary>
    /// Completion is taken from the weapon guide flag alone; no other tutorial state is checked.
    /// </summary>
    public static bool tutorial_completed
    {
        get
        {
            return PublicHolder.Instance.GlobalData.isNewWeaponGuide;
        }
    }

    public static short player_level
    {
        get
        {
            // The level is derived from the title's Fame through GetLevelByFame.
            return PublicHolder.Instance.GlobalData.GetLevelByFame(PublicHolder.Instance.GlobalData.Title.Fame);
        }
    }

    public static int pve_progress
    {
        get
        {
            return (int)PublicHolder.Instance.GlobalData.myBestScore;
        }
    }

    public static string league_name
    {
        get
        {
            // The pool type enum's integer value is the index into PoolName, so the enum order and
            // the array order must line up.
            return PublicHolder.Instance.GlobalData.PoolName[(int)PublicHolder.Instance.GlobalData.thePoolType];
        }
    }

    public static string settings
    {
        get
        {
            string r = string.Empty;

            // Only modes 0 and 1 have names, so any other mode yields an empty string.
            switch (PublicHolder.Instance.GlobalData.iOperationMode)
            {
                case 0:
                    {
                        r = "buttons";
                        break;
                    }
                case 1:
                    {
                        r = "swipe";
                        break;
                    }
            }

            return r;
        }
    }

    /// <summary>
    /// Each bank amount is cast to int for the event payload.
    /// </summary>
    public static int hc1_balance
    {
        get
        {
            return (int)PublicHolder.Instance.GlobalData.Bank.Jades;
        }
    }

    public static int sc1_balance
    {
        get
        {
            return (int)PublicHolder.Instance.GlobalData.Bank.Coins;
        }
    }

    public static int sc2_balance
    {
        get
        {
            return (int)PublicHolder.Instance.GlobalData.Bank.Fishs;
        }
    }

    /// <summary>
    /// The energy value and the league rank are both cast down to short.
    /// </summary>
    public static short current_pve_energy
    {
        get
        {
            return (short)PublicHolder.Instance.GlobalData.Energy.Energy;
        }
    }
    public static short current_league_lb_rank
    {
        get
        {
            return (short)PublicHolder.Instance.GlobalData.iCurRank;
        }
    }

    /// <summary>
    /// Scans every friend and keeps the last entry whose id equals myId. If no entry matches,
    /// selfIndex stays 0 and the first entry's Idx is reported. One is added to Idx, so an Idx of 0
    /// reports rank 1.
    /// </summary>
    public static short current_friends_lb_rank
    {
        get
        {
            List<CSGlobalData.FriendProperty> allFriends = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend;

            int selfIndex = 0;
            for (int i = 0; i < allFriends.Count; i++)
            {
                if (allFriends[i].id == PublicHolder.Instance.GlobalData.myId)
                {
                    selfIndex = i;
                }
            }

            return (short)(allFriends[selfIndex].Idx + 1);
        }
    }
    public static short num_friends
    {
        get
        {
            // Reports AllFriends.Count minus one, so 5 entries give 4.
            return (short)(PublicHolder.Instance.GlobalData.AllFriends.Count - 1);
        }
    }

    public static string equipped_weapon_name
    {
        get
        {
            string r = string.Empty;

            // The weapon template is looked up by the equipped weapon's instance id, and a null
            // result leaves the name empty.
            BanWeaponTemp weaponTemp = PublicHolder.Instance.GlobalData.GetBanWeaponTempByInstID(PublicHolder.Instance.GlobalData.ninjaInUse.WeaponInstID);
            if (weaponTemp != null)
            {
                // The numeric id as text is the fallback when the English table has no entry, e.g.
                // id 12 gives "12".
                r = weaponTemp.id + string.Empty;
                string englishName;
                if (IDToEnglishDatabase.database.TryGetValue(weaponTemp.id, out englishName))
                    r = englishName;
            }

            return r;
        }
    }

    public static short equipped_weapon_level
    {
        get
        {
            // -1 means no weapon template was found for the equipped instance.
            short r = -1;

            BanWeaponTemp weaponTemp = PublicHolder.Instance.GlobalData.GetBanWeaponTempByInstID(PublicHolder.Instance.GlobalData.ninjaInUse.WeaponInstID);
            if (weaponTemp != null)
            {
                r = (short)weaponTemp.curLevel;
            }

            return r;
        }
    }

    public static string equipped_ninja_name
    {
        get
        {
            // Starts from the enum name and replaces it with the ninjas table entry keyed by the
            // enum's integer value when one exists.
            string r = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName.ToString();
            string englishName;
            if (IDToEnglishDatabase.ninjas.TryGetValue((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, out englishName))
                r = englishName;

            return r;
        }
    }
    public static short equipped_ninja_level
    {
        get
        {
            return (short)(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel);
        }
    }

    public static string equipped_skin_name
    {
        get
        {
            // Builds the enum name, an underscore and the skin index, e.g. SkinIndex 2 gives
            // "<name>_2". No English lookup is made here.
            return PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName.ToString() + "_" + PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex;
        }
    }

    public static string equipped_mount_name
    {
        get
        {
            string r = PublicHolder.Instance.GlobalData.ninjaInUse.DragonName.ToString();
            string englishName;
            // Mount names are looked up in the same database table as weapons, with keys offset by
            // 400, so a DragonName value of 3 looks up key 403.
            if (IDToEnglishDatabase.database.TryGetValue(400 + (int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName, out englishName))
                r = englishName;

            return r;
        }
    }
    public static short equpped_mount_level
    {
        get
        {
            return (short)(PublicHolder.Instance.GlobalData.ninjaInUse.DragonLevel);
        }
    }


    public static string player_id
    {
        get
        {
            // player_id and server_player_id both return myId as a string.
            return PublicHolder.Instance.GlobalData.myId + string.Empty;
        }
    }
    public static string version_name
    {
        get
        {
            return PublicHolder.Instance.GlobalData.Version;
        }
    }
    public static string sdk_version
    {
        get
        {
            // This is a fixed string and is not queried from any SDK.
            return "3.4.3";
        }
    }
    public static string engine_version
    {
        get
        {
            return Application.unityVersion;
        }
    }

    public static string server_player_id
    {
        get
        {
            return PublicHolder.Instance.GlobalData.myId + string.Empty;
        }
    }

    public static string game_username
    {
        get
        {
            return PublicHolder.Instance.GlobalData.myNickName;
        }
    }

    /// <summary>
    /// The gc_ and gpgs_ pairs both make the same SocialManager calls, and each returns an empty
    /// string when no SocialManager instance exists.
    /// </summary>
    public static string gc_id
    {
        get
        {
            if(SocialManager.Instance != null)
                return SocialManager.Instance.GetGameServiceUserID();

            return string.Empty;
        }
    }

    public static string gc_alias
    {
        get
        {
            if(SocialManager.Instance != null)
                return SocialManager.Instance.GetGameServiceUserAlias();

            return string.Empty;
        }
    }

    public static string gpgs_id
    {
        get
        {
            if(SocialManager.Instance != null)
                return SocialManager.Instance.GetGameServiceUserID();

            return string.Empty;
        }
    }

    public static string gpgs_alias
    {
        get
        {
            if(SocialManager.Instance != null)
                return SocialManager.Instance.GetGameServiceUserAlias();

            return string.Empty;
        }
    }

    /// <summary>
    /// idfa and idfv both return Unity's deviceUniqueIdentifier, so they always carry the same
    /// value.
    /// </summary>
    public static string idfa
    {
        get
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
    public static string idfv
    {
        get
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }

    public static bool fb_connected
    {
        get
        {
            return Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn;
        }
    }

    public static string fb_token
    {
        get
        {
            string r = string.Empty;

            // The token is read only when the SDK is both initialized and logged in; otherwise the
            // result stays empty.
            if (Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn)
            {
                r = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
            }

            return r;
        }
    }
}
