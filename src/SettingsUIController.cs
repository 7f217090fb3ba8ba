using UnityEngine;
using UnityEngine.UI;

public class SettingsUIController : MonoBehaviour 
{
	public static SettingsUIController SceneInstance;
	
	// Active Container
	//--------------------------------------
	public GameObject activeContainer;						// Container of the UI Settings
	public GameObject customerPolicyContainer;				// Container of Customer Policy
	public GameObject giftContainer;				// Container of Gift
	public Transform[] TrBtnDis;							// Display buttons of the left side in Setting UI
	public Transform[] TrBtnEn;								// Pressed buttons of the left side in Setting UI
	public Text[] STDescribe;								// Describes
	public Transform[] TrSettingItems;						// Settings
	
	// Parameters for GameOption
	//--------------------------------------
	private string strActiveCode = "ChangeInstruction";		// Name of the active GameObject
	public Transform TrBtnMusicOn;							// Button to turn music ON
	public Transform TrBtnMusicOff;							// Button to turn music OFF
	public Transform TrBtnSoundOn;							// Button to turn sound ON
	public Transform TrBtnSoundOff;							// Button to turn sound OFF
	public Transform TrBtnFanTuanOn;						// Button to turn fan tuan alarm ON
	public Transform TrBtnFanTuanOff;						// Button to turn fan tuan alarm OFF
	public Transform TrGuestLogin;							// Button to switch guest to ninja yixin
	public Transform TrYixinLogin;							// Button to switch ninja yixin to guest
	public Transform TRLeftRight;							// Left&Right Operation Mode
	public Transform TRUpDown;								// Up&Down Operation Mode
	private int preFanTuanRemin;
	// Parameters for VersionInfo
	//--------------------------------------
	public Text STVersion;
	// Parameters for Change Nick Name
	//--------------------------------------
	public Transform TrChangeNickNameFree;					// Free to Change Nick Name
	public Transform TrChangeNickNameCost;					// Cost Jades to Change Nick Name
	public CSNameNinja ObjNameNinja;						// NameNinja Script
	private GameObject theNameNinja;						// NameNinja Object

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Awake()
	{
		// The first instance to wake stays the scene instance; later ones do not replace it.
		if (SceneInstance == null) {
            SceneInstance = this;
        }
	}

	/// <summary>
	/// To show the settings UI.
	/// </summary>
	public void Show()
	{
		// Active Container
		if (activeContainer != null) {
			activeContainer.SetActive(true);
		}
		
		// Every Show pushes one back-button event, and ClickCloseSetting pops the last one, so
		// opening and closing must stay paired or the stack drifts.
		AndroidBackButtonHandler.Instance.AddEvent (ClickCloseSetting);
		
		// Parameters for GameOption
		preFanTuanRemin = PublicHolder.Instance.GlobalData.isFanTuanRemindOn;
		ShowBtn(0);
		ShowPrefsState(); 					// Show states of the settings
		
		// Parameters for VersionInfo
		if (STVersion != null) {
			STVersion.text = PublicHolder.Instance.WordsInNinja.StrWordsInSetting [30] + " " + PublicHolder.Instance.GlobalData.Version;
		}
		
		// Parameters for Change Nick Name
		if (PublicHolder.Instance.GlobalData.iSetNickNameCount >= 2) {
			if (TrChangeNickNameCost != null) {
				TrChangeNickNameCost.gameObject.SetActive (true);
			}
			if (TrChangeNickNameFree != null) {
				TrChangeNickNameFree.gameObject.SetActive (false);
			}
		} else {
			if (TrChangeNickNameCost != null) {
				TrChangeNickNameCost.gameObject.SetActive (false);
			}
			if (TrChangeNickNameFree != null) {
				TrChangeNickNameFree.gameObject.SetActive (true);
			}
		}
	}
	
	/// <summary>
	/// When Show, Show the states of the settings
	/// </summary>
	private void ShowPrefsState()
	{
		ShowMusicState();
		ShowSoundState();
		ShowFanTuanState();
		
		// Mode 0 shows the left-right marker; any other value shows up-down.
		if (PublicHolder.Instance.GlobalData.iOperationMode == 0) {
			TRLeftRight.gameObject.SetActive(true);
			TRUpDown.gameObject.SetActive(false);
		} else {
			TRLeftRight.gameObject.SetActive(false);
			TRUpDown.gameObject.SetActive(true);
		}
		
		// The guest-to-account button appears only for sign-in type 0 when Facebook is not in use;
		// otherwise the other login button is shown.
		if (PublicHolder.Instance.GlobalData.mySnType == 0 && !SocialManager.UseFacebook) {
			if (TrGuestLogin != null) {
				TrGuestLogin.gameObject.SetActive(true);
			}
			if (TrYixinLogin != null) {
				TrYixinLogin.gameObject.SetActive(false);
			}
		} else {
			if (TrGuestLogin != null) {
				TrGuestLogin.gameObject.SetActive(false);
			}
			if (TrYixinLogin != null) {
				TrYixinLogin.gameObject.SetActive(true);
			}
		}

	}
	
	/// <summary>
	/// When Show, show the state of the setting about music.
	/// </summary>
	private void ShowMusicState()
	{
		// The "on" button appears while music is off and the "off" button while it is on.
		if (TrBtnMusicOn != null)	TrBtnMusicOn.gameObject.SetActive(!PublicHolder.Instance.GlobalData.isMusicOn);
		if (TrBtnMusicOff != null)	TrBtnMusicOff.gameObject.SetActive(PublicHolder.Instance.GlobalData.isMusicOn);
	}
	
	/// <summary>
	/// When Show, Show the state of the setting about sound.
	/// </summary>
	private void ShowSoundState()
	{
		if (TrBtnSoundOn != null)	TrBtnSoundOn.gameObject.SetActive(!PublicHolder.Instance.GlobalData.isSoundEffect);
		if (TrBtnSoundOff != null)	TrBtnSoundOff.gameObject.SetActive(PublicHolder.Instance.GlobalData.isSoundEffect);
	}
	
	/// <summary>
	/// When Show, Show the state of the setting about fantuan hint.
	/// </summary>
	private void ShowFanTuanState()
	{
		// The "on" button is visible when the reminder is off (0), so each button shows the action
		// it performs rather than the current state.
		TrBtnFanTuanOn.gameObject.SetActive(PublicHolder.Instance.GlobalData.isFanTuanRemindOn == 0);
		TrBtnFanTuanOff.gameObject.SetActive(PublicHolder.Instance.GlobalData.isFanTuanRemindOn != 0);
	}
	
	/// <summary>
	/// Show the specialty button of Settings UI
	/// </summary>
	private void ShowBtn(int _idx)
	{
		// TrBtnDis, STDescribe and TrSettingItems are indexed by the length of TrBtnEn, so all
		// four arrays must have at least that many entries.
		for (int i = 0; i < TrBtnEn.Length; i++) {
			if (TrBtnEn [i] != null) {
				TrBtnEn [i].gameObject.SetActive (i == _idx);
			}
			if (TrBtnDis [i] != null) {
				TrBtnDis [i].gameObject.SetActive (i != _idx);
			}
			if (STDescribe [i] != null) {
				if (i == _idx) {
					STDescribe [i].color = Color.black;
				} else {
					// Unselected tab labels are drawn in light grey; the selected one is black.
					STDescribe [i].color = new Color (.72f, .72f, .72f, 1);
				}
			}
			

			if (TrSettingItems [i] != null) {
				TrSettingItems [i].gameObject.SetActive (i == _idx);
			}
		}
	}
	
	// When Click Btn GameOption on Settings UI
	public void ClickGameSetting()
	{
		ShowBtn(0);
	}
	
	
	/// <summary>
	/// Logouts the facebook. BUTTON
	/// </summary>
	public void ClickLogoutFacebook()
	{
		// Disable click button
		if (CSBtnManager.singleBtnManager != null) {
			if (CSBtnManager.singleBtnManager.isBtnNotWork) return;
			CSBtnManager.singleBtnManager.DisableBtn (1.0f);
		}	
		// Logout
		FacebookUIController.Instance.DisconnectFacebook ();
	}
	
	public void OnClickLogoutFacebook()
	{
		// Logout
		FacebookUIController.Instance.DisconnectFacebook();
	}
	
	/// <summary>
	/// When Click ClickYixinLogin to Switch Guest to Yixin
	/// </summary>
	private void ClickYixinLogin()
	{
		PublicHolder.Instance.GlobalData.Logger(" click yixin login",false);
		CSNinja.singleNinja.OnGuestToYixinLogin ();
	}
	
	public void ClickFacebookLogin()
	{
		CSBtnManager.singleBtnManager.theSetting.GetComponentInChildren<FacebookUIController>().SwitchToFacebook(null);
	}

	/// <summary>
	/// When Click TrBtnMusicOff or TrBtnMusicOn, Change MusicOn or MusicOff state
	/// </summary>
	public void ClickChangeMusicOnOffState()
	{
		PublicHolder.Instance.GlobalData.isMusicOn = !PublicHolder.Instance.GlobalData.isMusicOn;
		// The stored string is inverted against the flag: "0" is written when music is on and "1"
		// when it is off, so any reader of this key must use the same mapping.
		PlayerPrefs.SetString("isMusicOn", PublicHolder.Instance.GlobalData.isMusicOn ? "0" : "1");
		ShowMusicState();
		if (PublicHolder.Instance.GlobalData.isMusicOn) {
			CSAudioControl.singleAudio.PlayMenuMusic ();
		} else {
			CSAudioControl.singleAudio.StopMenuMusic ();
		}
		
	}
	
	/// <summary>
	/// When Click TrBtnSoundOff or TrBtnSoundOn, Change SoundOn or SoundOff state
	/// </summary>
	public void ClickChangeSoundOnOffState()
	{
		PublicHolder.Instance.GlobalData.isSoundEffect = !PublicHolder.Instance.GlobalData.isSoundEffect;
		// Same inverted mapping as music: "0" means sound effects on, "1" means off.
		PlayerPrefs.SetString("isSoundEffect", PublicHolder.Instance.GlobalData.isSoundEffect ? "0" : "1");
		ShowSoundState();
	}
	
	/// <summary>
	/// When Click TrBtnFanTuanOn or TrBtnFanTuanOff, Change FanTuanRemind to on or off.
	/// </summary>
	public void ClickChangeFanTuanRemindState()
	{
		if (PublicHolder.Instance.GlobalData.isFanTuanRemindOn == 0) {
			PublicHolder.Instance.GlobalData.isFanTuanRemindOn = 1;
		} else {
			PublicHolder.Instance.GlobalData.isFanTuanRemindOn = 0;
		}
		
		PlayerPrefs.SetInt ("isFanTuanRemindOn", PublicHolder.Instance.GlobalData.isFanTuanRemindOn);
		ShowFanTuanState();
	}
	
	/// <summary>
	/// When Click TRLeftRight, Turn to LeftRight mode.
	/// </summary>
	public void ClickChangeOperationModeToLeftRight()
	{
		PublicHolder.Instance.GlobalData.iOperationMode = 0;
		PlayerPrefs.SetInt("iOperationMode", 0);
		if (PublicHolder.Instance.GlobalData.iOperationMode == 0) {
			TRLeftRight.gameObject.SetActive(true);
			TRUpDown.gameObject.SetActive(false);
		} else {
			TRLeftRight.gameObject.SetActive(false);
			TRUpDown.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// When Click TRUpDown, Turn to UpDown mode.
	/// </summary>
	public void ClickChangeOperationModeToUpDown()
	{
		PublicHolder.Instance.GlobalData.iOperationMode = 1;
		PlayerPrefs.SetInt("iOperationMode", 1);
		if (PublicHolder.Instance.GlobalData.iOperationMode == 0) {
			TRLeftRight.gameObject.SetActive(true);
			TRUpDown.gameObject.SetActive(false);
		} else {
			TRLeftRight.gameObject.SetActive(false);
			TRUpDown.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// When Click to see Customer Policy, show the Customer Policy container.
	/// </summary>
	public void ClickCustomerPolicy()
	{
		// AddEvent to AndroidBack
		AndroidBackButtonHandler.Instance.AddEvent (ClickCloseCustomerPolicy);
		customerPolicyContainer.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// When Click to close Customer Policy.
	/// </summary>
	public void ClickCloseCustomerPolicy()
	{
		//remove event from AndroidBack
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		customerPolicyContainer.gameObject.SetActive (false);
	}
	
	
	/// <summary>
	/// When Click Btn FAQ on Setting UI
	/// </summary>
	public void ClickFAQ()
	{
		HelpshiftManager.ShowFAQs();
	}
	
	/// <summary>
	/// When Click Btn VersionInfo on Settings UI 
	/// </summary>
	public void ClickVersionInfo()
	{
		ShowBtn(2);
	}
	
	/// <summary>
	/// Closes the settings.
	/// </summary>
	public void ClickCloseSetting()
	{
		// While buttons are disabled the back-button event is left registered; closing still hides
		// the container.
		if (!CSBtnManager.singleBtnManager.isBtnNotWork) {
			//remove event from AndroidBack
			AndroidBackButtonHandler.Instance.RemoveLastEvent ();
		}
		
		// The server is told only when the reminder value differs from the one captured in Show,
		// so toggling twice before closing sends nothing.
		if (preFanTuanRemin != PublicHolder.Instance.GlobalData.isFanTuanRemindOn)
		{
			PublicHolder.Instance.GlobalData.client.HintWhenEnergyFull(PublicHolder.Instance.GlobalData.myId,(byte)PublicHolder.Instance.GlobalData.isFanTuanRemindOn,false);	
		}
		// Unactive
		if (activeContainer != null) {
			activeContainer.SetActive(false);
		}
	}
	
	// Parameters for Change Nick Name
	/// <summary>
	/// Whens the click change nick name.
	/// </summary>
	public void ClickChangeNickName()
	{
		// After two renames a change costs jades; with fewer than 300 the player is sent to the
		// purchase screen and the rename screen never opens.
		if (PublicHolder.Instance.GlobalData.iSetNickNameCount >= 2 && PublicHolder.Instance.GlobalData.Bank.Jades < 300) {
			CSBtnManager.singleBtnManager.ShowBuyCoin(0);
		}
		else {
			ObjNameNinja.isReNameNinja = true;
			ObjNameNinja.Show();
			// Reset button change Nick name times
			ObjNameNinja.csSetting = this;
		}
	}
	
	/// <summary>
	/// when change the Nick Name, Reset Change Nick Name
	/// </summary>
	public void ResetChangeNinjaCost()
	{
		// Clearing these flags makes the rank and friend lists rebuild with the new name.
		CSNinja.singleNinja.hasInitRankList = false;
		CSNinja.singleNinja.hasInitFriendList = false;
		// The free button is always hidden after a rename, but the paid one is shown only once the
		// count reaches two, so after a first rename both can be hidden.
		if (PublicHolder.Instance.GlobalData.iSetNickNameCount >= 2) {
			if (TrChangeNickNameCost != null) {
				TrChangeNickNameCost.gameObject.SetActive (true);
			}
		}	
		if (TrChangeNickNameFree != null) {
			TrChangeNickNameFree.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// When Click Btn GameForun on Settings UI
	/// </summary>
	public void ClickGameForun()
	{
		CSNinja.singleNinja.ShowOnlineNotice("http://community.game.example", true, PublicHolder.Instance.WordsInNinja.StrWordsInSetting[33]);
	}
	
	/// <summary>
	/// When Click GameCenter
	/// </summary>
	public void ClickGameCenter()
	{
		CSNinja.singleNinja.ShowOnlineNotice("http://support.game.example/", true,PublicHolder.Instance.WordsInNinja.StrWordsInSetting[34]);
	}
	
	/// <summary>
	/// When Click Btn UpdateHistory on Settings UI
	/// </summary>
	public void ClickUpdateHistory()
	{
		Application.OpenURL("http://www.game.example");
	}
	
	/// <summary>
	/// When Click Btn Gift on Settings UI
	/// </summary>
	public void ClickGift()
	{
		ShowBtn(3);
	}
}
