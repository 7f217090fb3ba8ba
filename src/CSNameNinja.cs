/*
 * Drives the ninja naming dialog, both first naming and renaming as chosen by isReNameNinja. Show
 * opens the container, seeds ninjaName and trims it to a display-width budget with
 * StringTrueLength; Update and OnInputFieldChange then keep ninjaName in step with the text field.
 * ClickNameBoardOK validates the name, saves the old one in _prevNickName and writes the new one
 * into myNickName straight away. If the heartbeat fails, it waits for NetStatusChangedEvent before
 * OnClickNameBoardOK sends SetNickname. OnSetNickname reads the server's result code and either
 * finishes (closing the dialog and restoring back-button handling) or rolls myNickName back to
 * _prevNickName.
 */
using UnityEngine;
using DataFormat;
using UnityEngine.UI;

public class CSNameNinja:MonoBehaviour {

	public string ninjaName = string.Empty;
	
	public Text            STUserName;
	
	private int iPreMaxLength = 0;              // max string character length
    private string _prevNickName = string.Empty;

    /// <summary>
    /// Measures a name by display width: characters above code 127 count 2, others count 1, against
    /// a budget of 16. In adjust mode it returns how many characters fit. For example, "ab"
    /// followed by eight non-ASCII characters reaches width 18 at index 9, so it returns 9 and the
    /// kept prefix has width 16. Without adjust mode it returns the full width, even past 16.
    /// </summary>
    private int StringTrueLength(string _name,bool isAdjustLength = false)
    {
        int iLength = 0;
        int iLoop = _name.Length;
        string szTestStr = string.Empty;
        for (int i = 0; i < iLoop; i++)
        {
            szTestStr = _name.Substring(i, 1);
            int _ret = System.Convert.ToChar(szTestStr);
            if (_ret < 0 || _ret > 127)
            {
                iLength += 2;
            }
            else
            {
                iLength += 1;
            }

            if (iLength > 16)
            {
               if (isAdjustLength)
                    return i ;
            }
        }
        if (isAdjustLength)
        {
            // Reached only when no character pushed the width over 16, so the whole name fits.
            if (iLength <= 16)
                return _name.Length;
        }
        return iLength;
    }
	
	/// <summary>
	/// Ignored while the shared button manager reports buttons as not working; otherwise it passes
	/// 1 to DisableBtn.
	/// </summary>
	private void ClickNameInputField()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(1);
	}

    public GameObject activeContainer = null;
	/// <summary>
	/// Confirms the entered name. The back button state is restored when the server reply closes
	/// the dialog.
	/// </summary>
	public void ClickNameBoardOK()
    {


        // Snapshot taken before myNickName is overwritten below; the failure paths restore it.
        _prevNickName = PublicHolder.Instance.GlobalData.myNickName;

        // Empty or whitespace-only names are rejected with message 0 before any lock is taken.
        if (string.IsNullOrEmpty(ninjaName) || ninjaName.Trim().Equals(string.Empty))
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNameNinja[0], 2);
            return;
        }

        // Message 4 covers two cases: a busy button manager, and a rename to the unchanged current
        // name.
        if (CSBtnManager.singleBtnManager.isBtnNotWork || (isReNameNinja && ninjaName == PublicHolder.Instance.GlobalData.myNickName))
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNameNinja[4], 2);
            return;
        }

        // isBtnNotWork is cleared again when OnSetNickname receives the reply.
        CSBtnManager.singleBtnManager.DisableBtn(5);
        // The trimmed name is stored now so OnClickNameBoardOK can still send it after a
        // reconnect.
        PublicHolder.Instance.GlobalData.myNickName = ninjaName.Trim();

        // No live connection. The -= before += keeps a single subscription; the wait circle shows
        // while the reconnect is requested, and the status event resumes in OnClickNameBoardOK.
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickNameBoardOK;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickNameBoardOK;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer();
            return;
        }
        OnClickNameBoardOK(true);

    }
    /// <summary>
    /// Second step after the connection check; on failure the wait circle is hidden and the previous name is restored.
    /// </summary>
    void OnClickNameBoardOK(bool isSuccess)
    {
        // Runs either directly or from the status event. It detaches from that event in both cases
        // so a later status change cannot send the name again.
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickNameBoardOK;
        if (isSuccess)
        {
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_SetNickname_Event -= OnSetNickname;
            PublicHolder.Instance.NetworkCallback.Callback_SetNickname_Event += OnSetNickname;
            // The reply arrives through Callback_SetNickname_Event; the -=/+= pair keeps one
            // subscription across repeated presses.
            PublicHolder.Instance.GlobalData.client.SetNickname(PublicHolder.Instance.GlobalData.myId, PublicHolder.Instance.GlobalData.myNickName);
        }
        else
            PublicHolder.Instance.GlobalData.myNickName = _prevNickName;
    }

	public SettingsUIController csSetting;

    /// <summary>
    /// The result code is the first cell of the first row, and an unparsable cell counts as -1.
    /// Code 0 is success. Code -1 clears the input and restores the old name. Code -2 restores the
    /// old name but still closes the dialog and updates the bank. Any other code leaves the dialog
    /// open with myNickName at the new value.
    /// </summary>
    void OnSetNickname(bool isSuccess, Table tab)
    {
        print("on set nick name back ");
        CSBtnManager.singleBtnManager.isBtnNotWork = false;

        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_SetNickname_Event -= OnSetNickname;
        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            int _ret;
            if (!int.TryParse(tab.Value[0][0], out _ret))
            {
                _ret = -1;
            }
            print(" on set nick name " + _ret.ToString() + ", Table: " + tab.ToString());

            switch (_ret)
            {
                case 0:
                    if (isReNameNinja)
                    {
                        // Swrve.
                        var parameters0 = new System.Collections.Generic.Dictionary<string, string>();
                        parameters0["event"] = "transaction";
                        parameters0["event_type"] = "change_name";
                        // Counts below 2 are reported as free with no change, later ones as
                        // costing 300. The increment comes after, so this reads the count from
                        // before this change.
                        parameters0["event_subtype"] = (PublicHolder.Instance.GlobalData.iSetNickNameCount < 2 ? "free" : "paid");
                        parameters0["hc1_change"] = (PublicHolder.Instance.GlobalData.iSetNickNameCount < 2 ? "0" : "-300");
                        parameters0["old_name"] = _prevNickName;
                        parameters0["new_name"] = PublicHolder.Instance.GlobalData.myNickName;
                        SwrveComponent.Instance.SDK.NamedEvent("transaction.change_name." + parameters0["event_subtype"], parameters0);
						
						// Adjust.
						var changeNameAdjustReport = new com.adjust.sdk.AdjustEvent("YOUR_ADJUST_EVENT_TOKEN");
						com.adjust.sdk.Adjust.trackEvent(changeNameAdjustReport);
                    }

                    PublicHolder.Instance.GlobalData.iSetNickNameCount++;

                    // A rename pushed a back-button event in Show, so that event is popped; first
                    // naming disabled the back button, so it is re-enabled.
                    if (isReNameNinja)
                        AndroidBackButtonHandler.Instance.RemoveLastEvent();
                    else
                        AndroidBackButtonHandler.enableBackButton = true;

                    if (!isReNameNinja)
                    {
                        activeContainer.SetActive(false);
                        CSNinja.singleNinja.ShowLoadingPopUp();
                    }
                    else
                    {
                        CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNameNinja[1], 2);
                        if (csSetting != null)
                        {
                            csSetting.ResetChangeNinjaCost();
                        }



                        // Bank is refreshed from reply cells 2 and 1, in that order.
                        PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1]);
                        activeContainer.SetActive(false);
                    }
                    break;

                case -1:
                    // Clears both the cached name and the field; Update would otherwise copy the
                    // rejected text back into ninjaName.
                    ninjaName = string.Empty;
                    STUserName.text = string.Empty;
                    PublicHolder.Instance.GlobalData.myNickName = _prevNickName;
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNameNinja[2], 4);
                    break;

                case -2:
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNameNinja[3], 4);
                    PublicHolder.Instance.GlobalData.myNickName = _prevNickName;
                    if (isReNameNinja)
                        AndroidBackButtonHandler.Instance.RemoveLastEvent();
                    else
                        AndroidBackButtonHandler.enableBackButton = true;

                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1]);
            		activeContainer.SetActive(false);
                    break;
            }
        } 
        else
        {
            // A failed call, null table or empty reply restores the previous name without showing
            // a message.
            print(" on set nick name fail : " );
            PublicHolder.Instance.GlobalData.myNickName = _prevNickName;
        }
    }

    public bool isReNameNinja;
    /// <summary>
    /// Polls the field every frame, so ninjaName tracks the text even when OnInputFieldChange is
    /// not wired.
    /// </summary>
    private void Update()
    {
        if (STUserName != null)
        {
            ninjaName = STUserName.text;
        }
    }

    public void Show()
    {
        if (activeContainer != null)
        {
            activeContainer.SetActive(true);
        }

        // Seeded from the channel's player name; ClickNameBoardOK replaces it with myNickName
        // before it is used.
        _prevNickName = PublishChannelHandler.Singleton.PlayerInfo.Name;


        if (isReNameNinja)
        {
            AndroidBackButtonHandler.Instance.AddEvent(ClickCloseNameNinja);
            ninjaName = PublishChannelHandler.Singleton.PlayerInfo.Name;
        }
        else
        {
            AndroidBackButtonHandler.enableBackButton = false;
            ninjaName = string.Empty;
        }
        try
        {

            // A prefilled rename name is cut to the 16-width budget; any exception is printed and
            // leaves ninjaName as it was.
            if (!string.IsNullOrEmpty(ninjaName.Trim()))
            {
                ninjaName = ninjaName.Substring(0, StringTrueLength(ninjaName,true));
            }

        }
        catch (System.Exception _err)
        {
            print(" name ninja " + _err.Message );
        }
        STUserName.text = ninjaName;
    }

	public Transform TrCloseBtn;

	public void OnInputFieldChange()
    {
        if (STUserName != null)
        {
            ninjaName = STUserName.text;
        }

    }

    /// <summary>
    /// Unwinds the back-button state the same way success does, and drops both network
    /// subscriptions so a late reply does not act on the closed dialog.
    /// </summary>
    public void ClickCloseNameNinja()
    {
        if (isReNameNinja)
            AndroidBackButtonHandler.Instance.RemoveLastEvent();
        else
            AndroidBackButtonHandler.enableBackButton = true;

        if (activeContainer != null)
        {
            activeContainer.SetActive(false);
        }

		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickNameBoardOK;
        PublicHolder.Instance.NetworkCallback.Callback_SetNickname_Event -= OnSetNickname;
    }
}
