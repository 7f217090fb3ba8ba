/*
 * Holds in-memory game state nested inside the partial CSGlobalData: a weekly leaderboard,
 * fame/level/title progression, mission bonus definitions, a monthly card, server-sent activities
 * and daily missions. Most types read and write shared values on PublicHolder.Instance.GlobalData,
 * such as myId, the level and title tables, the rank fields and the OnTitleLevelChange event.
 * Several values (fame, title, rank) are stored XOR-masked with myintSecretor or myuintSecretor
 * and unmasked on each read, so they must only be assigned through the masking code. Leaderboard
 * entries are added first, then ordered by Sort plus Rerange or by ResetAllRank; fame changes flow
 * through the Fame setter before CheckIfHasLevelUp and LevelUp advance the level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// scripts for Global data control.
/// the data is stored here temporally, may be replaced by other data control modules later
/// </summary>
public partial class CSGlobalData : MonoBehaviour
{
	#region simplify comparing classes
	public partial class CompetitionPropertyComparedByCurrRound : IComparer<CompetitionProperty>
	{
		/// <summary>
		/// Orders entries for the leaderboard. A null on either side compares equal. The local
		/// player's entry with no score this week sinks below everyone. Otherwise the higher
		/// thisWeekHighScore comes first, ties go to the larger title value, and then to the
		/// smaller id. Example: scores 500 vs 300 give -(500.CompareTo(300)) = -1, so the 500 entry
		/// comes first.
		/// </summary>
		public int Compare(CompetitionProperty _left, CompetitionProperty _right)
		{
			if (_left == null || _right == null)
			{
				return 0;
			}

			// This is checked before the right-hand test, so if both sides are the local player
			// with no score, left is placed after right.
			if (_left.id == PublicHolder.Instance.GlobalData.myId && _left.thisWeekHighScore <= 0)
			{
				return 1;
			}

			if (_right.id == PublicHolder.Instance.GlobalData.myId && _right.thisWeekHighScore <= 0)
			{
				return -1;
			}

			if (_left.thisWeekHighScore == _right.thisWeekHighScore)
			{
				if (_left.title.CompareTo(_right.title) != 0)
				{
					return -(_left.title.CompareTo(_right.title));
				}
				else
				{
					return (_left.id.CompareTo(_right.id));
				}
			}
			else
			{
				return -(_left.thisWeekHighScore.CompareTo(_right.thisWeekHighScore));
			}
		}
	}
	#endregion


	#region  competition system
	/// <summary>
	/// Owns the leaderboard list. Entries are unique by id as long as they are added only through
	/// AddCompetitionProperty.
	/// </summary>
	public class Competition
	{
		private List<CompetitionProperty> listCompetition = new List<CompetitionProperty>();
		

		#region get the value
		public Competition()
		{

		}

		
		public int Count
		{
			get
			{
				return listCompetition.Count;
			}
		}

		/// <summary>
		/// Returns the live list rather than a copy, so callers that reorder or edit it change the
		/// ranking directly.
		/// </summary>
		public List<CompetitionProperty> ListAllCompetition
		{
			get
			{
				return listCompetition;
			}
		}
		#endregion

		/// <summary>
		/// add one competition property into it if not exist
		/// </summary>
		/// <param name="_id"></param>
		/// <param name="_nickname"></param>
		/// <param name="_lastWeekHighScore"></param>
		/// <param name="_thisWeekHighScore"></param>
		public void AddCompetitionProperty(uint _id, string _nickname, uint _lastWeekHighScore, uint _thisWeekHighScore, NinjaName _ninja, byte _NinjaLevel, int _sword, int _SwordLevel, uint _fame,
			TitleName _title, DragonName _dragon, byte _dragonLv, byte _bTitle, byte _skinIndex)
		{
			// Linear scan for the id. A duplicate id is ignored without error, so the first record
			// stays and any newer scores passed here are dropped.
			for (int i = 0; i < listCompetition.Count; ++i)
			{
				if (listCompetition[i].id == _id)
				{
					return;
				}
			}

			listCompetition.Add(new CompetitionProperty(_id,
				_nickname,
				_lastWeekHighScore,
				_thisWeekHighScore, _ninja, _NinjaLevel, _sword, _SwordLevel, _fame, _title, _dragon, _dragonLv, _bTitle, _skinIndex));
		}

		/// <summary>
		/// erase all the data in the list
		/// </summary>
		public void Clear()
		{
			// Recreates the list if it was ever set to null, so later Add and Sort calls always
			// have a list to work on.
			if (listCompetition != null)
			{
				listCompetition.Clear();
			}
			else
			{
				listCompetition = new List<CompetitionProperty>();
			}
		}

		/// <summary>
		/// sort the max ranking struct from high to lower
		/// </summary>
		public void Sort(bool isResetMyScore,bool isSyncBestScore=true)
		{
			// rewrite the max score with the realtime one
			if (isResetMyScore)
			{
				// When isResetMyScore is set, finds the local entry and, if isSyncBestScore is
				// also set, copies its thisWeekHighScore into myBestScore. A missing entry is only
				// logged. The sort then runs either way, but Idx values are not renumbered; call
				// Rerange afterwards.
				CompetitionProperty competitionpro = listCompetition.Find((obj) =>
				{
					return (obj != null ? obj.id == PublicHolder.Instance.GlobalData.myId : false);
				});


				if (competitionpro != null)
				{
					if (isSyncBestScore)
					{
						PublicHolder.Instance.GlobalData.myBestScore = competitionpro.thisWeekHighScore;
					}
				}
				else
				{
					PublicHolder.Instance.GlobalData.Logger(" Can not find the matching id ", true);
				}
			}

			listCompetition.Sort(new CompetitionPropertyComparedByCurrRound());
		}

		/// <summary>
		/// rerange the idx of every struct in the list
		/// </summary>
		public void Rerange()
		{
			// Writes each entry's position into Idx, so it only matches the order after a Sort.
			for (int i = 0; i < listCompetition.Count; ++i)
			{
				listCompetition[i].Idx = i;
			}
		}

		/// <summary>
		/// reflesh all the detail informations of myself 
		/// use this method when jump out of the dialog or result panel
		/// </summary>
		public void AddMyRecord()
		{
			// Refreshes the local entry's display fields (name, ninja, weapon, fame, title,
			// dragon) from the current global state. Scores flow the other way: the entry's
			// last-week and this-week scores are copied into the globals. Does nothing when the
			// local entry is absent.
			CompetitionProperty competitionpro = listCompetition.Find((obj) =>
			{
				return (obj != null ? obj.id == PublicHolder.Instance.GlobalData.myId : false);
			});
			if (competitionpro != null)
			{
				competitionpro.nickname = PublicHolder.Instance.GlobalData.myNickName;
				competitionpro.ninja = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
				competitionpro.NinjaLevel = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel;
				competitionpro.weaponID = PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.weaponID;
				competitionpro.SwordLevel = (int)PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.curLevel;
				competitionpro.fame = PublicHolder.Instance.GlobalData.Title.Fame;
				competitionpro.title = PublicHolder.Instance.GlobalData.Title.Title;
				competitionpro.dragon = PublicHolder.Instance.GlobalData.ninjaInUse.DragonName;
				competitionpro.dragonLevel = PublicHolder.Instance.GlobalData.ninjaInUse.DragonLevel;
				PublicHolder.Instance.GlobalData.myLastWeekScore = competitionpro.lastWeekHighScore;
				PublicHolder.Instance.GlobalData.myBestScore = competitionpro.thisWeekHighScore;
				// 这里可能有点隐患, 因为获取到最近一周的分数后,, 需要的是做同步的
				// 有可能会颠倒顺序
			}
		}

		/// <summary>
		/// for synchronize the rank score of myself with server firstly ,after then u can send it to server
		/// beacuse after i send my new score to server, it will send it to u as well
		/// </summary>
		/// <param name="_newScore"></param>
		public void UpdateMyRankScore(uint _newScore)
		{
			// Only raises the score. Example: entry holds 800; a new score of 650 changes nothing,
			// while 900 stores 900, sends it through SetVirtualRankScore, re-sorts (Sort(true)
			// also copies 900 into myBestScore) and renumbers Idx.
			CompetitionProperty me = listCompetition.Find((_someone) =>
			{
				return _someone.id == PublicHolder.Instance.GlobalData.myId;
			});
			if (me != null)
			{
				if (_newScore > me.thisWeekHighScore)
				{

					me.thisWeekHighScore = _newScore;
					PublicHolder.Instance.GlobalData.client.SetVirtualRankScore(PublicHolder.Instance.GlobalData.myId, _newScore, false);
					Sort(true);
					Rerange();
				}
			}

		}


		/// <summary>
		/// for loading the local record into the list
		/// this will invoke everytime when my score changed
		/// or when fetched the list of remote ranking structs
		/// isRewardMode = true => used after receiving scoreHistory from server
		/// </summary>
		/// <param name="_isRewardMode"></param>
		public void ResetAllRank(bool _isRewardMode=false)
		{
			// Normal mode sorts and then takes the local player's rank as its position in the
			// sorted list. Reward mode computes the rank from scores instead and sorts without
			// touching myBestScore.
			if (!_isRewardMode)
			{
				// at here, the score of myself must be the latest one so after 
				// rerange, rank of myself must be the best
				Sort(true);

				for (int i = 0; i < listCompetition.Count; ++i)
				{
					listCompetition[i].Idx = i;
					if (listCompetition[i].id == PublicHolder.Instance.GlobalData.myId)
					{
						// The rank is stored masked with myintSecretor; readers must XOR it again
						// to get the position.
						PublicHolder.Instance.GlobalData.mCurRank = i^PublicHolder.Instance.GlobalData.myintSecretor;
					}
				}
			}
			else
			{
				// Reward mode rank counts entries with a strictly higher score, so tied players
				// share a rank. Example: scores 900, 700, 700 (me), 500 give rank 1. A missing or
				// zero-score local entry gets the last index clamped to 0..iMaxRankListCount; an
				// empty list gives Clamp(-1, 0, max) = 0.
				CompetitionProperty me = listCompetition.Find((obj) =>
					{
						return (obj != null && obj.id == PublicHolder.Instance.GlobalData.myId);
					});

				if (me == null)
				{
					PublicHolder.Instance.GlobalData.mCurRank = Mathf.Clamp(listCompetition.Count - 1, 0, PublicHolder.Instance.GlobalData.iMaxRankListCount)^PublicHolder.Instance.GlobalData.myintSecretor;
				}
				else if (me.thisWeekHighScore <= 0)
				{
					PublicHolder.Instance.GlobalData.mCurRank = Mathf.Clamp(listCompetition.Count - 1, 0, PublicHolder.Instance.GlobalData.iMaxRankListCount)^PublicHolder.Instance.GlobalData.myintSecretor;
				}
				else
				{
					int rank = 0;
					foreach (CompetitionProperty one in listCompetition)
					{
						if (one != null && one.thisWeekHighScore > me.thisWeekHighScore)
						{
							++rank;
						}
					}
					PublicHolder.Instance.GlobalData.mCurRank = rank^PublicHolder.Instance.GlobalData.myintSecretor;
				}

				// Sort(false) leaves myBestScore alone, and Rerange then renumbers Idx to the new
				// order.
				Sort(false);
				Rerange();
			}
		}
	}
	#endregion
	
	#region last week score
	/// <summary>
	/// Pairs a player id with a score. rank is not set by the constructor and stays 0 until
	/// assigned elsewhere.
	/// </summary>
	public class LastWeekScorePack
	{
		public uint id;
		public uint score;
		public int rank;

		public LastWeekScorePack(uint _id, uint _score)
		{
			id = _id;
			score = _score;
		}
	}
	#endregion

	#region title system
	/// <summary>
	/// Tracks fame, title and a level index derived from the ascending thresholds in
	/// listOfLevelWithFame. Level index N covers fame from threshold N-1 up to threshold N; at or
	/// past the last threshold the index equals mLevelCount. Fame, PreFame and mTitle are stored
	/// XOR-masked. The Pre fields keep the previous gap and progress so the change since the last
	/// update can be compared.
	/// </summary>
	public class TitleSystem
	{
		private uint mFame;  // useless in most of parts, cause the parts need it have a event handler for related parts
		private uint mPreFame;

		private int mTitle;				// waring! this will affect by the SAVE data directly
		private byte mLevelCount;
		private byte mTitleCount;

		private byte mCurrentLevelIndex;					// useles in most of parts, will static_cause u have a variable of level
		private uint mLevelFameLeft;				// useless cause most of the part do not need event handler
		private uint mFameGapBetween2Level;				// useless cause most of the part do not need event handler
		private uint mPreLevelFameLeft;
		private uint mPreFameGapBetween2Level;
		private bool mIsMaxLevel;
		#region  the basic things when create one
		/// <summary>
		/// PreFame is set before Fame, so the Fame setter sees no change and does not set the
		/// ninja's isSyncTimeGift flag. mLevelCount is still 0 while that setter runs, so its
		/// AdjustGapAndLeft takes the max-level branch; the values are then recomputed below.
		/// </summary>
		public TitleSystem(uint _fame, byte _title)
		{
			uint tempFame = _fame;
			// Fame is the one which used for updating in all the senets
			PreFame = tempFame;
			Fame = tempFame;
			mLevelCount = (byte)PublicHolder.Instance.GlobalData.listOfLevelWithFame.Length;
			mTitleCount = (byte)PublicHolder.Instance.GlobalData.strTitleName.Length;
			// A title outside the table falls back to index 0.
			if (_title < 0 || _title >= mTitleCount)
			{
				mTitle = 0^PublicHolder.Instance.GlobalData.myintSecretor;
			}
			else
			{
				mTitle = _title^PublicHolder.Instance.GlobalData.myintSecretor;
			}

			// Example: thresholds {0, 100, 300, 600} give mLevelCount 4. Fame 650 is max level
			// with index 4. Fame 150 fails 150 < 100 at i = 1 and stops at i = 2, so the index is
			// 2; AdjustGapAndLeft(true) then gives gap 200 and progress 50, with the Pre values
			// equal to them.
			if (Fame >= PublicHolder.Instance.GlobalData.listOfLevelWithFame[mLevelCount - 1])
			{
				mIsMaxLevel = true;
				mCurrentLevelIndex = mLevelCount;
			}
			else
			{
				for (int i = 1; i < PublicHolder.Instance.GlobalData.listOfLevelWithFame.Length; ++i)
				{
					if (_fame < PublicHolder.Instance.GlobalData.listOfLevelWithFame[i])
					{
						mCurrentLevelIndex = (byte)i;
						AdjustGapAndLeft(true);
						break;
					}
				}
			}
			// An entry with title RenSheng and a level index of 5 or more is moved up to XiaRen.
			if (Title == TitleName.RenSheng && mCurrentLevelIndex >= 5)
			{
				mTitle = (int)TitleName.XiaRen ^ PublicHolder.Instance.GlobalData.myintSecretor;
			}
			// OnTitleLevelChange is the change notification. It is invoked only when something is subscribed.
			if (PublicHolder.Instance.GlobalData.OnTitleLevelChange != null)
			{
				PublicHolder.Instance.GlobalData.OnTitleLevelChange();
			}
		}
		#endregion

		#region get and set
		// for getting the serialized fame
		public uint Fame
		{
			// Unmasks the stored value on every read.
			get
			{
				return mFame ^ PublicHolder.Instance.GlobalData.myuintSecretor;
			}

			// When the value differs from PreFame, it records the new value and sets the ninja's
			// isSyncTimeGift flag. It always masks and stores the value and recomputes gap and
			// progress for the current level index. The index itself is not changed here; LevelUp
			// does that.
			set
			{
				if (value != PreFame)
				{
					PreFame = value;
					if (CSNinja.singleNinja != null)
					{
						CSNinja.singleNinja.isSyncTimeGift = true;
					}
				}
				mFame = value ^ PublicHolder.Instance.GlobalData.myuintSecretor;
				AdjustGapAndLeft();
			}
		}

		/// <summary>
		/// The last fame value the Fame setter saw, stored masked like Fame.
		/// </summary>
		public uint PreFame
		{
			get
			{
				return mPreFame ^ PublicHolder.Instance.GlobalData.myuintSecretor;
			}
			set
			{
				mPreFame = value ^ PublicHolder.Instance.GlobalData.myuintSecretor;
			}
		}

		public TitleName Title
		{
			get
			{
				// Unmasks mTitle and passes it through AdjustTitle before casting.
				return (TitleName)PublicHolder.Instance.GlobalData.AdjustTitle(mTitle^PublicHolder.Instance.GlobalData.myintSecretor);
			}
			set
			{
				mTitle = (int)value ^ PublicHolder.Instance.GlobalData.myintSecretor;
			}
		}

		public TitleName NextTitle
		{
			get
			{
				// Clamps Title + 1 into 1..mTitleCount. Example: title 0 gives 1.
				return (TitleName)Mathf.Clamp((int)Title + 1, 1, mTitleCount);
			}
		}

		public byte TitleCount
		{
			get
			{
				return mTitleCount;
			}
		}

		public byte CurrentLevelIndex
		{
			get
			{
				return mCurrentLevelIndex;
			}
		}

		public uint LevelFameLeft
		{
			get
			{
				return mLevelFameLeft;
			}
		}

		public uint FameGapBetween2Level
		{
			get
			{
				return mFameGapBetween2Level;
			}
		}

		public uint PreLevelFameLeft
		{
			get
			{
				return mPreLevelFameLeft;
			}
		}

		public uint PreFameGapBetween2Level
		{
			get
			{
				return mPreFameGapBetween2Level;
			}
		}

		public bool IsMaxLevel
		{
			get
			{
				// Recomputes on every read from Fame and the current level's lower threshold, so
				// any value written through the setter is replaced on the next read.
				mIsMaxLevel = (Fame >= PublicHolder.Instance.GlobalData.listOfLevelWithFame[mCurrentLevelIndex - 1]);
				return mIsMaxLevel;
			}
			set
			{
				mIsMaxLevel = value;
			}
		}

		public bool IsMaxTitle
		{
			get
			{
				// The last title is at index mTitleCount - 1.
				return ((int)Title >= mTitleCount - 1);
			}
		}

		#endregion
		#region string description
		/// <summary>
		/// Indexes strTitleName by the enum's integer value.
		/// </summary>
		public string GetTitleNameByTitle(TitleName _title)
		{
			return PublicHolder.Instance.GlobalData.strTitleName[(int)_title];
		}

		public string GetFinishTitleMissionDes(TitleName _title, TutorialState _state)
		{
			if (_state == TutorialState.Passed)
			{
				return string.Concat(GetTitleNameByTitle(_title)," training finished for today.");
			}
			else
			{
				return string.Concat("Unlock ", GetTitleNameByTitle(_title), " Title");
			}
		}
		#endregion

		#region Title upgrade

		/// <summary>
		/// Moves up one title unless already on the last one, in which case nothing happens. mTitle
		/// is written before the check below, so the check and the message both see the new title.
		/// Reaching XiaRen, ZhongRen, ShangRen or KuangRen unlocks the title mission.
		/// </summary>
		public void TitleUpgrade()
		{
			if ((byte)Title < mTitleCount - 1)
			{
				int temptitle = (byte)Title + 1;
				mTitle = temptitle^PublicHolder.Instance.GlobalData.myintSecretor;
				if (Title == TitleName.XiaRen || Title == TitleName.ZhongRen || Title == TitleName.ShangRen || Title == TitleName.KuangRen )
				{
					PublicHolder.Instance.GlobalData.Tutorial.UnlockTitleMission();
				}
				CSReceiveRewardDialog.Instance.ShowReceivedWord("Congratulations on receiving the title of "+GetCurrentTitleDes()+"!", 2f);
				if (PublicHolder.Instance.GlobalData.OnTitleLevelChange != null)
				{
					PublicHolder.Instance.GlobalData.OnTitleLevelChange();
				}
			}
		}

		/// <summary>
		/// strNextUnlockDes is indexed by the current title.
		/// </summary>
		public string GetNextUnlockDes()
		{
			return PublicHolder.Instance.GlobalData.strNextUnlockDes[(int)Title];
		}
		#endregion
		#region get and set and reset all the values
		/// <summary>
		/// cover  the whole data in the title system with given fame and title
		/// theTitle 发生在title升级的时候,需要判断在哪个区间升级
		/// </summary>
		/// <param name="_fame"></param>
		/// <param name="_title"></param>
		public void CoverTitleSystem(uint _fame, byte _title)
		{
			uint tempFame = _fame;
			// Fame is the one which used for updating in all the senets
			PreFame = tempFame;
			Fame = tempFame;
			mLevelCount = (byte)PublicHolder.Instance.GlobalData.listOfLevelWithFame.Length;
			mTitleCount = (byte)PublicHolder.Instance.GlobalData.strTitleName.Length;
			if (_title < 0 || _title >= mTitleCount)
			{
				mTitle = 0^PublicHolder.Instance.GlobalData.myintSecretor;
			}
			else
			{
				mTitle = _title^PublicHolder.Instance.GlobalData.myintSecretor;
			}

			if (Fame >= PublicHolder.Instance.GlobalData.listOfLevelWithFame[mLevelCount - 1])
			{
				mIsMaxLevel = true;
				mCurrentLevelIndex = mLevelCount;
			}
			else
			{
				for (int i = 1; i < PublicHolder.Instance.GlobalData.listOfLevelWithFame.Length; ++i)
				{
					if (_fame < PublicHolder.Instance.GlobalData.listOfLevelWithFame[i])
					{
						mCurrentLevelIndex = (byte)i;
						AdjustGapAndLeft(true);
						break;
					}
				}
			}
			if (Title == TitleName.RenSheng && mCurrentLevelIndex >= 5)
			{
				mTitle = (int)TitleName.XiaRen ^ PublicHolder.Instance.GlobalData.myintSecretor;
			}
			if (PublicHolder.Instance.GlobalData.OnTitleLevelChange != null)
			{
				PublicHolder.Instance.GlobalData.OnTitleLevelChange();
			}
		}

		/// <summary>
		/// for changing the data per round end
		/// true : change properly 
		/// false : still the old version
		/// </summary>
		/// <param name="_sfame"></param>
		/// <param name="_stitle"></param>
		public bool ResetTitleAndFame(string _sfame, string _stitle)
		{
			// Either string failing to parse returns false before any state changes.
			uint score = 0;
			if (!uint.TryParse(_sfame, out score))
			{
				return false;
			}

			byte title = 0;
			if (!byte.TryParse(_stitle, out title))
			{
				return false;
			}
			Fame = score;

			// Compares the stored level index with the level GetLevelByFame gives for the new
			// fame; mCurrentLevelIndex itself is left for LevelUp to change. The server title is
			// adopted only when the levels match. A higher level reports the difference, e.g.
			// index 3 vs 5 passes 2.
			int tempLevel = PublicHolder.Instance.GlobalData.GetLevelByFame(score);
			if (mCurrentLevelIndex == tempLevel)
			{
				Title = (TitleName)title;
			}

			if (mCurrentLevelIndex < tempLevel)
			{
				PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.LevelUp, tempLevel - mCurrentLevelIndex);
			}
			// temporarily add an return 
			return ((mPreLevelFameLeft < mLevelFameLeft && mCurrentLevelIndex == tempLevel) || mCurrentLevelIndex < tempLevel);
		}
		#endregion
		/// <summary>
		/// 保证返回的level以及CurrentLevelIndex的正确性.
		/// </summary>
		public bool CheckIfHasLevelUp()
		{
			// Progress is clamped to the gap, so reaching the gap means fame is at or past the
			// next threshold. Example: thresholds 100 and 300 at index 2 with fame 320 give
			// progress min(220, 200) = 200, which equals the gap, so this returns true.
			if (mCurrentLevelIndex >= mLevelCount)
			{
				return false;
			}
			return mLevelFameLeft >= mFameGapBetween2Level;
		}

		public void LevelUp()
		{
			// Steps up one level, but clamps to the level GetLevelByFame gives for the current
			// fame, so the index never passes what the fame supports. The analytics event is sent
			// only when the index actually rose.
			int tempPreLevel = mCurrentLevelIndex;
			mCurrentLevelIndex += 1;
			byte tempLevel = PublicHolder.Instance.GlobalData.GetLevelByFame(Fame);
			mCurrentLevelIndex = (byte)Mathf.Clamp(mCurrentLevelIndex, 0, tempLevel);
			if (mCurrentLevelIndex > tempPreLevel)
			{
				Dictionary<string, string> newEvent = new Dictionary<string, string>
				{
					{ "event", "gameplay" },
					{ "event_type", "level_up" },
					{ "event_subtype", mCurrentLevelIndex.ToString() }
				};

				// The Swrve event name carries the new level index, e.g. "gameplay.level_up.3".
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.level_up." + newEvent["event_subtype"], newEvent);
			}
			
			// Below max, gap and progress are recomputed, which also fires the change event. At
			// max they keep their old values and only the event fires.
			if (mCurrentLevelIndex < mLevelCount)
			{
				AdjustGapAndLeft();
			}
			else if (PublicHolder.Instance.GlobalData.OnTitleLevelChange != null)
			{
				PublicHolder.Instance.GlobalData.OnTitleLevelChange();
			}

		}
		#region internal funtions

		private void AdjustGapAndLeft(bool isSyncFameAndLevel = false)
		{
			// Saves the old gap and progress before overwriting them, so callers can compare
			// before and after.
			mPreLevelFameLeft = mLevelFameLeft;
			mPreFameGapBetween2Level = mFameGapBetween2Level;
			if (mCurrentLevelIndex < mLevelCount)
			{
				mFameGapBetween2Level = PublicHolder.Instance.GlobalData.listOfLevelWithFame[mCurrentLevelIndex] - PublicHolder.Instance.GlobalData.listOfLevelWithFame[mCurrentLevelIndex - 1];
				// Progress is fame above this level's lower threshold, clamped to the gap.
				// Example: thresholds 100 and 300 at index 2 with fame 150 give gap 200 and
				// progress 50.
				mLevelFameLeft = (uint)Mathf.Clamp(Fame - PublicHolder.Instance.GlobalData.listOfLevelWithFame[mCurrentLevelIndex - 1], 0, mFameGapBetween2Level);
			}
			else
			{
				// At max level, gap and left are both fixed at 1 so the
				// bar reads as full.
				mFameGapBetween2Level = 1;
				mLevelFameLeft = 1;
			}

			if (isSyncFameAndLevel)
			{
				// Syncing makes the Pre values equal to the new ones, so no change is reported
				// after a full rebuild.
				mPreLevelFameLeft = mLevelFameLeft;
				mPreFameGapBetween2Level = mFameGapBetween2Level;
			}
			// The event fires on every call, including each Fame assignment.
			if (PublicHolder.Instance.GlobalData.OnTitleLevelChange != null)
			{
				PublicHolder.Instance.GlobalData.OnTitleLevelChange();
			}
		}
		#endregion 


		#region exam system
		public byte GetNextTitleLevelBound()
		{
			// unlockTitleLevel holds the level index needed for the exam, indexed by the current
			// title.
			return PublicHolder.Instance.GlobalData.unlockTitleLevel[(int)Title];
		}

		public bool HasTitleExam()
		{
			// Only these four titles have an exam, and only once the level index reaches the bound
			// for that title.
			if(Title == TitleName.RenSheng || Title == TitleName.XiaRen || Title == TitleName.ZhongRenZhen|| Title == TitleName.ShangeRenZhen)
			{
				if(mCurrentLevelIndex >= GetNextTitleLevelBound())
					return true;
			}
			return false;
		}

		public void UnlockTitleExam()
		{
			// Maps each exam-bearing title to the tutorial for the next title's exam; other titles
			// do nothing.
			switch (Title)
			{
				case TitleName.RenSheng:
					PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.XiaRenExam);
					break;
				case TitleName.XiaRen:
					PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.ZhongRenExam);
					break;
				case TitleName.ZhongRenZhen:
					PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.ShangRenExam);
					break;
				case TitleName.ShangeRenZhen:
					PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.KuangRenExam);
					break;
			}
		}

		public string GetCurrentTitleDes()
		{
			return PublicHolder.Instance.GlobalData.strTitleName[(int)Title];
		}

		public string GetTitleExamName(bool isAddExam = true)
		{
			// Names the title one above the current one, adding " Challenge" when isAddExam is
			// true.
			if (isAddExam)
			{
				return string.Concat(PublicHolder.Instance.GlobalData.strTitleName[(int)Title + 1], " Challenge");
			}
			else
			{
				return PublicHolder.Instance.GlobalData.strTitleName[(int)Title + 1];
			}
		}

		public string GetLevelUnlockExamDes()
		{
			return string.Concat(GetTitleExamName(), " Unlocked!");
		}

		public string GetTitleExamSuccessDes()
		{
			return string.Concat("Congratulations on passing the ", GetTitleExamName(false), " Dojo challenge.");
		}
		public string GetTitleExamFailDes()
		{
			return string.Concat("You have failed the ", GetTitleExamName(false), " Dojo challenge. Try Again?");
		}

		public byte GetLevelAdd()
		{
			// Offsets the level shown by title tier, relying on the TitleName order. Example:
			// index 3 with a title at or above zhongFu but below ShangRen gives 3 - 1 + 10 = 12.
			if (PublicHolder.Instance.GlobalData.Title.Title >= TitleName.ShangRen)
			{
				return (byte)(CurrentLevelIndex - 1 + 20);
			}
			else if (PublicHolder.Instance.GlobalData.Title.Title >= TitleName.zhongFu)
			{
				return (byte)(CurrentLevelIndex - 1 + 10);
			}
			return (byte)(CurrentLevelIndex - 1);
		}

		/// <summary>
		/// for level dialog
		/// </summary>
		/// <returns></returns>
		public string GetNextTitleDesAndLevel()
		{
			// Gives an empty string at the last title; otherwise two lines, "Next Title- name" and
			// "Required Rank- bound". The ternary keeps the index inside the table.
			if (IsMaxTitle)
			{
				return string.Empty;
			}

			return "Next Title- " +
				PublicHolder.Instance.GlobalData.strTitleName[(int)Title + 1 < PublicHolder.Instance.GlobalData.strTitleName.Length ? (int)Title + 1 : (int)Title]
				+ "\n" + "Required Rank- " + GetNextTitleLevelBound().ToString() + string.Empty;
		}
		#endregion

	}
	#endregion

	#region mission awarding system
	/// <summary>
	/// Immutable pair of a bonus kind and an amount.
	/// </summary>
	public class MissionBonus
	{
		private MissionBonusName name;
		private uint iAmount;

		public MissionBonus(MissionBonusName _name, uint _iAmount)
		{
			name = _name;
			iAmount = _iAmount;
		}

		public MissionBonusName Name
		{
			get
			{
				return name;
			}
		}

		public uint Amount
		{
			get
			{
				return iAmount;
			}
		}
	}
	/// <summary>
	/// A mission definition with exactly three bonus slots, filled in constructor order.
	/// </summary>
	public class MissionUnit
	{
		private uint iMissionID;
		private MissionLevels level;
		private uint iDifficulty;
		private uint iTotalFinish;
		private uint iBonusFame;
		private MissionBonus[] bonus;
		#region get the value and initialized

		public MissionUnit(uint _id, MissionLevels _level, uint _difficulty, uint _totalFinish, uint _bonusFame,
			MissionBonus _bonus1, MissionBonus _bonus2, MissionBonus _bonus3)
		{
			iMissionID = _id;
			level = _level;
			iDifficulty = _difficulty;
			iTotalFinish = _totalFinish;
			iBonusFame = _bonusFame;
			bonus = new MissionBonus[3];
			bonus[0] = _bonus1;
			bonus[1] = _bonus2;
			bonus[2] = _bonus3;
		}

		public uint MissionID
		{
			get
			{
				return iMissionID;
			}
		}

		public MissionLevels Level
		{
			get
			{
				return level;
			}
		}

		public uint Difficulty
		{
			get
			{
				return iDifficulty;
			}
		}

		public uint TotalFinish
		{
			get
			{
				return iTotalFinish;
			}
		}

		public uint BonusFame
		{
			get
			{
				return iBonusFame;
			}
		}

		public MissionBonusName GetBonusName(int i)
		{
			// An out-of-range slot reads as RenBi here and as 0 in GetBonusAmount, so callers can
			// loop past the end without an exception.
			if (i < 0 || i >= bonus.Length)
			{
				return MissionBonusName.RenBi;
			}
			else
			{
				return bonus[i].Name;
			}
		}

		public uint GetBonusAmount(int i)
		{
			if (i < 0 || i >= bonus.Length)
			{
				return 0;
			}
			else
			{
				return bonus[i].Amount;
			}
		}
		#endregion
	}
	#endregion

	#region monthly card system
	public class MonthlyCard
	{
		private int mDays;
		private int mJades;

		public bool isGetMonthlyCard;
		public MonthlyCard(string _days, string _Jades)
		{
			// An unparsable value becomes 0. Both the constructor and ResetMonthCard set
			// isGetMonthlyCard to true.
			if (!Int32.TryParse(_days, out mDays))
			{
				mDays = 0;
			}

			if (!Int32.TryParse(_Jades, out mJades))
			{
				mJades = 0;
			}

			isGetMonthlyCard = true;
		}

		public int iMonthlyDays
		{
			get
			{
				return mDays;
			}
		}

		public int iMonthlyJades
		{
			get
			{
				return mJades;
			}
		}

		/// <summary>
		/// for reseting monthcard infomation
		/// </summary>
		/// <param name="_days"></param>
		/// <param name="_Jades"></param>
		public void ResetMonthCard(string _days, string _Jades)
		{
			if (!Int32.TryParse(_days, out mDays))
			{
				mDays = 0;
			}

			if (!Int32.TryParse(_Jades, out mJades))
			{
				mJades = 0;
			}
            isGetMonthlyCard = true;
        }

		public int GetMonlyCardState()
		{
			// 0 when days and jades are both zero, 1 when any jades remain, otherwise 2. Example:
			// days 0 with jades 30 gives 1; days 10 with jades 0 gives 2.
			if (iMonthlyDays == 0 && iMonthlyJades == 0)
			{
				return 0;
			}
			else if (iMonthlyJades > 0)
			{
				return 1;
			}
			else
			{
				return 2;
			}
		}
	}




	#endregion

	#region activity system

	public class ActivitySortByDate : IComparer<ActivityUnit>
	{
		/// <summary>
		/// Orders activities. A monthly card on the left always comes first, so two monthly cards
		/// are not ordered against each other. Otherwise the higher RewardStatus comes first.
		/// Within statuses 0 to 2, gift-code units lead. After that, the higher ShowPriority comes
		/// first, then the higher id. Example: status 2 vs 1 gives -(2.CompareTo(1)) = -1.
		/// </summary>
		public int Compare(ActivityUnit _left, ActivityUnit _right)
		{
			if (_left == null || _right == null)
			{
				return 0;
			}

			if (_left.IsMonthlyCard)
			{
				return -1;
			}
			else if (_right.IsMonthlyCard)
			{
				return 1;
			}
			else if (_left.RewardStatus == _right.RewardStatus)
			{
				if (_left.RewardStatus <= 2)
				{
					if (!_left.HasGiftCode.Equals(_right.HasGiftCode))
					{
						return _left.HasGiftCode ? -1 : 1;
					}
					else
					{
						if (_left.ShowPriority == _right.ShowPriority)
						{
							return -(_left.ActivityId.CompareTo(_right.ActivityId));
						}
						else
						{
							return -(_left.ShowPriority.CompareTo(_right.ShowPriority));
						}
					}
				}
				else
				{
					if (_left.ShowPriority == _right.ShowPriority)
					{
						return -(_left.ActivityId.CompareTo(_right.ActivityId));
					}
					else
					{
						return -(_left.ShowPriority.CompareTo(_right.ShowPriority));
					}
				}
			}
			else
			{
				return -(_left.RewardStatus.CompareTo(_right.RewardStatus));
			}
		}
	}



	/// <summary>
	/// Holds the activity list. Reading ListOfActivity sorts it and renumbers Idx each time, so Idx
	/// and the positions used by RemoveActivityUnit only agree after the latest read.
	/// </summary>
	public class ActivitySystem
	{
		private List<ActivityUnit> mListOfActivity;

		public ActivitySystem()
		{
			if (mListOfActivity == null)
			{
				mListOfActivity = new List<ActivityUnit>();
			}
		}

		public List<ActivityUnit> ListOfActivity
		{
			get
			{
				Sort();
				return mListOfActivity;
			}
		}

		#region how to manage the activity system
		// day list of the activity

		// if more than serveral acitvity come at the same day, sort it out

		//first the amount it must be reached
		//second the reward status , must be not
		//third the idx
		#endregion


		/// <summary>
		/// 激活id一样的,但是给不同的值的不记录活动
		/// </summary>
		/// <param name="_activityid"></param>
		/// <param name="_endValid"></param>
		/// <param name="_msgTitle"></param>
		/// <param name="_msgContent"></param>
		/// <param name="_giftLooking"></param>
		/// <param name="_type"></param>
		/// <param name="_totalAmount"></param>
		/// <param name="_currentAmount"></param>
		/// <param name="_rewardStatus"></param>
		/// <param name="isMonthlyCard"></param>
		public void AddNewActivityUnit(string _activityid, string _endValid, string _msgTitle, string _msgContent, string _giftLooking,
			string _type, string _totalAmount, string _currentAmount, string _rewardStatus, string _isShowOnPanel, string _showPriority, string _hasGift ,bool isMonthlyCard = false)
		{
			// A unit marked to show on the panel is always added. Otherwise it is added only if it
			// was already received (status 3) and its current amount reached the total. It does
			// not look for an existing unit with the same id.
			int isShow = 0;
			if (!Int32.TryParse(_isShowOnPanel, out isShow))
			{
				isShow = 0;
			}
			if (isShow > 0)
			{
				ActivityUnit temp = new ActivityUnit();
				temp.ResetActivityUnit(_activityid, _endValid, _msgTitle, _msgContent, _giftLooking, _type, _totalAmount, _currentAmount, _rewardStatus, _showPriority, _hasGift, isMonthlyCard);
				mListOfActivity.Add(temp);
			}
			else
			{
				int status = 0;
				if (!Int32.TryParse(_rewardStatus, out status))
				{
					status = 0;
				}
				int current = 0;
				if (!Int32.TryParse(_currentAmount, out current))
				{
					current = 0;
				}
				int total = 0;
				if (!Int32.TryParse(_totalAmount, out total))
				{
					total = 0;
				}
				// isShow == 0 also excludes negative flags. Example: show "0", status "3", current
				// "5", total "5" is added; the same with status "2" is dropped.
				if (isShow == 0 && status == 3 && current >= total)
				{
					ActivityUnit received = new ActivityUnit();
					received.ResetActivityUnit(_activityid, _endValid, _msgTitle, _msgContent, _giftLooking, _type, _totalAmount, _currentAmount, _rewardStatus, _showPriority, _hasGift, isMonthlyCard);
					mListOfActivity.Add(received);
				}
			}
		}

		public int GetCoinAdd()
		{
			return 0;
		}

		public void Clear()
		{
			mListOfActivity.Clear();
		}

		private void Sort()
		{
			mListOfActivity.Sort(new ActivitySortByDate());
			for (int i = 0; i < mListOfActivity.Count; ++i)
			{
				mListOfActivity[i].Idx = i;
			}
		}

		/// <summary>
		/// 读不到奖励或者领取后会导致列表中没有数据.
		/// </summary>
		/// <param name="_idx"></param>
		public void RemoveActivityUnit(int _idx)
		{
			// An index out of range is ignored. The index is a list position, not an activity id.
			if (_idx < 0 || _idx >= mListOfActivity.Count)
			{
				return;
			}
			mListOfActivity.RemoveAt(_idx);
		}

	}

	/// <summary>
	///  0 : can not be received
	/// 1 : can be received but not notified yet
	/// 2 : can be received and already notified
	/// 3 : already received
	/// </summary>
	public class ActivityUnit
	{
		private int idx;
		private uint mActivityId;
		private System.DateTime mEndValid;
		private string mActivityTitle;
		private string mActivityContent;
		private int mGiftLooking;
		private ActivityType mType;
		private uint mTotalAmount;
		private uint mCurrentAmount;
		private byte mRewardStatus;
		private byte mShowPriority;
		private bool mHasGiftCode;
		private bool mIsMonthlyCard;
		public ActivityUnit()
		{

		}


		#region getter and setter
		public int Idx
		{
			get
			{
				return idx;
			}
			set
			{
				idx = value;
			}
		}

		public uint ActivityId
		{
			get
			{
				return mActivityId;
			}
		}

		public DateTime EndValid
		{
			get
			{
				return mEndValid;
			}
		}

		public string ActivityTitle
		{
			get
			{
				return mActivityTitle;
			}
		}

		public string ActivityContent
		{
			get
			{
				return mActivityContent;
			}
		}

		public int GiftLooking
		{
			get
			{
				return mGiftLooking;
			}
			set
			{
				mGiftLooking = value;
			}
		}

		public ActivityType Type
		{
			get
			{
				return mType;
			}
		}

		public uint TotalAmount
		{
			get
			{
				return mTotalAmount;
			}
		}

		public uint CurrentAmount
		{
			get
			{
				return mCurrentAmount;
			}
		}

		public byte RewardStatus
		{
			get
			{
				return mRewardStatus;
			}
		}

		public byte ShowPriority
		{
			get
			{
				return mShowPriority;
			}
		}

		public bool HasGiftCode
		{
			get
			{
				return mHasGiftCode;
			}
		}

		public bool IsMonthlyCard
		{
			get
			{
				return mIsMonthlyCard;
			}
		}
		#endregion


		public void ResetActivityUnit(string _activityid, string _endValid, string _msgTitle, string _msgContent, string _giftLooking,
			string _type, string _totalAmount, string _currentAmount, string _rewardStatus, string _showPriority, string _hasGift, bool _isMonthlyCard = false)
		{
			// Each numeric field that fails to parse becomes 0.
			uint num1 = 0;
			if (!uint.TryParse(_activityid, out num1))
			{
				num1 = 0;
			}
			mActivityId = num1;

			DateTime endDate;
			// The end date changes only on a successful parse, so a bad string keeps the previous
			// value (the DateTime default on a new unit).
			if (DateTime.TryParse(_endValid, out endDate))
			{
				mEndValid = endDate;
			}

			mActivityTitle = _msgTitle;
			mActivityContent = _msgContent;

			int mGift = 0;
			if (!Int32.TryParse(_giftLooking, out mGift))
			{
				mGift = 0;
			}
			mGiftLooking = mGift;

			
			uint num2 = 0;
			if (!uint.TryParse(_totalAmount, out num2))
			{
				num2 = 0;
			}
			mTotalAmount = num2;

			uint num3 = 0;
			if (!uint.TryParse(_currentAmount, out num3))
			{
				num3 = 0;
			}
			mCurrentAmount = num3;

			byte status = 0;
			if (!Byte.TryParse(_rewardStatus, out status))
			{
				status = 0;
			}
			
			mRewardStatus = status;



			int num4 = 0;
			if (!Int32.TryParse(_type, out num4))
			{
				num4 = 0;
			}
			// Types outside 0 to 10 fall back to 0. Example: "12" becomes type 0.
			if (num4 > 10 || num4 < 0)
			{
				num4 = 0;
			}

			mType = (ActivityType)num4;

			byte show = 0;
			if (!Byte.TryParse(_showPriority, out show))
			{
				show = 0;
			}
			mShowPriority = show;

			// HasGiftCode is true only when the trimmed string is exactly "1".
			mHasGiftCode = _hasGift.Trim().Equals("1");

			mIsMonthlyCard = _isMonthlyCard;
		}
	}
	#endregion

	#region daily mission system
	public partial class DailyUnit
	{
		/// <summary>
		/// Plain holder for one daily mission's state, target, progress and emergency data.
		/// </summary>
		private DMState state;
		private byte mMissionIndex;
		private DMType type;
		private byte mEmergencyRewardType;
		private uint target;
		private uint mcurrentAmount;
		private bool hasEmergency;
		private bool misEmergency;
		private DateTime endEmergencyTime;
		private byte maxDailyNum;

		private bool mHasCompleteMission;
		private byte mFameOfMission;
		private byte mRewardType;
		private uint mRewardNum;
		public DailyUnit()
		{
			// The daily cap starts at 5 for every new unit.
			maxDailyNum = 5;
		}

		public DMState State
		{
			get { return state; }
			set { state = value; }
		}

		public byte MissionIndex
		{
			get { return mMissionIndex; }
			set { mMissionIndex = value; }
		}

		public DMType Type
		{
			get { return type; }
			set { type = value; }
		}

		public byte EmergencyRewardType
		{
			get
			{
				return mEmergencyRewardType;
			}
		}

		public uint Target
		{
			get { return target; }
			set { target = value; }
		}

		public uint CurrentAmount
		{
			get { return mcurrentAmount; }
			set { mcurrentAmount = value; }
		}

		public bool HasEmergency
		{
			get { return hasEmergency; }
			set { hasEmergency = value; }
		}
	}
	#endregion
}
