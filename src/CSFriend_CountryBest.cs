/*
 * Shows one row of a regional ranking list for the player data object bound to the item
 * (`mDataHold`), and opens that player's details when the row is tapped. `RefeshItemContent` and
 * `UpdateView` draw the row, using the local player's global data when the row is the player's
 * own. A tap on the row runs `ClickDomainInfo`. If details are already cached on the row's object,
 * it opens them at once. Otherwise it checks the connection, requests the details, parses the
 * reply table in `OnClickFriendBtn`, caches the result on the stored object and then opens it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSFriend_CountryBest : CCListItem
{
  public Transform TrMeHint;
  public CSReuseablePicture PSHead;
  public SpriteText STName;
  public SpriteText STNextDistirct;

  uint FriendNinjaLv = 1;
  uint FriendWeaponId = 501;
  uint FriendWeaponLv = 1;
  int FriendWeaponRank = 1;
  uint FriendNinjaIndex;
  int FriendWeaponPlus;

  List<CSGlobalData.FriendDetail> FriendDetail = new List<CSGlobalData.FriendDetail>();

  WeaponLocalizationWrapper weaponTableItem;

  public Transform TrYourTitle;
  public CCNumericSprite STCup;
  public SpriteText STNinjaLv;

  public UIButton btnFriend;

  protected CSGlobalData.DomainProperty mLastData;

  /// <summary>
  /// Row object whose details are being fetched. It is kept because the reply arrives later, after
  /// this reused list item may have been bound to other data.
  /// </summary>
  CSGlobalData.DomainProperty mPendingData;

  public override void RefeshItemContent()
  {
    UpdateView();
  }

  public void UpdateView()
  {
    CSGlobalData.DomainProperty property = mDataHold as CSGlobalData.DomainProperty;

    if (property == null)
    {
      return;
    }

    // Redraws only when a different object is bound. Binding the same instance again returns here,
    // but a new instance with equal content is drawn.
    if (mLastData != null && ReferenceEquals(mLastData,property))
    {
      return;
    }
    mLastData = property;

    // For the local player's own row, title, head and level come from the global data rather than
    // from the row object, so they reflect the ninja currently in use.
    if (property.ID == PublicHolder.Instance.GlobalData.myId)
    {
      TrYourTitle.GetComponent<CSTitleControl>().ShowTitle(PublicHolder.Instance.GlobalData.Title.Title, PublicHolder.Instance.GlobalData.bSpecialTitle, false);
      PSHead.DoAnim(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
      // Visibility is toggled by scale: scale one shows the "me" marker and scale zero hides it.
      TrMeHint.transform.localScale = Vector3.one;
      STNinjaLv.Text = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString();
    }
    else
    {
      TrMeHint.transform.localScale = Vector3.zero;

      TrYourTitle.GetComponent<CSTitleControl>().ShowTitle(property.Title, property.bSpecialTitleTag,false);
      PSHead.DoAnim(property.Suffix);
      STNinjaLv.Text = property.NinjaLevel.ToString();
    }

    STCup.Text = property.Cup.ToString();

    // The input delegate is set again on every redraw.
    btnFriend.SetInputDelegate(ClickDomainInfo);

    STName.Text = property.Name;
    STNextDistirct.Text = property.GetBestDistrictName();
  }

  void ClickDomainInfo(ref POINTER_INFO ptr)
  {
    if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && DomainProperty != null)
    {
      // Details are fetched only once per row object. After `OnClickFriendBtn` stores them in
      // `CharDetails`, later taps skip the network.
      if (DomainProperty.CharDetails == null)
      {
        mPendingData = DomainProperty;
        // When `HeartBeat` returns false, the code unsubscribes and then subscribes, so the
        // handler is attached exactly once. It shows the wait circle, drops queued packets and
        // calls `EnableServer(false)`. `ClickFriendBtnEntry` then runs on the next status-change
        // event instead of immediately.
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
          PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickFriendBtnEntry;
          PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += ClickFriendBtnEntry;
          CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
          PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
          PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
          ClickFriendBtnEntry(true);
        }
      }
      else
      {
        CSNinja.singleNinja.ClickDomainInfo(DomainProperty);
      }
    }
  }

  void ClickFriendBtnEntry(bool isSuccess)
  {
    // Hides the wait circle shown before the connection check, and detaches itself so a later
    // status change does not send a second request.
    CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickFriendBtnEntry;

    if (isSuccess)
    {
      PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= OnClickFriendBtn;
      PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event += OnClickFriendBtn;
      CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
      PublicHolder.Instance.GlobalData.client.GetPlayerDetailInfo(mPendingData.ID, true);
    }
  }

  void OnClickFriendBtn(bool isSuccess, DataFormat.Table tab)
  {
    CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
    // Detaches at once so the handler reacts to only one reply.
    PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= OnClickFriendBtn;

    if (isSuccess && tab != null)
    {
      MobileClient.TableManager tableManager = MobileClient.SystemEnv.GetInstance().GetManager<MobileClient.TableManager>();
      MobileClient.WeaponTable mWeaponTable = tableManager.GetTable<MobileClient.WeaponTable>();

      List<CSGlobalData.FriendDetail> listFriend = new List<CSGlobalData.FriendDetail>();
      List<GameProto.ViewDragonInfoData> listDragon = new List<GameProto.ViewDragonInfoData>();

      CSGlobalData.CharacterDetails detail = null;
      uint friendNinjaLv=0;
      int friendWeaponid=0;

      uint friendNinjaIndex=0;
      uint friendWeaponLev=0;
      uint dragonLevel = 0;

      //获取武器table信息，显示几星武器
      int tableStar = 0;
      int extraId = 0;
      WeaponLocalizationWrapper weaponTableItem;

      // Each ninja uses four consecutive cells in the first reply row: level, weapon id, weapon
      // table key and weapon level. For example, ninja 3 reads cells 12 to 15. Once `loadIdx`
      // reaches `OriginalNinjaKind`, `extraId` becomes 6 and stays 6, so ninja 3 at that point
      // would read cells 18 to 21.
      for (int loadIdx = 0; loadIdx < PublicHolder.Instance.GlobalData.NinjaKind; loadIdx++)
      {
        if (loadIdx >= PublicHolder.Instance.GlobalData.OriginalNinjaKind)
        {
          extraId = 6;
        }

        if (!uint.TryParse(tab.Value[0][loadIdx * 4 + extraId], out friendNinjaLv))
          friendNinjaLv = 0;

        // A level of zero, or a level that cannot be parsed, leaves this ninja out of the list.
        if (friendNinjaLv == 0)
          continue;

        if (!int.TryParse(tab.Value[0][loadIdx * 4 + 1 + extraId], out friendWeaponid))
          friendWeaponid = 0;

        if (!uint.TryParse(tab.Value[0][loadIdx * 4 + 2 + extraId], out friendNinjaIndex))
          friendNinjaIndex = (uint)PublicHolder.Instance.GlobalData.weaponTemp_Default.id;

        if (!uint.TryParse(tab.Value[0][loadIdx * 4 + 3 + extraId], out friendWeaponLev))
          friendWeaponLev = 1;

        weaponTableItem =
          new WeaponLocalizationWrapper(mWeaponTable.GetRecordByKey(friendNinjaIndex));
        tableStar = weaponTableItem.Star;

        listFriend.Add(new CSGlobalData.FriendDetail((uint)loadIdx, friendNinjaLv, friendWeaponid,
                friendNinjaIndex, friendWeaponLev, tableStar));

      }

      // Reads `DragonKind - 1` dragon levels starting at cell 28. Only dragons with a level above
      // zero are added, each with its position as its index.
      for (int loadIdx = 0; loadIdx < PublicHolder.Instance.GlobalData.DragonKind-1; loadIdx++)
      {
        if (!uint.TryParse(tab.Value[0][28 + loadIdx], out dragonLevel))
          dragonLevel = 0;

        if (dragonLevel > 0)
        {
          GameProto.ViewDragonInfoData dragonInfo=new GameProto.ViewDragonInfoData();
          dragonInfo.DragonIndex = (uint)(loadIdx);
          dragonInfo.DragonLevel = dragonLevel;
          listDragon.Add(dragonInfo);
        }
      }


      uint highestScore;
      if (!uint.TryParse(tab.Value[0][33], out highestScore))
        highestScore = 0;

      detail = new CSGlobalData.CharacterDetails(listFriend, listDragon, highestScore);

      // Caches the parsed details on the shared row object, so the next tap takes the direct path
      // in `ClickDomainInfo`.
      mPendingData.CharDetails = detail;
      CSNinja.singleNinja.ClickDomainInfo(mPendingData);
    }
  }

  /// <summary>
  /// Current row data as a domain property, or null when the bound object is of another type.
  /// </summary>
  public CSGlobalData.DomainProperty DomainProperty
  {
    get
    {
      return mDataHold as CSGlobalData.DomainProperty;
    }
  }
}
