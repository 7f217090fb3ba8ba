/*
 * Shows the end-of-competition rank reward panel and claims the reward from the server.
 * ShowRankBonus either borrows the shared ranked leaderboard from CSNinja by reparenting it under
 * this panel, or goes straight to the reward view. Confirming sends a heartbeat, waits on the
 * network status event if that fails, then requests the reward. The reply sets rank, fame and
 * coin, returns the leaderboard to its own parent and shows the reward view. Destroying the panel
 * applies the stored reply's columns, picks the next pop-up and removes the callbacks this class
 * subscribes.
 */
using System;
using System.Collections.Generic;
using DataFormat;
using UnityEngine;
using UnityEngine.UI;

public class CSRankBonus : MonoBehaviour
{
	/// <summary>
	/// Panel holding the borrowed leaderboard; it is shown and hidden by setting its scale to one
	/// or zero, not by SetActive.
	/// </summary>
	public Transform leaderboardContainer;
	/// <summary>
	/// Panel with rank, name, fame and coin; its scale is always set opposite to
	/// leaderboardContainer's.
	/// </summary>
	public Transform rewardContainer;
	/// <summary>
	/// Parent that CSNinja.leaderboardMoveableContainer is moved under while the pre-rank
	/// leaderboard is shown.
	/// </summary>
	public Transform leaderboardParent;
	public Transform buttonLeague;
	public DynamicSpriteText rankText;
	public Text playerName;
	public RawImage playerImage;
	public Image rankImage;
	public uGUISpriteLibrary rankImageLibrary;
	/// <summary>
	/// Moved to anchored x zero when the coin entry is hidden, so fame is shown alone.
	/// </summary>
	public RectTransform fameContainer;
	public Transform currencyContainer;
	public Text fameText;
	public Text currencyText;
	public uGUISpriteLibrary leagueImageLibrary;

	public Transform acceptButton;
	public Transform shareButton;

	/// <summary>
	/// Fame and coin from the last successful reward reply; on a fresh component both are zero, so
	/// a direct ShowRewardBoard shows +0 fame and hides the coin entry.
	/// </summary>
	private int iFame;
	private int iCoin;
	private int iTitle;

	/// <summary>
	/// Holds the rank XORed with GlobalData.myintSecretor; read and write it only through iRank,
	/// which XORs with the same value again and so returns what was set.
	/// </summary>
	private int mRank;
    public int iRank
    {
        get
        {
            return mRank ^ PublicHolder.Instance.GlobalData.myintSecretor;
        }
        set
        {
            mRank = value ^ PublicHolder.Instance.GlobalData.myintSecretor;
        }
    }
    /// <summary>
    /// Reward reply kept for OnDestroy, which reads title, fame and bank columns from its first
    /// row; it is set only when the reply's result code is 0.
    /// </summary>
    private DataFormat.Table preTab;

    void Start()
    {
        shareButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs when the player icon arrives after ShowRankBonus found it missing; shows the texture,
    /// or hides the image on null, then unsubscribes itself so one subscription fires at most once.
    /// </summary>
    void OnYixinIconRetrievedOver(Texture2D icon)
    {
        if (icon != null)
        {
            playerImage.gameObject.SetActive(true);
            playerImage.texture = icon;
        }
        else
        {
            playerImage.gameObject.SetActive(false);
        }
        PublishChannelHandler.Singleton.PlayerInfo.OnIconRetrived -= OnYixinIconRetrievedOver;
    }

	/// <summary>
	/// _Rank is zero-based: on the leaderboard path it is the scroll index, and on the direct path
	/// iRank becomes _Rank + 1, so 0 is shown as rank 1.
	/// </summary>
	public void ShowRankBonus(int _Rank, bool isShowPreRank)
	{
        // Both pending-show flags are cleared as soon as the panel opens, whichever view follows.
        PublicHolder.Instance.GlobalData.isShowRankRewardWithBoard = false;
        PublicHolder.Instance.GlobalData.isShowRankRewardWithoutBoard = false;
        // The image shows only when the profile is retrieved and its texture is present; while the
        // icon is still being fetched it stays hidden until OnYixinIconRetrievedOver runs.
        if (PublishChannelHandler.Singleton.PlayerInfo.Retrived)
        {
            if (PublishChannelHandler.Singleton.PlayerInfo.IsGetIcon)
            {
                if (PublishChannelHandler.Singleton.PlayerInfo.ProfileTex != null)
                {
                    playerImage.gameObject.SetActive(true);
                    playerImage.texture = PublishChannelHandler.Singleton.PlayerInfo.ProfileTex;
                }
                else
                {
                    playerImage.gameObject.SetActive(false);
                }
            }
            else
            {
                playerImage.gameObject.SetActive(false);
                PublishChannelHandler.Singleton.PlayerInfo.OnIconRetrived += OnYixinIconRetrievedOver;
            }
        }
        else
        {
            playerImage.gameObject.SetActive(false);
        }

		//pre rank show competitions
        if (isShowPreRank && PublicHolder.Instance.GlobalData.AllCompetitionsRewards.ListAllCompetition.Count > 0)
        {
            // isHideRankReward stays true until OnGetCompetitionReward resets it.
            PublicHolder.Instance.GlobalData.isHideRankReward = true;
            leaderboardContainer.localScale = Vector3.one;
            rewardContainer.localScale = Vector3.zero;
            buttonLeague.localScale = Vector3.one;
            // Switches the shared leaderboard from the friends tab to the ranked tab before
            // borrowing it.
            CSNinja.singleNinja.leaderboardFriendsList.gameObject.SetActive(false);
            CSNinja.singleNinja.leaderboardFriendButtonActive.gameObject.SetActive(false);
            CSNinja.singleNinja.leaderboardAddFriendButton.gameObject.SetActive(false);
            CSNinja.singleNinja.leaderboardRankedScrollList.gameObject.SetActive(true);
            CSNinja.singleNinja.leaderboardRankedButtonActive.gameObject.SetActive(true);
            CSNinja.singleNinja.leaderboardRankedRulesContainer.gameObject.SetActive(true);
            // Reparents the shared container and zeroes position, anchored position and offsets so
            // it fills leaderboardParent; SetLeaderboardParent reverses this with the same steps.
            CSNinja.singleNinja.leaderboardMoveableContainer.SetParent(leaderboardParent);
            CSNinja.singleNinja.leaderboardMoveableContainer.transform.localPosition = new Vector3(0f, 0f, 0f);
            CSNinja.singleNinja.leaderboardMoveableContainer.transform.localScale = Vector3.one;
            RectTransform rtReparent_Refresh = CSNinja.singleNinja.leaderboardMoveableContainer.GetComponent<RectTransform>();
            rtReparent_Refresh.anchoredPosition = Vector3.zero;
            rtReparent_Refresh.offsetMin = Vector2.zero;
            rtReparent_Refresh.offsetMax = Vector2.zero;
            CSNinja.singleNinja.leaderboardRankedListTitle.text = PublicHolder.Instance.WordsInNinja.StrWordsInRankBonus[0];
            // Fills the list from the full competition list, then scrolls to _Rank without
            // animation.
            CSNinja.singleNinja.leaderboardRankedScrollList.Initialize(PublicHolder.Instance.GlobalData.AllCompetitionsRewards.ListAllCompetition);
            CSNinja.singleNinja.leaderboardRankedScrollList.ScrollToIndex(_Rank, false, 0.5f, null);

            // The rules panel is active but scaled to zero, so it stays hidden in this view.
            CSNinja.singleNinja.leaderboardRankedRulesContainer.localScale = Vector3.zero;

            // A second scroll, 0.1 seconds later, moves the list to GlobalData.iCurRank instead of
            // _Rank.
            Invoke("AdjustToShowRankCompetition", 0.1f);
        }
        else
        {
            iRank = _Rank + 1;
            ShowRewardBoard();
        }
	}

    private void AdjustToShowRankCompetition()
    {
        CSNinja.singleNinja.leaderboardRankedScrollList.ScrollToIndex(PublicHolder.Instance.GlobalData.iCurRank, false, 0.5f, null);
    }

	/// <summary>
	/// Shows the reward view from the current iRank, iFame and iCoin; it is reached directly from
	/// ShowRankBonus or, after a successful reply, through AfterConfirmScore.
	/// </summary>
	void ShowRewardBoard()
	{
        CSAudioControl.singleAudio.PlayAu_Applause();

        rewardContainer.localScale = Vector3.one;
        leaderboardContainer.localScale = Vector3.zero;

        rankText.SetText(iRank.ToString());
        playerName.text = PublicHolder.Instance.GlobalData.myNickName;

        // A zero or negative coin hides the currency entry and moves fame to anchored x zero; fame
        // always gets a plus sign, e.g. iFame 30 shows +30.
        if (iCoin <= 0)
        {
            currencyContainer.localScale = Vector3.zero;
            fameContainer.anchoredPosition = new Vector2(0f, fameContainer.anchoredPosition.y);
            fameText.text = "+" + iFame.ToString();
        }
        else
        {
            fameText.text = "+" + iFame.ToString();
            currencyText.text = "+" + iCoin.ToString();
        }

        // Running tweens are stopped first so a repeated call restarts them; share pops in over
        // 0.5 seconds and accept follows after a 0.5-second delay.
        iTween.Stop(shareButton.gameObject);
        iTween.Stop(acceptButton.gameObject);
        iTween.ScaleTo(shareButton.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.spring));
        iTween.ScaleTo(acceptButton.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", 0.5f, "easetype", iTween.EaseType.spring));
	}
	
	/// <summary>
	/// Ignored while the button manager is blocked; otherwise it blocks buttons for 5 seconds, and
	/// OnGetCompetitionReward clears that block on any reply.
	/// </summary>
	public void ClickConfirmScore()
	{
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(5f);
        // A failed heartbeat defers the request: OnClickAcceptRankBonus is subscribed to the
        // network status event (removed first so it is never added twice), a wait circle is shown
        // and EnableServer(false) is called.
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAcceptRankBonus;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickAcceptRankBonus;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnClickAcceptRankBonus(true);
        }
	}

    /// <summary>
    /// Receives the connection result; it always hides the wait circle and unsubscribes itself, and
    /// on false no reward request is sent.
    /// </summary>
    private void OnClickAcceptRankBonus(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAcceptRankBonus;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionReward_Event -= OnGetCompetitionReward;
            PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionReward_Event += OnGetCompetitionReward;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            // Requests this player's competition reward; the answer arrives in
            // OnGetCompetitionReward, subscribed just above with the same remove-then-add guard.
            PublicHolder.Instance.GlobalData.client.GetCompetitionReward(PublicHolder.Instance.GlobalData.myId, true);
        }
    }

    /// <summary>
    /// Handles the reward reply. Shared flags are reset first on every outcome. Only a reply whose
    /// first row has column 0 parsing to 0 shows the reward view; failure, a null or empty table,
    /// any other code, or an unparseable one (mapped to -1) returns the leaderboard and destroys
    /// the panel.
    /// </summary>
    private void OnGetCompetitionReward(bool isSuccess, DataFormat.Table tab)
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionReward_Event -= OnGetCompetitionReward;
        CSNinja.singleNinja.isShowNewRank = true;
        PublicHolder.Instance.GlobalData.isHideRankReward = false;
        CSNinja.singleNinja.isBonus = false;
        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            PublicHolder.Instance.GlobalData.Logger(" on get competition reward" + tab.ToString(), false);
            int iResult = 0;
            if (!int.TryParse(tab.Value[0][0], out iResult))
            {
                iResult = -1;
            }
            switch (iResult)
            {
                case 0:
                    // Kept so that OnDestroy can apply the title, fame and bank values when the
                    // panel closes.
                    preTab = tab;
                    int _tmpBestLast = 0;
                    // Column 9 is the rank; an unparseable value falls back to 1.
                    if (!int.TryParse(tab.Value[0][9], out _tmpBestLast))
                    {
                        _tmpBestLast = 1;
                    }
                    iRank = _tmpBestLast;
                    // Maps rank to iTitle: 1 gives 0, 2 gives 1, 3 gives 2, anything else up to 10
                    // (including 0 or negative) gives 3, and above 10 gives 4; e.g. rank 7 gives 3
                    // and rank 11 gives 4.
                    if (_tmpBestLast == 1)
                    {
                        iTitle = 0;
                    }
                    else if (_tmpBestLast == 2)
                    {
                        iTitle = 1;
                    }
                    else if (_tmpBestLast == 3)
                    {
                        iTitle = 2;
                    }
                    else if (_tmpBestLast <= 5)
                    {
                        iTitle = 3;
                    }
                    else if (_tmpBestLast <= 10)
                    {
                        iTitle = 3;
                    }
                    else
                    {
                        iTitle = 4;
                    }
                    // Columns 3 and 4 give fame and coin, each zero when unparseable; a zero coin
                    // later hides the currency entry.
                    if (!int.TryParse(tab.Value[0][3], out iFame))
                    {
                        iFame = 0;
                    }
                    if (!int.TryParse(tab.Value[0][4], out iCoin))
                    {
                        iCoin = 0;
                    }

                    // The score for the analytics event is this player's weekly high score from
                    // the competition list, or the text error when the player has no entry.
                    CSGlobalData.CompetitionProperty _tmp1 = PublicHolder.Instance.GlobalData.AllCompetitionsRewards.ListAllCompetition.Find(x => x.id == PublicHolder.Instance.GlobalData.myId);
                    string _score = string.Empty;
                    if (_tmp1 != null)
                    {
                        _score = _tmp1.thisWeekHighScore.ToString();
                    }
                    else
                    {
                        _score = "error";
                    }
                    // Builds the attribute map for a named analytics event; the event name ends
                    // with the subtype, giving gameplay.leaderboard.daily.
                    Dictionary<string, string> _attrib1 = new Dictionary<string, string>();
                    _attrib1.Add("event", "gameplay");
                    _attrib1.Add("event_type", "leaderboard");
                    _attrib1.Add("event_subtype", "daily");
                    _attrib1.Add("score", _score);
                    _attrib1.Add("leaderboard_rank", iRank.ToString());
                    _attrib1.Add("player_rank", PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex.ToString());
                    _attrib1.Add("league_name", PublicHolder.Instance.GlobalData.PoolName[(int)PublicHolder.Instance.GlobalData.lastPoolType]);
                    _attrib1.Add("sc1_change", iCoin.ToString());
                    _attrib1.Add("xp_change", iFame.ToString());
                    SwrveComponent.Instance.SDK.NamedEvent("gameplay.leaderboard." + _attrib1["event_subtype"], _attrib1);

                    // Column 10 sets the week-new-rank flag only when its trimmed text is exactly
                    // 1.
                    CSNinja.singleNinja.isWeekNewRank = (tab.Value[0][10].Trim().Equals("1"));

                    // Returns the leaderboard to its own parent before showing the reward view.
                    AfterConfirmScore();
                    break;

                default:
                    SetLeaderboardParent();
                    Destroy(gameObject);
                    break;
            }
        }
        else
        {
            SetLeaderboardParent();
            Destroy(gameObject);
        }
    }
	
	void AfterConfirmScore()
	{
        SetLeaderboardParent();

        ShowRewardBoard();
	}

    /// <summary>
    /// Puts the shared container back under CSNinja's own parent with the same zeroed layout used
    /// when borrowing it. It also restores the list title to entry 1 and hides this panel's
    /// leaderboard and the ranked scroll list.
    /// </summary>
    void SetLeaderboardParent()
    {
        CSNinja.singleNinja.leaderboardRankedListTitle.text = PublicHolder.Instance.WordsInNinja.StrWordsInRankBonus[1];
        CSNinja.singleNinja.leaderboardMoveableContainer.SetParent(CSNinja.singleNinja.leaderboardContainerParent);
        CSNinja.singleNinja.leaderboardMoveableContainer.transform.localPosition = new Vector3(0f, 0f, 0f);
        CSNinja.singleNinja.leaderboardMoveableContainer.transform.localScale = Vector3.one;
        RectTransform rtReparent = CSNinja.singleNinja.leaderboardMoveableContainer.GetComponent<RectTransform>();
        rtReparent.anchoredPosition = Vector3.zero;
        rtReparent.offsetMin = Vector2.zero;
        rtReparent.offsetMax = Vector2.zero;
        leaderboardContainer.localScale = Vector3.zero;
        CSNinja.singleNinja.leaderboardRankedScrollList.gameObject.SetActive(false);
    }

	/// <summary>
	/// Closing the panel leaves all follow-up work to OnDestroy.
	/// </summary>
	public void ClickAcceptRankBonus()
	{
        Destroy(gameObject);
	}
	
	/// <summary>
	/// Hides both buttons at once, then opens the share picture full-screen on the main canvas and
	/// passes this panel's transform as its close-message target.
	/// </summary>
	public void ClickShareBtn()
	{
        PublicHolder.Instance.GlobalData.theYixinShareType = YixinShareWordType.AcceptRankBonus;
        CSAudioControl.singleAudio.PlayAu_Shutter();
        iTween.Stop(shareButton.gameObject);
        iTween.Stop(acceptButton.gameObject);
        shareButton.localScale = Vector3.zero;
        acceptButton.localScale = Vector3.zero;

        GameObject _theSharePicture = (GameObject) Instantiate(CSNinja.singleNinja.sharePicturePrefab);
        _theSharePicture.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
        _theSharePicture.transform.localPosition = Vector3.zero;
        _theSharePicture.transform.localScale = Vector3.one;
        RectTransform _tmpPicRect = _theSharePicture.GetComponent<RectTransform>();
        _tmpPicRect.anchoredPosition = Vector3.zero;
        _tmpPicRect.offsetMin = Vector2.zero;
        _tmpPicRect.offsetMax = Vector2.zero;
        _theSharePicture.GetComponent<CSShareLogic>().onCloseMessageTarget = (transform);
	}

    /// <summary>
    /// Replays the same button pop-in as ShowRewardBoard.
    /// </summary>
    void OnCloseShareBtn()
    {
        iTween.Stop(shareButton.gameObject);
        iTween.Stop(acceptButton.gameObject);
        iTween.ScaleTo(shareButton.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.spring));
        iTween.ScaleTo(acceptButton.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", 0.5f, "easetype", iTween.EaseType.spring));
    }
    /// <summary>
    /// Applies title and fame from columns 1 and 2 and bank values from columns 5 and 6 only when
    /// the reply had those fields, then drops both network subscriptions and the icon callback so no
    /// callback reaches a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        // When the title reset returns true, the level-up path runs and a rank update is flagged;
        // otherwise IsNewSystemLoading chooses which loading pop-up is shown.
        if (preTab != null && preTab.FieldCount > 2 && PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(preTab.Value[0][1], preTab.Value[0][2]))
        {
            CSNinja.singleNinja.InitLevelUp();
            PublicHolder.Instance.GlobalData.isLevelUpRequireRankUpdate = true;
        }
        else if (PublicHolder.Instance.GlobalData.IsNewSystemLoading)
        {
            CSNinja.singleNinja.NewLoadingPopUp();
        }
        else
        {
            CSNinja.singleNinja.ShowLoadingPopUp();
        }
        if (preTab != null && preTab.FieldCount > 6)
        {
            PublicHolder.Instance.GlobalData.Bank.Reset(preTab.Value[0][5], preTab.Value[0][6], true);
        }
        // theBlack is hidden whenever the panel is destroyed.
        CSNinja.singleNinja.theBlack.gameObject.SetActive(false);
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAcceptRankBonus;
        PublicHolder.Instance.NetworkCallback.Callback_GetCompetitionReward_Event -= OnGetCompetitionReward;
        PublishChannelHandler.Singleton.PlayerInfo.OnIconRetrived -= OnYixinIconRetrievedOver;
    }
}
