/*
 * Runs the ninja title screen: Start fills the name, rank, bonus percentages, fame bar, current
 * and next title art from PublicHolder's global title data, and ShowTitle decides whether the exam
 * button offers a paid or a free attempt. The exam button goes through ClickTitleExam, which
 * checks the coin or jade balance, then either waits for a reconnect through NetStatusChangedEvent
 * or goes straight to OnClickTitleExam. OnClickTitleExam sends TakeTitleExam, and OnTakeTitleExam
 * acts on the first result row the server returns. titleIndex and isPlayAudio carry state from the
 * click to that callback. Closing restores whichever menu is active and destroys the screen, and
 * OnDestroy detaches both network handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

using ClientProvider;

public class CSNinjaTitle : MonoBehaviour
{
	[Header("uGUI Port Variables")]

	//Title
	public UnityEngine.UI.Text ninjaNameText;
	public UnityEngine.UI.RawImage ninjaHeadLogoImage;
	public uGUISpriteLibrary ninjaTitleLibrary;

	//Initiate Title Exam
	public Transform initiateChallengeButton;
	public NotificationControl initiateChallengeNotification;

	//Price
	public DynamicSpriteText challengeCost;
	public UnityEngine.UI.Text challengeCostDescription;

	//Currency Type
	public UnityEngine.UI.Text challengeFreeLabel;
	public UnityEngine.UI.Image challengeCurrencyImage;
	public uGUISpriteLibrary currencyLibrary;

	//Initiate Button Containers
	public Transform challengePaidContainer;
	public Transform challengeFreeContainer;

	//Ninja Title
	public DynamicSpriteText ninjaRank;
	public UnityEngine.UI.Text scoreBonusText;
	public UnityEngine.UI.Text silverBonusText;

	//Fame Progress Bar
	public ProgressBar fameProgressBar;

	//Current Title/Requirement Description
	public UnityEngine.UI.Image currentTitle;
	public Transform currentTitleRequirementsContainer;

	//Next Title/Requirement Description
	public UnityEngine.UI.Image nextTitle;
	public UnityEngine.UI.Text nextTitleDescription;
	public UnityEngine.UI.Text nextTitleInfo;
	public Transform tapForMoreInfo;
	public UnityEngine.UI.Text trainInTheDojoLabel;

	//Other Variables
	[Header("Other Variables")]
	public GameObject ObjNextTitle;
	/// <summary>
	/// Indexed by the integer value of the current title; Start clamps an index past the end to the
	/// last prefab.
	/// </summary>
	public GameObject[] titleAbilityDescriptionPrefabs = new GameObject[0];
	
	public Transform TrBottem;
	
	/// <summary>
	/// Maximum of the fame bar, stored by ShowProgress and read by UpdatePerformDisplay, so
	/// ShowProgress must run first.
	/// </summary>
	float _fixedProgress;
	/// <summary>
	/// Set to 1 to 4 by ClickTitleExam from the current title; it is sent with the exam request and
	/// picks the message for a -2 reply. A title outside the four cases leaves the previous value
	/// in place.
	/// </summary>
	byte titleIndex;

	/// <summary>
	/// Set only when a paid attempt passes its balance check; OnTakeTitleExam reads it on success
	/// to play the currency sound.
	/// </summary>
	bool isPlayAudio;
	
	void Start()
	{
		// Pushes the close handler onto the back-button stack; ClickCloseNinjaTitle pops it with
		// RemoveLastEvent.
		AndroidBackButtonHandler.Instance.AddEvent (ClickCloseNinjaTitle);

		// The profile texture replaces the head image only for these two values of mySnType, and
		// only when both the image and the texture exist.
		if (PublicHolder.Instance.GlobalData.mySnType == 1 || PublicHolder.Instance.GlobalData.mySnType == 2) {
			if (ninjaHeadLogoImage != null && PublishChannelHandler.Singleton.PlayerInfo.ProfileTex != null) {
				ninjaHeadLogoImage.texture = PublishChannelHandler.Singleton.PlayerInfo.ProfileTex;
			}
		}

		// Cleared on open; only a successful exam reply in OnTakeTitleExam sets it back to true.
		PublicHolder.Instance.GlobalData.isTitleExam = false;
		CSNinja.singleNinja.HideBlack(0.2f);

		//Title
		ninjaNameText.text = PublicHolder.Instance.GlobalData.myNickName;
		ninjaRank.SetText (PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex.ToString ());

		//Current Title Description
		int titleAbilityDescriptionPrefabIndex = (int) PublicHolder.Instance.GlobalData.Title.Title;

		// Clamp example: with 6 prefabs and a title value of 7, the index becomes 5.
		if (titleAbilityDescriptionPrefabIndex >= titleAbilityDescriptionPrefabs.Length) {
			titleAbilityDescriptionPrefabIndex = titleAbilityDescriptionPrefabs.Length - 1;
		}

		GameObject currentTitleRequirementContainer = Object.Instantiate (titleAbilityDescriptionPrefabs [titleAbilityDescriptionPrefabIndex]) as GameObject;
		// After parenting, zero position, unit scale and zero offsets put the instance's edges on
		// its anchors inside the container.
		currentTitleRequirementContainer.transform.SetParent(this.currentTitleRequirementsContainer.transform);
		currentTitleRequirementContainer.transform.localPosition = new Vector2(0f, 0f);
		currentTitleRequirementContainer.transform.localScale = Vector3.one;

		RectTransform currentTitleRequirementContainerRectTransform = currentTitleRequirementContainer.GetComponent<RectTransform> ();
		currentTitleRequirementContainerRectTransform.anchoredPosition = Vector3.zero;
		currentTitleRequirementContainerRectTransform.offsetMin = Vector2.zero;
		currentTitleRequirementContainerRectTransform.offsetMax = Vector2.zero;

		//Fame Progress Bar
		float curProgress = PublicHolder.Instance.GlobalData.Title.LevelFameLeft;
		// The fame gap between two levels is the bar's maximum, and the fame left is its current
		// value.
		float fixedProgress = PublicHolder.Instance.GlobalData.Title.FameGapBetween2Level;
		ShowProgress(curProgress, fixedProgress);

		//Title Graphic
		ShowTitle ();
	}

	public void ShowProgress (float curProgress, float fixedProgress)
	{
		// A zero maximum is replaced by 10, so the bar never gets a zero range.
		if (fixedProgress == 0f) {
			fixedProgress = 10f;
		}

		// Clamps the current value to the maximum: 15 against a maximum of 10 is shown as 10.
		if (curProgress > fixedProgress) {
			curProgress = fixedProgress;
		}
		
		// The same level percentage is shown for both the score and the silver bonus.
		byte levelAddPercent = PublicHolder.Instance.GlobalData.Title.GetLevelAdd ();

		scoreBonusText.text = "+" + levelAddPercent.ToString () + "%";
		silverBonusText.text = "+" + levelAddPercent.ToString () + "%";

		_fixedProgress = fixedProgress;

		UpdatePerformDisplay (curProgress);
	}
	
	void ShowTitle ()
	{
		print (" show title " + PublicHolder.Instance.GlobalData.Title.Title);

		//Update current title description
		currentTitle.sprite = ninjaTitleLibrary.GetSpriteByID (((int)PublicHolder.Instance.GlobalData.Title.Title).ToString ());

		nextTitleDescription.text = PublicHolder.Instance.GlobalData.Title.GetNextTitleDesAndLevel();

		// The next title is hidden with a zero scale rather than deactivated, so the object stays
		// active.
		if (PublicHolder.Instance.GlobalData.Title.IsMaxTitle) {
			nextTitle.transform.localScale = Vector3.zero;
		} else {
			nextTitle.transform.localScale = Vector3.one;
			nextTitle.sprite = ninjaTitleLibrary.GetSpriteByID (((int)PublicHolder.Instance.GlobalData.Title.NextTitle).ToString ());
		}

		if (PublicHolder.Instance.GlobalData.Title.IsMaxTitle) {
			tapForMoreInfo.gameObject.SetActive (false);
		}


		// Picks the tutorial entry for the exam. With TutorialCount 5, XiaRen gives 6,
		// ZhongRenZhen 7, ShangeRenZhen 8 and any other title 5. An index out of range falls back
		// to TutorialCount.
		if (PublicHolder.Instance.GlobalData.Title.HasTitleExam()) {
			PublicHolder.Instance.GlobalData.Tutorial.InitTutorialSystem ();

			int levelTutorialPickIndex = 0;
			switch (PublicHolder.Instance.GlobalData.Title.Title) {
			case TitleName.XiaRen:
				levelTutorialPickIndex = PublicHolder.Instance.GlobalData.Tutorial.TutorialCount + 1;
				break;
			case TitleName.ZhongRenZhen:
				levelTutorialPickIndex = PublicHolder.Instance.GlobalData.Tutorial.TutorialCount + 2;
				break;
			case TitleName.ShangeRenZhen:
				levelTutorialPickIndex = PublicHolder.Instance.GlobalData.Tutorial.TutorialCount + 3;
				break;
			default:
				levelTutorialPickIndex = PublicHolder.Instance.GlobalData.Tutorial.TutorialCount;
				break;
			}

			if (levelTutorialPickIndex < 0 || levelTutorialPickIndex >= PublicHolder.Instance.GlobalData.Tutorial.ListOfTutorials.Count) {
				levelTutorialPickIndex = PublicHolder.Instance.GlobalData.Tutorial.TutorialCount;
			}

			// SelectedTP is shared: ClickTitleExam, OnClickTitleExam and OnTakeTitleExam all read
			// its State.
			CSNinja.singleNinja.SelectedTP = PublicHolder.Instance.GlobalData.Tutorial.ListOfTutorials [levelTutorialPickIndex];

			initiateChallengeButton.gameObject.SetActive (true);
			trainInTheDojoLabel.gameObject.SetActive (true);

			// The notification badge is set to 1 whenever an exam is available.
			initiateChallengeNotification.SetNotificationCount (1);

			// The paid container shows only when the selected tutorial is NotPassed and the title
			// is not RenSheng. The costs here (100 coins, 1000 coins, 20 jade) are the same
			// thresholds ClickTitleExam checks; every other case shows the free container.
			if (CSNinja.singleNinja.SelectedTP.State == TutorialState.NotPassed && PublicHolder.Instance.GlobalData.Title.Title != TitleName.RenSheng) {

				challengePaidContainer.gameObject.SetActive (true);

				challengeCostDescription.text = PublicHolder.Instance.GlobalData.Title.GetTitleExamName (true);

				switch (PublicHolder.Instance.GlobalData.Title.Title) {
				case TitleName.XiaRen:
					challengeCurrencyImage.sprite = currencyLibrary.GetSpriteByID ("coin");
					challengeCost.SetText ("100");
					break;
				case TitleName.ZhongRenZhen:
					challengeCurrencyImage.sprite = currencyLibrary.GetSpriteByID ("coin");
					challengeCost.SetText ("1000");
					break;
				case TitleName.ShangeRenZhen:
					challengeCurrencyImage.sprite = currencyLibrary.GetSpriteByID ("jade");
					challengeCost.SetText ("20");
					break;
				}
			} else {
				challengeFreeContainer.gameObject.SetActive (true);
				challengeFreeLabel.text = PublicHolder.Instance.GlobalData.Title.GetTitleExamName (true);
			}
		} else {
			initiateChallengeButton.gameObject.SetActive (false);
			trainInTheDojoLabel.gameObject.SetActive (false);
		}

		nextTitleInfo.text = PublicHolder.Instance.GlobalData.Title.GetNextUnlockDes ();
	}

	/// <summary>
	/// Reads _fixedProgress, so it gives a correct bar only after ShowProgress has stored it.
	/// </summary>
	void UpdatePerformDisplay (float newScore)
	{
		fameProgressBar.SetProgress (newScore, _fixedProgress, null);
	}

	/// <summary>
	/// Closes the screen. The back-button entry is popped only while buttons are working. The
	/// branches below run in order and the first match wins: summary open, dojo panel shown, battle
	/// mode, mount container active, ban UI active, or else the main menu. Every branch ends by
	/// destroying this object.
	/// </summary>
	public void ClickCloseNinjaTitle ()
	{	
		if (!(CSBtnManager.singleBtnManager.isBtnNotWork)) {
			AndroidBackButtonHandler.Instance.RemoveLastEvent ();
		}

		// When the summary is showing, the screen is destroyed without restoring any menu, and the
		// play button container is not shown.
		if (CSNinja.singleNinja.summaryRoot.gameObject.activeInHierarchy) {
			Destroy (gameObject);
			return;
		}

		CSBtnManager.singleBtnManager.playButtonContainer.Show (0.5f);

		if (CSBtnManager.singleBtnManager.theSchool.GetComponent<DojoUIController>().panelTweener.Shown)
		{
			CSBtnManager.singleBtnManager.theSchool.GetComponent<DojoUIController>().ShowSchool();
			Destroy (gameObject);
			return;
		}
		else if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
		{
			CSBtnManager.singleBtnManager.menuRoot.gameObject.SetActive (true);
		}
		else if (CSBtnManager.singleBtnManager.theObjDragon != null && CSBtnManager.singleBtnManager.theObjDragon.GetComponent<MountUIController>().activeContainer.activeSelf)
		{
			MountUIController mountController = CSBtnManager.singleBtnManager.theObjDragon.GetComponent<MountUIController>();
			CSBtnManager.singleBtnManager.ShowTopMenu (true);
			// The mount's fly animation is started only if nothing is already playing on the
			// dragon.
			if (!CSNinja.singleNinja.DragonAnim.GetComponent<Animation> ().isPlaying) {
				CSNinja.singleNinja.DragonAnim.GetComponent<Animation> ().Play ("fly");
			}
		}
		else if (BanUIController.Instance.IsActive)
		{
			CSBtnManager.singleBtnManager.ShowTopMenu (true);
		}
		else
		{
			CSNinja.singleNinja.NinjaAtMenu ();
			CSBtnManager.singleBtnManager.ShowMenu1 (false);
		}
		Destroy (gameObject);
	}

	/// <summary>
	/// At the highest title this only shows the next-title info text in a dialog. Otherwise it
	/// opens the next-title panel under menuRoot, stretched to its anchors, and logs analytics.
	/// </summary>
	public void ClickCheckNextTitle ()
	{
		if (PublicHolder.Instance.GlobalData.Title.IsMaxTitle) {
			CSReceiveRewardDialog.Instance.ShowReceivedWord(nextTitleInfo.text);

			return;
		}
		
		GameObject objNextTitle = Instantiate (ObjNextTitle) as GameObject;
		
		objNextTitle.transform.SetParent(CSBtnManager.singleBtnManager.menuRoot.transform);
		objNextTitle.transform.localPosition = new Vector2(0f, 0f);
		objNextTitle.transform.localScale = Vector3.one;
		
		RectTransform nextTitleRectTransform = objNextTitle.GetComponent<RectTransform>();
		nextTitleRectTransform.anchoredPosition = Vector3.zero;
		nextTitleRectTransform.offsetMin = Vector2.zero;
		nextTitleRectTransform.offsetMax = Vector2.zero;

		Dictionary<string, string> parameters = new Dictionary<string, string>
		{
			{ "event", "ui" },
			{ "event_type", "interaction" },
			{ "event_subtype", "open" },
			{ "ui_screen", "title_info" }
		};

		// The event name is built from the subtype and becomes "ui.interaction.open".
		SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + parameters["event_subtype"], parameters);

		Appsee.StartScreen("title_info");
	}
	
	/// <summary>
	/// Maps the title to titleIndex 1 to 4. CurrentTitleExamIndex then matches the entry ShowTitle
	/// picked: with TutorialCount 5, XiaRen gives 2 + 5 - 1 = 6, and RenSheng gives 5.
	/// </summary>
	public void ClickTitleExam()
	{
		switch (PublicHolder.Instance.GlobalData.Title.Title) 
		{
		case TitleName.RenSheng:
			titleIndex = 1;
			break;
		case TitleName.XiaRen:
			titleIndex = 2;
			break;
		case TitleName.ZhongRenZhen: 
			titleIndex = 3;
			break;
		case TitleName.ShangeRenZhen:
			titleIndex = 4;
			break;
		}
		
		PublicHolder.Instance.GlobalData.CurrentTitleExamIndex = titleIndex + PublicHolder.Instance.GlobalData.Tutorial.TutorialCount - 1;

		// The balance checks run only for a NotPassed tutorial, the paid case. Too few coins opens
		// the coin shop with 1 and too little jade opens it with 0, and the method returns before
		// any navigation. No balance is deducted here; the server reply resets the bank.
		if(CSNinja.singleNinja.SelectedTP.State == TutorialState.NotPassed)
		{
			switch(titleIndex)
			{
			case 2:	
				if(PublicHolder.Instance.GlobalData.Bank.Coins < 100)
				{
					CSBtnManager.singleBtnManager.ShowBuyCoin(1);
					return;
				}
				else
				{
					isPlayAudio = true;
				}
				break;
			case 3:
				if(PublicHolder.Instance.GlobalData.Bank.Coins < 1000)
				{
					CSBtnManager.singleBtnManager.ShowBuyCoin(1);
					return;
				}
				else
				{
					isPlayAudio = true;
				}
				break;
			case 4:
				if(PublicHolder.Instance.GlobalData.Bank.Jades < 20)
				{
					CSBtnManager.singleBtnManager.ShowBuyCoin(0);
					return;
				}
				else
				{
					isPlayAudio = true;
				}
				break;
			}
		}
		
		CSNinja.singleNinja.NinjaAtMenu();
		if(CSBtnManager.singleBtnManager.menuLeaderboardContainer != null)
		{
			CSBtnManager.singleBtnManager.menuLeaderboardContainer.Hide(0.5f);
		}
		
		// Removing the handler before adding it keeps it subscribed only once if the button is
		// pressed again while offline.
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
			// no network, show waitcircle and waiting for connection
			// after connected, on callback, show choose
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickTitleExam;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickTitleExam;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else {
			// network connected, show choose
			
			OnClickTitleExam(true);
		}
	}
	
	/// <summary>
	/// Hides the wait circle and detaches itself, so one reconnect triggers a single attempt. On
	/// failure nothing more happens and the player stays on the menu.
	/// </summary>
	void OnClickTitleExam(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickTitleExam;
		
		if(isSuccess)
		{
			// A tutorial in state None is unlocked before the request is sent.
			if(CSNinja.singleNinja.SelectedTP.State == TutorialState.None)
			{
				PublicHolder.Instance.GlobalData.Title.UnlockTitleExam();
			}
			
			// The reply handler is subscribed once in the same remove-then-add way, and it
			// detaches itself in OnTakeTitleExam.
			PublicHolder.Instance.NetworkCallback.Callback_TakeTitleExam_Event -= OnTakeTitleExam;
			PublicHolder.Instance.NetworkCallback.Callback_TakeTitleExam_Event += OnTakeTitleExam;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.client.TakeTitleExam (PublicHolder.Instance.GlobalData.myId, this.titleIndex, true);
		}
		
	}
	
	/// <summary>
	/// Reads the error code from the first cell of the first row. A code that cannot be parsed
	/// becomes 1, which matches no case, so it is ignored. Only code 0 starts the exam and destroys
	/// the screen.
	/// </summary>
	void OnTakeTitleExam(bool isSuccess, DataFormat.Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_TakeTitleExam_Event -= OnTakeTitleExam;
		if(isSuccess && tab != null && tab.Value.Count > 0)
		{
			int errId;
			
			if(!int.TryParse(tab.Value[0][0], out errId))
			{
				errId = 1;
			}
			
			switch(errId)
			{
			case 0:
				
				if(isPlayAudio)
				{
					CSAudioControl.singleAudio.PlayAu_UseCoinJade();
				}
				
				// The bank is reset from columns 2 and 1 of the reply row, so the server's
				// balances replace the local ones after the charge.
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1]);
				PublicHolder.Instance.GlobalData.theGameMode = GameMode.Tutorial;
				PublicHolder.Instance.GlobalData.isTitleExam = true;
				
				if(CSNinja.singleNinja.SelectedTP.State == TutorialState.None)
				{
					CSNinja.singleNinja.SelectedTP.State = TutorialState.NotPassed;
				}
				
				// Resets the static tutorial control flags before ClickPlayBtn starts the run in
				// Tutorial mode.
				CSNinja.isTutorialNotControl = false;
				CSNinja.isFreeMove = true;
				CSNinja.iTryTutorialNum = 0;
				
				if(!CSBtnManager.singleBtnManager.menuRoot.gameObject.activeInHierarchy)
				{
					CSNinja.singleNinja.NinjaAtMenu();
				}
				
				CSNinja.singleNinja.csBtnManager.ClickPlayBtn();

				// The event name ends with the value that IDToEnglishDatabase.titles gives for the
				// next title's integer id.
				string nextTitleName = PublicHolder.Instance.GlobalData.Title.NextTitle.ToString ();
				IDToEnglishDatabase.titles.TryGetValue ((int)PublicHolder.Instance.GlobalData.Title.NextTitle, out nextTitleName);

				Dictionary<string, string> parameters = new Dictionary<string, string>
				{
					{ "event", "gameplay" },
					{ "event_type", "title_test_start" },
					{ "event_subtype", nextTitleName },
					{ "player_rank", AnalyticsEventVariables.player_level + "" }
				};

				SwrveComponent.Instance.SDK.NamedEvent("gameplay.title_test_start." + nextTitleName, parameters);

				// Destroying the screen runs OnDestroy, which detaches the handlers and calls
				// ClickTimeLimitGift.
				Destroy (gameObject);
				
				break;
			case -1:
				
				CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinjaTitle[0]);

				SwrveGameMetricCalculator.Instance.LogErrorEvent("invalid_challenge", "take_title_exam", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());

				break;
			case -2:
				
				// Message by titleIndex: 2 or 3 show word 1, 4 shows word 2, any other shows word
				// 3. The bank is then reset from the reply the same way as on success.
				switch(this.titleIndex)
				{
				case 2:
				case 3:
					CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinjaTitle[1]);
					break;
				case 4:
					CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinjaTitle[2]);
					break;
				default:
					CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinjaTitle[3]);
					break;
				}
				
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1]);
				break;
				
			case -3:
				
				CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinjaTitle[4]);
				
				// The title id and level come from columns 1 and 2, and each falls back to 0 when
				// it cannot be parsed, before the local title system is overwritten.
				uint titleId = 0;
				if(!uint.TryParse(tab.Value[0][1], out titleId))
				{
					titleId = 0;
				}
				
				byte titleLv = 0;
				if(!byte.TryParse(tab.Value[0][2], out titleLv))
				{
					titleLv = 0;
				}
				
				PublicHolder.Instance.GlobalData.Title.CoverTitleSystem(titleId,titleLv);
				
				
				break;
				
			}
			
		}
		
	}
	
	/// <summary>
	/// Detaches both network handlers so a late reply cannot reach the destroyed component, and
	/// calls ClickTimeLimitGift on every destruction.
	/// </summary>
	void OnDestroy()
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickTitleExam;
		PublicHolder.Instance.NetworkCallback.Callback_TakeTitleExam_Event -= OnTakeTitleExam;
		CSNinja.singleNinja.ClickTimeLimitGift();
	}
}
