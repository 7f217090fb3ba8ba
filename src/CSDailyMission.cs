/*
 * Drives the daily task and events panel: it lays out the current daily mission from shared global
 * data, claims its reward from the server and builds the events list. Server calls follow one
 * pattern. If the heartbeat fails, a network-status handler is subscribed and the connection is
 * requested; once it is back, a reply handler is subscribed and the request is sent. Each handler
 * unsubscribes itself when it runs, and OnDestroy removes any that are left. Layout is switched
 * mostly by setting localScale to zero or one and by moving containers off-screen. The same layout
 * routine serves both the menu view and the game-over summary view.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class CSDailyMission : MonoBehaviour
{
	[Header("uGUI Port Variables")]
	public Transform exitButton;
	public Transform taskCompleteContainer;
	public Transform emergencyTaskRewardButton;
	public Transform taskContainer;
	public Transform emergencyTaskContainer;
    public Transform normalTreasureContainer;
    public UnityEngine.UI.Text taskTitle01;
	public UnityEngine.UI.Text taskTitle02;
	public NotificationControl tasksNotification;
	public NotificationControl eventNotification;
	public UnityEngine.UI.Text updatingText;
	public UnityEngine.UI.Text noTasksText;
	public UnityEngine.UI.Text dailyTipText;
	public UnityEngine.UI.Text goalRefreshText;
	public UnityEngine.UI.Text taskDescription;
	public ProgressBar taskProgress;
	public Transform allTasksCompleteContainer;
	public Transform taskDetailsContainer;
	public Transform rewardsContainer;
    public Transform grayedRewardContainer;
    public Transform normalRewardContainer;
	public Transform normalRewardButton;
	public Transform emergencyRewardContainer;
	public Transform normalBoxContainer;
	public Transform emergencyFinishedContainer;
	public UnityEngine.UI.Image normalRewardPreviewImage;
    public UnityEngine.UI.Image emergencyRewardPreviewImage;
	public UnityEngine.UI.Text acceptReward;
	public UnityEngine.UI.Text taskState;
	public UnityEngine.UI.Text normalFameCount;
	public UnityEngine.UI.Text normalRewardCount;
	public UnityEngine.UI.Text emergencyDescription;
	public UnityEngine.UI.Text emergencyTimeLeft;
	public UnityEngine.UI.Text emergencyFameCount;
	public UnityEngine.UI.Text emergencyRewardCount;
    public UnityEngine.UI.Text normalTreasureFameCount;
    public UnityEngine.UI.Text normalTreasureRewardCount;
    public DynamicImage normalTreasureImage;
    public Transform blackOverlay;
		
	public EventScrollList eventList;
    /// <summary>
    /// Localized task-state labels. Index 0 is shown while a mission is in progress or cannot be
    /// collected here, and index 1 when its reward is ready to collect.
    /// </summary>
    public AutoLocalizedString[] missionStrings = new AutoLocalizedString[] { };
	public AutoLocalizedString notEnoughFeathers = new AutoLocalizedString();

    /// <summary>
    /// Parallel arrays indexed by tab: 0 is the tasks tab and 1 is the events tab. ShowEnableBtn
    /// walks tabButtonsEnabled's length, so the other two arrays must be at least as long.
    /// </summary>
    public Transform[] tabButtonsEnabled = new Transform[] { };
    public Transform[] tabButtonsDisabled = new Transform[] { };
    public Transform[] tabPanelContainers = new Transform[] { };

    /// <summary>
    /// Selects tab _idx and first refreshes both notification badges. The selected tab's enabled
    /// button is shown at scale 1, every other tab shows its disabled button, and only the matching
    /// panel container is active.
    /// </summary>
    private void ShowEnableBtn(int _idx)
    {
        tasksNotification.SetNotificationCount(PublicHolder.Instance.GlobalData.GetMissionNum());
        eventNotification.SetNotificationCount(PublicHolder.Instance.GlobalData.GetActivityNum());

        for (int i = 0; i < tabButtonsEnabled.Length; i++)
        {            
            tabButtonsEnabled[i].localScale = Vector3.one * (i == _idx ? 1 : 0);

            tabButtonsDisabled[i].localScale = Vector3.one * (i != _idx ? 1 : 0);
            tabPanelContainers[i].gameObject.SetActive(i == _idx);
        }

        // Tab 0 reports an "open" interaction for the tasks screen; any other index reports the
        // events screen. The event name is built from the payload, giving "ui.interaction.open".
        if (_idx == 0)
        {
            //Swrve Event
            Dictionary<string, string> payload = new Dictionary<string, string> { { "event", "ui" }, { "event_type", "interaction" }, { "event_subtype", "open" }, { "ui_screen", "player_tasks" } };
            SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + payload["event_subtype"], payload);
            Appsee.StartScreen("player_tasks");
        }
        else
        {
            //Swrve Event
            Dictionary<string, string> payload = new Dictionary<string, string> { { "event", "ui" }, { "event_type", "interaction" }, { "event_subtype", "open" }, { "ui_screen", "player_events" } };
            SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + payload["event_subtype"], payload);
            Appsee.StartScreen("player_events");
        }
    }

	[Header("Other Variables")]
	[Header("WIP Variables")]
    public Transform TrPosUp;
	public Transform TrPosDown;
	public Transform TrEmergencyRewardPoint;
	public GameObject ParMissionComplete;
    string _goalRefreshString = string.Empty;

	public Shader NotColor;

	/// <summary>
	/// Set when the emergency reward's finished state is shown, either after the slide tween
	/// completes or through OnNormalReward.
	/// </summary>
	public bool isMissionReward;
    public bool isTimeOver;
    GameObject theReward;
    /// <summary>
    /// Allows the time-over refetch in Update to happen once. It is set true only in Start and
    /// cleared when the refetch is scheduled, so it fires at most once per instance.
    /// </summary>
    bool isUpdateEmergencyFromServer;
    /// <summary>
    /// When true, the next FinalShowMissionAndActivity opens the tasks tab instead of the events
    /// tab, and then clears the flag.
    /// </summary>
    bool isForceShowDailyMission;
    /// <summary>
    /// Set only by ShowInGameOver and never reset here. While it is true, a ready reward is shown
    /// grayed instead of collectable, and the treasure popup is offset.
    /// </summary>
    bool isShowInGameOver;
    /// <summary>
    /// Records a title or fame level-up from a reward claim. The level-up sequence is deferred
    /// until the normal treasure popup closes, or run at once for emergency missions.
    /// </summary>
    bool isLevelUp;

	/// <summary>
	/// Registers the close action with the back-button stack, which ClickCloseDailyMission later
	/// pops. It also arms the one-time emergency refetch and refreshes the badges after half a
	/// second.
	/// </summary>
	void Start()
    {
        AndroidBackButtonHandler.Instance.AddEvent(ClickCloseDailyMission);
        isForceShowDailyMission = false;
        isUpdateEmergencyFromServer = true;
        _goalRefreshString = goalRefreshText.text;
        StartCoroutine(UpdateNotifications(0.5f));
	}

    IEnumerator UpdateNotifications(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        tasksNotification.SetNotificationCount(PublicHolder.Instance.GlobalData.GetMissionNum());
        eventNotification.SetNotificationCount(PublicHolder.Instance.GlobalData.GetActivityNum());
    }


	/// <summary>
	/// The reset countdown is the time left until local midnight: one day minus the current time of
	/// day. For example, at 21:30:15 this gives 2:29:45, and hours are not zero-padded. At exactly
	/// midnight the TimeSpan is a full day, so Hours reads 0.
	/// </summary>
	void Update()
    {
        TimeSpan ts = new TimeSpan(1, 0, 0, 0) - System.DateTime.Now.TimeOfDay;
        goalRefreshText.text = Language.Get("MENUS_DAILYMISSION_RESET", "Game.unity") + " " + ts.Hours.ToString("D") + ":"
        + ts.Minutes.ToString("D2") + ":"
        + ts.Seconds.ToString("D2");

        // The emergency timer is polled every 20th frame instead of every frame.
        if (Time.frameCount % 20 == 0)
        {
            CSGlobalData.DailyUnit theCurrentDailyMission = PublicHolder.Instance.GlobalData.CurrentDailyMission;
            if (theCurrentDailyMission.IsEmergency)
            {
                string _timeLeft = PublicHolder.Instance.GlobalData.CurrentDailyMission.GetTimeLeft();
                emergencyTimeLeft.text = _timeLeft;

                // GetTimeLeft reports expiry with the literal "TIME OVER", so this comparison
                // depends on that exact string.
                if (_timeLeft == "TIME OVER")
                {
                    _timeLeft = string.Empty;
                    emergencyTimeLeft.text = string.Empty;
                    // If more missions remain today, this refetch is allowed once, and the player
                    // is in the shop state, then a new mission is fetched after 3 seconds. The
                    // force flag makes the refreshed view open on the tasks tab. Invoke finds the
                    // method by name, so renaming CheckIfNewDailyMission breaks this call.
                    if (theCurrentDailyMission.MissionIndex < theCurrentDailyMission.MaxDailyNum && isUpdateEmergencyFromServer
                        && PublicHolder.Instance.GlobalData.theGameState == GameState.SHOP)
                    {
                        print("This is happening - CHANCE");
                        isForceShowDailyMission = true;
                        Invoke("CheckIfNewDailyMission", 3f);
                        emergencyTimeLeft.text = "TIME OVER";
                        isUpdateEmergencyFromServer = false;
                    }
                    else if (theCurrentDailyMission.MissionIndex == theCurrentDailyMission.MaxDailyNum)
                    {
                        taskContainer.localScale = Vector3.one;
                        taskContainer.localPosition = Vector3.zero;
                        emergencyTaskContainer.localPosition = new Vector3(2000f, 0f, emergencyTaskContainer.localPosition.z);

                        allTasksCompleteContainer.localScale = Vector3.one;
                        taskDetailsContainer.localScale = Vector3.zero;
                        rewardsContainer.localScale = Vector3.zero;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Entry point for opening the panel, which unlocks the buttons first. The reload flag is
    /// cleared before fetching, and a MissionIndex of zero or less means no mission is loaded yet.
    /// Both cases go through the server before anything is shown.
    /// </summary>
    public void ShowMissionAndActivity()
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        if ( PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer || PublicHolder.Instance.GlobalData.CurrentDailyMission.MissionIndex <= 0 )
        {
            PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = false;
            CheckIfNewDailyMission();
        }
        else
        {
            FinalShowMissionAndActivity();
        }
    }

    private void FinalShowMissionAndActivity()
    {
        // The title is built from the shared word table. Entry 0 is used once all missions are
        // complete. Otherwise entry 1 is followed by "index/max)", so mission 3 of 10 gives entry
        // 1 + "3/10)".
        CSGlobalData.DailyUnit theCurrentDailyMission = PublicHolder.Instance.GlobalData.CurrentDailyMission;
        if (theCurrentDailyMission.HasCompleteMission)
        {
            taskTitle01.text = PublicHolder.Instance.WordsInNinja.StrWordsInDailyMission[0];
            taskTitle02.text = PublicHolder.Instance.WordsInNinja.StrWordsInDailyMission[0];
        }
        else
        {
			taskTitle01.text = PublicHolder.Instance.WordsInNinja.StrWordsInDailyMission[1] + theCurrentDailyMission.MissionIndex.ToString() + "/" + theCurrentDailyMission.MaxDailyNum.ToString() + ")";
            taskTitle02.text = PublicHolder.Instance.WordsInNinja.StrWordsInDailyMission[1] + theCurrentDailyMission.MissionIndex.ToString() + "/" + theCurrentDailyMission.MaxDailyNum.ToString() + ")";
        }

        // The events tab opens first when there are activities or the day's missions are all done,
        // unless Update forced the tasks tab. The force flag is consumed only on the tasks branch.
        if (!isForceShowDailyMission && (PublicHolder.Instance.GlobalData.GetActivityNum() > 0 || PublicHolder.Instance.GlobalData.CurrentDailyMission.HasCompleteMission))
        {
            ClickActivity();
        }
        else
        {
            isForceShowDailyMission = false;
            ShowInMenu();
        }
    }



    /// <summary>
    /// Resets the three reward-related transforms to x 0, undoing the offsets that ShowInGameOver
    /// applies, and redraws the mission. A pending "events" routing destination is consumed once by
    /// switching to the events tab. ClickActivity ignores that switch while buttons are locked.
    /// </summary>
    public void ShowInMenu()
    {
        ShowEnableBtn(0);
        exitButton.localScale = Vector3.one;
        TrEmergencyRewardPoint.localPosition = new Vector3(0f, TrEmergencyRewardPoint.localPosition.y, TrEmergencyRewardPoint.localPosition.z);
        emergencyTaskRewardButton.localPosition = new Vector3(0f, emergencyTaskRewardButton.localPosition.y, emergencyTaskRewardButton.localPosition.z);
        taskCompleteContainer.localPosition = new Vector3(0f, taskCompleteContainer.localPosition.y, taskCompleteContainer.localPosition.z);

        UpdateDailyMission();
        if (SwrveManager.menuRoutingInternalDestination == "events")
        {
            ClickActivity();
            SwrveManager.menuRoutingInternalDestination = string.Empty;
        }
    }

    /// <summary>
    /// Reparents the panel into the game-over summary at a fixed offset and 0.9 scale, and hides
    /// the exit button. It also shifts the reward transforms left by 90, 77 and 80 units.
    /// </summary>
    public void ShowInGameOver()
    {
        isShowInGameOver = true;
        transform.parent = CSNinja.singleNinja.summaryRightRoot.transform;
        transform.localPosition = new Vector3(-5f, -35f, 0f);
        transform.localScale = Vector3.one * 0.9f;
        exitButton.localScale = Vector3.zero;
        TrEmergencyRewardPoint.localPosition = new Vector3(-90f, TrEmergencyRewardPoint.localPosition.y, TrEmergencyRewardPoint.localPosition.z);
        emergencyTaskRewardButton.localPosition = new Vector3(-77f, emergencyTaskRewardButton.localPosition.y, emergencyTaskRewardButton.localPosition.z);
        taskCompleteContainer.localPosition = new Vector3(-80f, taskCompleteContainer.localPosition.y, taskCompleteContainer.localPosition.z);
        UpdateDailyMission();
    }

    /// <summary>
    /// First step of fetching the current mission. Button 5 is disabled while the request runs, and
    /// the heartbeat decides whether the connection must be re-established before the request.
    /// Removing the handler before adding it keeps repeated calls from stacking duplicate
    /// subscriptions.
    /// </summary>
    private void CheckIfNewDailyMission()
    {
        CSBtnManager.singleBtnManager.DisableBtn(5);

        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnCheckIfNewDailyMission;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnCheckIfNewDailyMission;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnCheckIfNewDailyMission(true);
        }
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself, then requests the task info only on success. On
    /// failure it just hides the wait circle and nothing is refreshed.
    /// </summary>
    private void OnCheckIfNewDailyMission(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnCheckIfNewDailyMission;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetEverydayTaskInfo_Event -= OnGetEverydayTaskInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetEverydayTaskInfo_Event += OnGetEverydayTaskInfo;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.GetEverydayTaskInfo(PublicHolder.Instance.GlobalData.myId, true);
        }

    }

    /// <summary>
    /// The reply must carry at least one row and more than 10 fields, because columns 0 through 10
    /// of the first row are handed to the mission in order. If it does not, the buttons are
    /// unlocked but the view is not redrawn and the updating text stays visible.
    /// </summary>
    private void OnGetEverydayTaskInfo(bool isSuccess, DataFormat.Table tab)
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;        
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_GetEverydayTaskInfo_Event -= OnGetEverydayTaskInfo;
        if (isSuccess && tab != null && tab.Value.Count > 0 && tab.FieldCount > 10)
        {
            PublicHolder.Instance.GlobalData.CurrentDailyMission.ResetMissionDataFromServer(tab.Value[0][0],
                tab.Value[0][1],
                tab.Value[0][2],
                tab.Value[0][3],
                tab.Value[0][4],
                tab.Value[0][5],
                tab.Value[0][6],
                tab.Value[0][7],
                tab.Value[0][8],
                tab.Value[0][9],
                tab.Value[0][10]
                );
            FinalShowMissionAndActivity();
            updatingText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the tasks tab from CurrentDailyMission. The tip index from global data is wrapped to
    /// 0 when it falls outside the tip table.
    /// </summary>
    private void UpdateDailyMission()
    {
        blackOverlay.gameObject.SetActive(false);
        int theIndexOfTip = PublicHolder.Instance.GlobalData.iDailyMissionTip;
        if (theIndexOfTip >= PublicHolder.Instance.WordsInNinja.sDailyTips.Length)
            theIndexOfTip = 0;

        dailyTipText.text = PublicHolder.Instance.WordsInNinja.sDailyTips[theIndexOfTip];
        // When the shown tip matches the stored preference, the preference is advanced with
        // wraparound. For example, with 5 tips and both values at 4, tip 4 is shown and 0 is
        // stored.
        if (theIndexOfTip == PlayerPrefs.GetInt("iDailyMissionTip", 0))
        {
            theIndexOfTip++;
            if (theIndexOfTip >= PublicHolder.Instance.WordsInNinja.sDailyTips.Length)
                theIndexOfTip = 0;

            PlayerPrefs.SetInt("iDailyMissionTip", theIndexOfTip);
        }

        tasksNotification.SetNotificationCount(PublicHolder.Instance.GlobalData.GetMissionNum());

        CSGlobalData.DailyUnit theCurrentDailyMission = PublicHolder.Instance.GlobalData.CurrentDailyMission;
        // With no mission loaded, the method returns before touching the "no tasks" and "updating"
        // texts, so they keep their current state.
        if (theCurrentDailyMission.MissionIndex <= 0)
        {
            return;
        }
        
        noTasksText.gameObject.SetActive(false);
        updatingText.gameObject.SetActive(false);
        
        if (theCurrentDailyMission.HasCompleteMission)
        {
            taskTitle01.text = PublicHolder.Instance.WordsInNinja.StrWordsInDailyMission[0];
            taskTitle02.text = PublicHolder.Instance.WordsInNinja.StrWordsInDailyMission[0];

            taskContainer.localScale = Vector3.one;
            taskContainer.localPosition = Vector3.zero;
            emergencyTaskContainer.localPosition = new Vector3(2000f, 0f, emergencyTaskContainer.localPosition.z);

            allTasksCompleteContainer.localScale = Vector3.one;
            taskDetailsContainer.localScale = Vector3.zero;
            rewardsContainer.localScale = Vector3.zero;
        }
        else
        {
			taskTitle01.text = PublicHolder.Instance.WordsInNinja.StrWordsInDailyMission[1] + theCurrentDailyMission.MissionIndex.ToString() + "/" + theCurrentDailyMission.MaxDailyNum.ToString() + ")";
			taskTitle02.text = PublicHolder.Instance.WordsInNinja.StrWordsInDailyMission[1] + theCurrentDailyMission.MissionIndex.ToString() + "/" + theCurrentDailyMission.MaxDailyNum.ToString() + ")";
            // Normal missions show fame and reward counts, the description and a non-animated
            // percentage bar of CurrentAmount over Target. The emergency panel is parked at x
            // 2000.
            if (!theCurrentDailyMission.IsEmergency)
            {
                normalFameCount.text = "+" + theCurrentDailyMission.FameOfMission.ToString();
                normalRewardCount.text = "+" + theCurrentDailyMission.RewardNum.ToString();
                emergencyTaskContainer.localPosition = new Vector3(2000f, 0f, emergencyTaskContainer.localPosition.z);
                taskContainer.localPosition = new Vector3(0f, 0f, taskContainer.localPosition.z);
                taskContainer.localScale = Vector3.one;

                allTasksCompleteContainer.localScale = Vector3.zero;
                taskDetailsContainer.localScale = Vector3.one;
                taskDescription.text = theCurrentDailyMission.GetMissionDescribe();

                ProgressBar.ProgressBarOptions progressOptions = new ProgressBar.ProgressBarOptions();
                progressOptions.animate = false;
                progressOptions.style = ProgressBar.ProgressBarStyle.PERCENT;
                taskProgress.SetProgress(theCurrentDailyMission.CurrentAmount, theCurrentDailyMission.Target, progressOptions);

                normalRewardContainer.localScale = Vector3.one;
                emergencyRewardContainer.localScale = Vector3.zero;
                normalBoxContainer.localScale = Vector3.one;
                // The preview sprite depends only on the mission index: missions 1 to 4 use "1"
                // and later ones use "108".
                if (theCurrentDailyMission.MissionIndex <= 4)
                {
                    normalRewardPreviewImage.GetComponent<DynamicImage>().SetSprite("1");
                }
                else
                {
                    normalRewardPreviewImage.GetComponent<DynamicImage>().SetSprite("108");
                }

                // A mission whose reward is ready shows the collect button only in the menu view.
                // In the game-over view it falls through to the grayed, in-progress layout.
                if (theCurrentDailyMission.State == DMState.NormalReward && !isShowInGameOver)
                {
                    //Case: Mission state is "Collect Reward" (State = NormalReward) and showing in menus, not showing in GameOver;

                    taskState.text = missionStrings[1].LocalizedValue;
                    acceptReward.gameObject.SetActive(true);
                    normalRewardContainer.GetComponent<Animation>().Play();
                    normalRewardButton.localScale = Vector3.one;
                    grayedRewardContainer.localScale = Vector3.zero;
                }
                else
                {
                    //Two Cases: Mission state is "Collect reward" but showing in GameOver
                    //           Mission state is "In Progress" (State = 0)

                    taskState.text = missionStrings[0].LocalizedValue;
                    normalRewardButton.localScale = Vector3.zero;
                    grayedRewardContainer.localScale = Vector3.one;
                    acceptReward.gameObject.SetActive(false);
                }
            }
            else
            {
                emergencyFameCount.text = "+" + theCurrentDailyMission.FameOfMission.ToString();
                emergencyRewardCount.text = "+" + theCurrentDailyMission.RewardNum.ToString();
                acceptReward.gameObject.SetActive(false);
                UpdateEmergencyReward();
                taskContainer.localScale = Vector3.zero;
                emergencyTaskContainer.localScale = Vector3.one;
                normalBoxContainer.localScale = Vector3.zero;
                normalRewardContainer.localScale = Vector3.zero;

                emergencyRewardPreviewImage.gameObject.SetActive(true);
                emergencyRewardPreviewImage.GetComponent<EmergencyRewardSprite>().SetEmerSprite(theCurrentDailyMission.RewardType);

                emergencyTaskContainer.localPosition = new Vector3(0f, 0f, emergencyTaskContainer.localPosition.z);
                emergencyDescription.text = theCurrentDailyMission.GetMissionDescribe();
                emergencyTimeLeft.text = theCurrentDailyMission.GetTimeLeft();

                // A ready emergency reward dims the screen and slides the panel to
                // TrEmergencyRewardPoint over 0.5 seconds. The tween calls
                // EnlargeEmergencyRewardBtn by name on this object when it completes, so that name
                // must not change.
                if (theCurrentDailyMission.State == DMState.NormalReward && !isShowInGameOver)
                {
                    blackOverlay.gameObject.SetActive(true);
                    iTween.MoveTo(emergencyTaskContainer.gameObject, iTween.Hash("position", TrEmergencyRewardPoint.localPosition, "time", 0.5f, "islocal", true, "oncomplete", "EnlargeEmergencyRewardBtn", "oncompletetarget", this.gameObject));
                }
            }
        }

    }

    /// <summary>
    /// Public way to show a ready reward without a full redraw. Normal missions get the same
    /// collect layout UpdateDailyMission uses, and emergency missions jump straight to the finished
    /// state without the slide tween. Nothing happens unless State is NormalReward.
    /// </summary>
    public void OnNormalReward()
    {
        CSGlobalData.DailyUnit theCurrentDailyMission = PublicHolder.Instance.GlobalData.CurrentDailyMission;
        if (theCurrentDailyMission.State == DMState.NormalReward)
        {
            if (!theCurrentDailyMission.IsEmergency)
            {
                taskState.text = missionStrings[1].LocalizedValue;
                acceptReward.gameObject.SetActive(true);
                normalRewardContainer.GetComponent<Animation>().Play();
                normalRewardButton.localScale = Vector3.one;
                grayedRewardContainer.localScale = Vector3.zero;
            }
            else
            {
                EnlargeEmergencyRewardBtn();
            }
        }
    }

    private void EmergencyMissionComeIn()
    {
        UpdateDailyMission();
        UpdateEmergencyReward();
    }

    /// <summary>
    /// Makes the rewards area visible with the emergency reward shown and the normal reward hidden.
    /// </summary>
    private void UpdateEmergencyReward()
    {
        rewardsContainer.localScale = Vector3.one;
        emergencyRewardContainer.localScale = Vector3.one;
        normalRewardContainer.localScale = Vector3.zero;
    }

    /// <summary>
    /// Redraws the mission and then slides the task container in from x -300 to 0 over 0.3 seconds.
    /// </summary>
    private void NewDailyMissionComeIn()
    {
        UpdateDailyMission();
        taskContainer.localPosition = new Vector3(-300f, taskContainer.localPosition.y, taskContainer.localPosition.z);
        iTween.MoveTo(taskContainer.gameObject, iTween.Hash("x", 0, "time", .3f, "islocal", true));
    }

    /// <summary>
    /// Ignored while buttons are locked. Otherwise it pops the back-button entry added in Start
    /// before handing the close to the button manager.
    /// </summary>
    public void ClickCloseDailyMission()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
            return;

        AndroidBackButtonHandler.Instance.RemoveLastEvent();

        CSBtnManager.singleBtnManager.ClickCloseDailyMission();
    }

    private void EnlargeEmergencyRewardBtn()
    {
        isMissionReward = true;
        emergencyFinishedContainer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts a reward claim, ignored while buttons are locked. It follows the same
    /// heartbeat-then-request chain as CheckIfNewDailyMission and ends in OnTakeEverydayTaskReward.
    /// </summary>
    public void ClickNormalReward()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }

        CSBtnManager.singleBtnManager.DisableBtn(5);
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGetEmergencyReward;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickGetEmergencyReward;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnClickGetEmergencyReward(true);
        }
    }

    /// <summary>
    /// One-shot handler that sends the reward claim only when the connection is up.
    /// </summary>
    private void OnClickGetEmergencyReward(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGetEmergencyReward;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event -= OnTakeEverydayTaskReward;
            PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event += OnTakeEverydayTaskReward;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.TakeEverydayTaskReward(PublicHolder.Instance.GlobalData.myId, true);
        }
    }

    /// <summary>
    /// Removes all four handlers this component may still have subscribed, so a late reply cannot
    /// reach a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnCheckIfNewDailyMission;
        PublicHolder.Instance.NetworkCallback.Callback_GetEverydayTaskInfo_Event -= OnGetEverydayTaskInfo;

        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGetEmergencyReward;
        PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event -= OnTakeEverydayTaskReward;

        //Added to handle onTimeGift reload
        CSNinja.singleNinja.ClickTimeLimitGift();
    }

    /// <summary>
    /// Handles the reward claim reply. Column 0 of the first row is a status code, and any
    /// non-numeric value becomes -5, which falls to the default case.
    /// </summary>
    private void OnTakeEverydayTaskReward(bool isSuccess, DataFormat.Table tab)
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;

        PublicHolder.Instance.NetworkCallback.Callback_TakeEverydayTaskReward_Event -= OnTakeEverydayTaskReward;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            int returnValue = 0;
            if (!Int32.TryParse(tab.Value[0][0], out returnValue))
            {
                returnValue = -5;
            }

            switch (returnValue)
            {
                // On success the row also carries title and fame in columns 1 and 2, jades in 3,
                // coins in 4, feathers in 5, hammers in 6 and keys in 18. Columns 7 to 17 describe
                // the next mission.
                case 0:

                    //Swrve Event
                    string missionDescription = PublicHolder.Instance.GlobalData.CurrentDailyMission.GetMissionDescribe();
                    // The description is turned into an identifier for the analytics event. For
                    // example, "Collect 50 coins, fast!" loses its punctuation, is trimmed and has
                    // its spaces replaced, giving "Collect_50_coins_fast".
                    missionDescription = missionDescription.Replace(".", string.Empty);
                    missionDescription = missionDescription.Replace("!", string.Empty);
                    missionDescription = missionDescription.Replace(",", string.Empty);
                    missionDescription = missionDescription.Trim();
                    missionDescription = missionDescription.Replace("  ", "_");
                    missionDescription = missionDescription.Replace(" ", "_");
                    ulong originalCoins = 0; ulong originalJades = 0;
                    if (!ulong.TryParse(tab.Value[0][4], out originalCoins))
                    {
                        originalCoins = 0;
                    }
                    if (!ulong.TryParse(tab.Value[0][3], out originalJades))
                    {
                        originalJades = 0;
                    }
                    //Weaponry unlocked as a Task Reward
                    int tmp_feather = 0;
                    int tmp_hammer = 0;
                    int tmp_key = 0;
                    // Item gains are the server totals minus the local counts. They must be
                    // computed before Treasure.Reset below overwrites the local counts. For
                    // example, 7 feathers from the server with 5 held locally reports 2 gained.
                    int.TryParse(tab.Value[0][5], out tmp_feather);
                    int.TryParse(tab.Value[0][6], out tmp_hammer);
                    int.TryParse(tab.Value[0][18], out tmp_key);
                    tmp_feather -=  PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Feather);
                    tmp_hammer -= PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Hammer_Iron);
                    tmp_key -= PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Key_Silver );

                    Debug.LogError( "Table: " + tab.ToString());
                    // The currency change fields likewise read the bank before Bank.Reset replaces
                    // it with the server values.
                    Dictionary<string, string> payload = new Dictionary<string, string>{
                        {"event","gameplay"},
                        {"event_type","get_task"},
                        {"event_subtype",PublicHolder.Instance.GlobalData.CurrentDailyMission.Type.ToString()},
                        {"action_qty",PublicHolder.Instance.GlobalData.CurrentDailyMission.Target.ToString()},
                        {"finish_type","completed"},
                        {"task_count",PublicHolder.Instance.GlobalData.CurrentDailyMission.MissionIndex.ToString()},
                        {"hc1_change",(originalJades - PublicHolder.Instance.GlobalData.Bank.Jades).ToString()},
                        {"sc1_change",(originalCoins - PublicHolder.Instance.GlobalData.Bank.Coins).ToString()},
                        {"xp_change",PublicHolder.Instance.GlobalData.CurrentDailyMission.FameOfMission.ToString()},
                    };

                    // An item is added to the payload only when its count went up, under a fixed
                    // slot number per item kind.
                    if ( tmp_feather > 0 )
                    {
                        payload.Add("item_1_gained", IDToEnglishDatabase.database[(int)Treasure.Id.Feather_Wing]);
                        payload.Add("item_1_gained_qty", tmp_feather.ToString());
                    }

                    if (tmp_hammer > 0)
                    {
                        payload.Add("item_2_gained", IDToEnglishDatabase.database[(int)Treasure.Id.Iron_Hammer]);
                        payload.Add("item_2_gained_qty", tmp_hammer.ToString());
                    }

                    if (tmp_key > 0)
                    {
                        payload.Add("item_3_gained", IDToEnglishDatabase.database[(int)Treasure.Id.Key_Silver]);
                        payload.Add("item_3_gained_qty", tmp_key.ToString());
                    }

                    int taskFinishTime = 0;


                    // Column 13 is reported as the time left on the finished task. The same column
                    // is also passed into the next mission's data below.
                    if (!Int32.TryParse(tab.Value[0][13], out taskFinishTime))
                    {
                        taskFinishTime = 0;
                    }

                    if (taskFinishTime > 0)
                    {
                        payload.Add("task_time_left", taskFinishTime.ToString());
                    }


                    SwrveComponent.Instance.SDK.NamedEvent("gameplay.task_finish." + payload["event_subtype"], payload);
                    // A title and fame update that reports a level-up is only recorded here. It is
                    // played later, depending on the mission kind.
                    if (PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(tab.Value[0][1], tab.Value[0][2]))
                    {
                        isLevelUp = true;
                    }

                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][3], true);
                    PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Feather, tab.Value[0][5]);
                    PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer_Iron, tab.Value[0][6]);
                    PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Key_Silver, tab.Value[0][18]);
                    // For a normal mission, the reward layout is reset and the treasure popup is
                    // opened. The next mission is loaded into the data without a redraw; the
                    // redraw happens in ClickCloseNormalTreasure.
                    if (!PublicHolder.Instance.GlobalData.CurrentDailyMission.IsEmergency)
                    {
                        if ( isShowInGameOver )
                        {
                            normalTreasureContainer.localPosition = new Vector3( -90f, 30f, -10f );
                        }
                        taskState.text = missionStrings[0].LocalizedValue;
                        normalRewardContainer.GetComponent<Animation>().Stop();
                        normalRewardButton.localScale = Vector3.zero;
                        grayedRewardContainer.localScale = Vector3.one;
                        acceptReward.gameObject.SetActive(false);
                        normalTreasureContainer.gameObject.SetActive(true);
                        // The popup sprite is chosen before the next mission is loaded, so the
                        // index is still the finished mission's. A gained key always shows "108",
                        // and otherwise the index rule from UpdateDailyMission applies.
                        if (tmp_key > 0)
                        {
                            normalTreasureImage.SetSprite("108");
                        }
                        else if(PublicHolder.Instance.GlobalData.CurrentDailyMission.MissionIndex <= 4)
                        {
                            normalTreasureImage.SetSprite("1");
                        }
                        else
                        {
                            normalTreasureImage.SetSprite("108");
                        }
                        // The counts are copied from the normal reward labels before the mission
                        // data is replaced.
                        normalTreasureFameCount.text = normalFameCount.text;
                        normalTreasureRewardCount.text = normalRewardCount.text;
                        PublicHolder.Instance.GlobalData.CurrentDailyMission.ResetMissionDataFromServer(tab.Value[0][7],
                            tab.Value[0][8], tab.Value[0][9], tab.Value[0][10], tab.Value[0][11],
                            tab.Value[0][12], tab.Value[0][13], tab.Value[0][14], tab.Value[0][15], tab.Value[0][16],
                            tab.Value[0][17]);
                    }
                    else
                    {
                        // Emergency missions have no treasure popup, so a pending level-up plays
                        // at once and the view is redrawn with the next mission.
                        if (isLevelUp)
                        {
                            CSNinja.singleNinja.InitLevelUp();
                            PublicHolder.Instance.GlobalData.isLevelUpRequireRankUpdate = true;
                            isLevelUp = false;
                        }
                        PublicHolder.Instance.GlobalData.CurrentDailyMission.ResetMissionDataFromServer(tab.Value[0][7],
                            tab.Value[0][8], tab.Value[0][9], tab.Value[0][10], tab.Value[0][11],
                            tab.Value[0][12], tab.Value[0][13], tab.Value[0][14], tab.Value[0][15], tab.Value[0][16],
                            tab.Value[0][17]);
                        UpdateDailyMission();
                    }


                    break;

                // Each failure code sets the reload flag, so the next ShowMissionAndActivity
                // refetches from the server. It also shows the matching word-table message for 2
                // seconds, and the default case also logs an error metric with the server request
                // data.
                case -1:
                    PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = true;
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInDailyMission[2], 2f);
                    break;

                case -2:
                    PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = true;
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInDailyMission[3], 2f);
                    break;

                default:
                    PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = true;
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInDailyMission[4], 2f);
                    SwrveGameMetricCalculator.Instance.LogErrorEvent(
                       "task_data_error",
                       "take_everyday_reward",
                       SwrveGameMetricCalculator.serverParameters,
                       SwrveGameMetricCalculator.serverResponse,
                       "connected",
                       SwrveGameMetricCalculator.ServerLatency());
                    break;
            }

        }

        // Runs whatever the reply was: the overlay and the emergency reward and task-complete
        // containers are hidden.
        blackOverlay.gameObject.SetActive(false);
        emergencyTaskRewardButton.localScale = Vector3.zero;
        taskCompleteContainer.localScale = Vector3.zero;
    }

    public void ClickCloseNormalTreasure()
    {
        //Reasses need for more Level Ups later on because Tasks always give more fame than treasures
        if (isLevelUp)
        {
            CSNinja.singleNinja.InitLevelUp();
            PublicHolder.Instance.GlobalData.isLevelUpRequireRankUpdate = true;
            isLevelUp = false;
        }
        // Closes the popup and redraws, showing the next mission already loaded by the reward
        // reply.
        normalTreasureContainer.gameObject.SetActive(false);
        UpdateDailyMission();
    }

    /// <summary>
    /// Ignored while buttons are locked. ShowInMenu selects tab 0 again as part of its own work.
    /// </summary>
    public void ClickMission()
    {
        if ( CSBtnManager.singleBtnManager.isBtnNotWork )
            return;

        ShowEnableBtn(0);
        ShowInMenu();
    }

    /// <summary>
    /// Ignored while buttons are locked. Otherwise it hides the updating text and switches to the
    /// events tab before building it.
    /// </summary>
    public void ClickActivity()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
            return;

        updatingText.gameObject.SetActive(false);
        ShowEnableBtn(1);
        ShowActivityView();
    }

    /// <summary>
    /// Refreshes the events badge and rebuilds the events view without changing the selected tab.
    /// </summary>
    public void UpdateActivity()
    {
        eventNotification.SetNotificationCount(PublicHolder.Instance.GlobalData.GetActivityNum());
        ShowActivityView();
    }

    /// <summary>
    /// Same heartbeat-then-request chain as CheckIfNewDailyMission, here for the monthly card data.
    /// </summary>
    private void SyncMonthlyCardInfo()
    {
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncMonthlyCardInfo;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnSyncMonthlyCardInfo;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnSyncMonthlyCardInfo(true);
        }
    }

    private void OnSyncMonthlyCardInfo(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncMonthlyCardInfo;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetAssetCardInfo_Event -= OnGetAssetCardInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetAssetCardInfo_Event += OnGetAssetCardInfo;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.GetAssetCardInfo(PublicHolder.Instance.GlobalData.myId, true);
        }
    }

    /// <summary>
    /// Loads columns 0 and 1 of the first row into the monthly card. The scroll list is built
    /// whether or not the reply succeeded, so the events tab always appears.
    /// </summary>
    private void OnGetAssetCardInfo(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetAssetCardInfo_Event -= OnGetAssetCardInfo;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        if (isSuccess && tab != null)
        {
            PublicHolder.Instance.GlobalData.TheMonthlyCard.ResetMonthCard(tab.Value[0][0], tab.Value[0][1]);
        }
        ShowActivityScroll();
    }

    private void ShowActivityView()
    {
        Dictionary<string, string> payload = new Dictionary<string, string>{
                    {"event","ui"},
                    {"event_type","interaction"},
                    {"event_subtype","open"},
                    {"ui_screen","quest_tab"},
                    
                };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + payload["event_subtype"], payload);

        // The monthly card is synced from the server when the gift box is shown but the card
        // hasn't been received. The scroll list is built on that path once the reply arrives.
        if (!PublicHolder.Instance.GlobalData.TheMonthlyCard.isGetMonthlyCard && PublicHolder.Instance.GlobalData.isShowGiftBox)
        {
            SyncMonthlyCardInfo();
        }
        else
        {
            ShowActivityScroll();
        }
    }

    /// <summary>
    /// Makes sure the activity list has a monthly card entry. The first one found is reset to fixed
    /// values, and a new one is added only when none exists, so repeated calls do not add more.
    /// </summary>
    private void ShowActivityScroll()
    {
        CSGlobalData.ActivityUnit theUnit = PublicHolder.Instance.GlobalData.ActSystem.ListOfActivity.Find(
            delegate(CSGlobalData.ActivityUnit obj)
            {
                return obj.IsMonthlyCard;
            }
        );
        bool _isNew = false;
        if (theUnit == null)
        {
            _isNew = true;
            theUnit = new CSGlobalData.ActivityUnit();
        }
        theUnit.ResetActivityUnit("0",
                "0",
                string.Empty,
                string.Empty,
                ((int)ActivityType.MonthlySpecialOffer).ToString(),
                string.Empty,
                string.Empty,
                string.Empty,
                ((int)CSGlobalData.ActivityOrderInList.MONTHLY_CARD).ToString(),
                string.Empty,
                string.Empty,
                true);
        if (_isNew)
        {
            PublicHolder.Instance.GlobalData.ActSystem.ListOfActivity.Add(theUnit);
        }

        // The list is initialized now, and its items are refreshed 0.05 seconds later through
        // Invoke, which finds ActivityListUpdate by name.
        eventList.Initialize(PublicHolder.Instance.GlobalData.ActSystem.ListOfActivity);
        Invoke("ActivityListUpdate", 0.05f);

        if (PublicHolder.Instance.GlobalData.ActSystem.ListOfActivity.Count > 0)
        {
            noTasksText.gameObject.SetActive(false);
        }
        else
        {
            noTasksText.gameObject.SetActive(true);
        }
    }

    void ActivityListUpdate()
    {
        eventList.UpdateAll();
    }

}
