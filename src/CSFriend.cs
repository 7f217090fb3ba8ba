/*
 * Drives one row of a Unity friend list, drawing a friend's or the local player's rank, name,
 * score, level, title, profile icon and energy-gift state from the FriendProperty held in
 * mDataHold. SetContent binds the row and may start an asynchronous icon download, whose handler
 * is detached through mIconRelease when the row is rebound or the icon arrives. RefeshItemContent
 * redraws through UpdateView, which skips most work when the same data object is shown again, and
 * Update polls every 30th frame to refresh the gift countdown. Tapping the friend button fetches
 * detail data over the network, reconnecting first if needed, and parses it into CharDetails
 * before CSNinja is told the row index. Tapping the send button either acts on the player's own
 * energy-rejection setting or gives energy to a friend.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class CSFriend : CCListItem
{
	// ===========================================

	public SpriteText STName;
	public SpriteText STRank;
	public CSReuseablePicture		PSHead;			//yixin head image texture

	// ===========================================

	public UIButton btnFriend;

	public UIButton btnSend;

	//-----------------------------------------------------------
	//-----------------------------------------------------------

	public UnityEngine.Transform TrMeHint;

	public UnityEngine.Transform TrYourTitle;

	public TitleName title;
	 
	public SpriteText STTimeLeft;

	public UnityEngine.Transform[] TrSendState;

	public PackedSprite PSGoodRank;

	public CCNumericSprite STScore;

	public UnityEngine.Transform TrYixinHead;

	public UnityEngine.Transform TrCoolDown;

	public SpriteText STNinjaLv;

	// ==========================================
	//friend's information;
	uint FriendNinjaLv = 1;	
	uint FriendNinjaIndex = 0;
	uint FriendWeaponId = 501;
	uint FriendWeaponLv = 1;
	int FriendWeaponPlus = 0;
	int FriendWeaponRank = 1;

	/// <summary>
	/// Last FriendProperty fully drawn by UpdateView, compared by reference so that redrawing the
	/// same object takes the short path.
	/// </summary>
	protected CSGlobalData.FriendProperty mLastData;

	/// <summary>
	/// Non-null while an icon download is pending for this row; it unsubscribes from the friend
	/// captured when the handler was added, and passing true also marks that friend's icon as
	/// fetched.
	/// </summary>
	private Action<bool> mIconRelease;
	// ==========================================
	/// <summary>
	/// 数据刷新;
	/// </summary>
	/// <param name="content"></param>
	/// <param name="dataIdx"></param>
	public override void SetContent (object content,int dataIdx)
	{
		base.SetContent (content , dataIdx);
		// Any earlier subscription is released with false before the new data is used, so a reused
		// row stops listening for the previous friend's icon and does not mark it as fetched.
		if (null != mIconRelease) {
			mIconRelease (false);
			mIconRelease = null;
		}
        
		//显示Youxin头像;
		CSGlobalData.FriendProperty fpp = mDataHold as CSGlobalData.FriendProperty;
		if (null == fpp) {
			return;
		}
		// The player's own row returns here; its icon is taken from PlayerInfo in UpdateView
		// instead.
		if (fpp.id == PublicHolder.Instance.GlobalData.myId) {
			return;
		}

		if (null != PublishChannelHandler.Singleton) {
			if (null != PublishChannelHandler.Singleton.InGameFriends) {
				if (PublishChannelHandler.Singleton.InGameFriends.ContainsKey (fpp.SnID)) {
					// Icons are cached on the InGameFriends entry keyed by SnID; IsGetIcon true
					// means an earlier download finished, so ProfileTex is shown directly, or the
					// head is hidden if it is null.
					if (PublishChannelHandler.Singleton.InGameFriends [fpp.SnID].IsGetIcon == true) {
						if (null != PublishChannelHandler.Singleton.InGameFriends [fpp.SnID].ProfileTex) {
							TrYixinHead.GetComponent<Renderer> ().enabled = true;
							TrYixinHead.GetComponent<Renderer> ().material.mainTexture = PublishChannelHandler.Singleton.InGameFriends [fpp.SnID].ProfileTex;
						}else{
							TrYixinHead.GetComponent<Renderer> ().enabled = false;
						}
					} else {
						//获取好友头像;
						TrYixinHead.GetComponent<Renderer> ().enabled = false;

						var guy = PublishChannelHandler.Singleton.InGameFriends [fpp.SnID];
						// The head stays hidden until OnYixinIconRetrievedOver fires; the handler
						// is added before the 64 by 64 retrieval starts.
						guy.OnIconRetrived += OnYixinIconRetrievedOver;
						mIconRelease = (bool done) => {
							guy.OnIconRetrived -= OnYixinIconRetrievedOver;
							if (done) {
								guy.IsGetIcon = true;
							}
						};
						PublishChannelHandler.Singleton.StartRetriveGuyProfileIcon (PublishChannelHandler.Singleton.InGameFriends [fpp.SnID], 64 , 64);
					}
				} else {
					TrYixinHead.GetComponent<Renderer> ().enabled = false;
				}
			} else {
				TrYixinHead.GetComponent<Renderer> ().enabled = false;
			}
		}else{
			TrYixinHead.GetComponent<Renderer> ().enabled = false;
		}
	}

	private void OnYixinIconRetrievedOver(UnityEngine.Texture2D icon)
	{
		// A null mIconRelease means the row was rebound or this download was already handled, so a
		// late callback changes nothing.
		if (null == mIconRelease) {
			return;
		}
		if (null != icon) {
			TrYixinHead.GetComponent<Renderer> ().enabled = true;
			TrYixinHead.GetComponent<Renderer> ().material.mainTexture = icon;
		} else {
			TrYixinHead.GetComponent<Renderer> ().enabled = false;	
		}

		CSGlobalData.FriendProperty fpp = mDataHold as CSGlobalData.FriendProperty;
		if (null == fpp) {
			return;
		}
		// The handler is removed and the icon is marked as fetched, so the next SetContent uses
		// the cached ProfileTex instead of downloading again. This step uses the friend captured
		// when the handler was added.
		mIconRelease (true);
		mIconRelease = null;
	}

	/// <summary>
	/// 刷新内容;
	/// </summary>
	public override void RefeshItemContent ()
	{
		UpdateView ();
	}

	// ==========================================
	void Update () {
		// Refreshes the gift state once every 30 frames rather than every frame; at 60 frames per
		// second that is twice a second.
		if (Time.frameCount % 30 == 0) {
			UpdateSendState ();
		}
	}

	// ==========================================
	void UpdateSendState ()
	{
		if (null != FriendProperty) {
			if (FriendProperty.id == PublicHolder.Instance.GlobalData.myId) {
				if (false == PublicHolder.Instance.GlobalData.isRejectReceiveEnergy) 
				{
					//显示可拒绝接受耐力;
					ShowSendState (3);
				} else {
					//显示可接受能力;
					ShowSendState (4);
				}
			} else {
				//其他玩家;
				if (true == FriendProperty.IsRejectReceiveEnergy) 
				{
					//不显示时间;
					STTimeLeft.Text = string.Empty;
					//显示屏蔽的状态;
					ShowSendState (2);
				} else {
					// Time left until the next gift is allowed. For 1 h 5 min 3 s the text is
					// "01:05:03"; for 4 min 9 s it drops the hours and shows "04:09". Zero or
					// negative ticks mean a gift can be sent now.
					TimeSpan t = FriendProperty.nextGiveEnergy - PublicHolder.Instance.GlobalData.ServerTime;
					if (t.Ticks > 0) {
						//显示倒计时;
						ShowSendState (1);
						if (t.Hours > 0) {
							STTimeLeft.Text = t.Hours.ToString ().PadLeft (2, '0') + ":" + t.Minutes.ToString ().PadLeft (2, '0') + ":" + t.Seconds.ToString ().PadLeft (2, '0');
						} else {
							STTimeLeft.Text = t.Minutes.ToString ().PadLeft (2, '0') + ":" + t.Seconds.ToString ().PadLeft (2 , '0');
						}
					} else {
						//显示名片下次道具赠送状态;
						ShowSendState (0);
						STTimeLeft.Text = string.Empty;
					}
				}
			}		
		}
	}

	/// <summary>
	/// 刷新详情;
	/// </summary>
	public void UpdateView ()
	{
		CSGlobalData.FriendProperty fpp = mDataHold as CSGlobalData.FriendProperty;
		if (null == fpp) {
			return;
		}
		// Same object as the last draw: only the own row refreshes ninja level, head animation and
		// send state, since those come from global data that can change without a new
		// FriendProperty; friend rows return without redrawing.
		if (mLastData == fpp && null != mLastData ) {
			if (fpp.id == PublicHolder.Instance.GlobalData.myId) {
				STNinjaLv.Text = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString ();
				PSHead.DoAnim (PublicHolder.Instance.GlobalData.ninjaInUse.Suffix, false);

				UpdateSendState ();
			} 
			return;
		}
		// The cooldown overlay is hidden by zero scale when the friend can be used for continue,
		// and always on the player's own row.
		if ((fpp.isCanBeUseForContinue ||
			fpp.id == PublicHolder.Instance.GlobalData.myId )) {
			TrCoolDown.localScale = Vector3.zero;
		} else {
			//不能使用该好友道具;
			TrCoolDown.localScale = Vector3.one;
		}

		// Recorded before the rest of the draw so the next call with this object takes the short
		// path above.
		mLastData = fpp;

		UpdateSendState ();

		btnFriend.SetInputDelegate (ClickFriendBtn);

		btnSend.SetInputDelegate (ClickSendEnergyBtn);

		if (fpp.id == PublicHolder.Instance.GlobalData.myId) {
			//更新玩家的头衔;
			if (PublishChannelHandler.Singleton.PlayerInfo != null) {
				if (null != PublishChannelHandler.Singleton.PlayerInfo.ProfileTex) {
					TrYixinHead.GetComponent<Renderer> ().enabled = true;
					TrYixinHead.GetComponent<Renderer> ().material.mainTexture = PublishChannelHandler.Singleton.PlayerInfo.ProfileTex;
				}else{
					TrYixinHead.GetComponent<Renderer> ().enabled = false;
				}
			}else{
				TrYixinHead.GetComponent<Renderer> ().enabled = false;
			}

			TrYourTitle.GetComponent<CSTitleControl>().ShowTitle (PublicHolder.Instance.GlobalData.Title.Title ,PublicHolder.Instance.GlobalData.bSpecialTitle, true);

			// Own row: the hint marker is shown, the rank uses a white size 25 font and the score
			// is the best score. Friend rows below use a black size 20 font and the weekly high
			// score.
			TrMeHint.localScale = Vector3.one;
			STRank.FontColor = Color.white;
			STRank.FontSize = 25;
			STScore.Text = PublicHolder.Instance.GlobalData.myBestScore.ToString ();
			STTimeLeft.Text = string.Empty;
			//更新忍者等级;
    		STNinjaLv.Text = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString ();
			PSHead.DoAnim (PublicHolder.Instance.GlobalData.ninjaInUse.Suffix, false);
		}else{
			TrYourTitle.GetComponent<CSTitleControl>().ShowTitle (fpp.title ,fpp.bSpecialTitleTag, true);
			TrMeHint.localScale = Vector3.zero;

			STRank.FontColor = Color.black;
			STScore.Text = fpp.thisWeekHighScore.ToString ();
			STRank.FontSize = 20;
			STNinjaLv.Text = fpp.NinjaLevel.ToString ();
			PSHead.DoAnim (fpp.Suffix, false);
		}

		//更新排行榜;
		int RankIdx = fpp.Idx + 1;
		if (RankIdx <= 3) {
			PSGoodRank.transform.localScale = Vector3.one;
			PSGoodRank.DoAnim (RankIdx - 1);
			STRank.Text = string.Empty;
		} else {
			PSGoodRank.transform.localScale = Vector3.zero;
			STRank.Text = RankIdx.ToString ();
		}

		//更新昵称;8个字母;
		if (fpp.nickname.Length <= 8) {
			STName.Text = fpp.nickname;
		} else {
			STName.Text = fpp.nickname.Substring (0, 8) + "...";
		}
	}

	// Friend whose details were tapped; the reconnect and the reply may come after the row is reused.
	CSGlobalData.FriendProperty mPendingFriend;

	/// <summary>
	/// 点击好友上忍者;
	/// </summary>
	/// <param name="ptr"></param>
	private void ClickFriendBtn (ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			PublicHolder.Instance.GlobalData.Logger (" click friend btn ", false);
			if (null != FriendProperty) {
				// Details are cached on CharDetails after the first fetch, so later taps go
				// straight to CSNinja without a network call.
				if (null == FriendProperty.CharDetails) {
					mPendingFriend = FriendProperty;
                    // When HeartBeat returns false, ClickFriendBtnEntry is attached to the network
                    // status event (removed first so it is attached only once), queued packages
                    // are cleared and EnableServer(false) is called; the request continues when
                    // that event fires.
                    if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
					{
                        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.ClickFriendBtnEntry;
                        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.ClickFriendBtnEntry;
						CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
						PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
						PublicHolder.Instance.GlobalData.EnableServer(false);
					}else{
						ClickFriendBtnEntry(true);
					}
				} else {
					CSNinja.singleNinja.ClickFriendBtn (FriendProperty.Idx, false);
				}
			}
		}
	}

    private void ClickFriendBtnEntry(bool isSuccess)
    {
		// The wait circle is hidden and the handler detached on either outcome; only success
		// attaches the detail reply handler and requests details for mPendingFriend, which stays
		// set even if the row has since been rebound.
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.ClickFriendBtnEntry;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= this.OnClickFriendBtn;
            PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event += this.OnClickFriendBtn;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.GetPlayerDetailInfo(mPendingFriend.id, true);
		}
    }

	private void OnClickFriendBtn(bool isSuccess, DataFormat.Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= this.OnClickFriendBtn;
		// A failed or empty reply only hides the wait circle and leaves CharDetails null, so the
		// next tap fetches again.
		if (isSuccess && tab != null) 
		{
			MobileClient.TableManager tableManagerr = MobileClient.SystemEnv.GetInstance().GetManager<MobileClient.TableManager>();
			MobileClient.WeaponTable weaponTable = tableManagerr.GetTable<MobileClient.WeaponTable>();
			WeaponLocalizationWrapper weaponLocalization;

			List<CSGlobalData.FriendDetail> detailList = new List<CSGlobalData.FriendDetail> ();
			List<GameProto.ViewDragonInfoData> viewDragonInfoDataList = new List<GameProto.ViewDragonInfoData>();

			CSGlobalData.CharacterDetails characterDetail = null;
			uint ninjaLevel = 0;
			int ninjaWeaponPlus = 0;
			uint ninjaWeaponId = 0;
			uint ninjaWeaponLevel = 0;
			uint ninjaStar = 0;
			int weaponStar = 0;

			// Now read the ninja data
			for (int i = 0; i < PublicHolder.Instance.GlobalData.NinjaKind; ++i)
			{
				// Each ninja takes four consecutive columns of the first row, starting at i * 4:
				// level, weapon plus, weapon id and weapon level; ninja 2 reads columns 8 to 11.
				// An unparsable or zero level skips that ninja, and the other fields fall back to
				// 0, the default weapon template id and level 1.
				if (!uint.TryParse(tab.Value[0][i * 4], out ninjaLevel))
					ninjaLevel = 0;

				if (ninjaLevel > 0)
				{
					if (!int.TryParse(tab.Value[0][i * 4 + 1], out ninjaWeaponPlus))
						ninjaWeaponPlus = 0;

					if (!uint.TryParse(tab.Value[0][i * 4 + 2], out ninjaWeaponId))
						ninjaWeaponId = (uint)PublicHolder.Instance.GlobalData.weaponTemp_Default.id;

					if (!uint.TryParse(tab.Value[0][i * 4 + 3], out ninjaWeaponLevel))
						ninjaWeaponLevel = 1;

                    //显示武器几星;
					weaponLocalization = new WeaponLocalizationWrapper( weaponTable.GetRecordByKey(ninjaWeaponId));
					weaponStar = weaponLocalization.Star;


					detailList.Add(new CSGlobalData.FriendDetail((uint)i, ninjaLevel, ninjaWeaponPlus, ninjaWeaponId, ninjaWeaponLevel,weaponStar));
				}
			}

			// Now read the ViewDragonIndex
			uint viewdragon = 0;
			// Reads DragonKind - 1 columns starting at column 28 and keeps only positive levels,
			// storing the loop index as DragonIndex.
			for (int i = 0; i < PublicHolder.Instance.GlobalData.DragonKind-1 ; ++i)
			{
				if (!uint.TryParse(tab.Value[0][28 + i], out viewdragon))
					viewdragon = 0;

				if (viewdragon > 0){

					GameProto.ViewDragonInfoData viewDragonInfo = new GameProto.ViewDragonInfoData();
					viewDragonInfo.DragonIndex = (uint)i;
					viewDragonInfo.DragonLevel = viewdragon;
					viewDragonInfoDataList.Add(viewDragonInfo);
				}
			}

			if (!uint.TryParse(tab.Value[0][33], out ninjaStar))
				ninjaStar = 0;

			characterDetail = new CSGlobalData.CharacterDetails(detailList, viewDragonInfoDataList, ninjaStar);
			// The parsed details are stored on the friend captured at tap time, so later taps use
			// the cached path, and CSNinja is given that friend's Idx.
			mPendingFriend.CharDetails = characterDetail;
			CSNinja.singleNinja.ClickFriendBtn(mPendingFriend.Idx, false);
		}
	}
	/// <summary>
	/// 点击送东西;还有屏蔽收取耐力;
	/// </summary>
	/// <param name="ptr"></param>
	private void ClickSendEnergyBtn (ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			if (null != FriendProperty) {
				if (FriendProperty.id == PublicHolder.Instance.GlobalData.myId) {
					//自己来就是拒绝接受;
					Dictionary<string,string> d;

					// While rejection is on, the tap sends the server a status of 0 for the player
					// and clears the local flag, then records the decline_energy named event;
					// otherwise only the accept effect is spawned and accept_energy recorded, with
					// no state change.
					if (true == PublicHolder.Instance.GlobalData.isRejectReceiveEnergy) 
					{
						//拒绝接受耐力;
						ShowSendState (3);
						PublicHolder.Instance.GlobalData.client.SetRejectEnergyStatus (PublicHolder.Instance.GlobalData.myId, 0 , false);
						PublicHolder.Instance.GlobalData.isRejectReceiveEnergy = false;

						//send swrve event=====
						d = new Dictionary<string, string>{
						    {"event","gameplay"},
						    {"event_type","friend_action"},
						    {"event_subtype","decline_energy"},
						    {"friend_id",FriendProperty.id+""}
						};
						SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.decline_energy",d);
						//end swrve event=====
					}else{
						//显示可以收取耐力的特效;
						GameObject.Instantiate(CSNinja.singleNinja.acceptEnergyPrefab);

						//send swrve event=====
						d = new Dictionary<string, string>{
						    {"event","gameplay"},
						    {"event_type","friend_action"},
						    {"event_subtype","accept_energy"},
						    {"friend_id",FriendProperty.id+""}
						};
						SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.accept_energy",d);
						//end swrve event=====
					}
				} else {
					// A friend who rejects energy or is still cooling down returns before
					// MakeDirty, so the list is not refreshed.
					if (true == FriendProperty.IsRejectReceiveEnergy) {
						//别人送,别人拒绝接受;
						return;
					}

					TimeSpan t = FriendProperty.nextGiveEnergy - PublicHolder.Instance.GlobalData.ServerTime;
					if (t.Ticks > 0) {
						//在倒计时;
						return;
					}

					//完成"gameplay.friend_action.send_energy"事件的发送
					Dictionary<string,string> d;
					d = new Dictionary<string, string>{
						{"event","gameplay"},
						{"event_type","friend_action"},
						{"event_subtype","send_energy"},
						{"friend_id",FriendProperty.id+""}
					};
					SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.send_energy",d);

					// The countdown state is shown at once; the next Update poll recomputes it
					// from nextGiveEnergy.
					ShowSendState (1);
					CSNinja.singleNinja.ClickSendEnergy (FriendProperty.Idx);
				}
				// Marks the parent list for refresh after an own-row tap or a sent gift.
				mParentList.MakeDirty();
			}
		}
	}

    /// <summary>
    /// 点击添加好友按钮;
    /// </summary>
    /// <param name="ptr"></param>
    private void ClickAddFriendBtn(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
			CSBtnManager.singleBtnManager.ClickAddFriendWithID ();
		}
    }

    void ShowSendState (int _idx)
	{
		for (int i = 0; i < TrSendState.Length; ++i){
			// Exactly one entry is shown at scale 1 and the rest shrink to zero; an index outside
			// the array hides them all.
			TrSendState [i].localScale = Vector3.one * (_idx == i ? 1 : 0);
		}
	}

	public CSGlobalData.FriendProperty FriendProperty {
		get {
			// Cast again on every read; null when the held content is not a FriendProperty.
			return mDataHold as CSGlobalData.FriendProperty;
		}
	}
}
