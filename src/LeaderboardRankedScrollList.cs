/*
 * Draws one ranked leaderboard row from a competition entry, with the same own-row split,
 * unchanged-data shortcut, rank sprites and name cut as the friend rows, but with no avatar and no
 * energy state. A click opens cached details, or fetches them through OnClick, then _OnClick1
 * after the heartbeat or reconnect, then _OnClick2, which parses the reply and opens the details
 * with the ranked flag set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardRankedCell : UICell < LeaderboardRankedCell , CSGlobalData.CompetitionProperty >
{

	public Image    isPlayerImage ;
	public Image    rankImage     ;
	public uGUISpriteLibrary rankImageLibrary;
	public Text     rankText      ;
	public Text     nameText      ;
	public DynamicImage ninjaHead;
	public DynamicSpriteText   ninjaLevelText;
	public Image    ninjaTitle    ;
	public uGUISpriteLibrary ninjaTitleLibrary;
	public DynamicSpriteText scoreText;
	public GameObject	  dataErrorObject;
	public int Rank { get ; private set ; }

	/// <summary>
	/// Compared by reference: binding the same object again skips the full redraw.
	/// </summary>
	CSGlobalData.CompetitionProperty _prevCompetitionProperty = null ;

	/// <summary>
	/// Entry whose details were asked for; the cell may show another one when the reply comes.
	/// </summary>
	CSGlobalData.CompetitionProperty _detailData = null ;

	/// <summary>
	/// Unlike the friend row, the name is drawn inside each own-row and other-row branch, and the
	/// own row takes it from myNickName.
	/// </summary>
	protected override void _Refresh()
	{
		base._Refresh() ;

		if ( Data == null ) 
		{
			dataErrorObject.SetActive(true);
			return ;
		}
		else
		{
			dataErrorObject.SetActive(false);
		}

		//如果数据没有被修改，不用刷新表现层
		if ( _prevCompetitionProperty == Data && _prevCompetitionProperty != null )
		{
			// The own row re-reads level and head from the global data even when the entry object
			// has not changed.
			if(Data.id == PublicHolder.Instance.GlobalData.myId)
			{
				ninjaLevelText.SetText(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString());
				ninjaHead     .SetSprite(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
			}
			return ;
		}

		_prevCompetitionProperty = Data ;

		if( Data.id == PublicHolder.Instance.GlobalData.myId )
		{
			ninjaLevelText.SetText(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString());
			//是自己的单元格
			isPlayerImage .gameObject.SetActive( true ) ;
			rankText      .color              = Color.white       ;
			// Names longer than 8 characters become their first 8 plus "...".
			if(PublicHolder.Instance.GlobalData.myNickName.Length <= 8)
			{
				nameText      .text               = PublicHolder.Instance.GlobalData.myNickName  ;
			}
			else
			{
				nameText      .text               = PublicHolder.Instance.GlobalData.myNickName.Substring(0 , 8) + "..."  ;
			}

			// With isHideRankReward set, the own row shows the entry's weekly score; otherwise it
			// shows myBestScore.
			if(PublicHolder.Instance.GlobalData.isHideRankReward)
			{
				scoreText.SetText(Data.thisWeekHighScore.ToString());
			}
			else
			{
				scoreText     .SetText( PublicHolder.Instance.GlobalData.myBestScore.ToString() ) ;
			}
			ninjaTitle    .sprite             = ninjaTitleLibrary.GetSpriteByID(((int)PublicHolder.Instance.GlobalData.Title.Title).ToString());
			ninjaHead.SetSprite(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
		}
		else
		{
			ninjaLevelText.SetText(Data.NinjaLevel.ToString());
			//不是自己
			isPlayerImage.gameObject.SetActive(false);
			rankText     .color              = Color.black       ;
			
			if(Data.nickname.Length <= 8)
			{
				nameText      .text               = Data.nickname ;
			}
			else
			{
				nameText      .text              = Data.nickname.Substring(0 , 8) + "..."  ;
			}

			scoreText.SetText( ((int)Data.thisWeekHighScore) . ToString() );
			ninjaTitle   .sprite             = ninjaTitleLibrary.GetSpriteByID(((int)Data.title).ToString());
			ninjaHead.SetSprite(Data.Suffix);
		}
	

		// Idx 0 to 2 show rank sprites "0" to "2" with empty text; higher ranks show Idx + 1 as
		// text.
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

	public void OnClick()
	{
		if( Data != null )
		{
			if( Data.CharDetails == null )
			{
				_detailData = Data ;
				// When the heartbeat fails, the flow continues in _OnClick1 on the next network
				// status change. Removing the handler first keeps it from being subscribed twice.
				if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
				{
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= _OnClick1;
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += _OnClick1;
					
					CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
					PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
					PublicHolder.Instance.GlobalData.EnableServer(false);
				}
				else
				{
					_OnClick1(true);
				}				
			}

			else
			{	
				CSNinja.singleNinja.ClickFriendBtn( Data.Idx , true );
			}			
		}
	}

	
	/// <summary>
	/// Unsubscribes first, so it runs once per click. A failed status only hides the wait circle.
	/// </summary>
	private void _OnClick1(bool isSuccess)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= _OnClick1;
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= _OnClick2;
			PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event += _OnClick2;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			// The id comes from _detailData, so the reply belongs to the clicked entry even if the
			// cell has been rebound.
			PublicHolder.Instance.GlobalData.client.GetPlayerDetailInfo( _detailData.id , true ) ;
		}
		
	}
	
	/// <summary>
	/// Uses the same reply layout and fallbacks as the friend row's parser: four cells per ninja
	/// slot, shifted by 6 from OriginalNinjaKind on, dragon levels from cell 28 and the title in
	/// cell 33.
	/// </summary>
	private void _OnClick2( bool isSuccess , DataFormat.Table tab )
	{
		PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= _OnClick2;
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.GlobalData.Logger(" on click friend btn back " + isSuccess.ToString() + " tab is " + tab , false) ;

		if( isSuccess && tab != null )
		{
			MobileClient.TableManager   tableManager = MobileClient.SystemEnv.GetInstance().GetManager<MobileClient.TableManager>() ;
			MobileClient.WeaponTable    weaponTable  = tableManager.GetTable<MobileClient.WeaponTable>() ;
			List < CSGlobalData.FriendDetail > tempFriendDetailList = new List < CSGlobalData.FriendDetail >() ;
			List < GameProto.ViewDragonInfoData > tempDragonList    = new List < GameProto.ViewDragonInfoData >() ;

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
					// The shift stays on for every later slot.
					tempIndex = 6 ;
				}
				/////////////////读数据忍者ID/////////////////////////
				if( ! uint.TryParse(tab.Value[0][ i * 4        + tempIndex ] , out tempNinjaID)) 
				{
					tempNinjaID = 0;
				}
				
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
					// A missing weapon only logs an error, and tempLv keeps its last value.
					tempLv = weaponTemp.Star;
				}
				else
				{
					Debug.LogError( "WeaponID not found: " + tempWeaponID ) ;
				}

				tempFriendDetailList.Add( new CSGlobalData.FriendDetail( (uint)i , tempNinjaID , tempNinjaLv , tempWeaponID , tempWeaponLv , tempLv )) ;
			}
			
			for(int i = 0; i < PublicHolder.Instance.GlobalData.DragonKind-1; i++)    //For DragonLevel[7]
			{
				/////////////////读数据龙的等级/////////////////////////
				uint tempDargonLv;
				// Only positive dragon levels are kept, each with its loop index as DragonIndex.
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
			if(!uint.TryParse(tab.Value[0][33] , out tempTitleID))
			{
				tempTitleID = 0;
			}
			// Cached on the entry object, so later clicks skip the network request.
			_detailData.CharDetails = new CSGlobalData.CharacterDetails( tempFriendDetailList , tempDragonList , tempTitleID );
			PublicHolder.Instance.GlobalData.Logger(" friend detail count is " + _detailData.CharDetails.ListFriendDetail.Count  + " dragon count is " + _detailData.CharDetails.ListDragon.Count, false) ;
			CSNinja.singleNinja.ClickFriendBtn( _detailData.Idx , true );
		}		
	}
}

public class LeaderboardRankedScrollList : UIList < LeaderboardRankedCell , CSGlobalData.CompetitionProperty >
{
}
