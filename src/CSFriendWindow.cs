/*
 * A Unity panel shows one player's profile and lets the user add or delete that player as a
 * friend. ShowFriendWindow fills the header from either the competition ranking list or the friend
 * list, and ShowDomainInfo fills it from a domain entry. SetScrollList, SetDragonInfo and
 * SetPvPWin fill the character tab, the mount tab and the win count. Adding and deleting follow
 * the same chain: a heartbeat check, then an optional reconnect reported through
 * NetStatusChangedEvent, then a server request whose reply handler unsubscribes itself. The player
 * picked by the Show call is kept in cp and iFriendIndex, which the later add or delete steps
 * read, so a Show call must come first.
 */
using System.Collections.Generic;
using ClientProvider;
using com.adjust.sdk;
using GameProto;
using UnityEngine;
using UnityEngine.UI;

public class CSFriendWindow : MonoBehaviour
{
	public Text name;

	public Text id;

	public Text pvpWins;

	public Text summonTimer;

	public DynamicSpriteText ninjaLevel;

	public Transform summonTimerContainer;

	public CharacterInfoScrollList characterScrollList;

	public Transform characterScrollListContainer;

	public Transform dragonListContainer;

	public Transform deleteFriendConfirmationContainer;

	public Text deleteFriendDescription;

	public uGUISpriteLibrary ninjaTitleLibrary;

	public Image ninjaTitle;

	public Transform deleteFriendButton;

	public Transform addFriendButton;

	public Transform[] characterTabButtons;

	public Transform[] mountTabButtons;

	public uGUISpriteLibrary dragonHeadLibrary;

	public uGUISpriteLibrary dragonNameLibrary;

	public Transform[] mountContainers;

	public Image[] mountHeads;

	public Image[] mountNames;

	public Transform characterBox;

	/// <summary>
	/// Index into AllFriends.ListAllFriend of the friend whose delete button was shown.
	/// ClickShowDelFriend, OnClickDelFriend and OnDeleteFriend all read it, so it must still point
	/// at the same friend when the server reply arrives.
	/// </summary>
	private int iFriendIndex;
    /// <summary>
    /// Scale of the friend's ninja model from before the delete confirmation hid it. Cancelling, or
    /// finishing the delete attempt, puts this scale back.
    /// </summary>
    private Vector3 cachedNinjaScale = new Vector3();

	/// <summary>
	/// Competition entry shown by the last rank-list ShowFriendWindow call. The add-friend flow
	/// sends its id and sets isClickAddFriend on it.
	/// </summary>
	private CSGlobalData.CompetitionProperty cp;

	/// <summary>
	/// True while the shown friend's summon cooldown is running; Update does nothing unless it is
	/// set.
	/// </summary>
	private bool isCoolDown;

	/// <summary>
	/// Friend whose cooldown text Update keeps refreshing.
	/// </summary>
	private CSGlobalData.FriendProperty coolDownFP;

	private void Start()
	{
		// Lets the Android back button close the window. ClickCloseFriend pops this handler with
		// RemoveLastEvent, so handlers pushed later, such as the delete-cancel one, must be popped
		// first.
		AndroidBackButtonHandler.Instance.AddEvent(this.ClickCloseFriend);
		// The window opens on the character tab.
		this.ClickRoleListBtn();
	}

	private void Update()
	{
		if (!this.isCoolDown)
		{
			return;
		}
		// Refreshes the countdown once every 30 frames instead of every frame, which is about
		// twice a second at 60 fps.
		if (Time.frameCount % 30 == 0)
		{
			string text = this.coolDownFP.GetCoolDownTime();
			// GetCoolDownTime returns the literal "CoolDown" once the wait is over. The timer is
			// then hidden and polling stops until another cooldown is shown.
			if (text == "CoolDown")
			{
				this.summonTimer.gameObject.SetActive(false);
				this.summonTimerContainer.gameObject.SetActive(false);
				this.isCoolDown = false;
			}
			else
			{
				this.summonTimer.text = text;
			}
		}
	}

	/// <summary>
	/// Fills the header for the player at _idx. It reads from AllCompetitions.ListAllCompetition
	/// when isRankList is true and from AllFriends.ListAllFriend otherwise. For the local player
	/// (id equal to myId), the list entry's nickname, dragon, weapon and level are overwritten from
	/// ninjaInUse, and the level and title come from the local Title. For other players, the level
	/// is derived from fame through GetLevelByFame.
	/// </summary>
	public void ShowFriendWindow(int _idx, bool isRankList = false)
	{
		CSGlobalData globalData = PublicHolder.Instance.GlobalData;
		// The timer starts hidden; only the friend-list path can turn it back on.
		this.summonTimer.gameObject.SetActive(false);
		this.summonTimerContainer.gameObject.SetActive(false);
		if (isRankList)
		{
			// A ranked player cannot be deleted from this window.
			this.deleteFriendButton.localScale = Vector3.zero;
			this.cp = PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[_idx];
			if (this.cp.id == PublicHolder.Instance.GlobalData.myId)
			{
				this.cp.nickname = globalData.myNickName;
				this.cp.dragon = globalData.ninjaInUse.DragonName;
				this.cp.weaponID = globalData.ninjaInUse.Weapon.weaponID;
				this.cp.SwordLevel = globalData.ninjaInUse.Weapon.curLevel;
				this.cp.NinjaLevel = globalData.ninjaInUse.NinjaLevel;
				this.addFriendButton.localScale = Vector3.zero;
				this.ninjaLevel.SetText(PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex.ToString());
				this.ninjaTitle.sprite = this.ninjaTitleLibrary.GetSpriteByID(((int)PublicHolder.Instance.GlobalData.Title.Title).ToString());
			}
			else
			{
				// Looks the ranked player up in the friend list by id. The add button appears only
				// if they are not a friend yet and no add request has been sent for this entry.
				CSGlobalData.FriendProperty friendProperty = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find((CSGlobalData.FriendProperty obj) => obj.id == this.cp.id);
				if (!this.cp.isClickAddFriend && friendProperty == null)
				{
					this.addFriendButton.localScale = Vector3.one;
				}
				else
				{
					this.addFriendButton.localScale = Vector3.zero;
				}
				this.ninjaLevel.SetText(PublicHolder.Instance.GlobalData.GetLevelByFame(this.cp.fame).ToString());
				this.ninjaTitle.sprite = this.ninjaTitleLibrary.GetSpriteByID(((int)this.cp.title).ToString());
			}
			this.name.text = this.cp.nickname;
			// The ID shown is the Encrypt form of the id, not the raw number.
			this.id.text = "ID:" + PublicHolder.Instance.GlobalData.Encrypt(this.cp.id);
			// Maps the one-based dragon value to a zero-based index from 0 to DragonKind-2,
			// falling back to 0; for example, dragon 0 gives -1, which becomes 0.
			int num = (int)this.cp.dragon - 1;
			if (num < 0 || num >= PublicHolder.Instance.GlobalData.DragonKind - 1)
			{
				num = 0;
			}
		}
		else
		{
			CSGlobalData.FriendProperty friendProperty = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx];
			// In the friend-list path the add button stays hidden.
			this.addFriendButton.localScale = Vector3.zero;
			if (friendProperty.id == PublicHolder.Instance.GlobalData.myId)
			{
				this.deleteFriendButton.localScale = Vector3.zero;
				friendProperty.nickname = globalData.myNickName;
				friendProperty.dragon = globalData.ninjaInUse.DragonName;
				friendProperty.weaponID = globalData.ninjaInUse.Weapon.weaponID;
				friendProperty.SwordLevel = globalData.ninjaInUse.Weapon.curLevel;
				friendProperty.NinjaLevel = globalData.ninjaInUse.NinjaLevel;
				this.ninjaLevel.SetText(PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex.ToString());
				this.ninjaTitle.sprite = this.ninjaTitleLibrary.GetSpriteByID(((int)PublicHolder.Instance.GlobalData.Title.Title).ToString());
			}
			else
			{
				// Hidden by default; the checks below show it only when this friendship may be
				// removed.
				this.deleteFriendButton.localScale = Vector3.zero;
				byte mySnType = PublicHolder.Instance.GlobalData.mySnType;
				// When mySnType is neither 1 nor 2, any other friend can be deleted. For types 1
				// and 2, a friend with the same SnType and an AddMethod of 1 keeps the button
				// hidden. For example, mySnType 1 with a friend of SnType 1 and AddMethod 1 gives
				// no button, while AddMethod 0 shows it. iFriendIndex is set only when the button
				// is shown.
				if (mySnType != 1 && mySnType != 2)
				{
					this.deleteFriendButton.localScale = Vector3.one;
					this.iFriendIndex = _idx;
				}
				else
				{					
					if (friendProperty.SnType != mySnType || friendProperty.AddMethod != 1)
					{
						this.deleteFriendButton.localScale = Vector3.one;
						this.iFriendIndex = _idx;
					}
				}
				this.ninjaLevel.SetText(PublicHolder.Instance.GlobalData.GetLevelByFame(friendProperty.fame).ToString());
				this.ninjaTitle.sprite = this.ninjaTitleLibrary.GetSpriteByID(((int)friendProperty.title).ToString());
			}
			print(" idx is " + _idx + "friend sn type is " + friendProperty.SnType.ToString());
			this.name.text = friendProperty.nickname;
			this.id.text = "ID:" + PublicHolder.Instance.GlobalData.Encrypt(friendProperty.id);
			int num2 = (int)friendProperty.dragon - 1;
			if (num2 < 0 || num2 >= PublicHolder.Instance.GlobalData.DragonKind - 1)
			{
				num2 = 0;
			}
			// A friend whose isCanBeUseForContinue is false is still on cooldown, so the timer is
			// shown and Update starts polling this friend. The local player never gets a timer.
			if (!friendProperty.isCanBeUseForContinue && friendProperty.id != PublicHolder.Instance.GlobalData.myId)
			{
				this.summonTimer.gameObject.SetActive(true);
				this.summonTimerContainer.gameObject.SetActive(true);
				this.isCoolDown = true;
				this.coolDownFP = friendProperty;
			}
		}
	}

	/// <summary>
	/// Shows a leaderboard row's player with no add or delete button and no summon timer.
	/// </summary>
	public void ShowDomainInfo(CSGlobalData.DomainProperty _Domain)
	{
		this.addFriendButton.localScale = Vector3.zero;
		this.deleteFriendButton.localScale = Vector3.zero;
		this.summonTimer.gameObject.SetActive(false);
		this.summonTimerContainer.gameObject.SetActive(false);
		this.deleteFriendButton.localScale = Vector3.zero;
		CSGlobalData globalData = PublicHolder.Instance.GlobalData;
		// As in ShowFriendWindow, the local player's entry is overwritten with live data from
		// ninjaInUse before it is displayed.
		if(_Domain.ID == PublicHolder.Instance.GlobalData.myId)
		{
			_Domain.Name = globalData.myNickName;
			_Domain.Dragon = globalData.ninjaInUse.DragonName;
			_Domain.weaponID = globalData.ninjaInUse.Weapon.weaponID;
			_Domain.SwordLevel = globalData.ninjaInUse.Weapon.curLevel;
			_Domain.NinjaLevel = globalData.ninjaInUse.NinjaLevel;
			this.ninjaLevel.SetText(PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex.ToString());
			this.ninjaTitle.sprite = this.ninjaTitleLibrary.GetSpriteByID(((int)PublicHolder.Instance.GlobalData.Title.Title).ToString());
		}
		else
		{
			this.ninjaLevel.SetText(PublicHolder.Instance.GlobalData.GetLevelByFame(_Domain.Fame).ToString());
			this.ninjaTitle.sprite = this.ninjaTitleLibrary.GetSpriteByID(((int)_Domain.Title).ToString());
		}
		this.name.text = _Domain.Name;
		this.id.text = "ID:" + PublicHolder.Instance.GlobalData.Encrypt(_Domain.ID);
		int num = (int)_Domain.Dragon - 1;
		if (num < 0 || num >= PublicHolder.Instance.GlobalData.DragonKind - 1)
		{
			num = 0;
		}
	}
	
	/// <summary>
	/// Pops this window's back-button handler, moves the first child of characterBox to the
	/// NinjaShadow layer, and lets CSNinja close the window. characterBox must have at least one
	/// child here.
	/// </summary>
	private void ClickCloseFriend()
	{
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		CSNinja.singleNinja.SetNinjaLayerRecursively(characterBox.GetChild(0).gameObject, LayerMask.NameToLayer("NinjaShadow"));
		CSNinja.singleNinja.CloseFriendWindow();
	}
	
	/// <summary>
	/// Shows the delete confirmation, with the nickname at iFriendIndex placed between localized
	/// texts 1 and 2. It also hides the friend's ninja model by scaling it to zero. The back button
	/// now cancels the confirmation instead of closing the window.
	/// </summary>
	public void ClickShowDelFriend()
	{
		AndroidBackButtonHandler.Instance.AddEvent(ClickCancelDelFriend);
		this.deleteFriendConfirmationContainer.gameObject.SetActive(true);
		this.deleteFriendDescription.text = PublicHolder.Instance.WordsInNinja.StrWordsInFriendWindow[1] + PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[this.iFriendIndex].nickname + PublicHolder.Instance.WordsInNinja.StrWordsInFriendWindow[2];

		// rescale ninja friend scale zero
		this.cachedNinjaScale = CSNinja.singleNinja.TrFriendNinja.transform.localScale;
		CSNinja.singleNinja.TrFriendNinja.transform.localScale = Vector3.zero;
    }
	
	/// <summary>
	/// If HeartBeat reports no connection, the wait circle is shown, EnableServer(false) is called
	/// and the result arrives later as OnClickDelFriend(bool). The handler is removed before it is
	/// added so that it is never attached twice. With a live connection the flow continues at once.
	/// </summary>
	public void ClickDelFriend()
	{
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickDelFriend;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickDelFriend;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			this.OnClickDelFriend(true);
		}
	}
	
	/// <summary>
	/// Runs once per attempt because it unsubscribes itself from status changes. On success it
	/// sends DelFriend for the friend at iFriendIndex, leaves the reply to OnDeleteFriend and
	/// records an analytics event. In either case the hidden ninja model gets its scale back.
	/// </summary>
	private void OnClickDelFriend(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickDelFriend;
		if (isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnDeleteFriend;
			PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event += OnDeleteFriend;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.DelFriend(PublicHolder.Instance.GlobalData.myId,PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[this.iFriendIndex].id);

			// Add Swrve code to track event
			Dictionary<string, string> eventParameters = new Dictionary<string, string>() {
				{ "event", "gameplay" },
				{ "event_type", "friend_action" },
				{ "event_subtype", "remove_friend" },
				{ "friend_id", PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[this.iFriendIndex].id + "" }
			};
			SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.remove_friend", eventParameters);
		}
		// rescale ninja
		CSNinja.singleNinja.TrFriendNinja.transform.localScale = this.cachedNinjaScale;
	}

	/// <summary>
	/// Uses the same connection check as ClickDelFriend, continuing in OnClickAddFriend.
	/// </summary>
	public void ClickAddFriend()
	{
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
		{
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAddFriend;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickAddFriend;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			this.OnClickAddFriend(true);
		}
	}
	
	/// <summary>
	/// Sends AddFriendWithID for cp, so it relies on a prior rank-list ShowFriendWindow call. The
	/// reply goes to OnAddFriendWithID, and analytics and attribution events are recorded along
	/// with the request.
	/// </summary>
	private void OnClickAddFriend(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAddFriend;
		if (isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= OnAddFriendWithID;
			PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event += OnAddFriendWithID;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.AddFriendWithID(PublicHolder.Instance.GlobalData.myId,this.cp.id); 
			
			// Add Swrve code to track event
			Dictionary<string, string> eventParameters = new Dictionary<string, string>() {
				{ "event", "gameplay" },
				{ "event_type", "friend_action" },
				{ "event_subtype", "add_friend"},
				{ "sender_id", PublicHolder.Instance.GlobalData.myId + "" },
				{ "recipient_id", this.cp.id + "" }
			};
			SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.add_friend", eventParameters);
			AdjustEvent eventAdjust = new AdjustEvent("ADJUST_EVENT_TOKEN");
			Adjust.trackEvent(eventAdjust); 
		}
	}
	
	/// <summary>
	/// The first cell of the reply is a result code. 0 and -2 count as success, other numbers go to
	/// AddFriendFail, and non-numeric text is only logged. isClickAddFriend is set for any numeric
	/// code, so reopening this entry keeps the add button hidden even after a failure.
	/// </summary>
	private void OnAddFriendWithID(bool isSuccess, DataFormat.Table tab)
	{
		print(" add friend success" + (tab != null ? tab.Value[0][0] : string.Empty));
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= OnAddFriendWithID;
		if (isSuccess&&tab!=null)
		{
			int num = 0;
			if (!int.TryParse(tab.Value[0][0], out num))
			{
				print("Add friend error " + tab.Value[0][0]);
			}
			else
			{
				this.cp.isClickAddFriend = true;
				if (num == 0 || num==-2)
				{
					this.AddFriendSuccess();
				}
				else
				{
					this.AddFriendFail(num);
				}
			}
		}
	}
	
	/// <summary>
	/// Maps failure codes to localized add-friend texts: -6 to 0, -1 to 1, -3 to 2, -5 to 3, -7 to
	/// 4, and any other code, such as -4, to 5. The message is shown for 3 seconds.
	/// </summary>
	private void AddFriendFail(int iFailIndex)
	{
		string word = string.Empty;
		switch (iFailIndex)
		{
		case -6:
			word = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend[0];
			break;
		case -5:
			word = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend[3];
			break;
		case -3:
			word = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend[2];
			break;
		case -7:
			word = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend[4];
			break;
		case -1:
			word = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend[1];
			break;
		default:
			word = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend[5];
			break;
		}
		CSReceiveRewardDialog.Instance.ShowReceivedWord(word, 3f);
	}
	
	/// <summary>
	/// The message is text 6, then the nickname, then text 7. The add button is hidden afterwards
	/// so the request can't be sent twice from this view.
	/// </summary>
	private void AddFriendSuccess()
	{
		CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend[6] + this.cp.nickname + PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend[7], 3f);
		this.addFriendButton.localScale = Vector3.zero;
	}
	
	/// <summary>
	/// The window closes whatever the result. On success the friend is first removed from
	/// AllFriends at iFriendIndex, and then CSNinja rebuilds its friend list.
	/// </summary>
	private void OnDeleteFriend(bool isSuccess, DataFormat.Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnDeleteFriend;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if (isSuccess)
		{
			CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInFriendWindow[3], 2f);
			PublicHolder.Instance.GlobalData.AllFriends.DelFriend(this.iFriendIndex);
			CSNinja.singleNinja.UpdateFriendList();
		}
		this.ClickCloseFriend();
	}
	
	public void SetScrollList(List<CSGlobalData.FriendDetail> friendDetail)
	{
		this.characterScrollList.Initialize(friendDetail);
	}

	/// <summary>
	/// Fills one mount slot per entry, in list order, using DragonIndex as the sprite ID for both
	/// head and name. The list must not be longer than mountContainers, mountHeads or mountNames.
	/// Slots past the list's end, and all slots when the list is empty, keep their previous state.
	/// </summary>
	public void SetDragonInfo(List<ViewDragonInfoData> _DragonList)
	{
		if (_DragonList.Count > 0)
		{
			for (int i = 0; i < _DragonList.Count; i++)
			{
				this.mountContainers[i].localScale = Vector3.one;
				this.mountHeads[i].sprite = this.dragonHeadLibrary.GetSpriteByID(((int)_DragonList[i].DragonIndex).ToString());
				this.mountNames[i].sprite = this.dragonNameLibrary.GetSpriteByID(((int)_DragonList[i].DragonIndex).ToString());
			}
		}
	}

	public void SetPvPWin(int _PvPWin)
	{
		this.pvpWins.text = _PvPWin.ToString();
	}
	
	/// <summary>
	/// Each tab owns a button pair at indices 0 and 1, and one of each pair is visible at a time.
	/// Here the character pair shows index 1 and the mount pair shows index 0. UpdateAll runs after
	/// the list container is activated.
	/// </summary>
	public void ClickRoleListBtn()
	{
		this.characterTabButtons[0].localScale = Vector3.zero;
		this.characterTabButtons[1].localScale = Vector3.one;
		
		this.mountTabButtons[0].localScale = Vector3.one;
		this.mountTabButtons[1].localScale = Vector3.zero;
		
		this.dragonListContainer.gameObject.SetActive(false);
		this.characterScrollListContainer.gameObject.SetActive(true);
		
		this.characterScrollList.UpdateAll();
	}

	/// <summary>
	/// The reverse of ClickRoleListBtn. The mount list needs no refresh because SetDragonInfo fills
	/// it directly.
	/// </summary>
	public void ClickDragonListBtn()
	{
		this.characterTabButtons[0].localScale = Vector3.one;
		this.characterTabButtons[1].localScale = Vector3.zero;
				
		this.mountTabButtons[0].localScale = Vector3.zero;
		this.mountTabButtons[1].localScale = Vector3.one;

		this.characterScrollListContainer.gameObject.SetActive(false);
		this.dragonListContainer.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Pops the cancel handler pushed by ClickShowDelFriend, so the back button closes the window
	/// again.
	/// </summary>
	public void ClickCancelDelFriend()
	{
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		this.deleteFriendConfirmationContainer.gameObject.SetActive(false);
		// rescale ninja
		CSNinja.singleNinja.TrFriendNinja.transform.localScale = this.cachedNinjaScale;
	}

	/// <summary>
	/// Detaches the delete-flow handlers from the shared NetworkCallback so a late event does not
	/// reach this destroyed window.
	/// </summary>
	void OnDestroy()
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickDelFriend;
		PublicHolder.Instance.NetworkCallback.Callback_DelFriend_Event -= OnDeleteFriend;
	}
}
