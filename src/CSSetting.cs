/*
 * Drives a settings panel attached to the main camera. The panel has tab buttons, toggles for
 * music, sound effects and a FanTuan reminder, a choice between two operation modes, login and
 * nickname-change entry points, and a scrollable list of question and answer pairs. Start
 * registers the Android back-button handler, opens tab 0, shows the stored preferences and fills
 * the question list from StrWordsInSetting. Each toggle handler flips a field on
 * PublicHolder.Instance.GlobalData, writes it to PlayerPrefs and then calls its Show method, so
 * the display is redrawn from GlobalData after every change. Closing destroys the panel's
 * GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSSetting : MonoBehaviour
{
    public Vector3 vPosOnCamera;
    /// <summary>
    /// These are parallel arrays indexed by tab number. TrBtnDis, STDescribe and TrSettingItems
    /// must each have at least as many entries as TrBtnEn, because ShowBtn walks all four with one
    /// index.
    /// </summary>
    public Transform[] TrBtnDis;
    public Transform[] TrBtnEn;
    public SpriteText[] STDescribe;
    public Transform[] TrSettingItems;
    
    string strActiveCode;
    
    /// <summary>
    /// While music is off the On button is shown, and while it is on the Off button is shown, so
    /// the visible button is the action a click would take. STState0 carries the state text.
    /// </summary>
    public Transform TrBtnMusicOn;
    public Transform TrBtnMusicOff;
    public SpriteText STState0;
    
    public Transform TrBtnSoundOn;
    public Transform TrBtnSoundOff;
    public SpriteText STState1;

    /// <summary>
    /// Driven by the integer isFanTuanRemindOn rather than a bool: 0 is off and any other value is
    /// on.
    /// </summary>
    public Transform TrBtnFanTuanOn;
    public Transform TrBtnFanTuanOff;
    public SpriteText STState2;

    /// <summary>
    /// Only one of these two login buttons is visible at a time, and ShowPrefsState picks which
    /// one.
    /// </summary>
    public Transform TrGuestLogin;
    public Transform TrYixinLogin;

    /// <summary>
    /// Both sprites play the animation whose index equals iOperationMode (0 or 1), so each changes
    /// its look when the mode changes.
    /// </summary>
    public PackedSprite PSLeftRight;
    public PackedSprite PSUpDown;

    int preFanTuanRemin;

    /// <summary>
    /// Thin wrapper over a list of AskAndAnswerUnit. ListOfQandA returns the same list instance
    /// that AddANewQA appends to, not a copy.
    /// </summary>
    public class QASystem
    {
        List<AskAndAnswerUnit> mListOfQandA = new List<AskAndAnswerUnit>();
        public List<AskAndAnswerUnit> ListOfQandA
        {
            get { return mListOfQandA; }
        }
        public void AddANewQA(string _question, string _answer)
        {
            mListOfQandA.Add(new AskAndAnswerUnit(_question, _answer));
        }
    }
    /// <summary>
    /// Filled once in Start and then handed to SLQA as its data source.
    /// </summary>
    QASystem QandASystem = new QASystem();

    public CCScrollList SLQA;


    /// <summary>
    /// Question and answer text pair, fixed at construction and read-only afterwards.
    /// </summary>
    public class AskAndAnswerUnit 
    {
        string mQuestion;
        public string Question
        {
            get { return mQuestion; }
        }
        string mAnswer;
        public string Answer
        {
            get { return mAnswer; }
        }

        public AskAndAnswerUnit(string _question, string _answer)
        {
            mQuestion = _question;
            mAnswer = _answer;
        }
    }

    public GameObject ObjQuickLooking;

    // 客户端版本
    public SpriteText STVersion;

    // 改名要收费了
    public Transform TrGoToForumBtn;
    public SpriteText STChangeNickNameFree;
    public Transform TrChangeNickNameCost;

    public GameObject ObjNameNinja;
    public GameObject ObjCustomerPolicy;

    /// <summary>
    /// Holds the rename panel most recently created by ClickChangeNickName.
    /// </summary>
    GameObject theNameNinja;

    /// <summary>
    /// The back-button event is registered first so that ClickCloseSetting can later pop it. The
    /// panel is parented to the camera before localPosition is set, so vPosOnCamera is measured in
    /// camera space. Only then do ShowBtn(0) and ShowPrefsState run.
    /// </summary>
    void Start()
    {
        AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(ClickCloseSetting));
        
        transform.parent = Camera.main.transform;
        transform.localPosition = vPosOnCamera;

        preFanTuanRemin = PublicHolder.Instance.GlobalData.isFanTuanRemindOn;

        ShowBtn(0);
        ShowPrefsState();

        // The forum button is visible only on Channel_Yixin. On other channels it is scaled to
        // zero, which hides it but keeps it in the hierarchy.
        if (PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin)
        {
            TrGoToForumBtn.localScale = Vector3.one;
        }
        else
        {
            TrGoToForumBtn.localScale = Vector3.zero;
        }

        // The list always gets 13 entries, read as consecutive (question, answer) index pairs from
        // StrWordsInSetting 0 to 29. The channel only decides whether pair 0/1 or 2/3 comes first
        // and whether 18/19 or 20/21 comes ninth. This class reads StrWordsInSetting up to index
        // 34, so that array needs at least 35 strings.
        if (PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin)
        {
            QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[0], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[1]);
                
        }
        else
        {
            QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[2], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[3]);
        }

        QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[4], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[5]);
        QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[6], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[7]);
        QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[8], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[9]);
        QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[10], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[11]);
        QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[12], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[13]);
        QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[14], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[15]);
        QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[16], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[17]);

        if (PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin)
        {
            QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[18], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[19]);
        }
        else
        {
            QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[20], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[21]);
        }

        QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[22], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[23]);
        QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[24], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[25]);
        QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[26], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[27]);
        QandASystem.AddANewQA(PublicHolder.Instance.WordsInNinja.StrWordsInSetting[28], PublicHolder.Instance.WordsInNinja.StrWordsInSetting[29]);

        // Set after all 13 additions, so SLQA receives the complete list.
        SLQA.SetDataSource(QandASystem.ListOfQandA);

        // The label is StrWordsInSetting[30] followed directly by GlobalData.Version, with no
        // separator added.
        STVersion.Text = PublicHolder.Instance.WordsInNinja.StrWordsInSetting[30] + PublicHolder.Instance.GlobalData.Version;

        // Once iSetNickNameCount reaches 2, the cost marker is scaled up. Below that, the free
        // label's renderer is enabled instead. Neither case touches the other element.
        if (PublicHolder.Instance.GlobalData.iSetNickNameCount >= 2)
        {
            TrChangeNickNameCost.localScale = Vector3.one;
        }
        else
        {
            STChangeNickNameFree.GetComponent<Renderer>().enabled = true;
        }
    }
    
    /// <summary>
    /// Redraws every preference from GlobalData; Start is its only caller.
    /// </summary>
    void ShowPrefsState()
    {
        ShowMusicState();
        ShowSoundState();
        ShowFanTuanState();

        PSLeftRight.DoAnim(PublicHolder.Instance.GlobalData.iOperationMode);
        PSUpDown.DoAnim(PublicHolder.Instance.GlobalData.iOperationMode);

        // The guest login button shows only when mySnType is 0 and SocialManager.UseFacebook is
        // false. Any other combination shows the other login button.
        if (PublicHolder.Instance.GlobalData.mySnType == 0 && !SocialManager.UseFacebook)
        {
            TrGuestLogin.localScale = Vector3.one;
            TrYixinLogin.localScale = Vector3.zero;
        }
        else
        {
            TrGuestLogin.localScale = Vector3.zero;
            TrYixinLogin.localScale = Vector3.one;
        }
    }
    /// <summary>
    /// The state text uses index 31 when the setting is enabled and 32 when it is disabled.
    /// ShowSoundState and ShowFanTuanState use the same pair.
    /// </summary>
    void ShowMusicState()
    {
        TrBtnMusicOn.gameObject.SetActive(!PublicHolder.Instance.GlobalData.isMusicOn);
        TrBtnMusicOff.gameObject.SetActive(PublicHolder.Instance.GlobalData.isMusicOn);

        if (PublicHolder.Instance.GlobalData.isMusicOn)
        {
            STState0.Text = PublicHolder.Instance.WordsInNinja.StrWordsInSetting[31];
        }
        else
        {
            STState0.Text = PublicHolder.Instance.WordsInNinja.StrWordsInSetting[32];
        }
    }
    void ShowSoundState()
    {
        TrBtnSoundOn.gameObject.SetActive(!PublicHolder.Instance.GlobalData.isSoundEffect);
        TrBtnSoundOff.gameObject.SetActive(PublicHolder.Instance.GlobalData.isSoundEffect);

        if (PublicHolder.Instance.GlobalData.isSoundEffect)
        {
            STState1.Text = PublicHolder.Instance.WordsInNinja.StrWordsInSetting[31];
        }
        else
        {
            STState1.Text = PublicHolder.Instance.WordsInNinja.StrWordsInSetting[32];
        }
    }
    /// <summary>
    /// Any non-zero value counts as on. For example, a stored 2 shows the Off button and
    /// StrWordsInSetting[31], just as 1 does.
    /// </summary>
    void ShowFanTuanState()
    {
        TrBtnFanTuanOn.gameObject.SetActive(PublicHolder.Instance.GlobalData.isFanTuanRemindOn == 0);
        TrBtnFanTuanOff.gameObject.SetActive(PublicHolder.Instance.GlobalData.isFanTuanRemindOn != 0);

        if (PublicHolder.Instance.GlobalData.isFanTuanRemindOn == 0)
        {
            STState2.Text = PublicHolder.Instance.WordsInNinja.StrWordsInSetting[32];
        }
        else
        {
            STState2.Text = PublicHolder.Instance.WordsInNinja.StrWordsInSetting[31];
        }
    }

    /// <summary>
    /// Selects tab _idx and deselects the rest. With three tabs and _idx 2, tabs 0 and 1 get their
    /// disabled sprite, grey 0.72 text and an inactive item, while tab 2 gets its enabled sprite,
    /// black text and an active item. An _idx outside the range deselects every tab.
    /// </summary>
    void ShowBtn(int _idx)
    {
        for (int i = 0; i < TrBtnEn.Length; i++)
        {
            TrBtnEn[i].localScale = Vector3.one * (i == _idx ? 1 : 0);
            TrBtnDis[i].localScale = Vector3.one * (i == _idx ? 0 : 1);

            if (i == _idx)
            {
                STDescribe[i].FontColor = Color.black;
            }
            else
            {
                STDescribe[i].FontColor = new Color(0.72f, 0.72f, 0.72f);
            }
            TrSettingItems[i].gameObject.SetActive(i == _idx);
        }
    }

    void ClickGameSetting()
    {
        ShowBtn(0);
    }

    /// <summary>
    /// Does nothing while CSBtnManager reports isBtnNotWork. Otherwise it calls DisableBtn(1)
    /// before the disconnect starts. If no CSBtnManager instance exists, the disconnect runs
    /// without either check.
    /// </summary>
    void ClickChangeYixinID()
    {
        if (CSBtnManager.singleBtnManager != null && CSBtnManager.singleBtnManager.isBtnNotWork)
            return;

        if (CSBtnManager.singleBtnManager != null)
            CSBtnManager.singleBtnManager.DisableBtn(1);
        
        FacebookUIController.Instance.DisconnectFacebook();
    }

    /// <summary>
    /// Same disconnect as ClickChangeYixinID, but with no button-manager checks.
    /// </summary>
    void OnClickChangeYixinID()
    {
        FacebookUIController.Instance.DisconnectFacebook();
    }
    /// <summary>
    /// Logs the click, then hands the switch from guest to account login over to CSNinja.
    /// </summary>
    void ClickYixinLogin()
    {
        PublicHolder.Instance.GlobalData.Logger(" click yixin login", false);
       CSNinja.singleNinja.OnGuestToYixinLogin();
    }

    /// <summary>
    /// Looks up the FacebookUIController under the settings object held by CSBtnManager, not under
    /// this component, and passes null to SwitchToFacebook.
    /// </summary>
    public void ClickFacebookLogin()
    {
        CSBtnManager.singleBtnManager.theSetting.GetComponentInChildren<FacebookUIController>().SwitchToFacebook(null);
    }

    /// <summary>
    /// PlayerPrefs stores the inverse as a string: "0" when music is on and "1" when it is off.
    /// ClickChangeSoundOnOffState uses the same encoding. Menu music is started or stopped only
    /// after the display has been redrawn.
    /// </summary>
    void ClickChangeMusicOnOffState()
    {
        PublicHolder.Instance.GlobalData.isMusicOn = !PublicHolder.Instance.GlobalData.isMusicOn;

        PlayerPrefs.SetString("isMusicOn", PublicHolder.Instance.GlobalData.isMusicOn ? "0" : "1");

        ShowMusicState();
        if (PublicHolder.Instance.GlobalData.isMusicOn)
        {
            CSAudioControl.singleAudio.PlayMenuMusic();
        }
        else
        {
            CSAudioControl.singleAudio.StopMenuMusic();
        }
    }

    void ClickChangeSoundOnOffState()
    {
        PublicHolder.Instance.GlobalData.isSoundEffect = !PublicHolder.Instance.GlobalData.isSoundEffect;

        PlayerPrefs.SetString("isSoundEffect", PublicHolder.Instance.GlobalData.isSoundEffect ? "0" : "1");

        ShowSoundState();
    }
    /// <summary>
    /// Toggles between exactly 0 and 1, so any other stored value becomes 0 on the first click. The
    /// resulting int is saved to PlayerPrefs unchanged.
    /// </summary>
    void ClickChangeFanTuanRemindState()
    {
        if (PublicHolder.Instance.GlobalData.isFanTuanRemindOn == 0)
        {
            PublicHolder.Instance.GlobalData.isFanTuanRemindOn = 1;
        }
        else
        {
            PublicHolder.Instance.GlobalData.isFanTuanRemindOn = 0;
        }
        PlayerPrefs.SetInt("isFanTuanRemindOn", PublicHolder.Instance.GlobalData.isFanTuanRemindOn);

        ShowFanTuanState();
    }

    /// <summary>
    /// This handler sets mode 0 and ClickChangeOperationModeToUpDown sets mode 1. Both save the
    /// mode under iOperationMode and replay the two sprites.
    /// </summary>
    void ClickChangeOperationModeToLeftRight()
    {
        PublicHolder.Instance.GlobalData.iOperationMode = 0;
        PlayerPrefs.SetInt("iOperationMode", 0);
        PSLeftRight.DoAnim(PublicHolder.Instance.GlobalData.iOperationMode);
        PSUpDown.DoAnim(PublicHolder.Instance.GlobalData.iOperationMode);
    }
    void ClickChangeOperationModeToUpDown()
    {
        PublicHolder.Instance.GlobalData.iOperationMode = 1;
        PlayerPrefs.SetInt("iOperationMode", 1);
        PSLeftRight.DoAnim(PublicHolder.Instance.GlobalData.iOperationMode);
        PSUpDown.DoAnim(PublicHolder.Instance.GlobalData.iOperationMode);
    }

    /// <summary>
    /// This and ClickScreenLeftRight change only the in-memory iOperationMode. Nothing is written
    /// to PlayerPrefs and the sprites are not redrawn.
    /// </summary>
    void ClickScreenUpDown()
    {
        PublicHolder.Instance.GlobalData.iOperationMode = 1;
    }

    void ClickScreenLeftRight()
    {
        PublicHolder.Instance.GlobalData.iOperationMode = 0;
    }

    void ClickContactUs()
    {
        HelpshiftManager.ShowFAQs();
    }

    /// <summary>
    /// Opens tab index 2, so the parallel tab arrays need at least three entries.
    /// </summary>
    void ClickHistory()
    {
        ShowBtn(2);
    }
    
    /// <summary>
    /// Also used as the back-button callback. The event added in Start is removed only while the
    /// button manager accepts clicks, but the panel is destroyed in either case.
    /// </summary>
    void ClickCloseSetting()
    {
        if (!CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            AndroidBackButtonHandler.Instance.RemoveLastEvent();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// From the third nickname setting on, at least 300 Jades are needed. With fewer, the buy-coin
    /// screen opens and no rename panel is created. For example, a count of 2 with 250 Jades stops
    /// here, while a count of 1 always continues. The new panel is flagged as a rename and its
    /// close button is shown.
    /// </summary>
    void ClickChangeNickName()
    {
        if (PublicHolder.Instance.GlobalData.iSetNickNameCount >= 2)
        {
            if (PublicHolder.Instance.GlobalData.Bank.Jades < 300)
            {
                CSBtnManager.singleBtnManager.ShowBuyCoin(0);
                return;
            }
        }
        theNameNinja = Instantiate(ObjNameNinja) as GameObject;
        theNameNinja.GetComponent<CSNameNinja>().isReNameNinja = true;
        theNameNinja.GetComponent<CSNameNinja>().TrCloseBtn.localScale = Vector3.one;
    }

    /// <summary>
    /// Clears CSNinja's rank-list and friend-list init flags. It scales up the cost marker once the
    /// count is 2 or more, and hides the free label in every case.
    /// </summary>
    public void ResetChangeNinjaCost()
    {
        CSNinja.singleNinja.hasInitRankList = false;
        CSNinja.singleNinja.hasInitFriendList = false;
        if (PublicHolder.Instance.GlobalData.iSetNickNameCount >= 2)
        {
            TrChangeNickNameCost.localScale = Vector3.one;
        }

        STChangeNickNameFree.GetComponent<Renderer>().enabled = false;
    }
    /// <summary>
    /// The policy view becomes a child of this panel at its origin with unit scale, so it is
    /// destroyed together with the panel.
    /// </summary>
    void ClickTermsOfService()
    {
        GameObject tmp = Instantiate(ObjCustomerPolicy) as GameObject;
        tmp.transform.parent = gameObject.transform;
        tmp.transform.localScale = Vector3.one;
        tmp.transform.localPosition = Vector3.zero;
    }
    
    /// <summary>
    /// Opens the forum address in the in-game notice view titled with StrWordsInSetting[33].
    /// ClickGameCenter does the same using title index 34.
    /// </summary>
    void ClickGameForun()
    {
        string strURL = "http://forum.game.example";
        CSNinja.singleNinja.ShowOnlineNotice(strURL, true, PublicHolder.Instance.WordsInNinja.StrWordsInSetting[33]);
    }
    void ClickGameCenter()
    {
        string strUrl = "http://gm.game.example/";
        CSNinja.singleNinja.ShowOnlineNotice(strUrl, true, PublicHolder.Instance.WordsInNinja.StrWordsInSetting[34]);
    }

    /// <summary>
    /// Unlike the two handlers above, this opens the address in the system browser through
    /// Application.OpenURL.
    /// </summary>
    void ClickUpdateHistory()
    {
        Application.OpenURL("http://www.game.example");
    }
}
