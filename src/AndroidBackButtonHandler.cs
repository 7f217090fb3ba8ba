/*
 * Routes the Escape key (the Android back button) to a stack of back-handler callbacks. Game-state
 * rules decide whether a press pauses, resumes, runs the newest callback or opens an exit
 * confirmation. Screens push callbacks with AddEvent and pop them with RemoveLastEvent; Update and
 * GoBack only invoke the newest entry and never pop it. Callers reach the handler through the
 * lazily created Instance, which survives scene loads. The static enableBackButton flag and
 * CSWeaponGuide.menuTutorialInProgress block pushes, pops and presses, while ClearEventList
 * ignores both.
 */
using UnityEngine;
using System.Collections.Generic;

public class AndroidBackButtonHandler : MonoBehaviour {

    public delegate void BackButtonEvent();
    /// <summary>
    /// Used as a stack whose last element is the top. Stays null until the first AddEvent, so every
    /// reader checks for null.
    /// </summary>
    public List<BackButtonEvent> eventStack;

    private static AndroidBackButtonHandler _instance;

    /// <summary>
    /// Static, so one setting covers all scenes; when false, AddEvent, RemoveLastEvent, GoBack and
    /// presses in Update do nothing.
    /// </summary>
    public static bool enableBackButton = true;

    /// <summary>
    /// Only claims the singleton when none exists yet. A later scene copy removes itself and does
    /// not replace the first one.
    /// </summary>
    void Start ()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // Destroy(this) removes only this component; its GameObject stays in the scene.
            Destroy(this);
        }
    }

    public static AndroidBackButtonHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                // A new GameObject is created and kept across scene loads. AddComponent sets
                // _instance here, so the component's own Start later finds itself as the instance
                // and keeps it.
                GameObject AndroidBackButtonHandlerObj = new GameObject("AndroidBackButtonHandler");
                DontDestroyOnLoad(AndroidBackButtonHandlerObj);
                _instance = AndroidBackButtonHandlerObj.AddComponent<AndroidBackButtonHandler>();
            }
            return _instance;
        }
    }

    public void AddEvent(BackButtonEvent callback)
    {
        // Pushes are dropped, not queued, while the tutorial runs or the button is disabled, so a
        // screen opened then has no entry on the stack.
        if (CSWeaponGuide.menuTutorialInProgress)
        {
            return;
        }
        if (!enableBackButton)
        {
            return;
        }

        if (eventStack == null)
        {
            eventStack = new List<BackButtonEvent>();
        }

        eventStack.Add(callback);
    }

    public void RemoveLastEvent()
    {
        if (CSWeaponGuide.menuTutorialInProgress)
        {
            return;
        }
        if (!enableBackButton)
        {
            return;
        }

        if (eventStack != null)
        {
            if (eventStack.Count > 0)
            {
                eventStack.RemoveAt(eventStack.Count - 1);
            }
        }
    }

    public void ClearEventList()
    {
        // Clears regardless of the tutorial and enable flags.
        if (eventStack != null)
        {
            eventStack.Clear();
        }
    }

    /// <summary>
    /// Frames left before another press is accepted. With frameCooldown at 30, repeats are blocked
    /// for 30 Update calls, for example half a second at 60 frames per second.
    /// </summary>
    int cooldownTimer = 0;
    int frameCooldown = 30;
    
    void Update ()
    {
        if (cooldownTimer > 0)
        {
            cooldownTimer--;
        }

        if (Input.GetKeyDown(KeyCode.Escape))//android back button pressed
        {

            // Returns before the cooldown is charged, so this press costs no wait.
            if (CSBtnManager.singleBtnManager && CSBtnManager.singleBtnManager.isBtnNotWork)
            {
                //   prevent button is not working, wait until it work to check for back button event
                return;
            }

            if (cooldownTimer <= 0)
            {//check cooldown so player cannot spam back button
                // Charged before the tutorial and enable checks, so a blocked press still starts
                // the 30-frame wait.
                cooldownTimer += frameCooldown;

                if (CSWeaponGuide.menuTutorialInProgress)
                {
                    return;
                }

                if (!enableBackButton)
                {
                    return;
                }

                // While the exit dialog is open, presses do nothing.
                if (!CustomExitDialog.dialogCloned)
                {
                    // During play with no countdown and a live ninja, a paused game resumes and a
                    // running one pauses. During play with no countdown but a dying or missing
                    // ninja, the top callback runs, and outside play it also runs. Any other case
                    // only logs.
                    if (CSBtnManager.singleBtnManager && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming && CSBtnManager.singleBtnManager.isGamePause
                        && false == CSBtnManager.singleBtnManager.isCountDown
                        && CSNinja.singleNinja && !CSNinja.singleNinja.isDying)
                    {//Pause dialog active, resume game
                     //Resume
                        CSBtnManager.singleBtnManager.ClickResumeBtn();
                    }
                    else if (CSBtnManager.singleBtnManager && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming && !CSBtnManager.singleBtnManager.isGamePause
                         && false == CSBtnManager.singleBtnManager.isCountDown
                         && CSNinja.singleNinja && !CSNinja.singleNinja.isDying)
                    {//Pause
                        CSBtnManager.singleBtnManager.ClickPauseBtn();
                    }
                    else if (CSBtnManager.singleBtnManager && false == CSBtnManager.singleBtnManager.isCountDown
                        && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
                    {
                        if (eventStack != null && eventStack.Count > 0)
                        {
                            // The top callback is copied into OnBackButton and invoked but stays
                            // on the stack. To run only once, it has to be popped through
                            // RemoveLastEvent.
                            OnBackButton = eventStack[eventStack.Count - 1];
                            if (OnBackButton != null)//if not null, invoke event
                            {
                                OnBackButton();
                            }
                        }
                        else
                        {//no pending event, exit instead
                            // With an empty or never-created stack, the press falls through to the
                            // exit confirmation.
                            ExitConfirmDialog();
                        }
                    }
                    else if (PublicHolder.Instance.GlobalData.theGameState != GameState.Gaming)
                    {//no game in progress, allow exit
                        if (eventStack != null && eventStack.Count > 0)
                        {
                            OnBackButton = eventStack[eventStack.Count - 1];
                            if (OnBackButton != null)//if not null, invoke event
                            {
                                OnBackButton();
                            }
                        }
                        else
                        {//no pending event, exit instead
                            ExitConfirmDialog();
                        }
                    }
                    else
                    {
                        // Reached, for example, during play while a countdown runs, or during play
                        // with no CSBtnManager.
                        Debug.LogError("Back button state: unknown");
                    }
                }
            }
        }
    }


    /// <summary>
    /// Holds only the current top callback; each assignment replaces the previous value rather than
    /// adding a subscriber.
    /// </summary>
    private event BackButtonEvent OnBackButton;

    /// <summary>
    /// Same stack-or-exit step as a back press, but without the cooldown, the game-state branches
    /// or the dialogCloned check.
    /// </summary>
    public void GoBack()
    {
        if (CSWeaponGuide.menuTutorialInProgress)
        {
            return;
        }
        if (!enableBackButton)
        {
            return;
        }

        if (eventStack != null && eventStack.Count > 0)
        {
            OnBackButton = eventStack[eventStack.Count - 1];
            if (OnBackButton != null)//if not null, invoke event
            {
                OnBackButton();
            }
        }
        else
        {//no pending event, exit instead
            ExitConfirmDialog();
        }
    }

    public void ExitConfirmDialog()
	{
        // Opens only if the scene has a CustomExitDialog with a prefab, none is open yet, and an
        // object named Button_Dojo exists; otherwise the call does nothing.
        if (CustomExitDialog.SceneInstance != null && CustomExitDialog.SceneInstance.dialogPrefab != null && false == CustomExitDialog.dialogCloned
            && GameObject.Find ("Button_Dojo"))//check if in dojo
		{
			// Set before instantiating, so another press or call cannot open a second copy.
			CustomExitDialog.dialogCloned = true;
			GameObject newPop = (GameObject) Instantiate(CustomExitDialog.SceneInstance.dialogPrefab, 
																CustomExitDialog.SceneInstance.dialogPrefab.transform.position, 
																CustomExitDialog.SceneInstance.dialogPrefab.transform.rotation);
      
            if(CSBtnManager.singleBtnManager != null)
            {
                // Parents under altCanvas when a CSBtnManager exists, otherwise under the first
                // Canvas found.
                newPop.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
            }
            else
            {
                newPop.transform.SetParent(FindObjectOfType<Canvas>().transform);
            }
            newPop.transform.localPosition = new Vector3(0f, 0f, 0f);
            newPop.transform.localScale = Vector3.one;
            RectTransform popRectTransform = newPop.GetComponent<RectTransform>();
            popRectTransform.anchoredPosition = Vector3.zero;
            // Zero offsets make the dialog's edges match its anchors, so with stretched anchors it
            // fills the parent.
            popRectTransform.offsetMin = Vector2.zero;
            popRectTransform.offsetMax = Vector2.zero;

            if (CSNinja.singleNinja && CSNinja.singleNinja.summaryRoot.gameObject.activeInHierarchy)
			{//dojo dialog active, pause it

                // The current timescale is saved in CustomExitDialog.previousTimescale before time
                // is frozen, in both branches.
                CustomExitDialog.previousTimescale = Time.timeScale;
                Time.timeScale = 0;
			}
			else if (CSBtnManager.singleBtnManager && CSBtnManager.singleBtnManager.pauseButton != null &&
			         CSBtnManager.singleBtnManager.pauseButton.activeInHierarchy)
			{//dialog for dojo doesnt exist, pause game

				// Besides stopping time, this marks the game paused and hides the movement
				// buttons. If neither the summary root nor the pause button is active, the dialog
				// opens with time still running.
				CSBtnManager.singleBtnManager.isGamePause = true;
				CSBtnManager.singleBtnManager.csNinja.HideMovtionBtns();	

				CustomExitDialog.previousTimescale = Time.timeScale;
                Time.timeScale = 0;
            }

		}
	}
}
