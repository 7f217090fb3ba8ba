/*
 * Renders one entry of a message list. SetContent binds a CSGlobalData.MsgUnit held in mDataHold
 * and, on the Yixin channel, looks up the sender's head icon through PublishChannelHandler.
 * UpdateView chooses the visible icon group by message type and fills in the title and body text.
 * When the sender's icon has not been fetched yet, SetContent subscribes OnYixinIconRetrievedOver
 * to that friend's OnIconRetrived event and starts the fetch. snID records which friend was
 * subscribed, so a later rebind can detach it. Tapping the read button passes the message's idx to
 * the global MsgControl.
 */
using UnityEngine;
using System;

// Single content in the list is one CSMsgUnit, defined by a prefab of CSMsgUnit.
public class CSMsgUnit : CCListItem {
	public SpriteText STName;				// ninja msg name
	public SpriteText STMsg;				// ninja msg content

    public Transform TrMsg;
	public Transform TrEnergy;
	public Transform TrGift;
	public UIButton BtnReadMsg;				// read msg btn

    public Transform TrHeadLogo;
    public Transform TrSystemLogo;

    // simple constructor
    public CSMsgUnit()
    {
    }

    /// <summary>
    /// Refresh hook from the list base class; it only re-runs UpdateView and leaves the head icon
    /// as SetContent last set it.
    /// </summary>
    public override void RefeshItemContent() {
        UpdateView();
    }

	/// <summary>
	/// Binds this reused item to a new entry. base.SetContent runs first, so mDataHold already
	/// holds the new entry when it is cast below. The old snID is used to unsubscribe before it is
	/// cleared; without this, an earlier friend's icon could later arrive on this item.
	/// </summary>
	public override void SetContent (object content, int dataIdx)
	{
		base.SetContent (content, dataIdx);

		// Drop any icon callback still pending for the friend previously bound to this item.
		if (snID != null && PublishChannelHandler.Singleton != null && PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(snID))
			PublishChannelHandler.Singleton.InGameFriends[snID].OnIconRetrived -= OnYixinIconRetrievedOver;
		snID = null;

		CSGlobalData.MsgUnit msg = mDataHold as CSGlobalData.MsgUnit;
		// Non-message content stops here with snID already cleared, and the head logo renderer
		// keeps whatever state it had.
		if(msg == null)
			return;			// not is msg

        // set msg logo
        if (PublishChannelHandler.Singleton != null && PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin)
        {
			// Linear search of the whole friend list by sender id; a sender not in the list falls
			// through to hiding the head logo.
			CSGlobalData.FriendProperty guy = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find ((CSGlobalData.FriendProperty someone) =>someone.id == msg.SenderId);
			if (guy != null)
			{
				snID = guy.SnID;
				if (PublishChannelHandler.Singleton.InGameFriends!=null) {
					if (PublishChannelHandler.Singleton.InGameFriends.ContainsKey(snID))
					{
						// IsGetIcon means a fetch has already finished; a null ProfileTex then
						// hides the logo instead of showing an empty material.
						if (PublishChannelHandler.Singleton.InGameFriends[snID].IsGetIcon) {
					
							if(PublishChannelHandler.Singleton.InGameFriends[snID].ProfileTex !=null)
							{
								TrHeadLogo.GetComponent<Renderer>().enabled = true;
								TrHeadLogo.GetComponent<Renderer>().material.mainTexture = PublishChannelHandler.Singleton.InGameFriends[snID].ProfileTex;
							}else{
								TrHeadLogo.GetComponent<Renderer>().enabled = false;
							}
						}else{
							// Subscribe before requesting the 64x64 fetch, so the callback is in
							// place however soon the retrieval completes.
							PublishChannelHandler.Singleton.InGameFriends[snID].OnIconRetrived += OnYixinIconRetrievedOver;
							PublishChannelHandler.Singleton.StartRetriveGuyProfileIcon(PublishChannelHandler.Singleton.InGameFriends[snID],64,64);
						}
					}else{
						TrHeadLogo.GetComponent<Renderer>().enabled = false;
					}
				}else{
					TrHeadLogo.GetComponent<Renderer>().enabled = false;
				}
			}else{
				TrHeadLogo.GetComponent<Renderer>().enabled = false;
			}
		}else{
				TrHeadLogo.GetComponent<Renderer>().enabled = false;

		}
	}

	private string snID;
	/// <summary>
	/// Completion callback for a pending icon fetch. It shows the texture, or hides the logo on
	/// null, then detaches from the friend stored in snID as long as the item still holds a
	/// message.
	/// </summary>
	private void OnYixinIconRetrievedOver(Texture2D icon)
	{
		if(icon!=null)
		{
			TrHeadLogo.GetComponent<Renderer>().enabled = true;
			TrHeadLogo.GetComponent<Renderer>().material.mainTexture = icon;
		}else{
			TrHeadLogo.GetComponent<Renderer>().enabled = false;
		}

		CSGlobalData.MsgUnit msg = mDataHold as CSGlobalData.MsgUnit;
		if (msg == null) {

			return;
		}

		PublishChannelHandler.Singleton.InGameFriends [snID].OnIconRetrived -= OnYixinIconRetrievedOver;
	}


    /// <summary>
    /// Visibility is switched through localScale rather than SetActive. Every branch sets all five
    /// transforms, so nothing carries over from a previous type. Energy shows the energy group with
    /// the head logo. The three bonus types show the gift group with the system logo. Every other
    /// type shows the plain message group with the system logo.
    /// </summary>
    public void UpdateView()
    {
        CSGlobalData.MsgUnit msg = mDataHold as CSGlobalData.MsgUnit;
        if (msg == null)
            return;

        // register msg item input delegate
        BtnReadMsg.SetInputDelegate(ClickReadMsgBtn);

        if (msg.MsgType == MsgType.Energy)
        {
            TrEnergy.localScale = Vector3.one;
            TrMsg.localScale = Vector3.zero;
            TrGift.localScale = Vector3.zero;
			TrHeadLogo.localScale = Vector3.one;
			TrSystemLogo.localScale = Vector3.zero;
        }
		else if(msg.MsgType == MsgType.AddFriendBonus || msg.MsgType == MsgType.TitleBonus || msg.MsgType == MsgType.ContinueBonus){
			TrEnergy.localScale = Vector3.zero;
			TrMsg.localScale = Vector3.zero;
			TrGift.localScale = Vector3.one;
			TrHeadLogo.localScale = Vector3.zero;
			TrSystemLogo.localScale = Vector3.one;
		}
        else
        {
            TrEnergy.localScale = Vector3.zero;
            TrMsg.localScale = Vector3.one;
            TrGift.localScale = Vector3.zero;
			TrHeadLogo.localScale = Vector3.zero;
			TrSystemLogo.localScale = Vector3.one;
        }

        STMsg.Text = msg.MsgContent;
        STName.Text = msg.Title;
    }

    // read msg
    void ClickReadMsgBtn(ref POINTER_INFO ptr)
    {
        // Only taps act. Msg re-reads mDataHold, so an item that holds no message ignores the tap.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (Msg == null)
                return;

            if (PublicHolder.Instance.GlobalData.MsgControl != null)
                PublicHolder.Instance.GlobalData.MsgControl.ClickReadMsg(Msg.idx);
            else
                print("msg control pointer is null!!!");
        }
    }

    /// <summary>
    /// Typed view of the bound data; null when the item holds something other than a MsgUnit.
    /// </summary>
    public CSGlobalData.MsgUnit Msg
    {
        get
        {
            return mDataHold as CSGlobalData.MsgUnit;
        }
    }
}
