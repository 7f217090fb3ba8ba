/*
 * Runs the end-of-run result board and the reset and restart of a run for the player character.
 * When a run ends, the score animation chains through timed Invoke and iTween callbacks:
 * ShowPerformAnim, then LateShowPerformAnim, then CheckIfNewRecore, then either PlayBestScoreAnim
 * and CheckIfPassFriend or ShowBackMenuBtn directly, so each step is only started by the one
 * before it. Leftover skill objects are turned into bonus score one at a time by
 * CheckListOpenBtnsCount and OpenBtnsToScore calling each other until the list is empty.
 * GameOverInitial puts everything back into menu state, and PlayTheGame loads level data and
 * schedules ReStartGame. Several score counters are kept in masked backing fields through
 * properties that apply a shared key on every get and set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class CSNinja : MonoBehaviour {

	/// <summary>
	/// Puts the character, camera, enemy spawner, HUD and dragon back into menu state after a run.
	/// CancelInvoke runs early so no pending timed step from the result-board chain fires after the
	/// reset.
	/// </summary>
	public void GameOverInitial(){
		if(summaryCharacterImage != null){
			summaryCharacterImage.gameObject.SetActive(false);
		}

		HidePressHint();
		SetWeaponIndexToDefault();
		SetFanTuanIndexToDefault();

		PublicHolder.Instance.GlobalData.theGameState = GameState.GameMenu;
		isTutorialNotControl = false;

		DisableTrailRender();
		// Parenting to the camera and moving to (-150, 200) keeps the character off screen while
		// the menu shows.
		myTrans.parent = Camera.main.transform;
		myTrans.position = new Vector3(-150f, 200f, 0f);
		CancelInvoke();
		csEnemy.EndInitAllStuff();
		csCamera.enabled = true;
		theBlack_noTrans.GetComponent<Renderer>().enabled = false;
		Camera.main.orthographicSize = 120f;
		DisableNinjaSkill();
		EndIniting();
		CancelNinjaAction();
		ClearWhenOver(false);
		SetBoolToFalse();
		isDying = false;
		ResetOnMenuShow();
		TrLineChasePoint.position = TrLineNotSeen.position;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;

		// Hides every trail line; the chase point was already moved to the unseen point above, so
		// none stay visible.
		for(int i = 0; i < TrLines.Length; i++){
			TrLines[i].gameObject.SetActive(false);
		}

		TrailRender.localPosition = new Vector3(0f, 0f, 2f);

		ChangeHeadZDeath(true);

		TrDragon.parent = Camera.main.transform.parent;
		TrDragon.localPosition = new Vector3(0f, -300f, 0f);
		DestroyDragonTexture();
		TrDragon.gameObject.SetActive(false);

		PublicHolder.Instance.GlobalData.isSkillReady = false;
		PSHintInHand.GetComponent<Animation>().Stop();
		PSHintInHand.transform.localScale = Vector3.zero;

		if(hudRoot.gameObject.activeSelf){
			HideMovtionBtns();
			hudRoot.gameObject.SetActive(false);
		}

		TrFriendNinja.GetComponent<CSNinjaCustomer>().WaitForNextShow();

		// Skill objects still active at game over are hidden and dropped, so the bonus loop in
		// CheckListOpenBtnsCount starts from an empty list next run.
		if(_activeSkillObjects.Count > 0){
			for(int i = 0; i < _activeSkillObjects.Count; i++){
				_activeSkillObjects[i].gameObject.SetActive(false);
			}
			_activeSkillObjects.Clear();
		}

		// A continue entry is removed only when a continue was used, it came from a net friend,
		// and the stored index is still inside the list; otherwise the list stays unchanged.
		if(iContinueNum > 0){
			if(isNetFriend){
				if((iContinueIndex >= 0) && (iContinueIndex < PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count)){
					PublicHolder.Instance.GlobalData.ListOfContinueNinja.RemoveAt(iContinueIndex);
				}
			}
		}

		if(theContinueBoard != null){
			Destroy(theContinueBoard);
		}

		if(theSkillName != null){
			Destroy(theSkillName);
		}

		GC.Collect();
	}

	/// <summary>
	/// Clears the disconnect-menu flag and runs the orb check each time the menu state is entered.
	/// </summary>
	void ResetOnMenuShow(){
		CSCallBackEvent.singleCallBack.showMenuOnDisconnect = false;
		singleNinja.OrbCheck();
	}

	void BlackATo0(){
		theBlack.active = false;
	}

	void ShowMission(){
		summaryCharacterImage.gameObject.SetActive(true);
		summaryCharacterImage.SetSprite(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
	}

	/// <summary>
	/// Scales the best-score badge and the next and share buttons to zero; ShowBackMenuBtn and the
	/// best-score animation bring them back later.
	/// </summary>
	public void SetFinalBoardToInitState(){
		summaryBestScoreImage.transform.localScale = Vector3.zero;
		((Transform)summaryNextButton).localScale = Vector3.zero;
		((Transform)summaryShareButton).localScale = Vector3.zero;
	}

	/// <summary>
	/// The backing field holds the value minus the shared float key, and the getter adds the key
	/// back, so the true value is never kept in the field as such. Reads give back what was set
	/// only while the key does not change between set and get.
	/// </summary>
	public float gameTime {
		get { return mGameTime + PublicHolder.Instance.GlobalData.myfloatSecretor; }
		set { mGameTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
	}
	/// <summary>
	/// The integer counters below all use the same scheme: the field holds value XOR the shared int
	/// key, and XOR with the same key on read restores it, because (v ^ k) ^ k == v.
	/// </summary>
	public int PauseCount {
		get { return mPauseCount ^ PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mPauseCount = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	public float PauseTime {
		get { return mPauseTime + PublicHolder.Instance.GlobalData.myfloatSecretor; }
		set { mPauseTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
	}

	// Score section
	int KillEnemy{
		get { return mKillEnemy ^ PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mKillEnemy = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	int KillEnemyScore{
		get { return mKillEnemyScore ^ PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mKillEnemyScore = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	int Obstacle{
		get { return mObstacle ^ PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mObstacle = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	int ObstacleScore{
		get { return mObstacleScore ^ PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mObstacleScore = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	int CoinScore{
		get { return mCoinScore ^ PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mCoinScore = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	public int CoinCount{
		get { return mCoinCount ^ PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mCoinCount = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	public int CoinTotalNum{
		get { return mCoinTotalNum ^ PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mCoinTotalNum = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	int TotalJumpCount{
		get { return mTotalJumpCount ^ PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mTotalJumpCount = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	int TotalRollDownCount{
		get { return mTotalRollDownCount ^ PublicHolder.Instance.GlobalData.myintSecretor; }
		set { mTotalRollDownCount = value ^ PublicHolder.Instance.GlobalData.myintSecretor; }
	}
	public float TotalFlyTime{
		get { return mTotalFlyTime + PublicHolder.Instance.GlobalData.myfloatSecretor; }
		set { mTotalFlyTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
	}

	void PlayResultGetScore(){
		CSAudioControl.singleAudio.PlayAu_ResultGetScore();
	}
	/// <summary>
	/// Collapses the gained-score panel vertically after a 0.2 s delay, stops the score sound, and
	/// schedules the grade reveal 0.6 s later; the CancelInvoke first stops a second call from
	/// queuing two reveals.
	/// </summary>
	void ShowPerformAnim(){
		iTween.ScaleTo(summaryScoreGainedRoot.gameObject, iTween.Hash("y", 0, "time", 0.3f, "delay", 0.2f, "islocal", true));
		CSAudioControl.singleAudio.StopAu_ResultGetScore();
		CancelInvoke("LateShowPerformAnim");
		Invoke("LateShowPerformAnim", 0.6f);
	}
	/// <summary>
	/// Works out the grade from the total score and shows it. The sprite id is the enum name of the
	/// grade with its value capped at 6, so any grade past 6 reuses grade 6's sprite. Higher grades
	/// pick a larger light scale and a later reward sound, and E and F hide the progress bar and
	/// light and play no reward sound.
	/// </summary>
	void LateShowPerformAnim(){
		Curpn = PublicHolder.Instance.GlobalData.GetPerformByScore((uint)Score_Total);
		summaryPerformanceRoot.localScale = Vector3.one;
		performanceImage.sprite = performanceSpriteLibrary.GetSpriteByID(((PerformName)Mathf.Min((int)Curpn, 6)).ToString());
		switch(Curpn){
		case PerformName.SSS:
			performanceProgressRoot.localScale = Vector3.one;
			summaryPerformanceRoot.GetComponent<Animation>().Play("UI_Summary_Performance_3");
			performanceLightImage.transform.localScale = Vector3.one * 2f;
			Invoke("PlayPerformRewardSound", 0.8f);
			break;
		case PerformName.SS:
			performanceProgressRoot.localScale = Vector3.one;
			summaryPerformanceRoot.GetComponent<Animation>().Play("UI_Summary_Performance_2");
			performanceLightImage.transform.localScale = Vector3.one * 2f;
			Invoke("PlayPerformRewardSound", 0.6f);
			break;
		case PerformName.S:
			performanceProgressRoot.localScale = Vector3.one;
			summaryPerformanceRoot.GetComponent<Animation>().Play("UI_Summary_Performance_1");
			performanceLightImage.transform.localScale = Vector3.one * 2f;
			Invoke("PlayPerformRewardSound", 0.3f);
			break;
		case PerformName.A:
		case PerformName.B:
			performanceProgressRoot.localScale = Vector3.one;
			summaryPerformanceRoot.GetComponent<Animation>().Play("UI_Summary_Performance_1");
			performanceLightImage.transform.localScale = Vector3.one * 1.5f;
			Invoke("PlayPerformRewardSound", 0.3f);
			break;
		case PerformName.C:
		case PerformName.D:
			performanceProgressRoot.localScale = Vector3.one;
			summaryPerformanceRoot.GetComponent<Animation>().Play("UI_Summary_Performance_1");
			performanceLightImage.transform.localScale = Vector3.one;
			Invoke("PlayPerformRewardSound", 0.3f);
			break;
		case PerformName.E:
		case PerformName.F:
			performanceProgressRoot.localScale = Vector3.zero;
			summaryPerformanceRoot.GetComponent<Animation>().Play("UI_Summary_Performance_1");
			performanceLightImage.transform.localScale = Vector3.zero;
			break;
		}

		// Every grade goes on to the record check 0.3 s later.
		Invoke("CheckIfNewRecore", 0.3f);
	}
	void PlayPerformRewardSound(){
		CSAudioControl.singleAudio.PlayAu_PerformReward();
	}
	/// <summary>
	/// Compares this run with the stored best. A new record stores the score, marks both ranking
	/// lists for reload, and shows the high-score badge. If isBestScore is already set without a
	/// new record, it republishes the score and shows the top-score badge. Otherwise it goes
	/// straight to the menu buttons.
	/// </summary>
	void CheckIfNewRecore(){
		int iTotalScore = (int)(Score_Total);
		if(iTotalScore > PublicHolder.Instance.GlobalData.totalBestScore){ // Is New Record
			isBestScore = true;
			PublicHolder.Instance.GlobalData.totalBestScore = (uint)iTotalScore;

			hasInitRankList = false;
			hasInitFriendList = false;
			PublicHolder.Instance.GlobalData.myBestScore = (uint)iTotalScore;

			// Each threshold is tested on its own, so a best of 70000 offers both the SkyToGround
			// and GroundBam lessons but not FlyBam.
			if(PublicHolder.Instance.GlobalData.totalBestScore >= 30000u){
				PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.SkyToGround);
			}
			if(PublicHolder.Instance.GlobalData.totalBestScore >= 60000u){
				PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.GroundBam);
			}
			if(PublicHolder.Instance.GlobalData.totalBestScore >= 80000u){
				PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.FlyBam);
			}

			summaryBestScoreImage.sprite = summaryBestScoreLibrary.GetSpriteByID("high-score");
			Invoke("PlayBestScoreAnim", 0.3f);
		} else if(isBestScore){ // Is ever new record
			hasInitRankList = false;
			hasInitFriendList = false;
			PublicHolder.Instance.GlobalData.myBestScore = (uint)iTotalScore;

			summaryBestScoreImage.sprite = summaryBestScoreLibrary.GetSpriteByID("top-score");
			Invoke("PlayBestScoreAnim", 0.3f);
		} else {
			ShowBackMenuBtn();
		}
	}
	/// <summary>
	/// Creates the new-title object only once; later calls do nothing while theNewTitle is set.
	/// </summary>
	public void ShowNewTitle(){
		if(theNewTitle == null){
			theNewTitle = (GameObject)Instantiate(ObjNewTitle);
		}
	}
	/// <summary>
	/// Gives the daily mission its normal reward if one exists, then scales the share and next
	/// buttons in. The running tweens are stopped first so a scale-to-zero still in progress cannot
	/// fight the scale-up.
	/// </summary>
	public void ShowBackMenuBtn(){
		if(csBtnManager.theDailyMission != null){
			CSDailyMission csTheMission = csBtnManager.theDailyMission.GetComponent<CSDailyMission>();
			csTheMission.OnNormalReward();
		}

		iTween.Stop(summaryShareButton.gameObject);
		iTween.Stop(summaryNextButton.gameObject);
		iTween.ScaleTo(summaryShareButton.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f));
		iTween.ScaleTo(summaryNextButton.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", 0.2f, "islocal", true));
		StartCoroutine(DelayToEnablebackButton());
	}
	/// <summary>
	/// The Android back button is enabled and bound to returning to the menu only after one second,
	/// once the buttons have finished scaling in.
	/// </summary>
	IEnumerator DelayToEnablebackButton(){
		yield return new WaitForSeconds(1f);
		AndroidBackButtonHandler.enableBackButton = true;
		AndroidBackButtonHandler.Instance.AddEvent(CSBtnManager.singleBtnManager.ClickEndSceneToMenu);
	}
	void PlayBestScoreAnim(){
		summaryBestScoreImage.GetComponent<Animation>().Play();
		Invoke("CheckIfPassFriend", 0.1f);
	}
	/// <summary>
	/// Counts how many places the player rose in the global and friend lists. Starting just above
	/// the player's own index, it walks upward while each entry is non-null, not the player, and
	/// has a lower weekly score than myBestScore, and stops at the first that fails. Example: at
	/// Idx 5, if entries 4 and 3 are lower and entry 2 is higher, the rise is 2 and the panel goes
	/// from 5 to 3.
	/// </summary>
	public void CheckIfPassFriend(){
		int myGlobalRank = 0;
		int myFriendRank = 0;
		try{
			CSGlobalData.CompetitionProperty myComProperty = PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Find( obj => (obj != null ? obj.id == PublicHolder.Instance.GlobalData.myId : false) );
			if(myComProperty != null){
				if(myComProperty.Idx > 0){
					for(int i = myComProperty.Idx - 1; i >= 0; i--){ // Check one by one by decreasing
						if((PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[i] != null) 
							&& (PublicHolder.Instance.GlobalData.myBestScore > PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[i].thisWeekHighScore)
							&& (PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[i].id != PublicHolder.Instance.GlobalData.myId)){
							++myGlobalRank;
						} else {
							break;
						}
					}
				}
			}

			// Check friends rank

			CSGlobalData.FriendProperty myFriendProperty = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find( obj => (obj != null ? obj.id == PublicHolder.Instance.GlobalData.myId : false) );
			if(myFriendProperty != null){
				if(myFriendProperty.Idx > 0){
					for(int i = myFriendProperty.Idx - 1; i >= 0; i--){ // Check one by one by decreasing
						if((PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i] != null)
							&& (PublicHolder.Instance.GlobalData.myBestScore > PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i].thisWeekHighScore)
							&& (PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i].id != PublicHolder.Instance.GlobalData.myId)){
							++myFriendRank;
						} else {
							break;
						}
					}
				}
			}

			// Show panel
			if((myGlobalRank > 0 || myFriendRank > 0) && myComProperty != null && myFriendProperty != null){
				GameObject theTempGo = (GameObject)Instantiate(passFriendPrefab);
				theTempGo.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
				theTempGo.transform.localPosition = new Vector3(0f, 0f, 0f);
				theTempGo.transform.localScale = Vector3.one;
				RectTransform tempRt = theTempGo.GetComponent<RectTransform>();
				// Zero offsets stretch the panel to fill the main canvas.
				tempRt.anchoredPosition = Vector3.zero;
				tempRt.offsetMin = Vector2.zero;
				tempRt.offsetMax = Vector2.zero;
				theTempGo.GetComponent<CSPassFriendLogic>().ShowPassFriendAnim(myComProperty.Idx, myComProperty.Idx - myGlobalRank, myFriendProperty.Idx, myFriendProperty.Idx - myFriendRank);
			} else {
				ShowBackMenuBtn();
			}
		}catch(Exception e){
			PublicHolder.Instance.GlobalData.Logger(e.Message);
			ShowBackMenuBtn();
		}
	}

	/// <summary>
	/// Takes the first remaining skill object, plays a reward effect at its position under the same
	/// parent, removes it, and adds bonus score; OpenBtnsToScore calls back here when its tween
	/// ends, so this repeats until the list is empty. Then the black overlay fades to half alpha
	/// and FinalScoreBoardShow runs.
	/// </summary>
	void CheckListOpenBtnsCount(){
		if(_activeSkillObjects.Count > 0 && _activeSkillObjects[0] != null){
			CSAudioControl.singleAudio.PlayAu_NinjaGetSkillball();
			GameObject thermGo = (GameObject)GameObject.Instantiate(skillUnusedRewardPrefab, _activeSkillObjects[0].transform.position, Quaternion.identity);
			thermGo.transform.SetParent(_activeSkillObjects[0].transform.parent);
			thermGo.transform.localScale = Vector3.one;
			_activeSkillObjects[0].gameObject.SetActive(false);
			_activeSkillObjects.RemoveAt(0);
			OpenBtnsToScore();
		} else {
			theBlack.active = true;
			iTween.Stop(theBlack);
			CSAudioControl.singleAudio.PlayBGOver();
			iTween.ColorTo(theBlack, iTween.Hash("a", 0.5f, "time", 0.3f, "oncomplete", "FinalScoreBoardShow", "oncompletetarget", this.gameObject));
		}
	}
	/// <summary>
	/// Counts the shown score up by 10000 over 0.2 s after a 0.1 s delay, through
	/// UpdateScoreDisplay. Score_Other gets the bonus at once, while the text catches up through
	/// the tween.
	/// </summary>
	void OpenBtnsToScore(){
		int iSkillScore = 10000;

		int iCurScore = (int)(Score_Total);
		iTween.ValueTo(this.gameObject, 
		               iTween.Hash(
			"from",  iCurScore, 
			"to",    (iCurScore + iSkillScore), 
			"time",  0.2f,
			"delay", 0.1f,
			"onupdate", "UpdateScoreDisplay", 
			"oncomplete", "CheckListOpenBtnsCount", 
			"oncompletetarget", this.gameObject));
		Score_Other += iSkillScore;
	}
	void UpdateScoreDisplay(int iNewScore){
		scoreText.text = iNewScore.ToString();
	}
	/// <summary>
	/// Destroys any daily mission object and collapses and hides every part of the summary board.
	/// </summary>
	public void FinalScoreBoardHide(){
		if(csBtnManager.theDailyMission != null){
			Destroy(csBtnManager.theDailyMission);
		}

		summaryLeftRoot.Hide();
		summaryRightRoot.Hide();
		((Transform)summaryNextButton).localScale = Vector3.zero;
		SetFinalBoardToInitState();
		summaryRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Parses a separated list of scene indices into iSceneIdx. Any entry that is not an integer
	/// becomes 0, so "3,x,5" gives {3, 0, 5} and an empty string gives {0}.
	/// </summary>
	void ChangeStringToInt(string _str, params char[] _seperator){
		string[] arr = _str.Split(_seperator);
		if(arr == null || arr.Length <= 0){
			iSceneIdx = new int[]{0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 5, 0, 6, 0, 7, 0, 8, 0, 9, 0};
		} else {
			iSceneIdx = new int[arr.Length];
			for(int x = 0; x < arr.Length; x++){
				if(!int.TryParse(arr[x], out iSceneIdx[x])){
					iSceneIdx[x] = 0;
				}
			}
		}
	}

	/// <summary>
	/// Runs 0.6 s after PlayTheGame, once the black fade has finished. It resets the enemy offset,
	/// starts enemy setup and switches the state to GameWillStart.
	/// </summary>
	public void ReStartGame(){
		csEnemy.totalPosAdd = 0f;
		StartIniting();
		PublicHolder.Instance.GlobalData.theGameState = GameState.GameWillStart;
		
		EnableTrailRender();

		// In tutorial mode the player moves freely when the tutorial's name contains "Test" or
		// when the tutorial check returns false.
		if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial){
			if(SelectedTP.Name.Contains("Test") || !PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial()){
				isTutorialNotControl = false;
				isFreeMove = true;
			}
		}
	}

	/// <summary>
	/// Shows the HUD and skill logo and resumes skill collection. The blade is reset when asked, or
	/// whenever an upgrade is still reducing.
	/// </summary>
	void ShowSkillLogoAndScore(bool isSetBladeToNor){
		hudRoot.gameObject.SetActive(true);
		hudTopLeftRoot.gameObject.SetActive(true);
		treasureContainer.Hide();
		PublicHolder.Instance.GlobalData.isPauseCollectSkill = false;
		
		if(isSetBladeToNor || skillUpgrade.isReducing){
			skillUpgrade.SetBladeToNor(true);
		}
	}
	void HideSkillLogoLeft(){
		if(skillUpgrade.isReducing){
			skillUpgrade.SetBladeToNor(true);
		}
		hudTopLeftRoot.gameObject.SetActive(false);
	}

	void StartIniting(){
		csEnemy.StartInitEnemy();
	}

	void EndIniting(){
		csEnemy.EndInitEnemy();
	}

	/// <summary>
	/// Sets the trail width for the selected character, loads the level for the current mode,
	/// resets run data, and fades the black overlay out. ReStartGame is scheduled for 0.6 s, just
	/// after the 0.5 s fade.
	/// </summary>
	public void PlayTheGame(){
		if(PublicHolder.Instance.GlobalData.ninjaHandler.NinjaExists != null && PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName == NinjaName.SteveAoki){
			theSelectedTrailRender.localPosition = new Vector3(0f, 4.46f, 2f);
			((TrailRenderer)theSelectedTrailRender.GetComponent<TrailRenderer>()).startWidth = 10f;
			((TrailRenderer)theSelectedTrailRender.GetComponent<TrailRenderer>()).endWidth = 25f;
		} else {
			((TrailRenderer)theSelectedTrailRender.GetComponent<TrailRenderer>()).startWidth = 2f;
			((TrailRenderer)theSelectedTrailRender.GetComponent<TrailRenderer>()).endWidth = 25f;
		}
		// Init data
		string _strData = string.Empty;
		int questionIdx;
		int _iCurIdx = 0;
		int _iTotalCount = 0;

		switch (PublicHolder.Instance.GlobalData.theGameMode) {
			case GameMode.Normal:
			{
				csEnemy.StartInitUpgradeTool();
				if(!PublicHolder.Instance.GlobalData.isSpeedMode){
					// Test runs step through the levels in order and wrap to 0 at the end. Normal
					// runs pick one at random, and Random.Range with ints never returns its upper
					// bound.
					if(isTesting){
						if(iClassicMode >= CSLevelData.Instance.NormalGameCount){
							iClassicMode = 0;
						}
						_strData = CSLevelData.Instance.GetNormalGame(iClassicMode);
						iClassicMode++;
					} else {
						_iTotalCount = CSLevelData.Instance.NormalGameCount;
						questionIdx = UnityEngine.Random.Range(0, _iTotalCount);
						_strData = CSLevelData.Instance.GetNormalGame(questionIdx);
					}
				} else {
					if(isTesting){
						if(iSpeedMode >= CSLevelData.Instance.SpeedGameCount){
							iSpeedMode = 0;
						}
						_strData = CSLevelData.Instance.GetSpeedGame(iSpeedMode);
						iSpeedMode++;
					} else {
						_iTotalCount = CSLevelData.Instance.SpeedGameCount;
						questionIdx = UnityEngine.Random.Range(0, _iTotalCount);
						_strData = CSLevelData.Instance.GetSpeedGame(questionIdx);
					}
				}
				
				// Level data must have the form "gameData@idx,idx,...". The part before '@' goes
				// to the enemy spawner and the rest becomes scene indices. Without '@', IndexOf
				// returns -1 and Substring throws.
				_iCurIdx = _strData.IndexOf('@');
				csEnemy.SetGame(_strData.Substring(0, _iCurIdx));
				_strData = _strData.Substring(_iCurIdx + 1, _strData.Length - _iCurIdx - 1);
				ChangeStringToInt(_strData, ',');
			}
			break;
		case GameMode.Tutorial:
			{
				if(csTutorialHint == null){
					GameObject go_tut = (GameObject)Instantiate(gameplayTutorialPrefab);
					go_tut.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
					go_tut.transform.localPosition = new Vector3(0f, 0f, 0f);
					go_tut.transform.localScale = Vector3.one;
					RectTransform rt_tut = go_tut.GetComponent<RectTransform>();
					rt_tut.anchoredPosition = Vector3.zero;
					rt_tut.offsetMin = Vector2.zero;
					rt_tut.offsetMax = Vector2.zero;
					csTutorialHint = go_tut.GetComponent<CSTutorialHint>();
				}

				// During a real tutorial that is not a title exam or a Test tutorial, the control
				// mode is forced to 0 and the change is recorded in
				// isChangeOperationModeWhenTutorial.
				if(PublicHolder.Instance.GlobalData.iOperationMode != 0){
					if(PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial() && !PublicHolder.Instance.GlobalData.isTitleExam && !SelectedTP.Name.Contains("Test")){
						isChangeOperationModeWhenTutorial = true;
						PublicHolder.Instance.GlobalData.iOperationMode = 0;
					}
				}
				csEnemy.SetGame(SelectedTP.Game);
			}
			break;
		case GameMode.Battle:
			{
				if(!PublicHolder.Instance.GlobalData.isSpeedMode){
					if(isTesting){
						if(iClassicMode >= CSLevelData.Instance.NormalGameCount){
							iClassicMode = 0;
						}
						_strData = CSLevelData.Instance.GetNormalGame(iClassicMode);
						iClassicMode++;
					} else {
						_iTotalCount = CSLevelData.Instance.NormalGameCount;
						questionIdx = UnityEngine.Random.Range(0, _iTotalCount);
						_strData = CSLevelData.Instance.GetNormalGame(questionIdx);
					}
				} else {
					if(isTesting){
						if(iSpeedMode >= CSLevelData.Instance.SpeedGameCount){
							iSpeedMode = 0;
						}
						_strData = CSLevelData.Instance.GetSpeedGame(iSpeedMode);
						iSpeedMode++;
					} else {
						_iTotalCount = CSLevelData.Instance.SpeedGameCount;
						questionIdx = UnityEngine.Random.Range(0, _iTotalCount);
						_strData = CSLevelData.Instance.GetSpeedGame(questionIdx);
					}
				}
				
				// Same '@' split rule as in Normal mode.
				_iCurIdx = _strData.IndexOf('@');
				csEnemy.SetGame(_strData.Substring(0, _iCurIdx));
				_strData = _strData.Substring(_iCurIdx + 1, _strData.Length - _iCurIdx - 1);
				ChangeStringToInt(_strData, ',');
			}
			break;
		}

        InitialGameData();
		// Only on the first run, the overlay is set to opaque black, and 0.01 s later the friend
		// character is briefly activated.
		if(!isInitFriendNinja){
			theBlack.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 1f);
			isInitFriendNinja = true;
			Invoke("DarkenTheBlack", 0.01f);
		}
		TrMenuBat.gameObject.SetActive(false);

		Invoke("ReStartGame", 0.6f);
		iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.5f, "oncomplete", "DisableTheBlack", "oncompletetarget", this.gameObject));

		PublicHolder.Instance.GlobalData.GetAllCharacterList();
	}
	/// <summary>
	/// Activating and then deactivating in the same call runs the friend character's enable and
	/// disable callbacks without leaving it visible.
	/// </summary>
	void DarkenTheBlack(){
		TrFriendNinja.gameObject.SetActive(true);
		TrFriendNinja.gameObject.SetActive(false);
	}

	/// <summary>
	/// Marks that a scroll is held, records whether it is the fire kind, and plays animation 1 for
	/// fire and 0 otherwise.
	/// </summary>
	void GenerateScroll(bool _isfireRoll){
		isHaveRoll = true;
		isHaveFireRoll = _isfireRoll;
		PSToiletPaper.transform.localScale = UnityEngine.Vector3.one;
		PSToiletPaper.DoAnim((_isfireRoll ? 1 : 0));
	}

	/// <summary>
	/// Shows the scroll with animation 1 only when index is 0 and _skin is at least 1; every other
	/// case hides it by scaling to zero.
	/// </summary>
	void ChangeXiaoHeiFireScoll(int index, int _skin){
		if(index == 0){
			if(_skin >= 1){
                PSToiletPaper.transform.localScale = UnityEngine.Vector3.one;
                PSToiletPaper.DoAnim(1);
			} else {
                PSToiletPaper.transform.localScale = UnityEngine.Vector3.zero;
			}
		} else {
            PSToiletPaper.transform.localScale = UnityEngine.Vector3.zero;
		}
	}
}
