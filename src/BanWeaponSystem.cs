/*
 * Drives the weapon screen. It rebuilds a sorted list of non-material weapons from
 * BanUIController's templates, feeds that list to a WeaponList view, and fills the detail panel,
 * star icons and upgrade/evolve buttons for the chosen weapon. Selection is kept in
 * selectedBanWeapon and matched back after each rebuild through selectedWeaponTemp. The upgrade
 * and evolve buttons play a short press tween, then hide this screen and hand the selected
 * template to BanUIController. Enabling registers BtnBack with the Android back handler and shows
 * the Default layer on the UI camera, and disabling undoes both.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BanWeaponSystem : MonoBehaviour
{
    public Transform TrBtnBack;

    [Header ("------------Skill------------")]
    #region Skill
    [Header ("uGUI Port Variables")]
    public Image skillImage;
    public uGUISpriteLibrary skillLibrary;

    public NotificationControl lotteryNotification;
    public Text skillName;
    public Text skillInfo;
    #endregion


    [Header ("------------Weapon------------")]
    public DynamicImage textureWeaponName;
    public DynamicImage textureWeapon;
    public Text weaponInfo;
    public DynamicSpriteText weaponLevel;
    public DynamicSpriteText weaponMaxLevel;
    public Text pointBonus;
    public Text critBonus;
    public Text duration;
    public Text skillCountLabel;
    public Text skillCount;
    public Text extraSkill;
    public GameObject[] weaponProperties = new GameObject[0];
    public GameObject[] weaponStars = new GameObject[0];
    public List<BanWeapon> list_Weapon = new List<BanWeapon>();

    [Header ("------------MyData------------")]
    public WeaponList weaponList;
    public GameObject go_BtnEvoluteDisable;
    public GameObject go_BtnEvolute;
    public GameObject go_BtnUpgradeDisable;
    public GameObject go_BtnUpgrade;

    [Header ("Other Variables")]
    public GameObject ObjBanAllWeapon;
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static BanWeaponSystem Instance;
    /// <summary>
    /// The weapon whose details are shown. SelectWeapon compares against it to skip repeat
    /// selections and to clear the old highlight.
    /// </summary>
    BanWeapon selectedBanWeapon;

    /// <summary>
    /// 选择的武器种类
    /// </summary>
    [HideInInspector]
    public BanWeaponTemp selectedWeaponTemp;



    /// <summary>
    /// Finds the list entry built from selectedWeaponTemp and falls back to the first entry when no
    /// template is chosen or none matches. An empty list makes the fallback index throw.
    /// </summary>
    public BanWeapon GetSelectedWeapon()
    {
        if (selectedWeaponTemp != null)
        {
            foreach (var item in list_Weapon)
            {
                if (item.banWeaponTemp == selectedWeaponTemp)
                {
                    return item;
                }
            }
        }
        return list_Weapon[0];
    }

    /// <summary>
    /// Opens the all-weapons overlay and hides this screen. It pushes ReturnFromWeaponView onto the
    /// back handler so the Android back key closes the overlay.
    /// </summary>
    public void ClickAllWeapon ()
    {
        AndroidBackButtonHandler.Instance.AddEvent(ReturnFromWeaponView);
        CSBtnManager.singleBtnManager.inWeaponScreen = false;
        GameObject obj = (GameObject)Instantiate (ObjBanAllWeapon);
        var trBanAllWeapon = obj.transform;

        // The overlay is first parented to the main canvas so that zero offsets stretch it over
        // the canvas. It is then moved under the top menu container, keeping the placement it got
        // there.
        trBanAllWeapon.SetParent (CSBtnManager.singleBtnManager.mainCanvas);
        trBanAllWeapon.localPosition = new Vector2 (0, 0);
        trBanAllWeapon.localScale = Vector3.one;
        RectTransform BanAllWeaponRect = obj.GetComponent<RectTransform>();
        BanAllWeaponRect.anchoredPosition = Vector3.zero;
        BanAllWeaponRect.offsetMin = Vector2.zero;
        BanAllWeaponRect.offsetMax = Vector2.zero;

        trBanAllWeapon.SetParent(CSBtnManager.singleBtnManager.menuContainerTopRoot.transform);
        // Sibling index 0 draws the overlay before, and so behind, the container's other children.
        trBanAllWeapon.SetSiblingIndex(0);
        // Hands the overlay this transform as its TrParent.
        trBanAllWeapon.GetComponent<BanAllWeapon>().TrParent = transform;
        gameObject.SetActive (false);
        Dictionary<string, string> properties = new Dictionary<string, string>()
        {
            {"event", "ui"},
            {"event_type", "interaction"},
            {"event_subtype", "open"},
            {"ui_screen", "weapon_info"}
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + properties["event_subtype"], properties);
    }

    /// <summary>
    /// Undoes ClickAllWeapon. It pops the back-handler entry pushed there, closes the overlay,
    /// shows this screen again and refreshes the badge half a second later.
    /// </summary>
    public void ReturnFromWeaponView()
    {
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        BanAllWeapon.Instance.BtnBack();
        gameObject.SetActive(true);
        Invoke(nameof(RefreshNotificaitons), 0.5f);
    }

    private void Awake ()
    {
        Instance = this;
    }

    private void Start ()
    {
        StartWeapon ();
    }
    /// <summary>
    /// Rebuilds the list through Invoke instead of directly and updates the notification badge a
    /// moment after that.
    /// </summary>
    public void StartWeapon ()
    {
        Invoke ("LaterStartWeapon", 0.01f);
        Invoke(nameof(RefreshNotificaitons), 0.5f);
    }
    public void RefreshWeapon()
    {
        Invoke ("LaterStartWeapon", 0.01f);
    }

    public void RefreshNotificaitonsFromLottery()
    {
        Invoke(nameof(RefreshNotificaitons), 0.5f);
    }

    /// <summary>
    /// The lottery badge shows the player's total key count from global data.
    /// </summary>
    public void RefreshNotificaitons()
    {
        lotteryNotification.SetNotificationCount(PublicHolder.Instance.GlobalData.GetTotalKeyNum());
    }

    /// <summary>
    /// Destroys the icon objects of the old entries before clearing the list, so repeated refreshes
    /// leave no stale icons behind.
    /// </summary>
    private void LaterStartWeapon()
    {
        for (int i = 0; i < list_Weapon.Count; i++)
        {
            if (list_Weapon[i].banWeaponIcon != null)
            {
                Destroy(list_Weapon[i].banWeaponIcon.gameObject);
            }
        }
        list_Weapon.Clear();
        foreach (BanWeaponTemp item in BanUIController.Instance.list_BanWeaponTemp)
        {
            // Material items are left out of this screen.
            if (BanTools.IsMaterial(item.id))
            {
                continue;
            }
            list_Weapon.Add(item.ToBanWeapon());
        }
        // After sorting, each entry's index is set to its position. OnTap receives that position
        // from the list view and uses it to look the entry up in list_Weapon.
        list_Weapon.Sort( new BanWeaponCompare ());
        for (int i = 0; i < list_Weapon.Count; i++)
        {
            list_Weapon[i].index = i;
        }
        // Reads the list through Instance, which is this same list while only one screen exists.
        var li = Instance.list_Weapon;
        List<WeaponListData> data = new List<WeaponListData>();
        foreach (BanWeapon one  in li)
        {
            // Each row starts with every flag false and a zero value, carrying only the weapon and
            // its owner.
            WeaponListData weaponData = new WeaponListData(one, false, false, false, false, 0, one.owner);
            data.Add(weaponData);
        }
        weaponList.Initialize(data);

        PublicHolder.Instance.GlobalData.Logger(" read ban weapon and count is " + li.Count, false);

        // Reselects the weapon made from the stored template so the selection survives a rebuild.
        // The list view is then told that weapon's position.
        SelectWeapon(GetSelectedWeapon());
        weaponList.SetSelected (list_Weapon.FindIndex (x => x == GetSelectedWeapon ()));
    }

    /// <summary>
    /// Orders weapons for display. Weapons whose owner is a valid ninja index come first, ordered
    /// by owner ascending. All others follow by star descending, then weaponID descending, then
    /// curLevel descending.
    /// </summary>
    public class BanWeaponCompare : IComparer<BanWeapon>
    {
        public int Compare (BanWeapon _left, BanWeapon _right)
        {
            if (PublicHolder.Instance.GlobalData.IsNinjaIndexCorrect(_left.owner)
                && PublicHolder.Instance.GlobalData.IsNinjaIndexCorrect(_right.owner))
            {
                // Both owners are valid, for example owners 2 and 0: 2.CompareTo(0) is 1, so the
                // owner-0 weapon goes first.
                return _left.owner.CompareTo(_right.owner);
            }
            if (PublicHolder.Instance.GlobalData.IsNinjaIndexCorrect(_left.owner))
            {
                // Only the left weapon has a valid owner, so it sorts ahead of the unowned right
                // one.
                return -1;
            }
            if (PublicHolder.Instance.GlobalData.IsNinjaIndexCorrect(_right.owner))
            {
                return 1;
            }
            if (_left.star == _right.star)
            {
                if (_left.weaponID == _right.weaponID)
                {
                    return -_left.curLevel.CompareTo(_right.curLevel);
                }
                return -_left.weaponID.CompareTo(_right.weaponID);
            }
            // The negation makes higher values come first. For stars 5 and 3, -(5.CompareTo(3)) is
            // -1, so the 5-star weapon leads.
            return -_left.star.CompareTo(_right.star);
        }
    }

    private void SortWeapon ()
    {
        for (int i = 0; i < list_Weapon.Count; i++)
        {
            for (int j = i + 1; j < list_Weapon.Count; j++)
            {
                BanWeapon item = list_Weapon [i];
                BanWeapon item2 = list_Weapon [j];
                if (!BanTools.HasOwner (item.owner))
                {
                    if (!BanTools.HasOwner (item2.owner))
                    {
                        if (item2.star > item.star)
                        {
                            SwapWeapon (i, j);
                        }
                        else if (item2.star == item.star)
                        {
                            if (item2.curLevel > item.curLevel)
                            {
                                SwapWeapon (i, j);
                            }
                        }
                    }
                    else
                    {
                        SwapWeapon (i, j);
                    }
                }
                else
                {
                    if (!BanTools.HasOwner (item2.owner))
                    {
                        continue;
                    }
                    if (item2.curLevel > item.curLevel)
                    {
                        SwapWeapon (i, j);
                    }
                }
            }
        }
    }

    private void SwapWeapon (int index1, int index2)
    {
        BanWeapon temp = list_Weapon [index1];
        list_Weapon [index1] = list_Weapon [index2];
        list_Weapon [index2] = temp;
    }

    /// <summary>
    /// Moves the highlight from the old weapon to the new one and fills every detail field from it.
    /// Choosing the already selected weapon returns at once without redrawing.
    /// </summary>
    public void SelectWeapon (BanWeapon banWeapon)
    {
        if (selectedBanWeapon != null)
        {
            if (banWeapon == selectedBanWeapon)
            {
                return;
            } 
            selectedBanWeapon.SelectWeapon (false);
        }
        selectedBanWeapon = banWeapon;
        banWeapon.SelectWeapon (true);
        textureWeaponName.SetSprite (banWeapon.namePictureID);
        textureWeapon.SetSprite (banWeapon.weaponPictureID);
        // All property markers are hidden first, so at most one is shown. A negative protertyIndex
        // shows none.
        foreach (GameObject item in weaponProperties)
        {
            item.gameObject.SetActive(false);
        }

        if (banWeapon.protertyIndex >= 0)
        {
            weaponProperties [banWeapon.protertyIndex].gameObject.SetActive (true);
        }
        weaponInfo.text = string.Empty + banWeapon.weaponInfo;
        weaponLevel.SetText (banWeapon.curLevel.ToString ());
        weaponMaxLevel.SetText (banWeapon.maxLevel.ToString ());
        pointBonus.text = string.Empty + banWeapon.scoreAdd + "%";
        critBonus.text = string.Empty + banWeapon.critOdds + "%";
        duration.text = string.Empty + banWeapon.lastTime + "s";
        skillName.text = string.Empty + banWeapon.skillName + "( Lv." + banWeapon.SkillLevel + " )";
        skillInfo.text = string.Empty + banWeapon.skillInfo;
        skillImage.sprite = skillLibrary.GetSpriteByID(banWeapon.skillType.ToString());
        // A count of zero or less hides both the count and its label.
        if (banWeapon.count <= 0)
        {
            skillCount.gameObject.SetActive (false);
            skillCountLabel.gameObject.SetActive (false);
        }
        else
        {
            skillCount.gameObject.SetActive (true);
            skillCountLabel.gameObject.SetActive (true);
            skillCountLabel.text = banWeapon.countInfo + ":";
            // Counts of 1 or more are shown as grouped whole numbers. A count between 0 and 1 gets
            // two decimals and a seconds suffix.
            if (banWeapon.count >= 1)
            {
                skillCount.text = string.Empty + banWeapon.count.ToString ("n0");
            }
            else
            {
                skillCount.text = string.Empty + banWeapon.count.ToString ("n2") + "s";
            }
        }
        #region star
        // Raw stars are capped to the number of star icons to light. Up to 4 stay as they are, 5
        // and 6 show 4, and 7 or more show 5. For example, a 6-star weapon lights icons 0 to 3.
        int starNum = banWeapon.star;
        if (starNum <= 4)
        {
        }
        else if (starNum <= 6)
        {
            starNum = 4;
        }
        else if (starNum <= 9)
        {
            starNum = 5;
        }
        else
        {
            starNum = 5;
        }
        for (int i = 0; i < weaponStars.Length; i++)
        {
            if (i < starNum)
            {
                weaponStars [i].SetActive (true);
            }
            else
            {
                weaponStars [i].SetActive (false);
            }
        }
        #endregion
        bool hasEm = true;
        bool hasT = true;
        // Upgrading is offered only below max level. Evolving is offered only when the weapon has
        // a nonzero target weapon ID.
        if (selectedBanWeapon.curLevel >= selectedBanWeapon.maxLevel)
        {
            hasEm = false;
        }
        if (selectedBanWeapon.targetWeaponID == 0)
        {
            hasT = false;
        }
        if (hasEm)
        {
            go_BtnUpgrade.SetActive (true);
            go_BtnUpgradeDisable.SetActive (false);
        }
        else
        {
            go_BtnUpgrade.SetActive (false);
            go_BtnUpgradeDisable.SetActive (true);
        }
        if (hasT)
        {
            go_BtnEvolute.SetActive (true);
            go_BtnEvoluteDisable.SetActive (false);
        }
        else
        {
            go_BtnEvolute.SetActive (false);
            go_BtnEvoluteDisable.SetActive (true);
        }
    }

    private void AddExtraSkill (ref int tempCount, string addedString)
    {
        if (!string.IsNullOrEmpty(addedString))
        {
            tempCount += 1;
            extraSkill.text += tempCount + ":";
            extraSkill.text += addedString;
            extraSkill.text += "\n";
        }
    }

    /// <summary>
    /// Called with a row position from the list view. It relies on the index set in
    /// LaterStartWeapon matching list_Weapon.
    /// </summary>
    public void OnTap (int index)
    {
        SelectWeapon (list_Weapon [index]);
    }
    public void OnHold (int index)
    {
        Debug.Log ("BanWeaponSystem hold:" + index);
    }

    /// <summary>
    /// Shrinks the button to 0.9 and tweens it back to full size over 0.1 s. It then runs the
    /// coroutine that leaves for the upgrade screen and sends the open-screen analytics event.
    /// </summary>
    public void BtnUpgrade ()
    {
        CSBtnManager.singleBtnManager.inWeaponScreen = false;
        go_BtnUpgrade.transform.localScale = Vector3.one * 0.9f;
        MiniItween.ScaleTo (go_BtnUpgrade, Vector3.one * 1f, 0.1f, MiniItween.EasingType.EaseOutCubic);
        StopCoroutine ("BtnUpgradeIE");
        StartCoroutine (BtnUpgradeIE ());

        Dictionary<string, string> properties = new Dictionary<string, string>()
        {
            {"event", "ui"},
            {"event_type", "interaction"},
            {"event_subtype", "open"},
            {"ui_screen", "enhance_weapon"}
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + properties["event_subtype"], properties);
        Appsee.StartScreen("enhance_weapon");
    }
    IEnumerator BtnUpgradeIE ()
    {
        // The wait matches the press tween, so the animation plays before the screen is hidden.
        yield return new WaitForSeconds (0.1f);
        // In internet mode the upgrade screen opens only once materials have been read. Otherwise
        // the press only logs a message.
        if (BanUIController.Instance.b_UseInternet)
        {
            if (BanUIController.Instance.IsMaterialReaded ())
            {
                // Hiding also hides the weapon list, and OnDisable removes BtnBack from the back
                // handler.
                MySetActive (false);
                BanUIController.Instance.ComeWeaponUpgrade (selectedBanWeapon.banWeaponTemp);
            }
            else
            {
                Debug.Log ("have not recieve material");
            }
        }
        else
        {
            MySetActive (false);
            BanUIController.Instance.ComeWeaponUpgrade (selectedBanWeapon.banWeaponTemp);
        }
    }

    /// <summary>
    /// Same press feedback and delay as BtnUpgrade, but with no material check before the evolve
    /// screen opens.
    /// </summary>
    public void BtnEvolute ()
    {
        // Registers BtnBack with the back handler before the coroutine hides this screen.
        AndroidBackButtonHandler.Instance.AddEvent(BtnBack);
        CSBtnManager.singleBtnManager.inWeaponScreen = false;
        go_BtnEvolute.transform.localScale = Vector3.one * 0.9f;
        MiniItween.ScaleTo (go_BtnEvolute, Vector3.one * 1f, 0.1f, MiniItween.EasingType.EaseOutCubic);
        StopCoroutine ("BtnEvoluteIE");
        StartCoroutine (BtnEvoluteIE ());

        Dictionary<string, string> properties = new Dictionary<string, string>()
        {
            {"event", "ui"},
            {"event_type", "interaction"},
            {"event_subtype", "open"},
            {"ui_screen", "evolve_weapon"}
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + properties["event_subtype"], properties);
        Appsee.StartScreen("evolve_weapon");
    }
    IEnumerator BtnEvoluteIE ()
    {
        yield return new WaitForSeconds (0.1f);
        MySetActive (false);
        BanUIController.Instance.ComeWeaponEvolute (selectedBanWeapon.banWeaponTemp);
    }

    /// <summary>
    /// Opens the store on its chest page and logs the vault screen.
    /// </summary>
    public void BtnCat ()
    {
        CSBtnManager.singleBtnManager.storeMenu.ShowStore (StoreType.Chest);

        Dictionary<string, string> properties = new Dictionary<string, string>()
        {
            {"event", "ui"},
            {"event_type", "interaction"},
            {"event_subtype", "open"},
            {"ui_screen", "vault"}
        };
        SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + properties["event_subtype"], properties);
        Appsee.StartScreen("vault");
    }

    /// <summary>
    /// Closes the weapon screen and restores the main menu. It pops the back-handler entry only
    /// while buttons are working.
    /// </summary>
    public void BtnBack ()
    {
        if (!CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            AndroidBackButtonHandler.Instance.RemoveLastEvent();
        }

        // Shows the next new-weapon guide step only while that guide is active and the current
        // level index is at least 2.
        if (PublicHolder.Instance.GlobalData.isNewWeaponGuide 
            && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
        {
            CSNinja.singleNinja.ShowNewWeaponGuide(CSNinja.singleNinja.weaponTutorialObjects[1], 10);
        }

        CSBtnManager.singleBtnManager.ChangeAllMenuItemsState (true);
        // The first menu is shown only when no character object is open.
        if (CSBtnManager.singleBtnManager.theObjCharacter == null)
        {
            CSBtnManager.singleBtnManager.ShowMenu1 (false);
        }
        if (gameObject != null)
        {
            // Destroy takes effect at the end of the frame, so the cleanup below still runs, and
            // OnDestroy fires afterward.
            Destroy (gameObject);
        }
        CSBtnManager.singleBtnManager.LeaveWeaponMenu ();
        BanUIController.Instance.DestroyWeaponUpgrade ();
        BanUIController.Instance.DestroyWeaponEvolute ();
        // Unloads every texture gathered in BanResourceTexture.list, then empties the list so the
        // same assets are not unloaded twice.
        if (BanResourceTexture.list.Count > 0)
        {
            foreach (Texture2D item in BanResourceTexture.list)
            {
                Resources.UnloadAsset (item);
            }
            BanResourceTexture.list.Clear ();
        }
        CSBtnManager.singleBtnManager.GetNewWeapon();
    }

    private void OnDestroy()
    {
        CSNinja.singleNinja.ClickTimeLimitGift();
    }

    /// <summary>
    /// Toggles this screen and the weapon list together, since the list object is enabled
    /// separately from this one.
    /// </summary>
    public void MySetActive (bool b)
    {
        gameObject.SetActive (b);
        weaponList.gameObject.SetActive(b);
    }

    /// <summary>
    /// Pushes BtnBack onto the back handler and adds the Default layer to the UI camera's culling
    /// mask. Default is layer 0 in Unity, so this sets bit 1. The badge refreshes after half a
    /// second.
    /// </summary>
    private void OnEnable ()
    {
        AndroidBackButtonHandler.Instance.AddEvent(BtnBack);
        Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask |= (1 << LayerMask.NameToLayer ("Default"));
        weaponList.gameObject.SetActive(true);
        Invoke(nameof(RefreshNotificaitons), 0.5f);
    }

    /// <summary>
    /// Mirrors OnEnable. It removes BtnBack if the handler has an event stack and clears the
    /// Default layer bit from the UI camera.
    /// </summary>
    private void OnDisable ()
    {
        AndroidBackButtonHandler.Instance.eventStack?.Remove(BtnBack);
        Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer ("Default"));
    }
}
