/*
 * Sets up the ninja menu scene and fills the ranked and friend leaderboards from server data.
 * Start falls back to the default ninja when the equipped one is locked, allocates per-run
 * buffers, attaches effect objects to animation bones, picks the dragon and background, and
 * subscribes to bank, bonus and message events. It then either starts the tutorial or shows the
 * loading popup, reports device and login details, and schedules CheckMenuRoute. The network
 * callbacks unsubscribe themselves and parse table rows into AllCompetitionsRewards or
 * AllCompetitions. Competitor data then feeds InitialRankList, which shows either the sorted
 * ranked list or its cooldown state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using ClientProvider;
using SmoothMoves;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class CSNinja : MonoBehaviour {
	
	
	
	void Start() {
		CheckCoins();	



        // A locked equipped ninja is replaced through ninjaHandler, and the result is copied back
        // into ninjaInUse. The singleton then redraws it, so every later line in Start reads the
        // replacement ninja rather than the locked one.
        if (PublicHolder.Instance.GlobalData.ninjaInUse.IsLocked)
        {
            Debug.LogWarning("Equipping default ninja - active ninja index '" + ((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName) + "' is not available.");
            PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(NinjaName.XiaoHei);
            PublicHolder.Instance.GlobalData.ninjaInUse.ChangeNinja(PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName);

            CSNinja.singleNinja.iPreContinueNinja = (int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
            CSNinja.singleNinja.ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex, false);
        }

		
		
		// The buffers are reallocated on every Start, so counts left over from a previous run are
		// dropped. Code that indexes them must stay within these lengths.
		itemAmount = new byte[19];
		itemTime = new float[19];
		ControlID = new int[6];
		RunDistance = new int[7];
		DeathKind = new byte[6];
		
		buyAmount = new byte[7];
		getAmount = new byte[7];
		
		// Holds the six treasure kinds in a fixed order, so a position in ListTreasureName
		// identifies one kind.
		ListTreasureName = new List<TreasureName>();
		
		ListTreasureName.Add(TreasureName.OpenRush);
		ListTreasureName.Add(TreasureName.Scroll);
		ListTreasureName.Add(TreasureName.Thunder);
		ListTreasureName.Add(TreasureName.Fire);
		ListTreasureName.Add(TreasureName.Wind);
		ListTreasureName.Add(TreasureName.Water );
		jumpCount = 0;
		
		isUnattackable = new MySecret.MyBool();
		
		TrLineNotSeen.localPosition = new Vector3(PublicHolder.Instance.GlobalData.iLeftLimit - 46, TrLineNotSeen.localPosition.y, TrLineNotSeen.localPosition.z);
		
		
		// preYValue and prePosX start from the ninja's spawn position rather than from zero.
		myTrans = this.transform;
		preYValue = myTrans.position.y;
		prePosX = myTrans.position.x;

        #region Attach Ninjutsu to Bones or Weapons
		// Once parented to bones, these objects follow the animation. The cloud, raft and rocket
		// are then shifted in world space by 8, 8 and 5 units on x. The weapon, head and toilet
		// paper instead get fixed local offsets relative to their bones.
		ObjHead.transform.parent = NinjaAnim.GetBoneTransform("head");
		
		TrMonkeyCloud.parent = NinjaAnim.GetBoneTransform("point");
		TrMonkeyCloud.position += new Vector3(8f, 0, 0);
		
		TrSteveAokiRaft.parent = NinjaAnim.GetBoneTransform("point");
		TrSteveAokiRaft.position += new Vector3(8f, 0, 0);
		
		TrSteveAokiRocket.parent = NinjaAnim.GetBoneTransform("point");
		TrSteveAokiRocket.position += new Vector3(5f, 0, 0);
		
		PSWeapon.transform.parent = NinjaAnim.GetBoneTransform("sword");
		PSWeapon.transform.localPosition = new Vector3(-12f, -18f, 2f);
		PSWeapon.transform.localEulerAngles = new Vector3 (0f, 0f, 350f);
		
		ObjHead.transform.localPosition = new Vector3(0f, 10f, 0f);
		
		PSToiletPaper.transform.parent = NinjaAnim.GetBoneTransform("body");
		PSToiletPaper.transform.localPosition = new Vector3(-18f, 0f, 2f);
        #endregion
		
		
		
		NinjaAnim.GetComponent<Animation>().Play("stand");
        
		// DragonName minus one indexes Transporter and AnimTransporter, so a DragonName of 3
		// selects index 2. A value of 0 or less would give a negative index, so it is clamped and
		// the first entry is used.
		iDragonIndex = (int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName - 1;
		if(iDragonIndex < 0)
			iDragonIndex = 0;
		
		TrDragon = Transporter[iDragonIndex];
		DragonAnim = AnimTransporter[iDragonIndex];
		
		// Redraws the ninja with the equipped skin. iPreContinueNinja then keeps the same ninja
		// index, and that index is passed back to HandleNinja.
		ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex, false);
		
		iPreContinueNinja = (int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;

        PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja((NinjaName)iPreContinueNinja);
		
		// With iSceneNum at 10, the background resource loaded below is named "bg" + 12, that is
		// "bg12".
		intSceneChoice = 1;
		iSceneNum = 10;
		
        PublicHolder.Instance.GlobalData.Bank.AddNotify(new CSGlobalData.BankSystem.NotifyMe(this.UpdateCoinNum));
        PublicHolder.Instance.GlobalData.Bank.AddNotify(new CSGlobalData.BankSystem.NotifyMe(this.UpdateJadeNum));

        PublicHolder.Instance.GlobalData.CoinBonus.RegisterBonusOccurEvent(new CSGlobalData.BonusSystem.BonusOccur(this.CoinBonusReward));
		
		Shader.SetGlobalFloat("_NotColor_Radius", 1f);
		Shader.SetGlobalFloat("_NotColor_GreyFactor", 1f);
		
		// The loaded texture is copied with Instantiate and the loaded asset is then unloaded.
		// Only the copy stays assigned to GameBG's material.
		picGameBG = Resources.Load("bg" + (iSceneNum + 2).ToString(), typeof(Texture2D));
		
		theGameBG = Instantiate(picGameBG) as Texture2D;

        Resources.UnloadAsset(picGameBG);

		GameBG.GetComponent<Renderer>().material.mainTexture = theGameBG;
		
		// listRankSpot and listRankReward are paired by index: 1 with 10, 5 with 5, and 10 with 3.
		listRankSpot = new List<int>();
		listRankSpot.Add(1);
		listRankSpot.Add(5);
		listRankSpot.Add(10);
		
		listRankReward= new List<int>();
		listRankReward.Add(10);
		listRankReward.Add(5);
		listRankReward.Add(3);
		

		
		
		CSAudioControl.singleAudio.PlayMenuMusic();

		listOfContinueNinja = new List<int>();
		listOfOurCharacter = new List<int>();

        // InitTutorialSystem must run before ListOfTutorials[0] is read.
        PublicHolder.Instance.GlobalData.Tutorial.InitTutorialSystem();
        SelectedTP = PublicHolder.Instance.GlobalData.Tutorial.ListOfTutorials[0];

        #region Initial Tutorial Mode situation
        // Any state other than Passed counts as a first play. In that case log activation is sent
        // and the tutorial starts immediately, instead of the menu music and loading popup of the
        // other branch.
        isFirstPlayGame = (SelectedTP.State != TutorialState.Passed);
        if (isFirstPlayGame)
        {
            PublicHolder.Instance.GlobalData.client.SetLogActivation(PublicHolder.Instance.GlobalData.myId,  false);
            AutoStartTutorialMode();
        }
        else
        {
            if (SelectedTP.State == TutorialState.NotPassed)
            {
                SelectedTP.State = TutorialState.Passed;
                PublicHolder.Instance.GlobalData.client.PassTutorial(PublicHolder.Instance.GlobalData.myId, 0, false);
            }

            CSAudioControl.singleAudio.PlayMenuMusic();

            ShowLoadingPopUp();
        }
        #endregion
        PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(DragonName.Phenix);

        UpdateMenu1View();

		CSGlobalData theData = PublicHolder.Instance.GlobalData;
		
        PublishChannelHandler.Singleton.CheckIOSLocalIAPHistory();

		#region rootInfo
		// Device model and OS are cut to at most 20 characters before sending, so a 25-character
		// model keeps only its first 20.
		string curdevicomodel = (theData.DeviceModel.Length <= 20)?(theData.DeviceModel):(theData.DeviceModel.Substring(0, 20));
		string curos = (theData.OperatingSystem.Length <= 20)?(theData.OperatingSystem):(theData.OperatingSystem.Substring(0, 20));
        // The root flag is sent as byte 1 on a rooted device and 0 otherwise.
        Byte currootinfo = 0;
        if (PublishChannelHandler.Singleton.isDeviceRooted == true)
        {
            currootinfo = 1;
        }


        theData.client.UpdateLogInfo(theData.myId, "203.0.113.1", curdevicomodel, theData.ScreenHeight, theData.ScreenWeight, (byte)1, curos, "00:00:00", theData.DeviceInfo, 86, theData.GetAppChannel(), theData.Version, string.Empty, 0, currootinfo, false);
		#endregion rootInfo
		
		theData.client.SetLogLogin(theData.myId, false);
		
        // For sn types 1 and 2, friends sync only when the channel is of that specific channel
        // type. Any other sn type syncs only when the channel is a ChannelSocial. The as-casts
        // give null for other channel classes, in which case no sync runs.
        if (theData.mySnType == 1 || theData.mySnType == 2)
        {
            if (PublishChannelHandler.Singleton.Channel.ChannelType == PublishChannelTypes.Channel_Yixin)
            {
                ChannelYixin yixinc = PublishChannelHandler.Singleton.Channel as ChannelYixin;
                if (yixinc != null)
                {
                    yixinc.SyncFriendFromYixin();
                }
            }
        }
        else
        {
            ChannelSocial sociaoc = PublishChannelHandler.Singleton.Channel as ChannelSocial;
            if (sociaoc != null)
            {
                sociaoc.SyncFriendFromChannel();
            }
        }

		// Sets the badge count now, and OnMsgReady sets it again whenever MsgReadyEvent fires.
		messageNotification.SetNotificationCount(theData.MsgSystem.Count);
		summaryShareButton.gameObject.SetActive(true);
		
		theData.MsgReadyEvent += new Action(this.OnMsgReady);
		

        theData.Logger(" R    my id is " + theData.myId, true);


		Vector3 a = new Vector3(50, 30, 10);
		Vector3 g = Vector3.zero;
		
		g = a.normalized;
		theData.Logger(" nor x " + g.x + " nor y is " + g.y, true);
		
		
		theData.Logger("1 nor x " + a.x + " nor y is " + a.y, true);


		// Invoke finds CheckMenuRoute by its string name, so renaming that method stops this
		// one-second delayed call without a compile error.
		Invoke("CheckMenuRoute", 1f);
	}

	/// <summary>
	/// Vector3 is a struct, so normalizing the parameter only changes this method's copy. It logs
	/// the x and y of the normalized vector.
	/// </summary>
	void nor(Vector3 _v3)
	{
		_v3 = _v3.normalized;
		PublicHolder.Instance.GlobalData.Logger(" nor x " + _v3.x + " nor y is " + _v3.y, true);
	}
	/// <summary>
	/// Normalize works on the local copy of the struct. The caller's vector keeps its length, and
	/// only the two log lines differ.
	/// </summary>
	void Nor(Vector3 _v3)
	{
		PublicHolder.Instance.GlobalData.Logger("before Nor x " + _v3.x + " Nor y is " + _v3.y, true);
		_v3.Normalize();
		
		PublicHolder.Instance.GlobalData.Logger(" Nor x " + _v3.x + " Nor y is " + _v3.y, true);
	}

	void OnMsgReady()
	{
		messageNotification.SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.Count);
	}
	

	
	/// <summary>
	/// Reading IsBroadCast resets it to false, so each broadcast spawns one popup. Any earlier
	/// broadcast object is destroyed first, so theBroadCast refers to at most one live instance.
	/// </summary>
	public void UpdateMsgNum()
	{

        if (PublicHolder.Instance.GlobalData.MsgSystem.IsBroadCast)
        {
            PublicHolder.Instance.GlobalData.MsgSystem.IsBroadCast = false;
   
            if (theBroadCast != null)
            {
                GameObject.Destroy(theBroadCast);
            }
            theBroadCast = GameObject.Instantiate(serverBroadcastPrefab);
        }

        
		messageNotification.SetNotificationCount(PublicHolder.Instance.GlobalData.MsgSystem.Count);

    }
	

	/// <summary>
	/// A null or empty URL returns before any notice object is created.
	/// </summary>
	public void ShowOnlineNotice(string _url, bool isCustomerService = false, string _title = "")
	{
        if (string.IsNullOrEmpty(_url)) return;

		GameObject temp = Instantiate(ObjOnlineNotice) as GameObject;
		// The title and customer-service flag are set only for customer-service notices. Other
		// notices keep the prefab's values.
		if (isCustomerService) {
			temp.GetComponent<CSOnlineNotice>().isCustomerService = true;
			temp.GetComponent<CSOnlineNotice>().title = _title;
		}
		temp.GetComponent<CSOnlineNotice>().isSystemLoading = false;
		temp.GetComponent<CSOnlineNotice>().UrlOnGame = _url;
	}

	
	
	/// <summary>
	/// Hides the menu root, switches the global mode to Tutorial, blocks player control, resets
	/// iTryTutorialNum to 0, and then starts gameplay through the button manager.
	/// </summary>
	void AutoStartTutorialMode()
	{
		csBtnManager.menuRoot.gameObject.SetActive(false);
		
		PublicHolder.Instance.GlobalData.theGameMode = GameMode.Tutorial;

		isTutorialNotControl = true;
		
		isFreeMove = false;

		iTryTutorialNum = 0;
		csBtnManager.GamePlay();
	}
	

	/// <summary>
	/// Does nothing unless the friends list is visible. Friends are sorted and rearranged before
	/// Initialize, so the list is built in the final order.
	/// </summary>
	public void InitialFriendRankView()
	{
		if (leaderboardFriendsList.gameObject.activeInHierarchy) {
			
			PublicHolder.Instance.GlobalData.AllFriends.Sort(false);
			PublicHolder.Instance.GlobalData.AllFriends.Rerange();
			
			
			leaderboardFriendsList.Initialize(PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend);
			
			Invoke("ForceUpdateFriendList", 0.1f);
		}
	}
	
	void ForceUpdateFriendList()
	{
	}
	
	/// <summary>
	/// Sets isBonus and places the daily ranking popup under the main canvas. Zero anchored
	/// position and offsets make its rect match its anchors. The current rank and the board flag
	/// are then passed to CSRankBonus.
	/// </summary>
	void ShowRankRewardBoard(bool _isWithBoard = true)
	{
		isBonus = true;
		GameObject temp = Instantiate(dailyRankingPopup) as GameObject;
		temp.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
		
		temp.transform.localPosition = new Vector3(0f, 0f, 0f);
		temp.transform.localScale = Vector3.one;
		RectTransform tempRect = temp.GetComponent<RectTransform>();
		
		
		
		tempRect.anchoredPosition = Vector3.zero;
		tempRect.offsetMin = Vector2.zero;
		tempRect.offsetMax = Vector2.zero;
		
		temp.GetComponent<CSRankBonus>().ShowRankBonus( PublicHolder.Instance.GlobalData.iCurRank, _isWithBoard);
	}
	
	#region read Salary
	/// <summary>
	/// Removing the handler before adding it keeps exactly one subscription, even when this is
	/// called repeatedly. The wait circle stays up until the callback hides it.
	/// </summary>
	public void ReadCompetitionReward()
	{
		
		PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event -= OnReadCompetitionReward;
		PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event += OnReadCompetitionReward;
		
		
		CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
		
		PublicHolder.Instance.GlobalData.client.ReadCompetitionReward(PublicHolder.Instance.GlobalData.myId, true);
		

	}

	/// <summary>
	/// The callback unsubscribes itself, hides the wait circle, and refreshes competition status
	/// from the server whether or not the request succeeded.
	/// </summary>
	void OnReadCompetitionReward(bool isSuccess, DataFormat.Table tab)
	{
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_ReadCompetitionReward_Event -= OnReadCompetitionReward;
		
		PublicHolder.Instance.GlobalData.GetCompetitionStatusFromServer();
		
		
		if (isSuccess && tab != null) {
			// An empty table sets isStartGetRankList and returns before AllCompetitionsRewards is
			// cleared, so earlier reward entries survive.
			if (tab.Value.Count <= 0)
            {
				isStartGetRankList = true;
				return;
			}


            PublicHolder.Instance.GlobalData.AllCompetitionsRewards.Clear();

			// A one-column table carries only a rank number, which is decremented by one. For
			// example, "4" becomes 3. A non-numeric cell uses iMaxRankListCount without the
			// decrement. The result is XORed with myintSecretor before being stored in mCurRank.
			if (tab.FieldCount <= 1) {
				int iTemp = PublicHolder.Instance.GlobalData.iMaxRankListCount;
				if (!int.TryParse(tab.Value[0][0], out iTemp))
                {
					iTemp = PublicHolder.Instance.GlobalData.iMaxRankListCount;
				} else
                {
					iTemp --;
				}
                PublicHolder.Instance.GlobalData.mCurRank = (iTemp ^ (int)PublicHolder.Instance.GlobalData.myintSecretor);
                PublicHolder.Instance.GlobalData.isShowRankRewardWithoutBoard = true;

			} else {

				
				// Rows whose first column is not a uint are skipped. Row 0 takes the local
				// nickname and Title.Fame instead of columns 1 and 2. Other rows with a blank name
				// become "Player".
				for (int i = 0; i < tab.Value.Count; i++) {
					uint uiTemp;
					if (!uint.TryParse(tab.Value[i][0], out uiTemp)) {
						continue;
					}
					
					string strName;
					if (i == 0)
					{
						strName = PublicHolder.Instance.GlobalData.myNickName;
					} 
					else
					{
						strName = tab.Value[i][1].Trim();
						if (string.IsNullOrEmpty(strName))
						{
							strName = "Player";
						}	
					}
					
					uint uiTemp1 = 0;
					if (i == 0)
					{
						uiTemp1 = PublicHolder.Instance.GlobalData.Title.Fame;
					}
					else
					{
						if (!uint.TryParse(tab.Value[i][2], out uiTemp1))
						{
							uiTemp1 = 0;
						}
					}
					
					uint uiTemp2 = 0;
					if (!uint.TryParse(tab.Value[i][3], out uiTemp2)) {
						uiTemp2 = 0;
					}
					
					// Column 4 sets the ninja only when it lies in [0, NinjaKind). A zero or
					// unparseable column 5 forces the default ninja regardless of column 4.
					NinjaName addNinja = NinjaName.XiaoHei;
					int itemp = -1;
					if (int.TryParse(tab.Value[i][4], out itemp)) {
						if (itemp >= 0 && itemp < PublicHolder.Instance.GlobalData.NinjaKind) {
							addNinja = (NinjaName)itemp;
						}
					}

                    byte btemp1 = 0;
					if (!byte.TryParse(tab.Value[i][5], out btemp1)) {
						btemp1 = 0;
					}

					if (btemp1 <= 0) {
						addNinja = NinjaName.XiaoHei;
					}

					// Column 6 replaces the default weapon only when IsWeaponIDCorrect accepts it.
					// A column 7 value of zero or less resets it to the default.
					int weaponId = PublicHolder.Instance.GlobalData.weaponTemp_Default.id;
					int itemp2 = -1;
					if (int.TryParse(tab.Value[i][6], out itemp2)) {
						if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(itemp2)) {
							weaponId = itemp2;
						}
					}


                    int itemp3 = 0;
					if (!int.TryParse(tab.Value[i][7], out itemp3)) {
						itemp3 = 0;
					}

					if (itemp3 <= 0) {
                        weaponId = PublicHolder.Instance.GlobalData.weaponTemp_Default.id;
					}
					
 
					// A column 8 value v in [0, DragonKind - 1) maps to DragonName v + 1, so 0
					// gives enum value 1. A column 9 value of 0 clears the dragon. Otherwise
					// column 9 is decremented, so 3 becomes 2.
					DragonName ud = DragonName.Nothing;
					int itemp5;
					if (!int.TryParse(tab.Value[i][8], out itemp5)) {
						itemp5 = 0;
					}
					
					if (itemp5 >= 0 && itemp5 < PublicHolder.Instance.GlobalData.DragonKind - 1) {
						ud = (DragonName)(itemp5 + 1);
					} else {
						
						ud = DragonName.Nothing;
					}
					


					byte btemp5;
					if (!byte.TryParse(tab.Value[i][9], out btemp5)) {
						btemp5 = 0;
					}
					
					if (btemp5 <= 0) {
						ud = DragonName.Nothing;
					} else {
						btemp5 -= 1;
					}

					byte tempTitle1;
					if (!byte.TryParse(tab.Value[i][10], out tempTitle1)) {
						tempTitle1 = 0;
					}

                    // Skin comes from column 13 and VIP from column 14. Any unparseable cell
                    // becomes 0.
                    byte _ninjaSkin = 0;
                    if (!byte.TryParse(tab.Value[i][13], out _ninjaSkin))
                    {
                        _ninjaSkin = 0;
                    }
                    byte _vip = 0;
                    if (!byte.TryParse(tab.Value[i][14], out _vip))
                    {
                        _vip = 0;
                    }

                    // The third argument here is the literal 0u, where the competitor table passes
                    // its column 3 value. Fame and title go in the later arguments.
                    PublicHolder.Instance.GlobalData.AllCompetitionsRewards.AddCompetitionProperty(uiTemp, strName, 0u, uiTemp2, addNinja, btemp1, weaponId, itemp3, 
                                                                                              uiTemp1, (TitleName)tempTitle1, ud, btemp5, _ninjaSkin, _vip);
				}
				
				// Ranks are recomputed with true only after every row is added. The with-board
				// flag and isReadCompetitionReward are then set.
				PublicHolder.Instance.GlobalData.AllCompetitionsRewards.ResetAllRank(true);
				
                PublicHolder.Instance.GlobalData.isShowRankRewardWithBoard = true;
                isReadCompetitionReward = true;
            }
		}
	}
	#endregion read Salary
	
	#region getRankList
	/// <summary>
	/// When HeartBeat fails, the server is re-enabled and the request waits for the next network
	/// status change. Otherwise OnGetRankListFromServer runs at once with success. Removing before
	/// adding avoids duplicate subscriptions.
	/// </summary>
	void GetRankListFromServer()
	{
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetRankListFromServer;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnGetRankListFromServer;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.EnableServer(false);
		} else {
			OnGetRankListFromServer(true);
		}
	}
	
	/// <summary>
	/// The handler unsubscribes and hides the circle. Only on success does it show the circle again
	/// and request competitor info. On failure nothing further is requested.
	/// </summary>
	void OnGetRankListFromServer(bool isSuccess)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetRankListFromServer;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		
		
		if (isSuccess) {
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.NetworkCallback.Callback_GetCompetitorInfo_Event -= OnGetCompetitorInfo;
			PublicHolder.Instance.NetworkCallback.Callback_GetCompetitorInfo_Event += OnGetCompetitorInfo;
			
			
			PublicHolder.Instance.GlobalData.client.GetCompetitorInfo(PublicHolder.Instance.GlobalData.myId, true);
			
			
		}
		
	}

	/// <summary>
	/// Each response clears AllCompetitions before parsing, so rows from an earlier response never
	/// mix with new ones.
	/// </summary>
	void OnGetCompetitorInfo(bool isSuccess, DataFormat.Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_GetCompetitorInfo_Event -= OnGetCompetitorInfo;
		
		if (isSuccess && tab != null) {
			
			PublicHolder.Instance.GlobalData.AllCompetitions.Clear();
			
			// A table of two or fewer fields is a status row. Column 0 is the competition state.
			// For Pause or Resign, column 1 gives the seconds until reopening, with negatives
			// clamped to 0. For example, 90 sets NextOpenCompetitionTime to now plus 90 seconds.
			// Exceptions in this branch are logged rather than rethrown.
			if (tab.FieldCount <= 2) {
				try {
					int state = 0;
					if (!int.TryParse(tab.Value[0][0], out state)) {
						state = 0;
					}
					if (state == (int)CompetitionState.Pause || state == (int)CompetitionState.Resign) {
						int bTemp = 0;
						if (!int.TryParse(tab.Value[0][1], out bTemp)) {
							bTemp = 0;
						}
						if (bTemp < 0) {
							bTemp = 0;
						}
						PublicHolder.Instance.GlobalData.NextOpenCompetitionTime = System.DateTime.Now.AddSeconds(bTemp);
					} else {
						PublicHolder.Instance.GlobalData.Logger("istate is " + state, false);
					}

                    
					InitialRankList();
					if (PublicHolder.Instance.GlobalData.NextOpenCompetitionTime > System.DateTime.Now)
	                {
	                    leaderboardRankedCooldownContainer.gameObject.SetActive(true);
	                }
                    // A zero scale hides the league button without deactivating it.
                    csBtnManager.leagueButton.localScale = Vector3.zero;

                } catch (Exception e) {
					PublicHolder.Instance.GlobalData.Logger("OnGetCompetitorInfo except here:"+e.Message, false);
				}
			} else {
				for (int i = 0; i < tab.Value.Count; i++) {
					uint uiTemp;
					if (!uint.TryParse(tab.Value[i][0], out uiTemp)) {
						continue;
					}
					
					// Only the local player's row sets the pool type. Column 12 is read only when
					// FieldCount exceeds 12. A value of 0, an out-of-range value, or a missing
					// column gives 1, and the pool is that value minus one. For example, 3 becomes
					// PoolType 2.
					if (uiTemp == PublicHolder.Instance.GlobalData.myId) {
						
						byte btemp = 0;
						if (tab.FieldCount > 12 && !byte.TryParse(tab.Value[i][12], out btemp)) {
							btemp = 0;
						}
						
						if (btemp <= 0 || btemp > PublicHolder.Instance.GlobalData.PoolKind) {
							btemp = 1;
						}
						
						PublicHolder.Instance.GlobalData.thePoolType = (PoolType)(btemp - 1);
					}
					
					// From the ninja field onward, columns sit one to the right of the reward
					// table. The ninja is at 5 and 6, the weapon at 7 and 8, the dragon at 9 and
					// 10, the title at 11, the skin at 14 and VIP at 15. Each field uses the same
					// fallbacks as the reward parsing.
					string strName = tab.Value[i][1].Trim();
					
					if (string.IsNullOrEmpty(strName))
					{
						strName = "Player";
					}
					
					uint uiTemp1 = 0;
					if (!uint.TryParse(tab.Value[i][2], out uiTemp1)) {
						uiTemp1 = 0;
					}
					
					uint uiTemp2 = 0;
					if (!uint.TryParse(tab.Value[i][3], out uiTemp2)) {
						uiTemp2 = 0;
					}
					
					uint uiTemp3 = 0;
					if (!uint.TryParse(tab.Value[i][4], out uiTemp3)) {
						uiTemp3 = 0;
					}
					
					NinjaName addNinja = NinjaName.XiaoHei;
					int itemp = -1;
					if (int.TryParse(tab.Value[i][5], out itemp)) {
						if (itemp >= 0 && itemp < PublicHolder.Instance.GlobalData.NinjaKind) {
							addNinja = (NinjaName)itemp;
						}
					}
					
					byte btemp1 = 0;
					if (!byte.TryParse(tab.Value[i][6], out btemp1)) {
						btemp1 = 0;
					}
					
					if (btemp1 <= 0) {
						addNinja = NinjaName.XiaoHei;
					}
					
					int weaponId = PublicHolder.Instance.GlobalData.weaponTemp_Default.id;
					int itemp2 = -1;
					if (int.TryParse(tab.Value[i][7], out itemp2)) {
						if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(itemp2)) {
							weaponId = itemp2;
						}
					}
					
					int itemp3 = 0;
					if (!int.TryParse(tab.Value[i][8], out itemp3)) {
						itemp3 = 0;
					}
					
					if (itemp3 <= 0) {
                        weaponId = PublicHolder.Instance.GlobalData.weaponTemp_Default.id;
					}
					
					DragonName ud = DragonName.Nothing;
					int itemp5;
					if (!int.TryParse(tab.Value[i][9], out itemp5)) {
						itemp5 = 0;
					}
					
					if (itemp5 >= 0 && itemp5 < PublicHolder.Instance.GlobalData.DragonKind - 1) {
						ud = (DragonName)(itemp5 + 1);
					} else {
						
						ud = DragonName.Nothing;
					}
					

					byte btemp5;
					if (!byte.TryParse(tab.Value[i][10], out btemp5)) {
						btemp5 = 0;
					}
					
					if (btemp5 <= 0) {
						ud = DragonName.Nothing;
					} else {
						btemp5 -= 1;
					}

					byte btemp6;
					if (!byte.TryParse(tab.Value[i][11], out btemp6)) {
						btemp6 = 0;
					}

                    byte _ninjaSkin = 0;
                    if (!byte.TryParse(tab.Value[i][14], out _ninjaSkin))
                    {
                        _ninjaSkin = 0;
                    }
                    byte _VIP = 0;
                    if (!byte.TryParse(tab.Value[i][15], out _VIP))
                    {
                        _VIP = 0;
                    }	
                        PublicHolder.Instance.GlobalData.AllCompetitions.AddCompetitionProperty(uiTemp, strName, uiTemp2, uiTemp3, addNinja, btemp1, weaponId, itemp3,
                                                                                                uiTemp1, (TitleName)btemp6, ud, btemp5, _ninjaSkin, _VIP);
                }
				
				// Ranks are recomputed with false only after all rows are added. The list is then
				// rebuilt, and the cooldown panel appears if the next opening is still in the
				// future.
				PublicHolder.Instance.GlobalData.AllCompetitions.ResetAllRank(false);

				InitialRankList();
				
				if (PublicHolder.Instance.GlobalData.NextOpenCompetitionTime > System.DateTime.Now)
				{
					leaderboardRankedCooldownContainer.gameObject.SetActive(true);
				}
			}
		} else {
			PublicHolder.Instance.GlobalData.Logger(" on get competition info fail", true);
		}
	}
	
	#endregion getRankList
	
	/// <summary>
	/// The pool logo and name update even when the ranked list is hidden. Everything after the
	/// activeInHierarchy check is skipped in that case, including the new-rank, exam and time-gift
	/// steps.
	/// </summary>
	public void InitialRankList()
	{


		PSPoolLogo.DoAnim((int)PublicHolder.Instance.GlobalData.thePoolType);


		STPoolName.Text = PublicHolder.Instance.GlobalData.PoolName[(int)PublicHolder.Instance.GlobalData.thePoolType] + PublicHolder.Instance.WordsInNinja.StrWordsInNinja[0];

		if (!leaderboardRankedScrollList.gameObject.activeInHierarchy) {
			return;
		}
		
		// During cooldown, the list and its active button are hidden. Otherwise competitions are
		// sorted and loaded. In both cases an active theBlack fades its alpha to 0 over 0.2
		// seconds and then calls BlackATo0.
		if (PublicHolder.Instance.GlobalData.NextOpenCompetitionTime > System.DateTime.Now)
		{
			leaderboardRankedScrollList.gameObject.SetActive(false);
			leaderboardRankedButtonActive.SetActive(false);
			
			if (theBlack.activeInHierarchy)
			{
				iTween.Stop(theBlack);
				iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.2f, "oncomplete", "BlackATo0", "oncompletetarget", this.gameObject));
			}

			
		}
		else
		{
			PublicHolder.Instance.GlobalData.AllCompetitions.Sort(true, true);
			
			
			leaderboardRankedScrollList.Initialize(PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition);
			
			if (theBlack.activeInHierarchy)
			{
				iTween.Stop(theBlack);
				iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.2f, "oncomplete", "BlackATo0", "oncompletetarget", this.gameObject));
			}
		}
		
		// The 0.1-second delay lets ShowRankList scroll to iCurRank after Initialize has run.
		Invoke("ShowRankList", 0.1f);
	
		
		// isShowNewRank is consumed once. When reward entries exist and this is not a weekly new
		// rank, it may open the title menu and then returns, skipping the later exam and time-gift
		// checks.
		if (isShowNewRank)
        {
            isShowNewRank = false;
			if (PublicHolder.Instance.GlobalData.AllCompetitionsRewards.ListAllCompetition.Count > 0 && !isWeekNewRank)
			{

				if (PublicHolder.Instance.GlobalData.isLevelUnlockExam)
				{
					csBtnManager.ClickOpenMenuTitle();
				}
                return;
			}
			else
			{
                
				// Buttons stay disabled until ShowNewRank re-enables them.
				if (isWeekNewRank)
				{
					csBtnManager.isBtnNotWork = true;
                    Invoke("ShowNewRank", 1f);
					isWeekNewRank = false;
				}
			}
		}


		

		
		if (PublicHolder.Instance.GlobalData.isLevelUnlockExam)
		{
			csBtnManager.ClickOpenMenuTitle();
		}


		if (isSyncTimeGift)
		{
			ClickTimeLimitGift();
		}
	}
	
	/// <summary>
	/// Scrolls only if the ranked list is still active when the delayed call fires.
	/// </summary>
	void ShowRankList()
	{
		if (leaderboardRankedScrollList.gameObject.activeInHierarchy)
		{
			leaderboardRankedScrollList.ScrollToIndex(PublicHolder.Instance.GlobalData.iCurRank);
		}
	}
	

	/// <summary>
	/// Stretches the exam popup across the main canvas the same way the ranking popup is.
	/// </summary>
	public void InitLevelUnlockExam()
	{
		GameObject temp = Instantiate(unlockedLevelExamPrefab) as GameObject;
		temp.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
		temp.transform.localPosition = new Vector3(0f, 0f, 0f);
		temp.transform.localScale = Vector3.one;
		RectTransform tempRect = temp.GetComponent<RectTransform>();
		tempRect.anchoredPosition = Vector3.zero;
		tempRect.offsetMin = Vector2.zero;
		tempRect.offsetMax = Vector2.zero;
	}
	
	/// <summary>
	/// Shows the new-rank popup one second after InitialRankList disabled the buttons, and
	/// re-enables them at the end.
	/// </summary>
	void ShowNewRank()
	{
		GameObject temp = Instantiate(newRankStartPrefab) as GameObject;
		temp.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
		temp.transform.localPosition = new Vector3(0f, 0f, 0f);
		temp.transform.localScale = Vector3.one;
		RectTransform tempRect = temp.GetComponent<RectTransform>();
		tempRect.anchoredPosition = Vector3.zero;
		tempRect.offsetMin = Vector2.zero;
		tempRect.offsetMax = Vector2.zero;
		
		
		
		
		csBtnManager.isBtnNotWork = false;
	}
	
	
	/// <summary>
	/// Ignored while buttons are disabled. Otherwise it hides every ranked-list panel, including
	/// the cooldown one, and shows the friend panels instead.
	/// </summary>
	public void UpdateFriendList()
	{
		if (csBtnManager.isBtnNotWork) {
			return;
		}
		ShowMenuUpBtns(1);
		
		leaderboardRankedScrollList.gameObject.SetActive(false);
		leaderboardRankedButtonActive.SetActive(false);
		leaderboardRankedRulesContainer.gameObject.SetActive(false);
		leaderboardRankedLotteryContainer.gameObject.SetActive(false);
		
		leaderboardFriendsList.gameObject.SetActive(true);
		leaderboardFriendButtonActive.SetActive(true);
		leaderboardAddFriendButton.gameObject.SetActive(true);
		
		// The daily tab text turns grey and the friends tab text turns black to mark the active
		// tab.
		dailyListText.color = new Color(0.74f, 0.74f, 0.74f, 1f);
		friendsListText.color = Color.black;
		
		// The first open fetches friends from the server. EnableFriendList clears the flag 20
		// seconds later, so the next open after that fetches again. Opens within those 20 seconds
		// only rebuild the view from cached data.
		if (!hasInitFriendList) {
			hasInitFriendList = true;
			Invoke("EnableFriendList", 20f);
			GetFriendInfo();
		} else {
			InitialFriendRankView();
		}
		
		
		leaderboardRankedCooldownContainer.gameObject.SetActive(false);
	}
	
	void EnableFriendList()
	{
		hasInitFriendList = false;
	}
	
	
	
	/// <summary>
	/// Friend data is requested through the global data object.
	/// </summary>
	void GetFriendInfo()
	{
		PublicHolder.Instance.GlobalData.GetFriendInfoFromServer();

	}
}
