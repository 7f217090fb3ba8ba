/*
 * Declares the game's enums and the part of the global data MonoBehaviour that picks a server
 * address, runs the login chain and resyncs bank, energy and friend data. Login passes through
 * chained callbacks: EnableServer connects, OnConnectStatusChanged calls PrepareToLoad, which may
 * check the account before PlayerLoginEntry, then OnPlayerLogin requests InitSystem and
 * OnInitSystem reads a fixed-column reply and requests friend info. Each callback removes itself
 * from its NetworkCallback event before acting, so one request gets one handled reply. The resync
 * helpers first test client.HeartBeat() and reconnect with EnableServer(false) when it fails, so
 * that reconnect does not restart the full load. Scores and rank are stored XORed with secret
 * values and unmasked in their getters.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
public enum DailyMissionType
{
    	None,
    	KingOfTitle,
    	JadeStoneRangeNorth,
    	BambooRangeSouth,
    	JadeStoneRangeSouth,
    	BambooRangeNorth
}
public enum DailyMissionCompleteState
{	
	Unfin,
	Fin,
	Past,
	NonExist
}

public enum CompetitionState
{
	NotOpen,
	Opening,
	End,
	Pause,
	Resign
}
public enum PerformName
{
    	F,
    	E,
    	D,
    	C,
    	B,
    	A,
    	S,
    	SS,
    	SSS
}

public enum NinjaName
{
    	XiaoHei,
    	AJMD,
    	TieJia,
    	XiaoShimei,
    	monkey,
    	Sigui,
    	Baifa,
    	Yuxue,
    	SteveAoki,
    	iamninja,
    	/// <summary>
    	/// Assassin and YingZi share XiaoHei's value, so all three compare equal and Enum.ToString
    	/// on that value may return any of the three names.
    	/// </summary>
    	Assassin = XiaoHei,
    	YingZi = XiaoHei
}

public enum DragonName
{
	/// <summary>
	/// None is 0, so real dragons start at 1: OnInitSystem adds 1 to the server's dragon index, and
	/// CheckDragonFeedRewardNum starts its loop at QingLong.
	/// </summary>
	None,//no dragon
    	QingLong,
    	BaoTu,
    	BaiHu,
    	ZhuQue,
    	XuanWu,
    	/// <summary>
    	/// These aliases share values with the names above and add no new members.
    	/// </summary>
    	Nothing = None, BlackDragon = QingLong, GreenDragon = BaoTu, CuteDragon = BaiHu, Phenix = ZhuQue, Satan = XuanWu
}

public enum DragonState
{
    	Inactive,
    	FeedNormal,
    	FeedFull,
    	ReadyToLearn,
    	Upgrade
}

public enum MissionDayInfo
{
	TotalCoin,
	Distance,
	QLJump,
	QLSkill,
	BHPull,
	BHSkill,
	ZQSpin,
	ZQSkill,
	XWMagnet,
	XWSkill,
	StackCoin,
	Kill,
	KillBoss,
	itemGet,
	KillWithSword,
	Train,
	CatchAll
}

public enum MissionName
{
    	TrainAll,
    	CatchAll,
    	TotalCoin,
    	TotalKillerM,
    	TotalKillM,
    	BestScore,
    	TotalFish,
    	TotalCup,
    	TotalCoin1K,
    	StackCoin,
    	KillWithSword,
    	Kill,
    	KillElite,
    	KillDreamer,
    	KillDemon,
    	CoinFever,
    	Ultimate,
    	Hoshinka,
    	itemGet,
    	SnapShotForeign,
    	SnapShotReal
}

public enum ServerType
{
	    OurServer,
    	Developer,
    	TheirQA,
    	Distribution,
    	AppleCheck,
    	AndroidCheck,
    	SimulateServer,
    	SpecialServer,
    	NAStaging1,
    	NAStaging2,
    	NAStaging3,
    	NAStaging4,
    	ZenrotroProd	
}

public enum NinjaRank 
{
	Normal,
	Good,
	Perfect
}

public enum ModelBonusKind
{
	Start,
	MiddleAppear,
	MiddleFinish,
	End
}

public partial class CSGlobalData:MonoBehaviour 
{
		/// <summary>
		/// Maps theServerType to myServerIP and myServerPort, which EnableServer reads, so call
		/// this after changing the type and before connecting. SpecialServer copies mySpecialIp and
		/// mySpecialPort; a value with no case leaves the previous address in place.
		/// </summary>
		public void UpdateServerInfo()
		{
			switch (theServerType) 
			{	
			case ServerType.OurServer:
				myServerIP = "192.168.1.140";
				myServerPort = 60000;
				break;
			case ServerType.Developer:
				//for developer
				myServerIP = "203.0.113.1";
				myServerPort = 30000;
				break;
			case ServerType.TheirQA:
				//for qa
	               			myServerIP = "203.0.113.2";
		           		myServerPort = 50000;
		           		break;
			case ServerType.Distribution:
				//for DIS
		        		myServerIP = "gate.example";
		        		myServerPort = 20000;
		        		break;
			case ServerType.AppleCheck:
				myServerIP = "203.0.113.3";
				myServerPort = 20000;	
				break;
			case ServerType.AndroidCheck:
				myServerIP = "frontend-lb.example";
				myServerPort = 20000;	
				break;
			case ServerType.SimulateServer:
               			myServerIP = "203.0.113.2";
		           		myServerPort = 10000;
		           		break;
			case ServerType.SpecialServer:
				myServerIP = mySpecialIp;
				myServerPort = mySpecialPort;
				break;
			case ServerType.NAStaging1:
				myServerIP = "203.0.113.3";
				myServerPort = 20000;
				break;
			case ServerType.NAStaging2:
				myServerIP = "203.0.113.4";
				myServerPort = 20000;
				break;
			case ServerType.NAStaging3:
				myServerIP = "203.0.113.5";
				myServerPort = 20000;
				break;
			case ServerType.NAStaging4:
				myServerIP = "203.0.113.6";
				myServerPort = 20000;
				break;
			case ServerType.ZenrotroProd:
				myServerIP = "frontend-lb.example";
				myServerPort = 20000;
				break;
			}
		}

        public string GetTimeStamp ()
		{
			// Whole seconds since the Unix epoch in UTC, cut to a uint and returned as decimal
			// text.
			TimeSpan span = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));
			return ((uint)span.TotalSeconds).ToString();
		}
		
		public void OnGetVerdorID(string verdorID)
		{
			DeviceInfo = verdorID;
		}
		
		public void OnGetIDFA(string idfa)
		{
			IDFA = idfa;
		}
		
		void OnApplicationPause(bool pauseStatus)
		{
			// Acts only when the app is pausing and the network is valid; resuming (false) does
			// nothing here.
			if (pauseStatus == true && client != null && client.IsNetworkValid == true)
			{
                client.Disable();
			}
		}

        /// <summary>
        /// Stores the click flag and the time value together, so both are set before any reader
        /// sees the flag.
        /// </summary>
        public void EnableBtnCountDown(float time)
        {
            isBtnClick = true;
            flBtnEnableTime = time;
        }

        /// <summary>
        /// Returns per-run flags and tunables to their starting values and empties the four enemy,
        /// coin and benefit lists.
        /// </summary>
        public void SetGlobalDataToDefault()
        {
            isGameWillStart = false;
            isNinjaFootSmoke = false;
            isBtnClick = false;
            flmoveRate = 1.5f;
            AllSmallEnemys.Clear();
            AllCoins.Clear();
            AllEnemys.Clear();
            AllBenefit.Clear();
            isAutoGetCoin = false;
            isPauseCollectSkill = false;
            isLineDeactive = false;
            isLineChasing = false;
            iShowMarkDis = 250;
            isDragonGetCoin = false;
            
        }
	
		public int CheckDragonFeedRewardNum()
		{
			int num = 0;
			// Index 0 is the None placeholder that OnInitSystem fills with an empty
			// DragonProperty, so counting starts at QingLong (1) and stops before DragonKind.
			for(int i=(int)DragonName.QingLong; i<DragonKind; i++)
			{
				if(DragonList[i].CheckIfFeedReward())
                    num++;
			}	
			return num;
		}
 
 		/// <summary>
 		/// Whole hours come from TotalHours, so a span above a day still shows in hours. Example: 2
 		/// h 30 min gives "2H" then "30 M", which is "2H30 M"; 1 min 30 s gives "1M30S"; 45 s gives
 		/// "45S". A negative span with no positive minutes returns an empty string.
 		/// </summary>
 		public string GetTimeLeftBySpan(TimeSpan ts)
    		{
    			string sTime = string.Empty;
        		if (ts.TotalHours > 1)
        		{
        			sTime += ((int)ts.TotalHours).ToString() + "H";
        			if(ts.Minutes>0)
        				sTime += string.Empty + ts.Minutes.ToString() + " M";
        		}
        		else if (ts.Minutes > 0)
        		{
        			sTime += ts.Minutes.ToString() + "M";
        			if(ts.Seconds>0)
        				sTime += string.Empty + ts.Seconds.ToString() + "S";
        		}
        		else if (ts.Seconds >= 0)
        		{
        			sTime += ts.Seconds.ToString() + "S";
        		}
        		
        		return sTime;
    		}
    		
    		/// <summary>
    		/// XORs each element with myintSecretor in place and returns the same array, so a
    		/// second call on the result restores the original values.
    		/// </summary>
    		public int[] EncrptyInts(int[]_encrpty)
    		{
    			for(int i=0; i<_encrpty.Length;i++)
    				_encrpty[i] = _encrpty[i]^myintSecretor;
    			return _encrpty;	
    		}
    		
    		/// <summary>
    		/// True only for the four ninjas listed; every other NinjaName gives false.
    		/// </summary>
    		public bool isNinjaHasUpDress(NinjaName _ninja)
    		{
    			return (_ninja == NinjaName.XiaoHei || _ninja == NinjaName.XiaoShimei
    				|| _ninja == NinjaName.Baifa || _ninja == NinjaName.SteveAoki);
    		}
	
		#region bank functions
    		public void SyncBankInfoFromServer()
    		{
                // A false HeartBeat means no live link, so the reply waits for
                // NetStatusChangedEvent after the reconnect; otherwise the request goes out at
                // once.
                if (client.HeartBeat() == false) // Start HeartBeat() if we haven't started. Or the client will invoke OnConnectStatusChanged event and we use ('isConnected==false') to check if heart beat failed.
                {
                    // Removing before adding keeps a single subscription even when this is called
                    // again before the earlier reply.
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncBankInfoFromServer;
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnSyncBankInfoFromServer;
                    CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                    EnableServer(false); // Enable heart beat
                }
                else
                {
                    OnSyncBankInfoFromServer(true);
                }
    		}
    		
    		/// <summary>
    		/// Reached directly when the heartbeat is running, or from NetStatusChangedEvent after
    		/// a reconnect; the bank request is sent whether or not the connection came up.
    		/// </summary>
    		void OnSyncBankInfoFromServer(bool isConnected)
    		{
                CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncBankInfoFromServer;
                PublicHolder.Instance.NetworkCallback.Callback_GetBankInfo_Event -= OnGetBankInfo;
                PublicHolder.Instance.NetworkCallback.Callback_GetBankInfo_Event += OnGetBankInfo;
                
                if (isConnected)
                {
                    CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                }

                // If heart beat failed, we'll try to send command to server anyway
                client.GetBankInfo(myId, true);
    		}
    		
    		/// <summary>
    		/// Row 0 holds the reply: columns 0 and 1 reset the bank, and columns 2 and 3 feed the
    		/// purchased-jade rewards only when the table has more than three fields. The rewards
    		/// object is built on the first such reply and reset on later ones.
    		/// </summary>
    		private void OnGetBankInfo(bool isSuccess, DataFormat.Table tab)
    		{
                    CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
                    PublicHolder.Instance.NetworkCallback.Callback_GetBankInfo_Event -= OnGetBankInfo;
					
					if (isSuccess && tab != null && tab.Value != null && tab.Value.Count>0)
					{
					      Bank.Reset(tab.Value[0][0], tab.Value[0][1], true);
                         if(tab.FieldCount > 3) 
                         {		
							if(PurchasedJadeRewards == null)
							{
								PurchasedJadeRewards = new PurchasedJadeRewardSystem(tab.Value[0][2],tab.Value[0][3]);
							}
							else
							{
								PurchasedJadeRewards.ResetTotalJadeAndAcceptTag(tab.Value[0][2],tab.Value[0][3]);
							}
                         }
			
    				        // Runs only after a successful bank reset, and only when a ninja
    				        // instance exists.
    				        if (CSNinja.singleNinja!=null)
    					    CSNinja.singleNinja.CancelRealSyncBankInfo();
					}
					else
					{
						Logger("Get Bank Info Failed!", true);
					}
		}
    		
    		public void SyncEnergy()
    		{
                // Same heartbeat pattern as SyncBankInfoFromServer, but OnSyncEnergy sends its
                // request only when the connection succeeded.
                if (client.HeartBeat() == false) // Start HeartBeat() if we haven't started. Or the client will invoke OnConnectStatusChanged event and we use ('isConnected==false') to check if heart beat failed.
                {
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncEnergy;
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnSyncEnergy;
                    CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                    EnableServer(false); // Enable heart beat
                }
                else
                {               
                    OnSyncEnergy(true);
                }
    		}
    		
    		/// <summary>
    		/// On a failed connection this hides the wait circle and stops; no energy request is
    		/// sent.
    		/// </summary>
    		void OnSyncEnergy(bool isSuccess)
    		{
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncEnergy;
                CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
                if (isSuccess)
    			{
    				PublicHolder.Instance.NetworkCallback.Callback_GetEnergyInfo_Event -= OnGetEnergyInfo;
                    PublicHolder.Instance.NetworkCallback.Callback_GetEnergyInfo_Event += OnGetEnergyInfo;
                    CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				    client.GetEnergyInfo(myId, true);
    			}
			}
			
			/// <summary>
			/// Columns 0 and 1 of row 0 reset Energy; the reply must have at least one row and two
			/// fields, and anything else is logged.
			/// </summary>
			private void OnGetEnergyInfo(bool isSuccess, DataFormat.Table tab)
    	{
                PublicHolder.Instance.NetworkCallback.Callback_GetEnergyInfo_Event -= OnGetEnergyInfo;
                CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
                if (isSuccess && tab != null && tab.Value.Count > 0 && tab.FieldCount >= 2)
				{
					Energy.Reset(tab.Value[0][0], tab.Value[0][1]);
				}
				else
				{
					Logger(" on get energy info failed " + isSuccess + tab, false);
				}
		}	
		#endregion

		
		#region string operation
		/// <summary>
		/// Splits off one token per call and shortens sOriStr through ref. Example with ',':
		/// "a,b,c" returns "a" and leaves "b,c"; the call on "c" returns "c" and sets sOriStr to
		/// null; the next call returns null, which ends a caller's loop. Two adjacent separators
		/// yield an empty token.
		/// </summary>
		public string GetNext(ref string sOriStr, char cSeperator)//Need closing check outside...
		{
			string sReturn = null;
			if(sOriStr!=null)
			{
				int iIndex = sOriStr.IndexOf(cSeperator);
				if (iIndex<0)
				{
					sReturn = sOriStr;
					sOriStr = null;
				}
				else
				{
					sReturn = sOriStr.Substring(0, iIndex);
					sOriStr = sOriStr.Substring(iIndex+1);
				}
			}
			return sReturn;
		}
		#endregion
		
		#region Friend&Competition
		
		/// <summary>
		/// Rebuilds ListAllCharacter from competitors with a nonzero weekly high score other than
		/// the player, then adds friends who meet the same test and are not already among the
		/// competitors, and sorts the result by score.
		/// </summary>
		public void GetAllCharacterList()
		{
			ListAllCharacter.Clear();
			for (int i = 0; i<PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Count; i++)
			{
				if (PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[i].thisWeekHighScore != 0 
						&& PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[i].id!=PublicHolder.Instance.GlobalData.myId)
				{
					ListAllCharacter.Add(PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[i]);
				}
			}
			CompetitionProperty cp;
			for (int i = 0; i<PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count; i++)
			{				
				// Friends are matched to competitors by id, so a friend who is also a competitor
				// is added only once, through the first loop.
				cp = PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Find(delegate(CompetitionProperty _someone) { return _someone.id == PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i].id; } );
				if (cp == null && PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i]!= null
						&& PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i].thisWeekHighScore !=0 
						&& PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i].id!=PublicHolder.Instance.GlobalData.myId)
				{
					ListAllCharacter.Add(PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i]);
				}
			}
			ListAllCharacter.Sort(new CharacterPropertyComparedByScore());
		}

          /// <summary>
          /// mCurRank is kept XORed with myintSecretor; this getter returns the plain rank.
          /// </summary>
          public int iCurRank { get { return mCurRank ^ myintSecretor;} }
		#endregion
		
		#region Perform related
		/// <summary>
		/// Each branch tests an upper bound, so a score takes the first grade whose bound it is
		/// under. Example: 65000 is not under 50000 but is under 70000, giving C; 1000000 and above
		/// give SSS.
		/// </summary>
		public PerformName GetPerformByScore(uint iScore)
		{
			PerformName pfn;
			if(iScore<20000)
				pfn = PerformName.F;
			else if(iScore<30000)
				pfn = PerformName.E;
			else if(iScore<50000)
				pfn = PerformName.D;
			else if(iScore<70000)
				pfn = PerformName.C;
			else if(iScore<100000)
				pfn = PerformName.B;
			else if(iScore<200000)
				pfn = PerformName.A;
			else if(iScore<500000)
				pfn = PerformName.S;
			else if(iScore<1000000)
				pfn = PerformName.SS;
			else
				pfn = PerformName.SSS;
			
			return pfn;
		}
		#endregion
		
		
		#region new title system
		/// <summary>
		/// Returns the first index from 1 up whose threshold is above the fame, or the array length
		/// when none is; index 0 is never compared. Example with thresholds {0, 100, 300}: fame 150
		/// gives 2, fame 50 gives 1, fame 500 gives 3.
		/// </summary>
		public byte GetLevelByFame(uint _fame)
		{
			for (int i = 1; i < listOfLevelWithFame.Length; i++)
			{
				if (_fame < listOfLevelWithFame[i])
					return (byte)i;
			}
			return (byte)listOfLevelWithFame.Length;
		}

		public int AdjustTitle(int _title)
		{
			// Keeps any title value in the range 0 to 9.
			return Mathf.Clamp(_title, 0, 9);
		}
		#endregion
		
		#region mission
		public MissionUnit GetMissionUnitByID(uint iID)
		{
			// Fast path: the mission is usually stored at the index equal to its ID, so that slot
			// is checked first.
			if (iID < MissionList.Length)
			{
				MissionUnit mu = MissionList[iID];
				if(mu!=null && mu.MissionID == iID)
					return mu;
			}
			// Fallback linear search; the slot already checked and null slots are skipped, and
			// null means no mission has that ID.
			for (int i = 0; i < MissionList.Length; i++)
			{
				if(i == iID || MissionList[i]==null) continue;
				if (MissionList[i].MissionID == iID)
					return MissionList[i];
			}
			return null;
		}

		public List<NinjaName> NinjaAvail { get { return listNinjaAvail; } }

		public List<SwordName> SwordAvail { get { return listSwordAvail; } }

		public List<DragonName> DragonAvail { get { return listDragonAvail; } }
		#endregion

		#region Propertys of CSGlobalData

		// Score of someone plays game in current week.
		public uint myBestScore
		{
			// The backing field holds the score XORed with myuintSecretor; the setter masks and
			// the getter unmasks, so callers always see the plain value.
			get { return myEnBestScore ^ myuintSecretor; }
			set { myEnBestScore = value ^ myuintSecretor; }
		}
		
		// The Best Score you've ever played.
		public uint totalBestScore
		{
			// Same XOR masking as myBestScore, over a separate backing field.
			get { return mTotalBestScore ^ myuintSecretor; }
			set { mTotalBestScore = value ^ myuintSecretor; }
		}	
		#endregion

		// Before System Loading.
		private void OnBeginLoad() 
		{
			// An exception thrown by a subscriber is caught and logged, so loading does not stop
			// on a handler fault.
			if (BeginLoadEvent != null)
			{
				try 
				{
					BeginLoadEvent();
				} 
				catch (Exception e) 
				{
					Logger("OnBeginLoad_Exception: "+e.Message, true);	
				}
			}
		}
		
		// Doing "init system" and acesses to server.
		private void OnLoadingStatus(string sStatus)
		{
			if (LoadingStatusEvent != null)
			{
				try 
				{
					// Subscriber exceptions are logged here in the same way as in OnBeginLoad.
					LoadingStatusEvent(sStatus);
				} 
				catch (Exception e) 
				{
					Logger("OnLoadingStatus_Exception: "+e.Message, true);	
				}
			}
		}
		
		// Public function of clientprovider to call.
		public void EnableServer(bool isSystemLoading = true)
		{
			// Saved before connecting so OnConnectStatusChanged knows whether this connect should
			// start the full load (true) or only restore the link (false, used by the resync
			// helpers).
			mIsSystemLoading = isSystemLoading;
			// Disabling first drops any existing link so Enable starts a fresh one to the address
			// set by UpdateServerInfo.
			client.Disable();
			client.Enable(myServerIP, myServerPort);
		}
		
		public void DisableServer()
		{
			isServerConnected = false;
			if (client != null)
				client.Disable();
		}
		
		// Callback of connecting status with server.
		private void OnConnectStatusChanged(bool isConnected) 
		{
			// A lost connection raises NotNetEvent; a new connection starts loading only during
			// system loading and when no SDK login is in progress.
			isServerConnected = isConnected;
			if (isConnected)
			{
				if (mIsSystemLoading && !PublishChannelHandler.Singleton.IsLoginingWithSDK)
				{
					PrepareToLoad();
				}
			}
			else
			{
				if(NotNetEvent !=null)
					NotNetEvent();
			}
		}
		
		// Entry of loading system
		private void PrepareToLoad()
		{
			// Social network types 1 and 2 get an account check before login when Facebook is not
			// in use; every other case logs in directly.
			if (!SocialManager.UseFacebook && (mySnType == 1 || mySnType == 2))
			{
				PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckSnAccount;
                PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event += OnCheckSnAccount;
				client.CheckAccount(mySnType, mySnId, true);
			}
			else
			{
				PlayerLoginEntry();
			}
		}
		
		/// <summary>
		/// A first cell of "0" either clears the saved flag and raises CoverYixinAccount (when the
		/// flag is "1") or logs in. Any other value starts a second check with type 0 and the
		/// device id. A failed or empty reply ends the chain here.
		/// </summary>
		private void OnCheckSnAccount(bool isSuccess, DataFormat.Table tab)
		{
                PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckSnAccount;
				
				if (isSuccess && tab!=null && tab.Value.Count > 0)
				{
					if (tab.Value[0][0].Equals("0"))
					{
						if (PlayerPrefs.GetString("isNeedToCheckSnAccountExit", "0") == "1")
						{
							PlayerPrefs.SetString("isNeedToCheckSnAccountExit", "0");
							if(CoverYixinAccount!=null)
								CoverYixinAccount();
						}
						else
							PlayerLoginEntry();
					}
					else
					{
                        PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckGuestAccount;
                        PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event += OnCheckGuestAccount;
						client.CheckAccount(0, DeviceInfo, true);
					}
				}
		}
		
		public void PlayerLoginEntry()
		{
			// Login needs a social id; without one the method logs and returns with myId
			// unchanged.
			if(string.IsNullOrEmpty(mySnId))
			{
				Logger(" my snid is empty", false);
				return;
			}
			// Cleared so myId holds no earlier account's value until OnPlayerLogin parses the new
			// one.
			myId = 0;
            PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event -= OnPlayerLogin;
            PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event += OnPlayerLogin;
            client.PlayerLogin(mySnType, mySnId, DeviceInfo, true);
		}
		
		/// <summary>
		/// A first cell of "0" raises TransferGuestPropertyEvent; any exception from its handlers
		/// is swallowed so the log line still runs. Any other value logs in directly.
		/// </summary>
		private void OnCheckGuestAccount(bool isSuccess, DataFormat.Table tab)
		{
			PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckGuestAccount;

			if (isSuccess && tab != null)
			{
				if (tab.Value[0][0].Equals("0"))
				{
					try
					{
						if (TransferGuestPropertyEvent != null)
							TransferGuestPropertyEvent();
					}
					catch
					{
						
					}
					Logger("show dialog: if transfer guest property to sn account!", true);
				}
				else
					PlayerLoginEntry();
			}
			else
			{
				Logger("fail to check sn account", true);
			}
		}
		
		/// <summary>
		/// Confirming asks the server to switch the device to the social account and logs in on
		/// success; declining logs in at once.
		/// </summary>
		public void SwitchAccount(bool isConfirmed)
		{
			if (isConfirmed)
			{
                PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event -= OnSwitchAccount;
                PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event += OnSwitchAccount;						
                client.SwitchAccount(DeviceInfo, mySnType, mySnId, true);	
			}
			else
				PlayerLoginEntry();
		}
		
		private void OnSwitchAccount(bool isSuccess, DataFormat.Table tab)
		{
			PublicHolder.Instance.NetworkCallback.Callback_SwitchAccount_Event -= OnSwitchAccount;
			// On failure no login is attempted, so the chain stops here.
			if (isSuccess)
			{
				PlayerLoginEntry();
			}
		}
        
        private void InitAds()
        {
            // The static flag keeps the ad plugin from being started more than once per run, while
            // an interstitial is requested on every call.
            if (!InterstitialHandler.initialized)
            {
				SponsorPayPluginMonoBehaviour.PluginInstance.Start("YOUR_APP_ID", myId + string.Empty, "YOUR_SECURITY_TOKEN");
				InterstitialHandler.initialized = true;
            }
            InterstitialHandler.RequestInterstitial();
        }
		
		// Called after login server successfully.
		private void OnPlayerLogin(bool isSuccess, DataFormat.Table tab)
		{
			PublicHolder.Instance.NetworkCallback.Callback_PlayerLogin_Event -= OnPlayerLogin;
			if (isSuccess)
			{
				// Column 0 must parse as a uint player id; otherwise login stops and no ads or
				// init follow.
				if (!uint.TryParse(tab.Value[0][0], out myId))
				{
					Logger("PlayerLogin_Fail: myId is not a non-negative number: " + tab.Value[0][0], true);
					return;
				}

				InitAds();

				// Column 1 is the account status: "0" continues, while any other value disconnects
				// and passes columns 2 and 3 to FrozenAccountEvent.
				if (tab.Value[0][1].Equals("0"))
				{
					// System init is requested only during system loading; a reconnect login just
					// logs the id.
					if (mIsSystemLoading)
					{    PublicHolder.Instance.NetworkCallback.Callback_InitSystem_Event -= OnInitSystem;
	                   	  PublicHolder.Instance.NetworkCallback.Callback_InitSystem_Event += OnInitSystem;
	                      client.InitSystem(myId, true);
	                     HelpshiftManager.SetUserIdentifier(myId.ToString());
					}
					else
					{
						Logger("player is logined successfully, and id is " + myId, false);
					}
				}
				else
				{	
					client.Disable();
					if (FrozenAccountEvent != null)
					{
						FrozenAccountEvent(tab.Value[0][2], tab.Value[0][3]);	
					}
					Logger("player account is frozen: " + tab.Value[0][1], true);
				}
			}
			else
			{
				// The first cell is logged only when the failure table has one.
				Logger("Login Failed:" + ((tab != null && tab.Value != null && tab.Value.Count > 0 && tab.FieldCount > 0) ? tab.Value[0][0] : string.Empty), true);
			}

		}

		public DateTime NextOpenCompetitionTime
		{
			get { return mNextOpenCompetitionTime; }
			set { mNextOpenCompetitionTime = value; }
		}
		
		public DateTime NextCompetitionBonusTime 
		{
			get{return mNextCompetitionBonusTime;}
			set{mNextCompetitionBonusTime = value;}
		}

		// Current time
		public DateTime ServerTime
		{
			// Server time at the last sync plus the real seconds since then. Example: a sync at
			// 12:00:00 read 90 s later gives 12:01:30.
			get { return mSystemInitTime.AddSeconds(Time.realtimeSinceStartup - mInitStartUpTime);}
		}

		// Whether we should reinit system after android wake up(when system days changed).
		public bool IsNeedInitAgain
		{
			get { return mIsNeedInitAgain; }
			set { mIsNeedInitAgain = value; }
		}
		
		/// <summary>
		/// Asks for the login record with the wait circle shown; OnGetLoginReward receives the
		/// reply.
		/// </summary>
		public void UpdateNewSystemLoading()
    		{
				PublicHolder.Instance.NetworkCallback.Callback_GetLoginRecord_Event -= OnGetLoginReward;
                PublicHolder.Instance.NetworkCallback.Callback_GetLoginRecord_Event += OnGetLoginReward;
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                client.GetLoginRecord(myId, true);
    		}
		
		/// <summary>
		/// Restarts the ServerTime clock from the server string. Outside system init, a
		/// day-of-month different from the stored one sets mIsNeedInitAgain (stored 14, new 15
		/// gives true), and the same day clears IsNewSystemLoading.
		/// </summary>
		public void UpdateSystemTimeFromServer(string timeFromServer, bool isSystemInit = false)
		{
			mSystemInitTime = GetTimeByString(timeFromServer, 0);
			mInitStartUpTime = Time.realtimeSinceStartup;
			if (isSystemInit)
			{
				mIsNeedInitAgain = false;
			}
			else
			{
				if (mSystemInitialDay != mSystemInitTime.Day)
				{
					mIsNeedInitAgain = true;
				}
				else
				{
					IsNewSystemLoading = false;
				}
			}
			mSystemInitialDay = mSystemInitTime.Day;
		}

		/// <summary>
		/// Tries the exact 14-digit pattern with the invariant culture, then Convert.ToDateTime; if
		/// that throws, local now plus whenWrongOffset seconds is used, and every call shown passes
		/// 0.
		/// </summary>
		private DateTime GetTimeByString(string timeString, int whenWrongOffset)
		{
			DateTime dt;
            
			System.Globalization.DateTimeFormatInfo dtFormat = new System.Globalization.DateTimeFormatInfo();
            // The compact pattern is tried first, then Convert.ToDateTime. A
            // failed parse lands in the catch and uses local time.
            dtFormat.LongDatePattern = "yyyyMMddHHmmss";
            
			try
			{
                if (!DateTime.TryParseExact(timeString, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt))
                    dt = Convert.ToDateTime(timeString, dtFormat);
			}
			catch
			{
                dt = System.DateTime.Now.AddSeconds(whenWrongOffset);
			}
			return dt;
		}
		
		// Called after "InitSystem" successfully.
		private void OnInitSystem (bool isSuccess, DataFormat.Table tab)
		{
                PublicHolder.Instance.NetworkCallback.Callback_InitSystem_Event -= OnInitSystem;
				if (isSuccess && tab!=null)
				{
                    UpdateSystemTimeFromServer(tab.Value[0][0], true);
								
					myNickName			= 	tab.Value[0][1].Trim();
					
					// myNickName was trimmed from column 1, so this holds when the raw name had
					// surrounding whitespace and something remains; the trimmed name is then sent
					// back to the server.
					if (!tab.Value[0][1].Equals(myNickName.Trim()) && !string.IsNullOrEmpty(myNickName))
					{
						PublicHolder.Instance.GlobalData.client.SetNickname(myId, myNickName.Trim(), false);
					}
					
					if (!int.TryParse(tab.Value[0][2], out PublicHolder.Instance.GlobalData.iTotalFriendAdd))
						PublicHolder.Instance.GlobalData.iTotalFriendAdd = 0;

					uint fame=0;
					if (!uint.TryParse(tab.Value[0][3], out fame))
						fame = 0;
					byte title=0;
					// The title byte comes from column 56, far from fame in column 3.
					if (!byte.TryParse(tab.Value[0][56], out title))
						title = 0;
					if(Title == null)
						Title = new TitleSystem(fame, title);
					else
						Title.CoverTitleSystem(fame, title);
						
					
					uint bestScore;
					if (!uint.TryParse(tab.Value[0][4], out bestScore))
						bestScore = 0;
					totalBestScore = bestScore;
							
					if (!uint.TryParse(tab.Value[0][5], out myLastWeekScore))
						myLastWeekScore = 0;
					
					uint thisWeekScore;
					if (!uint.TryParse(tab.Value[0][6], out thisWeekScore))
						thisWeekScore = 0;
					myBestScore = thisWeekScore;
					
					byte di = 0;
					if (!byte.TryParse(tab.Value[0][8], out di))
						di = 0;
					// The server's dragon index starts at 0 while DragonName starts real dragons
					// at 1, so 0 becomes QingLong.
					DragonInuse = (DragonName)(di+1);
					int i;
					for (i = 0; i < NinjaKind; i++ )
					{
						// Ninja i reads three blocks of ten columns, starting at 9, 19 and 29.
						NinjaList[i] = new NinjaProperty(i, tab.Value[0][9 + i], tab.Value[0][19 + i], tab.Value[0][29+i]);
					}
						
					DragonList[0] = new DragonProperty(0, string.Empty);
					for (i = 1; i < DragonKind; i++)
					{
						DragonList[i] = new DragonProperty(i, tab.Value[0][38 + i]);
						// Each dragon's feed state uses two columns: dragon 1 reads 75 and 76,
						// dragon 2 reads 77 and 78.
						DragonList[i].ResetFeedState(tab.Value[0][73+2*i],tab.Value[0][74+2*i],"0");
					}
					
					ninjaInUse = new NinjaInUse(tab.Value[0][7]);
					
										
					// Columns 45 and 46 seed the bank, then fish and cup counts are reset from
					// local values.
					Bank = new NA_IAPManager.BankSystem(myulongSecretor, tab.Value[0][45], tab.Value[0][46]);
					Bank.ResetFish(fishCount.ToString());
					Bank.ResetCup(cupCount.ToString(), true);

					Energy = new EnergySystem(5, 5, tab.Value[0][47], tab.Value[0][48]);
					// Wrapping in commas puts a comma before and after every entry, the first and
					// last included.
					mPassedFromServer = ","+tab.Value[0][49].Trim()+ ",";
					mNotPassedFromServer = ","+tab.Value[0][50].Trim()+ ",";
					
					// Competition packet
					if (!byte.TryParse(tab.Value[0][51], out iRankIndex))
						iRankIndex = 0;
					
					if (!uint.TryParse(tab.Value[0][52], out iRankScore))
						iRankScore = 0;
				  
				  	// Competition reward packet
					byte HasCompetFlag = 0;
					if (!byte.TryParse(tab.Value[0][54], out HasCompetFlag))
						HasCompetFlag = 0;
					// Any nonzero flag in column 54 sets isRejectReceiveEnergy.
					isRejectReceiveEnergy = HasCompetFlag == 0 ? false : true;
					
					//Tutorial - key and title mission
					short isErnning = 0;
					// An unparsable column 57 becomes -1 and marks the title mission as not
					// initialised; otherwise columns 57 to 60 are passed on together.
					if (!short.TryParse(tab.Value[0][57], out isErnning))
						isErnning = -1;
					if (isErnning >= 0)
						PublicHolder.Instance.GlobalData.Tutorial.SyncTitleMissionWithLocalData(new string[]{tab.Value[0][57],tab.Value[0][58],tab.Value[0][59],tab.Value[0][60]});
					else
						PublicHolder.Instance.GlobalData.Tutorial.IsTitleMissionInit = false;

					//buy open item
					if(!byte.TryParse(tab.Value[0][61],out mBuyOpenItemIndex))
						mBuyOpenItemIndex = (byte)(buyOpenItemCost.Length-1);  
					
					//weapon
					if(!int.TryParse(tab.Value[0][62],out iWeaponIndex))
						iWeaponIndex = 0;
				
					// fan tuan
					if(!int.TryParse(tab.Value[0][63],out iFanTuanIndex))
						iFanTuanIndex = 0;

					//DailyMission
					if (CurrentDailyMission != null)
						CurrentDailyMission.ResetDailyMissionType(tab.Value[0][64]);
						
					
					int totalHap=0;
					if(!int.TryParse(tab.Value[0][65],out totalHap))
						totalHap=0;
					TotalHammerAdd=totalHap;
					
					isFirstChangeCoin1 = tab.Value[0][66].Trim().Equals("0");
					isFirstChangeCoin2 = tab.Value[0][67].Trim().Equals("0");
					TheMonthlyCard = new MonthlyCard(tab.Value[0][68], tab.Value[0][69]);
					
					int feather;
					if (!int.TryParse(tab.Value[0][70], out feather))
						feather = 0;
					GetFeatherNum = feather;
				
					int setNickNameCount;
					if(!int.TryParse(tab.Value[0][71], out setNickNameCount))
						setNickNameCount = 0;
					iSetNickNameCount = setNickNameCount;
					
					isIphone20Open = !tab.Value[0][72].Trim().Equals("0");
					isRatingApp = !tab.Value[0][73].Trim().Equals("0");
					isMoyandaoOpen = !tab.Value[0][74].Trim().Equals("0");
					
					if(!int.TryParse(tab.Value[0][85],out CurrentFantuanLeft))
						CurrentFantuanLeft = 30; 
					if(!byte.TryParse(tab.Value[0][86], out bSpecialTitle))
						bSpecialTitle = 0;
					isAcceptedUpgradeNinjaFeedBack = tab.Value[0][87].Trim().Equals("0");
					
					int meat_milk;
					if(!int.TryParse(tab.Value[0][89], out meat_milk))
						meat_milk = 0;
					MeatAndMilkNum = meat_milk;
				
					int weapon_hammer;
					if(!int.TryParse(tab.Value[0][90], out weapon_hammer))
						weapon_hammer = 0;
					WeaponHammerNum = weapon_hammer;
					
					isNewWeaponGuide = tab.Value[0][91].Trim().Equals("1");
					isNewWeaponFinish = tab.Value[0][92].Trim().Equals("1");
					
					//jade10 20 50 100 150 200
					var jadeAttr = SwrveComponent.Instance.SDK.ResourceManager;
					// Remote attribute with default "0" when it is not set.
					JadeSale = jadeAttr.GetResourceAttribute<string>("com.zenvalor_na.nmd2.jade_sale", "onSale", "0");

					FirstBuyJadeTag = new string[6];        //6 is the number of diamoonds user sees in NormalShop
					for(i = 0;i<6;i++)
					{
						// When the sale flag is "1", all six tags are "0" and columns 93 to 98 are
						// ignored.
						if(JadeSale == "1")
						{ // need request PurchaseJadePackets for every player, so don't have to send a new packet to getTitle.

							FirstBuyJadeTag[i] = "0";
						}
						else 
						{
							FirstBuyJadeTag[i] = tab.Value[0][93+i];
						}
					}
					
								
					int pvpCount = 0;
					if (!int.TryParse(tab.Value[0][99], out pvpCount))
					{
						//error
						pvpCount = 20;
					}
					PvPCount = pvpCount;					

					int num = 0;
					if (!int.TryParse(tab.Value[0][100], out num))
					{
						//error
						num = 0;
					}
					// The stored count is the server value plus one: 3 becomes 4, and an
					// unparsable value becomes 1.
					num+=1;
					WeaponLotteryCount = num;			

					int jade = 0;
					if (!int.TryParse(tab.Value[0][101], out jade))
					{
						//error
						jade=0;
					}
					// Column 101 is parsed as an int, defaulting to 0, and passed to
					// Bank.ResetCup.
					Bank.ResetCup(jade.ToString(), true);
				}

			// Friend info is requested only during system loading, whether or not the init reply
			// succeeded.
			if (mIsSystemLoading)
			{
                PublicHolder.Instance.NetworkCallback.Callback_GetFriendInfo_Event -= OnGetFriendInfo;
                PublicHolder.Instance.NetworkCallback.Callback_GetFriendInfo_Event += OnGetFriendInfo;	
				client.GetFriendInfo(myId, true);
			}
		}
		#region relogin
		public bool IsNeedToChangeYixin()
		{
			// True only for social network type 0.
			return mySnType == 0;
		}
		
		public void GetFriendInfoFromServer()
		{
			// Same heartbeat pattern as SyncBankInfoFromServer; the reply goes to the
			// OnGetFriendInfo handler used by the login chain.
			if (client.HeartBeat() == false) // Start HeartBeat() if we haven't started. Or the client will invoke OnConnectStatusChanged event and we use ('isConnected==false') to check if heart beat failed.
            {
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetFriendInfoFromServer;
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnGetFriendInfoFromServer;
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                EnableServer(false); // Enable heart beat
            }
            else
            {               
                OnGetFriendInfoFromServer(true);
            }
		}
		
		void OnGetFriendInfoFromServer(bool isConnected)
		{
			CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetFriendInfoFromServer;
			// Nothing is requested when the reconnect failed; the wait circle is only hidden.
			if (isConnected)
			{
                PublicHolder.Instance.NetworkCallback.Callback_GetFriendInfo_Event -= OnGetFriendInfo;
                PublicHolder.Instance.NetworkCallback.Callback_GetFriendInfo_Event += OnGetFriendInfo;
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
    			client.GetFriendInfo(myId, true);		
			}
		}
		#endregion
}
