/*
 * Handles reviving the player's character after a death and the path to game over.
 * ContinueCharacter picks a replacement character from the friend, guest or own-character lists,
 * applies it and calls ContinueGame. It then sends a resurrection event to Swrve and Adjust and
 * stores the new character's name and player ID. MoneyContinueCharacter keeps the current
 * character and reuses those stored values in its own event. ContinueGame resets the death and
 * chasing state, lifts the character and schedules NinjaShowAfterDie 0.5s later, which counts the
 * continue and restores skills. SkipContinueGame and CountDownGameOver lead to game over, and
 * FinalScoreBoardShow waits for a server connection in Default and Battle modes before showing the
 * final board.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;
using ClientProvider;
using SmoothMoves;
using GooglePlayGames;
using CodeStage.AntiCheat.ObscuredTypes;


public partial class CSNinja : MonoBehaviour {

	/// <summary>
	/// What iChar picks depends on iContinueNum. On the first continue, values below
	/// listOfContinueNinja.Count choose a local friend, and higher values choose from
	/// GlobalData.ListOfContinueNinja after subtracting that count (Count 3, iChar 4 gives guest
	/// 1). On later continues iChar indexes listOfOurCharacter. hasWatchedAd only skips the price
	/// lookup.
	/// </summary>
	public void ContinueCharacter (int iChar, bool hasWatchedAd = false) {

		// The dead character's name is read before ninjaInUse is replaced. Skin 0 reads the ninjas
		// table, and skin 1 uses TryGetValue, which leaves null when the key is absent. Any other
		// skin index leaves the name empty.
		string previousNinjaName = string.Empty;
		if (PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex == 0) {
			previousNinjaName = IDToEnglishDatabase.ninjas [(int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName];
		} else if (PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex == 1) {
			IDToEnglishDatabase.ninjaSkins.TryGetValue((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, out previousNinjaName);
		}

		// Default mode splits into warp or normal by isSpeedMode, and Tutorial into title_test or
		// mission. Other modes leave the subtype empty, so the event name then ends in a bare dot.
		string eventSubtypeText = string.Empty;
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Default) {
			if (PublicHolder.Instance.GlobalData.isSpeedMode) {
				eventSubtypeText = "warp";
			} else {
				eventSubtypeText = "normal";
			}
		} else if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial) {
			if (PublicHolder.Instance.GlobalData.isTitleExam) {
				eventSubtypeText = "title_test";
			} else {
				eventSubtypeText = "mission";
			}
		}

		int hcChange = 0;
		int scChange = 0;
		bool watchedAd = false;
		string summonType = string.Empty;
		string playerId = string.Empty;
		
		if (iContinueNum == 0) {
			if (iChar < listOfContinueNinja.Count) {
				// listOfContinueNinja maps the on-screen choice to an index in
				// AllFriends.ListAllFriend.
				iContinueIndex = listOfContinueNinja[iChar];
				isNetFriend = false;
				CSGlobalData.FriendProperty friend = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[iContinueIndex];
				// The dragon comes from iDragonIndex + 1 at level 0, so the dragon choice is kept
				// while the character changes.
				PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja(new CSGlobalData.NinjaProperty(friend.ninja, friend.NinjaLevel, friend.weaponID, friend.SwordLevel, friend.SkinIndex), new CSGlobalData.DragonProperty((DragonName)(iDragonIndex + 1), (byte)0));
				ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex, false);		// peaceful (not a player)
				ContinueGame();
				
				// Stamps the summoned friend's RecoveryTime with the local time.
				friend.RecoveryTime = DateTime.Now;

				summonType = "summon_friend";
				playerId = friend.id.ToString();
				
				PlayGamesPlatform.Instance.IncrementAchievement ("YOUR_FRIENDLY_AIM_ACHIEVEMENT_ID", 1, (bool success) => {
					Debug.Log ("Incremented 'Friendly Aim' achievement by 1 with output: " + success);
				});
				
			} else {
				iContinueIndex = iChar - listOfContinueNinja.Count;
				isNetFriend = true;
				
				CSGlobalData.ContinueNinjaProperty friend = PublicHolder.Instance.GlobalData.ListOfContinueNinja[iChar - listOfContinueNinja.Count];
				PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja(new CSGlobalData.NinjaProperty(friend.Ninja, friend.NinjaLv, friend.weaponID, friend.SwordLv, friend.SkinIndex), new CSGlobalData.DragonProperty((DragonName)(iDragonIndex + 1), (byte)0));
				ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex, false);		// peaceful (not a player)
				ContinueGame();

				// A guest summon is reported as -100 soft currency; this method records the amount
				// but does not deduct it.
				scChange = -100;
				summonType = "summon_guest";
				playerId = (friend.Id).ToString();
			}
		} else {
			// price stays 0 after an ad, so hc1_change reports 0.
			ulong price = 0;
			if (!hasWatchedAd) {
				price = GetContinuePrice();
			}
			// The index is read before RemoveAt. Removing it keeps the used character from being
			// offered again and shifts later entries down by one.
			int characterIndex = listOfOurCharacter[iChar];
			PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja((NinjaName)characterIndex);
			ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex, false);		// peaceful (not a player)
			ContinueGame();
			listOfOurCharacter.RemoveAt(iChar);

			// The ulong price is cast to int and negated for the event.
			hcChange = -(int)price;
		}

		string newNinjaName = string.Empty;
		if (PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex == 0) {
			newNinjaName = IDToEnglishDatabase.ninjas [(int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName];
		} else if (PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex == 1) {
			IDToEnglishDatabase.ninjaSkins.TryGetValue((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, out newNinjaName);
		}

		// iContinueNum is only incremented in NinjaShowAfterDie, 0.5s after ContinueGame, so here
		// it still counts earlier revives. Tutorial subtypes report it unchanged and others add
		// one. Example: on a first revive, normal mode reports 1 and mission reports 0.
		int revivalCount = 0;
		if (eventSubtypeText == "title_test" || eventSubtypeText == "mission") {
			revivalCount = iContinueNum;
		} else {
			revivalCount = iContinueNum + 1;
		}

		Dictionary< string, string> eventRequestBody = new Dictionary<string, string> () {
			{ "event", "transaction" },
			{ "event_type", "resurrect_ninja" },
			{ "event_subtype", eventSubtypeText },
			{ "revive_count", revivalCount.ToString () },
			{ "dead_ninja", previousNinjaName },
			{ "new_ninja", newNinjaName },
			{ "hc1_change", hcChange.ToString() },
			{ "sc1_change", scChange.ToString() },
			{ "watched_ad", watchedAd.ToString() }
		};

		// Only the first continue sets summonType and playerId, so later revives omit these keys.
		if (!string.IsNullOrEmpty (summonType)) {
			eventRequestBody.Add("summon_type", summonType);
		}

		if (!string.IsNullOrEmpty (playerId)) {
			eventRequestBody.Add("player_id", playerId);
		}

		// Stored for MoneyContinueCharacter, which reports them as dead_ninja and player_id.
		_lastNinjaUsedInResurrection = newNinjaName;
		_ressurectionPlayerID = playerId;

		// The event name joins the subtype, for example "transaction.resurrect_ninja.warp".
		SwrveComponent.Instance.SDK.NamedEvent("transaction.resurrect_ninja." + eventRequestBody["event_subtype"], eventRequestBody );

		AdjustEvent eventRevive = new AdjustEvent("YOUR_REVIVE_EVENT_TOKEN"); // Revive.
		Adjust.trackEvent(eventRevive);
	}

	/// <summary>
	/// Revives the character already in use, without swapping it. The event has a fixed
	/// hard-currency change of -10 and takes dead_ninja and player_id from the last
	/// ContinueCharacter call.
	/// </summary>
	public void MoneyContinueCharacter() {
		
		ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex, false);		// peaceful (not a player)
		ContinueGame();
		
		// ContinueGame does not change ninjaInUse, so reading the name after it still gives the
		// current character.
		string newNinjaName = string.Empty;
		if (PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex == 0) {
			newNinjaName = IDToEnglishDatabase.ninjas [(int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName];
		} else if (PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex == 1) {
			IDToEnglishDatabase.ninjaSkins.TryGetValue((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, out newNinjaName);
		}

		string eventSubtypeText = string.Empty;
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Default) {
			if (PublicHolder.Instance.GlobalData.isSpeedMode) {
				eventSubtypeText = "warp";
			} else {
				eventSubtypeText = "normal";
			}
		} else if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial) {
			if (PublicHolder.Instance.GlobalData.isTitleExam) {
				eventSubtypeText = "title_test";
			} else {
				eventSubtypeText = "mission";
			}
		}

		int revivalCount = 0;
		if (eventSubtypeText == "title_test" || eventSubtypeText == "mission") {
			revivalCount = iContinueNum;
		} else {
			revivalCount = iContinueNum + 1;
		}

		Dictionary< string, string> eventRequestBody = new Dictionary<string, string> () {
			{ "event", "transaction" },
			{ "event_type", "resurrect_ninja" },
			{ "event_subtype", eventSubtypeText },
			{ "revive_count", revivalCount.ToString () },
			{ "dead_ninja", _lastNinjaUsedInResurrection },
			{ "new_ninja", newNinjaName },
			{ "hc1_change", "-10" },
			{ "sc1_change", "0" },
			{ "watched_ad", "false" }
		};

		if (!string.IsNullOrEmpty (_ressurectionPlayerID)) {
			eventRequestBody.Add("player_id", _ressurectionPlayerID);
		}

		SwrveComponent.Instance.SDK.NamedEvent("transaction.resurrect_ninja." + eventRequestBody["event_subtype"], eventRequestBody );

		AdjustEvent eventRevive = new AdjustEvent("YOUR_REVIVE_EVENT_TOKEN"); // Revive.
		Adjust.trackEvent(eventRevive);
	}

	/// <summary>
	/// Shared by every revive path. It does the immediate reset here, and the rest of the revive
	/// happens in NinjaShowAfterDie.
	/// </summary>
	public void ContinueGame() {
		
		// Cancels a pending ContinueBtnShow so the continue button cannot appear after the revive
		// has started.
		CancelInvoke( "ContinueBtnShow" );
		NinjaUnattck(2f, false);
		
		// Plain tutorial revives are silent; title exams and other modes play the continue sound.
		if (PublicHolder.Instance.GlobalData.theGameMode != GameMode.Tutorial || PublicHolder.Instance.GlobalData.isTitleExam) {
			CSAudioControl.singleAudio.PlayAu_ContinueGame();
		}
		
		// Kinematic with gravity off lets the character be moved to y 200 without physics pulling
		// it back down.
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;
		if ( theContinueBoard != null ) 
			Destroy( theContinueBoard );
		
		isContinuePause = false;
		
		isContinueForCoin = false;
		
		// All line-chase flags are cleared, and isLineToNotSeenPos alone is set to true.
		PublicHolder.Instance.GlobalData.isLineChasing = false;
		isLineStateChasing = false;
		isLineReachNinjaFoot = false;
		isLineFallOver = false;
		isLineToNotSeenPos = true;
		
		isDying = false;
		isDisableNinjaAction = true;
		
        // Parents the character to the camera's parent; CountDownGameOver instead parents it to
        // the camera itself.
        myTrans.parent = Camera.main.transform.parent;
		myTrans.localEulerAngles = new Vector3( 0f, 0f, 0f );
		
		isNinjaShowAfterDie = true;
		myTrans.position = new Vector3( myTrans.position.x ,200f , 0f);		// avoid hitting ground
		// Per-continue bookkeeping such as iContinueNum and RunDistance happens in
		// NinjaShowAfterDie when this fires, not here.
		Invoke( "NinjaShowAfterDie", 0.5f);
		
        NinjaAnim.GetComponent<Animation>().Play("fall");
		// Fades theBlack to alpha 0 over 0.1s, then calls BlackATo0 on this object.
		if ( theBlack.activeSelf )
			iTween.ColorTo( theBlack, iTween.Hash( "a", 0,
                                                  "time", 0.1f,
                                                  "oncomplete", "BlackATo0",
                                                  "oncompletetarget", this.gameObject ) );
		
		// Invoke delays follow scaled time, so restoring 1 here lets the 0.5s NinjaShowAfterDie
		// call fire even if time had been slowed or stopped.
		Time.timeScale = 1f;
		
		flmoveFactor = 2f;
		
		csCamera.enabled = true;

		#region Reset min move rate
		
		// Removes the bamboo holding the character and restores flmoveRate from flPreMoveRate.
		if ( TrBambooInsideNinja != null ) {
            Destroy ( TrBambooInsideNinja.gameObject );
        }
        PublicHolder.Instance.GlobalData.flmoveRate = flPreMoveRate;	
        #endregion
		
		// Each death-cause flag spawns one white smoke at the raised position and is then cleared.
		if ( isBambooDie ) { 
            Instantiate(ObjSmokeWhite, myTrans.position, Quaternion.identity);
			isBambooDie = false;
		}
		if ( isBladeDie ) { 
            Instantiate( ObjSmokeWhite, myTrans.position, Quaternion.identity);
			isBladeDie = false;
		}
		CSAudioControl.singleAudio.PlayBGWhenContinue();
	}
	
	private void NinjaShowAfterDie() {

        // RunDistance is written at the count before incrementing, so slot 0 holds the distance
        // reached before the first revive.
        RunDistance[iContinueNum] = (int)flDistance;
		iContinueNum++;
		PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.UseContinueCount, 1);
		SetWeaponIndexToDefault();
        ShowSkillLogoAndScore(false);
		NinjaDataInGame();
		// Only continues 1 to 6 are recorded: the first revived character goes to ControlID[0],
		// and continues past six are not stored.
		if ( iContinueNum >= 1 && iContinueNum <= 6 ) {
			ControlID[iContinueNum-1] = (int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
		}
		ClearScreen(false, false);
		Shader.SetGlobalFloat( "_NotColor_GreyFactor", -1 );
	    CircleChangeToColor();
		EnableTrailRender();

		jumpCount = 0;
	    isDisableNinjaAction = true;		
	    isBambooDie = false;
	    PublicHolder.Instance.GlobalData.isLineChasing = false;
	    isDown = true;
	    isFly = false;
	    isDying = false;
	    isRotate = false;
	    myTrans.position = new Vector3( myTrans.position.x , myTrans.position.y , 0f);

        PlayNinjaHeadAnim(0, 0.5f);
	    
		// Sets isClickMoneyContinue when isMoneyContinueNinja is set.
		if (isMoneyContinueNinja) { 
			isClickMoneyContinue = true; 
		} 
		
	    // Skills are restored outside Tutorial mode, in title exams, or when CheckIfTutorial
	    // returns false.
	    if ( !(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial) 
	        || PublicHolder.Instance.GlobalData.isTitleExam
			|| !PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial() ) {		// when tutorial, we're even not sure whether to level up or not, so skip this for tutorial	
			
			#region Ress 恢復技能

            // A Title of 9 or more, or a money continue, grants Thunder with shield 10 for money
            // and 8 otherwise. Titles 5 to 8 grant Thunder at 5, so title 6 without money gives
            // 5f. Lower titles grant WuMingDao with a 4s unattack warning.
            if ((int)PublicHolder.Instance.GlobalData.Title.Title >= 9 || isMoneyContinueNinja)
            {
                AddGetAmount(DictionarySkillTime.Thunder);
                AddSkillAmount(DictionarySkillTime.Thunder);
                if (isMoneyContinueNinja)
                {
                    CheckProtectShieldLv(DictionarySkillTime.Thunder, 10f);
                }
                else
                {
                    CheckProtectShieldLv(DictionarySkillTime.Thunder, 8f);
                }

            }
            else if ((int)PublicHolder.Instance.GlobalData.Title.Title >= 5)
            {
                AddGetAmount(DictionarySkillTime.Thunder);
                AddSkillAmount(DictionarySkillTime.Thunder);
                CheckProtectShieldLv(DictionarySkillTime.Thunder, 5f);
            }
            else
            {
                AddSkillAmount(DictionarySkillTime.WuMingDao);
                StartUnattackWarning(4f);
            }
			
			// Sigui at FirstSkill or above also regains Fire.
			if ( PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Sigui && PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex ) >= NinjaSkillType.FirstSkill ) { 
				AddGetAmount(DictionarySkillTime.Fire);
				AddSkillAmount(DictionarySkillTime.Fire);
				CheckFire(false, false); // skill
			}
			// Exactly SecondSkill gives Boost at level 100 without animation, while UltimateSkill
			// or above restarts the god skill for BaifaGodSkillTime. These checks depend on the
			// enum order.
			if ( PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa ) { 
				if ( PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex ) == NinjaSkillType.SecondSkill ) {
					AddGetAmount(DictionarySkillTime.Boost);
					AddSkillAmount(DictionarySkillTime.Boost);		// Baifa recovery
					CheckBoostLevel(false, 100, false); 			// skill - for recovery, don't have anime
				} else if ( PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex ) >= NinjaSkillType.UltimateSkill ) { 
					AddGetAmount(DictionarySkillTime.Boost);
					AddSkillAmount(DictionarySkillTime.Boost);
					ResetBaifaGodSkill();
					initBaifaGodSkill(BaifaGodSkillTime, false);	// skill
				} 
			} else if ( PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.SteveAoki ) { 
				if ( PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex ) >= NinjaSkillType.HasIntegralSkill ) { 
					AddGetAmount(DictionarySkillTime.Boost);
					AddSkillAmount(DictionarySkillTime.Boost);
					ResetBaifaGodSkill();
					initBaifaGodSkill(BaifaGodSkillTime, false);	// skill
				}
			} 
			
			// UltimateSkill or above passes true to GenerateScroll and exactly SecondSkill passes
			// false; other levels get no scroll.
			if ( PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Assassin ) {
				NinjaSkillType tempDefense = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex);
				if (tempDefense >= NinjaSkillType.UltimateSkill) { 
					AddGetAmount(DictionarySkillTime.Scroll);
					GenerateScroll (true); // skill
				} else if (tempDefense == NinjaSkillType.SecondSkill) {
					AddGetAmount(DictionarySkillTime.Scroll);
					GenerateScroll (false);// skill
				}
			}
			#endregion 恢復技能
			
		}	
	}


	private void SetWeaponIndexToDefault()
	{
		PublicHolder.Instance.GlobalData.iWeaponIndex = 0;
	}
	
	/// <summary>
	/// Unlike SetWeaponIndexToDefault, this also writes the zero through CSDataTool under
	/// "iFanTuanIndex".
	/// </summary>
	private void SetFanTuanIndexToDefault()
	{
		PublicHolder.Instance.GlobalData.iFanTuanIndex = 0;
		CSDataTool.Instance.SetInt("iFanTuanIndex", 0, true);
	}
	
	/// <summary>
	/// Clears the continue-pause flags, then takes the game-over path.
	/// </summary>
	public void SkipContinueGame() {
		isContinuePause = false;
		isContinueForCoin = false;
		CountDownGameOver();
	}
	
	/// <summary>
	/// Each list is walked backwards so indices stay valid if RemoveFromList takes the entry out of
	/// the same list. Null or inactive entries get no message, and each list is cleared afterwards.
	/// isOnlyEnemy stops after the two enemy lists. Benefits are destroyed rather than messaged.
	/// </summary>
	public void ClearWhenOver(bool isOnlyEnemy = false) {
		if ( PublicHolder.Instance.GlobalData.AllEnemys.Count > 0 ) { 
			for ( int i = PublicHolder.Instance.GlobalData.AllEnemys.Count-1 ; i >= 0 ; i-- ) { 
				if ( PublicHolder.Instance.GlobalData.AllEnemys[i] != null && PublicHolder.Instance.GlobalData.AllEnemys[i].activeSelf )
					PublicHolder.Instance.GlobalData.AllEnemys[i].SendMessage( "RemoveFromList" );
			}
			PublicHolder.Instance.GlobalData.AllEnemys.Clear();
		}
		if ( PublicHolder.Instance.GlobalData.AllSmallEnemys.Count > 0 ) { 
			for ( int i = PublicHolder.Instance.GlobalData.AllSmallEnemys.Count-1 ; i >= 0 ; i-- ) { 
				if ( PublicHolder.Instance.GlobalData.AllSmallEnemys[i] != null && PublicHolder.Instance.GlobalData.AllSmallEnemys[i].activeSelf )
					PublicHolder.Instance.GlobalData.AllSmallEnemys[i].SendMessage( "RemoveFromList" );
			}
			PublicHolder.Instance.GlobalData.AllSmallEnemys.Clear();
		}
		
		if (isOnlyEnemy)
			return;
		
		if ( PublicHolder.Instance.GlobalData.AllCoins.Count > 0 ) { 
			for ( int i = PublicHolder.Instance.GlobalData.AllCoins.Count-1 ; i >= 0 ; i-- ) { 
				if ( PublicHolder.Instance.GlobalData.AllCoins[i] != null && PublicHolder.Instance.GlobalData.AllCoins[i].activeSelf )
					PublicHolder.Instance.GlobalData.AllCoins[i].SendMessage( "RemoveFromList" );
			}
			PublicHolder.Instance.GlobalData.AllCoins.Clear();
		}
		if ( PublicHolder.Instance.GlobalData.AllBenefit.Count > 0 ) { 
			for ( int i = PublicHolder.Instance.GlobalData.AllBenefit.Count-1 ; i >= 0 ; i-- ) { 
				if ( PublicHolder.Instance.GlobalData.AllBenefit[i] != null && PublicHolder.Instance.GlobalData.AllBenefit[i].activeSelf )
					Destroy( PublicHolder.Instance.GlobalData.AllBenefit[i] );
			}
			PublicHolder.Instance.GlobalData.AllBenefit.Clear();
		}
		
		if ( theHornCD != null ) {
            Destroy(theHornCD);
        }
	}
	
	public void CountDownGameOver() {
		// The HUD and movement buttons are hidden only if the HUD is still active.
		if (hudRoot.gameObject.activeSelf) {
			HideMovtionBtns();
			hudRoot.gameObject.SetActive(false);
		}
		myTrans.parent = Camera.main.transform;

        if ( theHornCD != null ) 
            Destroy( theHornCD );
        
        isContinueForCoin = false;
		isContinuePause = false;
        // Sets GameOver and restores normal time before the 0.5s CheckListOpenBtnsCount call.
        PublicHolder.Instance.GlobalData.theGameState = GameState.GameOver;
		CSCallBackEvent.singleCallBack.showMenuOnDisconnect = true;
        CSCallBackEvent.singleCallBack.stopLoading = false;
		Time.timeScale = 1f;
		if ( theContinueBoard != null ) 
			Destroy( theContinueBoard );
	    
        // Reshows skillButtonContainer only when active skill objects remain.
        if( _activeSkillObjects.Count > 0 )
        {
            skillButtonContainer.Show(0f, 0f, true, false, 0f, null);
        }

        Invoke("CheckListOpenBtnsCount", 0.5f);
	}
	
	public void FinalScoreBoardShow() {
        // Restores the character saved as iPreContinueNinja, undoing any swaps made by continues.
        PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja((NinjaName)iPreContinueNinja);

		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Default || PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle) {
			// A failed HeartBeat shows the wait circle and calls EnableServer(false), then waits
			// for NetStatusChangedEvent. Other modes show the board directly through
			// AfterFinalScoreBoardShow.
			if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
				// Removing before adding keeps a single subscription even if this is called
				// several times.
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnNetStatusChanged;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnNetStatusChanged;
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer(false);
			} else {
				OnNetStatusChanged(true);
			}

		} else {
			AfterFinalScoreBoardShow();
		}
	}

	/// <summary>
	/// The wait circle is always hidden. On failure the handler stays subscribed, so a later
	/// successful status still shows the board; on success it unsubscribes first so the board is
	/// shown once.
	/// </summary>
	private void OnNetStatusChanged(bool isSuccess) {
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if (isSuccess) {
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnNetStatusChanged;
			OnFinalScoreBoardShow ();
            
		}

	}
}
