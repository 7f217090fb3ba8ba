/*
 * Moves server responses from whatever thread delivers them onto Unity's main thread, then hands
 * each one to a typed C# event. CallbackFromServer queues each response Table under a lock and
 * raises a pending flag. Update, which Unity calls once per frame, takes at most one table, turns
 * its Signal into a success flag, stores its text for metrics, and raises the event matching the
 * table's FuncId. Connection changes take a separate path: OnStatusChanged, subscribed in
 * InitAllMembers, stores the latest state and a flag, and the next Update forwards it through
 * NetStatusChangedEvent. Subscribers must attach before responses arrive, because a response whose
 * event has no subscriber is dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DataFormat;
using ClientProvider;

/// <summary>
/// As a MonoBehaviour it dispatches only while Unity calls Update, that is, while the component is
/// enabled on an active GameObject. While it is not, CallbackFromServer still queues tables and
/// status changes are still recorded, and both are delivered once Update resumes. Every outgoing
/// notification, whether a response event or the connection event, is raised from Update, so
/// subscribers run on Unity's main thread and may touch scene objects.
/// </summary>
public class CSNetWorkCallBack : MonoBehaviour {
    /// <summary>
    /// Guards both mEventQueue and isCheckingMyCallBack. The producer enqueues and sets the flag
    /// inside one lock, and Update dequeues or clears the flag inside the same lock, so a table
    /// enqueued between those steps cannot be left in the queue with the flag cleared.
    /// </summary>
    private object mSyncRootBackQueue = new object();//回调队列线程锁
    /// <summary>
    /// First-in, first-out buffer of responses awaiting dispatch, so subscribers see responses in
    /// arrival order. It has no size limit, and because Update takes one table per frame, a burst
    /// of five responses takes five frames to drain.
    /// </summary>
    private Queue<Table> mEventQueue = new Queue<Table>();//回调队列 
    /// <summary>
    /// True while the queue may still hold work. It is set on every enqueue and cleared only when
    /// Update finds the queue empty, which lets an idle Update skip taking the lock.
    /// </summary>
    private bool isCheckingMyCallBack = false;
    /// <summary>
    /// Latest connection state reported by the client. It starts true, so nothing is announced
    /// until the client reports a change.
    /// </summary>
    private bool mIsConnected = true;
    /// <summary>
    /// Set by OnStatusChanged and consumed by the next Update. Several changes between two frames
    /// collapse into one notification carrying only the last state: false then true before the next
    /// frame yields a single event with true.
    /// </summary>
    private bool isNetStatusChanged = false;

    /// <summary>
    /// Must run once the client on PublicHolder's global data exists, since it reaches that
    /// client's event directly. Calling it again leaves the subscription unchanged in effect,
    /// because the handler is removed before being added, so each status change sets the flag once
    /// rather than once per call.
    /// </summary>
    public void InitAllMembers() {
        // Keeps this GameObject alive across scene loads, so the queue, any pending responses and
        // every event subscription survive a scene change.
        DontDestroyOnLoad(gameObject);
        // Removing first makes the add below idempotent; without it, repeated calls would stack
        // duplicate OnStatusChanged handlers on the client.
        PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent -= OnStatusChanged;
        PublicHolder.Instance.GlobalData.client.ConnectStatusChangedEvent += OnStatusChanged;
    }

    /// <summary>
    /// Handler for the client's connection event. It only records the state and a flag, and leaves
    /// raising NetStatusChangedEvent to Update, so subscribers are never called on the thread that
    /// reported the change.
    /// </summary>
    private void OnStatusChanged(bool isConnected)
    {
        mIsConnected = isConnected;
        // Set after the state is stored; Update reads mIsConnected only after seeing this flag.
        isNetStatusChanged = true;
    }

    /// <summary>
    /// Does two independent jobs per frame, in this order: forward a pending connection change,
    /// then dispatch at most one queued response. A table is handled in the first Update after it
    /// is queued if nothing is ahead of it, otherwise one frame later for each table ahead of it. A
    /// connection change and a response seen in the same frame are announced in that order.
    /// </summary>
    void Update() {
        if (isNetStatusChanged) {
            // Cleared before subscribers are invoked, so a change reported while they run is kept
            // for the next frame rather than lost.
            isNetStatusChanged = false;
            if (NetStatusChangedEvent != null) {
                // A throwing subscriber is caught here so that response dispatch below still runs
                // this frame. Later subscribers on the same multicast delegate are skipped for
                // this change, because the exception ends the invocation list.
                try {
                    NetStatusChangedEvent(mIsConnected);
                } catch (Exception ex) {
                    print("[Error] NetStatusChanged: " + ex.Message + " [Trace]" + ex.StackTrace);
                }
            }
        }
        // Skips the lock entirely when nothing has been enqueued since the queue was last found
        // empty.
        if (isCheckingMyCallBack) {
            DataFormat.Table tab = null;
            // The lock is held only for the dequeue and not while subscribers run, so the producer
            // can keep enqueueing during a long handler without waiting for it.
            lock (mSyncRootBackQueue) {
                if (mEventQueue.Count > 0) {
                    tab = mEventQueue.Dequeue();
                }
                else {
                    // The flag is cleared only on the frame after the last table was taken. With
                    // two queued tables, frames one and two dispatch them and frame three clears
                    // the flag.
                    isCheckingMyCallBack = false;
                }
            }
            // Reached when the queue was empty or a null table was queued; this frame's work ends
            // here.
            if (tab == null)
                return;
            // Turns the transport signal into the flag handed to subscribers. Only two signals
            // reach a subscriber: BadRequest arrives as false with the table still attached,
            // Normal as true.
            bool isSuccess = false;
            switch (tab.Signal) {
                case DataFormat.DataSignal.BadRequest:
                    isSuccess = false;
                    break;
                case DataFormat.DataSignal.Normal:
                    isSuccess = true;
                    break;
                // Any other signal is logged with its FuncId and the table is discarded. It has
                // already been dequeued, so no subscriber hears of it, and the metrics text below
                // is not updated for it.
                default:
                    Debug.Log("FuncID: " + tab.FuncId + ", Data Signal: " + tab.Signal);
                    return;
            }

            //The response of the server should be made known when it is received, as the data analysis needs it.
            SwrveGameMetricCalculator.serverResponse = tab.ToString();


            // By now the table's text has been written to the metrics calculator's static
            // serverResponse, replacing the previous value. This happens for every Normal or
            // BadRequest table, including ones whose FuncId matches no case below, so a handler
            // reading that field sees the response it is being called for.
            int funcID = tab.FuncId;
            // One try covers the whole dispatch. An exception from any subscriber is logged with
            // its funcID and swallowed, the table is not re-queued, and the next table is
            // dispatched on the following frame as usual.
            try {
                // Each case fixes the pairing of one server function id with one event, and that
                // number is repeated in the event's trailing comment below. Every case checks for
                // subscribers first, so with none attached the response is silently dropped. A new
                // server function needs both an event declaration and a case here; otherwise its
                // responses fall to the default branch and vanish without a log.
                switch (funcID) {
                    // Ids 1 through 123 form one contiguous block. For example, a table with
                    // FuncId 1 and a Normal signal calls every Callback_PlayerLogin_Event
                    // subscriber with true and that same table.
                    case 1: {
                            if (Callback_PlayerLogin_Event != null)
                                Callback_PlayerLogin_Event(isSuccess, tab);
                            break;
                        }
                    case 2: {
                            if (Callback_InitSystem_Event != null)
                                Callback_InitSystem_Event(isSuccess, tab);
                            break;
                        }
                    case 3: {
                            if (Callback_GetFriendInfo_Event != null)
                                Callback_GetFriendInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 4: {
                            if (Callback_AddFriendWithSocialNetwork_Event != null)
                                Callback_AddFriendWithSocialNetwork_Event(isSuccess, tab);
                            break;
                        }
                    case 5: {
                            if (Callback_AddFriendWithID_Event != null)
                                Callback_AddFriendWithID_Event(isSuccess, tab);
                            break;
                        }
                    case 6: {
                            if (Callback_DelFriend_Event != null)
                                Callback_DelFriend_Event(isSuccess, tab);
                            break;
                        }
                    case 7: {
                            if (Callback_GiveEnergy_Event != null)
                                Callback_GiveEnergy_Event(isSuccess, tab);
                            break;
                        }
                    case 8: {
                            if (Callback_HintWhenEnergyFull_Event != null)
                                Callback_HintWhenEnergyFull_Event(isSuccess, tab);
                            break;
                        }
                    case 9: {
                            if (Callback_ReadMessage_Event != null)
                                Callback_ReadMessage_Event(isSuccess, tab);
                            break;
                        }
                    case 10: {
                            if (Callback_ExecMessage_Event != null)
                                Callback_ExecMessage_Event(isSuccess, tab);
                            break;
                        }
                    case 11: {
                            if (Callback_ExecAllMessages_Event != null)
                                Callback_ExecAllMessages_Event(isSuccess, tab);
                            break;
                        }
                    case 12: {
                            if (Callback_GetTutorialInfo_Event != null)
                                Callback_GetTutorialInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 13: {
                            if (Callback_UnlockTutorial_Event != null)
                                Callback_UnlockTutorial_Event(isSuccess, tab);
                            break;
                        }
                    case 14: {
                            if (Callback_PassTutorial_Event != null)
                                Callback_PassTutorial_Event(isSuccess, tab);
                            break;
                        }
                    case 15: {
                            if (Callback_AddCoinByJade_Event != null)
                                Callback_AddCoinByJade_Event(isSuccess, tab);
                            break;
                        }
                    case 16: {
                            if (Callback_GetBankInfo_Event != null)
                                Callback_GetBankInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 17: {
                            if (Callback_SelectNinja_Event != null)
                                Callback_SelectNinja_Event(isSuccess, tab);
                            break;
                        }
                    case 18: {
                            if (Callback_ChangeSword_Event != null)
                                Callback_ChangeSword_Event(isSuccess, tab);
                            break;
                        }
                    case 19: {
                            if (Callback_SelectDragon_Event != null)
                                Callback_SelectDragon_Event(isSuccess, tab);
                            break;
                        }
                    case 20: {
                            if (Callback_UnlockDragon_Event != null)
                                Callback_UnlockDragon_Event(isSuccess, tab);
                            break;
                        }
                    case 21: {
                            if (Callback_GetEverydayTaskInfo_Event != null)
                                Callback_GetEverydayTaskInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 22: {
                            if (Callback_SetNickname_Event != null)
                                Callback_SetNickname_Event(isSuccess, tab);
                            break;
                        }
                    case 23: {
                            if (Callback_GetCompetitorInfo_Event != null)
                                Callback_GetCompetitorInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 24: {
                            if (Callback_GetCompetitionStatus_Event != null)
                                Callback_GetCompetitionStatus_Event(isSuccess, tab);
                            break;
                        }
                    case 25: {
                            if (Callback_GetCurrentOnlineNoticeInfo_Event != null)
                                Callback_GetCurrentOnlineNoticeInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 26: {
                            if (Callback_GetVirtualRankInfo_Event != null)
                                Callback_GetVirtualRankInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 27: {
                            if (Callback_SetVirtualRankScore_Event != null)
                                Callback_SetVirtualRankScore_Event(isSuccess, tab);
                            break;
                        }
                    case 28: {
                            if (Callback_PassVirtualRank_Event != null)
                                Callback_PassVirtualRank_Event(isSuccess, tab);
                            break;
                        }
                    case 29: {
                            if (Callback_ReadCompetitionReward_Event != null)
                                Callback_ReadCompetitionReward_Event(isSuccess, tab);
                            break;
                        }
                    case 30: {
                            if (Callback_GetCompetitionReward_Event != null)
                                Callback_GetCompetitionReward_Event(isSuccess, tab);
                            break;
                        }
                    case 31: {
                            if (Callback_ExecSystemActivity_Event != null)
                                Callback_ExecSystemActivity_Event(isSuccess, tab);
                            break;
                        }
                    case 32: {
                            if (Callback_IniviteFriendToOurGame_Event != null)
                                Callback_IniviteFriendToOurGame_Event(isSuccess, tab);
                            break;
                        }
                    case 33: {
                            if (Callback_GetInvitedFriendId_Event != null)
                                Callback_GetInvitedFriendId_Event(isSuccess, tab);
                            break;
                        }
                    case 34: {
                            if (Callback_UpdateLogInfo_Event != null)
                                Callback_UpdateLogInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 35: {
                            if (Callback_SetLogActivation_Event != null)
                                Callback_SetLogActivation_Event(isSuccess, tab);
                            break;
                        }
                    case 36: {
                            if (Callback_SetLogLogin_Event != null)
                                Callback_SetLogLogin_Event(isSuccess, tab);
                            break;
                        }
                    case 37: {
                            if (Callback_SetLogLogout_Event != null)
                                Callback_SetLogLogout_Event(isSuccess, tab);
                            break;
                        }
                    case 38: {
                            if (Callback_CheckAccount_Event != null)
                                Callback_CheckAccount_Event(isSuccess, tab);
                            break;
                        }
                    case 39: {
                            if (Callback_SwitchAccount_Event != null)
                                Callback_SwitchAccount_Event(isSuccess, tab);
                            break;
                        }
                    case 40: {
                            if (Callback_CheckMaintenance_Event != null)
                                Callback_CheckMaintenance_Event(isSuccess, tab);
                            break;
                        }
                    case 41: {
                            if (Callback_GetActivationReward_Event != null)
                                Callback_GetActivationReward_Event(isSuccess, tab);
                            break;
                        }
                    case 42: {
                            if (Callback_SetRejectEnergyStatus_Event != null)
                                Callback_SetRejectEnergyStatus_Event(isSuccess, tab);
                            break;
                        }
                    case 43: {
                            if (Callback_GetLoginRecord_Event != null)
                                Callback_GetLoginRecord_Event(isSuccess, tab);
                            break;
                        }
                    case 44: {
                            if (Callback_TakeLoginReward_Event != null)
                                Callback_TakeLoginReward_Event(isSuccess, tab);
                            break;
                        }
                    case 45: {
                            if (Callback_GetStrangerToContinue_Event != null)
                                Callback_GetStrangerToContinue_Event(isSuccess, tab);
                            break;
                        }
                    case 46: {
                            if (Callback_ConfirmToMakeFriend_Event != null)
                                Callback_ConfirmToMakeFriend_Event(isSuccess, tab);
                            break;
                        }
                    case 47: {
                            if (Callback_CancelToMakeFriend_Event != null)
                                Callback_CancelToMakeFriend_Event(isSuccess, tab);
                            break;
                        }
                    case 48: {
                            if (Callback_RefreshAddFriendBonus_Event != null)
                                Callback_RefreshAddFriendBonus_Event(isSuccess, tab);
                            break;
                        }
                    case 49: {
                            if (Callback_GetVersionInfo_Event != null)
                                Callback_GetVersionInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 50: {
                            if (Callback_GetTitleMissionInfo_Event != null)
                                Callback_GetTitleMissionInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 51: {
                            if (Callback_InitTitleMission_Event != null)
                                Callback_InitTitleMission_Event(isSuccess, tab);
                            break;
                        }
                    case 52: {
                            if (Callback_UnlockTitleMission_Event != null)
                                Callback_UnlockTitleMission_Event(isSuccess, tab);
                            break;
                        }
                    case 53: {
                            if (Callback_PassTitleMission_Event != null)
                                Callback_PassTitleMission_Event(isSuccess, tab);
                            break;
                        }
                    case 54: {
                            if (Callback_TakeEverydayTaskReward_Event != null)
                                Callback_TakeEverydayTaskReward_Event(isSuccess, tab);
                            break;
                        }
                    // Ids 55 and 102 raise separate events, so a Callback_StartGame_Event
                    // subscriber is not called for responses tagged 102.
                    case 55: {
                            if (Callback_StartGame_Event != null)
                                Callback_StartGame_Event(isSuccess, tab);
                            break;
                        }
                    // Finish results are split across ids 56, 73, 81 and 90, each with its own
                    // event; code waiting on one of them is not called for the others.
                    case 56: {
                            if (Callback_FinishGame_Event != null)
                                Callback_FinishGame_Event(isSuccess, tab);
                            break;
                        }
                    case 57: {
                            if (Callback_OpenMiracleEgg_Event != null)
                                Callback_OpenMiracleEgg_Event(isSuccess, tab);
                            break;
                        }
                    case 58: {
                            if (Callback_BuySkillBalls_Event != null)
                                Callback_BuySkillBalls_Event(isSuccess, tab);
                            break;
                        }
                    case 59: {
                            if (Callback_RefreshTitleByFame_Event != null)
                                Callback_RefreshTitleByFame_Event(isSuccess, tab);
                            break;
                        }
                    case 60: {
                            if (Callback_TakeTitleExam_Event != null)
                                Callback_TakeTitleExam_Event(isSuccess, tab);
                            break;
                        }
                    case 61: {
                            if (Callback_FillHammer4SwordLevelUp_Event != null)
                                Callback_FillHammer4SwordLevelUp_Event(isSuccess, tab);
                            break;
                        }
                    case 62: {
                            if (Callback_FillEnergy4Running_Event != null)
                                Callback_FillEnergy4Running_Event(isSuccess, tab);
                            break;
                        }
                    case 63: {
                            if (Callback_OperateNinja_Event != null)
                                Callback_OperateNinja_Event(isSuccess, tab);
                            break;
                        }
                    case 64: {
                            if (Callback_OperateSword_Event != null)
                                Callback_OperateSword_Event(isSuccess, tab);
                            break;
                        }
                    case 65: {
                            if (Callback_PayContinueFee_Event != null)
                                Callback_PayContinueFee_Event(isSuccess, tab);
                            break;
                        }
                    case 66: {
                            if (Callback_UnlockArchimedes_Event != null)
                                Callback_UnlockArchimedes_Event(isSuccess, tab);
                            break;
                        }
                    case 67: {
                            if (Callback_SetUDIDInfo_Event != null)
                                Callback_SetUDIDInfo_Event(isSuccess, tab);
                            break;
                        }
                    // Separate from id 63, so a Callback_OperateNinja_Event subscriber never sees
                    // a response tagged 68.
                    case 68: {
                            if (Callback_OperateNinja2_Event != null)
                                Callback_OperateNinja2_Event(isSuccess, tab);
                            break;
                        }
                    case 69: {
                            if (Callback_GetAssetCardInfo_Event != null)
                                Callback_GetAssetCardInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 70: {
                            if (Callback_TakeAssetCardBonus_Event != null)
                                Callback_TakeAssetCardBonus_Event(isSuccess, tab);
                            break;
                        }
                    case 71: {
                            if (Callback_GetLinkInfo_Event != null)
                                Callback_GetLinkInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 72: {
                            if (Callback_Share2AppStoreAndReward_Event != null)
                                Callback_Share2AppStoreAndReward_Event(isSuccess, tab);
                            break;
                        }
                    // Second of the four finish ids; it raises Callback_FinishGame2_Event only.
                    case 73: {
                            if (Callback_FinishGame2_Event != null)
                                Callback_FinishGame2_Event(isSuccess, tab);
                            break;
                        }
                    case 74: {
                            if (Callback_ReadSystemActivity_Event != null)
                                Callback_ReadSystemActivity_Event(isSuccess, tab);
                            break;
                        }
                    case 75: {
                            if (Callback_TakeSystemActivityReward_Event != null)
                                Callback_TakeSystemActivityReward_Event(isSuccess, tab);
                            break;
                        }
                    case 76: {
                            if (Callback_GetDragonFeedInfo_Event != null)
                                Callback_GetDragonFeedInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 77: {
                            if (Callback_FeedDragon_Event != null)
                                Callback_FeedDragon_Event(isSuccess, tab);
                            break;
                        }
                    case 78: {
                            if (Callback_GetDragonFeedReward_Event != null)
                                Callback_GetDragonFeedReward_Event(isSuccess, tab);
                            break;
                        }
                    case 79: {
                            if (Callback_GetMedalInfo_Event != null)
                                Callback_GetMedalInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 80: {
                            if (Callback_GetServerInfo_Event != null)
                                Callback_GetServerInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 81: {
                            if (Callback_FinishGame3_Event != null)
                                Callback_FinishGame3_Event(isSuccess, tab);
                            break;
                        }
                    case 82: {
                            if (Callback_GetPlayerDomainInfo_Event != null)
                                Callback_GetPlayerDomainInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 83: {
                            if (Callback_SetPlayerDomainInfo_Event != null)
                                Callback_SetPlayerDomainInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 84: {
                            if (Callback_GetPlayerDomainRankList_Event != null)
                                Callback_GetPlayerDomainRankList_Event(isSuccess, tab);
                            break;
                        }
                    case 85: {
                            if (Callback_GetPlayerDomainRank_Event != null)
                                Callback_GetPlayerDomainRank_Event(isSuccess, tab);
                            break;
                        }
                    case 86: {
                            if (Callback_GetBestPlayers_Event != null)
                                Callback_GetBestPlayers_Event(isSuccess, tab);
                            break;
                        }
                    case 87: {
                            if (Callback_GetPlayerDomainRankStatus_Event != null)
                                Callback_GetPlayerDomainRankStatus_Event(isSuccess, tab);
                            break;
                        }
                    case 88: {
                            if (Callback_Share2SocialPlatform_Event != null)
                                Callback_Share2SocialPlatform_Event(isSuccess, tab);
                            break;
                        }
                    case 89: {
                            if (Callback_UnlockNinja_Event != null)
                                Callback_UnlockNinja_Event(isSuccess, tab);
                            break;
                        }
                    case 90: {
                            if (Callback_FinishGame4_Event != null)
                                Callback_FinishGame4_Event(isSuccess, tab);
                            break;
                        }
                    case 91: {
                            if (Callback_GetNinjaSkinInfo_Event != null)
                                Callback_GetNinjaSkinInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 92: {
                            if (Callback_UnlockNinjaSkin_Event != null)
                                Callback_UnlockNinjaSkin_Event(isSuccess, tab);
                            break;
                        }
                    case 93: {
                            if (Callback_PutOnNinjaSkin_Event != null)
                                Callback_PutOnNinjaSkin_Event(isSuccess, tab);
                            break;
                        }
                    case 94: {
                            if (Callback_GetShopPackage_Event != null)
                                Callback_GetShopPackage_Event(isSuccess, tab);
                            break;
                        }
                    case 95: {
                            if (Callback_BuyShopPackageByJade_Event != null)
                                Callback_BuyShopPackageByJade_Event(isSuccess, tab);
                            break;
                        }
                    case 96: {
                            if (Callback_OperateDragon_Event != null)
                                Callback_OperateDragon_Event(isSuccess, tab);
                            break;
                        }
                    case 97: {
                            if (Callback_TakeUpgradeBenifit_Event != null)
                                Callback_TakeUpgradeBenifit_Event(isSuccess, tab);
                            break;
                        }
                    case 98: {
                            if (Callback_GetAllPvpWaitingInfo_Event != null)
                                Callback_GetAllPvpWaitingInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 99: {
                            if (Callback_GetOnePvpWaitingInfo_Event != null)
                                Callback_GetOnePvpWaitingInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 100: {
                            if (Callback_GetReadyPvpInfo_Event != null)
                                Callback_GetReadyPvpInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 101: {
                            if (Callback_MakeBillOfPvp_Event != null)
                                Callback_MakeBillOfPvp_Event(isSuccess, tab);
                            break;
                        }
                    case 102: {
                            if (Callback_StartGame2_Event != null)
                                Callback_StartGame2_Event(isSuccess, tab);
                            break;
                        }
                    case 103: {
                            if (Callback_PatchedDealMsg_Event != null)
                                Callback_PatchedDealMsg_Event(isSuccess, tab);
                            break;
                        }
                    case 104: {
                            if (Callback_GetGameItemList_Event != null)
                                Callback_GetGameItemList_Event(isSuccess, tab);
                            break;
                        }
                    case 105: {
                            if (Callback_GetWeaponList_Event != null)
                                Callback_GetWeaponList_Event(isSuccess, tab);
                            break;
                        }
                    case 106: {
                            if (Callback_StrengthenWeapon_Event != null)
                                Callback_StrengthenWeapon_Event(isSuccess, tab);
                            break;
                        }
                    case 107: {
                            if (Callback_EvolveWeapon_Event != null)
                                Callback_EvolveWeapon_Event(isSuccess, tab);
                            break;
                        }
                    case 108: {
                            if (Callback_SelectWeapon_Event != null)
                                Callback_SelectWeapon_Event(isSuccess, tab);
                            break;
                        }
                    case 109: {
                            if (Callback_GetPlayerDetailInfo_Event != null)
                                Callback_GetPlayerDetailInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 110: {
                            if (Callback_GoodLuckWithFish_Event != null)
                                Callback_GoodLuckWithFish_Event(isSuccess, tab);
                            break;
                        }
                    case 111: {
                            if (Callback_GoodLuckMultiplyTenWithFish_Event != null)
                                Callback_GoodLuckMultiplyTenWithFish_Event(isSuccess, tab);
                            break;
                        }
                    case 112: {
                            if (Callback_GoodLuckWithCoin_Event != null)
                                Callback_GoodLuckWithCoin_Event(isSuccess, tab);
                            break;
                        }
                    case 113: {
                            if (Callback_GoodLuckWithJade_Event != null)
                                Callback_GoodLuckWithJade_Event(isSuccess, tab);
                            break;
                        }
                    case 114: {
                            if (Callback_GoodLuckMultiplyTenWithJade_Event != null)
                                Callback_GoodLuckMultiplyTenWithJade_Event(isSuccess, tab);
                            break;
                        }
                    // Ids 115 and 116 have counterparts 602 and 603 with their own events, and
                    // each response reaches only the event for its exact id.
                    case 115: {
                            if (Callback_GetExchangableItemList_Event != null)
                                Callback_GetExchangableItemList_Event(isSuccess, tab);
                            break;
                        }
                    case 116: {
                            if (Callback_ExchangeItemByFish_Event != null)
                                Callback_ExchangeItemByFish_Event(isSuccess, tab);
                            break;
                        }
                    case 117: {
                            if (Callback_BuyFish_Event != null)
                                Callback_BuyFish_Event(isSuccess, tab);
                            break;
                        }
                    case 118: {
                            if (Callback_GetBuyJadeBonus_Event != null)
                                Callback_GetBuyJadeBonus_Event(isSuccess, tab);
                            break;
                        }
                    case 119: {
                            if (Callback_TakeBuyJadeBonus_Event != null)
                                Callback_TakeBuyJadeBonus_Event(isSuccess, tab);
                            break;
                        }
                    case 120: {
                            if (Callback_GetGoodLuckStatus_Event != null)
                                Callback_GetGoodLuckStatus_Event(isSuccess, tab);
                            break;
                        }
                    case 121: {
                            if (Callback_BuyShopPackageByCash_Event != null)
                                Callback_BuyShopPackageByCash_Event(isSuccess, tab);
                            break;
                        }
                    case 122: {
                            if (Callback_GetEnergyInfo_Event != null)
                                Callback_GetEnergyInfo_Event(isSuccess, tab);
                            break;
                        }
                    // Raises its own event, distinct from id 121's, so subscribers to one of the
                    // pair are not called for the other.
                    case 123: {
                            if (Callback_BuyShopPackageByCash_ForCheckOnly_Event != null)
                                Callback_BuyShopPackageByCash_ForCheckOnly_Event(isSuccess, tab);
                            break;
                        }
                    // Ids jump from 123 to 501. Any id between the blocks, such as 124 or 507,
                    // hits the default branch.
                    case 501: {
                            if (Callback_AddJade_Event != null)
                                Callback_AddJade_Event(isSuccess, tab);
                            break;
                        }
                    case 502: {
                            if (Callback_BuyResurrection_Event != null)
                                Callback_BuyResurrection_Event(isSuccess, tab);
                            break;
                        }
                    case 503: {
                            if (Callback_CheckAccountExist_Event != null)
                                Callback_CheckAccountExist_Event(isSuccess, tab);
                            break;
                        }
                    case 504: {
                            if (Callback_FlagAccount_Event != null)
                                Callback_FlagAccount_Event(isSuccess, tab);
                            break;
                        }
                    case 505: {
                            if (Callback_GooglePlusLogin_Event != null)
                                Callback_GooglePlusLogin_Event(isSuccess, tab);
                            break;
                        }
                    case 506: {
                            if (Callback_GooglePlusLinkAccount_Event != null)
                                Callback_GooglePlusLinkAccount_Event(isSuccess, tab);
                            break;
                        }
                    // Block of ids 600 to 603, separate from the lower-numbered ids whose event
                    // names they share apart from the prefix.
                    case 600: {
                            if (Callback_CT_GetNinjaInfo_Event != null)
                                Callback_CT_GetNinjaInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 601: {
                            if (Callback_CT_GetDragonInfo_Event != null)
                                Callback_CT_GetDragonInfo_Event(isSuccess, tab);
                            break;
                        }
                    case 602: {
                            if (Callback_CT_GetExchangableItemList_Event != null)
                                Callback_CT_GetExchangableItemList_Event(isSuccess, tab);
                            break;
                        }
                    case 603: {
                            if (Callback_CT_ExchangeItemByFish_Event != null)
                                Callback_CT_ExchangeItemByFish_Event(isSuccess, tab);
                            break;
                        }
                    // Single id far above the other blocks; its event is declared near the top of
                    // the event list.
                    case 10000: {
                            if (Callback_ApplyForPvp_Event != null)
                                Callback_ApplyForPvp_Event(isSuccess, tab);
                            break;
                        }
                    // Both 20000 and 20001 fall through to one event, so a subscriber that must
                    // tell them apart has to read tab.FuncId itself.
                    case 20000:
                    case 20001: {
                            if (Callback_SDKLogin_Event != null)
                                Callback_SDKLogin_Event(isSuccess, tab);
                            break;
                        }
                    // Unknown ids are dropped without a log; only the metrics text stored earlier
                    // records that they arrived.
                    default: {
                            break;
                        }
                }
            }
            catch (Exception e) {
                // Including funcID tells which event's subscriber threw, which the exception text
                // alone may not show.
                Debug.LogError("CallbackEntry_Exception:" + funcID.ToString() + "_" + e.Message + "_" + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Entry point for responses, callable from any thread, since the queue and flag are touched
    /// only under the lock. The table is not inspected here. A null table is queued as is, and the
    /// Update that dequeues it ends that frame without dispatch while the flag stays set.
    /// </summary>
    public void CallbackFromServer(Table tab) {
        lock (mSyncRootBackQueue) {
            mEventQueue.Enqueue(tab);
            // Set on every call even when already true, and inside the same lock as the enqueue,
            // so Update cannot clear it while this table sits in the queue.
            isCheckingMyCallBack = true;
        }
    }

    #region CallbackDelegate
    /// <summary>
    /// Signature of every response event: the success flag derived from the table's Signal, plus
    /// the whole table, from which subscribers read FuncId and the payload. False comes only from a
    /// BadRequest signal, since other non-Normal signals never reach a subscriber.
    /// </summary>
    public delegate void CallbackDelegate(bool isSuccess, Table tab);
    /// <summary>
    /// Raised from Update with the latest connection state and tied to no table. Its delegate type
    /// is ClientAssistant's and is invoked with a single bool.
    /// </summary>
    public event ClientAssistant.OnConnectStatusChanged NetStatusChangedEvent = null;
    /// <summary>
    /// Each event below is a field-like event that starts with no subscribers, and its trailing
    /// number is the FuncId that raises it in Update. The declarations are not in id order, so find
    /// an event by that number rather than by position.
    /// </summary>
    public event CallbackDelegate Callback_ApplyForPvp_Event = null;//10000
    /// <summary>
    /// The only event shared by two ids.
    /// </summary>
    public event CallbackDelegate Callback_SDKLogin_Event = null;//20000, 20001
    /// <summary>
    /// Declared apart from the rest of its block; ids 502 to 506 follow id 123 further down.
    /// </summary>
    public event CallbackDelegate Callback_AddJade_Event = null;//501
    public event CallbackDelegate Callback_PlayerLogin_Event = null;//1
    public event CallbackDelegate Callback_InitSystem_Event = null;//2
    public event CallbackDelegate Callback_GetFriendInfo_Event = null;//3
    public event CallbackDelegate Callback_AddFriendWithSocialNetwork_Event = null;//4
    public event CallbackDelegate Callback_AddFriendWithID_Event = null;//5
    public event CallbackDelegate Callback_DelFriend_Event = null;//6
    public event CallbackDelegate Callback_GiveEnergy_Event = null;//7
    public event CallbackDelegate Callback_HintWhenEnergyFull_Event = null;//8
    public event CallbackDelegate Callback_ReadMessage_Event = null;//9
    public event CallbackDelegate Callback_ExecMessage_Event = null;//10
    public event CallbackDelegate Callback_ExecAllMessages_Event = null;//11
    public event CallbackDelegate Callback_GetTutorialInfo_Event = null;//12
    public event CallbackDelegate Callback_UnlockTutorial_Event = null;//13
    public event CallbackDelegate Callback_PassTutorial_Event = null;//14
    public event CallbackDelegate Callback_AddCoinByJade_Event = null;//15
    public event CallbackDelegate Callback_GetBankInfo_Event = null;//16
    public event CallbackDelegate Callback_SelectNinja_Event = null;//17
    public event CallbackDelegate Callback_ChangeSword_Event = null;//18
    public event CallbackDelegate Callback_SelectDragon_Event = null;//19
    public event CallbackDelegate Callback_UnlockDragon_Event = null;//20
    public event CallbackDelegate Callback_GetEverydayTaskInfo_Event = null;//21
    public event CallbackDelegate Callback_SetNickname_Event = null;//22
    public event CallbackDelegate Callback_GetCompetitorInfo_Event = null;//23
    public event CallbackDelegate Callback_GetCompetitionStatus_Event = null;//24
    public event CallbackDelegate Callback_GetCurrentOnlineNoticeInfo_Event = null;//25
    public event CallbackDelegate Callback_GetVirtualRankInfo_Event = null;//26
    public event CallbackDelegate Callback_SetVirtualRankScore_Event = null;//27
    public event CallbackDelegate Callback_PassVirtualRank_Event = null;//28
    public event CallbackDelegate Callback_ReadCompetitionReward_Event = null;//29
    public event CallbackDelegate Callback_GetCompetitionReward_Event = null;//30
    public event CallbackDelegate Callback_ExecSystemActivity_Event = null;//31
    /// <summary>
    /// Raised for id 32 only; the name is used as declared, and subscribers must match it exactly.
    /// </summary>
    public event CallbackDelegate Callback_IniviteFriendToOurGame_Event = null;//32
    public event CallbackDelegate Callback_GetInvitedFriendId_Event = null;//33
    public event CallbackDelegate Callback_UpdateLogInfo_Event = null;//34
    public event CallbackDelegate Callback_SetLogActivation_Event = null;//35
    public event CallbackDelegate Callback_SetLogLogin_Event = null;//36
    public event CallbackDelegate Callback_SetLogLogout_Event = null;//37
    public event CallbackDelegate Callback_CheckAccount_Event = null;//38
    public event CallbackDelegate Callback_SwitchAccount_Event = null;//39
    public event CallbackDelegate Callback_CheckMaintenance_Event = null;//40
    public event CallbackDelegate Callback_GetActivationReward_Event = null;//41
    public event CallbackDelegate Callback_SetRejectEnergyStatus_Event = null;//42
    public event CallbackDelegate Callback_GetLoginRecord_Event = null;//43
    public event CallbackDelegate Callback_TakeLoginReward_Event = null;//44
    public event CallbackDelegate Callback_GetStrangerToContinue_Event = null;//45
    public event CallbackDelegate Callback_ConfirmToMakeFriend_Event = null;//46
    public event CallbackDelegate Callback_CancelToMakeFriend_Event = null;//47
    public event CallbackDelegate Callback_RefreshAddFriendBonus_Event = null;//48
    public event CallbackDelegate Callback_GetVersionInfo_Event = null;//49
    public event CallbackDelegate Callback_GetTitleMissionInfo_Event = null;//50
    public event CallbackDelegate Callback_InitTitleMission_Event = null;//51
    public event CallbackDelegate Callback_UnlockTitleMission_Event = null;//52
    public event CallbackDelegate Callback_PassTitleMission_Event = null;//53
    public event CallbackDelegate Callback_TakeEverydayTaskReward_Event = null;//54
    public event CallbackDelegate Callback_StartGame_Event = null;//55
    /// <summary>
    /// First of the four finish events; see also 73, 81 and 90.
    /// </summary>
    public event CallbackDelegate Callback_FinishGame_Event = null;//56
    public event CallbackDelegate Callback_OpenMiracleEgg_Event = null;//57
    public event CallbackDelegate Callback_BuySkillBalls_Event = null;//58
    public event CallbackDelegate Callback_RefreshTitleByFame_Event = null;//59
    public event CallbackDelegate Callback_TakeTitleExam_Event = null;//60
    public event CallbackDelegate Callback_FillHammer4SwordLevelUp_Event = null;//61
    public event CallbackDelegate Callback_FillEnergy4Running_Event = null;//62
    public event CallbackDelegate Callback_OperateNinja_Event = null;//63
    public event CallbackDelegate Callback_OperateSword_Event = null;//64
    public event CallbackDelegate Callback_PayContinueFee_Event = null;//65
    public event CallbackDelegate Callback_UnlockArchimedes_Event = null;//66
    public event CallbackDelegate Callback_SetUDIDInfo_Event = null;//67
    public event CallbackDelegate Callback_OperateNinja2_Event = null;//68
    public event CallbackDelegate Callback_GetAssetCardInfo_Event = null;//69
    public event CallbackDelegate Callback_TakeAssetCardBonus_Event = null;//70
    public event CallbackDelegate Callback_GetLinkInfo_Event = null;//71
    public event CallbackDelegate Callback_Share2AppStoreAndReward_Event = null;//72
    public event CallbackDelegate Callback_FinishGame2_Event = null;//73
    public event CallbackDelegate Callback_ReadSystemActivity_Event = null;//74
    public event CallbackDelegate Callback_TakeSystemActivityReward_Event = null;//75
    public event CallbackDelegate Callback_GetDragonFeedInfo_Event = null;//76
    public event CallbackDelegate Callback_FeedDragon_Event = null;//77
    public event CallbackDelegate Callback_GetDragonFeedReward_Event = null;//78
    public event CallbackDelegate Callback_GetMedalInfo_Event = null;//79
    public event CallbackDelegate Callback_GetServerInfo_Event = null;//80
    /// <summary>
    /// Third finish event, raised only for id 81.
    /// </summary>
    public event CallbackDelegate Callback_FinishGame3_Event = null;//81
    public event CallbackDelegate Callback_GetPlayerDomainInfo_Event = null;//82
    public event CallbackDelegate Callback_SetPlayerDomainInfo_Event = null;//83
    public event CallbackDelegate Callback_GetPlayerDomainRankList_Event = null;//84
    public event CallbackDelegate Callback_GetPlayerDomainRank_Event = null;//85
    public event CallbackDelegate Callback_GetBestPlayers_Event = null;//86
    public event CallbackDelegate Callback_GetPlayerDomainRankStatus_Event = null;//87
    public event CallbackDelegate Callback_Share2SocialPlatform_Event = null;//88
    public event CallbackDelegate Callback_UnlockNinja_Event = null;//89
    public event CallbackDelegate Callback_FinishGame4_Event = null;//90
    public event CallbackDelegate Callback_GetNinjaSkinInfo_Event = null;//91
    public event CallbackDelegate Callback_UnlockNinjaSkin_Event = null;//92
    public event CallbackDelegate Callback_PutOnNinjaSkin_Event = null;//93
    public event CallbackDelegate Callback_GetShopPackage_Event = null;//94
    public event CallbackDelegate Callback_BuyShopPackageByJade_Event = null;//95
    public event CallbackDelegate Callback_OperateDragon_Event = null;//96
    public event CallbackDelegate Callback_TakeUpgradeBenifit_Event = null;//97
    public event CallbackDelegate Callback_GetAllPvpWaitingInfo_Event = null;//98
    public event CallbackDelegate Callback_GetOnePvpWaitingInfo_Event = null;//99
    public event CallbackDelegate Callback_GetReadyPvpInfo_Event = null;//100
    public event CallbackDelegate Callback_MakeBillOfPvp_Event = null;//101
    public event CallbackDelegate Callback_StartGame2_Event = null;//102
    public event CallbackDelegate Callback_PatchedDealMsg_Event = null;//103
    public event CallbackDelegate Callback_GetGameItemList_Event = null;//104
    public event CallbackDelegate Callback_GetWeaponList_Event = null;//105
    public event CallbackDelegate Callback_StrengthenWeapon_Event = null;//106
    public event CallbackDelegate Callback_EvolveWeapon_Event = null;//107
    public event CallbackDelegate Callback_SelectWeapon_Event = null;//108
    public event CallbackDelegate Callback_GetPlayerDetailInfo_Event = null;//109
    public event CallbackDelegate Callback_GoodLuckWithFish_Event = null;//110
    public event CallbackDelegate Callback_GoodLuckMultiplyTenWithFish_Event = null;//111
    public event CallbackDelegate Callback_GoodLuckWithCoin_Event = null;//112
    public event CallbackDelegate Callback_GoodLuckWithJade_Event = null;//113
    public event CallbackDelegate Callback_GoodLuckMultiplyTenWithJade_Event = null;//114
    public event CallbackDelegate Callback_GetExchangableItemList_Event = null;//115
    public event CallbackDelegate Callback_ExchangeItemByFish_Event = null;//116
    public event CallbackDelegate Callback_BuyFish_Event = null;//117
    public event CallbackDelegate Callback_GetBuyJadeBonus_Event = null;//118
    public event CallbackDelegate Callback_TakeBuyJadeBonus_Event = null;//119
    public event CallbackDelegate Callback_GetGoodLuckStatus_Event = null;//120
    public event CallbackDelegate Callback_BuyShopPackageByCash_Event = null;//121
    public event CallbackDelegate Callback_GetEnergyInfo_Event = null;//122
    /// <summary>
    /// Last of the contiguous 1 to 123 block.
    /// </summary>
    public event CallbackDelegate Callback_BuyShopPackageByCash_ForCheckOnly_Event = null;//123
    /// <summary>
    /// The 500 block continues here with 502 to 506.
    /// </summary>
    public event CallbackDelegate Callback_BuyResurrection_Event = null;//502
    public event CallbackDelegate Callback_CheckAccountExist_Event = null;//503
    public event CallbackDelegate Callback_FlagAccount_Event = null;//504
    public event CallbackDelegate Callback_GooglePlusLogin_Event = null;//505
    public event CallbackDelegate Callback_GooglePlusLinkAccount_Event = null;//506
    /// <summary>
    /// Ids 600 to 603 follow, each distinct from the lower id with the same name apart from the
    /// prefix.
    /// </summary>
    public event CallbackDelegate Callback_CT_GetNinjaInfo_Event = null;//600
    public event CallbackDelegate Callback_CT_GetDragonInfo_Event = null;//601
    public event CallbackDelegate Callback_CT_GetExchangableItemList_Event = null;//602
    /// <summary>
    /// Last declared event; any case added to Update's switch needs a matching declaration in this
    /// region.
    /// </summary>
    public event CallbackDelegate Callback_CT_ExchangeItemByFish_Event = null;//603
    #endregion
}
