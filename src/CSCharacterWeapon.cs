/*
 * Drives the weapon screen for one ninja. ShowWeaponList picks the weapon to display, fills the
 * list and shows its details through ShowWeaponInfo, which chooses between an equip button and an
 * upgrade, evolve or full label. Equipping checks the connection first, then sends a select-weapon
 * request and applies the server's reply to both weapons and their owners. preInstID holds the
 * instance id treated as equipped, and the shared iCurrentWeaponInstID holds the one being viewed;
 * both go into the request. The back-button list gets one entry in Start and is rearranged when
 * leaving for the upgrade or evolve view.
 */
using UnityEngine;
using System.Collections.Generic;
using DataFormat;
using UnityEngine.UI;

public class CSCharacterWeapon : MonoBehaviour
{
    [Header("uGUI Port Variables")]
    public Transform containerHeader = null;
    public Transform equipButton = null;
    public Transform selectedButton = null;
    public DynamicImage weaponImage = null;
    public DynamicImage weaponName = null;
    public DynamicImage weaponCharacterEquipped = null;
	public Text 		weaponState	 = null;
    public Text weaponLevel = null;
    public Image weaponSkill = null;
    public Image weaponElement = null;
    public uGUISpriteLibrary skillLibrary = null;
    public uGUISpriteLibrary elementLibrary = null;
    public CSWeaponStars stars = null;
    public Text skillName = null;
    public Text skillDescription = null;
    public Text scoreBonus = null;
    public Text coinBonus = null;
    public Text specialBonus = null;
    public Text miscBonus = null;
    [Header("Other Variables")]
    public CharacterWeaponList weaponList = null;
	public NinjaName			CurrentNinja;
    /// <summary>
    /// Instance id of the weapon treated as equipped on CurrentNinja; ShowWeaponInfo compares the
    /// viewed weapon against it to choose the button.
    /// </summary>
    private ulong preInstID;
    private bool isUpgrade;
    /// <summary>
    /// Static, so the flag outlives this instance; it is set when the guide runs and no weapon with
    /// id 505 is in the list.
    /// </summary>
    public static bool doesNotHaveSnowSword = false;
    void Start()
    {
        AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(ClickCloseWeapon));
    }
    public void ShowWeaponList(NinjaName _ninja)
    {
        CurrentNinja = _ninja;
        PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(_ninja);
        // Looks up the ninja's equipped weapon by instance id. If none matches, it falls back to
        // the first entry whose weapon id passes IsWeaponIDCorrect, and then to
        // weaponTemp_Default.
        BanWeaponTemp _current = PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Find(obj => obj.instID == PublicHolder.Instance.GlobalData.ninjaHandler.WeaponInstID);
        if (_current == null)
        {
            for (int i = 0; i < PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Count; i++)
            {
                if (PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(PublicHolder.Instance.GlobalData.list_BanWeaponTemp[i].ToBanWeapon().weaponID))
                {
                    _current = PublicHolder.Instance.GlobalData.list_BanWeaponTemp[i];
                    break;
                }
            }

            if (_current == null)
            {
                _current = PublicHolder.Instance.GlobalData.weaponTemp_Default;
            }
        }
        if (_current != null)
        {
            // During the new-weapon guide, from title level index 2 on, the weapon with id 505 is
            // moved to the front of the list before Initialize, so it lands in cell 0.
            if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
            {
                int _id = PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.FindIndex(x => x.id == 505);
                if (_id != -1)
                {
                    BanWeaponTemp _temp = PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial[_id];
                    PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.RemoveAt(_id);
                    PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Insert(0, _temp);
                }
                else
                {
                    doesNotHaveSnowSword = true;
                }
               
            }
            // Both ids start equal, so the first ShowWeaponInfo shows the selected state rather
            // than the equip button.
            preInstID = PublicHolder.Instance.GlobalData.iCurrentWeaponInstID = _current.instID;
            weaponList.Initialize(PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial);
            this.ShowWeaponInfo(_current.ToBanWeapon());
            if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
            {
                // The guide points at cell 0, which holds weapon 505 when that weapon was found
                // and moved above.
                CSNinja.singleNinja.ShowNewWeaponGuide(weaponList.Cells[0].transform, 2);
            }
            // Invoke calls ForceWeaponListUpdate by name after 0.1 s, so renaming that method
            // silently stops this refresh.
            Invoke("ForceWeaponListUpdate", 0.1f);
        }
        PublicHolder.Instance.GlobalData.Logger(" show weapon list " + PublicHolder.Instance.GlobalData.list_BanWeaponWithoutMaterial.Count.ToString());
    }

    void ForceWeaponListUpdate()
    {
        this.weaponList.UpdateAll();
    }

    public void ShowWeaponInfo(BanWeapon _bw)
    {
        // The viewed weapon becomes the shared current id, which ClickEquipWeapon later sends as
        // the weapon to put on.
        PublicHolder.Instance.GlobalData.iCurrentWeaponInstID = _bw.weaponInstID;
        weaponImage.SetSprite(_bw.weaponPictureID);
        weaponName.SetSprite(_bw.namePictureID);
        weaponSkill.sprite = skillLibrary.GetSpriteByID(_bw.skillType.ToString());
        PublicHolder.Instance.GlobalData.Logger(" show weapon info the skill type is "+_bw.skillType.ToString() + " weapon id is "+ _bw.weaponID.ToString());
        skillName.text = "[" + _bw.skillName + "]";
        // An index of 0 or less hides the element icon by zero scale rather than by deactivating
        // it.
        if (_bw.protertyIndex > 0)
        {
            weaponElement.transform.localScale = Vector3.one;
            weaponElement.sprite = elementLibrary.GetSpriteByID(_bw.protertyIndex.ToString());
        }
        else
        {
            weaponElement.transform.localScale = Vector3.zero;
        }
        // Labels come from StrWordsInCharacterWeapon indices 0–2; the coin line shows lastTime
        // with an "s" suffix.
        scoreBonus.text = PublicHolder.Instance.WordsInNinja.StrWordsInCharacterWeapon[0] + _bw.scoreAdd.ToString() + "%";
        coinBonus.text = PublicHolder.Instance.WordsInNinja.StrWordsInCharacterWeapon[1] + _bw.lastTime.ToString() + "s";
        specialBonus.text = PublicHolder.Instance.WordsInNinja.StrWordsInCharacterWeapon[2] + _bw.critOdds.ToString() + "%";
        weaponLevel.text = _bw.curLevel.ToString();
        // A count of 2 or more shows no decimals with group separators (1234.5 becomes "1,235" in
        // English cultures); a count between 0 and 2 shows two decimals (0.5 becomes "0.50"); a
        // count of 0 or less clears the text.
        if (_bw.count >= 2)
        {
            miscBonus.text = _bw.countInfo + ": " + _bw.count.ToString("n0");
        }
        else if (_bw.count > 0)
        {
            miscBonus.text = _bw.countInfo + ": " + _bw.count.ToString("n2");
        }
        else
        {
            miscBonus.text = string.Empty ;
        }
        this.skillDescription.text = string.Empty;
        // Viewing the weapon held in preInstID shows the selected state; any other weapon shows
        // the equip button.
        if (_bw.weaponInstID == preInstID)
        {
            this.ShowBtnEquip(false);
        }
        else
        {
            this.ShowBtnEquip(true);
        }
        // An owner index accepted by IsNinjaIndexCorrect shows that ninja's image; otherwise the
        // image is hidden by zero scale.
        if (PublicHolder.Instance.GlobalData.IsNinjaIndexCorrect(_bw.owner))
        {
            weaponCharacterEquipped.transform.localScale = Vector3.one;
            weaponCharacterEquipped.SetSprite(PublicHolder.Instance.GlobalData.NinjaList[_bw.owner].Suffix);
        }
        else
        {
            weaponCharacterEquipped.transform.localScale = Vector3.zero;
        }
        this.stars.GetComponent<CSWeaponStars>().ShowWeaponStars(_bw.star);

        this.weaponList.UpdateAll();
    }
    private void ShowBtnEquip(bool isEquipBtnShow)
    {
        equipButton.gameObject.SetActive(isEquipBtnShow);
        selectedButton.gameObject.SetActive(!isEquipBtnShow);
        // The state is read for preInstID, which in this branch equals the viewed weapon's id.
        if (!isEquipBtnShow)
        {
            weaponState.gameObject.SetActive(true);
            WeaponState _state = this.GetWeaponStateByInstID(preInstID);
            switch (_state)
            {
                case WeaponState.CanUpgrade:
                    weaponState.text = PublicHolder.Instance.WordsInNinja.StrWordsInCharacterWeapon[3];
                    break;
                case WeaponState.CanEvolute:
                    weaponState.text = PublicHolder.Instance.WordsInNinja.StrWordsInCharacterWeapon[4];
                    break;
                // Full, and any other value, also hides the selected button and leaves only the
                // label from index 5.
                case WeaponState.Full:
                default:
                    selectedButton.gameObject.SetActive(false);
                    weaponState.text = PublicHolder.Instance.WordsInNinja.StrWordsInCharacterWeapon[5];
                    break;
            }
        }
        else
        {
            weaponState.gameObject.SetActive(false);
            // Running tweens are stopped first so repeated calls do not stack; the button then
            // springs from zero height to full over 0.3 s.
            iTween.Stop(equipButton.gameObject);
            equipButton.localScale = new Vector3(1f, 0f, 1f);
            iTween.ScaleTo(equipButton.gameObject, iTween.Hash("y", 1, "time", 0.3f, "delay", 0.01f, "easetype", iTween.EaseType.spring));
        }
    }
    /// <summary>
    /// Below max level gives CanUpgrade. At or above max level, a nonzero targetWeaponID gives
    /// CanEvolute and zero gives Full; for example, level 10 of max 10 with target 0 gives Full.
    /// The instance id must resolve to a weapon, because the result is used directly.
    /// </summary>
    private WeaponState GetWeaponStateByInstID(ulong _instID)
    {
        BanWeaponTemp _temp = PublicHolder.Instance.GlobalData.GetBanWeaponTempByInstID(_instID);
        BanWeapon _current = _temp.ToBanWeapon();
        bool isMayUpgrade = false;
        bool isMayEvolute = false;
        if (_current.curLevel >= _current.maxLevel)
        {
            isMayUpgrade = false;
            if (_current.targetWeaponID != 0)
            {
                isMayEvolute = true;
            }
            else
            {
                isMayEvolute = false;
            }
        }
        else
        {
            isMayUpgrade = true;
        }
        if (isMayUpgrade)
        {
            return WeaponState.CanUpgrade;
        }
        if (isMayEvolute)
        {
            return WeaponState.CanEvolute;
        }
        return WeaponState.Full;
    }
    /// <summary>
    /// This is the back-button target set by ClickGoToWeaponView. It closes the upgrade panel if
    /// present, removing that panel's back entry, then reopens the character screen and its weapon
    /// change view.
    /// </summary>
    private void GoBackToCharacterView()
    {
        if (BanUIController.Instance.banWeaponUpgrade != null)
        {
            BanUIController.Instance.banWeaponUpgrade.MySetActive(false);
            AndroidBackButtonHandler.Instance.RemoveLastEvent();
        }
        CSBtnManager.singleBtnManager.ClickCharacter();
        if (CSBtnManager.singleBtnManager.theObjCharacter != null)
        {
            CSBtnManager.singleBtnManager.theObjCharacter.GetComponent<CSCharacterControl>().ClickChangeWeapon();
        }
    }
    private enum WeaponState
    {
        CanUpgrade,
        CanEvolute,
        Full
    }
    public void ClickGoToWeaponView()
    {
        // Removes two back entries and adds GoBackToCharacterView, so pressing back from the
        // upgrade or evolve view returns to the character screen. A Full weapon matches no case,
        // so no view opens.
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(this.GoBackToCharacterView));
        WeaponState _state = this.GetWeaponStateByInstID(preInstID);
        switch (_state)
        {
            case WeaponState.CanUpgrade:
                ShowWeaponView(true);
                break;
            case WeaponState.CanEvolute:
                ShowWeaponView(false);
                break;
        }
        
    }
    /// <summary>
    /// Destroys the character screen and this screen, then opens the upgrade or evolve view for the
    /// weapon NinjaList records on CurrentNinja. An analytics event named "ui.interaction.open" is
    /// sent with the matching ui_screen value.
    /// </summary>
    private void ShowWeaponView(bool isUpgrade)
    {
        if (CSBtnManager.singleBtnManager.theObjCharacter != null)
        {
            Destroy(CSBtnManager.singleBtnManager.theObjCharacter);
        }
        Destroy(gameObject);

        if (isUpgrade)
        {
            BanUIController.Instance.ComeWeaponUpgrade(PublicHolder.Instance.GlobalData.GetBanWeaponTempByInstID(PublicHolder.Instance.GlobalData.NinjaList[(int)CurrentNinja].WeaponInstID));
            Dictionary<string, string> _evt = new Dictionary<string, string>{
            {"event",                   "ui"},          
            {"event_type",              "interaction"},     
            {"event_subtype",           "open"},   
            {"ui_screen",               "enhance_weapon"}     
            };
            SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + _evt["event_subtype"], _evt);
        }
        else
        {
            BanUIController.Instance.ComeWeaponEvolute(PublicHolder.Instance.GlobalData.GetBanWeaponTempByInstID(PublicHolder.Instance.GlobalData.NinjaList[(int)CurrentNinja].WeaponInstID));
            Dictionary<string, string> _evt = new Dictionary<string, string>{
                {"event",                   "ui"},          
                {"event_type",              "interaction"},     
                {"event_subtype",           "open"},   
                {"ui_screen",               "evolve_weapon"}     
            };
            SwrveComponent.Instance.SDK.NamedEvent("ui.interaction." + _evt["event_subtype"], _evt);
        }
    }
    public void ClickEquipWeapon()
    {
        // When HeartBeat fails, the handler is removed before being added so it is never
        // registered twice, pending packets are cleared, the wait circle is shown and
        // EnableServer(false) is called. OnClickEquipWeapon then runs on the next network status
        // change. With a live connection it runs at once.
        if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent-= OnClickEquipWeapon;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent+= OnClickEquipWeapon;
            PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnClickEquipWeapon(true);
        }
    }
    /// <summary>
    /// The handler is always removed and the wait circle hidden. On success, the reply handler is
    /// subscribed and the request is sent with preInstID as the current weapon and
    /// iCurrentWeaponInstID as the one to equip. On failure nothing is sent.
    /// </summary>
    void OnClickEquipWeapon(bool isSuccess)
    {
        print(" OnClickEquipWeapon" + isSuccess.ToString() + " current to change " + PublicHolder.Instance.GlobalData.iCurrentWeaponInstID.ToString());
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickEquipWeapon;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        Debug.LogWarning("Wait For Complete..");

        if (isSuccess == true)
        {
            PublicHolder.Instance.NetworkCallback.Callback_SelectWeapon_Event -= OnPutonEquip;
            PublicHolder.Instance.NetworkCallback.Callback_SelectWeapon_Event += OnPutonEquip;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.SelectWeapon(
                PublicHolder.Instance.GlobalData.myId, 
                (byte)CurrentNinja,
                preInstID,
                PublicHolder.Instance.GlobalData.iCurrentWeaponInstID,
                true);
        }
    }
    /// <summary>
    /// Row 0 of the reply is read as: [0] status, where 0 means success; [1] old instance id; [2]
    /// old owner; [3]–[5] old weapon id, level and exp; [6] new instance id; [7] new owner;
    /// [8]–[10] new weapon id, level and exp. Any other status, a null table or a failed call shows
    /// message 6 and logs an error event.
    /// </summary>
    void OnPutonEquip(bool isSuccess, Table tab)
    {
        print(" OnPutonEquip" + isSuccess.ToString() +" tab is "+tab.ToString());
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_SelectWeapon_Event -= OnPutonEquip;

        if (isSuccess == true)
        {
            if (tab != null)
            {
                int _status = -1;
                // An unparsable status becomes -1 and is handled as a failure.
                if (!int.TryParse(tab.Value[0][0], out _status))
                {
                    _status = -1;
                }
                if (_status == 0)
                {
                    int _oldOwner = -1;
                    if (!int.TryParse(tab.Value[0][2], out _oldOwner))
                    {
                        _oldOwner = -1;
                    }

                    ulong _oldInstID = 0;
                    if (!ulong.TryParse(tab.Value[0][1], out _oldInstID))
                    {
                        _oldInstID = 0;
                    }

                    BanWeaponTemp _oldWeapon = PublicHolder.Instance.GlobalData.GetBanWeaponTempByInstID(_oldInstID);
                    int _oldWeaponID;
                    int _oldWeaponLV;
                    int _oldWeaponEXP;
                    if (_oldWeapon != null)
                    {
                        // Each field is overwritten only when it parses, so a malformed value
                        // keeps the local value.
                        if (int.TryParse(tab.Value[0][3], out _oldWeaponID))
                        {
                            _oldWeapon.id = _oldWeaponID;
                        }
                        if (int.TryParse(tab.Value[0][4], out _oldWeaponLV))
                        {
                            _oldWeapon.curLevel = _oldWeaponLV;
                        }
                        if (int.TryParse(tab.Value[0][5], out _oldWeaponEXP))
                        {
                            _oldWeapon.curExp = _oldWeaponEXP;
                        }
                    }

                    // An invalid old owner or an unknown old weapon stops processing here, before
                    // any owner or equipped instance id changes.
                    if (!PublicHolder.Instance.GlobalData.IsNinjaIndexCorrect(_oldOwner) || _oldWeapon == null)
                    {
                        CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInCharacterWeapon[6], 2f);
                        SwrveGameMetricCalculator.Instance.LogErrorEvent("weapon_replacement_error", "equip_weapon", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
                        return;
                    }

                    //更新新的武器狀態

                    PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)_oldOwner);
                    // Both the handler's weapon and preInstID take the old instance id, so
                    // ShowWeaponInfo below shows that weapon in the selected state.
                    PublicHolder.Instance.GlobalData.ninjaHandler.WeaponInstID = preInstID = _oldInstID;
                    _oldWeapon.owner = _oldOwner;

                    int _newOwner = -1;
                    if (!int.TryParse(tab.Value[0][7], out _newOwner))
                    {
                        _newOwner = -1;
                    }

                    ulong _newInstID = 0;
                    if (!ulong.TryParse(tab.Value[0][6], out _newInstID))
                    {
                        _newInstID = 0;
                    }

                    BanWeaponTemp _newWeapon = PublicHolder.Instance.GlobalData.GetBanWeaponTempByInstID(_newInstID);
                    if (_newWeapon != null)
                    {
                        if (int.TryParse(tab.Value[0][8], out _oldWeaponID))
                        {
                            _newWeapon.id = _oldWeaponID;
                        }
                        if (int.TryParse(tab.Value[0][9], out _oldWeaponLV))
                        {
                            _newWeapon.curLevel = _oldWeaponLV;
                        }
                        if (int.TryParse(tab.Value[0][10], out _oldWeaponEXP))
                        {
                            _newWeapon.curExp = _oldWeaponEXP;
                        }
                    }
                    // A new owner rejected by IsNinjaIndexCorrect leaves the new weapon with owner
                    // 127; otherwise that ninja is assigned the new weapon.
                    if (!PublicHolder.Instance.GlobalData.IsNinjaIndexCorrect(_newOwner))
                    {
                        if (_newWeapon != null)
                            _newWeapon.owner = 127;
                    }
                    else
                    {
                        // HandleNinja switches the shared handler again, so the WeaponInstID
                        // written below goes to the new owner, not the old one set above.
                        PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)_newOwner);
                        if (_newWeapon != null)
                        {
                            PublicHolder.Instance.GlobalData.ninjaHandler.WeaponInstID = _newInstID;
                            _newWeapon.owner = _newOwner;
                        }
                    }

                    ShowWeaponInfo(_oldWeapon.ToBanWeapon());
                    
                    if (CSBtnManager.singleBtnManager.theObjCharacter != null)
                    {
                        CSBtnManager.singleBtnManager.theObjCharacter.GetComponent<CSCharacterControl>().UpdateSwordInfo(_oldOwner, _oldInstID, _newOwner, _newInstID);
                    }
                    if (PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
                    {
                        CSNinja.singleNinja.ShowNewWeaponGuide(containerHeader, 4);
                    }
                }
                else
                {
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInCharacterWeapon[6], 2f);
                    SwrveGameMetricCalculator.Instance.LogErrorEvent("weapon_replacement_error", "equip_weapon", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
                }
            }
            else
            {
                CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInCharacterWeapon[6], 2f);
                SwrveGameMetricCalculator.Instance.LogErrorEvent("weapon_replacement_error", "equip_weapon", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
            }
        }
        else
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInCharacterWeapon[6], 2f);
            SwrveGameMetricCalculator.Instance.LogErrorEvent("weapon_replacement_error", "equip_weapon", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
        }
    }
    /// <summary>
    /// Refreshes the character screen's level view for this ninja, removes the back entry added in
    /// Start, then destroys the screen.
    /// </summary>
    public void ClickCloseWeapon()
    {
        if (CSBtnManager.singleBtnManager.theObjCharacter != null)
        {
            CSBtnManager.singleBtnManager.theObjCharacter.GetComponent<CSCharacterControl>().UpdateNinjaLvView(CurrentNinja);
        }
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        Destroy(this.gameObject);

    }
    /// <summary>
    /// Both network handlers are removed so a late reply or status change cannot reach this
    /// destroyed object; HideBlack is then called on the ninja singleton.
    /// </summary>
    void OnDestroy()
    {
        PublicHolder.Instance.NetworkCallback.Callback_SelectWeapon_Event -= OnPutonEquip;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickEquipWeapon;
        CSNinja.singleNinja.HideBlack(0.5f);
    }

}
