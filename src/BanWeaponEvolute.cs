/*
 * Drives a weapon evolution screen: it rebuilds a list of evolvable weapons from the UI
 * controller's weapon templates and classifies each one by whether it is at max level and has
 * enough spare copies of its material weapon. It sorts that list and shows the selected weapon
 * beside its evolution target. list_Material is shared state that GetWeaponInfo and SelectWeapon
 * both refill through GetUseableMaterial, and the material icons built once by Init display it.
 * Pressing evolve checks coins, then either sends a request or runs DoEvoluteIE, which plays the
 * fly-in animation, charges coins, switches the template to its target id and rebuilds everything
 * through StartWeapon. While b_InAnim is true, taps and buttons are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class BanWeaponEvolute : MonoBehaviour {
    /// <summary>
    /// Orders ascending by current level, and by current experience when levels tie; for example
    /// level 3 sorts before level 5, and two level 3 weapons with exp 10 and 40 keep that order.
    /// SelectWeapon uses it so the lowest material copies fill the first icon slots.
    /// </summary>
    public class BanWeaponSortByLevel : IComparer<BanWeapon> {
        public int Compare(BanWeapon _left, BanWeapon _right) {
            if (_left.curLevel != _right.curLevel) {
                return _left.curLevel.CompareTo(_right.curLevel);
            } else {
                return _left.curExp.CompareTo(_right.curExp);
            }
        }
    }

    [Header("uGUI Port Variables")]
    [Header("------------General------------")]
    public NotificationControl lotteryNotification;

    [Header("------------Weapon------------")]
    public DynamicImage textureWeaponName;
    public DynamicImage textureWeaponNameNext;
    public DynamicSpriteText weaponCurrentLevel;
    public DynamicSpriteText weaponCurrentMaxLevel;
    public DynamicSpriteText weaponNextLevel;
    public DynamicSpriteText weaponNextMaxLevel;
    public Text duration;
    public Text durationNext;
    public Text specialCount;
    public Text specialCountNext;
    public Text specialCountLabel;
    public Text specialCountLabelNext;
    public Text extraSkill;
    public Text extraSkillNext;
    public Text scoreBonus;
    public Text scoreBonusNext;
    public Text critBonus;
    public Text critBonusNext;

    [Header("------------Exp & Other------------")]
    public GameObject cellPrefab;
    public GameObject weaponContainer;

    public GameObject weaponContainerNext;
    public WeaponListCell weapon;
    public WeaponListCell weaponNext;
    public GameObject[] go_BtnMaterials = new GameObject[0];
    public GameObject evolveButton;
    public GameObject maxButton;
    public DynamicSpriteText evolutionCost;
    public Text maxButtonText;

    public BanWeaponTemp selectedWeaponTemp;

    [Header("------------MyData------------")]
    public List<BanWeapon> list_Weapon = new List<BanWeapon>();
    /// <summary>
    /// Set in Awake so the scroll list and other screens can reach the single active screen.
    /// </summary>
    public static BanWeaponEvolute Instance;
    private BanWeapon selectedBanWeapon;
    /// <summary>
    /// Guards Init so the material icon cells are instantiated only once, however often StartWeapon
    /// runs.
    /// </summary>
    private bool b_Inited = false;
    /// <summary>
    /// Number of material icon cells Init creates; go_BtnMaterials needs at least this many
    /// entries.
    /// </summary>
    private int materialMaxCount = 3;
    public List<WeaponListCell> list_WeaponIcon = new List<WeaponListCell>();
    public List<BanWeapon> list_Material = new List<BanWeapon>();

    /// <summary>
    /// Scans list_Weapon from the end and returns the first weapon of the given id that is not the
    /// weapon being evolved, is not already in list_Material and has no owner. Because callers add
    /// each result to list_Material before calling again, repeated calls return distinct copies,
    /// and null means none are left.
    /// </summary>
    public BanWeapon GetUseableMaterial( int weaponID, BanWeapon curBanWeapon )
        {
            for (int i = list_Weapon.Count - 1; i >= 0; --i) {
            BanWeapon bw = list_Weapon[i];
            if (bw == curBanWeapon || list_Material.Contains(bw) || BanTools.HasOwner(bw.owner))
                continue;
            if (bw.weaponID == weaponID) {
                return bw;
            }
        }
        return null;
    }

    /// <summary>
    /// Prefers the entry built from the remembered template so the selection survives a rebuild.
    /// Otherwise it falls back to the first entry, and an empty list makes that index access throw.
    /// </summary>
    public BanWeapon GetSelectedWeapon() {
        if (selectedWeaponTemp != null) {
            foreach (BanWeapon banWeapon in list_Weapon) {
                if (banWeapon.banWeaponTemp == selectedWeaponTemp) {
                    return banWeapon;
                }
            }
        }
        return list_Weapon[0];
    }

    /// <summary>
    /// 获取武器的状态
    /// 可以进化那么 返回0
    /// 还未满级    返回2  BanStringController.Instance.GetString(14)
    /// 材料不足    返回3  BanStringController.Instance.GetString(15)
    /// </summary>
    public int GetWeaponInfo( BanWeapon banWeapon ) {
        // A weapon below max level returns 2 without touching list_Material.
        if ( banWeapon.curLevel < banWeapon.maxLevel ) {
            return 2;
        } else {//已经满级，看看材料够不够
            // Side effect: list_Material is refilled here with at most materialCount copies,
            // stopping at the first miss. For example materialCount 2 with one spare copy leaves
            // one entry and returns 3.
            list_Material.Clear();
            for (int i = 0; i < banWeapon.materialCount; ++i) {
                BanWeapon bwTemp = GetUseableMaterial(banWeapon.materialID, banWeapon);
                if(bwTemp != null) {
                    list_Material.Add(bwTemp);
                } else {
                    break;
                }
            }
            if(list_Material.Count >= banWeapon.materialCount) {
                return 0;
            }
            return 3;
        }
    }

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Creates one hidden WeaponListCell under each material button and stretches it to fill its
    /// parent by zeroing the anchored position and offsets.
    /// </summary>
    void Init() {
        if (b_Inited)
            return;
        b_Inited = true;
        list_WeaponIcon = new List<WeaponListCell>();
        for (int i = 0; i < materialMaxCount; ++i) {
            GameObject go = Instantiate(cellPrefab) as GameObject;
            go.transform.SetParent(go_BtnMaterials[i].transform);
            go.transform.localPosition = new Vector2(0, 0);
            go.transform.localScale = Vector3.one;
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.anchoredPosition = Vector3.zero;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;

            WeaponListCell banWeaponIcon = go.GetComponent<WeaponListCell>();
            list_WeaponIcon.Add(banWeaponIcon);
            banWeaponIcon.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Defers the rebuild by 0.01 seconds through Invoke, so LaterStartWeapon runs on a later frame
	/// instead of inside the caller.
	/// </summary>
	public void StartWeapon() {
		Invoke("LaterStartWeapon", 0.01f);
	}

    void LaterStartWeapon() {
        Init();

        // Icons of the previous list are destroyed before it is cleared so rebuilt entries do not
        // leave stale cells behind.
        for (int i = 0; i < list_Weapon.Count; ++i) {
            if (list_Weapon[i].banWeaponIcon != null) {
                Destroy(list_Weapon[i].banWeaponIcon.gameObject);
            }
        }
        list_Weapon.Clear();
        foreach (BanWeaponTemp bwt in BanUIController.Instance.list_BanWeaponTemp) {
            BanWeapon banWeapon = bwt.ToBanWeapon();
            // Only templates that have an evolution target (a non-zero targetWeaponID) are listed.
            if (banWeapon.targetWeaponID != 0) {
                list_Weapon.Add(banWeapon);
            }
        }
        selectedBanWeapon = null;

        for (int i = 0; i < list_Weapon.Count; ++i) {
            BanWeapon banWeapon = list_Weapon[i];
            banWeapon.evoluteInfo = GetWeaponInfo(banWeapon);
            // A ready weapon is recoded from 0 to 5 so SortWeapon and the scroll icons can tell it
            // apart; SelectWeapon and BtnEvolute still call GetWeaponInfo and get 0.
            if (banWeapon.evoluteInfo == 0) {
                banWeapon.evoluteInfo = 5;
            }
        }
        SortWeapon();

        // index is the position after sorting; OnTap finds weapons by it through
        // GetWeaponUseIndex.
        for (int i = 0; i < list_Weapon.Count; ++i) {
            BanWeapon banWeapon = list_Weapon[i];
            banWeapon.index = i;
        }

        SelectWeapon(GetSelectedWeapon());
    }

    /// <summary>
    /// Exchange sort in place. Weapons with evoluteInfo 5 move ahead of the rest. Within the same
    /// group, owned weapons move ahead of unowned ones, owned weapons order by level descending,
    /// and unowned weapons order by star descending, then level descending. For example, among
    /// unowned weapons a 4-star at level 2 goes before a 3-star at level 9.
    /// </summary>
    void SortWeapon() {
        for (int j = 0; j < list_Weapon.Count; ++j) {
            for (int i = j + 1; i < list_Weapon.Count; ++i) {
                BanWeapon banWeaponLeft = list_Weapon[j];
                BanWeapon banWeaponRight = list_Weapon[i];
                int result = 0;
                // result 1 keeps the ready left entry in place, -1 swaps a ready right entry
                // forward, and 0 falls through to the owner, star and level rules.
                if (banWeaponLeft.evoluteInfo == 5) {
                    if (banWeaponRight.evoluteInfo == 5) {
                        result = 0;
                    } else {
                        result = 1;
                    }
                } else {
                    if (banWeaponRight.evoluteInfo == 5) {
                        result = -1;
                    } else {
                        result = 0;
                    }
                }
                if (result == 0) {
                    if (!BanTools.HasOwner(banWeaponLeft.owner)) {
                        if (!BanTools.HasOwner(banWeaponRight.owner)) {
                            if (banWeaponRight.star > banWeaponLeft.star) {
                                SwapWeapon(j, i);
                            } else if (banWeaponRight.star == banWeaponLeft.star) {
                                if (banWeaponRight.curLevel > banWeaponLeft.curLevel) {
                                    SwapWeapon(j, i);
                                }
                            }
                        } else {
                            SwapWeapon(j, i);
                        }
                    } else {
                        if (BanTools.HasOwner(banWeaponRight.owner)) {
                            if (banWeaponRight.curLevel > banWeaponLeft.curLevel) {
                                SwapWeapon(j, i);
                            }
                        }
                    }
                } else {
                    if (result == 1) {
                        continue;
                    } else if (result == -1) {
                        SwapWeapon(j, i);
                    }
                }
            }
        }
    }

    void SwapWeapon(int index1, int index2) {
        BanWeapon temp = list_Weapon[index1];
        list_Weapon[index1] = list_Weapon[index2];
        list_Weapon[index2] = temp;
    }

    /// <summary>
    /// Reselecting the current weapon returns early so its panels are not rebuilt; otherwise the
    /// old one is unhighlighted before the new one is stored.
    /// </summary>
    public void SelectWeapon(BanWeapon banWeapon) {
        if (selectedBanWeapon != null) {
            if (banWeapon == selectedBanWeapon)
                return;
            selectedBanWeapon.SelectWeapon(false);
        }
        selectedBanWeapon = banWeapon;
        // Remembering the template lets GetSelectedWeapon find the same weapon after StartWeapon
        // rebuilds the list.
        selectedWeaponTemp = banWeapon.banWeaponTemp;

        banWeapon.SelectWeapon(true);

        textureWeaponName.SetSprite(banWeapon.namePictureID);
        textureWeaponNameNext.SetSprite(BanDataManager.Instance.GetItem(banWeapon.targetWeaponID).NamePictrue);
        //basic
        weaponCurrentLevel.SetText(string.Empty + banWeapon.curLevel);
        weaponCurrentMaxLevel.SetText(string.Empty + banWeapon.maxLevel);
        duration.text = string.Empty + (banWeapon.lastTime);

        if (banWeapon.count <= 0) {
            specialCount.gameObject.SetActive(false);
            specialCountLabel.gameObject.SetActive(false);
        } else {
            specialCount.gameObject.SetActive(true);
            specialCountLabel.gameObject.SetActive(true);
            
            // Fractional counts show two decimals and a seconds suffix, for example 0.5 becomes
            // "0.50s"; whole counts print as they are.
            if (banWeapon.count < 1) {
                specialCount.text = string.Empty + banWeapon.count.ToString("n2") + "s";
            } else {
                specialCount.text = string.Empty + banWeapon.count;
            }
            specialCountLabel.text = banWeapon.countInfo + ":";
        }

        //next
        WeaponLocalizationWrapper wlw = BanDataManager.Instance.GetWeapon(banWeapon.targetWeaponID);
        SkillLocalizationWrapper slw = BanDataManager.Instance.GetSkill((int)wlw.SkillID);

        durationNext.text = slw.SkillTime.ToString();
        if (slw.Count <= 0f) {
            specialCountNext.gameObject.SetActive(false);
            specialCountLabelNext.gameObject.SetActive(false);
        } else {
            specialCountNext.gameObject.SetActive(true);
            specialCountLabelNext.gameObject.SetActive(true);
            specialCountNext.text = slw.Count.ToString();
            specialCountLabelNext.text = slw.CountDescription + ":";
        }

        // The next level shows the current level, paired with the target weapon's max level.
        weaponNextLevel.SetText(string.Empty + banWeapon.curLevel);
        weaponNextMaxLevel.SetText(string.Empty + wlw.MaxLevel);
        
        scoreBonus.text = BanDataManager.Instance.GetScoreAdd(banWeapon.curLevel, banWeapon.star) + "%";
        // Bonuses for the target use the current level with the target's star, so the two columns
        // differ only by star.
        scoreBonusNext.text = BanDataManager.Instance.GetScoreAdd(banWeapon.curLevel, wlw.Star) + "%";
        critBonus.text = BanDataManager.Instance.GetCritRate(banWeapon.curLevel, banWeapon.star) + "%";
        critBonusNext.text = BanDataManager.Instance.GetCritRate(banWeapon.curLevel, wlw.Star) + "%";

        //material
        list_Material.Clear();
        // The loop bound is the global list's count, not materialCount, so every usable copy up to
        // that many is gathered before sorting.
        for (int i = 0; i < PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Count; ++i) {
            BanWeapon bwTemp = GetUseableMaterial(banWeapon.materialID, selectedBanWeapon);
            if (bwTemp != null) {
                list_Material.Add(bwTemp);
            }
        }
        list_Material.Sort(new BanWeaponSortByLevel());
        // Slots below materialCount are shown; those without a real copy show a placeholder of the
        // material id. For example materialCount 2 with one copy fills slot 0 with the copy, slot
        // 1 with the placeholder and hides slot 2.
        for (int i = 0; i < materialMaxCount; ++i) {
            if (i < banWeapon.materialCount) {
                list_WeaponIcon[i].gameObject.SetActive(true);
                if (i < list_Material.Count) {
                    list_WeaponIcon[i].SetData(new WeaponListData(list_Material[i], false, false, false, false, 0, 0));
                } else {
                    list_WeaponIcon[i].SetDataById(banWeapon.materialID, 1);
                }
            } else {
                list_WeaponIcon[i].gameObject.SetActive(false);
            }
        }
        weapon.SetDataById(banWeapon.weaponID, 0);
        weapon.go_CurSelect.SetActive(true);
        weaponNext.SetDataById(banWeapon.targetWeaponID, 0);
        evolutionCost.SetText(string.Empty + banWeapon.evolutionCoin);

        // GetWeaponInfo refills list_Material again here, so afterwards it holds at most
        // materialCount copies in scan order, not the sorted list used for the icons.
        int info = GetWeaponInfo(selectedBanWeapon);
        if (info == 0) {
            evolveButton.SetActive(true);
            maxButton.SetActive(false);
        } else if(info == 2) {
            evolveButton.SetActive(false);
            maxButton.SetActive(true);
            maxButtonText.text = BanStringController.Instance.GetString(14);
        } else if (info == 3) {
            evolveButton.SetActive(false);
            maxButton.SetActive(true);
            maxButtonText.text = BanStringController.Instance.GetString(15);
        } else {
            Debug.LogWarning("can not handle this info:" + info);
        }
    }


    BanWeapon GetWeaponUseIndex(int index) {
        foreach (BanWeapon banWeapon in list_Weapon) {
            if (banWeapon.index == index) {
                return banWeapon;
            }
        }
        return null;
    }

    public void OnTap(int index) {
        if (b_InAnim)
            return;
        BanWeapon banWeaponSelected = GetWeaponUseIndex(index);
        SelectWeapon(banWeaponSelected);
    }

    public void OnHold(int index) {
        Debug.Log("BanWeaponEvolute hold:" + index);
    }

    bool isCanEvolute;
    public void BtnEvolute() {
        // The cached coin total is refreshed from the bank before comparing it with the cost.
        BanUIController.Instance.i_Coin = PublicHolder.Instance.GlobalData.Bank.Coins;
        if (b_InAnim)
            return;
        int info = GetWeaponInfo(selectedBanWeapon);
        if (info == 0) {
            if (BanUIController.Instance.i_Coin >= (ulong)selectedBanWeapon.evolutionCoin) {
                // Online the server handles the request; offline DoEvolute runs the evolution
                // locally.
                if (BanUIController.Instance.b_UseInternet) {
                    RequestEvolute();
                } else {
                    DoEvolute();
                }
            } else {
                // Too few coins offers buying coins or closing; info 2 only informs, and info 3
                // offers the chest store.
                BanUIController.Instance.ComeDialogView(BanStringController.Instance.GetString(8), DialogBuyCoin, DialogOK);
            }
        } else if (info == 2) {
            BanUIController.Instance.ComeDialogView(BanStringController.Instance.GetString(9), DialogOK);
        } else if (info == 3) {
            BanUIController.Instance.ComeDialogView(BanStringController.Instance.GetString(10), DialogBtnCat, DialogOK);
        } else {
            Debug.LogWarning("can not handle this info:" + info);
        }
    }

    void RequestEvolute() {
        BanUIController.Instance.WeaponEvoluteRequest();
    }

    public void DoEvolute() {
        StartCoroutine(DoEvoluteIE());
    }

    /// <summary>
    /// Waits 0.3 seconds beyond the animation length, so the FX view opened by DoAnimIE is already
    /// showing when coins are charged and the list is rebuilt.
    /// </summary>
    IEnumerator DoEvoluteIE() {
        DoAnim();
        yield return new WaitForSeconds(f_TotalFXTime + 0.3f);
        BanUIController.Instance.i_Coin -= (ulong)selectedBanWeapon.evolutionCoin;
        BanUIController.Instance.UpdateCoin();
        list_Material.Clear();
        
        // Evolving sets the template's id to the target id. isCanEvolute records whether the new
        // weapon has a further target, and ConfirmOK uses it to decide whether to leave the
        // screen.
        selectedBanWeapon.banWeaponTemp.id = selectedBanWeapon.targetWeaponID;
        if (selectedBanWeapon.banWeaponTemp.ToBanWeapon().targetWeaponID == 0) {
            isCanEvolute = false;
        } else {
            isCanEvolute = true;
        }
        StartWeapon();
        CSAudioControl.singleAudio.PlayGiftEpic();
    }

    public void BtnCat() {
        if (b_InAnim)
            return;
        CSBtnManager.singleBtnManager.storeMenu.ShowStore(StoreType.Chest);
    }

    /// <summary>
    /// Leaves the screen, unregisters its back-button event and opens the weapon system on the
    /// selected template.
    /// </summary>
    public void BtnBack() {
        if (b_InAnim)
            return;
		CSBtnManager.singleBtnManager.inWeaponScreen = true;
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        MySetActive(false);
        BanUIController.Instance.ComeWeaponSystem(selectedBanWeapon.banWeaponTemp);
		CSBtnManager.singleBtnManager.GetNewWeapon();
    }

    void DialogOK() {
        // Weapons of 9 stars or more also leave the screen after the dialog is confirmed.
        int starNum = BanDataManager.Instance.GetWeapon(selectedBanWeapon.weaponID).Star;
        if (starNum >= 9) {
            BtnBack();
        }
        PublicHolder.Instance.GlobalData.Logger(" click dialog ok weapon id is " + selectedBanWeapon.weaponID.ToString() + " star is " + starNum.ToString(), false);
        BanUIController.Instance.DestroyDialogView();
    }

    void DialogBuyCoin() {
        if (BanUIController.Instance.b_UseInternet) {
            CSBtnManager.singleBtnManager.ShowPurchaseView(1);
        } else {
            // Offline, buying coins just adds 1000 coins to the cached total.
            BanUIController.Instance.i_Coin += 1000;
        }
        BanUIController.Instance.DestroyDialogView();
    }

    void DialogBtnCat() {
        BanUIController.Instance.DestroyDialogView();
        BtnCat();
    }

    public void BtnMaterial1() {
        BtnFunc(0);
    }
    public void BtnMaterial2() {
        BtnFunc(1);
    }
    public void BtnMaterial3() {
        BtnFunc(2);
    }
    public void BtnMaterial4() {
        BtnFunc(3);
    }
    public void BtnMaterial5() {
        BtnFunc(4);
    }

    /// <summary>
    /// An active slot opens the info view for its real weapon, or else for its placeholder id when
    /// tempWeaponID is not -1.
    /// </summary>
    void BtnFunc(int index) {
        if (list_WeaponIcon[index].gameObject.activeSelf) {
            if (list_WeaponIcon[index].referWeapon != null) {
                BanUIController.Instance.ComeWeaponInfoView(list_WeaponIcon[index].referWeapon);
            } else if (list_WeaponIcon[index].tempWeaponID != -1) {
                BanUIController.Instance.ComeWeaponInfoView(list_WeaponIcon[index].tempWeaponID);
            }
        }
    }


    /// <summary>
    /// Callback for the evolution FX view: it returns to the weapon system when the evolved weapon
    /// cannot evolve again, then closes the FX view.
    /// </summary>
    private void ConfirmOK() {
        if (isCanEvolute == false)
        {
            BtnBack();
        }

        BanUIController.Instance.DestroyEvoluteFXView();
    }

    #region Tween
    [HideInInspector]
    public float f_LastAnimTime = float.MinValue;
    public float f_FlyTime = 0.5f;
    public float f_ScaleTime = 0.3f;
    public float f_MainDelayTime;

    /// <summary>
    /// True for f_TotalFXTime seconds after DoAnim; for example with a delay of 0, 0.5 and 0.3 it
    /// blocks input for 0.8 seconds.
    /// </summary>
    public bool b_InAnim {
        get {
            return Time.time < f_LastAnimTime + f_TotalFXTime;
        }
    }

    public float f_TotalFXTime {
        get {
            return f_MainDelayTime + f_FlyTime + f_ScaleTime;
        }
    }

    public void DoAnim() {
        f_LastAnimTime = Time.time;
        StartCoroutine(DoAnimIE());
    }

    /// <summary>
    /// After the main delay, each visible material icon gets a copy that flies to the weapon
    /// container, shrinks to nothing and is destroyed, while the real icon is hidden.
    /// </summary>
    IEnumerator DoAnimIE() {
        yield return new WaitForSeconds(f_MainDelayTime);
        foreach (WeaponListCell icon in list_WeaponIcon) {
            if (icon.gameObject.activeSelf) {
                GameObject temp = GameObject.Instantiate(cellPrefab) as GameObject;
                temp.transform.SetParent(icon.transform.parent);
                temp.transform.localPosition = new Vector2(0, 0);
                temp.transform.localScale = Vector3.one;
                RectTransform rt = temp.GetComponent<RectTransform>();
                rt.anchoredPosition = Vector3.zero;
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;
                
                WeaponListCell aBanWeaponIcon = temp.GetComponent<WeaponListCell>();
                aBanWeaponIcon.SetData(new WeaponListData(icon.referWeapon, false, false, false, false, 0, 0));

                temp.AddComponent<EvolutionTweenHelper>();


                // The world-space offset is divided by the canvas scale to turn it into local
                // units for the tween.
                Vector3 pos = weaponContainer.transform.position - temp.transform.position;
                float distance = pos.magnitude / CSBtnManager.singleBtnManager.mainCanvas.localScale.x;
                Hashtable tween = new Hashtable();
                tween.Add("time", f_FlyTime);
                tween.Add("from", temp.transform.localPosition);
                // The assignment inside this expression also moves the clone to the end point at
                // once, while the value tween reports updates to the helper added above.
                tween.Add("to", temp.transform.localPosition = temp.transform.localPosition + pos.normalized * distance);
                tween.Add("easetype", iTween.EaseType.easeInOutQuint);
                tween.Add("onupdatetarget", temp.gameObject);
                tween.Add("onupdate", "_Tween_OnTweenUpdate");
                iTween.ValueTo(temp, tween);

                MiniItween.ScaleTo(temp, Vector3.zero, f_ScaleTime).f_DelayTime = f_FlyTime;
                Destroy(temp, f_FlyTime + f_ScaleTime);

                icon.gameObject.SetActive(false);
            }
        }

        // Opens the FX view once the fly and scale phases are over, with ConfirmOK as its
        // callback.
        yield return new WaitForSeconds(f_ScaleTime + f_FlyTime);
        BanUIController.Instance.ComeEvoluteFXView(selectedBanWeapon, ConfirmOK);
    }
    #endregion






    public void MySetActive(bool b) {
        gameObject.SetActive(b);
    }

    /// <summary>
    /// Registers BtnBack for the Android back button and adds the Default layer bit to the UI
    /// camera's culling mask; OnDisable clears that bit again.
    /// </summary>
    void OnEnable(){
		AndroidBackButtonHandler.Instance.AddEvent(BtnBack);
        Camera.main.GetComponent<CSMainCamera>().TrUICamera.
			GetComponent<Camera>().cullingMask|=(1 << LayerMask.NameToLayer("Default"));

		lotteryNotification.SetNotificationCount(PublicHolder.Instance.GlobalData.GetTotalKeyNum());
    }

    void OnDisable(){
		Camera.main.GetComponent<CSMainCamera>().TrUICamera.
			GetComponent<Camera>().cullingMask&=~(1 << LayerMask.NameToLayer("Default"));
    }
}
