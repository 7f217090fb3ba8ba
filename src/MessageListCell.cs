/*
 * Shows one message row of a scrolling list, bound to a CSGlobalData.MsgUnit through the UICell
 * base. The base's _Refresh hook redraws the row through UpdateView. That method chooses which
 * panel and logo to show from the message type, then fills in the title and content. Clicking
 * forwards the message's idx to the global message control to mark it read.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageListCell : UICell<MessageListCell, CSGlobalData.MsgUnit>
{
    public Text STName;
    public Text STMsg;
    public Transform TrMsg;
    public Transform TrEnergy;
    public Transform TrGift;
    public Transform TrHeadLogo;
    public Transform TrSystemLogo;

    protected override void _Refresh()
    {
        UpdateView();
    }


    public void UpdateView()
    {
        CSGlobalData.MsgUnit m = this.Data;
        // A cell without data is left as it was.
        if (m == null)
            return;
        // Energy messages show the energy panel with the head logo, and no system logo.
        if (m.MsgType == MsgType.Energy)
        {
            TrEnergy.gameObject.SetActive(true);
            TrMsg.gameObject.SetActive(false);
            TrGift.gameObject.SetActive(false);
            TrHeadLogo.gameObject.SetActive(true);
            TrSystemLogo.gameObject.SetActive(false);
        }
        else if (m.MsgType == MsgType.AddFriendBonus || m.MsgType == MsgType.TitleBonus || m.MsgType == MsgType.ContinueBonus)
        {
            TrEnergy.gameObject.SetActive(false);
            TrMsg.gameObject.SetActive(false);
            TrGift.gameObject.SetActive(true);
            TrHeadLogo.gameObject.SetActive(false);
            TrSystemLogo.gameObject.SetActive(true);
        }
        else
        {
            // Any other type falls back to the plain message panel with the system logo.
            TrEnergy.gameObject.SetActive(false);
            TrMsg.gameObject.SetActive(true);
            TrGift.gameObject.SetActive(false);
            TrHeadLogo.gameObject.SetActive(false);
            TrSystemLogo.gameObject.SetActive(true);
        }
        // Text is written for every type, even when the message panel is hidden.
        STMsg.text = m.MsgContent;
        STName.text = m.Title;
    }

    public void ClickCell()
    {
        if (Msg != null)
        {
            if (PublicHolder.Instance.GlobalData.MsgControl != null)
            {
                // Identifies the message by its idx, not by the cell's position in the list.
                PublicHolder.Instance.GlobalData.MsgControl.ClickReadMsg(Msg.idx);
            }
            else
            {
                Debug.Log("msg control pointer is null!!!");
            }
        }
    }

    /// <summary>
    /// Alias for the bound data, as used by ClickCell.
    /// </summary>
    public CSGlobalData.MsgUnit Msg
    {
        get { return Data; }
    }
}
