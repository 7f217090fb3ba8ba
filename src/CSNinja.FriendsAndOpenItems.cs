/*
 * Drives several main-menu and in-run pieces of the ninja controller: the ranked leaderboard tab,
 * character-info windows for friends, ranked competitors and domain owners, the friend ninja that
 * appears during a run once the score passes that friend's weekly high, and buying open items from
 * the server. The three window openers share the TrFriendNinja model: they activate it, dress it,
 * and reparent it into a newly instantiated window. CloseFriendWindow moves the model back and
 * hides it. Purchases flow HandleOpenItem, then an optional reconnect, then OnHandleOpenItem, the
 * server BuySkillBalls call, OnBuySkillBalls and CheckOpenItems, with csBtnManager.isBtnNotWork
 * blocking repeated taps until the reply. Ranking data is fetched on first use and reused until a
 * 20 second timer or an empty list clears hasInitRankList.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;
using System;
using GameProto;

public partial class CSNinja : MonoBehaviour
{
	/// <summary>
	/// Highlights one top menu button. The selected index gets its enabled sprite at full scale,
	/// its disabled sprite at zero scale and black text, and every other index gets the reverse
	/// with grey text. Indexes above 1 select button 0. BtnDisables and STBtnStates are indexed up
	/// to BtnEnables.Length, so they need at least that many entries.
	/// </summary>
	private void ShowMenuUpBtns(int _idx)
	{
        int bntIdx = _idx;
        if (bntIdx > 1)
        {
            bntIdx = 0;
        }
        
		for (int i = 0; i < BtnEnables.Length; i++)
		{
			if (BtnEnables[i] != null)
			{
				BtnEnables[i].localScale = Vector3.one * ((i != bntIdx) ? 0 : 1);
			}
			
			if (BtnDisables[i] != null)
			{
				BtnDisables[i].localScale = Vector3.one * ((i == bntIdx) ? 0 : 1);
			}

            if (STBtnStates[i] != null)
            {
                if (i == bntIdx)
                {
                    STBtnStates[i].FontColor = UnityEngine.Color.black;
                }
                else
                {
                    STBtnStates[i].FontColor = new UnityEngine.Color(0.72f, 0.72f, 0.72f, 1.0f);
                }
            }
		}
        // Runs after the loop so it overrides the scale the loop just gave button 1. For example,
        // _idx 2 leaves only button 0 visible, in its enabled state.
        if (_idx == 2)
        {
            BtnEnables[1].localScale = Vector3.zero;
            BtnDisables[1].localScale = Vector3.zero;
        }
	}

    /// <summary>
    /// Does nothing until GenerateNewWeaponGuide has created the guide object.
    /// </summary>
    public  void ShowNewWeaponGuide(Transform _Trans,int _step)
    {
        if (theNewWeaponGuide != null)
        {
            theNewWeaponGuide.GetComponent<CSWeaponGuide>().ShowNewWeaponGuideWithStep(_Trans, _step);
        }
    }

    /// <summary>
    /// Creates the weapon tutorial overlay at most once, and only while the new weapon guide flag
    /// is set and the current level index is at least 2.
    /// </summary>
    public void GenerateNewWeaponGuide()
    {
        if (PublicHolder.Instance.GlobalData.isNewWeaponGuide == true && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex>=2 && theNewWeaponGuide == null)
        {
            theNewWeaponGuide = Instantiate(weaponTutorialPrefab) as GameObject;
            theNewWeaponGuide.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
            theNewWeaponGuide.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
            theNewWeaponGuide.transform.localScale = UnityEngine.Vector3.one;

            // Zeroing the anchored position and both offsets makes the overlay fill altCanvas
            // under the prefab's anchors instead of keeping its own size.
            var rt = theNewWeaponGuide.GetComponent<RectTransform>();
            rt.anchoredPosition = UnityEngine.Vector3.zero;
            rt.offsetMin = UnityEngine.Vector2.zero;
            rt.offsetMax = UnityEngine.Vector2.zero;
        }
    }
	
	public void UpdateRankCompetition()
	{
		// Restored before the bonus check so the button reappears even when the rest is skipped;
		// the cooldown branch below hides it again.
		csBtnManager.leagueButton.localScale = Vector3.one;

		if (isBonus) {
			return;
		}

        if (PublicHolder.Instance.GlobalData.isNewWeaponGuide == true && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
        {
            // The reward popup is created once and reused, but it is re-parented and placed at z
            // 50 on mainCanvas on every call. The finish popup in the else branch is created only
            // once, and only when the guide flag is not set.
            if (theNewWeaponReward == null)
            {
                
                theNewWeaponReward = Instantiate(ObjNewWeaponReward) as GameObject;
            }

            theNewWeaponReward.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
            theNewWeaponReward.transform.localPosition = new UnityEngine.Vector3(0, 0, 50);
            theNewWeaponReward.transform.localScale = UnityEngine.Vector3.one;

            var rt = theNewWeaponReward.GetComponent<RectTransform>();
            rt.anchoredPosition = UnityEngine.Vector3.zero;
            rt.offsetMin = UnityEngine.Vector2.zero;
            rt.offsetMax = UnityEngine.Vector2.zero;
        }
		else if (PublicHolder.Instance.GlobalData.isNewWeaponFinish == true && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2 && theNewWeaponFinish == null)
		{
			theNewWeaponFinish = Instantiate(ObjNewWeaponFinish) as GameObject;
			
			theNewWeaponFinish.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
            theNewWeaponFinish.transform.localPosition = new UnityEngine.Vector3(0, 0, 50);
			theNewWeaponFinish.transform.localScale = UnityEngine.Vector3.one;
			
			var rt = theNewWeaponFinish.GetComponent<RectTransform>();
			rt.anchoredPosition = UnityEngine.Vector3.zero;
			rt.offsetMin = UnityEngine.Vector2.zero;
			rt.offsetMax = UnityEngine.Vector2.zero;
		}

		// Switches the panel from the friends tab to the ranked tab: friend widgets off, ranked
		// list, rules and lottery on, ranked label black and friends label grey.
		leaderboardFriendsList.gameObject.SetActive(false);
		leaderboardFriendButtonActive.SetActive(false);
		leaderboardAddFriendButton.gameObject.SetActive(false);
		leaderboardRankedScrollList.gameObject.SetActive(true);
		leaderboardRankedButtonActive.SetActive(true);
		leaderboardRankedRulesContainer.gameObject.SetActive(true);
		leaderboardRankedLotteryContainer.gameObject.SetActive(true);

        dailyListText.color = UnityEngine.Color.black;
        friendsListText.color = new UnityEngine.Color(0.74f, 0.74f, 0.74f, 1);

        ShowMenuUpBtns(0);
        // Compares against the local clock, DateTime.Now. While the next competition time lies in
        // the future, the cooldown panel replaces the ranked list and the league button is hidden.
        if (PublicHolder.Instance.GlobalData.NextOpenCompetitionTime > System.DateTime.Now)
        {
			leaderboardRankedCooldownContainer.gameObject.SetActive(true);
			csBtnManager.leagueButton.localScale = Vector3.zero;
			leaderboardRankedScrollList.gameObject.SetActive(false);
			leaderboardRankedButtonActive.SetActive(false);
        }
        else
        {
			leaderboardRankedCooldownContainer.gameObject.SetActive(false);
            leaderboardRankedRulesContainer.gameObject.SetActive(true);
            csBtnManager.isBtnNotWork = false;
            // An empty competition list forces a new fetch even if one was made less than 20
            // seconds ago.
            if (PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Count <= 0)
            {
                hasInitRankList = false;
            }
            // The first call fetches from the server and arms a 20 second timer that clears
            // hasInitRankList. Later calls within that window only rebuild the view from cached
            // data through InitialRankList.
            if (!hasInitRankList)
            {
                hasInitRankList = true;
                STFriend.GetComponent<Renderer>().enabled = true;
                GetRankListFromServer();

                Invoke("EnableUpdateRankCompetition", 20.0f);
            }
            else
            {
                InitialRankList();
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke in UpdateRankCompetition, so a rename must update that string
    /// too.
    /// </summary>
    private void EnableUpdateRankCompetition()
    {
        hasInitRankList = false;
    }

	/// <summary>
	/// Opens the character window for a friend (isRankList false) or a ranked competitor (true). A
	/// bad index or bonus mode returns before anything changes. A null entry returns after the
	/// friend model has already been activated.
	/// </summary>
	public  void ClickFriendBtn(int _idx, bool isRankList = false)
	{
        // Each index is checked against the list it is read from, ListAllFriend or
        // ListAllCompetition.
        if ((!isRankList && (_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count)) ||
            (isRankList && (_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Count)))
        {
            return;
        }

		if (isBonus) {
			return;
		}

        CSGlobalData.CharacterDetails theCharDetials = null;
		if (!TrFriendNinja.gameObject.activeSelf) {
			TrFriendNinja.gameObject.SetActive(true);
		}
        int ninjaName;
        string strWeaponPic;
        byte resSkinIdx;

        if (!isRankList)
        {
            if (PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx] == null)
            {
                return;
            }

            CSGlobalData.FriendProperty fp = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx];
            theCharDetials = fp.CharDetails;
            // For the player's own entry, the details are rebuilt from local ninja and dragon
            // data, and the ninja in use replaces the one stored in the entry.
            if (fp.id == PublicHolder.Instance.GlobalData.myId)
            {
                ninjaName = (int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
                RefreshMyCharacterDetail(ref theCharDetials);
            }
            else
            {
                ninjaName = (int)fp.ninja;
                // For anyone else, the stored detail row for their current ninja is overwritten
                // with the level, skin and weapon values carried by the entry. If no row matches,
                // the list is left as it is.
                CSGlobalData.FriendDetail fd = theCharDetials.ListFriendDetail.Find(obj => { return obj.NinjaIndex == (uint)fp.ninja; });
                if (fd != null)
                {
                    fd.NinjaIndex = (uint)fp.ninja;
                    fd.NinjaLv = fp.NinjaLevel;
                    fd.SkinIndex = fp.SkinIndex;
                    fd.WeaponId = (uint)fp.weaponID;
                    fd.WeaponLv = (uint)fp.SwordLevel;
                    fd.WeaponStar = PublicHolder.Instance.GlobalData.GetWeaponStarByID(fp.weaponID);
                }
            }
            resSkinIdx = fp.SkinIndex;
            strWeaponPic = fp.weaponPic;

            // XiaoShimei and Baifa have their own run clips; every other ninja uses "run".
            if (fp.ninja == NinjaName.XiaoShimei)
            {
                Anim_FriendNinja.GetComponent<Animation>().Play("run-girl");
            }
            else if (fp.ninja == NinjaName.Baifa)
            {
                Anim_FriendNinja.GetComponent<Animation>().Play("run-white");
            }
            else
            {
                Anim_FriendNinja.GetComponent<Animation>().Play("run");
            }
        }
        else
        {
            if (PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[_idx] == null)
            {
                return;
            }

            CSGlobalData.CompetitionProperty cp = PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition[_idx];
            theCharDetials = cp.CharDetails;
            if (cp.id == PublicHolder.Instance.GlobalData.myId)
            {
                ninjaName = (int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
                RefreshMyCharacterDetail(ref theCharDetials);
            }
            else
            {
                ninjaName = (int)cp.ninja;
                CSGlobalData.FriendDetail fd = theCharDetials.ListFriendDetail.Find(obj => { return obj.NinjaIndex == (uint)cp.ninja; });
                if (fd != null)
                {
                    fd.NinjaIndex = (uint)cp.ninja;
                    fd.NinjaLv = cp.NinjaLevel;
                    fd.SkinIndex = cp.SkinIndex;
                    fd.WeaponId = (uint)cp.weaponID;
                    fd.WeaponLv = (uint)cp.SwordLevel;
                    fd.WeaponStar = PublicHolder.Instance.GlobalData.GetWeaponStarByID(cp.weaponID);
                }
            }

            resSkinIdx = cp.SkinIndex;
            strWeaponPic = cp.weaponPic;
             
            if (cp.ninja == NinjaName.XiaoShimei)
            {
                Anim_FriendNinja.GetComponent<Animation>().Play("run-girl");
            }
            else if (cp.ninja == NinjaName.Baifa)
            {
                Anim_FriendNinja.GetComponent<Animation>().Play("run-white");
            }
            else
            {
                Anim_FriendNinja.GetComponent<Animation>().Play("run");
            }
        }
        if (theCharDetials != null)
        {

            // The name label is cleared because ShowFriendNinja puts a nickname on this same model
            // during a run.
            CSNinjaCustomer ninjaCustomer = TrFriendNinja.GetComponent<CSNinjaCustomer>();
            ninjaCustomer.STName.Text = string.Empty;
            ninjaCustomer.PSWeapon.DoAnim(strWeaponPic, false);
            ChangeFriendNinjaOutLook("ninja" + ninjaName.ToString(), resSkinIdx);
            // The clicked index is kept in ifriend and passed to ShowFriendWindow together with
            // the list flag.
            ifriend = _idx;
            AddSkirtToCustomer((NinjaName)ninjaName, resSkinIdx);
            theBlack.active = true;
            iTween.ColorTo(theBlack, iTween.Hash("a", 0.5f, "time", 0.2f)); 
            
            // Each click instantiates a new window; CloseFriendWindow destroys the one referenced
            // by TheNewFriendWindow.
            TheNewFriendWindow = Instantiate(friendCharacterInfoScreenPrefab) as GameObject;
            TheNewFriendWindow.transform.SetParent(CSBtnManager.singleBtnManager.menuRoot.transform);
            TheNewFriendWindow.transform.localPosition = new UnityEngine.Vector2(0, 0);
            TheNewFriendWindow.transform.localScale = UnityEngine.Vector3.one;
            var rt = TheNewFriendWindow.GetComponent<RectTransform>();
            rt.anchoredPosition = UnityEngine.Vector3.zero;
            rt.offsetMin = UnityEngine.Vector2.zero;
            rt.offsetMax = UnityEngine.Vector2.zero;
            TheNewFriendWindow.GetComponent<CSFriendWindow>().ShowFriendWindow(ifriend, isRankList);
            TheNewFriendWindow.GetComponent<CSFriendWindow>().SetScrollList(theCharDetials.ListFriendDetail);
            TheNewFriendWindow.GetComponent<CSFriendWindow>().SetDragonInfo(theCharDetials.ListDragon);
            TheNewFriendWindow.GetComponent<CSFriendWindow>().SetPvPWin((int)theCharDetials.PvpWin);
            // The model moves into the window's characterBox and, with all its children, onto the
            // UI layer. Its local position and rotation are then reset to the box origin.
            TrFriendNinja.transform.parent = TheNewFriendWindow.GetComponent<CSFriendWindow>().characterBox;
            SetNinjaLayerRecursively(TrFriendNinja.gameObject, LayerMask.NameToLayer("UI"));
            TrFriendNinja.localPosition = Vector3.zero;
            TrFriendNinja.localEulerAngles = Vector3.zero;
        }
        else
        {
            PublicHolder.Instance.GlobalData.Logger(" click friend btn exception .", false);
        }
    }

    /// <summary>
    /// Sets the layer on the object and then, depth first, on every descendant. A null object or
    /// child is skipped. LayerMask converts implicitly to and from int, so the layer index passed
    /// in is the one assigned.
    /// </summary>
    public  void SetNinjaLayerRecursively(GameObject obj, LayerMask newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
                continue;
            SetNinjaLayerRecursively(child.gameObject, newLayer);
        }
    }


    /// <summary>
    /// Clears and refills both lists inside the given details object, so the friend, competition or
    /// domain entry holding it sees the new rows. One ninja row is added per unlocked entry among
    /// the first NinjaKind ninjas.
    /// </summary>
    private  void RefreshMyCharacterDetail(ref CSGlobalData.CharacterDetails _CharDetails)
    {
        _CharDetails.ListFriendDetail.Clear();
        for (int i = 0; i < PublicHolder.Instance.GlobalData.NinjaKind; i++)
        {
            int idx = 0;
            if (!PublicHolder.Instance.GlobalData.NinjaList[i].IsLocked)
            {
                CSGlobalData.NinjaProperty theNinja = PublicHolder.Instance.GlobalData.NinjaList[i];
                idx = PublicHolder.Instance.GlobalData.GetWeaponStarByID(theNinja.Weapon.weaponID);

                _CharDetails.ListFriendDetail.Add(new CSGlobalData.FriendDetail((uint)i, (uint)theNinja.Level, theNinja.SkinIndex, (uint)theNinja.Weapon.weaponID, (uint)theNinja.Weapon.curLevel, idx));
            }
        }

        _CharDetails.ListDragon.Clear();
        // DragonList[0] is skipped and the stored index is shifted down by one. With DragonKind 4
        // it reads DragonList[1] to [3] and stores DragonIndex 0 to 2.
        for (int i = 0; i < PublicHolder.Instance.GlobalData.DragonKind - 1; i++)
        {
            if (!PublicHolder.Instance.GlobalData.DragonList[i + 1].IsLocked)
            {
                ViewDragonInfoData vacd = new ViewDragonInfoData();
                vacd.DragonIndex = (uint)i;
                vacd.DragonLevel = PublicHolder.Instance.GlobalData.DragonList[i + 1].Level;
                _CharDetails.ListDragon.Add(vacd);
            }
        }
    }

	/// <summary>
	/// Opens the character window for a domain owner with the same steps as ClickFriendBtn, but
	/// ShowDomainInfo fills the window. A null domain does nothing.
	/// </summary>
	public  void ClickDomainInfo(CSGlobalData.DomainProperty _Domain)
	{
		if(_Domain != null)
		{
			CSGlobalData.CharacterDetails theCharDetials = _Domain.CharDetails;
			if(!TrFriendNinja.gameObject.activeSelf)
			{
				TrFriendNinja.gameObject.SetActive(true);
			}

			if(_Domain.ID == PublicHolder.Instance.GlobalData.myId)
			{
				// For the player's own domain, the domain object's Ninja is overwritten with the
				// ninja in use.
				_Domain.Ninja = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
				RefreshMyCharacterDetail(ref theCharDetials);
			}
			
			if(_Domain.Ninja == NinjaName.XiaoShimei)
			{
				Anim_FriendNinja.GetComponent<Animation>().Play("run-girl");
			}
			else if(_Domain.Ninja == NinjaName.Baifa)
			{
				Anim_FriendNinja.GetComponent<Animation>().Play("run-white");
			}
			else
			{
				Anim_FriendNinja.GetComponent<Animation>().Play("run");
			}
			
			AddSkirtToCustomer(_Domain.Ninja, _Domain.SkinIndex);

			ChangeFriendNinjaOutLook("ninja" + ((int)_Domain.Ninja).ToString(), _Domain.SkinIndex);
			theBlack.active = true;
            iTween.ColorTo(theBlack, iTween.Hash("a", 0.5f, "time", 0.2f));
            TheNewFriendWindow = Instantiate(friendCharacterInfoScreenPrefab) as GameObject;
            TheNewFriendWindow.transform.SetParent(CSBtnManager.singleBtnManager.menuRoot.transform);
            TheNewFriendWindow.transform.localPosition = new UnityEngine.Vector2(0, 0);
            TheNewFriendWindow.transform.localScale = UnityEngine.Vector3.one;
            var rt = TheNewFriendWindow.GetComponent<RectTransform>();
            rt.anchoredPosition = UnityEngine.Vector3.zero;
            rt.offsetMin = UnityEngine.Vector2.zero;
            rt.offsetMax = UnityEngine.Vector2.zero;
            TheNewFriendWindow.GetComponent<CSFriendWindow>().ShowDomainInfo(_Domain);
            TheNewFriendWindow.GetComponent<CSFriendWindow>().SetScrollList(theCharDetials.ListFriendDetail);
            TheNewFriendWindow.GetComponent<CSFriendWindow>().SetDragonInfo(theCharDetials.ListDragon);
            TheNewFriendWindow.GetComponent<CSFriendWindow>().SetPvPWin((int)theCharDetials.PvpWin);
			// Unlike ClickFriendBtn, the model goes straight under the window root at a fixed
			// offset, and its layer is not changed here.
			TrFriendNinja.transform.parent = TheNewFriendWindow.transform;
			
			TrFriendNinja.GetComponent<CSNinjaCustomer>().PSWeapon.DoAnim(_Domain.weaponPic, false);
			TrFriendNinja.localPosition = new Vector3(-80, -17, -5);
			TrFriendNinja.localEulerAngles = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Sends energy to a friend and sets that friend's next give time to 90 minutes after the
	/// current server time, without waiting for a reply.
	/// </summary>
	public  void ClickSendEnergy(int _idx)
	{
		if(_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count || PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx] == null)
		{
			return;
		}
		
		uint sendId = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx].id;
		
		PublicHolder.Instance.GlobalData.client.GiveEnergy(PublicHolder.Instance.GlobalData.myId, sendId, false);

		PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx].nextGiveEnergy = PublicHolder.Instance.GlobalData.ServerTime.AddMinutes(90);
	}

	public  void CloseFriendWindow()
    {
		// Returns the model to the main camera's parent at local y 200, keeping its x and z,
		// before both window references are destroyed.
		TrFriendNinja.transform.parent = Camera.main.transform.parent;
		TrFriendNinja.localPosition = new Vector3(TrFriendNinja.localPosition.x, 200, TrFriendNinja.localPosition.z);

        if(theFriendWindow != null)
        {
            Destroy(theFriendWindow);
        }

        if (TheNewFriendWindow != null)
        {
            Destroy(TheNewFriendWindow);
            
        }

        // Fades theBlack to alpha 0 over 0.3 seconds, after which iTween calls BlackATo0 on this
        // object by name.
        iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 0.3f, "oncomplete", "BlackATo0", "oncompletetarget", this.gameObject)); 
        TrFriendNinja.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs during a game, walking ListAllCharacter downward from iFriendIndex and skipping the
    /// player's own entry. It reschedules itself through Invoke every 0.2 seconds in four cases:
    /// while the background changes, while a friend is still shown, while the model's world y is
    /// 100 or below, or while the score has not passed the entry's weekly high. After showing a
    /// friend it waits 5 seconds. It stops for good outside game mode, once the index leaves the
    /// list, or after a logged exception.
    /// </summary>
    private  void ShowFriendNinja()
    {			
		if(PublicHolder.Instance.GlobalData.theGameMode != GameMode.Game)
		{
			return;
		}
		
		if(isChangingBG)
		{
			Invoke("ShowFriendNinja", 0.2f);
			return;
		}
		
        if (iFriendIndex < 0 || iFriendIndex > PublicHolder.Instance.GlobalData.ListAllCharacter.Count - 1)
        {
            return;
        }
		
		
		// Only one step down is taken for the player's own entry, and the entry below it is used
		// in this same call.
		if(PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].id == PublicHolder.Instance.GlobalData.myId)
		{
			iFriendIndex--;
			if (iFriendIndex < 0)
			{
				return;
			}
		}

        try
        {
            // Score_Total is truncated by the cast. With 1200.7 it becomes 1200, which passes a
            // weekly high of 1199 but not one of 1200.
            if (PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex] != null && (int)Score_Total > PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].thisWeekHighScore)
            {
                if (!TrFriendNinja.GetComponent<CSNinjaCustomer>().isShowOnScreen)
                {
                    if (TrFriendNinja.position.y > 100)
                    {
						if(!TrFriendNinja.gameObject.activeSelf)
						{
							TrFriendNinja.gameObject.SetActive(true);
						}
						
                        TrFriendNinja.GetComponent<Collider>().enabled = true;
                        CSNinjaCustomer ninjaCustomer = TrFriendNinja.GetComponent<CSNinjaCustomer>();
                        int ninjaName = (int)PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].ninja;
                        string strName = PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].nickname;

						ninjaCustomer.PSWeapon.DoAnim(PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].weaponPic, false);
                        ChangeFriendNinjaOutLook("ninja" + ninjaName.ToString(), PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].SkinIndex);
                        AddSkirtToCustomer((NinjaName)ninjaName, PublicHolder.Instance.GlobalData.ListAllCharacter[iFriendIndex].SkinIndex);
                        ninjaCustomer.STName.Text = strName;
                        ninjaCustomer.ShowOnScreen(iFriendIndex);
                        // While isShowOnScreen stays true, the 0.2 second retries wait instead of
                        // showing the next friend.
                        ninjaCustomer.isShowOnScreen = true;
                        iFriendIndex--;
                        if (iFriendIndex >= 0)
                        {
                            Invoke("ShowFriendNinja", 5);
                        }
                    }
                    else
                    {
                        Invoke("ShowFriendNinja", 0.2f);
                    }

                }
                else
                {
                    Invoke("ShowFriendNinja", 0.2f);
                }

            }
            else
            {
                Invoke("ShowFriendNinja", 0.2f);
            }
        }
        catch (Exception e)
        {
            PublicHolder.Instance.GlobalData.Logger(" exception show friend ninja" + e.Message, false);
        }
    }

	/// <summary>
	/// Splits the text at each ',' or ';' into integers and forces the list to exactly five
	/// entries, padding with zeros or dropping extras from the end. An unparsable or empty field
	/// becomes 0. Characters after the last separator are not added. Example: "3,5;x,7" yields 3,
	/// 5, 0, then pads to 3, 5, 0, 0, 0, because "7" has no separator after it.
	/// </summary>
	private void StringTurnToIntList(string strToTurn, List<int> listToTurn)
	{
		listToTurn.Clear();
		string strNum = string.Empty;
		for (int i = 0; i < strToTurn.Length; i++)
		{
			if (strToTurn[i].ToString() == "," || strToTurn[i].ToString() == ";")
			{
				int iValue = 0;
				Int32.TryParse(strNum, out iValue);
				listToTurn.Add(iValue);

				strNum = string.Empty;
				continue;
			}
			strNum += strToTurn[i].ToString();
		}

		if (listToTurn.Count < 5)
		{
			int iCount = listToTurn.Count;
			for (int i = iCount; i < 5; i++)
			{
				listToTurn.Add(0);
			}
		}

		if (listToTurn.Count > 5)
		{
			int iCount = listToTurn.Count;
			for (int i = iCount - 1; i >= 5; i--)
			{
				listToTurn.RemoveAt(i);
			}
		}
	}

    /// <summary>
    /// Parameterless wrappers let each item button call HandleOpenItem with a fixed index from 0 to
    /// 5.
    /// </summary>
    public void ClickOpenItem0()
    {
        HandleOpenItem(0);
    }

    public void ClickOpenItem1()
    {
        HandleOpenItem(1);
    }

    public void ClickOpenItem2()
    {
        HandleOpenItem(2);
    }

    public void ClickOpenItem3()
    {
        HandleOpenItem(3);
    }

    public void ClickOpenItem4()
    {
        HandleOpenItem(4);
    }

    public void ClickOpenItem5()
    {
        HandleOpenItem(5);
    }

    public void ClickOpenItemCustom(int _index,int _itemID,int _cost)
    {
        cost = _cost;       
    }

    /// <summary>
    /// Starts buying item _idx. Buttons are locked for 5 seconds, the price comes from
    /// ListOpenCost, and the request is sent either at once or after a reconnect.
    /// </summary>
    private void HandleOpenItem(int _idx)
    {
        if (csBtnManager.isBtnNotWork)
        {
            return;
        }
        csBtnManager.DisableBtn(5f);
        iOpenIdx = _idx;
        uint iPrice = ListOpenCost[_idx];
        if ((int)PublicHolder.Instance.GlobalData.Title.Title >= 7)
        {
            // Title 7 or higher gets 20 percent off, and the cast truncates: 999 becomes 799.2 and
            // then 799.
            iPrice = (uint)(iPrice * 0.8f);
        }
        if (PublicHolder.Instance.GlobalData.Bank.Coins < iPrice)
        {
            // With too few coins, the buy-coin prompt opens and the lock is released at once so
            // the player can tap again.
            csBtnManager.ShowBuyCoin(1);
            csBtnManager.isBtnNotWork = false;
            return;
        }
        
		// A failed heartbeat starts a reconnect and waits for NetStatusChangedEvent to call
		// OnHandleOpenItem. Removing the handler before adding it keeps a single subscription even
		// after repeated taps.
		if(PublicHolder.Instance.GlobalData.client.HeartBeat() == false)
		{
		    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnHandleOpenItem;
		    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnHandleOpenItem;

			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else
		{
			OnHandleOpenItem(true);
		}
    }

	/// <summary>
	/// Gets the reconnect result, or true directly from HandleOpenItem, and unsubscribes itself so
	/// only one result is handled. On success it subscribes OnBuySkillBalls the same
	/// remove-then-add way and asks the server for one of item iOpenIdx, cast to a byte. On failure
	/// only the wait circle is hidden.
	/// </summary>
	private void OnHandleOpenItem(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnHandleOpenItem;
		
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_BuySkillBalls_Event -= OnBuySkillBalls;
			PublicHolder.Instance.NetworkCallback.Callback_BuySkillBalls_Event += OnBuySkillBalls;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.client.BuySkillBalls(PublicHolder.Instance.GlobalData.myId, (byte)iOpenIdx, 1,true);
		}
	}

	/// <summary>
	/// Handles the purchase reply, whose first row starts with a status. For -1, column 1 holds the
	/// coin balance. For 0, columns 1 to 4 hold the treasure id, the treasure value, the new coin
	/// balance and the cost charged. Other statuses, including the -3 set below, change nothing,
	/// and the button lock is released in every case.
	/// </summary>
	private void OnBuySkillBalls(bool isSuccess, DataFormat.Table tab)
	{ 
        csBtnManager.isBtnNotWork = false;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_BuySkillBalls_Event -= OnBuySkillBalls;

        int successFlag = 0;

        // If the call failed or the table is missing or empty, successFlag becomes -3 and nothing
        // changes. The success branch depends on the server sending a full row whenever the flag
        // is 0.
        if (!isSuccess || tab == null || tab.Value.Count <= 0 || !int.TryParse(tab.Value[0][0], out successFlag))
        {
            successFlag = -3;
        }
        switch (successFlag)
        {
            case -1:
                PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][1], true);
                CSReceiveRewardDialog.Instance.ShowReceivedWord("Not enough Silver!", 2.0f);
                break;
            case 0:
                CSAudioControl.singleAudio.PlayAu_UseCoinJade();

                PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][3], true);

                int treasure = -1;
                if (!int.TryParse(tab.Value[0][1], out treasure))
                {
                    treasure = -1;
                }
                // A failed parse (-1) or an unknown id skips the treasure update, the message and
                // the analytics event, but the coin balance has already been reset above.
                if (Enum.IsDefined(typeof(TreasureName), (TreasureName)treasure))
                {
                    int openCost = 0;
                    if (!int.TryParse(tab.Value[0][4], out openCost))
                    {
                        openCost = 0;      
                    }
                    PublicHolder.Instance.GlobalData.Treasure.Reset((TreasureName)treasure, tab.Value[0][2]);

                    CheckOpenItems((TreasureName)treasure, openCost);

                    // The analytics subtype is "warp" in speed mode and "normal" otherwise, giving
                    // an event name such as "transaction.purchase_item.normal". sc1_change records
                    // the cost as negative, for example "-300".
                    string breadMode = string.Empty;
                    if (PublicHolder.Instance.GlobalData.isSpeedMode)
                        breadMode = "warp";
                    else
                        breadMode = "normal";
                    Dictionary<string, string> payload = new Dictionary<string, string>();
                    payload.Add("event", "transaction");
                    payload.Add("event_type", "purchase_item");
                    payload.Add("event_subtype", breadMode);
                    payload.Add("sc1_change", "-" + openCost.ToString());
                    payload.Add("sc2_change", "0");
                    // Needs IDToEnglishDatabase.database to hold an entry keyed by every
                    // TreasureName value that can reach this point.
                    payload.Add("item_gained", IDToEnglishDatabase.database[treasure].ToString());
                    payload.Add("item_gained_qty", "1");

                    SwrveComponent.Instance.SDK.NamedEvent("transaction.purchase_item." + payload["event_subtype"], payload);
                }

                break;
            default:
                break;
        }
        csBtnManager.isBtnNotWork = false;
	}

    /// <summary>
    /// Shows word 1, the cost, and a treasure word: indexes 2 to 7 for OpenRush, Scroll, Thunder,
    /// Fire, Wind and Water in that order. Other treasures show no message, but the item view is
    /// refreshed for every treasure.
    /// </summary>
    private void CheckOpenItems(TreasureName _treasure,int cost)
    {
        switch (_treasure)
        {
            case TreasureName.OpenRush:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[1] + " " + cost.ToString() + " " + PublicHolder.Instance.WordsInNinja.StrWordsInNinja[2],2.0f);
                break;
            case TreasureName.Scroll:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[1] + " " + cost.ToString() + " " + PublicHolder.Instance.WordsInNinja.StrWordsInNinja[3],2.0f);
                break;
            case TreasureName.Thunder:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[1] + " " + cost.ToString() + " " + PublicHolder.Instance.WordsInNinja.StrWordsInNinja[4],2.0f);
                break;
            case TreasureName.Fire:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[1] + " " + cost.ToString() + " " + PublicHolder.Instance.WordsInNinja.StrWordsInNinja[5],2.0f);
                break;
            case TreasureName.Wind:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[1] + " " + cost.ToString() + " " + PublicHolder.Instance.WordsInNinja.StrWordsInNinja[6],2.0f);
                break;
            case TreasureName.Water:
                CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[1] + " " + cost.ToString() + " " + PublicHolder.Instance.WordsInNinja.StrWordsInNinja[7], 2.0f);
                break;
            default:
                break;
        }
        UpdateOpenItemView();
    }
}
