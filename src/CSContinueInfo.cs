/*
 * Shows one friend entry on the continue screen and lets the player send a friend request to it.
 * ShowFriendInfo fills the head, weapon and name from either the continue-ninja list, where the
 * add button is visible, or the existing friend list, where the added image is visible. Only the
 * first path stores the index that ClickAddNetFriend and the response handler later read back from
 * ListOfContinueNinja. A click shrinks the button, subscribes the handler, sends the request and
 * records analytics events. The response's first cell is read as a result code and mapped to a
 * timed message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CSContinueInfo : MonoBehaviour {
	
	//uGUI Images
	[Header("uGUI Port Variables")]
	public RectTransform  addFriendButton;				// add (+) button
	public RectTransform  friendAddedImage;				// friend shows after adding
	public DynamicImage friendHeadImage;				// friend head image
	public DynamicImage friendWeaponImage;				// friend weapon image
	public Text friendName;								// friend nickname

	[Header ("Other Variables")]
	private int 	iFriendIndex;							// index of item

	//Handle Function
	public void ShowFriendInfo(bool isNetFriend,int _idx)
	{		
		// Exactly one of the add button and the added image is active after these two lines.
		addFriendButton.gameObject.SetActive(isNetFriend);
		friendAddedImage.gameObject.SetActive(!isNetFriend);
		
		if(isNetFriend)
		{
			// An out-of-range index returns after the visibility toggle, so the previous sprites
			// and name stay on screen.
			if(_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count)
				return;
			
			CSGlobalData.ContinueNinjaProperty inProp = PublicHolder.Instance.GlobalData.ListOfContinueNinja[_idx];
			if(inProp == null)
				return;
	
	    	// Stored only after both checks pass, so the click handler reads the entry that is
	    	// displayed.
	    	iFriendIndex = _idx;
			// Show NetFriend Icon
			
			friendHeadImage.SetSprite(inProp.Suffix);
			friendWeaponImage.SetSprite(inProp.weaponPic);
			
			// Show Nickname
			if(inProp.Name.Length > 8)
				friendName.text = inProp.Name.Substring(0,8)+"...";
			else
				friendName.text = inProp.Name;
		}else
		{
			if(_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count)
				return;
			
			CSGlobalData.FriendProperty inProp =  PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx];
			if(inProp == null)
				return;
			
			// Show xFriend Icon
			friendHeadImage.SetSprite(inProp.Suffix);
			friendWeaponImage.SetSprite(inProp.weaponPic);
			
			// Show Nickname
			if(inProp.nickname.Length > 8)
				friendName.text = inProp.nickname.Substring(0,8)+"...";	
			else
				friendName.text = inProp.nickname;	
		}	
	}
	
	//Handle Function
		
	/// <summary>
	/// When Clicked AddNetFriend
	/// </summary>
	public void ClickAddNetFriend()
	{
        // The button shrinks over 0.5 s even if the checks below return before any request is
        // sent.
        iTween.ScaleTo(addFriendButton.gameObject, iTween.Hash(
			"scale",
			Vector3.zero,
			"time",
			0.5f,
			"easetype",
			iTween.EaseType.spring
			));

		if(iFriendIndex < 0 || iFriendIndex >= PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count)
			return;
		CSGlobalData.ContinueNinjaProperty inProp = PublicHolder.Instance.GlobalData.ListOfContinueNinja[iFriendIndex];
		if(inProp == null)
			return;
		
		// Removing before adding keeps one subscription when the button is clicked more than once.
		PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= OnAddFriendWithID;
		PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event += OnAddFriendWithID;
	    CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
	    PublicHolder.Instance.GlobalData.client.AddFriendWithID(PublicHolder.Instance.GlobalData.myId, inProp.Id, ifLoading:true);

		print (" my id is " + PublicHolder.Instance.GlobalData.myId.ToString () + " friend id is " + inProp.Id.ToString ());

		Dictionary<string, string> eventInfo = new Dictionary<string, string>();
		eventInfo.Add("event", "gameplay");
		eventInfo.Add("event_type", "friend_action");
		eventInfo.Add("event_subtype", "add_friend");
		eventInfo.Add("sender_id", PublicHolder.Instance.GlobalData.myId + "");
		eventInfo.Add("recipient_id", inProp.Id + "");
		SwrveComponent.Instance.SDK.NamedEvent ("gameplay.friend_action.add_friend", eventInfo);

		com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent ("ADJUST_EVENT_TOKEN");
		com.adjust.sdk.Adjust.trackEvent(adjustEvent);
	}
	
	/// <summary>
	/// when the network response arrives
	/// </summary>
	private void OnAddFriendWithID(bool isSuccess,DataFormat.Table tab)
	{
		print (" add friend success" + (tab != null ? tab.Value[0][0] : string.Empty));
		// The handler unsubscribes itself, so it reacts to one response per click.
		PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= OnAddFriendWithID;
	    CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		CSGlobalData.ContinueNinjaProperty inProp = PublicHolder.Instance.GlobalData.ListOfContinueNinja[iFriendIndex];
		
		// After receive info from network 
		if(isSuccess && tab != null)
		{
			int errorCode = 0;			
			
			// The first cell of the first row holds the result code.
			if(int.TryParse(tab.Value[0][0],out errorCode))
			{
				// Codes 0 and -2 both count as success; the message is word 0, the friend's name,
				// then word 1, shown for 2 seconds.
				if(errorCode == 0 || errorCode == -2)
				{
					CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInContinueInfo[0] + inProp.Name + PublicHolder.Instance.WordsInNinja.StrWordsInContinueInfo[1], 2.0f);
				}else
				{
					string strString = string.Empty;
					// Known failures map to words 2 to 5 (e.g. -3 gives word 4) and any other code
					// gives word 6, shown for 3 seconds.
					switch(errorCode)
					{
						case -6:
							strString = PublicHolder.Instance.WordsInNinja.StrWordsInContinueInfo[2];
							break;
						case -1:
							strString = PublicHolder.Instance.WordsInNinja.StrWordsInContinueInfo[3];
							break;
						case -3:
							strString = PublicHolder.Instance.WordsInNinja.StrWordsInContinueInfo[4];
							break;
						case -5:
							strString = PublicHolder.Instance.WordsInNinja.StrWordsInContinueInfo[5];
							break;
						default:
							strString = PublicHolder.Instance.WordsInNinja.StrWordsInContinueInfo[6];
							break;
					}
					
					CSReceiveRewardDialog.Instance.ShowReceivedWord(strString, 3.0f);
				}
			}else
			{
				// A non-numeric result is only printed, and no dialog is shown.
				print ("Add friend error " + tab.Value[0][0]);
			}			
		}
	}
	
	/// <summary>
	/// Disabling the object destroys it, so a hidden entry is never shown again.
	/// </summary>
	void OnDisable()
	{
		Destroy(this.gameObject);	
	}


}
