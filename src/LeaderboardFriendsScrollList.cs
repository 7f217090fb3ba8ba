/*
 * Draws one friend leaderboard row and handles its buttons. A refresh takes the avatar, level,
 * title, score, name and rank either from the global player data, for the player's own row, or
 * from the bound entry. It skips the full redraw when the same entry object is bound again. A
 * pending avatar fetch is tracked in _iconFriend and unsubscribed either on the next refresh or
 * when the icon arrives. Energy-send state is recomputed every 30 frames from server time. A row
 * click shows cached details, or first fetches them, reconnecting when the heartbeat fails, parses
 * the reply table into CharacterDetails and then opens them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardFriendCell : UICell < LeaderboardFriendCell , CSGlobalData.FriendProperty > 
{

	public Image        isPlayerImage   ;
	public Image        rankImage       ;
	public uGUISpriteLibrary rankImageLibrary;
	public Text         rankText        ;
	public Text         nameText        ;
	public RawImage     playerIcon      ;
	public Texture      playerIconDefault;
	public DynamicImage ninjaHead ;
	public DynamicSpriteText       ninjaLevelText  ;
	public Image        ninjaTitle      ;

	public uGUISpriteLibrary ninjaTitleLibrary;
	public DynamicSpriteText scoreText ;

	public GameObject	  dataErrorObject;


	public Transform[] energyStateObjects  ;
	public Transform   energyCoolDownImage ;
	public Text        energyTimeLeft      ;

	/// <summary>
	/// One-based rank, set from Data.Idx + 1 only at the end of a full refresh.
	/// </summary>
	public int Rank { get ; private set ; }

	/// <summary>
	/// Compared by reference. When the same object is bound again, fields changed inside it are not
	/// redrawn, apart from the own-row items re-read in the shortcut below.
	/// </summary>
	protected CSGlobalData.FriendProperty _prevFriendProperty = null;

	/// <summary>
	/// Friend whose avatar fetch this cell is currently subscribed to.
	/// </summary>
	private CSGlobalData.FriendProperty _iconFriend = null;

	protected override void _Refresh()
	{
		base._Refresh() ;

		// Stop listening for the icon fetch of the last refresh; a pending one is subscribed again below.
		if (_iconFriend != null)
		{
			// The lookup is guarded because the friend may no longer be in InGameFriends. The
			// tracking is cleared in either case.
			if (PublishChannelHandler.Singleton != null && PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(_iconFriend.SnID))
			{
				PublishChannelHandler.Singleton.InGameFriends [_iconFriend.SnID].OnIconRetrived -= OnYixinIconRetrievedOver;
			}
			_iconFriend = null;
		}

		// With no data, only the error object changes, and the other widgets keep what they showed
		// before.
		if ( Data == null ) 
		{
			dataErrorObject.SetActive(true);
			return ;
		}
		else
		{
			dataErrorObject.SetActive(false);
		}

		// The avatar of other players is resolved before the unchanged-data shortcut, so a cell
		// bound again to the same entry subscribes again to a fetch that is still pending.
		if (Data.id != PublicHolder.Instance.GlobalData.myId) {
			if (PublishChannelHandler.Singleton != null && PublishChannelHandler.Singleton.InGameFriends != null) {
				//获取玩家头像
				if (PublishChannelHandler.Singleton.InGameFriends.ContainsKey(Data.SnID)) {
					// IsGetIcon means an earlier fetch finished, so ProfileTex or the default is
					// used. Otherwise the default is shown while a 64x64 fetch starts.
					if(PublishChannelHandler.Singleton.InGameFriends[Data.SnID].IsGetIcon)
					{
						if(PublishChannelHandler.Singleton.InGameFriends[Data.SnID].ProfileTex != null)
						{
							playerIcon.gameObject.SetActive (true);
							playerIcon.texture = PublishChannelHandler.Singleton.InGameFriends[Data.SnID].ProfileTex;
						}
						else
						{
							playerIcon.texture = playerIconDefault;
						}
					}
					else
					{
						playerIcon.texture = playerIconDefault;
						_iconFriend = Data;
						// The handler is subscribed before the fetch starts, so a reply raised
						// inside the start call is still caught.
						PublishChannelHandler.Singleton.InGameFriends [Data.SnID].OnIconRetrived += OnYixinIconRetrievedOver;
						PublishChannelHandler.Singleton.StartRetriveGuyProfileIcon (PublishChannelHandler.Singleton.InGameFriends [Data.SnID], 64, 64);
					}
				} else {
					playerIcon.texture = playerIconDefault;
				}
			} else {
				playerIcon.texture = playerIconDefault;
			}

		}



		//如果数据没有被修改，不用刷新表现层
		if ( _prevFriendProperty == Data && _prevFriendProperty != null )
		{
			// The own row still re-reads level, head and send state from the global data, so a
			// change of the ninja in use shows without a new entry object.
			if(Data.id == PublicHolder.Instance.GlobalData.myId)
			{
				ninjaLevelText.SetText(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString());
				ninjaHead.SetSprite(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
				UpdateSendState();
			}
			return ;
		}
		
		// Recorded before drawing, so the next refresh with this object takes the shortcut above.
		_prevFriendProperty = Data ;

		UpdateSendState();

		// A zero scale hides the cooldown image while keeping its layout slot. It is hidden for
		// the own row and for entries usable for continue.
		if(Data.isCanBeUseForContinue || Data.id == PublicHolder.Instance.GlobalData.myId)
		{
			energyCoolDownImage.localScale = Vector3.zero;
		}
		else
		{
			energyCoolDownImage.localScale = Vector3.one;
		}


		if( Data.id == PublicHolder.Instance.GlobalData.myId )
		{

			//是自己的单元格
			if(PublishChannelHandler.Singleton.PlayerInfo != null)
			{
				// For the own row the avatar comes from PlayerInfo instead of InGameFriends, and
				// no fetch is started.
				if(PublishChannelHandler.Singleton.PlayerInfo.ProfileTex != null)
				{
					playerIcon.gameObject.SetActive (true);
					playerIcon.texture = PublishChannelHandler.Singleton.PlayerInfo.ProfileTex;
				}
				else
				{
					playerIcon.texture = playerIconDefault;
				}
			}
			else
			{
				playerIcon.texture = playerIconDefault;
			}
			
			ninjaLevelText.SetText(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString());
			isPlayerImage .gameObject.SetActive( true ) ;
			rankText      .color              = Color.white       ;
			// The own row shows myBestScore, while other rows show the entry's thisWeekHighScore.
			scoreText     .SetText( PublicHolder.Instance.GlobalData.myBestScore.ToString() ) ;
			// The title sprite ID is the enum's numeric value as text; a Title value of 2 looks up
			// sprite "2".
			ninjaTitle    .sprite             = ninjaTitleLibrary.GetSpriteByID(((int)PublicHolder.Instance.GlobalData.Title.Title).ToString());
			ninjaHead     .SetSprite(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
			// The own row has no countdown, and UpdateSendState never writes this text for it, so
			// it is cleared here.
			energyTimeLeft.text = string.Empty ;
		}
		else
		{
			ninjaLevelText.SetText(Data.NinjaLevel.ToString());
			//不是自己
			isPlayerImage.gameObject.SetActive(false);

			scoreText        .SetText( Data.thisWeekHighScore.ToString()) ;

			rankText .color               = Color.black ;

			ninjaTitle       .sprite      = ninjaTitleLibrary.GetSpriteByID(((int)Data.title).ToString());
			ninjaHead        .SetSprite(Data.Suffix);
		}

		// Names longer than 8 characters are cut: "abcdefghij" becomes "abcdefgh...", while names
		// of 8 characters or fewer are shown whole.
		if(Data.nickname.Length <= 8)
		{
			nameText.text = Data.nickname ;
		}
		else
		{
			nameText.text = Data.nickname.Substring( 0 , 8 ) + "..." ;
		}

		// Idx is zero-based. Ranks 1 to 3 show sprites "0", "1" and "2" with empty text, while Idx
		// 5 shows the text "6" and hides the image.
		int rank = Data.Idx + 1 ;
		if ( rank <= 3 ) 
		{
			rankImage .gameObject.SetActive( true ) ;
			rankImage .sprite = rankImageLibrary.GetSpriteByID( ( rank - 1 ) . ToString() ) ;
			rankText  .text   = string.Empty        ;
		}
		else
		{
			rankImage .gameObject.SetActive( false )    ;
			rankText  .text = (Data.Idx + 1).ToString() ;
		}

		Rank = Data.Idx + 1;

	}


	/// <summary>
	/// Handler for the tracked friend record's OnIconRetrived event.
	/// </summary>
	private void OnYixinIconRetrievedOver(Texture2D icon)
	{
		// Only a cell still showing the friend the fetch was started for takes the icon.
		bool isSameFriend = Data != null && _iconFriend != null && Equals(_iconFriend.SnID, Data.SnID);
		// A null icon for the same friend falls back to the default texture.
		if (icon != null && isSameFriend) {
			playerIcon.gameObject.SetActive (true);
			playerIcon.texture = icon;
		} else if (isSameFriend) {
			playerIcon.texture = playerIconDefault;
		}

		// Without a tracked friend there is no SnID to release the handler from.
		if (_iconFriend == null) 
		{
			// When no friend is tracked, the handler is left subscribed, and a cell that lost its
			// data shows the error object again.
			if (Data == null) dataErrorObject.SetActive(true);
			return ;
		}

		// Setting IsGetIcon makes later refreshes of any cell showing this friend use ProfileTex
		// instead of starting another fetch.
		PublishChannelHandler.Singleton.InGameFriends [_iconFriend.SnID].OnIconRetrived -= OnYixinIconRetrievedOver;
		PublishChannelHandler.Singleton.InGameFriends [_iconFriend.SnID].IsGetIcon = true;
		_iconFriend = null;
	}

	void Update()
	{
		// Runs on frames divisible by 30, so at 60 fps the countdown text updates about twice a
		// second.
		if(Time.frameCount % 30 == 0)
		{
			UpdateSendState();
		}
	}

	/// <summary>
	/// Picks one energy-state object by index. It uses 3 for the own row when receiving is allowed
	/// and 4 when it is rejected, 2 for a friend who rejects energy, 1 while the send countdown
	/// runs and 0 once it has run out. With no data, nothing changes.
	/// </summary>
	private void UpdateSendState()
	{
		if(Data != null)
		{
			if(Data.id == PublicHolder.Instance.GlobalData.myId)
			{
				if(!PublicHolder.Instance.GlobalData.isRejectReceiveEnergy)
				{
					ShowSendState(3);
				}
				else
				{
					ShowSendState(4);
				}
				return;
			}

			if(Data.IsRejectReceiveEnergy)
			{
				energyTimeLeft.text = string.Empty ;
				ShowSendState(2);
				return;
			}
			
			// TimeSpan.Hours is the 0 to 23 component, so whole days do not appear in the text. 1h
			// 5m 9s is shown as "01:05:09", and 4m 7s as "04:07".
			var timeDifference = Data.nextGiveEnergy - PublicHolder.Instance.GlobalData.ServerTime;
			if(timeDifference.Ticks > 0)
			{
				ShowSendState(1);

				if(timeDifference.Hours > 0)
				{
					energyTimeLeft.text = timeDifference.Hours.ToString().PadLeft(2 , '0') + ":" + timeDifference.Minutes.ToString().PadLeft(2 , '0') + ":" + timeDifference.Seconds.ToString().PadLeft(2 , '0') ;
				}
				else
				{
					energyTimeLeft.text = timeDifference.Minutes.ToString().PadLeft(2 , '0') + ":" + timeDifference.Seconds.ToString().PadLeft(2 , '0') ;
				}
			}
			else
			{
				ShowSendState(0);
				energyTimeLeft.text = string.Empty ;
			}
		}
	}

	/// <summary>
	/// For the own row, this toggles rejection: accepting is applied locally and sent to the server
	/// at once, while rejecting opens a confirmation prefab. For a friend who rejects energy, only
	/// an analytics event is sent. While the countdown runs, the click is ignored.
	/// </summary>
	public void ClickSendEnergyBtn()
	{
		if(Data != null)
		{
			if(Data.id == PublicHolder.Instance.GlobalData.myId)
			{
			    if(PublicHolder.Instance.GlobalData.isRejectReceiveEnergy)
				{
					// The state is shown and the global flag set before any server reply, so the
					// row changes at once.
					ShowSendState(3);

					PublicHolder.Instance.GlobalData.client.SetRejectEnergyStatus(PublicHolder.Instance.GlobalData.myId , 0 , false);
					PublicHolder.Instance.GlobalData.isRejectReceiveEnergy = false;
					return ;
				}
				else
				{
					//显示提示框
					GameObject tempObj = (GameObject)Instantiate (CSNinja.singleNinja.acceptEnergyPrefab);
					tempObj.transform.SetParent(CSBtnManager.singleBtnManager.menuRoot.transform);
					tempObj.transform.localPosition = new Vector2(0,0);
					tempObj.transform.localScale = Vector3.one;

					var bottomList = tempObj.GetComponent<RectTransform>();
					bottomList.anchoredPosition = Vector3.zero;
					// Zero offsets put the rect's edges on its anchors inside menuRoot.
					bottomList.offsetMin = Vector2.zero;
					bottomList.offsetMax = Vector2.zero;

					return ;
				}
			}

			if(Data.IsRejectReceiveEnergy)
			{
				Dictionary<string, string> tempDic = new Dictionary<string, string>() { 
					{"event", "gameplay"},
					{"event_type", "friend_action"},
					{"event_subtype", "decline_energy"},
					{"sender_id", PublicHolder.Instance.GlobalData.myId + string.Empty },
					{"recipient_id", Data.id + string.Empty }
				};
				
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.decline_energy", tempDic);
				return ;
			}

			//计算时间
			var timeDifference = Data.nextGiveEnergy - PublicHolder.Instance.GlobalData.ServerTime;
			if(timeDifference.Ticks > 0)
			{
				return ;
			}

			// State 1 is shown before the send call, so the row reacts at once. The next
			// UpdateSendState recomputes it from nextGiveEnergy.
			ShowSendState(1);
			//点击送能量
			CSNinja.singleNinja.ClickSendEnergy( Data.Idx );

			Dictionary<string, string> dic = new Dictionary<string, string>() { 
				{"event", "gameplay"},
				{"event_type", "friend_action"},
				{"event_subtype", "send_energy"},
				{"sender_id", PublicHolder.Instance.GlobalData.myId + string.Empty },
				{"recipient_id", Data.id + string.Empty }
			};
			
			SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.send_energy", dic);
		}
	}

	/// <summary>
	/// Friend whose details were asked for; the cell may show another one when the reply comes.
	/// </summary>
	private CSGlobalData.FriendProperty _detailFriend = null;

	/// <summary>
	/// Details are cached on the entry's CharDetails, so a second click opens them without a
	/// network call. _detailFriend keeps the clicked entry because the cell may be rebound before
	/// the reply arrives.
	/// </summary>
	public void ClickFriendBtn()
	{
		PublicHolder.Instance.GlobalData.Logger(" click friend btn " , false);
		if( Data != null )
		{
			//检测数据是否已经获取了
			//没有则发网络消息
			//有则进行查看
			if( Data.CharDetails == null )
			{
				_detailFriend = Data ;
				// When the heartbeat fails, the flow waits for NetStatusChangedEvent to call
				// ClickFriendBtnEntry. Removing the handler before adding it keeps repeated clicks
				// from subscribing twice.
				if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
				{
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickFriendBtnEntry;
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += ClickFriendBtnEntry;
	 
					CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
					PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
					PublicHolder.Instance.GlobalData.EnableServer(false);
				}
				else
				{
					ClickFriendBtnEntry(true);
				}									
			}
			else
			{
				CSNinja.singleNinja.ClickFriendBtn( Data.Idx , false );
			}
		}
	}
	/// <summary>
	/// Runs once per network status change, then unsubscribes. When the change is a failure, the
	/// wait circle is hidden and nothing more happens.
	/// </summary>
	private void ClickFriendBtnEntry(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickFriendBtnEntry;

		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= OnClickFriendBtn;
			PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event += OnClickFriendBtn;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			// The request uses the captured entry's id, not Data, so the reply belongs to the row
			// that was clicked.
			PublicHolder.Instance.GlobalData.client.GetPlayerDetailInfo( _detailFriend.id , true ) ;
		}
	}

	/// <summary>
	/// Parses the reply's first row. Each ninja slot i has four cells (ID, advance level, weapon
	/// ID, weapon level) starting at i*4, so i = 1 reads cells 4 to 7. From OriginalNinjaKind
	/// onward the start moves 6 further. Dragon levels start at cell 28, and the title is in cell
	/// 33.
	/// </summary>
	private void OnClickFriendBtn( bool isSuccess , DataFormat.Table tab )
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= OnClickFriendBtn;

		if( isSuccess && tab != null )
		{
			MobileClient.TableManager   tableManager = MobileClient.SystemEnv.GetInstance().GetManager<MobileClient.TableManager>() ;
			MobileClient.WeaponTable    weaponTable  = tableManager.GetTable<MobileClient.WeaponTable>() ;
			List < CSGlobalData.FriendDetail    > tempFriendDetailList = new List < CSGlobalData.FriendDetail    >() ;
			List < GameProto.ViewDragonInfoData > tempDragonList       = new List < GameProto.ViewDragonInfoData >() ;
			CSGlobalData.CharacterDetails tempCharDetails ;

			uint  tempNinjaID  = 0 ; //For NinjaID 
			int   tempNinjaLv  = 0 ; //For AdvanceLevel
			uint  tempWeaponID = 0 ; //For MainWeaponID
			uint  tempWeaponLv = 0 ; //For WeaponLevel
			int   tempLv       = 0 ;//等级
			int   tempIndex    = 0 ;//加载的偏移量 0/为原有的忍者 1/为后面的忍者
			for(int i = 0 ; i < PublicHolder.Instance.GlobalData.NinjaKind ; i++)
			{

				if(i >= PublicHolder.Instance.GlobalData.OriginalNinjaKind)
				{
					// Once set, the offset stays 6 for every later slot in the loop.
					tempIndex = 6 ;
				}

				/////////////////读数据忍者ID/////////////////////////
				if( ! uint.TryParse(tab.Value[0][ i * 4        + tempIndex ] , out tempNinjaID)) 
				{
					tempNinjaID = 0;
				}
				
				// A slot whose ID is missing or 0 is skipped and adds no FriendDetail.
				if( tempNinjaID  < 1 ) 
				{
					continue ;
				}
				
				//////////////////读数据忍者进阶等级////////////////////
				if(!int.TryParse (tab.Value[0][ i * 4 + 1 + tempIndex ] , out tempNinjaLv))
				{
					tempNinjaLv = 0;
				}
				
				//////////////////读数据忍者武器ID//////////////////////
				if(!uint.TryParse(tab.Value[0][ i * 4 + 2 + tempIndex ] , out tempWeaponID))
				{
					// Fallbacks when parsing fails: the default weapon's id for the weapon, 1 for
					// the weapon level, and 0 for the advance level.
					tempWeaponID = (uint)PublicHolder.Instance.GlobalData.weaponTemp_Default.id;
				}
				
				/////////////////读数据忍者武器等级////////////////////
				if(!uint.TryParse(tab.Value[0][ i * 4 + 3 + tempIndex ] , out tempWeaponLv))
				{
					tempWeaponLv = 1;
				}

				MobileClient.Weapon weaponRecord = weaponTable.GetRecordByKey( tempWeaponID ) ;
				if ( weaponRecord != null )
				{
					var weaponTemp = new WeaponLocalizationWrapper( weaponRecord ) ;
					// tempLv takes the weapon's Star. If the weapon is not found, it keeps the
					// value from the last found weapon, or 0 when none has been found yet.
					tempLv = weaponTemp.Star ;
				}
				else
				{
					Debug.LogError( "WeaponID not found: " + tempWeaponID ) ;
				}

				
				// The slot index i is stored as the FriendDetail's first value, so skipped slots
				// leave gaps in the numbering.
				tempFriendDetailList.Add( new CSGlobalData.FriendDetail( (uint)i , tempNinjaID , tempNinjaLv , tempWeaponID , tempWeaponLv , tempLv )) ;
			}
			
			// Reads DragonKind - 1 cells from 28 and keeps only positive levels. Cell 30 holding
			// "5" gives DragonIndex 2 with level 5.
			for(int i = 0; i < PublicHolder.Instance.GlobalData.DragonKind-1; i++)    //For DragonLevel[7]
			{
				/////////////////读数据龙的等级/////////////////////////
				uint tempDargonLv;
				if(!uint.TryParse(tab.Value[0][ 28 + i ] , out tempDargonLv))
				{
					tempDargonLv = 0;
				}
				if(tempDargonLv > 0)
				{
					GameProto.ViewDragonInfoData dragonData = new GameProto.ViewDragonInfoData();
					dragonData.DragonIndex = (uint)i;
					dragonData.DragonLevel = tempDargonLv;
					tempDragonList.Add(dragonData);
				}
			}
			
			uint tempTitleID = 0 ;
			//称号
			if(!uint.TryParse(tab.Value[0][33] , out tempTitleID))
			{
				tempTitleID = 0;
			}

			tempCharDetails = new CSGlobalData.CharacterDetails( tempFriendDetailList , tempDragonList , tempTitleID );
		
			// Stored on the captured entry, so any cell later bound to it opens the details
			// directly. The false argument marks the friend list, while the ranked list passes
			// true.
			_detailFriend.CharDetails = tempCharDetails ;
			CSNinja.singleNinja.ClickFriendBtn( _detailFriend.Idx , false );
		}
	}
	
	/// <summary>
	/// Does not use this row's data; it only forwards the click.
	/// </summary>
	public void ClickAddFriendBtn()
	{
		CSBtnManager.singleBtnManager.ClickAddFriendWithID();
	}

	/// <summary>
	/// Sets scale one on the object at _idx and zero on all the others. An index past the array,
	/// such as 4 with three objects, hides them all.
	/// </summary>
	private void ShowSendState(int _idx)
	{
		for( int i = 0 ; i < energyStateObjects.Length ; i ++ )
		{
			energyStateObjects[i].localScale = Vector3.one * ( _idx == i ? 1 : 0 ) ;
		}
	}
}

/// <summary>
/// Adds no members; it only binds the friend cell to friend entries for the generic list.
/// </summary>
public class LeaderboardFriendsScrollList : UIList < LeaderboardFriendCell , CSGlobalData.FriendProperty >
{
}
