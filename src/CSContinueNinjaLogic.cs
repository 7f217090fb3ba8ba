/*
 * Runs the revive screen shown when the player's ninja dies. It shows coin and jade balances, the
 * distance run and a hint line, then offers either a row of characters (friends, extra ninjas or
 * the player's own roster) or a single paid revive. It also runs a per-second countdown that ends
 * the run at zero. Picking a character pauses the countdown and checks the server link,
 * reconnecting first if needed, then sends PayContinueFee. The server's result code either
 * continues the run or shows a message and resumes the countdown. The paid revive goes through
 * BuyResurrection or the channel's native payment callback; both only store a status and set
 * isHandlePayCallBack, and Update acts on it. The countdown is gated by the isContinuePause and
 * isContinueForCoin flags it shares with CSNinja.singleNinja.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CSContinueNinjaLogic : MonoBehaviour
{
    [Header("uGUI Port Variables")]
    public uGUISpriteLibrary currencyIconSpriteLibrary;
    public Text jadeText;
    public Text coinText;
    public Text revivalIncentiveText;
    public DynamicSpriteText countdownText;
    public Image titleImage;
    public uGUISpriteLibrary titleSpriteLibrary;
    public DynamicSpriteText distanceText;
    public RectTransform purchaseRevivalRoot;
    public DynamicImage purchaseRevivalHead;
    public DynamicImage purchaseRevivalWeapon;
    public Text purchaseRevivalCostText;
    public RectTransform purchaseConfirmationRoot;

    [Header("Other Variables")]
    public int iFixTime;
    /// <summary>
    /// realtimeSinceStartup at the last tick. Real time is used, so ticks do not depend on
    /// Time.timeScale.
    /// </summary>
    public float fCurTime;
    public SpriteText STJadeSend;
    /// <summary>
    /// When true, prices show 0 and the server requests are sent as a free continue or at zero
    /// cost. It is cleared after a continue, after a resurrection request, or when the ad does not
    /// complete.
    /// </summary>
    public bool hasWatchedAd;
    /// <summary>
    /// Tells WatchAd and its callback which screen to redraw: the single paid revive (true) or the
    /// roster (false).
    /// </summary>
    public bool isFinalRevive;
    public GameObject watchAdButton;

    /// <summary>
    /// Master switch for ticking in Update. It is cleared while a resurrection purchase is pending
    /// or the buy screen is opened.
    /// </summary>
    private bool isCountDown;
    /// <summary>
    /// Set by payment callbacks and consumed in Update, so the UI work for a payment result runs
    /// from Update rather than inside the callback.
    /// </summary>
    private bool isHandlePayCallBack;
    private CCChannelPayStatus PayStatus;
    private string PayDescription;
    /// <summary>
    /// Slot of the clicked character button. It is passed to CSNinja.ContinueCharacter and compared
    /// with the friend count to choose the continue number.
    /// </summary>
    private int iContinueIndex;
    /// <summary>
    /// Snapshot of iFixTime taken by PauseCountDown, ClickShowCoins or ClickShowJade.
    /// StartCountDownFromPrevious restores it.
    /// </summary>
    private int timeRemaining;

    /// <summary>
    /// These arrays are parallel and indexed by slot: entry i of each belongs to
    /// characterButtons[i], and both Show methods fill them by the same slot index.
    /// </summary>
    public RectTransform[] characterButtons = new RectTransform[0];
    public DynamicImage[] characterHeads = new DynamicImage[0];
    public DynamicImage[] characterWeapons = new DynamicImage[0];
    public Text[] characterNames = new Text[0];
    public DynamicSpriteText[] characterLevels = new DynamicSpriteText[0];
    public RectTransform[] friendElementsContainers = new RectTransform[0];
    public RectTransform[] freeElementsContainers = new RectTransform[0];
    public RawImage[] playerLogos = new RawImage[0];
    public Image[] priceLogo = new Image[0];
    public DynamicSpriteText[] priceText = new DynamicSpriteText[0];

    private int[] ninjaPrice = new int[] { 3, 10, 20, 40 };

    private void Start()
    {
        // The Android back button stays off while this screen is up. AfterContinueCharacter and
        // ClickSkipBtn turn it back on.
        AndroidBackButtonHandler.enableBackButton = false;
        coinText.text = PublicHolder.Instance.GlobalData.Bank.Coins.ToString();
        jadeText.text = PublicHolder.Instance.GlobalData.Bank.Jades.ToString();
        revivalIncentiveText.text = GetDeathHint();
        // Balance changes refresh the two labels. OnDestroy removes them by passing new delegates
        // for the same methods, which compare equal to these.
        PublicHolder.Instance.GlobalData.Bank.AddNotify(new CSGlobalData.BankSystem.NotifyMe(UpdateCoinNum));
        PublicHolder.Instance.GlobalData.Bank.AddNotify(new CSGlobalData.BankSystem.NotifyMe(UpdateJadeNum));

        // Truncated to whole meters, e.g. 123.9 shows "123m".
        int distance = (int)CSNinja.singleNinja.flDistance;
        distanceText.SetText(distance.ToString() + "m");
    }

    public void UpdateCoinNum()
    {
        coinText.text = PublicHolder.Instance.GlobalData.Bank.Coins.ToString();
    }

    public void UpdateJadeNum()
    {
        jadeText.text = PublicHolder.Instance.GlobalData.Bank.Jades.ToString();
    }

    private void Update()
    {
        // Ticks only while the countdown is armed, the ninja waits at the continue pause, no coin
        // continue is in flight, the game is not paused and the net-connect board is hidden.
        // Otherwise the flags are logged every 60th frame.
        if (isCountDown
            && CSNinja.singleNinja.isContinuePause
            && !CSNinja.singleNinja.isContinueForCoin
            && !CSBtnManager.singleBtnManager.isGamePause
            && !CSCallBackEvent.singleCallBack.TrNetConnectedBoard.gameObject.activeInHierarchy)
        {
            // One tick per real second. fCurTime is reset to now rather than advanced by 1, so a
            // late frame delays later ticks instead of catching up. Example: from 10, the first
            // tick leaves 9 and shows "8".
            if (Time.realtimeSinceStartup > fCurTime + 1f)
            {
                CSAudioControl.singleAudio.PlayAu_ClockCick();
                iFixTime--;
                countdownText.SetText(Mathf.Clamp(iFixTime - 1, 0, 10).ToString());
                fCurTime = Time.realtimeSinceStartup;
                // Both CSNinja flags are cleared before CountDownGameOver, and this screen is then
                // destroyed, so no further ticks happen.
                if (iFixTime <= 0)
                {
                    CSNinja.singleNinja.isContinuePause = false;
                    CSNinja.singleNinja.isContinueForCoin = false;
                    CSNinja.singleNinja.CountDownGameOver();
                    Destroy(gameObject);
                }
            }
        }
        else if (Time.frameCount % 60 == 0)
        {
            PublicHolder.Instance.GlobalData.Logger(" is continue pause " + CSNinja.singleNinja.isContinuePause.ToString()
                + " is continue for coin" + CSNinja.singleNinja.isContinueForCoin.ToString()
                + " is game pause " + CSBtnManager.singleBtnManager.isGamePause.ToString(), false);
        }

        // Handles a stored payment result once: the flag is cleared before the handler runs.
        if (isHandlePayCallBack)
        {
            isHandlePayCallBack = false;
            LadeHanlePayCallback(PayStatus, PayDescription);
        }
    }

    /// <summary>
    /// Arms the countdown. Clamp caps the display, e.g. time 15 shows "10" and time 0 shows "0".
    /// </summary>
    public void StartCountDown(int time)
    {
        isCountDown = true;
        iFixTime = time;
        fCurTime = Time.realtimeSinceStartup;
        countdownText.SetText(Mathf.Clamp(iFixTime - 1, 0, 10).ToString());
    }

    /// <summary>
    /// Resumes after a failed continue. It restores the time saved by PauseCountDown and sets the
    /// CSNinja flags back, so the Update condition holds again.
    /// </summary>
    public void StartCountDownFromPrevious()
    {
        isCountDown = true;
        CSNinja.singleNinja.isContinuePause = true;
        CSNinja.singleNinja.isContinueForCoin = false;
        iFixTime = timeRemaining;
        fCurTime = Time.realtimeSinceStartup;
        countdownText.SetText(Mathf.Clamp(iFixTime - 1, 0, 10).ToString());
    }

    /// <summary>
    /// Stops ticking by flipping the CSNinja flags (isContinueForCoin true fails the Update check)
    /// rather than clearing isCountDown. It saves the remaining time for
    /// StartCountDownFromPrevious.
    /// </summary>
    public void PauseCountDown()
    {
        timeRemaining = iFixTime;
        countdownText.SetText(string.Empty);
        CSNinja.singleNinja.isContinuePause = false;
        CSNinja.singleNinja.isContinueForCoin = true;
    }

    public void ShowContinueFriend()
    {
        // Friend revives offer no ad option.
        if (watchAdButton != null)
        {
            watchAdButton.SetActive(false);
        }

        titleImage.sprite = titleSpriteLibrary.GetSpriteByID("summon-friend");
        titleImage.SetNativeSize();

        // Slot count is friends plus extra ninjas, clamped to 1..iContinueNinjaNum. For example, 2
        // friends and 3 extras with a limit of 4 give 4 centered slots; no entries still gives 1
        // slot.
        ArrangeContinueNinja(Mathf.Clamp(CSNinja.singleNinja.listOfContinueNinja.Count + PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count, 1, PublicHolder.Instance.GlobalData.iContinueNinjaNum), false);

        for (int index = 0; index < CSNinja.singleNinja.listOfContinueNinja.Count; index++)
        {
            // listOfContinueNinja holds indexes into AllFriends.ListAllFriend, not friend objects.
            CSGlobalData.FriendProperty friend = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[CSNinja.singleNinja.listOfContinueNinja[index]];
            playerLogos[index].gameObject.SetActive(true);

            string snId = friend.SnID;
            // The avatar is shown only when the channel handler knows this friend and has a loaded
            // profile texture; otherwise the logo is hidden.
            if (PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(snId))
            {
                if (PublishChannelHandler.Singleton.InGameFriends[snId].ProfileTex != null)
                {
                    playerLogos[index].texture = PublishChannelHandler.Singleton.InGameFriends[snId].ProfileTex;
                }
                else
                {
                    playerLogos[index].gameObject.SetActive(false);
                }
            }
            else
            {
                playerLogos[index].gameObject.SetActive(false);
            }

            // Names longer than 5 characters are cut to their first 5 plus "...", e.g. "Shadowfox"
            // becomes "Shado...".
            if (friend.nickname.Length <= 5)
            {
                characterNames[index].text = friend.nickname;
            }
            else
            {
                characterNames[index].text = friend.nickname.Substring(0, 5) + "...";
            }

            characterLevels[index].SetText(friend.NinjaLevel.ToString());
            characterHeads[index].SetSprite(friend.Suffix);
            characterWeapons[index].SetSprite(friend.weaponPic);
            // Friend slots are shown as free: the free badge is on and the price logo is off.
            freeElementsContainers[index].gameObject.SetActive(true);
            priceLogo[index].gameObject.SetActive(false);
        }

        int friendCount = CSNinja.singleNinja.listOfContinueNinja.Count;
        // Extra ninjas fill the slots left after the friends. The number is capped at
        // iContinueNinjaNum - friendCount, e.g. a limit of 4 with 2 friends shows at most 2 extras
        // even if 3 exist.
        int extraCount = Mathf.Clamp(PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count, 0, PublicHolder.Instance.GlobalData.iContinueNinjaNum - friendCount);
        for (int slot = friendCount; slot < friendCount + extraCount; slot++)
        {
            // Extras are read from index 0 of their own list, hence slot - friendCount.
            CSGlobalData.ContinueNinjaProperty ninja = PublicHolder.Instance.GlobalData.ListOfContinueNinja[slot - friendCount];
            playerLogos[slot].gameObject.SetActive(false);

            if (ninja.Name.Length <= 5)
            {
                characterNames[slot].text = ninja.Name;
            }
            else
            {
                characterNames[slot].text = ninja.Name.Substring(0, 5) + "...";
            }

            characterLevels[slot].SetText(ninja.NinjaLv.ToString());
            characterHeads[slot].SetSprite(ninja.Suffix);
            characterWeapons[slot].SetSprite(ninja.weaponPic);
            freeElementsContainers[slot].gameObject.SetActive(false);
            priceLogo[slot].gameObject.SetActive(true);
            priceText[slot].SetText("100");
        }

        StartCountDown(10);
    }

    public void ShowOurCharacter()
    {
        if (watchAdButton != null)
        {
            // The ad button is hidden when no ad is available or an ad was already used on this
            // screen.
            if (InterstitialHandler.noAdsFound || hasWatchedAd)
            {
                watchAdButton.SetActive(false);
            }
            else
            {
                watchAdButton.SetActive(true);
            }
        }

        isFinalRevive = false;
        titleImage.sprite = titleSpriteLibrary.GetSpriteByID("summon-ninja");
        titleImage.SetNativeSize();

        int count = CSNinja.singleNinja.listOfOurCharacter.Count;
        // Capped at the button count so the parallel slot arrays are never indexed past their
        // length.
        count = Mathf.Clamp(count, 0, characterButtons.Length);
        ArrangeContinueNinja(count, true);

        for (int index = 0; index < count; index++)
        {
            friendElementsContainers[index].gameObject.SetActive(false);
            // HandleNinja loads this ninja into the shared ninjaHandler, whose Level, Suffix,
            // SwordName and Weapon are read below. Each iteration overwrites it, so those reads
            // must follow this call.
            PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)CSNinja.singleNinja.listOfOurCharacter[index]);
            characterLevels[index].SetText(PublicHolder.Instance.GlobalData.ninjaHandler.NinjaLevel.ToString());
            characterHeads[index].SetSprite(PublicHolder.Instance.GlobalData.ninjaHandler.Suffix);
            priceLogo[index].sprite = currencyIconSpriteLibrary.GetSpriteByID("jade");

            // After a watched ad the price reads 0; otherwise it is CSNinja's current continue
            // price, in jade.
            if (hasWatchedAd)
            {
                priceText[index].SetText("0");
            }
            else
            {
                priceText[index].SetText(CSNinja.singleNinja.GetContinuePrice().ToString());
            }

            PublicHolder.Instance.GlobalData.Logger(" ninja handler sword is " + PublicHolder.Instance.GlobalData.ninjaHandler.SwordName.ToString(), false);
            characterWeapons[index].SetSprite(PublicHolder.Instance.GlobalData.ninjaHandler.Weapon.weaponPictureID);
        }

        StartCountDown(10);
    }

    /// <summary>
    /// Centers the first _count buttons 125 units apart with x = 125*index - (_count-1)*62.5,
    /// keeping each y, and hides the rest. Example: _count 3 gives x = -125, 0, 125.
    /// </summary>
    private void ArrangeContinueNinja(int _count, bool isPosUp = false)
    {
        for (int index = 0; index < characterButtons.Length; index++)
        {
            if (index < _count)
            {
                characterButtons[index].gameObject.SetActive(true);
                if (!isPosUp)
                {
                    characterButtons[index].anchoredPosition = new Vector2(125f * index - (_count - 1) * 62.5f, characterButtons[index].anchoredPosition.y);
                }
                else
                {
                    characterButtons[index].anchoredPosition = new Vector2(125f * index - (_count - 1) * 62.5f, characterButtons[index].anchoredPosition.y);
                }
            }
            else
            {
                characterButtons[index].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// All seven click handlers share this shape. They ignore the tap while buttons are disabled,
    /// disable buttons for 1 second against double taps, record the slot and start the continue.
    /// </summary>
    public void ClickCtuCharacter0()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(1f);
        iContinueIndex = 0;
        OnContinueCharacter();
    }

    public void ClickCtuCharacter1()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(1f);
        iContinueIndex = 1;
        OnContinueCharacter();
    }

    public void ClickCtuCharacter2()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(1f);
        iContinueIndex = 2;
        OnContinueCharacter();
    }

    public void ClickCtuCharacter3()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(1f);
        iContinueIndex = 3;
        OnContinueCharacter();
    }

    public void ClickCtuCharacter4()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(1f);
        iContinueIndex = 4;
        OnContinueCharacter();
    }

    public void ClickCtuCharacter5()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(1f);
        iContinueIndex = 5;
        OnContinueCharacter();
    }

    public void ClickCtuCharacter6()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(1f);
        iContinueIndex = 6;
        OnContinueCharacter();
    }

    public void WatchAd()
    {
        // The flag is set and the screen redrawn before the ad plays, so prices already read 0.
        // Redrawing also restarts the countdown at 10.
        hasWatchedAd = true;
        if (isFinalRevive)
        {
            ShowLastContinueCharacter();
        }
        else
        {
            ShowOurCharacter();
        }
        InterstitialHandler.PlayInterstitial(new Action<bool>(WatchAddCallback));
    }

    /// <summary>
    /// A completed ad leaves hasWatchedAd set. An incomplete one clears it and redraws with normal
    /// prices, which again restarts the countdown at 10.
    /// </summary>
    public void WatchAddCallback(bool completed)
    {
        Debug.Log("CSContinueNinjaLogic:WatchAddCallback: " + completed);
        if (!completed)
        {
            hasWatchedAd = false;
            if (isFinalRevive)
            {
                ShowLastContinueCharacter();
            }
            else
            {
                ShowOurCharacter();
            }
        }
    }

    private void OnContinueCharacter()
    {
        // The countdown is paused first, so it cannot expire while the server request is pending.
        PauseCountDown();
        // With no heartbeat, it subscribes (removing first so the handler is never added twice)
        // and reconnects; BeforeContinueCharacter then runs when the network status changes. With
        // a heartbeat it runs at once, before the next line.
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeContinueCharacter;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += BeforeContinueCharacter;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            BeforeContinueCharacter(true);
        }
        CSNinja.singleNinja.isContinueForCoin = true;
    }

    private void BeforeContinueCharacter(bool isSuccess)
    {
        // Runs once per reconnect attempt because it unsubscribes itself. On failure nothing is
        // sent and the countdown stays paused.
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeContinueCharacter;

        if (isSuccess)
        {
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_PayContinueFee_Event -= OnPayContinueFee;
            PublicHolder.Instance.NetworkCallback.Callback_PayContinueFee_Event += OnPayContinueFee;

            byte titleExam = 0;
            if (PublicHolder.Instance.GlobalData.isTitleExam)
            {
                titleExam = 1;
            }

            // The continue number is CSNinja's count + 1. It becomes 5 when an ad was watched, or
            // on the first continue when the chosen slot is a friend. Example: count 0, slot 1,
            // two friends gives 5.
            int continueNum = CSNinja.singleNinja.iContinueNum + 1;
            if (hasWatchedAd || (continueNum == 1 && iContinueIndex < CSNinja.singleNinja.listOfContinueNinja.Count))
            {
                continueNum = 5;
            }

            PublicHolder.Instance.GlobalData.client.PayContinueFee(PublicHolder.Instance.GlobalData.myId, titleExam, (byte)continueNum, 0u, true);
        }
    }

    private void OnPayContinueFee(bool isSuccess, DataFormat.Table tab)
    {
        // The handler unsubscribes itself, so each request's response is handled once.
        PublicHolder.Instance.NetworkCallback.Callback_PayContinueFee_Event -= OnPayContinueFee;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        // Defaults to -4 with message entry 0. These apply when the call failed, the table is
        // empty or the first cell is not an integer.
        int result = -4;
        string message = PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[0];

        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            if (!int.TryParse(tab.Value[0][0], out result))
            {
                result = -4;
            }

            // Codes 0 to -4 pass cells [0][2] and [0][1] to Bank.Reset. Codes -2 and -3 also pause
            // the countdown and open the buy screen with argument 1 or 0. Any other code logs a
            // sync error, leaves the bank alone and keeps message entry 0.
            switch (result)
            {
                case 0:
                    message = string.Empty;
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
                    break;
                case -1:
                    message = PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[1];
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
                    break;
                case -2:
                    message = PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[2];
                    PauseCountDown();
                    CSBtnManager.singleBtnManager.ShowBuyCoin(1);
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
                    break;
                case -3:
                    message = PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[3];
                    PauseCountDown();
                    CSBtnManager.singleBtnManager.ShowBuyCoin(0);
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
                    break;
                case -4:
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
                    break;
                default:
                    SwrveGameMetricCalculator.Instance.LogErrorEvent("sync_error", "pay_continue_fee", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
                    break;
            }
        }

        // Only code 0 continues the run. Any other code shows the message for 2 seconds, and the
        // countdown resumes except after -2 or -3, while the buy screen is open.
        if (result == 0)
        {
            AfterContinueCharacter();
        }
        else
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord(message, 2f);
            CSNinja.singleNinja.isContinueForCoin = false;
            if (result != -2 && result != -3)
            {
                StartCountDownFromPrevious();
            }
        }
    }

    private void AfterContinueCharacter()
    {
        AndroidBackButtonHandler.enableBackButton = true;
        CSNinja.singleNinja.isContinueForCoin = false;
        // The slot and the ad flag go to ContinueCharacter. hasWatchedAd is then cleared, so the
        // next death starts without a free continue.
        CSNinja.singleNinja.ContinueCharacter(iContinueIndex, hasWatchedAd);
        hasWatchedAd = false;
    }

    public void ClickShowCoins()
    {
        CSBtnManager.singleBtnManager.ClickShowCoins();
        // Saves the remaining seconds so StartCountDownFromPrevious can resume from here.
        timeRemaining = iFixTime;
    }

    public void ClickShowJade()
    {
        CSBtnManager.singleBtnManager.ClickShowJade();
        timeRemaining = iFixTime;
    }

    public void ClickSkipBtn()
    {
        AndroidBackButtonHandler.enableBackButton = true;
        CSNinja.singleNinja.SkipContinueGame();
    }

    /// <summary>
    /// Returns the first matching hint: a competition rival within 10%, the player's own best
    /// within 10%, the horn distance, or the nearest higher friend within 10%. Tutorial mode or any
    /// exception gives an empty string.
    /// </summary>
    private string GetDeathHint()
    {
        try
        {
            if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
            {
                return string.Empty;
            }

            int score = (int)CSNinja.singleNinja.Score_Total;
            CSGlobalData gd = PublicHolder.Instance.GlobalData;

            // The competition hint needs a score above the player's best but below the top entry's
            // weekly score, in a list of more than one entry.
            if (score > gd.myBestScore
                && gd.AllCompetitions.ListAllCompetition != null
                && gd.AllCompetitions.ListAllCompetition.Count > 1
                && score < gd.AllCompetitions.ListAllCompetition[0].thisWeekHighScore)
            {
                CSGlobalData.CompetitionProperty me = gd.AllCompetitions.ListAllCompetition.Find(obj => obj != null ? obj.id == gd.myId : false);
                if (me != null)
                {
                    // Walks from the player's own Idx, used as a list position, toward rank 0. The
                    // first higher-scoring rival within 90% wins. Example: rival 1000, score 950
                    // gives "51" points needed; the rank is shown 1-based.
                    for (int rank = me.Idx; rank >= 0; rank--)
                    {
                        if (score < gd.AllCompetitions.ListAllCompetition[rank].thisWeekHighScore
                            && score >= gd.AllCompetitions.ListAllCompetition[rank].thisWeekHighScore * 0.9
                            && gd.myId != gd.AllCompetitions.ListAllCompetition[rank].id)
                        {
                            CSGlobalData.CompetitionProperty rival = gd.AllCompetitions.ListAllCompetition[rank];
                            if (rival == null)
                            {
                                continue;
                            }
                            return PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[4]
                                + (rival.thisWeekHighScore - score + 1L).ToString()
                                + PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[5]
                                + rival.nickname
                                + PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[6]
                                + (rank + 1).ToString()
                                + PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[7];
                        }
                    }
                }
            }

            // Within 10% below the player's best: best 2000 and score 1850 qualify (1850 >= 1800),
            // and the gap shown is 151.
            if (score < gd.myBestScore && score >= gd.myBestScore * 0.9)
            {
                return PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[4]
                    + (gd.myBestScore - score + 1L).ToString()
                    + PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[8];
            }

            if (CSNinja.singleNinja.theHornCD != null)
            {
                CSChangeBGCD hornCD = CSNinja.singleNinja.theHornCD.GetComponent<CSChangeBGCD>();
                // Meters left = fDistance - (distance now - distance when fixed). Example: 500 -
                // (1300 - 1000) = 200. At 0 or below, message entry 10 is shown instead.
                int remaining = (int)(hornCD.fDistance - (CSNinja.singleNinja.flDistance - hornCD.flFixDis));
                if (remaining > 0)
                {
                    return "Run another " + remaining.ToString() + PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[9];
                }
                return PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[10];
            }

            if (gd.AllFriends.ListAllFriend != null
                && gd.AllFriends.ListAllFriend.Count > 1
                && score < gd.AllFriends.ListAllFriend[0].thisWeekHighScore)
            {
                CSGlobalData.FriendProperty me = gd.AllFriends.ListAllFriend.Find(obj => obj != null ? obj.id == gd.myId : false);
                if (me != null)
                {
                    // Only the nearest higher-scoring friend above the player is considered: it is
                    // returned if within 90%, otherwise the loop breaks. A null entry is skipped
                    // and the search goes on.
                    for (int rank = me.Idx; rank >= 0; rank--)
                    {
                        if (score < gd.AllFriends.ListAllFriend[rank].thisWeekHighScore && gd.myId != gd.AllFriends.ListAllFriend[rank].id)
                        {
                            CSGlobalData.FriendProperty rival = gd.AllFriends.ListAllFriend[rank];
                            if (rival == null)
                            {
                                continue;
                            }
                            if (score >= rival.thisWeekHighScore * 0.9)
                            {
                                return PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[4]
                                    + (rival.thisWeekHighScore - score + 1L).ToString()
                                    + PublicHolder.Instance.WordsInNinja.StrWordsInContinueNinjaLogic[11]
                                    + rival.nickname + " !";
                            }
                            break;
                        }
                    }
                }
            }

            return string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Shows the single revive with the ninja in use. Its cost text of 10 jade, or 0 after an ad,
    /// matches the checks in ClickMoneyContinue and OnBuyResurrection.
    /// </summary>
    public void ShowLastContinueCharacter()
    {
        isFinalRevive = true;
        if (watchAdButton != null)
        {
            if (InterstitialHandler.noAdsFound || hasWatchedAd)
            {
                watchAdButton.SetActive(false);
            }
            else
            {
                watchAdButton.SetActive(true);
            }
        }

        titleImage.sprite = titleSpriteLibrary.GetSpriteByID("+1-life");
        titleImage.SetNativeSize();
        purchaseRevivalRoot.gameObject.SetActive(true);

        if (hasWatchedAd)
        {
            purchaseRevivalCostText.text = "0";
        }
        else
        {
            purchaseRevivalCostText.text = "10";
        }

        purchaseRevivalHead.SetSprite(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
        purchaseRevivalWeapon.SetSprite(PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.weaponPictureID);
        StartCountDown(10);
    }

    public void ClickMoneyContinue()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(1f);
        // Without an ad and with fewer than 10 jades, it opens the buy screen and stops the
        // countdown instead of sending a request.
        if (!hasWatchedAd && PublicHolder.Instance.GlobalData.Bank.Jades < 10ul)
        {
            CSBtnManager.singleBtnManager.ShowBuyCoin(0);
            isCountDown = false;
            return;
        }

        // Same reconnect pattern as OnContinueCharacter, with OnBuyResurrection as the
        // continuation.
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnBuyResurrection;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnBuyResurrection;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnBuyResurrection(true);
        }
    }

    private void OnBuyResurrection(bool isConnected)
    {
        // The result handler is subscribed even when not connected, and the failure path below
        // removes it again.
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnBuyResurrection;
        PublicHolder.Instance.NetworkCallback.Callback_BuyResurrection_Event -= OnResurrectionPay;
        PublicHolder.Instance.NetworkCallback.Callback_BuyResurrection_Event += OnResurrectionPay;

        if (isConnected)
        {
            // Costs 10, or 0 after an ad; the ad flag is consumed here.
            uint cost = 10u;
            if (hasWatchedAd)
            {
                cost = 0u;
                hasWatchedAd = false;
            }
            PublicHolder.Instance.GlobalData.client.BuyResurrection(PublicHolder.Instance.GlobalData.myId, cost, true);
            isCountDown = false;
            CSCallBackEvent.singleCallBack.ShowWaitBuy();
        }
        else
        {
            // No connection is handled as a failed payment.
            OnResurrectionPay(false, null);
        }
    }

    private void OnResurrectionPay(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_BuyResurrection_Event -= OnResurrectionPay;
        // Re-enables buttons and stores the outcome. The UI work is left to Update through
        // isHandlePayCallBack, a bank sync is requested and ticking is re-armed.
        CSBtnManager.singleBtnManager.isBtnNotWork = false;

        if (isSuccess)
        {
            PayStatus = CCChannelPayStatus.PayStatus_PaySuccess;
            PayDescription = "Resurrection Successful.";
            Debug.Log(PayDescription + ", " + tab.ToString());
        }
        else
        {
            PayStatus = CCChannelPayStatus.PayStatus_PayFail;
            PayDescription = "Resurrection Failed.";
            Debug.Log(PayDescription);
        }

        isHandlePayCallBack = true;
        PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();
        isCountDown = true;
    }

    /// <summary>
    /// The native channel payment callback is one-shot: it unsubscribes itself and stores the
    /// result for Update.
    /// </summary>
    public void HanlePayCallback(CCChannelPayStatus payStatus, string descrp)
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
        PayStatus = payStatus;
        PayDescription = descrp;
        isHandlePayCallBack = true;
    }

    private void LadeHanlePayCallback(CCChannelPayStatus payStatus, string descrp)
    {
        CSCallBackEvent.singleCallBack.HideWaitBuy();
        // The countdown restarts at 10 for every outcome. The wait-tips case then stops it again
        // while the confirmation panel is shown.
        StartCountDown(10);

        switch (payStatus)
        {
            // Success clears isContinueForCoin and continues the run through
            // MoneyContinueCharacter; any status other than wait-tips just shows its description
            // for 2 seconds.
            case CCChannelPayStatus.PayStatus_PaySuccess:
                CSNinja.singleNinja.isContinueForCoin = false;
                CSNinja.singleNinja.MoneyContinueCharacter();
                break;
            case CCChannelPayStatus.PayStatus_ShowContinueWaitTips:
                isCountDown = false;
                purchaseConfirmationRoot.gameObject.SetActive(true);
                break;
            default:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(descrp, 2f);
                break;
        }
    }

    public void ClickConfirmBuyContinue()
    {
        // Removes and re-adds the handler so a repeated confirm never subscribes twice, then asks
        // the channel handler to validate the resurrection payment.
        PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
        PublishChannelHandler.Singleton.EventPayNativeCallback += HanlePayCallback;
        PublishChannelHandler.Singleton.continueValidateResurrectionPay();
    }

    public void ClickCancelBuyContinue()
    {
        ClickSkipBtn();
    }

    private void OnDestroy()
    {
        // Removes the native payment, network status, continue-fee and bank subscriptions added by
        // this component.
        PublishChannelHandler.Singleton.EventPayNativeCallback -= HanlePayCallback;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeContinueCharacter;
        PublicHolder.Instance.NetworkCallback.Callback_PayContinueFee_Event -= OnPayContinueFee;
        PublicHolder.Instance.GlobalData.Bank.DelNotify(new CSGlobalData.BankSystem.NotifyMe(UpdateCoinNum));
        PublicHolder.Instance.GlobalData.Bank.DelNotify(new CSGlobalData.BankSystem.NotifyMe(UpdateJadeNum));
    }
}
