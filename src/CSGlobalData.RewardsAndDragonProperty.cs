/*
 * Parses server replies for the daily login reward, the competition ranking, and strangers offered
 * for a continue challenge into client state, and holds helpers for league pool text, friend-count
 * rewards, dragon score and coin bonuses, and logging. Each network handler first unsubscribes
 * itself from its PublicHolder callback event, so it runs once per request, and requesters
 * unsubscribe before subscribing so only one copy of the handler is ever attached. Row data comes
 * as string columns read by fixed index, and any unparsable column falls back to a default instead
 * of failing. Costs, levels and distances in the nested types are stored XOR-ed with myintSecretor
 * or myuintSecretor and XOR-ed again on read, so the raw fields never hold the plain value. Login
 * reward handling can chain into ReadSystemActivity while a loading sequence is running, and the
 * competition handler always continues with GetCompetitionStatusFromServer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MobileClient;
using System.Linq;
using System.Security.Cryptography;
using System.Diagnostics;

public partial class CSGlobalData : MonoBehaviour
{
	/// <summary>
	/// Handles the login record reply: it reads one row of at least 18 columns and hands the parsed
	/// values to DailyRewardSingleton, with a flag telling whether this is a new login.
	/// </summary>
	private void OnGetLoginReward(bool isSuccess, DataFormat.Table tab)
	{
		// During the system loading sequence the wait circle stays up, because this handler chains
		// into another request below.
		if (!mIsSystemLoading)
		{
			CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		}
		PublicHolder.Instance.NetworkCallback.Callback_GetLoginRecord_Event -= new CSNetWorkCallBack.CallbackDelegate(OnGetLoginReward);
		if (isSuccess)
		{
			// The row is read up to index 17, so FieldCount must be at least 18; shorter or empty
			// replies only log their shape.
			if (tab != null && tab.Value.Count > 0 && tab.FieldCount > 17)
			{
				uint lastLoginTime = 0;
				// Each column is parsed on its own, and an unparsable value becomes 0 rather than
				// aborting the whole row.
				if (!uint.TryParse(tab.Value[0][0], out lastLoginTime))
				{
					lastLoginTime = 0;
				}
				
				byte totalLoginDay = 0;
				if (!byte.TryParse(tab.Value[0][1], out totalLoginDay))
				{
					totalLoginDay = 0;
				}
				
				byte consecutiveLoginDay = 0;
				if (!byte.TryParse(tab.Value[0][2], out consecutiveLoginDay))
				{
					consecutiveLoginDay = 0;
				}
				
				uint thisLoginTime = 0;
				if (!uint.TryParse(tab.Value[0][3], out thisLoginTime))
				{
					thisLoginTime = 0;
				}
				
				int weekConsecutiveLoginDay = 0;
				if (!int.TryParse(tab.Value[0][4], out weekConsecutiveLoginDay))
				{
					weekConsecutiveLoginDay = 0;
				}
				
				uint vipGetYesterdayTime = 0;
				if (!uint.TryParse(tab.Value[0][5], out vipGetYesterdayTime))
				{
					vipGetYesterdayTime = 0;
				}
				
				int vipConsecutiveGetYesterdayRewardDay = 0;
				if (!int.TryParse(tab.Value[0][6], out vipConsecutiveGetYesterdayRewardDay))
				{
					vipConsecutiveGetYesterdayRewardDay = 0;
				}
				
				uint vipGetCurDayRewardTime = 0;
				if (!uint.TryParse(tab.Value[0][7], out vipGetCurDayRewardTime))
				{
					vipGetCurDayRewardTime = 0;
				}
				
				int vipConsecutiveGetCurDayRewardDay = 0;
				if (!int.TryParse(tab.Value[0][8], out vipConsecutiveGetCurDayRewardDay))
				{
					vipConsecutiveGetCurDayRewardDay = 0;
				}
				
				uint svipGetYesterdayTime = 0;
				if (!uint.TryParse(tab.Value[0][9], out svipGetYesterdayTime))
				{
					svipGetYesterdayTime = 0;
				}
				
				int svipConsecutiveGetYesterdayRewardDay = 0;
				if (!int.TryParse(tab.Value[0][10], out svipConsecutiveGetYesterdayRewardDay))
				{
					svipConsecutiveGetYesterdayRewardDay = 0;
				}
				
				uint svipGetCurDayRewardTime = 0;
				if (!uint.TryParse(tab.Value[0][11], out svipGetCurDayRewardTime))
				{
					svipGetCurDayRewardTime = 0;
				}
				
				int svipConsecutiveGetCurDayRewardDay = 0;
				if (!int.TryParse(tab.Value[0][12], out svipConsecutiveGetCurDayRewardDay))
				{
					svipConsecutiveGetCurDayRewardDay = 0;
				}
				
				uint avipGetYesterdayTime = 0;
				if (!uint.TryParse(tab.Value[0][13], out avipGetYesterdayTime))
				{
					avipGetYesterdayTime = 0;
				}
				
				int avipConsecutiveGetYesterdayRewardDay = 0;
				if (!int.TryParse(tab.Value[0][14], out avipConsecutiveGetYesterdayRewardDay))
				{
					avipConsecutiveGetYesterdayRewardDay = 0;
				}
				
				uint avipGetCurDayRewardTime = 0;
				if (!uint.TryParse(tab.Value[0][15], out avipGetCurDayRewardTime))
				{
					avipGetCurDayRewardTime = 0;
				}
				
				int avipConsecutiveGetCurDayRewardDay = 0;
				if (!int.TryParse(tab.Value[0][16], out avipConsecutiveGetCurDayRewardDay))
				{
					avipConsecutiveGetCurDayRewardDay = 0;
				}
				
				uint lastActivityChangeTime = 0;
				if (!uint.TryParse(tab.Value[0][17], out lastActivityChangeTime))
				{
					lastActivityChangeTime = 0;
				}
				
				
				// Equal times mean the server saw no new login since the last one, so no fresh
				// daily reward is offered.
				if (thisLoginTime != lastLoginTime)
				{
					// The streak survives only if this login is exactly one day (86400 seconds)
					// after the last; e.g. last 1000 and this 87400 keep totalLoginDay, any other
					// gap resets it to 0.
					if (thisLoginTime - lastLoginTime != 24 * 3600)
					{
						totalLoginDay = 0;
					}
					// totalLoginDay stays in 0..6; a value of 7 or more starts the cycle again at
					// 0.
					if (totalLoginDay > 6)
					{
						totalLoginDay = 0;
					}
					
					DailyRewardSingleton.LoadNormalDailyReward(
						totalLoginDay,
						consecutiveLoginDay,
						thisLoginTime,
						weekConsecutiveLoginDay,
						vipGetYesterdayTime,
						vipConsecutiveGetYesterdayRewardDay,
						vipGetCurDayRewardTime,
						vipConsecutiveGetCurDayRewardDay,
						svipGetYesterdayTime,
						svipConsecutiveGetYesterdayRewardDay,
						svipGetCurDayRewardTime,
						svipConsecutiveGetCurDayRewardDay,
						avipGetYesterdayTime,
						avipConsecutiveGetYesterdayRewardDay,
						avipGetCurDayRewardTime,
						avipConsecutiveGetCurDayRewardDay,
						lastActivityChangeTime,
						true);
				}
				else
				{
					// The reward flag is cleared before loading, and the final argument false
					// marks the data as a repeat login.
					DailyRewardSingleton.HasDailyReward = false;
					
					DailyRewardSingleton.LoadNormalDailyReward(
						totalLoginDay,
						consecutiveLoginDay,
						thisLoginTime,
						weekConsecutiveLoginDay,
						vipGetYesterdayTime,
						vipConsecutiveGetYesterdayRewardDay,
						vipGetCurDayRewardTime,
						vipConsecutiveGetCurDayRewardDay,
						svipGetYesterdayTime,
						svipConsecutiveGetYesterdayRewardDay,
						svipGetCurDayRewardTime,
						svipConsecutiveGetCurDayRewardDay,
						avipGetYesterdayTime,
						avipConsecutiveGetYesterdayRewardDay,
						avipGetCurDayRewardTime,
						avipConsecutiveGetCurDayRewardDay,
						lastActivityChangeTime,
						false);
				}
			}
			else
			{
				if (tab != null)
					Logger(" login reward num is " + tab.Value.Count.ToString() + " field count is " + tab.FieldCount.ToString());
			}
		}
		else
		{
			// The first cell of the reply is appended to the warning only when the table has at
			// least one row and one column.
			Logger(" fail on get login reward" + ((tab != null && tab.Value != null && tab.Value.Count > 0 && tab.FieldCount > 0) ? tab.Value[0][0] : string.Empty), true);
		}
		
		// While loading, the chain continues with the system activity read; unsubscribing first
		// keeps OnReadSystemActivity attached exactly once.
		if (mIsSystemLoading)
		{
			PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event -= new CSNetWorkCallBack.CallbackDelegate(OnReadSystemActivity);
			PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event += new CSNetWorkCallBack.CallbackDelegate(OnReadSystemActivity);
			
			client.ReadSystemActivity(myId, 0, true);
		}

		// The newer loading path shows the wait circle again before issuing the same system
		// activity read.
		if (IsNewSystemLoading)
		{
			PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event -= new CSNetWorkCallBack.CallbackDelegate(OnReadSystemActivity);
			PublicHolder.Instance.NetworkCallback.Callback_ReadSystemActivity_Event += new CSNetWorkCallBack.CallbackDelegate(OnReadSystemActivity);
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			client.ReadSystemActivity(myId, 0, true);
		}
	}

	/// <summary>
	/// Handles the competition reward reply, which has two shapes: a single column holding the
	/// player's rank, or full rows describing each ranked player for the reward board.
	/// </summary>
	private void OnReadCompetitionReward(bool isSuccess, DataFormat.Table tab)
	{
		if (!mIsSystemLoading)
		{
			CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		}
		// Competition status is requested before the reply is inspected, so it is fetched whether
		// the reward read succeeded or not.
		PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event -= new CSNetWorkCallBack.CallbackDelegate(OnReadCompetitionReward);
		// no matter the result of On Read Competition Reward
		// we still need to check what we can do on Competition status..
		GetCompetitionStatusFromServer();
		
		if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0)
		{
			// Stored rewards are cleared only when the reply has rows, so a failed read keeps the
			// previous list.
			AllCompetitionsRewards.Clear();
			// A single column means only the player's own rank was returned.
			if (tab.FieldCount <= 1)
			{
				// An unparsable rank falls back to iMaxRankListCount without the decrement; a
				// parsed rank is lowered by one, e.g. "5" becomes 4.
				int curRank = iMaxRankListCount;
				if (!int.TryParse(tab.Value[0][0], out curRank))
				{
					curRank = iMaxRankListCount;
				}
				else
				{
					curRank--;		// sub one to get the TRUE data
				}
				// The rank is kept XOR-ed with myintSecretor.
				mCurRank = curRank ^ myintSecretor;
				isShowRankRewardWithoutBoard = true;
			}
			else
			{
				// Each row is read up to index 14, so rows need at least 15 columns; column 12 is
				// not read.
				for (int i = 0; i < tab.Value.Count; i++)
				{
					uint l_id;
					// Rows whose id cannot be parsed are skipped entirely.
					if (!uint.TryParse(tab.Value[i][0], out l_id))
					{
						continue;
					}
					
					// Only the player's own row sets lastPoolType.
					if (l_id == PublicHolder.Instance.GlobalData.myId)
					{
						byte bytLST_POOL = 0;
						// Column 11 is read only when the table is wide enough; otherwise the pool
						// stays 0 and falls to the default below.
						if (tab.FieldCount > 11)	// the last pool nal string
						{
							if (!byte.TryParse(tab.Value[i][11], out bytLST_POOL))
							{
								bytLST_POOL = 0;
							}
						}
						
						// Pool values outside 1..PoolKind become 1, and the value is shifted down
						// by one for the enum, e.g. 3 maps to PoolType index 2 and 0 maps to index
						// 0.
						if (bytLST_POOL <= 0 || bytLST_POOL > PublicHolder.Instance.GlobalData.PoolKind)
						{
							bytLST_POOL = 1;
						}
						PublicHolder.Instance.GlobalData.lastPoolType = (PoolType)(bytLST_POOL - 1);	// 0 - 7
					}
					
					string _name = tab.Value[i][1].Trim();
					if (string.IsNullOrEmpty(_name))
					{
						_name = "Player";
					}
					
					uint _fubenpass = 0;
					if (!uint.TryParse(tab.Value[i][2], out _fubenpass))
					{
						_fubenpass = 0;
					}
					
					// The VIP level is never read from the reply and is passed on as 0.
					uint _vipLevel = 0;
					uint _score = 0;
					if (!uint.TryParse(tab.Value[i][3], out _score))
					{
						_score = 0;
					}
					
					// A ninja index outside 0..NinjaKind-1 falls back to XiaoHei.
					NinjaName _sex = NinjaName.XiaoHei;
					int _sexID = -1;
					if (int.TryParse(tab.Value[i][4], out _sexID) && _sexID >= 0 && _sexID < PublicHolder.Instance.GlobalData.NinjaKind)
					{
						_sex = (NinjaName)_sexID;
					}
					byte isShow = 0;
					if (!byte.TryParse(tab.Value[i][5], out isShow))
					{
						isShow = 0;
					}
					// A zero show flag hides the real ninja and forces XiaoHei even when the index
					// was valid.
					if (isShow <= 0)
					{
						_sex = NinjaName.XiaoHei;
					}
					
					int _weaponid = weaponTemp_Default.id;
					int id = -1;
					// A weapon id is kept only if IsWeaponIDCorrect accepts it; otherwise the
					// default weapon template id is used.
					if (int.TryParse(tab.Value[i][6], out id) && IsWeaponIDCorrect(id))
					{
						_weaponid = id;
					}
					
					byte isShowWp = 0;
					if (!byte.TryParse(tab.Value[i][7], out isShowWp))
					{
						isShowWp = 0;
					}
					// A zero weapon show flag forces the default weapon.
					if (isShowWp <= 0)
					{
						_weaponid = weaponTemp_Default.id;
					}

					DragonName _dragon = DragonName.Nothing;
					int s = -1;
					// An unparsable dragon column is treated as 0, which maps to enum value 1
					// below, not to Nothing.
					if (!int.TryParse(tab.Value[i][8], out s))
					{
						s = 0;
					}
					
					// The server index is zero-based and the enum reserves 0 for Nothing, so index
					// s becomes DragonName s+1; s must be below DragonKind-1 to stay in range.
					if (s >= 0 && s < PublicHolder.Instance.GlobalData.DragonKind - 1)
					{
						_dragon = (DragonName)(s + 1);
					}
					else
					{
						_dragon = DragonName.Nothing;
					}
					
					byte isShowMount = 0;
					if (!byte.TryParse(tab.Value[i][9], out isShowMount))
					{
						isShowMount = 0;
					}
					
					// A zero mount flag hides the dragon; a nonzero flag is lowered by one before
					// being stored.
					if (isShowMount <= 0)
					{
						_dragon = DragonName.Nothing;
					}
					else
					{
						isShowMount--;
					}
					
					byte character = 0;
					if (!byte.TryParse(tab.Value[i][10], out character))
					{
						character = 0;
					}
					// Column 10 is cast to TitleName without a range check.
					TitleName title = (TitleName)character;
					
					byte type = 0;
					if (!byte.TryParse(tab.Value[i][13], out type))
					{
				        type = 0;
					}
					
					byte col = 0;
					if (!byte.TryParse(tab.Value[i][14], out col))
					{
				        col = 0;
					}
					
					AllCompetitionsRewards.AddCompetitionProperty(l_id, _name, _vipLevel, _score, _sex, isShow, _weaponid, isShowWp, _fubenpass, title, _dragon, isShowMount, type, col);
				}

				// Ranks are recomputed once after all rows are added, and the board flag is set
				// only on this path.
				AllCompetitionsRewards.ResetAllRank(true);
				isShowRankRewardWithBoard = true;
			}
		}
		else
		{
			Logger(" first place no reward", true);
		}
		// The new loading sequence continues with its popup whatever the reply was.
		if (IsNewSystemLoading)
		{
			CSNinja.singleNinja.NewLoadingPopUp();
		}
	}
	
	/// <summary>
	/// Exposes the list itself, so callers see later additions made by OnGetStrangerToContinue.
	/// </summary>
	public List<ContinueNinjaProperty> ListOfContinueNinja
	{
		get
		{
			return mListOfContinueNinja;
		}
	}
	/// <summary>
	/// Requests strangers for the continue challenge; unsubscribing first keeps the handler
	/// attached exactly once.
	/// </summary>
	public void GetContinueNinjaFromServer()
	{
		PublicHolder.Instance.NetworkCallback.Callback_GetStrangerToContinue_Event -= new CSNetWorkCallBack.CallbackDelegate(OnGetStrangerToContinue);
		PublicHolder.Instance.NetworkCallback.Callback_GetStrangerToContinue_Event += new CSNetWorkCallBack.CallbackDelegate(OnGetStrangerToContinue);
		PublicHolder.Instance.GlobalData.client.GetStrangerToContinue(PublicHolder.Instance.GlobalData.myId, true);
	}
	// 生成继续挑战的忍者
	private void OnGetStrangerToContinue(bool isSuccess, DataFormat.Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_GetStrangerToContinue_Event -= new CSNetWorkCallBack.CallbackDelegate(OnGetStrangerToContinue);
		if (isSuccess)
		{
			if (tab != null)
			{
				for (int i = 0; i < tab.Value.Count; i++)
				{
					uint _id;
					if (!uint.TryParse(tab.Value[i][0], out _id))
					{
						continue;
					}
					
					// An empty name is replaced by "Player" followed by the result of Encrypt on
					// the id, so each unnamed entry gets a name derived from its id.
					string _name = tab.Value[i][1].Trim();
					if (string.IsNullOrEmpty(_name))
					{
						_name = "Player" + this.Encrypt(_id).ToString();
					}
					
					NinjaName _sex = NinjaName.XiaoHei;
					int _sexID = -1;
					// Same ninja, weapon and dragon fallbacks as in the competition rows, using
					// this instance's NinjaKind and DragonKind.
					if (int.TryParse(tab.Value[i][2], out _sexID) && _sexID >= 0 && _sexID < NinjaKind)
					{
						_sex = (NinjaName)_sexID;
					}
					byte isShow = 0;
					if (!byte.TryParse(tab.Value[i][3], out isShow))
					{
						isShow = 0;
					}
					if (isShow <= 0)
					{
						_sex = NinjaName.XiaoHei;
					}
					
					int _weaponid = weaponTemp_Default.id;
					int id = -1;
					if (int.TryParse(tab.Value[i][4], out id) && IsWeaponIDCorrect(id))
					{
						_weaponid = id;
					}
					
					byte isShowWp = 0;
					if (!byte.TryParse(tab.Value[i][5], out isShowWp))
					{
						isShowWp = 0;
					}
					if (isShowWp <= 0)
					{
						_weaponid = weaponTemp_Default.id;
					}
					DragonName _dragon = DragonName.Nothing;
					int s = -1;
					if (!int.TryParse(tab.Value[i][6], out s))
					{
						s = 0;
					}
					
					if (s >= 0 && s < DragonKind - 1)
					{
						_dragon = (DragonName)(s + 1);
					}
					else
					{
						_dragon = DragonName.Nothing;
					}
					// Null friend entries are ignored; a stranger sharing an id with a friend is
					// logged and left out.
					FriendProperty _friendResult = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find((obj) => {return obj == null ? false : obj.id == _id;});
					if (_friendResult == null)
					{
						// Entries are appended to the existing list, which this handler does not
						// clear.
						mListOfContinueNinja.Add(new ContinueNinjaProperty(_id, _name, _sex, isShow, _weaponid, isShowWp, _dragon));
					}
					else
					{
						Logger(" some one has the same id with your friend list name is " + _friendResult.nickname, true);
					}
				}
				
			}
			else
			{
				Logger(" on get stranger to continue fail inside ..", true);
			}
		}
		else
		{
			Logger(" on get stranger to continue fail ..", true);
		}
	}

	/// <summary>
	/// Returns an empty string for any index outside PoolName.
	/// </summary>
	public string GetPoolName(int _idx)
	{
		if (_idx < 0 || _idx >= PoolName.Length)
		{
			return string.Empty;
		}
		return PoolName [_idx];
	}

	/// <summary>
	/// Builds the league result text from the difference between thePoolType and lastPoolType,
	/// choosing localized keys by that difference and by whether lastPoolType is at either end of
	/// the range.
	/// </summary>
	public string GetPoolTypeDescribe()
	{
		// e.g. last pool 3 and this pool 2 give -1, this pool 4 gives 1, and equal pools or any
		// gap of two or more fall to the default case.
		int iDoffValue = ((int)thePoolType - (int)lastPoolType);
		int iThisNalIdx = (int)thePoolType;
		switch (iDoffValue)
		{
			case -1:		// 晋升
			{
				// Promotion text names the last pool; Wangzhe7 as the last pool swaps the opening
				// key to 004.
				if (lastPoolType != PoolType.Wangzhe7)
					return Language.Get("MENUS_WEEKLY_RATING_LEAGUE_002", "Game.unity") + ' '
					+ GetPoolName((int)lastPoolType) + ' ' + Language.Get("MENUS_WEEKLY_RATING_LEAGUE_005", "Game.unity") + ' '	// there must be any check to avoid EXP
					+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_007", "Game.unity") + ' ' + Language.Get("MENUS_WEEKLY_RATING_LEAGUE_006", "Game.unity");
				else
					return Language.Get("MENUS_WEEKLY_RATING_LEAGUE_004", "Game.unity") + ' ' + GetPoolName((int)lastPoolType) + ' '
					+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_005", "Game.unity") + ' ' + Language.Get("MENUS_WEEKLY_RATING_LEAGUE_007", "Game.unity")
					+ ' ' + Language.Get("MENUS_WEEKLY_RATING_LEAGUE_006", "Game.unity");
			}
			case 1:			// 降级
			{
				// Relegation text names the last pool; Xinshou0 as the last pool swaps the opening
				// key to 003.
				if (lastPoolType != PoolType.Xinshou0)
					return Language.Get("MENUS_WEEKLY_RATING_LEAGUE_000", "Game.unity") + ' ' + GetPoolName((int)lastPoolType) + ' '
					+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_005", "Game.unity") + ' ' + Language.Get("MENUS_WEEKLY_RATING_LEAGUE_008", "Game.unity") + ' '
					+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_006", "Game.unity");
				else
					return Language.Get("MENUS_WEEKLY_RATING_LEAGUE_003", "Game.unity") + ' ' + GetPoolName((int)lastPoolType) + ' '
					+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_005", "Game.unity") + ' ' + Language.Get("MENUS_WEEKLY_RATING_LEAGUE_008", "Game.unity") + ' '
					+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_006", "Game.unity");
			}
			// The default case names the current pool instead, and its opening key depends only on
			// whether the last pool was Xinshou0, Wangzhe7 or neither.
			default:		// 保级
			{
				switch (lastPoolType)
				{
			        case PoolType.Xinshou0:
				        return Language.Get("MENUS_WEEKLY_RATING_LEAGUE_002", "Game.unity") + ' ' + this.GetPoolName(iThisNalIdx) + ' '
				        	+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_005", "Game.unity") + ' ' + Language.Get("MENUS_WEEKLY_RATING_LEAGUE_009", "Game.unity") + ' '
				        	+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_006", "Game.unity");
			        case PoolType.Wangzhe7:
				        return Language.Get("MENUS_WEEKLY_RATING_LEAGUE_000", "Game.unity") + ' ' + this.GetPoolName(iThisNalIdx) + ' '
				        	+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_005", "Game.unity") + ' ' + Language.Get("MENUS_WEEKLY_RATING_LEAGUE_009", "Game.unity") + ' '
				        	+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_006", "Game.unity");
			        default:
				        return Language.Get("MENUS_WEEKLY_RATING_LEAGUE_001", "Game.unity") + ' ' + this.GetPoolName(iThisNalIdx) + ' '
				        	+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_005", "Game.unity") + ' ' + Language.Get("MENUS_WEEKLY_RATING_LEAGUE_009", "Game.unity") + ' '
				        	+ Language.Get("MENUS_WEEKLY_RATING_LEAGUE_006", "Game.unity");
				}
			}
		}
	}
	
	/// <summary>
	/// Created lazily on first access and reused afterwards.
	/// </summary>
	public TimeLimitGift LimitGift
	{
		get
		{
			if (mLimitGift == null)
			{
				mLimitGift = new TimeLimitGift();
			}
			return mLimitGift;
		}
	}
	
	/// <summary>
	/// Asks the server to refresh the add-friend bonus when the friend count has reached a reward
	/// step above iTotalFriendAdd.
	/// </summary>
	public void RefreshAddFriendReward()
	{
		// the friend list holds the player too
		int friendCount = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count - 1;
		int[] rewardSteps = { 3, 5, 10, 15, 20, 25, 30 };
		int reachedStep = 0;
		// Steps are ascending, so reachedStep ends as the highest one met; e.g. 12 list entries
		// give 11 friends and reachedStep 10, and fewer than 3 friends give 0.
		foreach (int step in rewardSteps)
		{
			if (friendCount >= step)
			{
				reachedStep = step;
			}
		}
		
		if (reachedStep > iTotalFriendAdd)
		{
			PublicHolder.Instance.GlobalData.client.RefreshAddFriendBonus(myId, false);
		}
	}
	
	/// <summary>
	/// Looks up the addition record for the dragon's current level and returns that dragon's own
	/// score column; indexes other than 1..5, or a missing record, give 0.
	/// </summary>
	private int GetFlyScoreByBeastName(int nName, DragonAdditionTable dragonAddTable)
	{
		// nName indexes DragonList before the switch, so it must be a valid list index even when
		// the switch would return 0.
		DragonAddition addition = dragonAddTable.GetRecordByKey(PublicHolder.Instance.GlobalData.DragonList[nName].Level);
		if (addition == null)
		{
			return 0;
		}
		switch (nName)
		{
			case 1:
				return addition.ScoreAdd_1;
			case 2:
				return addition.ScoreAdd_2;
			case 3:
				return addition.ScoreAdd_3;
			case 4:
				return addition.ScoreAdd_4;
			case 5:
				return addition.ScoreAdd_5;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Sums the dragon's own score bonus and, for the total score, a truncated 35% of each other
	/// unlocked dragon's bonus; the 0.01 scaling and the final ×100 cancel out.
	/// </summary>
	private float GetFlyScoreTotalBonus(DragonName dragon, bool isTotalScore)
	{
		float totalBonus = 0f;
		// Missing tables log a warning and give a zero bonus rather than failing.
		TableManager tableMgr = SystemEnv.GetInstance().GetManager<TableManager>();
		if (tableMgr == null)
		{
			PublicHolder.Instance.GlobalData.Logger("tableMgr == null", true);
			return 0f;
		}
		DragonAdditionTable additionTable = tableMgr.GetTable<DragonAdditionTable>();
		if (additionTable == null)
		{
			PublicHolder.Instance.GlobalData.Logger("DragonAdditionTable == null", true);
			return 0f;
		}
		
		int score = GetFlyScoreByBeastName((int)dragon, additionTable);
		totalBonus += (float)(score * 0.01);
		if (isTotalScore)
		{
			// every other unlocked dragon adds a part of its own bonus
			for (int beast = 1; beast < 6; beast++)
			{
				if (beast != (int)dragon && !PublicHolder.Instance.GlobalData.DragonList[beast].IsLocked)
				{
					// Each other dragon's share is truncated to an int before being added; e.g.
					// own 20 plus another at 10 adds 20 and (int)3.5 = 3.
					score = (int)(0.35 * GetFlyScoreByBeastName(beast, additionTable));
					totalBonus += (float)(score * 0.01);
				}
			}
		}
		return totalBonus * 100f;
	}
	
	/// <summary>
	/// Returns the coin bonus of the currently selected dragon at its current level, with 0 for a
	/// missing table, a missing record, or a name outside the five dragons.
	/// </summary>
	private float GetFeedCoinBonus()
	{
		TableManager tableMgr = SystemEnv.GetInstance().GetManager<TableManager>();
		if (tableMgr == null)
		{
			PublicHolder.Instance.GlobalData.Logger("tableMgr == null", true);
			return 0f;
		}
		DragonAdditionTable additionTable = tableMgr.GetTable<DragonAdditionTable>();
		if (additionTable == null)
		{
			PublicHolder.Instance.GlobalData.Logger("DragonAdditionTable == null", true);
			return 0f;
		}
		DragonAddition addition = additionTable.GetRecordByKey(PublicHolder.Instance.GlobalData.dragonHandler.Level);
		if (addition == null)
		{
			return 0f;
		}
		switch (PublicHolder.Instance.GlobalData.dragonHandler.Name)
		{
			case DragonName.BlackDragon:
				return addition.MoneyAdd_1;
			case DragonName.GreenDragon:
				return addition.MoneyAdd_2;
			case DragonName.CuteDragon:
				return addition.MoneyAdd_3;
			case DragonName.Phenix:
				return addition.MoneyAdd_4;
			case DragonName.Satan:
				return addition.MoneyAdd_5;
			default:
				return 0f;
		}
	}
	
	/// <summary>
	/// Writes to the Unity console; when logSwitch is true nothing is logged.
	/// </summary>
	public void Logger(string _str, bool isWarning = false)
	{
		if (logSwitch)
		{
			return;
		}
		if (isWarning)
		{
			UnityEngine.Debug.LogWarning(_str);
		}
		else
		{
			UnityEngine.Debug.Log(_str);
		}
	}
	
	/// <summary>
	/// Orders weapons for the weapon list; List.Sort uses it with negative meaning the left item
	/// comes first.
	/// </summary>
	public class BanWeaponTempCompare : IComparer<BanWeaponTemp>
	{
		public  int Compare(BanWeaponTemp _left, BanWeaponTemp _right)
		{
			BanWeapon _lw = _left.ToBanWeapon();
			BanWeapon _rw = _right.ToBanWeapon();
			// 武器排序，暂时优先装备武器，其他的按页面显示顺序排列。
			if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
			{
				if (_left.instID == PublicHolder.Instance.GlobalData.uNewWeaponGuideInstID)
				{
					return -1;
				}
				if (_right.instID == PublicHolder.Instance.GlobalData.uNewWeaponGuideInstID)
				{
					return 1;
				}
				return 0;
			}
			else
			{
				// Outside the guide the order is star descending, then current level descending,
				// then id descending, with instance id ascending as the last tie break.
				if (_lw.star.CompareTo(_rw.star) == 0)
				{
					if (_left.curLevel.CompareTo(_right.curLevel) == 0)
					{
						if (_left.id == _right.id)
						{
							return _left.instID.CompareTo(_right.instID);
						}
						return -_left.id.CompareTo(_right.id);
					}
					return -_left.curLevel.CompareTo(_right.curLevel);
				}
				return -_lw.star.CompareTo(_rw.star);
			}
		}
	}

	/// <summary>
	/// Describes one dragon, its unlock terms, fly distance, level and feeding state, with level,
	/// cost and distance kept XOR-ed with the secretors.
	/// </summary>
	public class DragonProperty
	{
		private DragonName name;
		public String NickName;
		private int mLevel;
		private UnlockType unlockType;
		private readonly uint iUnlockCost;
		private readonly int mFlyDistance;
		
		private bool mHasFeed;
		private DateTime mTimeToGetReward;
		private int mFeedNum;
		
		/// <summary>
		/// Any index outside 0..DragonKind-1 is treated as 1.
		/// </summary>
		public DragonProperty(int _dn)
		{
			if (_dn < 0 || _dn >= PublicHolder.Instance.GlobalData.DragonKind)
			{
				_dn = 1;
			}
			name = (DragonName)_dn;
			switch (name)
			{
			case DragonName.Nothing:
				// Nothing and BlackDragon get a level of at least 1, so they start unlocked; the
				// other dragons leave the level as initialised.
				Level = (byte)Mathf.Max(Level, 1);
				unlockType = UnlockType.ByNothing;
				iUnlockCost = 0 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
				mFlyDistance = 300 ^ PublicHolder.Instance.GlobalData.myintSecretor;
				NickName = String.Empty;
				break;
			case DragonName.BlackDragon:
				Level = (byte)Mathf.Max(Level, 1);
				unlockType = UnlockType.ByNothing;
				iUnlockCost = 0 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
				mFlyDistance = 300 ^ PublicHolder.Instance.GlobalData.myintSecretor;
				NickName = "Pendragon";
				break;
			case DragonName.GreenDragon:
				unlockType = UnlockType.ByJade;
				// Unlock cost is kept XOR-ed with myuintSecretor and fly distance with
				// myintSecretor; e.g. GreenDragon needs 300 by Jade and flies 350.
				iUnlockCost = 300 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
				mFlyDistance = 350 ^ PublicHolder.Instance.GlobalData.myintSecretor;
				NickName = "Celadon";
				break;
			case DragonName.CuteDragon:
				unlockType = UnlockType.ByJade;
				iUnlockCost = 680 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
				mFlyDistance = 350 ^ PublicHolder.Instance.GlobalData.myintSecretor;
				NickName = "Tiny";
				break;
			case DragonName.Phenix:
				unlockType = UnlockType.ByPiece;
				iUnlockCost = 100 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
				mFlyDistance = 400 ^ PublicHolder.Instance.GlobalData.myintSecretor;
				NickName = "Phoenix";
				break;
			case DragonName.Satan:
				unlockType = UnlockType.ByFish;
				iUnlockCost = 2998 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
				mFlyDistance = 400 ^ PublicHolder.Instance.GlobalData.myintSecretor;
				NickName = "Fang";
				break;
			default:
				unlockType = UnlockType.ByCoin;
				iUnlockCost = 50000 ^ PublicHolder.Instance.GlobalData.myuintSecretor;
				mFlyDistance = 300 ^ PublicHolder.Instance.GlobalData.myintSecretor;
				NickName = String.Empty;
				break;
			}
		}
		
		/// <summary>
		/// Runs the index constructor first, then overrides the level.
		/// </summary>
		public DragonProperty(DragonName _dn, byte _level) : this((int)_dn)
		{
			Level = _level;
		}
		
		/// <summary>
		/// Parses the level from text; unparsable text gives 0, which leaves the dragon locked, and
		/// values above 10 are capped at 10.
		/// </summary>
		public DragonProperty(int index, String str) : this(index)
		{
			byte b = 0;
			if (!byte.TryParse(str, out b))
			{
				b = 0;
			}
			Level = b;
			if (Level > 10)
			{
				Level = 10;
			}
		}
		
		public DragonName Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Stored XOR-ed with myintSecretor; reads are clamped to 0..10 after XOR-ing back, so the
		/// byte cast cannot overflow.
		/// </summary>
		public byte Level
		{
			get
			{
				return (byte)Mathf.Clamp(mLevel ^ PublicHolder.Instance.GlobalData.myintSecretor, 0, 10);
			}
			set
			{
				mLevel = (value ^ PublicHolder.Instance.GlobalData.myintSecretor);
			}
		}
		
		public bool IsLocked
		{
			get
			{
				// A level of 0 means locked.
				return Level <= 0;
			}
		}
		
		public UnlockType TypeOfUnlock
		{
			get
			{
				return unlockType;
			}
		}
		
		public uint UnlockCost
		{
			get
			{
				return iUnlockCost ^ PublicHolder.Instance.GlobalData.myuintSecretor;
			}
		}
		
		public uint HavePiece
		{
			get
			{
				// Only Phenix counts pieces, taken from the Feather treasure amount; every other
				// dragon reports 0.
				switch(name)
				{
				case DragonName.Phenix:
					return (uint)PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Feather);
				}
				return 0;
			}
		}
		
		public int FlyDistance
		{
			get
			{
				return mFlyDistance ^ PublicHolder.Instance.GlobalData.myintSecretor;
			}
		}
		/// <summary>
		/// Truncates the float bonus to an int.
		/// </summary>
		public int DragonScoreAdd(bool isTotalScore)
		{
			return (int)PublicHolder.Instance.GlobalData.GetFlyScoreTotalBonus(name, isTotalScore);
		}
		
		public bool HasFeed
		{
			get
			{
				return mHasFeed;
			}
			set
			{
				mHasFeed = value;
			}
		}
		public DateTime TimeToGetReward
		{
			get
			{
				return mTimeToGetReward;
			}
		}
		public int FeedNum
		{
			get
			{
				return mFeedNum;
			}
		}
		
		/// <summary>
		/// A reward is due once the reward time has passed and FeedNum is positive, for a fed
		/// dragon or for an unfed one that is unlocked.
		/// </summary>
		public bool CheckIfFeedReward()
		{
			return (mHasFeed && DateTime.Now >= mTimeToGetReward && FeedNum > 0)
				|| (!mHasFeed && !IsLocked && FeedNum > 0 && DateTime.Now >= mTimeToGetReward);
		}
		
		/// <summary>
		/// Refreshes feeding state from server text; the reward time is set only when fed, as now
		/// plus the remaining seconds, e.g. "1","60","2" makes 2 rewards due in one minute.
		/// </summary>
		public void ResetFeedState(String _hasFeed, String _timeLeft, String _num)
		{
			byte b = 0;
			if (!byte.TryParse(_hasFeed, out b))
			{
				b = 0;
			}
			uint d;
			// When not fed, the previous reward time is kept.
			if (b == 0)
			{
				mHasFeed = false;
			}
			else
			{

				mHasFeed = true;
				d = 0;
				if (!uint.TryParse(_timeLeft, out d))
				{
					d = 0;
				}
				mTimeToGetReward = DateTime.Now.AddSeconds(d);
			}
			int num = 0;
			if (!int.TryParse(_num, out num))
			{
				num = 0;
			}
			mFeedNum = num;
		}
		
		/// <summary>
		/// Returns an empty string once the reward time has passed.
		/// </summary>
		public String GetTimeLeft()
		{
			String str = String.Empty;
			if (DateTime.Now <= TimeToGetReward)
			{
				TimeSpan ts = TimeToGetReward - DateTime.Now;
				str = PublicHolder.Instance.GlobalData.GetTimeLeftBySpan(ts);
			}
			return str;
		}
		
		/// <summary>
		/// Unlocking always sets the level to 1, whatever it was.
		/// </summary>
		public void Unlock()
		{
			Level = 1;
		}
		
		/// <summary>
		/// Unparsable text gives level 0 and locks the dragon; there is no cap here, but the Level
		/// getter clamps to 10.
		/// </summary>
		public void Reset(String _lv)
		{
			byte b = 0;
			if (!byte.TryParse(_lv, out b))
			{
				b = 0;
			}
			Level = b;
		}
	}
	
	/// <summary>
	/// Holds sword upgrade costs; the getters XOR the stored value with myintSecretor, while the
	/// setters store the value as given.
	/// </summary>
	public class SwordUpgradeCost
	{
		private Int32 mCoinCost;
		private Int32 mHammerCost;
		
		public SwordUpgradeCost()
		{
		}

		public int CoinCost
		{
			get
			{
				return mCoinCost ^ PublicHolder.Instance.GlobalData.myintSecretor;
			}
			set
			{
				mCoinCost = value;
			}
		}
		
		public int HammerCost
		{
			get
			{
				return mHammerCost ^ PublicHolder.Instance.GlobalData.myintSecretor;
			}
			set
			{
				mHammerCost = value;
			}
		}
	}
	
	/// <summary>
	/// Holds coin and jade costs for a ninja upgrade; both getters XOR the stored value with
	/// myintSecretor and cast it to unsigned.
	/// </summary>
	public class NinjaUpgradeCost
	{
		private Int32 mJade;
		public Int32 mCoin;
		
		public NinjaUpgradeCost(Int32 coin, Int32 jade)
		{
			mCoin = coin;
			mJade = jade;
		}
		
		public UInt32 Jade
		{
			get
			{
				return (UInt32)(mJade ^ PublicHolder.Instance.GlobalData.myintSecretor);
			}
		}
		
		public UInt32 Coin
		{
			get
			{
				return (UInt32)(mCoin ^ PublicHolder.Instance.GlobalData.myintSecretor);
			}
		}
		
		/// <summary>
		/// Replaces both costs at once, storing them as given.
		/// </summary>
		public void SetCost(int _coin, int jade)
		{
			mCoin = _coin;
			mJade = jade;
		}
	}
	
	/// <summary>
	/// Pairs a treasure kind with the amount needed for a ninja skin; both are fixed at
	/// construction.
	/// </summary>
	public class NinjaUnlockSkinTreasure
	{
		private TreasureName mTreasure;
		private int mTreasureNum;
		public NinjaUnlockSkinTreasure(TreasureName _treasure, int _num)
		{
			mTreasure = _treasure;
			mTreasureNum = _num;
		}
		
		public TreasureName Treasure
		{
			get
			{
				return mTreasure;
			}
		}
		public int TreasureNum
		{
			get
			{
				return mTreasureNum;
			}
		}
	}
	
	public partial class NinjaProperty
	{
		private NinjaName name;
		private int mLevel;
		private ulong mWeaponInstID;
		private int mWeaponID;
		private int mWeaponLevel;
		private DragonName dragon;
		private int mIsLocked;
		private UnlockType unlockType;
		private readonly uint iUnlockCost;
		private uint iHavePiece;
		private readonly int[] NextLevelCoinCost;	// unsigned int
		private readonly int[] NextLevelJadeCost;	// unsigned int
		
		private int[] mMaxLevel;
		/// <summary>
		/// Kept at most 4 as the Chinese comment says, with the form change at +5 derived from
		/// mMaxLevel when saving.
		/// </summary>
		private byte mNinjaStar;// 0-4, +5的时候忍者变化，所以保存的时候根据mMaxLevel算。
		
		private PropertyName mProperty;
		
		private byte mSkinIndex;
		// 皮肤升级需要由外部传入已解锁的皮肤等级。
		private int[] mPutOnSkinLevel;
		private readonly float[][] skillTimeBound;
		private String[] mSkillDescribe;
		private int[] mUnlockSkillLevel;
	}
}
