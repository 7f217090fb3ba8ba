/*
 * Ends a run and shows its score summary. OnFinalScoreBoardShow gathers the run's totals, continue
 * data, item counts and death kinds. It adds daily-mission progress, sends everything in one
 * FinishGame4 request and records analytics events. It subscribes OnFinishGame to the finish
 * callback before sending. OnFinishGame unsubscribes, parses the server row and either updates
 * best score, bank, treasures, title and missions or forces a quit. The success path calls
 * AfterFinalScoreBoardShow, which grants the run's reward item, fills the summary UI and starts
 * the score count-up that AddScoreToTotalScore, UpdateScore, UpdateAddScore and ClickSkipScoreAdd
 * drive.
 */
using UnityEngine;
using System.Collections.Generic;
using com.adjust.sdk;

public partial class CSNinja : MonoBehaviour {
	
	#region ScoreSummary

	/// <summary>
	/// Called when the run ends. It builds the FinishGame4 request from this partial class's run
	/// counters and shows the wait circle until OnFinishGame answers.
	/// </summary>
	void OnFinalScoreBoardShow()
	{
		CSGlobalData theCsGlobalData = PublicHolder.Instance.GlobalData;

		// The run's total score and coins are read once and truncated to unsigned integers; the
		// same values feed the daily mission, the server request and analytics.
		uint iScore = (uint)Score_Total;
		uint iCoin = (uint)CoinTotal;

		// An active coin bonus is a whole percentage. For example, a bonus of 20 with 500 coins
		// gives 500 × 1.2 = 600 coins sent to the server. A bonus of zero or below leaves the coin
		// count unchanged.
		int iCoinAdd = PublicHolder.Instance.GlobalData.ActSystem.GetCoinAdd();
		if (iCoinAdd > 0)
		{
			iCoin = (uint)((float)iCoin * (1f + (iCoinAdd * 0.01f)));
		}

		uint iGameTime = (uint)gameTime;//使用时间
		uint iFriendID = 0;
		uint iContinueID = 0;
		byte iContinueTag = 0;
		// The grade is computed from the total score and kept in Curpn, so the request and the
		// analytics event send the same grade.
		Curpn = PublicHolder.Instance.GlobalData.GetPerformByScore(iScore);

		int iZeroCtnSwordId = 0;
		int iFriendSwordLv = 0;

		// Index lookups are range-checked and any exception is only logged, so a failed lookup
		// leaves the IDs, sword ID and sword level at zero and the request is still sent.
		try
		{
			if (iContinueNum >= 1)
			{
				// A net continuation takes its data from the continue-ninja list and fills
				// iContinueID. Otherwise the friends list is used and iFriendID is filled. The
				// request later sends whichever one matches isNetFriend.
				if (isNetFriend)
				{
					if (iContinueIndex >= 0 && iContinueIndex < PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count)
					{
						CSGlobalData.ContinueNinjaProperty theContinueProperty = PublicHolder.Instance.GlobalData.ListOfContinueNinja[iContinueIndex];
						if (theContinueProperty != null)
						{
							iContinueID = theContinueProperty.Id;
							iZeroCtnSwordId = theContinueProperty.weaponID;
							iFriendSwordLv = theContinueProperty.SwordLv;
						}
					}
				}
				else
				{
					if (iContinueIndex >= 0 && iContinueIndex < PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count)
					{
						CSGlobalData.FriendProperty theFriendProperty = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[iContinueIndex];
						if (theFriendProperty != null)
						{
							iFriendID = theFriendProperty.id;
							iZeroCtnSwordId = theFriendProperty.weaponID;
							iFriendSwordLv = theFriendProperty.SwordLevel;
						}
					}
				}
			}	
		}
		catch(System.Exception e)
		{
			PublicHolder.Instance.GlobalData.Logger(" exception on final score board show :" + e.Message, false);
		}	


		// The continue tag packs the continuation count, its source and its payment into one byte.
		// Net continuations add 4 to the count and a paid continue adds 9. For example, 2 net
		// continues paid with money give 4 + 2 + 9 = 15, and 1 local-friend continue that was not
		// paid gives 1.
		if (iContinueNum == 0)
			iContinueTag = 0;
		else
		{
			if (isNetFriend)
				iContinueTag = (byte)(4 + iContinueNum);
			else
				iContinueTag = (byte)iContinueNum;

			if (isClickMoneyContinue)
			{
				iContinueTag += (byte)9;
			}
		}
		
		// Daily-mission progress is added locally before the request. Each call counts one death
		// along with this run's distance, score and bonus-adjusted coins.
		PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.Distance, (uint)flDistance);
		PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.Score, (uint)Score_Total);
		PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.Coin, iCoin);
		PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.DeathTime, (uint)1);
		PublicHolder.Instance.GlobalData.CurrentDailyMission.UpdateCurrent();
		
		// RunDistance stores the distance reached at each death, indexed by the number of
		// continues used so far, so iContinueNum must stay inside the array. Segment lengths are
		// differences of neighbouring entries. For example, entries {300, 700, 1200} give a first
		// segment of 400 and a second of 500.
		RunDistance[iContinueNum] = (int)flDistance;
		uint iMissionID = PublicHolder.Instance.GlobalData.SingleDailyAmout[(int)PublicHolder.Instance.GlobalData.CurrentDailyMission.Type];
		uint iThirdTime = 0;
		if (ControlID[0] >= 0)
			iThirdTime = (uint)(RunDistance[1] - RunDistance[0]);
		else
			iThirdTime = 0;
		
		// Each continuation slot is filled only when its ControlID is zero or more. An empty slot
		// is sent as all zeros. Slot n uses the ninja's level and weapon from NinjaList and the
		// distance RunDistance[n+1] − RunDistance[n].
		ContinueNinjaInfo firstCtn, secondCtn, thirdCtn;
		if (ControlID[1] >= 0)
			firstCtn = new ContinueNinjaInfo((uint)(RunDistance[2] - RunDistance[1]), (byte)ControlID[1],
		                                 (byte)theCsGlobalData.NinjaList[ControlID[1]].Level,
		                                 (uint)theCsGlobalData.NinjaList[ControlID[1]].Weapon.weaponID,
		                                 (byte)theCsGlobalData.NinjaList[ControlID[1]].Weapon.curLevel);
		else
			firstCtn = new ContinueNinjaInfo(0, 0, 0, 0, 0);
		
		if (ControlID[2] >= 0)
			secondCtn = new ContinueNinjaInfo((uint)(RunDistance[3] - RunDistance[2]), (byte)ControlID[2],
		                                  (byte)theCsGlobalData.NinjaList[ControlID[2]].Level,
		                                  (uint)theCsGlobalData.NinjaList[ControlID[2]].Weapon.weaponID,
		                                  (byte)theCsGlobalData.NinjaList[ControlID[2]].Weapon.curLevel);
		else
			secondCtn = new ContinueNinjaInfo(0, 0, 0, 0, 0);
		
		if (ControlID[3] >= 0)
			thirdCtn = new ContinueNinjaInfo((uint)(RunDistance[4] - RunDistance[3]), (byte)ControlID[3],
		                                 (byte)theCsGlobalData.NinjaList[ControlID[3]].Level,
		                                 (uint)theCsGlobalData.NinjaList[ControlID[3]].Weapon.weaponID,
		                                 (byte)theCsGlobalData.NinjaList[ControlID[3]].Weapon.curLevel);
		else
			thirdCtn = new ContinueNinjaInfo(0, 0, 0, 0, 0);
		
		// Removing the handler before adding it keeps exactly one subscription, so a repeated call
		// does not make OnFinishGame run twice for one reply.
		PublicHolder.Instance.NetworkCallback.Callback_FinishGame4_Event -= OnFinishGame;
		PublicHolder.Instance.NetworkCallback.Callback_FinishGame4_Event += OnFinishGame;
		CSCallBackEvent.singleCallBack.isShowWaitCircle = true;	
		// Sends still pending on the client are cleared before the finish request.
		theCsGlobalData.client.ClearAllSendPackages();
		
		PublicHolder.Instance.GlobalData.Logger("R      SelfweaponID" + theCsGlobalData.ninjaInUse.Weapon.weaponID);
		PublicHolder.Instance.GlobalData.Logger("R       ThezeroCtnSwordId" + iZeroCtnSwordId);
		PublicHolder.Instance.GlobalData.Logger("R          TheFirstNinja.NinjaSword " + firstCtn.NinjaSword);
		PublicHolder.Instance.GlobalData.Logger("R      TheSecondNinja.NinjaSword" + secondCtn.NinjaSword);
		PublicHolder.Instance.GlobalData.Logger("R       TheThirdNinja.NinjaSword" + thirdCtn.NinjaSword);

		ulong mpid = 0;
		// A match ID is sent only in Battle mode; every other mode sends 0.
		if (theCsGlobalData.theGameMode == GameMode.Battle)
		{
			mpid = theCsGlobalData.PvpMathchId;
		}
		
		// Arguments are positional. The item indices go out of numeric order (1, 0, 4, 3, 2, …)
		// and each amount is paired with its time, so reordering or inserting an argument would
		// send values into the wrong fields. Upgrade tag 1 is reduced to 0 or 1 here.
		theCsGlobalData.client.FinishGame4(
			theCsGlobalData.myId, theCsGlobalData.DeviceInfo, theCsGlobalData.GameToken,
		    iMissionID, 
			iScore, iCoin, (uint)flDistance, iGameTime, (byte)Curpn,
		    (byte)theCsGlobalData.iFanTuanIndex,
			(byte)theCsGlobalData.iWeaponIndex,
			itemAmount[1], itemAmount[0], (int)itemTime[0],
		    itemAmount[4], (int)itemTime[4],
		    itemAmount[3], (int)itemTime[3],
		    itemAmount[2], (int)itemTime[2],
		    itemAmount[5], (int)itemTime[5],
		    itemAmount[7], (int)itemTime[7],
		    itemAmount[8], (int)itemTime[8],
		    itemAmount[9], (int)itemTime[9],
		    itemAmount[10], (int)itemTime[10],
		    itemAmount[11], (int)itemTime[11],
		    itemAmount[12], (int)itemTime[12],
		    itemAmount[13], (int)itemTime[13],
		    itemAmount[14], (int)itemTime[14],
		    itemAmount[15], (int)itemTime[15],
		    itemAmount[16], (int)itemTime[16],
		    itemAmount[17], (int)itemTime[17],
			buyAmount[1], buyAmount[0], buyAmount[4], buyAmount[3], buyAmount[2],
			getAmount[1], getAmount[4], getAmount[3], getAmount[2], getAmount[5],

			(byte)iUpgradeToolTag2,
			(byte)(iUpgradeToolTag1 == 1 ? 1 : 0), (uint)PauseCount, (uint)PauseTime, 
			(uint)TotalJumpCount, (uint)TotalRollDownCount, 
			(byte)theCsGlobalData.SingleDailyAmout[6], 
		    (uint)TotalFlyTime,
		    iContinueTag, (isNetFriend ? iContinueID : iFriendID),
		    iThirdTime, 
			firstCtn.NinjaID, firstCtn.NInjaLv, firstCtn.NinjaSword, firstCtn.NinjaSwordLv, firstCtn.Distance,
		    secondCtn.NinjaID, secondCtn.NInjaLv, secondCtn.NinjaSword, secondCtn.NinjaSwordLv, secondCtn.Distance,
		    thirdCtn.NinjaID, thirdCtn.NInjaLv, thirdCtn.NinjaSword, thirdCtn.NinjaSwordLv, thirdCtn.Distance,
		    (byte)(PublicHolder.Instance.GlobalData.isSpeedMode ? 1 : 0),
			(uint)Score_Base, (uint)CoinNum, (uint)theCsGlobalData.SingleDailyAmout[3], 
		    (uint)KillEnemy, (uint)KillEnemyScore, (uint)Obstacle, (uint)ObstacleScore, (uint)CoinScore, (uint)CoinCount, (uint)CoinTotalNum, 
			itemAmount[18], (int)itemTime[18],
		    mpid,
		    DeathKind[0], DeathKind[1], DeathKind[2], DeathKind[3], DeathKind[4], DeathKind[5],
		    (uint)iClearScreenNum, (uint)iInjuredNum, itemAmount[6], (int)itemTime[6],
		    buyAmount[6], getAmount[6], (uint)theCsGlobalData.ninjaInUse.Weapon.weaponID, 
			(uint)theCsGlobalData.ninjaInUse.Weapon.curLevel,
		    (uint)iZeroCtnSwordId, (uint)iFriendSwordLv, 
			true);

		// Swrve Implementation - Send gameplay event
		// 'run_finish'
		// Get Analytic Event Vars
		string strGameMode = string.Empty;
		// The subtype here is "warp" or "normal" and also becomes the suffix of the event name
		// sent at the end of this method.
		if(PublicHolder.Instance.GlobalData.isSpeedMode)
		{
			strGameMode = "warp";
		}
		else
		{
			strGameMode = "normal";
		}
		
		int iTotalItemCount = 0;
		for (int i=0; i< itemAmount.Length; i++)
		{
			iTotalItemCount += itemAmount[i];
		}
		
		// Hits
		int iResurrection =0 ;
		// Each non-zero DeathKind entry counts as one hit. resurrect_count is that number less
		// one. For example, {1, 0, 2, 0, 0, 0} gives 2 hits and 1 resurrection.
		for (int i=0; i< DeathKind.Length; i++)
		{
			if (DeathKind[i] != 0)
				iResurrection++;
		}
		
		// Resurrection
		int iResurrectionCount = iResurrection-1;// total
		
		// Dictionary.Add throws on a repeated key, so each key is added once. The item-gained keys
		// are added at most once, by the two switches below.
		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add ( "event", "gameplay");
		param.Add ( "event_type", "run_finish");
		param.Add ( "event_subtype", strGameMode); 
		param.Add ( "finish_type", "death");
		param.Add ( "sc1_change", ((uint)CoinTotal).ToString());
		param.Add ( "bonus_start_item", (string) AnalyticsEventVariables.run_data_cached["bonus_start_item_name"]);
		param.Add ( "item_using_charge", ((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.OpenRush).ToString());
		param.Add ( "item_using_decoy", ((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Scroll).ToString());
		param.Add ( "item_using_fire_orb", ((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Fire).ToString());
		param.Add ( "item_using_water_orb", ((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Water).ToString());
		param.Add ( "item_using_thunder_orb", ((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Thunder).ToString());
		param.Add ( "item_using_wind_orb", ((List<TreasureName>)AnalyticsEventVariables.run_data_cached["run_powerups_used"]).Contains(TreasureName.Wind).ToString());
		param.Add ( "item_collected_charge", getAmount[0].ToString());
		param.Add ( "item_collected_decoy", getAmount[1].ToString());
		param.Add ( "item_collected_fire_orb", getAmount[3].ToString());
		param.Add ( "item_collected_water_orb", getAmount[6].ToString());
		param.Add ( "item_collected_thunder_orb", getAmount[2].ToString());
		param.Add ( "item_collected_wind_orb", getAmount[4].ToString());
		param.Add ( "skill_activations", runSkillActivations.ToString());
		param.Add ( "total_hits", (iInjuredNum+iResurrection).ToString());
		param.Add ( "resurrect_count", iResurrectionCount.ToString());
		param.Add ( "run_time", iGameTime.ToString());
		param.Add ( "run_distance", ((uint)flDistance).ToString());
		param.Add ( "base_coins", ((uint)CoinNum).ToString());
		// Bonus coins are the total coins less the base coins, with both truncated to unsigned
		// integers before subtracting.
		param.Add ( "bonus_coins", ((uint)CoinTotal-(uint)CoinNum).ToString());
		param.Add ( "base_score", ((uint)Score_Base).ToString());
		param.Add ( "score_bonus_player_level", ((uint)Score_LevelAdd).ToString());
		param.Add ( "score_bonus_character_level", ((uint)Score_Character).ToString());
		param.Add ( "score_bonus_weapon_level", ((uint)Score_Weapon).ToString());
		param.Add ( "score_bonus_other", ((uint)Score_Other).ToString());
		param.Add ( "total_score", iScore.ToString());
		param.Add ( "score_grade", Curpn.ToString());
		param.Add ( "equipped_ninja_name", AnalyticsEventVariables.equipped_ninja_name+string.Empty);
		param.Add ( "equipped_ninja_level", AnalyticsEventVariables.equipped_ninja_level+string.Empty);
		param.Add ( "equipped_weapon_name", AnalyticsEventVariables.equipped_weapon_name+string.Empty);
		param.Add ( "equipped_weapon_level", AnalyticsEventVariables.equipped_weapon_level+string.Empty);
		param.Add ( "equipped_mount_name", AnalyticsEventVariables.equipped_mount_name+string.Empty);
		param.Add ( "equpped_mount_level", AnalyticsEventVariables.equpped_mount_level+string.Empty);
		
		// The upgrade tags that decide which item AfterFinalScoreBoardShow grants also name the
		// gained item here, looked up by a fixed ID in IDToEnglishDatabase.
		switch(iUpgradeToolTag1)
		{
		case 1:
			param.Add ( "item_1_gained", IDToEnglishDatabase.database[201]);
			param.Add ( "item_1_gained_qty", "1");
			break;
		}
		
		switch(iUpgradeToolTag2)
		{
		case 1:
			param.Add ( "item_2_gained", IDToEnglishDatabase.database[106]);
			param.Add ( "item_2_gained_qty", "1");
			break;
		case 2:
			param.Add ( "item_2_gained", IDToEnglishDatabase.database[1001]);
			param.Add ( "item_2_gained_qty", "1");
			break;
		case 3:
			param.Add ( "item_2_gained", IDToEnglishDatabase.database[1002]);
			param.Add ( "item_2_gained_qty", "1");
			break;
		case 4:
			param.Add ( "item_2_gained", IDToEnglishDatabase.database[202]);
			param.Add ( "item_2_gained_qty", "1");
			break;
		case 5:
			param.Add ( "item_2_gained", IDToEnglishDatabase.database[203]);
			param.Add ( "item_2_gained_qty", "1");
			break;
		case 6:
			param.Add ( "item_2_gained", IDToEnglishDatabase.database[204]);
			param.Add ( "item_2_gained_qty", "1");
			break;
		case 7:
			param.Add ( "item_2_gained", IDToEnglishDatabase.database[205]);
			param.Add ( "item_2_gained_qty", "1");
			break;
		}
		// The event name is built from the subtype, giving "gameplay.run_finish.warp" or
		// "gameplay.run_finish.normal".
		SwrveComponent.Instance.SDK.NamedEvent("gameplay.run_finish." + param["event_subtype"],param);

		// callback not needed to interfere
		CSCallBackEvent.singleCallBack.showMenuOnDisconnect = false;
		// An Adjust event is also tracked each time the finish request is sent, before any reply
		// arrives.
		AdjustEvent adjustEvent = new AdjustEvent( "ADJUST_EVENT_TOKEN" );  
		Adjust.trackEvent( adjustEvent ); 		

	}

	/// <summary>
	/// Runs once per finish request. It unsubscribes itself straight away, so later replies no
	/// longer reach it. Row 0 of the table holds these columns: 0 result code, 1 best score, 2 and
	/// 3 bank values, 4 feathers, 5 iron hammers, 6 title ID, 7 title colour, 8 to 18 daily-mission
	/// data and 19 the time-gift flag.
	/// </summary>
	private void OnFinishGame( bool isSuccess, DataFormat.Table tab )
	{
		PublicHolder.Instance.GlobalData.Logger(" on finsh game 4 "+ isSuccess.ToString() + tab,false);
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_FinishGame4_Event -= OnFinishGame;
		
		// stop loading for callback on down;
		if (CSCallBackEvent.singleCallBack.stopLoading) 
		{
			// When stopLoading is set, the flag is cleared and the reply is ignored. The wait
			// circle is still hidden and the handler is still removed, because both happen above.
			CSCallBackEvent.singleCallBack.stopLoading = false;
			return;
		}
		
		uint iScore = (uint)Score_Total;
		
		if (isSuccess && tab != null && tab.Value.Count > 0)
		{
			int iResultCode = 0;
			// A result code that cannot be parsed becomes -10, which no case lists, so it falls
			// into default.
			if (!(int.TryParse(tab.Value[0][0], out iResultCode)))
				iResultCode = -10;
			
			uint iMyBestScore = 0;
			uint iMyCurTitleId = 0;
			uint iMyCurColorId = 0;
			byte iMyCurTitleColor = 0;
			CSGlobalData	theCsGlobalData = PublicHolder.Instance.GlobalData;
			
			// In a C# switch the position of default does not matter. It handles every code not
			// listed below, including the -10 from a parse failure.
			switch(iResultCode)
			{
			// For an unlisted code, the best score, bank, feather and hammer counts and title are
			// still synced from the server row, and then the player is forced out with quit type
			// 2.
			default:
				if (!(uint.TryParse(tab.Value[0][1], out iMyBestScore)))
					iMyBestScore = 0;
				
				// The new-best flag compares this run's score with the local best before the
				// server's best is merged in. The merge keeps the larger of the two.
				if (iScore > theCsGlobalData.myBestScore)
					isBestScore = true;
				
				theCsGlobalData.myBestScore = (uint)Mathf.Max((float)theCsGlobalData.myBestScore, (float)iMyBestScore);
				
				theCsGlobalData.Bank.Reset(tab.Value[0][3], tab.Value[0][2], true);	
				
				int iCostFeatherNum = 0;
				int iCostHammerNum = 0;
				int.TryParse(tab.Value[0][4], out iCostFeatherNum);
				int.TryParse(tab.Value[0][5], out iCostHammerNum);
				
				// The differences between the server's and the local feather and hammer counts are
				// taken before the local counts are overwritten with the server values from
				// columns 4 and 5.
				iCostFeatherNum -= PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Feather);
				iCostHammerNum -= PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Hammer_Iron);
				
				PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Feather, tab.Value[0][4]);
				theCsGlobalData.Treasure.Reset(TreasureName.Hammer_Iron, tab.Value[0][5]);
				
				if (!(uint.TryParse(tab.Value[0][6], out iMyCurTitleId)))
					iMyCurTitleId = 0;
				
				if (!(byte.TryParse(tab.Value[0][7], out iMyCurTitleColor)))
					iMyCurTitleColor = 0;
				
				PublicHolder.Instance.GlobalData.Title.CoverTitleSystem(iMyCurTitleId, iMyCurTitleColor);
				
				csBtnManager.GenForceQuit(2, iResultCode);
				break;
			// Codes -6 to -4 force quit type 2 without touching any local state.
			case -6:
			case -5:
			case -4:
				csBtnManager.GenForceQuit(2, iResultCode);
				break;
			// Codes -3, 0 and 1 are the only path that shows the summary. Code 1 also shows a
			// reward message first.
			case -3:
			case 0:
			case 1:	
				if (iResultCode == 1)
				{
					CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[16],2);
				}		
				
				if (!(uint.TryParse(tab.Value[0][1], out iMyBestScore)))
					iMyBestScore = 0;
				
				if (iScore > theCsGlobalData.myBestScore)
					isBestScore = true;
				
				theCsGlobalData.myBestScore = (uint)Mathf.Max((float)theCsGlobalData.myBestScore, (float)iMyBestScore);
				
				theCsGlobalData.Bank.Reset(tab.Value[0][3], tab.Value[0][2], true);	
				
				if (!(uint.TryParse(tab.Value[0][6], out iMyCurTitleId)))
					iMyCurTitleId = 0;
				
				if (!(byte.TryParse(tab.Value[0][7], out iMyCurTitleColor)))
					iMyCurTitleColor = 0;
				
				PublicHolder.Instance.GlobalData.Title.CoverTitleSystem(iMyCurTitleId, iMyCurTitleColor);
				
				// The flag is cleared because the mission state is reloaded here from columns 8 to
				// 18 of this reply.
				PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = false;
				PublicHolder.Instance.GlobalData.CurrentDailyMission.ResetMissionDataFromServer(tab.Value[0][8], tab.Value[0][9], tab.Value[0][10],
				                                                              tab.Value[0][11], tab.Value[0][12], tab.Value[0][13],
				                                                              tab.Value[0][14], tab.Value[0][15], tab.Value[0][16],
				                                                              tab.Value[0][17], tab.Value[0][18]);
				
				// The summary is shown only after the best score, bank, title and missions have
				// been updated from the reply, so its figures and reward counts match the server.
				AfterFinalScoreBoardShow();
				// Send messages of campaign.
				PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(4u, (uint)flDistance);
				PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(7u, (uint)flDistance);
				
				// Any value in column 19 other than "0", once surrounding spaces are trimmed, sets
				// the time-gift sync flag.
				if (!(tab.Value[0][19].Trim().Equals("0")))
				{
					isSyncTimeGift = true;
				}
				
				break;
			// Codes -2 and -1 reset the game-over state and force quit types 1 and 0. Code -100
			// forces quit type 3 without that reset.
			case -2:
				GameOverInitial();
				csBtnManager.GenForceQuit(1, iResultCode);
				break;
			case -1:
				GameOverInitial();
				csBtnManager.GenForceQuit(0, iResultCode);
				break;
			case -100:
				csBtnManager.GenForceQuit(3, iResultCode);
				break;
			}
		}
		else
		{
			// A failed request, a null table or an empty table shows an error message, records an
			// analytics data-error event with the table text, if any, and returns to the menu.
			PublicHolder.Instance.GlobalData.Logger(" check data efficient fail>>>>>>>>>>>>>>>",false);
			CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[17],5);
			
			// Swrve SDK Error Event
			SwrveGameMetricCalculator.Instance.LogErrorEvent(
				"data_error", "finish_game", 
				SwrveGameMetricCalculator.serverParameters, (tab != null ? tab.ToString() : string.Empty), "connected", 
				SwrveGameMetricCalculator.ServerLatency());
			
			csBtnManager.ClickResumeSceneToMenu();
		}
	}
	
	/// <summary>
	/// Only Single and Battle modes grant the reward item and show the summary panel. Other modes
	/// show the tutorial result instead, when a title exam is running or the tutorial check returns
	/// false.
	/// </summary>
	void AfterFinalScoreBoardShow()
	{
		if ((PublicHolder.Instance.GlobalData.theGameMode == GameMode.Single) || 
		    (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle))
		{
			// Upgrade tag 1 equal to 1 grants one iron hammer and lowers the pending hammer
			// counter. No other value does anything.
			switch (iUpgradeToolTag1)
			{
			case 1:
				PublicHolder.Instance.GlobalData.TotalHammerAdd -= 1;
				PublicHolder.Instance.GlobalData.Treasure.AddTreasure(TreasureName.Hammer_Iron, 1);
				break;
			}
			
			// Upgrade tag 2 picks one item to grant: 1 feather (which also triggers the Phenix
			// handler), 2 meat, 3 milk, and 4 to 7 wind, thunder, fire and water hammers. Each
			// case lowers its own pending counter by one.
			switch(iUpgradeToolTag2)
			{
			case 1:
			    PublicHolder.Instance.GlobalData.GetFeatherNum -= 1;
			    PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(DragonName.Phenix);
				PublicHolder.Instance.GlobalData.Treasure.AddTreasure(TreasureName.Feather, 1);
			    break;
			case 2:
				PublicHolder.Instance.GlobalData.Treasure.AddTreasure(TreasureName.Meat, 1);
				PublicHolder.Instance.GlobalData.MeatAndMilkNum -= 1;
				break;
			case 3:
				PublicHolder.Instance.GlobalData.Treasure.AddTreasure(TreasureName.Milk, 1);
				PublicHolder.Instance.GlobalData.MeatAndMilkNum -= 1;
				break;
			case 4:
				PublicHolder.Instance.GlobalData.Treasure.AddTreasure(TreasureName.Hammer_Wind, 1);
				PublicHolder.Instance.GlobalData.WeaponHammerNum -= 1;
				break;
			case 5:
				PublicHolder.Instance.GlobalData.Treasure.AddTreasure(TreasureName.Hammer_Thunder, 1);
				PublicHolder.Instance.GlobalData.WeaponHammerNum -= 1;
				break;
			case 6:
				PublicHolder.Instance.GlobalData.Treasure.AddTreasure(TreasureName.Hammer_Fire, 1);
				PublicHolder.Instance.GlobalData.WeaponHammerNum -= 1;
				break;
			case 7:
				PublicHolder.Instance.GlobalData.Treasure.AddTreasure(TreasureName.Hammer_Water, 1);
				PublicHolder.Instance.GlobalData.WeaponHammerNum -= 1;
				break;
			
			default:
				break;
			}
			summaryRoot.gameObject.SetActive(true);

			// Score Modifier
			if(!PublicHolder.Instance.GlobalData.isSpeedMode)
			{
				summaryGameModeImage.sprite = gameModeLibrary.GetSpriteByID("classic");
			}
			else
			{
				summaryGameModeImage.sprite = gameModeLibrary.GetSpriteByID("warp");
			}

			// The score-modifier image is shown only in speed mode, matching the warp mode sprite
			// chosen above.
			summaryScoreModifierImage.gameObject.SetActive(PublicHolder.Instance.GlobalData.isSpeedMode);

			ShowMission();
			
			summaryLeftRoot.Show(0.5f, 0, true,false);
			summaryRightRoot.Show(0.5f, 0, true,false);			
			summaryShareButton.gameObject.SetActive(true);
			
			// Any earlier continue panel is destroyed before a new one is made, so at most one
			// panel exists. The new panel takes the prefab's anchored position, is shifted 20
			// units left and shows the friend or net-continue data for iContinueIndex.
			if (iContinueNum > 0)
			{
				if (theContineInfo != null)
				{
					Destroy(theContineInfo);
				}
				theContineInfo = (GameObject)Instantiate(summaryFriendInfoPrefab);
				theContineInfo.transform.SetParent(summaryFriendInfoParent);
				theContineInfo.transform.localScale = Vector3.one;
				RectTransform theRectTransform = theContineInfo.GetComponent<RectTransform>();
				theRectTransform.anchoredPosition = summaryFriendInfoPrefab.GetComponent<RectTransform>().anchoredPosition;
				
				theRectTransform.localPosition -= new Vector3(20f, 0, 0);
				theContineInfo.GetComponent<CSContinueInfo>().ShowFriendInfo(isNetFriend, iContinueIndex);
			}
			
			
			summaryPerformanceRoot.localScale = Vector3.zero;
			
			// In normal mode the count-up starts from the base score. In speed mode it starts from
			// half of mScore_Total.
			if (!PublicHolder.Instance.GlobalData.isSpeedMode)
			{
				finalScoreText.SetText( ((int)Score_Base).ToString() );
			}
			else
			{
				finalScoreText.SetText( ((int)( mScore_Total * 0.5f )).ToString() );				
			}
			summaryScoreGained.text = ((int)(Score_Total - Score_Base)).ToString();
			distanceText.text = ( (int)flDistance).ToString();
			
			// Check if clear activity lock score that use for matching
			PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.Distance_Single, (int)flDistance);
			
			// Displayed coins are capped at 8500 before the bonus is applied, so a capped total
			// can show more than 8500. For example, a 10 percent bonus shows 9350 "(Full)".
			uint iDisplayCoinNum = (uint)CoinTotal;
			
			bool isCoinPastLimit = false;
			if (iDisplayCoinNum >= 8500)
			{
				iDisplayCoinNum = 8500;
				isCoinPastLimit = true;
			}
			
			int iCoinAdd = PublicHolder.Instance.GlobalData.ActSystem.GetCoinAdd();
			float coinAddPercentage = 1f + (iCoinAdd	* 0.01f);
			// Without the cap, the total line shows the bonus-adjusted base coins and the gained
			// line shows the rest. For example, with CoinNum 400, CoinTotal 600 and a 10 percent
			// bonus, it shows 440 and +220.
			uint iBaseCoin =  (uint)((CoinNum) * coinAddPercentage);
			if (iCoinAdd > 0)
			{
				iDisplayCoinNum = (uint)((float)iDisplayCoinNum * (1f + (iCoinAdd * 0.01f)));
			}
			
			if (isCoinPastLimit)
			{
				summaryCoinsTotal.text =  iDisplayCoinNum.ToString() + "(Full)";
				summaryCoinsGained.text = string.Empty;
			}
			else
			{
				summaryCoinsTotal.text =  iBaseCoin.ToString();
				summaryCoinsGained.text = "+" + (iDisplayCoinNum - iBaseCoin).ToString();
			}
			
			
			// The gained-score row starts flattened to zero height. A gain above 10 opens it over
			// 0.3 s after a 0.5 s delay and then calls AddScoreToTotalScore. A smaller gain skips
			// straight to the final values.
			summaryScoreGainedRoot.localScale = new Vector3(1, 0, 1);
			if (Score_Total - Score_Base > 10)
			{
				iTween.ScaleTo(summaryScoreGainedRoot.gameObject, iTween.Hash(
					"y", 1, "time",0.3f,
					"delay", 0.5f,
					"oncomplete", "AddScoreToTotalScore",
					"oncompletetarget", gameObject));
			}
			else
			{
				ClickSkipScoreAdd();
			}
			
			PerformName thePerform = PublicHolder.Instance.GlobalData.GetPerformByScore((uint)Score_Total);
			string strPerform = string.Empty;
			switch (thePerform)
			{
			case PerformName.E:
				strPerform = "E";
				break;
			case PerformName.F:
				strPerform = "F";
				break;
			case PerformName.D:
				strPerform = "D";
				break;
			case PerformName.C:
				strPerform = "C";
				break;
			case PerformName.B:
				strPerform = "B";
				break;
			case PerformName.A:
				strPerform = "A";
				break;
			case PerformName.S:
				strPerform = "S";
				break;
			case PerformName.SS:
				strPerform = "SS";
				break;
			case PerformName.SSS:
				strPerform = "SSS";
				break;
			}

			string strGameMode = string.Empty;
			if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Single)
			{
				strGameMode = "Classic";
			}
			else if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
			{
				strGameMode = "Warp";
			}
			// The analytics session is ended once the summary has been set up.
			SwrveGameMetricCalculator.Instance.EndSession();
		}
		else
		{
			if (PublicHolder.Instance.GlobalData.isTitleExam || 
			    !PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial())
				csTutorialHint.ShowResult(true);
		}
	}
	
	/// <summary>
	/// Base score counts double only in speed mode played as Single; Battle mode in speed mode adds
	/// the plain amount.
	/// </summary>
	void AddScoreBase(float _score)
	{
		if ((PublicHolder.Instance.GlobalData.isSpeedMode) && 
		    (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Single))
		{
			Score_Base += _score*2;
		}
		else
		{
			Score_Base += _score;
		}
	}
	
	
	/// <summary>
	/// Starts two 2-second tweens after a 0.5 s delay. One counts the total up from base to total
	/// through UpdateScore. The other counts the gain down to 0 through UpdateAddScore and calls
	/// ShowPerformAnim when it finishes. The result sound is scheduled to play at the same time.
	/// </summary>
	void AddScoreToTotalScore()
	{
		
		iTween.ValueTo(gameObject, iTween.Hash("from", Score_Base, "to", Score_Total,
		                                       "time", 2f,
		                                       "delay", 0.5f,
		                                       "onupdate", "UpdateScore"));
		
		iTween.ValueTo(gameObject, iTween.Hash("from", Score_Total - Score_Base, "to", 0,
		                                       "time", 2f,
		                                       "delay", 0.5f,
		                                       "onupdate", "UpdateAddScore", 
		                                       "oncomplete", "ShowPerformAnim",
		                                       "oncompletetarget", gameObject));		
		
		Invoke("PlayResultGetScore", 0.5f);
	}
	
	/// <summary>
	/// Called on each update of the count-up tween to show the current total.
	/// </summary>
	void UpdateScore(int iNewScore)
	{
		finalScoreText.SetText( iNewScore.ToString() );
	}
	
	/// <summary>
	/// Called on each update of the count-down tween to show the gain that remains.
	/// </summary>
	void UpdateAddScore(int iNewScore)
	{
		summaryScoreGained.text = iNewScore.ToString();
	}
	
	/// <summary>
	/// Stopping every tween on this object also prevents the ShowPerformAnim completion callback.
	/// That is why it is called directly here, after the pending sound is cancelled and the final
	/// total is written.
	/// </summary>
	public void ClickSkipScoreAdd()
	{
		iTween.Stop(gameObject);
		CancelInvoke("PlayResultGetScore");
		finalScoreText.SetText( ((int)Score_Total).ToString() );
		ShowPerformAnim();
	}
	
	/// <summary>
	/// Creates the score-detail panel only once. It stretches the panel to fill its parent by
	/// zeroing its offsets. Later clicks do nothing while the panel still exists.
	/// </summary>
	public void ClickScoreDetail()
	{
		if (theScoreDetail == null)
		{
			theScoreDetail = (GameObject)Instantiate(summaryScoreDetailPrefab);
			theScoreDetail.transform.SetParent(revivalRootParent);
			theScoreDetail.transform.localScale = Vector3.one;
			RectTransform theRect = theScoreDetail.GetComponent<RectTransform>();
			theRect.anchoredPosition = Vector2.zero;
			
			theRect.offsetMin = Vector2.zero;
			theRect.offsetMax = Vector2.zero;
			
			
			theScoreDetail.GetComponent<CSScoreDetail>().ShowDetailScore((int)Score_Base, (int)Score_LevelAdd,
			                                                           (int)Score_Character, (int)Score_Weapon,
			                                                           (int)Score_Other, (int)Score_Total);
		}
	}
	
	#endregion
}
