/*
 * Shows one row of an invite list for a social-channel contact and sends an in-game invite when
 * its button is tapped. `SetContent` binds the contact and loads its profile icon, either from the
 * stored texture or through an asynchronous fetch. `UpdateView` shows either the send button or
 * the "invited" marker. A tap goes through a connection check (`ClickSendInviteBtn` to
 * `OnSendFriendInvite`) and then a server invite request. Its reply (`OnIniviteFriendToOurGame`)
 * updates bank and energy, sends the channel invite and marks the contact invited.
 * `OnYixinInviteOver` receives the channel's completion result. The contact's `IsInvited` and
 * `IsGetIcon` flags live on the bound object, so they survive when the row is reused.
 */
using UnityEngine;

public class CSFriend_Invite : CCListItem
{
  public SpriteText STName;

  public Transform TrInvited;
  public UIButton btnSendInvite;

  public override void SetContent(object content, int dataIdx)
  {
    base.SetContent(content, dataIdx);
    CSSocialGuyInfo info = mDataHold as CSSocialGuyInfo;
    if (info == null)
    {
      return;
    }
    // `IsGetIcon` means a fetch has already finished. The stored `ProfileTex` is then shown, and a
    // null texture hides the head.
    if(info.IsGetIcon)
    {
      if(info.ProfileTex != null)
      {
        TrYixinHead.GetComponent<Renderer>().enabled = true;
        TrYixinHead.GetComponent<Renderer>().material.mainTexture = info.ProfileTex;
      }
      else
      {
        TrYixinHead.GetComponent<Renderer>().enabled = false;
      }
    }
    else if (!string.IsNullOrEmpty(info.IconUrl))
    {
      // The fetch finishes asynchronously. By then this list item may be bound to another contact,
      // so the icon is applied only if the same instance is still held. Otherwise only the flag is
      // set, so the next bind does not fetch again.
      info.OnIconRetrived += icon =>
      {
        if (ReferenceEquals(mDataHold, info))
        {
          OnYixinIconRetrievedOver(icon);
        }
        else
        {
          info.IsGetIcon = true;
        }
      };
      // Requests the icon at 64 by 64.
      PublishChannelHandler.Singleton.StartRetriveGuyProfileIcon(info, 64, 64);
    }
    else
    {
      TrYixinHead.GetComponent<Renderer>().enabled = false;
    }
  }

  void OnYixinIconRetrievedOver(Texture2D icon)
  {
    if (icon != null)
    {
      TrYixinHead.GetComponent<Renderer>().enabled = true;
      TrYixinHead.GetComponent<Renderer>().material.mainTexture = icon;
    }
    else
    {
      TrYixinHead.GetComponent<Renderer>().enabled = false;
    }
    CSSocialGuyInfo info = mDataHold as CSSocialGuyInfo;
    if (info == null)
    {
      return;
    }
    // Marks the fetch as done, so later `SetContent` calls take the stored-texture branch.
    info.IsGetIcon = true;
  }

  public Transform TrYixinHead;

  protected CSSocialGuyInfo mLastData;

  public override void RefeshItemContent()
  {
    UpdateView();
  }

  public void UpdateView()
  {
    CSSocialGuyInfo info = mDataHold as CSSocialGuyInfo;

    if (info == null)
    {
      return;
    }

    // Skips the redraw when the same contact instance is bound again.
    if (mLastData != null && ReferenceEquals(mLastData, info))
    {
      return;
    }
    mLastData = info;

    btnSendInvite.SetInputDelegate(ClickSendInviteBtn);

    STName.Text = info.Name;

    // Exactly one of the marker and the button is visible, chosen by scale one or zero.
    if (info.IsInvited)
    {
      TrInvited.localScale = Vector3.one;
      btnSendInvite.transform.localScale = Vector3.zero;
    }
    else
    {
      TrInvited.localScale = Vector3.zero;
      btnSendInvite.transform.localScale = Vector3.one;
    }
  }

  void ClickSendInviteBtn(ref POINTER_INFO ptr)
  {
    if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
    {
      // When `HeartBeat` returns false, the code waits for a network status event before going on.
      // The handler is removed before being added so it is attached exactly once.
      if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
      {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSendFriendInvite;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnSendFriendInvite;
        CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
        PublicHolder.Instance.GlobalData.EnableServer(false);
      }
      else
      {
        OnSendFriendInvite(true);
      }
    }
  }

  void OnSendFriendInvite(bool isSuccess)
  {
    print(" on send friend invite");
    CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
    // Detaches so the handler runs only once per tap. It returns early if the row no longer holds
    // a contact.
    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSendFriendInvite;

    if (CSSocialGuyInfo == null)
    {
      return;
    }

    if (isSuccess)
    {
      print("success  on send friend invite");
      CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
      PublicHolder.Instance.NetworkCallback.Callback_IniviteFriendToOurGame_Event -= OnIniviteFriendToOurGame;
      PublicHolder.Instance.NetworkCallback.Callback_IniviteFriendToOurGame_Event += OnIniviteFriendToOurGame;

      // The Wandoujia channel sends its own channel code, which the cast truncates to a byte. The
      // ID is passed through a UTF-8 encode and decode, logged, and written back before the
      // request is sent. Every other channel sends code 1.
      switch (PublishChannelHandler.Singleton.ChannelType)
      {
        case PublishChannelTypes.Channel_Wandoujia:
          PublicHolder.Instance.GlobalData.Logger("void OnSendFriendInvite(bool isSuccess): CSSocialGuyInfo.ID: " 
            + System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(CSSocialGuyInfo.ID)));
          CSSocialGuyInfo.ID = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(CSSocialGuyInfo.ID));
          PublicHolder.Instance.GlobalData.client.IniviteFriendToOurGame(PublicHolder.Instance.GlobalData.myId, (byte)PublishChannelHandler.Singleton.Channel.ChannelCode, CSSocialGuyInfo.ID, true);
          PublicHolder.Instance.GlobalData.Logger("\t" + "void OnSendFriendInvite(bool isSuccess): snid: " + PublishChannelHandler.Singleton.Channel.ChannelCode);
          PublicHolder.Instance.GlobalData.Logger("myid: "+PublicHolder.Instance.GlobalData.myId+",CSSocialGuyInfo.ID: "+ CSSocialGuyInfo.ID);
          break;
        default:
          PublicHolder.Instance.GlobalData.client.IniviteFriendToOurGame(PublicHolder.Instance.GlobalData.myId, 1, CSSocialGuyInfo.ID, true);
          break;
      }
    }
  }

  void OnIniviteFriendToOurGame(bool isSuccess, DataFormat.Table tab)
  {
    print("OnIniviteFriendToOurGame  on send friend invite");
    CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
    // Detaches so only one reply is handled.
    PublicHolder.Instance.NetworkCallback.Callback_IniviteFriendToOurGame_Event -= OnIniviteFriendToOurGame;

    if (CSSocialGuyInfo == null)
    {
      return;
    }

    if (isSuccess && tab.Value != null && tab.Value.Count > 0)
    {
      int res;
      // A status that cannot be parsed counts as 1, "already invited". Any status other than 0, 1,
      // 2 or 4 changes nothing on screen.
      if (!int.TryParse(tab.Value[0][0], out res))
        res = 1;

      print(" res is " + res.ToString());

      switch (res)
      {
        case 0:
          // Status 0 means the invite was accepted by the server. Cells 1 to 4 of the first row
          // carry new bank and energy values, which replace the local ones before the channel
          // invite is sent.
          PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
          PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][3], tab.Value[0][4]);

          // Subscribes once to the channel's completion event before sending, so
          // `OnYixinInviteOver` receives the result of this send.
          PublishChannelHandler.Singleton.EventOnCompleteSendInviteMessage -= OnYixinInviteOver;
          PublishChannelHandler.Singleton.EventOnCompleteSendInviteMessage += OnYixinInviteOver;
          PublishChannelHandler.Singleton.SendYixinInvite(CSSocialGuyInfo.ID, "Invite from Speedy Ninja", string.Empty,
            "Speedy Ninja", string.Empty);

          // Shows the row as invited right away, without waiting for the channel result.
          btnSendInvite.transform.localScale = Vector3.zero;
          TrInvited.localScale = Vector3.one;
          CSSocialGuyInfo.IsInvited = true;

          CSReceiveRewardDialog.Instance.ShowReceivedWord(" Invited " + CSSocialGuyInfo.Name + ". Received 500 Silver & 1 Energy!", 4f);
          break;
        case 1:
          CSReceiveRewardDialog.Instance.ShowReceivedWord(CSSocialGuyInfo.Name + " has already been invited.", 2f);
          TrInvited.localScale = Vector3.one;
          CSSocialGuyInfo.IsInvited = true;
          break;
        case 2:
          CSReceiveRewardDialog.Instance.ShowReceivedWord(" Your friend is has already been recruited!", 2f);
          TrInvited.localScale = Vector3.one;
          CSSocialGuyInfo.IsInvited = true;
          break;
        case 4:
          btnSendInvite.transform.localScale = Vector3.zero;
          TrInvited.localScale = Vector3.one;
          CSSocialGuyInfo.IsInvited = true;
          CSReceiveRewardDialog.Instance.ShowReceivedWord(" You have recieved all available invite rewards.", 4f);
          break;
      }
    }
    else
    {
      print("oops... invite friend failed!");
    }
  }

  void OnYixinInviteOver(string sourceGuyId, int code, string descrp)
  {
    print(" on yixin invite over ~~~~~~");
    // Detaches so only one completion result is handled.
    PublishChannelHandler.Singleton.EventOnCompleteSendInviteMessage -= OnYixinInviteOver;
    if (sourceGuyId == null) return;
    print(" outside my id is " + sourceGuyId + " base id is " + sourceGuyId + " code is " + code + descrp);
    if (sourceGuyId.Equals(sourceGuyId))
    {
      // Code 1 marks the contact invited. Any other code shows the send button again so the player
      // can retry.
      if (code == 1)
      {
        print(" on yixin invite over suppose to be ");
        TrInvited.localScale = Vector3.one;
        CSSocialGuyInfo.IsInvited = true;
      }
      else
      {
        btnSendInvite.transform.localScale = Vector3.one;
      }
      print("OnYixinInviteOver " + code + "   " + descrp + "my id is " + sourceGuyId);
    }
  }

  public override void StartPopupping(float scaleupTime)
  {
    base.StartPopupping(scaleupTime);
  }

  public override void StartPopuppingBack(float scalebackTime)
  {
    base.StartPopuppingBack(scalebackTime);
  }

  void updateBgPopupColor(float updateVale)
  {
  }

  /// <summary>
  /// Current row data as a social contact, or null when the bound object is of another type.
  /// </summary>
  public CSSocialGuyInfo CSSocialGuyInfo
  {
    get
    {
      return mDataHold as CSSocialGuyInfo;
    }
  }
}
