/*
 * Shows a results popup when the player has climbed the weekly competition ranking or overtaken
 * someone in the friend list. ShowPassFriendAnim stores the old and new 0-based indices and picks
 * the rank view first, then the friend view. When neither improved, the popup destroys itself.
 * Each view fills the player and rival slots from global lists, plays the pass animation, swaps to
 * the post-pass numbers after 1.5 seconds, scales the buttons in and sends an analytics event.
 * Closing after the rank view goes on to the friend view when the friend index also improved, so
 * one instance can show both in turn.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Protocol;
using System;
using System.Collections.Generic;

public class CSPassFriendLogic : MonoBehaviour {

	public DynamicSpriteText friendRank;
	public Text friendName;
	public DynamicSpriteText friendScore;
	public RawImage friendLogo;
	public DynamicImage friendHead;
	public Transform friendContainer;
	public Transform lightContainer;

	public Transform playerContainer;
	public Transform rankUpContainer;
	public DynamicSpriteText playerRank;
	public Text playerName;
	public DynamicSpriteText playerScore;
	public RawImage playerLogo;
	public DynamicImage playerHead;

	public Transform friendsContainer;
	public Transform passedContainer;

	public Transform dailyRankUp;


	public Transform shareButton;
	public Transform confirmButton;

    public GameObject ObjRatingAppStore;

	/// <summary>
	/// True while the rank view is on screen. ClickShareBtn uses it to choose the share wording,
	/// and ClosePassedFriend uses it to decide whether a friend view still follows. ShowFriendPass
	/// clears it.
	/// </summary>
	private bool isRankShow = false;

	/// <summary>
	/// 0-based positions in the competition list. A smaller value is a better place, and it is
	/// shown to the user as index plus one.
	/// </summary>
	private int iOldRank;
	private int iNewRank;

	/// <summary>
	/// 0-based positions in the friend list, ordered the same way as the rank indices.
	/// </summary>
	private int iOldFriend;
	private int iNewFriend;

	/// <summary>
	/// Friend shown in the friend view. It is kept so the icon callback and OnDestroy can find the
	/// same InGameFriends entry to unsubscribe from.
	/// </summary>
	private CSGlobalData.FriendProperty _fpFriend;

	void Start () {
		// The back button stays off until delayToEnableButton turns it on and registers
		// ClosePassedFriend.
		AndroidBackButtonHandler.enableBackButton = false;
		shareButton.gameObject.SetActive(true);
	}
	
	public void ShowPassFriendAnim(int _oldRank,int _newRank,int _oldFriend,int _newFriend){
		isRankShow = true;
		iOldRank = _oldRank;
		iNewRank = _newRank;
		iOldFriend = _oldFriend;
		iNewFriend = _newFriend;
		// Example: old 5 and new 2 is a climb of three places, so the rank view runs and later
		// shows 6 and then 3. Equal or worse indices in both lists leave nothing to show.
		if (_oldRank > _newRank) {
			ShowRankPass ();
		} else if (_oldFriend > _newFriend) {
			ShowFriendPass();
		} else {
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Shows the rank pass.
	/// </summary>
	private void ShowRankPass(){
		try{
			// The rank view uses head sprites only, so the logos are hidden and the heads are set
			// back to full scale.
			playerLogo.gameObject.SetActive(false);
			friendLogo.gameObject.SetActive(false);
			playerHead.transform.localScale = Vector3.one;
			friendHead.transform.localScale = Vector3.one;
			CSAudioControl.singleAudio.PlayAu_Applause ();
			dailyRankUp.gameObject.SetActive(true);

			// An out-of-range index comes back as the first entry, not as null. Null here only
			// comes from a null list element. An empty list throws into the catch below, which
			// also destroys the popup.
			CSGlobalData.CompetitionProperty oldCP = GetCPByRank (iOldRank);
			if(oldCP == null){
				Destroy(this.gameObject);
				return;
			}
			playerName.text = PublicHolder.Instance.GlobalData.myNickName;
			playerRank.SetText((iOldRank + 1).ToString());
			playerScore.SetText(oldCP.thisWeekHighScore.ToString());
			playerHead.SetSprite(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);

			CSGlobalData.CompetitionProperty newCP = GetCPByRank (iNewRank);
			if(newCP == null){
				Destroy (this.gameObject);
				return;
			}
			friendName.text = newCP.nickname;
			friendRank.SetText ((iNewRank + 1).ToString ());
			friendScore.SetText(newCP.thisWeekHighScore.ToString());
			friendHead.SetSprite(newCP.Suffix);

			friendsContainer.GetComponent<Animation> ().Play ("UI_PassFriend_Pass");

			// The numbers swap to the post-pass state after 1.5 seconds. The buttons start at
			// scale zero and grow in after 2 and 2.3 seconds.
			Invoke ("ShowNewCPRankAndScore", 1.5f);
			shareButton.localScale = Vector3.zero;
			confirmButton.localScale = Vector3.zero;
			iTween.ScaleTo (shareButton.gameObject, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "delay", 2f));
			iTween.ScaleTo (confirmButton.gameObject, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "delay", 2.3f));
			// The back button becomes active at 1.5 seconds, before the buttons have finished
			// scaling in.
			StartCoroutine (delayToEnableButton ());
			
			Dictionary<string, string> eventParameters = new Dictionary<string, string>();
			eventParameters.Add("event", "gameplay");
			eventParameters.Add("event_type", "score_passed");
			eventParameters.Add("event_subtype", "player");
			eventParameters.Add("passed_player_id", newCP.id + string.Empty);
			eventParameters.Add("league_name", AnalyticsEventVariables.league_name);

			// The event name is built from the subtype, giving gameplay.score_passed.player here.
			SwrveComponent.Instance.SDK.NamedEvent("gameplay.score_passed." + eventParameters["event_subtype"], eventParameters);

		}catch(Exception ee){
			// Any failure while filling the view removes the popup rather than leaving it half set
			// up.
			Debug.LogError ("Exception: " + ee.ToString ());
			Destroy (this.gameObject);
		}
	}
	
	/// <summary>
	/// Shows the new CP rank and score.
	/// </summary>
	private void ShowNewCPRankAndScore(){
		PublicHolder.Instance.GlobalData.Logger (" show new cp rank " + PublicHolder.Instance.GlobalData.myBestScore, false);
		// The player takes the new place and the passed rival moves one below it. With iNewRank 2,
		// the player reads 3 and the rival reads 4. The score shown is the global best score, not
		// the one read from the list.
		playerRank.SetText((iNewRank + 1).ToString());
		playerScore.SetText(PublicHolder.Instance.GlobalData.myBestScore.ToString());
		friendRank.SetText((iNewRank + 2).ToString());
	}
	
	/// <summary>
	/// Gets the CP by rank.
	/// </summary>
	/// <returns>The CP by rank.</returns>
	/// <param name="_rank">Rank.</param>
	private CSGlobalData.CompetitionProperty GetCPByRank(int _rank){
		// Invalid indices are clamped to index 0, so a negative or too-large rank returns the top
		// entry instead of throwing. An empty list still throws.
		if (_rank < 0 || _rank >= PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Count) {
			return PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition [0];
		} 
		return PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition [_rank];
	}

	/// <summary>
	/// Shows the friend pass.
	/// </summary>
	private void ShowFriendPass(){
		try{
			// The friend view starts with logos shown and heads hidden. The branches below fall
			// back to the head sprite whenever no profile texture is available.
			playerLogo.gameObject.SetActive(true);
			friendLogo.gameObject.SetActive(true);
			playerHead.transform.localScale = Vector3.zero;
			friendHead.transform.localScale = Vector3.zero;
			CSAudioControl.singleAudio.PlayAu_Applause ();
			// Cleared here so that the next close destroys the popup instead of going on to
			// another view.
			isRankShow = false;
			dailyRankUp.gameObject.SetActive(false);
			passedContainer.gameObject.SetActive (true);

			friendsContainer.GetComponent<Animation> ().Play ("UI_PassFriend_Pass");
			
			// Uses the same clamping as the rank view, applied to the friend list.
			CSGlobalData.FriendProperty oldFP = GetFPByRank(iOldFriend);
			if(oldFP == null){
				Destroy(this.gameObject);
				return;
			}
			playerName.text = PublicHolder.Instance.GlobalData.myNickName;
			playerRank.SetText((iOldFriend + 1).ToString());
			playerScore.SetText(oldFP.thisWeekHighScore.ToString());
			playerHead.SetSprite(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
			// The player's own profile texture can replace the head sprite only for Weibo or
			// WeiXin accounts. Every other case shows the sprite.
			if(PublicHolder.Instance.GlobalData.mySnType == (int)SnsType.Weibo || PublicHolder.Instance.GlobalData.mySnType == (int)SnsType.WeiXin)
			{
				if(PublishChannelHandler.Singleton.PlayerInfo != null)
				{
					if(PublishChannelHandler.Singleton.PlayerInfo.ProfileTex != null)
					{
						playerLogo.texture = PublishChannelHandler.Singleton.PlayerInfo.ProfileTex;
						playerHead.transform.localScale = Vector3.zero;
					}
					else
					{
						playerLogo.gameObject.SetActive(false);
						playerHead.transform.localScale = Vector3.one;
					}
				}
				else
				{
					playerLogo.gameObject.SetActive(false);
					playerHead.transform.localScale = Vector3.one;
				}
			}
			else
			{
				playerLogo.gameObject.SetActive(false);
				playerHead.transform.localScale = Vector3.one;
			}
			// Stored in the field so the asynchronous icon callback and OnDestroy can reach the
			// same friend entry.
			_fpFriend = GetFPByRank(iNewFriend);
			if(_fpFriend == null){
				Destroy(this.gameObject);
				return;
			}
			friendName.text = _fpFriend.nickname;
			friendRank.SetText ((iNewFriend + 1).ToString ());
			friendScore.SetText(_fpFriend.thisWeekHighScore.ToString());
			friendHead.SetSprite(_fpFriend.Suffix);
			if(PublishChannelHandler.Singleton != null)
			{
				// Friend icons are looked up by the friend's SnID. If there is no entry, the head
				// sprite is shown.
				if(PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(_fpFriend.SnID))
				{
					if(PublishChannelHandler.Singleton.InGameFriends[_fpFriend.SnID].IsGetIcon)
					{
						if(PublishChannelHandler.Singleton.InGameFriends[_fpFriend.SnID].ProfileTex != null)
						{
							friendLogo.gameObject.SetActive(true);
							friendLogo.texture = PublishChannelHandler.Singleton.InGameFriends[_fpFriend.SnID].ProfileTex;
						}
						else
						{
							friendLogo.gameObject.SetActive(false);
							friendHead.transform.localScale = Vector3.one;
						}
					}
					else
					{
						friendLogo.gameObject.SetActive(false);
						friendHead.transform.localScale = Vector3.one;
						// The icon has not been fetched yet, so the sprite is shown for now. The
						// handler subscribes before the 64 by 64 request starts, and the callback
						// swaps in the texture when it arrives.
						PublishChannelHandler.Singleton.InGameFriends[_fpFriend.SnID].OnIconRetrived += OnYixinIconRetrievedOver;
						PublishChannelHandler.Singleton.StartRetriveGuyProfileIcon(PublishChannelHandler.Singleton.InGameFriends[_fpFriend.SnID], 64, 64);
					}
				}
				else
				{
					friendLogo.gameObject.SetActive(false);
					friendHead.transform.localScale = Vector3.one;
				}
			}
			else
			{
				friendLogo.gameObject.SetActive(false);
				friendHead.transform.localScale = Vector3.one;
			}
			Invoke ("ShowNewFPRankAndScore", 1.5f);
			shareButton.localScale = Vector3.zero;
			confirmButton.localScale = Vector3.zero;
			iTween.ScaleTo (shareButton.gameObject, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "delay", 2f));
			iTween.ScaleTo (confirmButton.gameObject, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "delay", 2.3f));
			StartCoroutine (delayToEnableButton ());

			Dictionary<string, string> eventParameters = new Dictionary<string, string>();
			eventParameters.Add("event", "gameplay");
			eventParameters.Add("event_type", "score_passed");
			eventParameters.Add("event_subtype", "friend");
			eventParameters.Add("passed_player_id", _fpFriend.id + string.Empty);
			// Unlike the rank event, this one carries no league name.
			SwrveComponent.Instance.SDK.NamedEvent("gameplay.score_passed." + eventParameters["event_subtype"], eventParameters);
		}catch(Exception ee){
			Debug.LogError ("Exception: " + ee.ToString ());
			Destroy (this.gameObject);
		}
	}
	
	/// <summary>
	/// Shows the new FP rank and score.
	/// </summary>
	private void ShowNewFPRankAndScore(){
		PublicHolder.Instance.GlobalData.Logger (" show new fp rank " + PublicHolder.Instance.GlobalData.myBestScore, false);
		// The same shift as ShowNewCPRankAndScore, using the friend indices: with iNewFriend 0,
		// the player reads 1 and the rival reads 2.
		playerRank.SetText((iNewFriend + 1).ToString());
		playerScore.SetText(PublicHolder.Instance.GlobalData.myBestScore.ToString());
		friendRank.SetText((iNewFriend + 2).ToString());
	}
	
	/// <summary>
	/// Raises the yixin icon retrieved over event.
	/// </summary>
	/// <param name="icon">Icon.</param>
	private void OnYixinIconRetrievedOver(Texture2D icon){
		if(icon != null) {
			friendLogo.gameObject.SetActive(true);
			friendLogo.texture = icon;
		} else {
			friendLogo.gameObject.SetActive(false);
		}
		// Unsubscribes after the first callback and marks the icon as fetched, so a later friend
		// view reads ProfileTex instead of requesting the icon again.
		PublishChannelHandler.Singleton.InGameFriends[_fpFriend.SnID].OnIconRetrived -= OnYixinIconRetrievedOver;
		PublishChannelHandler.Singleton.InGameFriends[_fpFriend.SnID].IsGetIcon = true;
	}
	
	/// <summary>
	/// Gets the FP by rank.
	/// </summary>
	/// <returns>The FP by rank.</returns>
	/// <param name="_rank">Rank.</param>
	private CSGlobalData.FriendProperty GetFPByRank(int _rank){
		// Clamps to the first entry in the same way as GetCPByRank, so an empty friend list
		// throws.
		if (_rank < 0 || _rank >= PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count) {
			return PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend [0];
		} 
		return PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend [_rank];	
	}
	
	/// <summary>
	/// Clicks the share button logic.
	/// </summary>
	public void ClickShareBtn(){
		// The share wording follows whichever view is on screen.
		if (isRankShow) {
			PublicHolder.Instance.GlobalData.theYixinShareType = YixinShareWordType.RankUp;
		} else {
			PublicHolder.Instance.GlobalData.theYixinShareType = YixinShareWordType.FriendUp;
		}
		// Moves the four panels to fixed positions for the share screen. OnCloseShareBtn sets them
		// to a second set of positions.
		friendContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-150, 18);
		lightContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-190, 157);
		playerContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-102, 167);
		rankUpContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-102, 113.5f);
		//show a share ui
		CSAudioControl.singleAudio.PlayAu_Shutter ();
		// The buttons are hidden while sharing. OnCloseShareBtn springs them back to full scale.
		shareButton.localScale = Vector3.zero;
		confirmButton.localScale = Vector3.zero;

        SocialManager.PhotoShareContext = "pass_friend";
		// The share overlay is parented to the main canvas and stretched to fill it by zeroing
		// both offsets.
		GameObject ObjShare = (GameObject)GameObject.Instantiate(CSNinja.singleNinja.sharePicturePrefab);
		ObjShare.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
		ObjShare.transform.localPosition = new Vector3(0,0,0);
		ObjShare.transform.localScale = Vector3.one;
		
		RectTransform sharedRect = ObjShare.GetComponent<RectTransform>();
		sharedRect.anchoredPosition = Vector3.zero;
		sharedRect.offsetMin = Vector2.zero;
		sharedRect.offsetMax = Vector2.zero;

		// The overlay gets this transform as its close target, along with the rival name as
		// currently displayed.
		ObjShare.GetComponent<CSShareLogic>().onCloseMessageTarget = transform;
		ObjShare.GetComponent<CSShareLogic> ().FriendName = friendName.text;
		ObjShare.GetComponent<CSShareLogic> ().useLarge = true;
	}
	
	/// <summary>
	/// Raises the close share button event.
	/// </summary>
	private void OnCloseShareBtn(){
		// Places the panels at these positions and brings both buttons back with a 0.3 second
		// spring scale.
		friendContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (169, -100);
		lightContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-169, 100);
		playerContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-169, 100);
		rankUpContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-169, 44);
		iTween.ScaleTo (shareButton.gameObject, iTween.Hash ("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.spring));
		iTween.ScaleTo (confirmButton.gameObject, iTween.Hash ("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.spring));
	}
	
	/// <summary>
	/// Closes the pass friend.
	/// </summary>
	public void ClosePassedFriend(){
		// Returns at once while the button manager reports buttons as not working, then calls
		// DisableBtn before acting.
		if(CSBtnManager.singleBtnManager.isBtnNotWork){
			return;
		}
		// Drops the back-button event added by delayToEnableButton. A following friend view starts
		// the coroutine again and adds a new one.
		AndroidBackButtonHandler.Instance.RemoveLastEvent ();
		CSBtnManager.singleBtnManager.DisableBtn (1);

		if (isRankShow) {
			// The rank view closes into the friend view when the friend index also improved,
			// reusing this popup.
			if(iOldFriend > iNewFriend){
				ShowFriendPass();
			}else{
				Destroy(this.gameObject);
			}
		} else {
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// Delays enabling the back button.
	/// </summary>
	/// <returns>The to enable button.</returns>
	private IEnumerator delayToEnableButton() {
		// This wait matches the 1.5 second delay before the post-pass numbers appear.
		yield return new WaitForSeconds(1.5f);
		AndroidBackButtonHandler.enableBackButton = true;
		AndroidBackButtonHandler.Instance.AddEvent (new AndroidBackButtonHandler.BackButtonEvent(ClosePassedFriend));
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		// Unsubscribes in case the popup is destroyed before the icon request answers. The null
		// checks cover a popup that never reached the friend lookup.
		if (_fpFriend != null && PublishChannelHandler.Singleton != null && PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(_fpFriend.SnID)) {
			PublishChannelHandler.Singleton.InGameFriends[_fpFriend.SnID].OnIconRetrived -= OnYixinIconRetrievedOver;
		}
		// Runs whenever the popup is destroyed, so the menu back button comes back on every close
		// path.
		CSNinja.singleNinja.ShowBackMenuBtn ();
	}

    private void ShowGoToAppStoreAndRate()
    {
        // The rating overlay uses the same canvas parenting and full stretch as the share overlay.
        GameObject ObjRatingApp = (GameObject)GameObject.Instantiate(ObjRatingAppStore);
        ObjRatingApp.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
        ObjRatingApp.transform.localPosition = new Vector3(0, 0, 0);
        ObjRatingApp.transform.localScale = Vector3.one;

        RectTransform sharedRect = ObjRatingApp.GetComponent<RectTransform>();
        sharedRect.anchoredPosition = Vector3.zero;
        sharedRect.offsetMin = Vector2.zero;
        sharedRect.offsetMax = Vector2.zero;
    }
}
