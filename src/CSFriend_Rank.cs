/*
 * Shows one row of a weekly ranking list and opens that player's details when the row is tapped.
 * `UpdateView` draws rank, name, score, title, head and level, with special styling and global
 * data for the local player's own row. A tap fetches details the first time through a connection
 * check and a detail request. `OnClickFriendBtn` parses the reply, caches it on the row object and
 * opens it by rank index. The popup overrides also fade the "me" marker's material alpha through
 * `updateBgPopupColor`.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CSFriend_Rank : CCListItem
{
  public SpriteText STRank;
  public CSReuseablePicture PSHead;
  public SpriteText STName;
  public Transform TrYourTitle;
  public CCNumericSprite STScore;
	public PackedSprite TrMeHint;
  public PackedSprite PSGoodRank;

  public UIButton btnFriend;

  uint FriendNinjaLv = 1;
  uint FriendWeaponId = 501;
  uint FriendWeaponLv = 1;
  int FriendWeaponRank = 1;
  public SpriteText STNinjaLv;

  /// <summary>
  /// One-based rank of the last drawn row.
  /// </summary>
  public int Rank;

  uint FriendNinjaIndex;
  int FriendWeaponPlus;

  protected CSGlobalData.CompetitionProperty mLastData;

  int iMark;

  public override void RefeshItemContent()
  {
    UpdateView();
  }

  public void UpdateView()
  {
    CSGlobalData.CompetitionProperty property = mDataHold as CSGlobalData.CompetitionProperty;

    // When there is no data or the same instance is bound again, the full redraw is skipped. For
    // the player's own row, level and head are still refreshed, so a change of ninja shows without
    // a new data object.
    if (property == null || (ReferenceEquals(mLastData,property) && mLastData != null))
    {
      if (property != null && property.id == PublicHolder.Instance.GlobalData.myId)
      {
        STNinjaLv.Text = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString();
        PSHead.DoAnim(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
      }
      return;
    }

    mLastData = property;
    if (property.id == PublicHolder.Instance.GlobalData.myId)
    {
      STNinjaLv.Text = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString();
      TrMeHint.transform.localScale =Vector3.one;
      STRank.FontColor = Color.white;
      STRank.FontSize = 25;

      // Names longer than eight characters are cut. For example, "ABCDEFGHIJ" becomes
      // "ABCDEFGH...".
      if (PublicHolder.Instance.GlobalData.myNickName.Length <= 8)
        STName.Text = PublicHolder.Instance.GlobalData.myNickName;
      else
        STName.Text = PublicHolder.Instance.GlobalData.myNickName.Substring(0, 8) + "...";

      // The own score is the row's weekly high score when `isHideRankReward` is set, and the
      // global best score otherwise.
      if (PublicHolder.Instance.GlobalData.isHideRankReward)
      {
        STScore.Text = property.thisWeekHighScore.ToString();
      }
      else
      {
        STScore.Text = PublicHolder.Instance.GlobalData.myBestScore.ToString();
      }
      
      TrYourTitle.GetComponent<CSTitleControl>().ShowTitle(PublicHolder.Instance.GlobalData.Title.Title, PublicHolder.Instance.GlobalData.bSpecialTitle,true);
      PSHead.DoAnim(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
    }
    else
    {
      STNinjaLv.Text = property.NinjaLevel.ToString();
      TrMeHint.transform.localScale = Vector3.zero;
      STRank.FontColor = Color.black;
      STRank.FontSize = 20;

      if (property.nickname.Length <= 8)
        STName.Text = property.nickname;
      else
        STName.Text = property.nickname.Substring(0, 8) + "...";

      STScore.Text = ((int)property.thisWeekHighScore).ToString();
      
      TrYourTitle.GetComponent<CSTitleControl>().ShowTitle(property.title,property.bSpecialTitleTag,true);
      PSHead.DoAnim(property.Suffix);
    }

    btnFriend.SetInputDelegate(ClickFriendBtn);

    // `Idx` is zero-based. Ranks 1 to 3 show sprite frames 0 to 2 and blank the text, so `Idx` 0
    // gives frame 0. Higher ranks show the number, so `Idx` 4 shows "5".
    int tempRank = property.Idx + 1;
    if (tempRank <= 3)
    {
      PSGoodRank.transform.localScale = Vector3.one;
      PSGoodRank.DoAnim(tempRank - 1);
      STRank.Text = string.Empty;
    }
    else
    {
      PSGoodRank.transform.localScale = Vector3.zero;
      STRank.Text = (property.Idx + 1).ToString();
    }

    Rank = property.Idx +1;
  }

  void ClickFriendBtn(ref POINTER_INFO ptr)
  {
    if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && CompetitionProperty != null)
    {
      // Details are fetched only once per row object. After they are cached, taps open them
      // directly by rank index.
      if (CompetitionProperty.CharDetails == null)
      {
        // When `HeartBeat` returns false, the code waits for a network status event before
        // requesting. The handler is removed before being added so it is attached exactly once.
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
        CSNinja.singleNinja.ClickFriendBtn(CompetitionProperty.Idx, true);
      }
    }
  }

  void ClickFriendBtnEntry(bool isSuccess)
  {
    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= ClickFriendBtnEntry;
    CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
    if (isSuccess)
    {
      PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= OnClickFriendBtn;
      PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event += OnClickFriendBtn;
      CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
      // The id is read from the row's current data when the connection event arrives.
      PublicHolder.Instance.GlobalData.client.GetPlayerDetailInfo(CompetitionProperty.id, true);
    }
  }

  void OnClickFriendBtn(bool isSuccess, DataFormat.Table tab)
  {
    // Detaches so only one reply is handled.
    PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= OnClickFriendBtn;
    CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
    PublicHolder.Instance.GlobalData.Logger(" on click friend btn back " + isSuccess.ToString() + " tab is " + tab);
    if (isSuccess && tab != null)
    {
      MobileClient.TableManager tableManager = MobileClient.SystemEnv.GetInstance().GetManager<MobileClient.TableManager>();
      MobileClient.WeaponTable mWeaponTable = tableManager.GetTable<MobileClient.WeaponTable>();

      List<CSGlobalData.FriendDetail> listFriend = new List<CSGlobalData.FriendDetail>();
      List<GameProto.ViewDragonInfoData> listDragon = new List<GameProto.ViewDragonInfoData>();
    
      uint friendNinjaLv=0;
      int friendWeaponid=0;

      uint friendNinjaIndex = 0;
      uint friendWeaponLev=0;
      uint dragonLevel=0;

      //获取武器table信息，显示几星武器
      int tableStar = 0;
      int extraId = 0;
      WeaponLocalizationWrapper weaponTableItem;

      // Each ninja uses four consecutive cells in the first reply row: level, weapon id, weapon
      // table key and weapon level. For example, ninja 2 reads cells 8 to 11. From
      // `OriginalNinjaKind` onwards `extraId` stays 6, so every later ninja reads six cells
      // further on.
      for (int loadIdx = 0; loadIdx < PublicHolder.Instance.GlobalData.NinjaKind; loadIdx++)
      {
        if (loadIdx >= PublicHolder.Instance.GlobalData.OriginalNinjaKind)
        {
          extraId = 6;
        }
        
        if (!uint.TryParse(tab.Value[0][loadIdx * 4 + extraId], out friendNinjaLv))
          friendNinjaLv = 0;

        // Ninjas with level zero, or an unparseable level, are left out.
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

      // Reads `DragonKind - 1` dragon levels from cell 28 on, and keeps only dragons with a level
      // above zero.
      for (int loadIdx = 0; loadIdx < PublicHolder.Instance.GlobalData.DragonKind-1; loadIdx++)
      {
        if (!uint.TryParse(tab.Value[0][28 + loadIdx], out dragonLevel))
          dragonLevel = 0;

        if (dragonLevel > 0)
        {
          GameProto.ViewDragonInfoData temp = new GameProto.ViewDragonInfoData();
          temp.DragonIndex = (uint)(loadIdx);
          temp.DragonLevel = dragonLevel;
          listDragon.Add(temp);
        }
      }


      uint highestScore;
      if (!uint.TryParse(tab.Value[0][33], out highestScore))
        highestScore = 0;

      // The details are cached on the row object that is bound when the reply arrives.
      CompetitionProperty.CharDetails = new CSGlobalData.CharacterDetails(listFriend,listDragon, highestScore);

      PublicHolder.Instance.GlobalData.Logger(" friend detail count is " + CompetitionProperty.CharDetails.ListFriendDetail.Count+ " dragon count is "+CompetitionProperty.CharDetails.ListDragon.Count);

      CSNinja.singleNinja.ClickFriendBtn(CompetitionProperty.Idx, true);
    }
  }

  public CSGlobalData.CompetitionProperty CompetitionProperty
  {
    get
    {
      return mDataHold as CSGlobalData.CompetitionProperty;
    }
  }

  public override void StartPopupping(float scaleupTime)
  {
    base.StartPopupping(scaleupTime);

    // Takes the marker out of the item's clipped UI objects before activating it, so it is no
    // longer clipped with the rest of the row.
    if (mUiObjs.Contains(TrMeHint))
    {
      mUiObjs.Remove(TrMeHint);
      TrMeHint.Unclip();
    }
    TrMeHint.gameObject.SetActive(true);
    
    // Tweens a value from 0 to 1 over the popup time. Each step calls `updateBgPopupColor` on this
    // item, which fades the marker in.
    iTween.ValueTo(TrMeHint.gameObject, iTween.Hash(
      "from", 0
      , "to", 1
      , "time", scaleupTime
      , "easetype", iTween.EaseType.linear
      , "onupdate", "updateBgPopupColor"
      , "onupdatetarget", gameObject
      ));
    
  }

  public override void StartPopuppingBack(float scalebackTime)
  {
    base.StartPopuppingBack(scalebackTime);
    
    // Runs the same fade in reverse, from 1 to 0, over the popup-back time.
    iTween.ValueTo(TrMeHint.gameObject, iTween.Hash(
      "from", 1
      , "to", 0
      , "time", scalebackTime
      , "easetype", iTween.EaseType.linear
      , "onupdate", "updateBgPopupColor"
      , "onupdatetarget", gameObject
      ));
    
  }

  void updateBgPopupColor(float updateVale)
  {   
    // Sets only the alpha. Writing `sharedMaterial` changes the material shared by every renderer
    // that uses it, not a per-object copy.
    TrMeHint.GetComponent<Renderer>().sharedMaterial.color = new Color(TrMeHint.GetComponent<Renderer>().sharedMaterial.color.r, TrMeHint.GetComponent<Renderer>().sharedMaterial.color.g
      , TrMeHint.GetComponent<Renderer>().sharedMaterial.color.b, updateVale);
  }
}
