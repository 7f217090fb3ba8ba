/*
 * Runs the add-friend panel. On enable it hooks the back button, works out the friend count,
 * builds a column of reward progress boards and shows the player's own ID in encoded form.
 * Submitting an ID makes ClickAddFriend parse and decode it, reject the player's own ID, and
 * either send the request at once or wait for NetStatusChangedEvent after a failed heartbeat. The
 * server reply in OnAddFriendWithID only sets flags and iFailIndex, and Update turns them into a
 * message on a later frame. OnDestroy unhooks both network handlers so the destroyed panel
 * receives no callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CSAddFriend : MonoBehaviour
{
    [Header("uGUI Port Variables")]
    public Text friendIDText;
    public Text myIDText;
	public Transform containerRoot;
	public Transform containerBonusRewards;
	public DynamicSpriteText friendCountText;

    public GameObject[] rewardPrefabs = new GameObject[0];
    [HideInInspector]
    public GameObject[] rewards = new GameObject[3];

	/// <summary>
	/// Reward tier from GetBoardIdx; InitRewardBoard also uses it as an offset into rewardPrefabs.
	/// </summary>
	int iBoardIndex = 0;
	bool isKeyBoard = true;

	int iCurrentFriend = 0;

	uint id;
	string friendID;

	/// <summary>
	/// These flags are set by ClickAddFriend and the server callback and consumed in Update.
	/// iFailIndex holds -6 (unparseable) or -5 (own ID) locally, or else the server's flag.
	/// </summary>
	bool isAddFriend = false;
	bool isAddFriendFail = false;
	int iFailIndex = 0;

	/// <summary>
	/// Orders entries by IsInvited, with false before true because bool.CompareTo ranks false
	/// lower, then by Name. A pair with a null side compares equal.
	/// </summary>
	public class SocialGuyCompareByInviteState : IComparer<CSSocialGuyInfo>
	{
		public int Compare (CSSocialGuyInfo _left, CSSocialGuyInfo _right)
		{
			if (_left == null || _right == null)
			{
				return 0;
			}

			if (_left.IsInvited.CompareTo (_right.IsInvited) == 0)
			{
				return _left.Name.CompareTo (_right.Name);
			}

			return (_left.IsInvited.CompareTo (_right.IsInvited));
		}
	}

	List<CSSocialGuyInfo> ListYixin = null;

	void Update ()
	{
		// Each flag is cleared when handled so its message shows once.
		if (isAddFriendFail)
		{
			isAddFriendFail = false;
			AddFriendFail ();
		}

		if (isAddFriend)
		{
			OnAddFriend ();
			isAddFriend = false;
		}
	}
	void OnEnable ()
	{
		AndroidBackButtonHandler.Instance.AddEvent (ClickCloseAddFriend);
		// Takes the larger of the stored add counter and ListAllFriend.Count - 1; e.g. a counter
		// of 2 and 6 listed friends gives 5.
		iCurrentFriend = Mathf.Max(PublicHolder.Instance.GlobalData.iTotalFriendAdd, PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count - 1);

		print(" i current have friend count is " + iCurrentFriend);

		iBoardIndex =  GetBoardIdx();

		InitRewardBoard(iBoardIndex);

		if (PublicHolder.Instance.GlobalData.mySnType == 0)
		{
			isKeyBoard = false;
		}

		// The displayed ID is Encrypt(myId); ClickAddFriend applies Decrypt to typed input, so
		// friends are expected to enter this encoded form.
		myIDText.text = PublicHolder.Instance.GlobalData.Encrypt(PublicHolder.Instance.GlobalData.myId).ToString ();
		friendIDText.text = string.Empty;
		friendCountText.SetText(iCurrentFriend.ToString());
	}

	/// <summary>
	/// Maps the friend count to tier 0–7 at the bounds 3, 5, 10, 15, 20, 25 and 30; e.g. 12 friends
	/// gives 3, and 30 or more gives 7.
	/// </summary>
	int  GetBoardIdx()
	{
		int iIndex = 0;
		if(iCurrentFriend < 3)
		{
			iIndex = 0;
		}
		else if(iCurrentFriend < 5)
		{
			iIndex = 1;
		}
		else if(iCurrentFriend < 10)
		{
			iIndex = 2;
		}
		else if(iCurrentFriend < 15)
		{
			iIndex = 3;
		}
		else if(iCurrentFriend < 20)
		{
			iIndex = 4;
		}
		else if(iCurrentFriend < 25)
		{
			iIndex = 5;
		}
		else if(iCurrentFriend < 30)
		{
			iIndex = 6;
		}
		else 
		{
			iIndex = 7;
		}

		return iIndex;
	}

	/// <summary>
	/// Tiers 0–4 get three boards, tier 5 two and tier 6 one, and the last board always uses the
	/// final prefab. Tier 7 hides the container by zero scale and moves containerRoot to the
	/// origin.
	/// </summary>
	void InitRewardBoard(int _idx)
	{
		int iBoardCount = 0;
		if(_idx <= 4)
		{
			iBoardCount = 3;
		}
		else if(_idx == 5)
		{
			iBoardCount = 2;
		}
		else if(_idx == 6)
		{
			iBoardCount = 1;
		}
		else
		{
			containerBonusRewards.localScale = Vector3.zero;
			containerRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

			return;
		}

		for(int i = 0 ; i < iBoardCount; i++)
		{
			print("obj idx is " + i);
			GameObject _obj = null;;
			if( i !=  iBoardCount - 1)
			{
				// Board i uses prefab _idx + i; for tier 4 this reaches index 5.
				_obj = Instantiate(rewardPrefabs[_idx + i], this.transform.position, Quaternion.identity) as GameObject;
			}
			else
			{
				_obj = Instantiate(rewardPrefabs[rewardPrefabs.Length - 1], this.transform.position, Quaternion.identity) as GameObject;
			}

			// rewards has three slots, matching the largest board count.
			rewards[i] = _obj;
			rewards[i].transform.SetParent(containerBonusRewards);
			rewards[i].transform.localPosition = new Vector3(0, 0, 0);
			rewards[i].transform.localScale = Vector3.one;

			RectTransform _rect = rewards[i].GetComponent<RectTransform>();
			_rect.anchoredPosition = Vector3.zero;
			_rect.offsetMin = new Vector2(0, 1);// l, b
			_rect.offsetMax = new Vector2(1, 1);// r, t
			_rect.SetHeight(70);

			// Boards stack downward 80 units apart: -90, -170, -250.
			rewards[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -90 - 80 * i);

			int barTotalProgress = 0;
			if(i != iBoardCount - 1)
			{
				if(_idx + i == 0)
				{
					barTotalProgress = 3;
				}
				else
				{
					// Intermediate targets are (_idx + i) * 5, except index 0, which gets 3; e.g.
					// tier 0 gives 3, 5 then 30, and tier 1 gives 5, 10 then 30.
					barTotalProgress = (_idx + i) * 5;
				}
			}
			else
			{
				barTotalProgress = 30;
			}

			rewards[i].GetComponent<ProgressBar>().SetProgress(iCurrentFriend, barTotalProgress, null);
		}
	}

	public void ClickAddFriend ()
	{
		friendID = friendIDText.text;

		// Non-numeric or out-of-range input fails with -6 and nothing is sent.
		if (!uint.TryParse (friendID, out id))
		{
			print ("not valid id");
			isAddFriendFail = true;
			iFailIndex = -6;

			return;
		}

		print ("in add friend");

		// The ID is decoded before comparing with myId, so the player's own encoded ID is caught
		// as -5.
		id = PublicHolder.Instance.GlobalData.Decrypt (id);
		if (id == PublicHolder.Instance.GlobalData.myId)
		{
			iFailIndex = -5;
			isAddFriendFail = true;

			return;
		}

        // On a failed heartbeat the request is deferred until NetStatusChangedEvent fires.
        // Removing before adding prevents a double subscription.
        if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAddFriend;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickAddFriend;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);

            return;
        }

        OnClickAddFriend(true);

        return;
	}

	/// <summary>
	/// Reached directly or from the network status event. Unsubscribing makes it run once per
	/// attempt, and on false only the wait circle is hidden.
	/// </summary>
	void OnClickAddFriend(bool isSuccess)
	{
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAddFriend;

        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= OnAddFriendWithID;
            PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event += OnAddFriendWithID;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            // The reply arrives through Callback_AddFriendWithID_Event, subscribed just above.
            PublicHolder.Instance.GlobalData.client.AddFriendWithID(PublicHolder.Instance.GlobalData.myId, id, true);

            // Analytics event carrying sender and recipient IDs.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("event", "gameplay");
            parameters.Add("event_type", "friend_action");
            parameters.Add("event_subtype", "add_friend");
            parameters.Add("sender_id", "" + PublicHolder.Instance.GlobalData.myId);
            parameters.Add("recipient_id", "" + id);
            SwrveComponent.Instance.SDK.NamedEvent("gameplay.friend_action.add_friend", parameters);

            com.adjust.sdk.AdjustEvent addFriendEvent = new com.adjust.sdk.AdjustEvent("YOUR_ADJUST_EVENT_TOKEN");
            com.adjust.sdk.Adjust.trackEvent(addFriendEvent);
        }
	}

	/// <summary>
	/// Reads the status from the first table cell, where 0 and -2 count as success. Other values
	/// become iFailIndex, and the raw table is kept for error logging. A non-numeric cell or
	/// isSuccess false shows no message.
	/// </summary>
	void OnAddFriendWithID (bool isSuccess, DataFormat.Table tab)
	{
		if (tab != null)
		{
			print (" add friend success" + tab.Value [0] [0]);
		}

		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= OnAddFriendWithID;
		if (isSuccess && tab != null)
		{
			int iFlag = 0;
			if (!int.TryParse (tab.Value [0] [0], out iFlag))
			{
				print ("Add friend error " + tab.Value [0] [0]);
                return;
			}
			if (iFlag == 0 || iFlag == -2)
			{
				isAddFriend = true;
			}
			else
			{
				isAddFriendFail = true;
				iFailIndex = iFlag;

                SwrveGameMetricCalculator.serverResponse = tab.ToString();
			}
		}

	}

	/// <summary>
	/// Codes -6, -1, -3, -5 and -7 map to StrWordsInAddFriend entries 0–4. Any other code uses
	/// entry 5 and logs an error event with the last stored server response.
	/// </summary>
	void AddFriendFail ()
	{
		print (" add friend fail index is " + iFailIndex);

		string _ch = string.Empty;
		switch (iFailIndex)
		{
		case -6:
			_ch = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend [0];
			break;
		case -1:
			_ch = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend [1];
			break;
		case -3:
			_ch = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend [2];
			break;
		case -5:
			_ch = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend [3];
			break;
		case -7:
			_ch = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend [4];
			break;
		default:
            _ch = PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend [5];
            SwrveGameMetricCalculator.Instance.LogErrorEvent("error_add_friend", "add_friend",
                SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse,
                "connected", SwrveGameMetricCalculator.ServerLatency());
			break;
		}

        CSReceiveRewardDialog.Instance.ShowReceivedWord (_ch, 3.0f);

		friendIDText.text = string.Empty;
	}

	public void OnAddFriend ()
	{
		// The success text wraps the typed, still encoded friendID between entries 6 and 7.
		CSReceiveRewardDialog.Instance.ShowReceivedWord (PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend [6] + friendID + PublicHolder.Instance.WordsInNinja.StrWordsInAddFriend [7]
                                                         , 3.0f);

		friendIDText.text = string.Empty;
	}

	/// <summary>
	/// Pops the back-button handler added in OnEnable; Destroy then triggers OnDestroy's
	/// unsubscriptions.
	/// </summary>
	public void ClickCloseAddFriend ()
	{
		AndroidBackButtonHandler.Instance.RemoveLastEvent();

		Destroy (this.gameObject);
	}

	void OnDestroy ()
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAddFriend;
		PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= OnAddFriendWithID;
	}
}
