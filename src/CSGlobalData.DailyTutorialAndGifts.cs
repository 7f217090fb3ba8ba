/*
 * Holds the per-player data for daily missions, tutorials with title missions, discount gift
 * packages and server messages, all nested inside CSGlobalData. A DailyUnit takes its mission from
 * server strings, adds counts from the shared per-type totals, and checks completion against
 * either its target or the live run. TutorialSystem builds tutorial entries from level data and
 * applies the server's passed and not-passed lists. It then runs a chain of network callbacks
 * (heartbeat, fetch, init or unlock) that ends in SyncTitleMissionWithLocalData. GiftSystem keys
 * packages by gift code and updates an existing package in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using DataFormat;

/// <summary>
/// ninja 数据类
/// </summary>
public partial class CSGlobalData : MonoBehaviour {

	public partial class DailyUnit{
		#region Properties
		public bool IsEmergency{	get{return misEmergency;}	set{misEmergency = value;}	}
		public byte MaxDailyNum{ get{return maxDailyNum;} }
		public bool HasCompleteMission{ get{return mHasCompleteMission;} set{mHasCompleteMission = value;} }
		public byte FameOfMission{ get{return mFameOfMission;} set{mFameOfMission = value;} }
		public byte RewardType{ get{return mRewardType;} set{mRewardType = value;} }
		public uint RewardNum{ get{return mRewardNum;} set{mRewardNum = value;} }
		#endregion

		/// <summary>
		/// Parses the type from text and clamps it to 0..DMTypeKind, so a non-numeric string or a
		/// value above 255 becomes 0.
		/// </summary>
		public void ResetDailyMissionType( string _type ){
			byte tmpType = 0;
			if( !byte.TryParse( _type , out tmpType ) )
				tmpType = 0;
			tmpType = (byte)Mathf.Clamp( tmpType , 0 , PublicHolder.Instance.GlobalData.DMTypeKind );
			this.type = (DMType)tmpType;
		}
		/// <summary>
		/// 增加 某种 dilay mission 总数值
		/// </summary>
		public void AddCurAmount( DMType _dt , uint _amount = 1 ){
			// The total lives in one global array indexed by the type's integer value, so it is
			// shared by every DailyUnit and not kept per mission.
			PublicHolder.Instance.GlobalData.SingleDailyAmout[ (int)_dt ] += _amount;
		}

		/// <summary>
		/// 是否完毕 所有的每日任务
		/// </summary>
		public bool CheckIfFinishDailyMission(){
			// If the server sent a task amount of 0, maxDailyNum is 0 and this is true for any
			// mission index.
			return mMissionIndex >= maxDailyNum;
		}

		/// <summary>
		/// 更新每日任务状态
		/// </summary>
		public void UpdateCurrent(){
			
			// Reads the shared per-type total that AddCurAmount fills; a total of zero leaves the
			// current amount unchanged.
			uint tmpAmount = PublicHolder.Instance.GlobalData.SingleDailyAmout[ (int)type ];
			if( tmpAmount <= 0 )
				return;

			// Normal missions add the shared total onto their own count on every call, while
			// emergency missions replace their count with it.
			if( !misEmergency )
				mcurrentAmount += tmpAmount;
			else{
				mcurrentAmount = tmpAmount;
			}
		}

		/// <summary>
		/// 检查 是否 完成当前任务
		/// </summary>
		public bool CheckIfCompleteCurrentMission(){
			// Normal missions compare the stored count with the target; emergency missions ignore
			// the target and compare live run values with mcurrentAmount instead.
			if (!IsEmergency) {		// 非紧急任务
				if (mcurrentAmount >= target)
					return true;
				return false;
			} else {	// 紧急任务
				// Any emergency type other than Score is checked against the ninja's run distance.
				if( type == DMType.Score ){
					int cnfine = (int)CSNinja.singleNinja.Score_Total;
					if( cnfine >= (uint)mcurrentAmount )
						return true;
					return false;
				}else{
					if( CSNinja.singleNinja.flDistance >= (float)mcurrentAmount )
						return true;
					return false;
				}
			}
		}
	
		/// <summary>
		/// 从服务端 根据index 重置 类型数据。达到完成任务
		/// </summary>
		public void ResetMissionDataFromServer( string _taskId ,
		                                       string _taskAmount ,
		                                       string _taskType ,
		                                       string _currentAmount ,
		                                       string _targetAmount ,
		                                       string _taskStatus ,
		                                       string _emergencyTime ,
		                                       string _fame ,
		                                       string _RewardType ,
		                                       string _RewardNum ,
		                                       string _AcceptStatus ){
			// Each field falls back when it fails to parse: task id to 1, emergency time to -1 and
			// all others to 0.
			byte tmpItem = 0;
			if( !byte.TryParse( _taskId , out tmpItem ) )
				tmpItem = 1;
			mMissionIndex = tmpItem;

			if( !byte.TryParse( _taskAmount , out tmpItem ) )
				tmpItem = 0;
			maxDailyNum = tmpItem;
			
			if( !byte.TryParse( _taskType , out tmpItem ) )
				tmpItem = 0;
			type = (DMType)tmpItem;
			
			uint tmpIntItem = 0;
			if( !uint.TryParse( _currentAmount , out tmpIntItem ) )
				tmpIntItem = 0u;
			mcurrentAmount = tmpIntItem;

			if( !uint.TryParse( _targetAmount , out tmpIntItem ) )
				tmpIntItem = 0;
			target = tmpIntItem;

			if( !byte.TryParse( _taskStatus , out tmpItem ) )
				tmpItem = 0;
			// Task status decodes as 1 = emergency, above 1 = hasEmergency, and 3 = completed; for
			// example status 3 gives misEmergency false, hasEmergency true and completed true.
			misEmergency = tmpItem == 1;
			hasEmergency = tmpItem > 1;
			mHasCompleteMission = tmpItem == 3;

			int LeftTime = 0;
			if( !int.TryParse( _emergencyTime , out LeftTime ) )
				LeftTime = -1;
			// The remaining seconds become an absolute end time; the -1 fallback puts it one
			// second in the past, so GetTimeLeft shows "TIME OVER".
			endEmergencyTime = DateTime.Now.AddSeconds( LeftTime );

			if( !byte.TryParse( _fame , out tmpItem ) )
				tmpItem = 0;
			mFameOfMission = tmpItem;


			if( !byte.TryParse( _RewardType , out tmpItem ) )
				tmpItem = 0;
			// Reward type 4 is stored as 0.
			if( tmpItem == 4 )	tmpItem = 0;
			mRewardType = tmpItem;

			if( !uint.TryParse( _RewardNum , out tmpIntItem ) )
				tmpIntItem = 0;
			mRewardNum = tmpIntItem;

			// 重置 本地数据
			if( CurrentAmount >= target ) {
				state = DMState.NormalReward;
			}else {
				state = DMState.WaitForNormal;
			}

			if( mHasCompleteMission ){
				state = DMState.Completed;
			}

			/// swrev 埋点
            int tmpIndex = PlayerPrefs.GetInt("prevDMIndex", 0);
            // The previous mission index and type are kept in PlayerPrefs, so the task_start event
            // is sent only when they differ from CurrentDailyMission's, not on every resync.
            DMType tmpDType = (DMType)PlayerPrefs.GetInt("prevDMType", 0);
            if ( tmpIndex != PublicHolder.Instance.GlobalData.CurrentDailyMission.MissionIndex
                || tmpDType != PublicHolder.Instance.GlobalData.CurrentDailyMission.Type )
            {
                Dictionary<string, string> payload = new Dictionary<string, string>() {		
							{"event", "gameplay"},
							{"event_type", "task_start"},
							{"event_subtype", PublicHolder.Instance.GlobalData.CurrentDailyMission.Type.ToString() },
							{"action_qty", PublicHolder.Instance.GlobalData.CurrentDailyMission.Target.ToString() }};
                // The event name ends with the type's enum name, for example
                // "gameplay.task_start.Distance".
                SwrveComponent.Instance.SDK.NamedEvent("gameplay.task_start." + payload["event_subtype"], payload);
            }
            // Stores this unit's index and type, which are compared on the next call.
            PlayerPrefs.SetInt("prevDMIndex", (int)this.MissionIndex);
            PlayerPrefs.SetInt("prevDMType", (int)this.Type);
		}

		/// <summary>
		/// 本地化 获得 任务说明
		/// </summary>
		public string GetMissionDescribe(){
			// Only Distance and Score change wording for emergency (single-run) missions; types
			// not listed return an empty string.
			switch( type ){
			case DMType.Distance:
				if( misEmergency )
					return "Run " + target.ToString() + "m in a single run.";
				return "Run a total of " + target.ToString() + "m.";
			case DMType.Score:
				if( misEmergency )
					return "Earn " + target.ToString() + " Points in a single run.";
				return "Earn a total of " + target.ToString() + " Points.";
			case DMType.Enemy:
				return "Kill " + target.ToString() + " monsters.";
			case DMType.Friend:
				return "KO " + target.ToString() + " other Ninjas.";
			case DMType.Coin:
				return "Collect " + target.ToString() + " Coins while running.";
			case DMType.SkillBall:
				return "Collect " + target.ToString() + " Elemental Orbs while running.";
			case DMType.RideDragonCount:
				return "Summon a Mount " + target.ToString() + " times while running.";
			case DMType.UseContinueCount:
				return "Summon another Ninja " + target.ToString() + " times.";
			case DMType.DeathTime:
				return "Complete a run " + target.ToString() + " times.";
			case DMType.RollingTime:
				return "Flip a total of " + target.ToString() + " times while running.";
			case DMType.KillBatCount:
				return "Kill " + target.ToString() + " bats.";
			case DMType.UseToiletPaper:
				return "Use a Scroll of Decoy " + target.ToString() +" times.";
			}
			return string.Empty;
		}

		/// <summary>
		/// 获得 任务剩余时间
		/// </summary>
		public string GetTimeLeft(){
			// Builds an "MM:SS" countdown with days folded into minutes, so more than 99 minutes
			// shows three or more minute digits.
			TimeSpan tms = endEmergencyTime - DateTime.Now;
			if( tms.Ticks <= 0 ) {
				return "TIME OVER";
			}else{
				long tmins = tms.Days * 24 * 60 + tms.Hours * 60 + tms.Minutes;
				int sec = tms.Seconds;
				// One second is subtracted with a borrow from minutes; for example 2 min 0 s left
				// gives 1 and 59, shown as "01:59", and 1 min 30 s shows "01:29".
				if( sec == 0 ){
					sec = 59;
					tmins = tmins - 1;
				}else{
					sec = sec - 1;
				}
				string smin =  tmins >= 10 ? tmins.ToString() : "0" + tmins.ToString() ;
				string ssec =  sec >= 10 ? sec.ToString() : "0" + sec.ToString()  ;
				return  smin + ":" + ssec;
			}
		}

		/// <summary>
		/// 每日任务 计数 manage
		/// </summary>
		public class MissionTarget{
			/// <summary>
			/// Targets for each mission type, stored with mixed widths that GetTargetAmout widens
			/// to uint.
			/// </summary>
			private uint mDistance;
			private uint mScore;
			private int mEnemy;
			private byte mFriend;
			private uint mCoin;
			private byte mSkillBall;
			private byte mRideDragonCount;
			private byte mUseContinueCount;
			private byte mDeathTime;
			private int mRollCount;
			private byte mKillBatCount;
			private byte mUsePaperCount;
			public MissionTarget( uint _dis , uint _score , int _enemy , byte _friend , uint _coin , byte _skillBall , 
			                     byte _rideDragon , byte _useContinueCount , byte _death , int _rollCout ,
			                     byte _killbat , byte _usePaper ){
				mDistance = _dis;
				mScore = _score;
				mEnemy = _enemy;
				mFriend = _friend;
				mCoin = _coin;
				mSkillBall = _skillBall;
				mRideDragonCount = _rideDragon;
				mUseContinueCount = _useContinueCount;
				mDeathTime = _death;
				mRollCount = _rollCout;
				mKillBatCount = _killbat;
				mUsePaperCount = _usePaper;
			}
			/// <summary>
			/// Maps each handled type to its field; any other type gives 0.
			/// </summary>
			public uint GetTargetAmout( DMType _type ){
				switch( _type ){
				case DMType.Distance:			return mDistance;
				case DMType.Score:				return mScore;
				case DMType.Enemy:				return (uint)mEnemy;
				case DMType.Friend:				return (uint)mFriend;
				case DMType.Coin:				return mCoin;
				case DMType.SkillBall:			return mSkillBall;
				case DMType.RideDragonCount:	return (uint)mRideDragonCount;
				case DMType.UseContinueCount:	return (uint)mUseContinueCount;
				case DMType.DeathTime:			return (uint)mDeathTime;
				case DMType.RollingTime:		return (uint)mRollCount;
				case DMType.KillBatCount:		return (uint)mKillBatCount;
				case DMType.UseToiletPaper:		return (uint)mUsePaperCount;
				}
				return (uint)0;
			}
		}
	}




	#region 新手引导 系统
	/// <summary>
	/// One tutorial or title-mission entry, built from a level-data string of comma-separated
	/// fields, then '@', then the game data.
	/// </summary>
	public class TutorialProperty{
		int _index;
		string _name;
		int _bonusOfJade;
		int _bonusOfFame;
		int _useScene;
		NinjaName _useNinja;
		SwordName _useSword;
		TutorialState _state;
		string _game;

		/// <summary>
		/// Raw progress tag from SyncLocalTitleMission: 0 is locked, an even tag is passed and an
		/// odd tag is not yet passed.
		/// </summary>
		byte mStateTag;
		public TutorialProperty(int _idx, string _tutorial){
			_index = _idx;
			// The string must contain '@', or aa[1] below throws; name, jade, fame and scene must
			// be valid integers, or Convert.ToInt32 throws.
			string[] aa = _tutorial.Split (new char[]{ '@' });
			
			//0 Name 1 Jade 2 Fame 3 UseScene 4 UseNinja 5 UseSword
			string[] properties = aa [0].Split (new char[]{ ',' });		
			_name = properties [0];						
			_bonusOfJade = Convert.ToInt32 (properties [1]);		
			_bonusOfFame = Convert.ToInt32 (properties [2]);		
			_useScene = Convert.ToInt32 (properties [3]);		
			// Only the ninja and sword fields have fallbacks; a missing or non-numeric value gives
			// XiaoHei or Default.
			try{
				_useNinja = (NinjaName)Convert.ToInt32 (properties [4]);	
			}catch(Exception){
				_useNinja = NinjaName.XiaoHei;
			}
			try{
				_useSword = (SwordName)Convert.ToInt32 (properties [5]);		
			}catch(Exception){
				_useSword = SwordName.Default;
			}

			// Every entry starts Locked until server data or CheckIfNewTeaching changes its state.
			_state = TutorialState.Locked;
			_game = aa [1]; 
		}

		#region Properties
		public int Index{ get{return _index;} }
		public string Name{ get{return _name;} }
		public int BonusOfJade{ get{return _bonusOfJade;} }
		public int BonusOfFame{ get{return _bonusOfFame;} }
		public int UseScene{ get{return _useScene;} }
		public NinjaName UseNinja{ get{return _useNinja;} }
		public SwordName UseSword{ get{return _useSword;} }
		public TutorialState State{ get{return _state;} set{_state = value;} }
		public string Game{ get{return _game;} }
		public byte StateTag{ get{return mStateTag;} }
		#endregion


		/// <summary>
		/// 0：从来没玩过，1：Title0尚未完成，2：Title0完成但Title1没有完成，等等
		/// </summary>
		public void SyncLocalTitleMission( string _mission ){
			byte tmptag = 0;
			if( !byte.TryParse( _mission , out tmptag) )
				tmptag = 0;
			mStateTag = tmptag;
			// An odd tag encodes (game index * 2 + 1), the same scheme
			// OnInitTitleMissionFromServer uses, so tag / 2 gives back the game index.
			if( tmptag== 0)
				_state = TutorialState.Locked;
			else if( tmptag % 2 == 0 )
				_state = TutorialState.Passed;
			else{
				_state = TutorialState.NotPassed;

				// The index is clamped between the first title-mission game (TutorialCount +
				// TitleExamCount = 10) and the last level-data game; for example tag 43 loads game
				// 21.
				string dropout_game = CSLevelData.Instance.GetTutorialGame( 
					Mathf.Clamp( tmptag / 2 , 
					            PublicHolder.Instance.GlobalData.Tutorial.TutorialCount + PublicHolder.Instance.GlobalData.Tutorial.TitleExamCount , 
					            CSLevelData.Instance.TutorialGameCount - 1 ) );
				string[] game_properties = dropout_game.Split (new char[]{ '@' });

				//0 Name 1 Jade 2 Fame 3 UseScene 4 UseNinja 5 UseSword
				string[] properties = game_properties [0].Split (new char[]{ ',' });		
				// Passed entries keep the name and bonuses from construction; only not-passed
				// entries take them from the loaded game.
				_name = properties [0];						
				_bonusOfJade = Convert.ToInt32 (properties [1]);		
				_bonusOfFame = Convert.ToInt32 (properties [2]);
				_game = game_properties [1]; 
			}
		}
	}
	/// <summary>
	/// Owns ten tutorial entries (6 tutorials plus 4 title exams) and four title-mission slots, one
	/// per title rank, each drawn from its own group of games.
	/// </summary>
	public class TutorialSystem{
		List<CSGlobalData.TutorialProperty> _listOfTutorials;
		List<CSGlobalData.TutorialProperty> mListofTitleMission;
		List<CSGlobalData.TutorialProperty> _listOfUnlockedTutorials;

		byte mTutorialCount;
		byte mTitleExamCount;
		byte[] mTitleMissionCount ;
		/// <summary>
		/// Nothing in this class sets it false, so ListOfUnlockedTutorials rebuilds its list on
		/// each read.
		/// </summary>
		bool mIsDirdy = true;
		bool mIsTitleMissionInit;

		/// <summary>
		/// Raised after each successful SyncTitleMissionWithLocalData; GetTitleMission only
		/// forwards add and remove to it.
		/// </summary>
		event Action rs;
		public event Action GetTitleMission{
			add {
				rs += value;
			}
			remove {
				rs -= value;
			}
		}

		public TutorialSystem(){
			_listOfTutorials = new List<CSGlobalData.TutorialProperty> ();
			mListofTitleMission = new List<TutorialProperty>();
			mTutorialCount = 6;
			mTitleExamCount = 4;
			// Group sizes for the four title-mission pools; GetTitleMissionStartIndex sums them to
			// find where each pool begins in level data.
			mTitleMissionCount = new byte[]{ 8 , 7 , 5 , 4};
			for( int i = 0 ; i < mTitleMissionCount.Length ; i ++ ){
				// These placeholder entries use games 0..3 until server data replaces their
				// content through SyncLocalTitleMission.
				mListofTitleMission.Add( new TutorialProperty( i , 
				                       CSLevelData.Instance.GetTutorialGame( i ) ) );
			}
		}

		#region Properties
		public List<CSGlobalData.TutorialProperty> ListOfTutorials { get { return _listOfTutorials; } }
		public List<CSGlobalData.TutorialProperty> ListOfTitleMission{ get{return mListofTitleMission;} }
		public byte TutorialCount{ get{return mTutorialCount;} }
		public byte TitleExamCount{ get{return mTitleExamCount;} }
		public bool IsTitleMissionInit{ get{return mIsTitleMissionInit;} set{mIsTitleMissionInit = value;} }
		#endregion

		public byte NotFinishTutorialCount(){
			byte ret = 0;
			// Looks only at the first 6 entries, so title exams are not counted.
			for( int i = 0 ; i < Mathf.Min( (int)mTutorialCount , _listOfTutorials.Count ) ; i ++ ){
				CSGlobalData.TutorialProperty _new = _listOfTutorials[i];
				if( _new == null )	continue;
				if( _new.State == TutorialState.NotPassed )
					ret ++;
			}
			return ret;
		}

		public byte NotFinishTitleMissionCount(){
			byte ret = 0;
			// Before the server sync, the count is estimated from the player's title rank: one
			// more unfinished mission for each rank reached.
			if( IsTitleMissionInit ){		// 已经初始化 本地 和 server 同步数据完成
				for( int i = 0 ; i < mListofTitleMission.Count ; i ++ ){
					TutorialProperty mpro = mListofTitleMission[i];
					if( mpro == null )	continue;
					if( mpro.State == TutorialState.NotPassed )
						ret ++;
				}
			}else{// 尚未 和 server 同步完成    base on 称号 判断 几个未完成    
				if( PublicHolder.Instance.GlobalData.Title.Title < TitleName.Student )		ret = 0;
				else if( PublicHolder.Instance.GlobalData.Title.Title < TitleName.Genin )	ret = 1;
				else if( PublicHolder.Instance.GlobalData.Title.Title < TitleName.Chunin )	ret = 2;
				else if( PublicHolder.Instance.GlobalData.Title.Title < TitleName.JoninItiate )	ret = 3;
				else ret = 4;
			}

			return ret;
		}

		public string GetTitleMissionNameByIndex( int _index ){
			switch( _index ){
			case 0: return "Initiate Training";
			case 1: return "Generalist Training";
			case 2: return "Vanguard Training";
			case 3: return "Instructor Training";
			}
			return string.Empty;
		}

		/// <summary>
		/// Checks whether the ninja's selected entry is one of this system's tutorial objects, by
		/// reference.
		/// </summary>
		public bool CheckIfTutorial(){
			if( _listOfTutorials.Contains( CSNinja.singleNinja.SelectedTP ) )
				return true;
			return false;
		}

		#region SERVER GET / SET 头目任务

        /// <summary>
        /// 进入 新手引导 界面 初始化 教学系统
        /// </summary>
        bool _hasInited;
        public void InitTutorialSystem()
        {
            // Runs once; InitTutorialSystem must come before ListOfUnlockedTutorials, which reads
            // the first 6 entries by index.
            if (!_hasInited)
            {
                // 新手引导（基础治疗忍法修行~！！！）
                _listOfTutorials.Clear();
                // Builds entries 0..9 from level-data games 0..9, then applies the server's passed
                // and not-passed lists to them.
                for (int k = 0; k < mTutorialCount + mTitleExamCount; k++)
                    _listOfTutorials.Add(new CSGlobalData.TutorialProperty(k, CSLevelData.Instance.GetTutorialGame(k)));
                UndateStatesFromServer(PublicHolder.Instance.GlobalData.mNotPassedFromServer, PublicHolder.Instance.GlobalData.mPassedFromServer);
                _hasInited = true;
            }
        }

		/// <summary>
		/// 	Step 1.1 Get Title Mission From Server
		/// </summary>
		public void GetTitleMissionFromServer( bool isHeartBeat = true ){
			// If the heartbeat fails, the request waits for NetStatusChangedEvent; removing the
			// handler before adding it keeps it registered once.
			if( isHeartBeat ){
				if( !PublicHolder.Instance.GlobalData.client.HeartBeat() ){
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetTitleMissionFromServer;
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnGetTitleMissionFromServer;
					CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
					PublicHolder.Instance.GlobalData.EnableServer( false );
				}else{
					OnGetTitleMissionFromServer( true );
				}
			}else{
				OnGetTitleMissionFromServer( true );
			}
		}
		void OnGetTitleMissionFromServer (bool isConnected)
		{
			// Each callback unsubscribes itself first, so a request sends one response to one
			// handler.
			CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetTitleMissionFromServer;
			if( isConnected ){
				PublicHolder.Instance.NetworkCallback.Callback_GetTitleMissionInfo_Event -= OnGetTitleMissionInfo;
				PublicHolder.Instance.NetworkCallback.Callback_GetTitleMissionInfo_Event += OnGetTitleMissionInfo;
				PublicHolder.Instance.GlobalData.client.GetTitleMissionInfo( PublicHolder.Instance.GlobalData.myId , true );
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			}
		}
		void OnGetTitleMissionInfo (bool isSuccess, Table tab)
		{
			CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
			PublicHolder.Instance.NetworkCallback.Callback_GetTitleMissionInfo_Event -= OnGetTitleMissionInfo;
			if( isSuccess ){
				// An empty result means the server has no title missions for this player yet, so
				// new ones are created without another heartbeat.
				if( tab == null || tab.Value.Count <= 0 ){//    若返回的data值是没有，则初始化
					InitTitleMissionFromServer( false );
				}else{	// 更新 TitleMission data ， 初始化 
					// Only the first row is read, as the four title-mission tags in slot order.
					if( tab.FieldCount > 3 )
						SyncTitleMissionWithLocalData( 
						   tab.Value[0][0] , 	//mission id 0
						   tab.Value[0][1] , 	//mission id 1
						   tab.Value[0][2] , 	//mission id 2
						   tab.Value[0][3] );	//mission id 3
				}				
			}else{
				PublicHolder.Instance.GlobalData.Logger( "On Get Title Mission Info Failed!" );
			}
		}
		/// <summary>
		/// Expects one tag per title-mission slot; with fewer strings the exception is logged,
		/// mIsTitleMissionInit stays false and the slots before the failure are already updated.
		/// </summary>
		public void SyncTitleMissionWithLocalData( params string[] missions ){
			try{
				for (int j = 0; j < mListofTitleMission.Count; j++) {
					// 服务器返回的数据已经替换取代了 本地的称号任务登记 数据
					mListofTitleMission[j].SyncLocalTitleMission( missions[j] );
				}
				mIsTitleMissionInit = true;

				// 同步登记界面
				if( rs != null)
					rs();
			}catch( Exception ex ){
				PublicHolder.Instance.GlobalData.Logger( " sync title mission with local data" + ex.Message );
			}
		}

		/// <summary>
		/// 取代 _GetTitleMissionFromServer();
		/// </summary>
		/// <param name="isHeartBeat">If set to <c>true</c> is heart beat.</param>
		public void InitTitleMissionFromServer( bool isHeartBeat = true ){						
			if( isHeartBeat ){
				if( !PublicHolder.Instance.GlobalData.client.HeartBeat() ){
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnInitTitleMissionFromServer;
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnInitTitleMissionFromServer;
					CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
					PublicHolder.Instance.GlobalData.EnableServer( false );
				}else{
					OnInitTitleMissionFromServer( true );
				}
			}else{
				OnInitTitleMissionFromServer( true );
			}
		}
		/// <summary>
		/// For each rank the player has reached, picks a random game from that rank's pool and
		/// encodes it as (index * 2 + 1); ranks not reached send 0, which SyncLocalTitleMission
		/// reads as locked.
		/// </summary>
		void OnInitTitleMissionFromServer (bool isSuccess)
		{
			CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnInitTitleMissionFromServer;
			if( isSuccess ){
				PublicHolder.Instance.NetworkCallback.Callback_InitTitleMission_Event -= OnInitTitleMissionBack;
				PublicHolder.Instance.NetworkCallback.Callback_InitTitleMission_Event += OnInitTitleMissionBack;
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				byte missionId1 = 0 , missionId2 = 0 , missionId3 = 0 , missionId4 = 0;
				if( PublicHolder.Instance.GlobalData.Title.Title >= TitleName.Student ){
					// Random.Range with ints excludes the maximum, so the pick is 0..7 here; for
					// example pick 3 gives (10 + 3) * 2 + 1 = 27.
					missionId1 = (byte)Random.Range( 0 , mTitleMissionCount[0] );
					missionId1 = (byte)( (
					              GetTitleMissionStartIndex( 0 ) + missionId1
					             ) * 2 + 1 );
				}
				if( PublicHolder.Instance.GlobalData.Title.Title >= TitleName.Genin ){
					// Pool 1 starts at 18; pick 3 gives (18 + 3) * 2 + 1 = 43.
					missionId2 = (byte)Random.Range( 0 , mTitleMissionCount[1] );
					missionId2 = (byte)( (
					              GetTitleMissionStartIndex( 1 ) + missionId2
					             ) * 2 + 1 );
				}
				if( PublicHolder.Instance.GlobalData.Title.Title >= TitleName.Chunin ){
					missionId3 = (byte)Random.Range( 0 , mTitleMissionCount[2] );
					missionId3 = (byte)( (
					              GetTitleMissionStartIndex( 2 ) + missionId3
					             ) * 2 + 1 );
				}
				if( PublicHolder.Instance.GlobalData.Title.Title >= TitleName.JoninItiate ){
					missionId4 = (byte)Random.Range( 0 , mTitleMissionCount[3] );
					missionId4 = (byte)( (
					              GetTitleMissionStartIndex( 3 ) + missionId4
					             ) * 2 + 1 );
				}
				PublicHolder.Instance.GlobalData.client.InitTitleMission( PublicHolder.Instance.GlobalData.myId , 
				                                                         missionId1 , missionId2 , missionId3 , 
				                                                         missionId4 , true);
			}else{
				PublicHolder.Instance.GlobalData.Logger( "on init title mission from server fail :: " );
			}
		}

		void OnInitTitleMissionBack (bool isSuccess, Table tab)
		{
			CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
			PublicHolder.Instance.NetworkCallback.Callback_InitTitleMission_Event -= OnInitTitleMissionBack;
			if( isSuccess ){
				if( tab != null && tab.FieldCount > 3 ){	//  OnInit 到这里时候 真正 可行性的 本地称号任务 数据
					SyncTitleMissionWithLocalData( 
					   tab.Value[0][0] , 	//mission id 0
					   tab.Value[0][1] , 	//mission id 1
					   tab.Value[0][2] , 	//mission id 2
					   tab.Value[0][3] );	//mission id 3
				}
			}else{
				PublicHolder.Instance.GlobalData.Logger( " On get title Mission info fail ~~~" );
			}
		}

		/// <summary>
		/// server 无数据 解锁 本地称号任务 
		/// </summary>
		public void UnlockTitleMission(){
			// Builds the same encoded tags as OnInitTitleMissionFromServer but sends them without
			// a heartbeat check or wait circle.
			byte missionId1 = 0 , missionId2 = 0 , missionId3 = 0 , missionId4 = 0;
			if( PublicHolder.Instance.GlobalData.Title.Title >= TitleName.Student ){
				missionId1 = (byte)Random.Range( 0 , mTitleMissionCount[0] );
				missionId1 = (byte)( (
				              GetTitleMissionStartIndex( 0 ) + missionId1
				             ) * 2 + 1 );
			}
			if( PublicHolder.Instance.GlobalData.Title.Title >= TitleName.Genin ){
				missionId2 = (byte)Random.Range( 0 , mTitleMissionCount[1] );
				missionId2 = (byte)( (
				              GetTitleMissionStartIndex( 1 ) + missionId2
				             ) * 2 + 1 );
			}
			if( PublicHolder.Instance.GlobalData.Title.Title >= TitleName.Chunin ){
				missionId3 = (byte)Random.Range( 0 , mTitleMissionCount[2] );
				missionId3 = (byte)( (
				              GetTitleMissionStartIndex( 2 ) + missionId3
				             ) * 2 + 1 );
			}
			if( PublicHolder.Instance.GlobalData.Title.Title >= TitleName.JoninItiate ){
				missionId4 = (byte)Random.Range( 0 , mTitleMissionCount[3] );
				missionId4 = (byte)( (
				              GetTitleMissionStartIndex( 3 ) + missionId4
				             ) * 2 + 1 );
			}
			PublicHolder.Instance.NetworkCallback.Callback_UnlockTitleMission_Event -= OnUnlockTitleMission;
			PublicHolder.Instance.NetworkCallback.Callback_UnlockTitleMission_Event += OnUnlockTitleMission;
			PublicHolder.Instance.GlobalData.client.UnlockTitleMission( PublicHolder.Instance.GlobalData.myId , 
			                                           missionId1 , missionId2 , missionId3 , 
			                                           missionId4 , true );
		}
		void OnUnlockTitleMission (bool isSuccess, Table tab)
		{
			PublicHolder.Instance.NetworkCallback.Callback_UnlockTitleMission_Event -= OnUnlockTitleMission;
			if( isSuccess ){
				// As elsewhere, only the first row's four columns are applied; a shorter result is
				// logged and the slots are left unchanged.
				if( tab != null && tab.FieldCount > 3 ){
					SyncTitleMissionWithLocalData( 
					   tab.Value[0][0] , 	//mission id 0
					   tab.Value[0][1] , 	//mission id 1
					   tab.Value[0][2] , 	//mission id 2
					   tab.Value[0][3] );	//mission id 3
				}else{
					PublicHolder.Instance.GlobalData.Logger( "Inside on unlock title mission fail ~~~" );
				}
			}else{
				PublicHolder.Instance.GlobalData.Logger( " on unlock title mission fail ." );
			}
		}

		/// <summary>
		/// 是否 有 可开启的头目任务
		/// </summary>
		public bool CheckAnyTitleMission(){
			// True as soon as any title-mission slot is not passed; locked and passed slots are
			// skipped.
			for(int i = 0 ; i < mListofTitleMission.Count ; i ++ ){ 
				TutorialProperty tmpProp = mListofTitleMission[i];
				if( tmpProp == null )	continue;
				if( tmpProp.State == TutorialState.NotPassed )
					return true;
			}
			return false;
		}
		#endregion

		public List<CSGlobalData.TutorialProperty> ListOfUnlockedTutorials {
			get {
				if( mIsDirdy ){
					if( _listOfUnlockedTutorials == null )
						_listOfUnlockedTutorials = new List<CSGlobalData.TutorialProperty>();
					else
						_listOfUnlockedTutorials.Clear();

					CSGlobalData _mgMisc = PublicHolder.Instance.GlobalData;
					
					// Takes only the first 6 entries and skips locked ones, so title exams never
					// appear in the unlocked list.
					for( int i = 0 ; i < mTutorialCount ; i ++ ){
						if( _listOfTutorials[i] == null || _listOfTutorials[i].State == TutorialState.Locked )
							continue;
						_listOfUnlockedTutorials.Add( _listOfTutorials[i] );
					}
				}
				return _listOfUnlockedTutorials; 
			}
		}
		/// <summary>
		/// Both lists are comma-separated indexes that need commas on both ends, for example
		/// ",0,3,", because each index is matched as ",n,"; passed wins when an index is in both.
		/// </summary>
		void UndateStatesFromServer(  string _notPassed , string _passed ) {
			for(int i=0;i<_listOfTutorials.Count;i++){
				CSGlobalData.TutorialProperty _new = _listOfTutorials[i];
				if(_new==null)		continue;

				if( _passed.IndexOf( ","+_new.Index+"," ) >= 0)
					_new.State = TutorialState.Passed;
				else if( _notPassed.IndexOf( ","+_new.Index+"," ) >= 0  )
					_new.State = TutorialState.NotPassed;
				else
					_new.State = TutorialState.Locked;
			}
		}

		// 获得 头目任务 start index 
		byte GetTitleMissionStartIndex( int _count ){
			// Sums the sizes of the pools before _count and offsets by the 10 tutorial games; for
			// example _count 2 gives 10 + 8 + 7 = 25.
			byte count = 0;
			for( int i = 0 ; i < _count ; i ++ )
				count += mTitleMissionCount[i];
			return (byte)( mTutorialCount + mTitleExamCount + count );
		}

		public void CheckIfNewTeaching( TutorialKind _tk ){
			// Ignores kinds outside the list, including when InitTutorialSystem has not filled it
			// yet.
			if( (int)_tk < 0 || (int)_tk > _listOfTutorials.Count - 1 )
				return;

			TutorialProperty _new = _listOfTutorials[(int)_tk];

			if( _new != null && _new.State == TutorialState.Locked ){// 普通新手引导的存储上传由 server 只执行一次
				// Only the first 6 kinds are sent to the server; the local state becomes NotPassed
				// for all of them.
				if( (int)_tk < 6 )	// 只有 普通新手引导 是保存在 server db中
					PublicHolder.Instance.GlobalData.client.UnlockTutorial( PublicHolder.Instance.GlobalData.myId , 
						(byte)_new.Index ,false);
				_new.State = TutorialState.NotPassed;
			}
			
		}
	}

	#endregion

	#region 折扣礼包 system

	/// <summary>
	/// Plain holder for a gift's contents; the constructor and later replacement both go through
	/// SetAll.
	/// </summary>
	public class GiftPackage{
		uint mGiftCode;
		uint mJade;
		uint mCoin;
		byte mWind;
		byte mFire;
		byte mThunder;
		byte mPaper;

		public GiftPackage( uint giftCode , uint jade , uint coin , 
		                  byte wind , byte fire , byte thunder , byte paper  ){
			SetAll( giftCode, jade, coin, wind , fire , thunder , paper );
		}

		public uint GiftCode{ get{return mGiftCode;} }
		public uint Jade{ get{return mJade;} }
		public uint Coin{ get{return mCoin;} }
		public byte Wind{ get{return mWind;} }
		public byte Fire{ get{return mFire;} }
		public byte Thunder{ get{return mThunder;} }
		public byte Paper{ get{return mPaper;} }

		public void SetAll( uint giftCode , uint jade , uint coin , byte wind , byte fire , byte thunder , byte paper ){
			mGiftCode = giftCode;
			mJade = jade;
			mCoin = coin;
			mWind = wind;
			mFire = fire;
			mThunder = thunder;
			mPaper = paper;
		}
	}

	public class GiftSystem{
		Dictionary<uint , GiftPackage > mDictOfGift;
		public GiftSystem(){
			mDictOfGift = new Dictionary<uint, GiftPackage>();
		}
		public Dictionary<uint , GiftPackage > DictOfGift{ get{return mDictOfGift;} }
		/// <summary>
		/// An existing package is updated in place, so code holding a reference to it sees the new
		/// values.
		/// </summary>
		public void AddOrReplaceGift( uint giftCode , uint jade , uint coin , byte wind , byte fire , byte thunder , byte paper ){
			GiftPackage _package = null;
			if( !mDictOfGift.TryGetValue( giftCode , out _package ) || _package == null ){
				mDictOfGift.Add( giftCode , new GiftPackage( giftCode , jade , coin , wind , fire , thunder , paper ) );
			}else{
				_package.SetAll( giftCode , jade , coin , wind , fire , thunder , paper );
			}
		}

		public GiftPackage GetGiftByCode( uint giftCode ){
			GiftPackage _package = null;
			// Returns null when the code is not registered.
			if( !mDictOfGift.TryGetValue( giftCode , out _package ) ){
				_package = null;
			}
			return _package;
		}
	}


	#endregion

	/// <summary>
	/// 和服务器 数据对接 的数据结构
	/// </summary>
	public partial class MsgUnit{
		MsgType mMsgType;
		#region server 返回 msg 结构信息
		uint mSenderId;
		string mBeginValid;
		string mEndValid;
		string mMsgContent;
		bool mHasGift;
		uint mGiftCode;
		GiftLooking mGiftLooking;
		uint mMsgId;
		string mSenderName;
		string mTitle;
		int mFlag;
		public int idx;
		#endregion
		#region 任务 系统 返回 msg 结构信息

		uint mType;
		uint mTotalAmount;
		uint mCurrentAmount;

		#endregion

		/// <summary>
		/// Sets only the index, the title and an empty content; all other fields keep their
		/// defaults.
		/// </summary>
		public MsgUnit(string _title,int _idx){
            idx = _idx;
			mTitle = _title;
			mMsgContent = string.Empty;
		}
	}
}
