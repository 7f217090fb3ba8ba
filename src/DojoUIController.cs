/*
 * Runs the dojo screen with two tabs: daily title missions and novice tutorials. ShowSchool
 * initializes the tutorial system, opens the title tab if any title mission exists and otherwise
 * the tutorial tab, and saves the current game mode before switching to Tutorial. It also
 * registers an Android back handler and shows both tweeners. Each tab switch updates the badges
 * and tab buttons, shows one list, hides the other and reinitializes the shown list. HideSchool
 * hands MockOnDestroy to the panel tweener, and that method puts the saved mode back, so
 * ShowSchool must come first.
 */
using UnityEngine;
using UnityEngine.UI;

public class DojoUIController : MonoBehaviour {

	/// <summary>
	/// The first instance to wake is kept, later ones do not replace it, and nothing here clears
	/// it.
	/// </summary>
	public static DojoUIController SceneInstance;

	[SerializeField]
	public uGUIPanelTweener panelTweener;

    [SerializeField]
    public uGUIPanelTweener backButtonTweener;

    [SerializeField]
	public DojoMissionScrollList SLTitleMission;
	
	[SerializeField]
	public DojoTutorialScrollList SLTutorial;

	[SerializeField]
	public Transform[] BtnEnables;
	
	[SerializeField]
	public Transform[] BtnDisables;

	[SerializeField]
	public Text[] STBtnStates;

    [SerializeField]
    public NotificationControl STNoFinishTitleMission;

    [SerializeField]
    public NotificationControl STNoFinishTutorial;

    [SerializeField]
    public NotificationControl STNoFinishTitleMission2;

    [SerializeField]
    public NotificationControl STNoFinishTutorial2;

    /// <summary>
    /// DojoMissionTutorialCell reads this to label its analytics event as Daily or Novice.
    /// </summary>
    public bool isShowTitleMission = false;

	/// <summary>
	/// Holds the game mode from before ShowSchool until MockOnDestroy puts it back.
	/// </summary>
	private GameMode PreGameMode;

	void Awake()
	{
		if (SceneInstance == null)
		{
			SceneInstance = this;
		}
	}

    public void ClickBackToMenu()
    {
		CSBtnManager.singleBtnManager.ClickSchoolBackToMenu();
    }

	public void ShowSchool()
	{
		PublicHolder.Instance.GlobalData.Tutorial.InitTutorialSystem();

		isShowTitleMission = PublicHolder.Instance.GlobalData.Tutorial.CheckAnyTitleMission ();

		PreGameMode = PublicHolder.Instance.GlobalData.theGameMode;
		PublicHolder.Instance.GlobalData.theGameMode = GameMode.Tutorial;

        // This handler pairs with RemoveLastEvent in ClickSchoolBackToMenu.
        AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(ClickSchoolBackToMenu));

		if (panelTweener != null)
				panelTweener.Show();

        if (backButtonTweener != null)
            backButtonTweener.Show();

        if (isShowTitleMission)
			ShowTitleMission();
		else
			ShowTutorial();
	}

    public void ShowDailyTab()
    {
        ShowBtns(0);
        ShowTitleMission();
    }

    public void ShowNoviceTab()
    {
        ShowBtns(1);
        ShowTutorial();
    }

    void ShowBtns(int idx)
    {
        // Indices above 1 fall back to tab 0; a negative index is not clamped and leaves every tab
        // unselected.
        if (idx > 1) idx = 0;

        if (STNoFinishTitleMission != null)
            STNoFinishTitleMission.SetNotificationCount( PublicHolder.Instance.GlobalData.Tutorial.NotFinishTitleMissionCount() );

        if (STNoFinishTutorial != null)
            STNoFinishTutorial.SetNotificationCount(PublicHolder.Instance.GlobalData.Tutorial.NotFinishTutorialCount());

        if (STNoFinishTitleMission2 != null)
            STNoFinishTitleMission2.SetNotificationCount(PublicHolder.Instance.GlobalData.Tutorial.NotFinishTitleMissionCount());

        if (STNoFinishTutorial2 != null)
            STNoFinishTutorial2.SetNotificationCount(PublicHolder.Instance.GlobalData.Tutorial.NotFinishTutorialCount());

        // BtnDisables and STBtnStates are indexed by BtnEnables' length, so all three arrays must
        // be at least that long.
        for (int i=0; i<BtnEnables.Length; i++)
        {
            // With idx 1, BtnEnables[1] and BtnDisables[0] get scale 1, while BtnEnables[0] and
            // BtnDisables[1] get scale 0.
            BtnEnables[i].localScale = Vector3.one * (( i == idx ) ? 1 : 0);

            BtnDisables[i].localScale = Vector3.one * (( i == idx ) ? 0 : 1);

            if ( i == idx )
            {
                STBtnStates[i].color = Color.white;
            }
            else
            {
                // Unselected tab labels are drawn in opaque light grey.
                STBtnStates[i].color = new Color(0.72f, 0.72f, 0.72f, 1.0f);
            }
        }
    }
	
	void ClickShowTitleMission()
	{
		ShowTitleMission();
	}

	void ShowTitleMission()
	{
		isShowTitleMission = true;

        ShowBtns(0);

		SLTitleMission.gameObject.SetActive(true);
		SLTutorial.gameObject.SetActive(false);
		
		SLTitleMission.Initialize(PublicHolder.Instance.GlobalData.Tutorial.ListOfTitleMission);
	}

	void ShowTutorial()
	{
		isShowTitleMission = false;

        ShowBtns(1);

        SLTitleMission.gameObject.SetActive(false);
        SLTutorial.gameObject.SetActive(true);
		
		SLTutorial.Initialize(PublicHolder.Instance.GlobalData.Tutorial.ListOfUnlockedTutorials);
	}

    void ClickSchoolBackToMenu()
    {
		// The back event registered in ShowSchool is removed only while buttons are working; the
		// menu call is made in both cases.
		if (!CSBtnManager.singleBtnManager.isBtnNotWork)
		{
			AndroidBackButtonHandler.Instance.RemoveLastEvent();
		}
		
		CSBtnManager.singleBtnManager.ClickSchoolBackToMenu();
    }

	/// <summary>
	/// Unlike HideSchool, this does not pass MockOnDestroy, so the game mode stays Tutorial.
	/// </summary>
	public void HideSchoolForAMoment()
	{
		if (panelTweener != null)
			panelTweener.Hide();
		
		if (backButtonTweener != null)
			backButtonTweener.Hide();
	}

	public void HideSchool()
	{
        if (panelTweener != null)
            panelTweener.Hide(0.5f, 0, true, false, 0, MockOnDestroy);

        if (backButtonTweener != null)
            backButtonTweener.Hide();
    }

	void MockOnDestroy()
	{
		// Refreshes the unfinished-count notifications, restores the game mode saved by
		// ShowSchool, then calls ClickTimeLimitGift.
		CSBtnManager.singleBtnManager.RefreshNoFinishTitleMissionAndTutorial();
		PublicHolder.Instance.GlobalData.theGameMode = PreGameMode;
        CSNinja.singleNinja.ClickTimeLimitGift();
    }
}
