/*
 * Runs the guest-to-channel login flow, the black fade overlay, per-run counters, a timed bank
 * sync, and the look of the player's ninja and a friend's ninja. Login is a chain of steps.
 * OnGuestToYixinLogin starts the channel login. Singleton_EventOnLoginProgressCallBack reacts to
 * the status. CheckSNAccount makes sure the server connection is up, BeforeCheckSNAccount sends
 * the account check, and OnCheckSnAccount picks a prompt from the reply. Each step subscribes to
 * the event it waits on just before it needs it and unsubscribes when it fires. When
 * SocialManager.UseFacebook is set, the chain takes shortcuts. Outlook changes load a texture by a
 * "name_skin" resource key, copy it onto a material and swap that material onto the animated
 * model, then attach extras to named bones.
 */
#region

using DataFormat;
using UnityEngine;
using UnityEngine.UI;

#endregion

public partial class CSNinja : MonoBehaviour
{
    /// <summary>
    /// Creates the title window only while theTitleUp is null and keeps it there, so later calls do
    /// nothing. Zeroing both offsets puts the panel's edges exactly on its anchors inside the main
    /// canvas.
    /// </summary>
    private void InitNewTitleWindow()
    {
        if (null == theTitleUp)
        {
            theTitleUp = (GameObject) Instantiate(newTitlePrefab);
            theTitleUp.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
            theTitleUp.transform.localPosition = new Vector3(0, 0, 0);
            theTitleUp.transform.localScale = Vector3.one;
            RectTransform rectTransform = theTitleUp.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = Vector3.zero;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
        }
    }

    // normal black window animate
    public void HideBlack(float _time)
    {
        // Fades only while the overlay is visible, and calls BlackATo0 on this object when alpha
        // reaches 0. ignoretimescale keeps the fade running even when Time.timeScale is 0.
        if (theBlack.activeInHierarchy)
        {
            // Stops any running color tween on the overlay first, so a fade-in still in progress
            // cannot compete with this fade-out.
            iTween.Stop(theBlack, "ColorTo");
            iTween.ColorTo(theBlack,
                iTween.Hash("a", 0, "time", _time, "ignoretimescale", true, "oncomplete", "BlackATo0", "oncompletetarget",
                    gameObject));
        }
    }

    /// <summary>
    /// Mirror of HideBlack. It acts only when the overlay is inactive: it activates the overlay and
    /// fades its alpha up to _apha over _time seconds. A call while the overlay is already active
    /// is ignored.
    /// </summary>
    public void ShowBlack(float _time, float _apha)
    {
        if (false == theBlack.activeInHierarchy)
        {
            theBlack.SetActive(true);
            iTween.Stop(theBlack, "ColorTo");
            iTween.ColorTo(theBlack, iTween.Hash("a", _apha, "time", _time, "ignoretimescale", true));
        }
    }

    /// <summary>
    /// Entry point of the guest-to-channel login chain. In Facebook mode it skips the channel SDK
    /// and passes Status_OK straight to the progress callback.
    /// </summary>
    public void OnGuestToYixinLogin()
    {
        if (SocialManager.UseFacebook)
        {
            Singleton_EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_OK, "Facebook Login");
            return;
        }
        PublicHolder.Instance.GlobalData.Logger("AJMD   pos3", false);
        // Stops when mySnType is not 0 or when the button manager reports its buttons as not
        // working. A null csBtnManager does not block the login.
        if (PublicHolder.Instance.GlobalData.mySnType != 0 ||
            (null != csBtnManager && csBtnManager.isBtnNotWork))
        {
            return;
        }
        // Removing before adding keeps exactly one subscription even after repeated taps; the
        // callback removes itself again when it fires.
        PublishChannelHandler.Singleton.EventOnLoginProgressCallBack -= Singleton_EventOnLoginProgressCallBack;
        PublishChannelHandler.Singleton.EventOnLoginProgressCallBack += Singleton_EventOnLoginProgressCallBack;
        PublishChannelHandler.Singleton.GoLoginProgress();
        PublicHolder.Instance.GlobalData.Logger(" R        after  GoLoginProgress()", true);
    }

    /// <summary>
    /// Skips the channel SDK and treats the login as already succeeded, which schedules
    /// CheckSNAccount.
    /// </summary>
    public void OnGuestToFacebookLogin()
    {
        Singleton_EventOnLoginProgressCallBack(CCChannelLoginStatus.Status_OK, "Facebook Login");
    }

    /// <summary>
    /// Spawns the wait prefab and then tears the session down through StartYixinLogin. From a
    /// running game it first switches to the menu state and fades the overlay to 0.8 alpha over 0.2
    /// s in real time. StartYixinLogin then runs when that tween completes.
    /// </summary>
    public void DoYixinLogin()
    {
        Instantiate(ObjWaitChange);
        if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
        {
            PublicHolder.Instance.GlobalData.theGameState = GameState.GameMenu;
            theBlack.SetActive(true);
            iTween.Stop(theBlack);
            iTween.ColorTo(theBlack,
                iTween.Hash("a", 0.8f, "time", 0.2f, "ignoretimescale", true, "oncomplete", "StartYixinLogin",
                    "oncompletetarget", gameObject));
        }
        else
        {
            // Invoke counts scaled time, so timeScale is set back to 1 or a paused game would
            // never reach StartYixinLogin. CancelInvoke drops a pending call so repeated taps
            // cause one reload.
            Time.timeScale = 1;
            CancelInvoke("StartYixinLogin");
            Invoke("StartYixinLogin", 0.2f);
        }
    }

    public void DoFacebookLogin()
    {
        // Closes the character panel, forces the settings panel open, then presses its Facebook
        // login button, so SettingsUIController handles the login.
        CSBtnManager.singleBtnManager.theObjCharacter.GetComponent<CSCharacterControl>().ClickCloseCharacter();
        CSBtnManager.singleBtnManager.ForceShowSettings();
        CSBtnManager.singleBtnManager.theSetting.GetComponent<SettingsUIController>().ClickFacebookLogin();
    }

    /// <summary>
    /// Disables and drops the network client, then removes the ban dialog, the character panel, the
    /// GlobalData object and the PublishChannelHandler object, and finally loads the "Loading"
    /// scene.
    /// </summary>
    private void StartYixinLogin()
    {
        // Time.timeScale is global and survives scene loads, so resetting it keeps the reloaded
        // scene from starting paused.
        Time.timeScale = 1;
        if (null != PublicHolder.Instance.GlobalData.client)
        {
            PublicHolder.Instance.GlobalData.client.Disable();
            PublicHolder.Instance.GlobalData.client = null;
        }
        if (null != BanUIController.Instance)
        {
            DestroyImmediate(BanUIController.Instance.gameObject);
            BanUIController.Instance = null;
        }
        // Needs an active object named "BtnManager" with a CSBtnManager component, because the
        // lookup result is used without a check.
        if (null != GameObject.Find("BtnManager").transform.GetComponent<CSBtnManager>().theObjCharacter)
        {
            DestroyImmediate(GameObject.Find("BtnManager").transform.GetComponent<CSBtnManager>().theObjCharacter);
        }
        // DestroyImmediate removes these objects before LoadLevel is called rather than at the end
        // of the frame.
        DestroyImmediate(PublicHolder.Instance.GlobalData.gameObject);
        DestroyImmediate(GameObject.Find("PublishChannelHandler"));
        Application.LoadLevel("Loading");
    }

    private void StartFacebookLogin()
    {
        
    }

    /// <summary>
    /// Performs the same teardown as StartYixinLogin but is public, so other code can return to the
    /// "Loading" scene directly.
    /// </summary>
    public void LoadLoadingScene()
    {
        Time.timeScale = 1;
        if (null != PublicHolder.Instance.GlobalData.client)
        {
            PublicHolder.Instance.GlobalData.client.Disable();
            PublicHolder.Instance.GlobalData.client = null;
        }
        if (null != BanUIController.Instance)
        {
            DestroyImmediate(BanUIController.Instance.gameObject);
            BanUIController.Instance = null;
        }
        if (null != GameObject.Find("BtnManager").transform.GetComponent<CSBtnManager>().theObjCharacter)
        {
            DestroyImmediate(GameObject.Find("BtnManager").transform.GetComponent<CSBtnManager>().theObjCharacter);
        }
        DestroyImmediate(PublicHolder.Instance.GlobalData.gameObject);
        DestroyImmediate(GameObject.Find("PublishChannelHandler"));
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// Keeps at most one prompt reference. Any earlier prompt is destroyed, then a new one is
    /// created and placed on the main canvas the same way as the title window.
    /// </summary>
    public void ShowFacebookSettingsPrompt()
    {
        if (_facebookSettingsPrompt != null)
        {
            Destroy(_facebookSettingsPrompt);
        }
        _facebookSettingsPrompt = (GameObject) Instantiate(facebookSettingsPromptPrefab);
        _facebookSettingsPrompt.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
        _facebookSettingsPrompt.transform.localPosition = new Vector3(0, 0, 0);
        _facebookSettingsPrompt.transform.localScale = Vector3.one;        
        RectTransform rectTransform = _facebookSettingsPrompt.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = Vector3.zero;
        rectTransform.offsetMin = Vector2.zero;
        rectTransform.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// Handles the server's account-check reply. It unsubscribes itself first so each request is
    /// handled once, and hides the wait circle whatever the outcome.
    /// </summary>
    private void OnCheckSnAccount(bool isSuccess, Table tab)
    {
        if (SocialManager.UseFacebook)
        {
            return;
        }
        PublicHolder.Instance.GlobalData.Logger("AJMD   POS8", false);
        // A null tab is logged as "null" before the null check below.
        PublicHolder.Instance.GlobalData.Logger("AJMD        on check sn account 1" + isSuccess +
                                                " tab is " + (null != tab ? tab.ToString() : "null"), false);
        PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckSnAccount;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        // A reply counts only if it succeeded and has at least one row; the first cell of the
        // first row then picks the prompt. For example, a first cell of "0" spawns
        // ObjChangeToYixin, while "1" or any other text spawns ObjTransferGuestToYixin.
        if (isSuccess && null != tab && tab.Value.Count > 0)
        {
            if (tab.Value[0][0].Equals("0"))
            {
                PublicHolder.Instance.GlobalData.Logger("AJMD  POS9   tab.Value[0][0].Equals(0)", false);
                // Both branches first remove the quick-loading object, if the login callback
                // spawned one.
                if (null != theQuickLoading)
                {
                    Destroy(theQuickLoading);
                }
                Instantiate(ObjChangeToYixin);
            }
            else
            {
                PublicHolder.Instance.GlobalData.Logger("AJMD  10   ab.Value[0][0].Not  Equals(0)", false);
                if (null != theQuickLoading)
                {
                    Destroy(theQuickLoading);
                }
                Instantiate(ObjTransferGuestToYixin);
            }
        }
        else
        {
            PublicHolder.Instance.GlobalData.Logger("fail to check sn account", false);
        }
    }

    /// <summary>
    /// Runs 0.1 s after a successful channel login. If HeartBeat returns false, it waits on
    /// NetStatusChangedEvent, shows the wait circle and calls EnableServer(false). Otherwise it
    /// goes straight to BeforeCheckSNAccount.
    /// </summary>
    private void CheckSNAccount()
    {
        if (SocialManager.UseFacebook)
        {
            BeforeCheckSNAccount(true);
            return;
        }
        PublicHolder.Instance.GlobalData.Logger("AJMD  pos6 ", false);
        PublicHolder.Instance.GlobalData.Logger(" check SN Account", false);
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            // Removing before adding keeps one subscription if the check repeats;
            // BeforeCheckSNAccount removes it again when it runs.
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeCheckSNAccount;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += BeforeCheckSNAccount;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            BeforeCheckSNAccount(true);
        }
    }

    /// <summary>
    /// Called directly or by NetStatusChangedEvent with whether the connection is up. On failure it
    /// only hides the wait circle and stops; on success it subscribes OnCheckSnAccount and sends
    /// the check. In Facebook mode it calls OnCheckSnAccount with an empty table, which returns at
    /// once in that mode.
    /// </summary>
    private void BeforeCheckSNAccount(bool isSuccess)
    {
        if (SocialManager.UseFacebook)
        {
            OnCheckSnAccount(true, new Table());
            return;
        }
        PublicHolder.Instance.GlobalData.Logger("AJMD  pos7 ", false);
        PublicHolder.Instance.GlobalData.Logger("AJMD   on check SN Account " + isSuccess, false);
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= BeforeCheckSNAccount;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event -= OnCheckSnAccount;
            PublicHolder.Instance.NetworkCallback.Callback_CheckAccount_Event += OnCheckSnAccount;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            // The account id comes from the channel SDK's player info. The check is sent only when
            // mySnType is 0, the same state OnGuestToYixinLogin requires.
            string snAccount = PublishChannelHandler.Singleton.PlayerInfo.ID;
            if (PublicHolder.Instance.GlobalData.mySnType == 0)
            {
                PublicHolder.Instance.GlobalData.client.CheckAccount(1, snAccount, true);
            }
        }
    }

    /// <summary>
    /// Receives the channel SDK's login status. In Facebook mode every status schedules
    /// CheckSNAccount. Otherwise the handler unsubscribes itself, so it fires once per
    /// GoLoginProgress call.
    /// </summary>
    private void Singleton_EventOnLoginProgressCallBack(CCChannelLoginStatus loginStatus, string descrp)
    {
        if (SocialManager.UseFacebook)
        {
            Invoke("CheckSNAccount", 0.1f);
            return;
        }
        PublicHolder.Instance.GlobalData.Logger("AJMD   pos 4", false);
        PublicHolder.Instance.GlobalData.Logger(" on login progress call back" + loginStatus + descrp, false);
        PublishChannelHandler.Singleton.EventOnLoginProgressCallBack -= Singleton_EventOnLoginProgressCallBack;
        switch (loginStatus)
        {
            // Only Status_OK continues the chain. Running the check through Invoke after 0.1 s
            // moves it out of the SDK callback, and CancelInvoke stops a repeated OK from
            // scheduling two checks.
            case CCChannelLoginStatus.Status_OK:
                PublicHolder.Instance.GlobalData.Logger("AJMD pos5", false);
                CancelInvoke("CheckSNAccount");
                Invoke("CheckSNAccount", 0.1f);
                break;
            case CCChannelLoginStatus.Status_ValidateFailFromGAS:
                break;
            case CCChannelLoginStatus.Status_NetworkError:
                break;
            case CCChannelLoginStatus.Status_DateTimeWrong:
                // A wrong device clock shows entry 19 of StrWordsInNinja. The cancel, deny, fail,
                // network and validation statuses end the chain without any action.
                CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[19],
                    2);
                break;
            case CCChannelLoginStatus.Status_AuthUserCancel:
            case CCChannelLoginStatus.Status_AuthUserDenied:
            case CCChannelLoginStatus.Status_Failed:
                break;
            case CCChannelLoginStatus.Status_AppNotSupported:
            case CCChannelLoginStatus.Status_AppNotInstalled:
                // When the channel app is missing or unsupported, ObjQuickLooking is spawned only
                // if theQuickLoading is null. OnCheckSnAccount later destroys it.
                if (null == theQuickLoading)
                {
                    theQuickLoading = (GameObject) Instantiate(ObjQuickLooking);
                }
                break;
            case CCChannelLoginStatus.Status_WebAuthCancel:
                break;
        }
    }

    /// <summary>
    /// These counters index their arrays by the enum's integer value, so every enum value passed
    /// must be below the matching array's length.
    /// </summary>
    public void AddEnemyAmount(EnemyType _type)
    {
        enemyAmount[(int) _type]++;
    }

    private void AddSkillAmount(DictionarySkillTime _item)
    {
        itemAmount[(int) _item]++;
    }

    private void AddBuyAmount(DictionarySkillTime _item)
    {
        buyAmount[(int) _item]++;
    }

    private void AddGetAmount(DictionarySkillTime _item)
    {
        getAmount[(int) _item]++;
    }

    public void AddSkillTime(DictionarySkillTime _item, float _time)
    {
        itemTime[(int) _item] += _time;
    }

    /// <summary>
    /// Clears the per-run item statistics. ControlID is reset to -1, unlike the other arrays, which
    /// restart at zero.
    /// </summary>
    private void ResetSkillAmount()
    {
        isGetMagnet = false;
        for (int i = 0; i < itemAmount.Length; i++)
        {
            itemAmount[i] = 0;
        }
        for (int i = 0; i < itemTime.Length; i++)
        {
            itemTime[i] = 0.0f;
        }
        for (int i = 0; i < ControlID.Length; i++)
        {
            ControlID[i] = -1;
        }
        for (int i = 0; i < RunDistance.Length; i++)
        {
            RunDistance[i] = 0;
        }
        for (int i = 0; i < DeathKind.Length; i++)
        {
            DeathKind[i] = 0;
        }
        for (int i = 0; i < buyAmount.Length; i++)
        {
            buyAmount[i] = 0;
        }
        for (int i = 0; i < getAmount.Length; i++)
        {
            getAmount[i] = 0;
        }
    }

    private void ResetEnemyAmount()
    {
        for (int i = 0; i < enemyAmount.Length; i++)
        {
            enemyAmount[i] = 0;
        }
    }

    /// <summary>
    /// Restarts the sync schedule from its first step; StartSynceBankInfo cancels any pending sync.
    /// </summary>
    public void SyncBankInfo()
    {
        iSyncBankIndex = 0;
        StartSynceBankInfo();
    }

    /// <summary>
    /// Schedules the next sync from a fixed list of delays and advances iSyncBankIndex. Traced from
    /// SyncBankInfo, the delays are 5, 30, 60 and 150 s, so syncs run at 5, 35, 95 and 245 s. After
    /// that the index passes 3, no case matches and the chain stops, though the index still
    /// increases.
    /// </summary>
    private void StartSynceBankInfo()
    {
        switch (iSyncBankIndex)
        {
            case 0:
                CancelRealSyncBankInfo();
                Invoke("RealSyncBankInfo", 5);
                break;
            case 1:
                CancelRealSyncBankInfo();
                Invoke("RealSyncBankInfo", 30);
                break;
            case 2:
                CancelRealSyncBankInfo();
                Invoke("RealSyncBankInfo", 60);
                break;
            case 3:
                CancelRealSyncBankInfo();
                Invoke("RealSyncBankInfo", 150);
                break;
        }
        iSyncBankIndex++;
    }

    /// <summary>
    /// Each finished sync calls StartSynceBankInfo, which moves the schedule forward one step.
    /// </summary>
    private void RealSyncBankInfo()
    {
        PublicHolder.Instance.GlobalData.SyncBankInfoFromServer();
        StartSynceBankInfo();
    }

    /// <summary>
    /// Cancels the pending sync but leaves iSyncBankIndex unchanged; only SyncBankInfo resets it.
    /// </summary>
    public void CancelRealSyncBankInfo()
    {
        CancelInvoke("RealSyncBankInfo");
    }

    /// <summary>
    /// On quit, reports a logout for myId through the client, but only if both GlobalData and the
    /// client still exist.
    /// </summary>
    private void OnApplicationQuit()
    {
        if ((PublicHolder.Instance.GlobalData != null) && (PublicHolder.Instance.GlobalData.client != null))
        {
            PublicHolder.Instance.GlobalData.client.SetLogLogout(PublicHolder.Instance.GlobalData.myId, 0, 0, 0u, false);
        }
    }

    /// <summary>
    /// Reads the scene number from the background object's name. For example, "xx12(Clone)" loses
    /// "(Clone)" and then its first two characters, leaving "12", so it returns 12. Anything left
    /// that is not an integer returns 0. The name needs at least two characters once the suffix is
    /// removed.
    /// </summary>
    public int GetSceneIndex()
    {
        string name = theGameBG.name;
        if (name.Contains("(Clone)"))
        {
            name = name.Replace("(Clone)", string.Empty);
        }
        name = name.Substring(2);
        int result = 0;
        if (!int.TryParse(name, out result))
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// change friend ninja outlook with his skin index
    /// </summary>
    /// <param name="_ninja"> ninja</param>
    /// <param name="_skinIndex"> ninja skin index</param>
    private void ChangeFriendNinjaOutLook(string _ninja, int _skinIndex)
    {
        // ninja6 with a non-zero skin always loads the "ninja6_0" texture and gets the head dress
        // from PSAllHeadUpDress[6] instead.
        bool isUpDressBaifa = false;
        if (_ninja.Equals("ninja6") && (_skinIndex != 0))
        {
            isUpDressBaifa = true;
            _skinIndex = 0;
        }
        if (null != picFriendNinja)
        {
            // The old texture asset is unloaded before the new one loads. If the new key, such as
            // "ninja3_2", has no texture, the method returns and the old objects stay in place.
            Resources.UnloadAsset(picFriendNinja);
        }
        _ninja = _ninja + "_" + _skinIndex;
        picFriendNinja = Resources.Load(_ninja, typeof (Texture2D));
        if (picFriendNinja == null)
        {
            return;
        }
        if (false == GetComponent<Renderer>().enabled)
        {
            GetComponent<Renderer>().enabled = true;
        }
        if (null != theFriendNinja)
        {
            Destroy(theFriendNinja);
        }
        if (null != theFriendNinjaHead)
        {
            Destroy(theFriendNinjaHead);
        }
        if (isUpDressBaifa)
        {
            if (null != PSAllHeadUpDress[6])
            {
                theFriendNinjaHead = Instantiate(PSAllHeadUpDress[6]);
            }
            theFriendNinjaHead.transform.parent = Anim_FriendNinja.GetBoneTransform("head");
            theFriendNinjaHead.transform.localPosition = new Vector3(16, 28, 0);
            theFriendNinjaHead.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        // The material gets a copy of the loaded texture, so the Destroy of theFriendNinja on the
        // next change removes that copy.
        theFriendNinja = (Texture2D) Instantiate(picFriendNinja);
        MatFriendNinjaChange.mainTexture = theFriendNinja;
        // Replaces MatNinjaSelected on the friend model with MatFriendNinjaChange, which now
        // carries the new texture.
        Anim_FriendNinja.SwapMaterial(MatNinjaSelected, MatFriendNinjaChange);
    }

    /// <summary>
    /// show baifa wing
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_skinIndex"></param>
    public bool ShowBaifaWing(int _index, int _skinIndex)
    {
        // Returns true only for index 6 with skin 1 or above. In that case the model plays
        // "white-fly" and the wing is attached to the body bone at a fixed offset and 1.5x scale.
        // Any other pair hides the wing and moves it back under the main camera's parent.
        if ((6 == _index) && (_skinIndex >= 1))
        {
            NinjaAnim.GetComponent<Animation>().Stop();
            NinjaAnim.GetComponent<Animation>().Play("white-fly");
            NinjaWing.transform.parent = NinjaAnim.GetBoneTransform("body");
            NinjaWing.transform.localPosition = new Vector3(-3, 6, -1);
            NinjaWing.gameObject.SetActive(true);
            NinjaWing.transform.localEulerAngles = Vector3.zero;
            NinjaWing.GetComponent<Animation>().Play("Flight");
            NinjaWing.transform.localScale = Vector3.one*1.5f;
            return true;
        }
        NinjaWing.gameObject.SetActive(false);
        NinjaWing.transform.parent = Camera.main.transform.parent;
        NinjaWing.transform.localEulerAngles = Vector3.zero;
        return false;
    }

    /// <summary>
    /// change ninja outlook
    /// </summary>
    /// <param name="_pos"></param>
    /// <param name="isNinjaInUse"></param>
    /// <param name="skinIndex"></param>
    /// <param name="isNotBandageBaifa">it represent the baifa change to normal style in yao guai</param>
    public void ChangeNinjaOutLook(int _pos, bool isNinjaInUse, byte skinIndex, bool isNotBandageBaifa = false)
    {
        // Rejects negative positions and those above NinjaKind. _pos picks the trail texture, the
        // NinjaList entry and the "ninja" + _pos resource key.
        if ((_pos < 0) || (_pos > PublicHolder.Instance.GlobalData.NinjaKind))
        {
            return;
        }
        // Ninja 8 gets a raised trail anchor and a start width of 10; all others start at width 2.
        // Both end at width 25.
        if (_pos == 8)
        {
            theSelectedTrailRender.localPosition = new Vector3(0, 4.46f, 2);
            theSelectedTrailRender.GetComponent<TrailRenderer>().startWidth = 10;
            theSelectedTrailRender.GetComponent<TrailRenderer>().endWidth = 25;
        }
        else
        {
            theSelectedTrailRender.localPosition = new Vector3(0, 0, 2);
            theSelectedTrailRender.GetComponent<TrailRenderer>().startWidth = 2;
            theSelectedTrailRender.GetComponent<TrailRenderer>().endWidth = 25;
        }
        // For the SteveAoki ninja on skin 1, the trail texture comes from the next slot, _pos + 1.
        if (PublicHolder.Instance.GlobalData.ninjaHandler.NinjaExists != null &&
            PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName == NinjaName.SteveAoki &&
            skinIndex == 1)
        {
            theSelectedTrailRender.GetComponent<Renderer>().material.mainTexture = picTrailRender[_pos + 1];
        }
        else
        {
            theSelectedTrailRender.GetComponent<Renderer>().material.mainTexture = picTrailRender[_pos];
        }
        if (null != the5StarBladeEffect)
        {
            Destroy(the5StarBladeEffect);
        }
        // The shown weapon comes from ninjaInUse when this is the ninja in use, otherwise from
        // NinjaList[_pos].
        if (isNinjaInUse)
        {
            PSWeapon.DoAnim(PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.weaponPictureID, false);
            Show5StarWeaponEffect(PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.star,
                PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.skillType);
        }
        else
        {
            PSWeapon.DoAnim(PublicHolder.Instance.GlobalData.NinjaList[_pos].Weapon.weaponPictureID, false);
            Show5StarWeaponEffect(PublicHolder.Instance.GlobalData.NinjaList[_pos].Weapon.star,
                PublicHolder.Instance.GlobalData.NinjaList[_pos].Weapon.skillType);
        }
        PublicHolder.Instance.GlobalData.Logger(" change ninja out look and weapon picture id is "
                                                + PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.weaponPictureID +
                                                " bool is  " + isNinjaInUse, false);
        // Sets the head first, then the body texture, then the fire scroll. The bandage flag
        // changes the body texture key to "ninjabandage6_0".
        ShowNinjaHead(_pos, skinIndex);
        if (isNotBandageBaifa)
        {
            ChangeNinjaDress("ninjabandage6", 0);
        }
        else
        {
            ChangeNinjaDress("ninja" + _pos, skinIndex);
        }
        ChangeXiaoHeiFireScoll(_pos, skinIndex);
    }

    /// <summary>
    /// show 5 star blade effect when we change outfit
    /// </summary>
    /// <param name="_star">star</param>
    /// <param name="_skillType">skill type</param>
    public void Show5StarWeaponEffect(int _star, int _skillType)
    {
        // Any earlier effect is removed first, so a weapon below 7 stars ends up with no effect.
        if (null != the5StarBladeEffect)
        {
            Destroy(the5StarBladeEffect);
        }
        if (_star >= 7)
        {
            // skillType counts from 1: skillType 1 uses Obj5StarBladeEffect[0]. Zero, negative
            // values and values above the array length show nothing.
            if ((_skillType <= 0) || (_skillType > Obj5StarBladeEffect.Length))
            {
                return;
            }
            the5StarBladeEffect = (GameObject) Instantiate(Obj5StarBladeEffect[_skillType - 1]);
            // Parenting to PSWeapon at zero local position makes the effect follow the weapon.
            the5StarBladeEffect.transform.parent = PSWeapon.transform;
            the5StarBladeEffect.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Uses the same unload, load, copy and swap steps as the friend version, but on the player's
    /// model with MatNinjaChange. "ninja6" is forced to skin 0 here as well.
    /// </summary>
    private void ChangeNinjaDress(string _ninja, byte _skinIndex)
    {
        PublicHolder.Instance.GlobalData.Logger(" change ninja dress" + _ninja + "is up dress " + _skinIndex,
            false);
        if (_ninja.Equals("ninja6"))
        {
            _skinIndex = 0;
        }
        _ninja = _ninja + "_" + _skinIndex;
        if (picNinja != null)
        {
            Resources.UnloadAsset(picNinja);
        }
        picNinja = Resources.Load(_ninja, typeof (Texture2D));
        if (picNinja == null)
        {
            return;
        }
        if (false == GetComponent<Renderer>().enabled)
        {
            GetComponent<Renderer>().enabled = true;
        }
        if (null != theNinja)
        {
            Destroy(theNinja);
        }
        theNinja = (Texture2D) Instantiate(picNinja);
        MatNinjaChange.mainTexture = theNinja;
        NinjaAnim.SwapMaterial(MatNinjaSelected, MatNinjaChange);
    }

    /// <summary>
    /// bandage baifa use to  change outfit after bandage disappear in yaoguai
    /// </summary>
    public void BandageDisappear()
    {
        // Rebuilds the look of the ninja in use from its own name and skin, which replaces the
        // bandage texture. It then ends the BaiFa attack if one exists.
        ChangeNinjaOutLook((int) PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true,
            PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex, false);
        if (null != TheBaiFaAttack)
        {
            TheBaiFaAttack.GetComponent<CSBaiFaAttack>().BaiFaAttackEnd();
        }
    }

    /// <summary>
    /// bandage baifa use to  change outfit after bandage disappear in game menu
    /// </summary>
    public void BandageDisappearOnMenu()
    {
        // On the menu, the attack object is cleaned up with DestroyAll rather than BaiFaAttackEnd,
        // and the ninja's look is not changed.
        if (null != TheBaiFaAttack)
        {
            TheBaiFaAttack.GetComponent<CSBaiFaAttack>().DestroyAll();
        }
    }

    /// <summary>
    /// add skirt to customer ninja
    /// </summary>
    /// <param name="_ninja"> ninja</param>
    /// <param name="_skinIndex">ninja skin index</param>
    private void AddSkirtToCustomer(NinjaName _ninja, byte _skinIndex)
    {
        // Same as AddSkirtToNinja, but for the friend model, attaching to the "skirt" bone of
        // Anim_FriendNinja.
        PublicHolder.Instance.GlobalData.Logger(" add skirt to customer " + _ninja + " skin index is " + _skinIndex,
            false);
        if (null != theSkirt_customer)
        {
            Destroy(theSkirt_customer);
        }
        // Baifa and Yuxue wear a skirt on every skin, XiaoShimei only from skin 1. Any other ninja
        // gets no skirt, because the old one has already been destroyed.
        if ((NinjaName.Baifa == _ninja) ||
            (NinjaName.Yuxue == _ninja) ||
            ((NinjaName.XiaoShimei == _ninja) && (_skinIndex >= 1)))
        {
            if (NinjaName.Baifa == _ninja)
            {
                theSkirt_customer = (GameObject) Instantiate(ObjSkirt);
            }
            else if (NinjaName.Yuxue == _ninja)
            {
                theSkirt_customer = (GameObject) Instantiate(ObjYuXueSkirt);
            }
            else
            {
                theSkirt_customer = (GameObject) Instantiate(ObjXiaoShiMeiSkirt);
            }
            theSkirt_customer.transform.parent = Anim_FriendNinja.GetBoneTransform("skirt");
            // XiaoShimei's skirt has its own offset and a 330 degree Z tilt; all three skirts
            // share the 3.3x scale.
            if (NinjaName.XiaoShimei == _ninja) //add xiaoshimei skirt
            {
                theSkirt_customer.transform.localPosition = new Vector3(-40, 18.5f, 1);
                theSkirt_customer.transform.localEulerAngles = new Vector3(0, 0, 330);
                theSkirt_customer.transform.localScale = Vector3.one*3.3f;
            }
            else
            {
                theSkirt_customer.transform.localPosition = new Vector3(-30, 1.8f, -1);
                theSkirt_customer.transform.localEulerAngles = new Vector3(0, 0, 0);
                theSkirt_customer.transform.localScale = Vector3.one*3.3f;
            }
        }
    }

    /// <summary>
    /// add skirt to my ninja
    /// </summary>
    /// <param name="_ninja">ninja</param>
    /// <param name="_skinIndex">ninja skin index</param>
    private void AddSkirtToNinja(NinjaName _ninja, byte _skinIndex)
    {
        // The old skirt is destroyed before the check, so switching to a ninja without a skirt
        // removes it.
        if (null != theSkirt)
        {
            Destroy(theSkirt);
        }
        if ((NinjaName.Baifa == _ninja) ||
            (NinjaName.Yuxue == _ninja) ||
            ((NinjaName.XiaoShimei == _ninja) && (_skinIndex >= 1)))
        {
            PublicHolder.Instance.GlobalData.Logger(" add skirt to ninja" + _ninja, false);
            if (NinjaName.Baifa == _ninja)
            {
                theSkirt = (GameObject) Instantiate(ObjSkirt);
            }
            else if (NinjaName.Yuxue == _ninja)
            {
                theSkirt = (GameObject) Instantiate(ObjYuXueSkirt);
            }
            else
            {
                theSkirt = (GameObject) Instantiate(ObjXiaoShiMeiSkirt);
            }
            theSkirt.transform.parent = NinjaAnim.GetBoneTransform("skirt");
            if (NinjaName.XiaoShimei == _ninja) //add xiaoshimei skirt
            {
                theSkirt.transform.localPosition = new Vector3(-40, 18.5f, 1);
                theSkirt.transform.localEulerAngles = new Vector3(0, 0, 330);
                theSkirt.transform.localScale = Vector3.one*3.3f;
            }
            else
            {
                theSkirt.transform.localPosition = new Vector3(-30, 1.8f, -1);
                theSkirt.transform.localEulerAngles = new Vector3(0, 0, 0);
                theSkirt.transform.localScale = Vector3.one*3.3f;
            }
        }
    }

    /// <summary>
    /// when baifa trigger godskill and enter godmode, this function will be called to set parameter
    /// </summary>
    /// <param name="_BaifaGodSkillTime"> _BaifaGodSkillTime</param>
    /// <param name="isWeaponTrigger">whether trigger by baifa windstorm weapon</param>
    public void initBaifaGodSkill(float _BaifaGodSkillTime, bool isWeaponTrigger = false)
    {
        // Saves the current move rate in flPreMoveRate, then sets the skill timer and flags,
        // blocks ninja actions and levels the model's rotation.
        flPreMoveRate = PublicHolder.Instance.GlobalData.flmoveRate;
        flBaifaGodSkillTime = _BaifaGodSkillTime;
        isBaifaGodSkill = true;
        isWaitBaifaGodSkill = true;
        isDisableNinjaAction = true;
        myTrans.localEulerAngles = Vector3.zero;
        isBaifaGodWeaponTrigger = isWeaponTrigger;
        // The empty soul block starts when the weapon triggered the skill or isFiveYuanJian is
        // set. That flag is cleared here, so it covers one activation.
        if (isWeaponTrigger || isFiveYuanJian)
        {
            isFiveYuanJian = false;
            skillUpgrade.StartEmptySoulBlock(true, _BaifaGodSkillTime);
        }
    }
}
