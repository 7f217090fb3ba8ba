/*
 * Runs a share screen. On Start it plays a shutter sound, flashes a white overlay in and out with
 * iTween, fills in the player's nickname and character sprite, and registers its close handler
 * with the Android back button. The share buttons send the region between two pivot transforms as
 * an image through PublishChannelHandler, bump a MsgSystem counter and briefly collapse the close
 * button. Closing sends a message to onCloseMessageTarget and destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CSShareLogic : MonoBehaviour {

    [Header("uGUI Port Variables")]
    public Transform pivotLowerLeft;
    public Transform pivotUpperRight;
    public DynamicImage characterImage;
    public Text playerNameText;
    public RectTransform closeButton;
    public CanvasGroup flashImage;

    [Header("Other Variables")]
    public Transform onCloseMessageTarget;

    public Transform TrDownloadYixin;
    public Transform iosTrDownloadYixin;

    /// <summary>
    /// Alternative pivots, used only by ClickShareToFacebook when useLarge is true and both are
    /// assigned.
    /// </summary>
    public Transform TrLowerLeftLarge;
    public Transform TrUpperRightLarge;

    /// <summary>
    /// Inserted into the FriendUp caption, so it must be set before a share of that type.
    /// </summary>
    public string FriendName;
    public bool useLarge = false;

    public Vector3 vPosOnCamera;

	// Use this for initialization
	void Start () 
    {
        AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(ClickCloseShareBtn));

        CSAudioControl.singleAudio.PlayAu_Shutter();
        
        playerNameText.text = PublicHolder.Instance.GlobalData.myNickName;
        flashImage.gameObject.SetActive(true);

        // The flash runs in three chained steps. Alpha first rises from 0 to 0.6 in 0.05 s.
        // CaptureScreenShot then tweens it from 1 down to 0 over 0.4 s. DeactiveTheWhite finally
        // hides the flash and springs the close button in. Each step starts from the previous
        // tween's oncomplete, so the steps never overlap.
        Hashtable args = new Hashtable();
        args.Add("time", 0.05f);
		args.Add("from", 0.0f);
        args.Add("to", 0.60f);
		args.Add("onupdate", "_iTween_ValueTo_Flash");
		args.Add("onupdatetarget", this.gameObject);
		args.Add("oncomplete", "CaptureScreenShot");
		args.Add("oncompletetarget", this.gameObject);
		iTween.ValueTo(flashImage.gameObject, args);

        CSGlobalData data = PublicHolder.Instance.GlobalData;
        // The character shown is the ninja in iPreContinueNinja. Suffix is read after HandleNinja
        // has been given that ninja.
        data.ninjaHandler.HandleNinja((NinjaName)CSNinja.singleNinja.iPreContinueNinja);
        characterImage.SetSprite(data.ninjaHandler.Suffix);
    }

    /// <summary>
    /// iTween onupdate callback, found by its name. It writes each tween value directly to the
    /// CanvasGroup alpha.
    /// </summary>
    void _iTween_ValueTo_Flash(float alpha)
    {
        flashImage.alpha = alpha;
    }

    /// <summary>
    /// If the channel SDK is not supported, only the download panel opens; nothing is sent or
    /// counted.
    /// </summary>
    void ClickSentToFriend()
    {
        if (!PublishChannelHandler.Singleton.Channel.IsSDKSupport())
        {
            TrDownloadYixin.gameObject.SetActive(true);
            return;
        }
        HideCloseBtnForAMoment();
        PublishChannelHandler.Singleton.StartSendImageToFriend(pivotLowerLeft, pivotUpperRight, GetYixinShareDes());

        PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(2, 1);
    }

    void ClickShareToFriendCircle()
    {
        if (!PublishChannelHandler.Singleton.Channel.IsSDKSupport())
        {
            TrDownloadYixin.gameObject.SetActive(true);
            return;
        }

        HideCloseBtnForAMoment();
        PublishChannelHandler.Singleton.StartSendImageToFriendCircle(pivotLowerLeft, pivotUpperRight, GetYixinShareDes());
        PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(2, 1);
    }

    public void ClickShareToFacebook()
    {
        HideCloseBtnForAMoment();

        // Falls back to the normal pivots when either large pivot is missing.
        if (useLarge && TrLowerLeftLarge != null && TrUpperRightLarge != null)
        {
            PublishChannelHandler.Singleton.StartSendImageToFacebook(TrLowerLeftLarge, TrUpperRightLarge, GetFacebookShareDes(), null);
        }
        else
        {
            PublishChannelHandler.Singleton.StartSendImageToFacebook(pivotLowerLeft, pivotUpperRight, GetFacebookShareDes(), null);
        }

        PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(2, 1);

        // The screen closes itself 0.1 s after the Facebook share starts, called by name through
        // Invoke.
        Invoke("ClickCloseShareBtn", 0.1f);
    }

    /// <summary>
    /// The caption is chosen by theYixinShareType, with the nickname inserted between fixed
    /// StrWordsInShareLogic strings. Any type not listed gives an empty caption.
    /// </summary>
    string GetYixinShareDes()
    {
        string name = PublicHolder.Instance.GlobalData.myNickName;
        switch (PublicHolder.Instance.GlobalData.theYixinShareType)
        {
            case YixinShareWordType.AcceptRankBonus:
                return PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[0] + name + PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[1];
            case YixinShareWordType.GetNewTitle:
                // Names the title one step above the current one by adding 1 to the TitleName
                // value.
                return PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[2]+ name+PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[3]
                    + PublicHolder.Instance.GlobalData.Title.GetTitleNameByTitle((TitleName)((int)PublicHolder.Instance.GlobalData.Title.Title + 1))
                    + PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[4];
            case YixinShareWordType.BestRecord:
                return PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[5]+name+PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[6];
            case YixinShareWordType.RankUp:
                return PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[7] + name + PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[8];
            case YixinShareWordType.FriendUp:
                return PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[9] + name + PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[10] + FriendName + PublicHolder.Instance.WordsInNinja.StrWordsInShareLogic[11];
            default:
                return string.Empty;
        }
    }

    string GetFacebookShareDes()
    {
        string name = PublicHolder.Instance.GlobalData.myNickName;
        return string.Empty;
    }

    void ClickSentToWXFriend()
    {
        HideCloseBtnForAMoment();
        PublishChannelHandler.Singleton.StartSendImageToFriendWX(pivotLowerLeft, pivotUpperRight);

        PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(2, 1);
    }

    void ClickSentToWXCircle()
    {
        HideCloseBtnForAMoment();
        PublishChannelHandler.Singleton.StartSendImageToFriendCircleWX(pivotLowerLeft, pivotUpperRight);

        PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(2, 1);
    }

    /// <summary>
    /// Reports the share to CheckIfNeedReadSystemActivity, then drops the close button to scale 0
    /// and regrows it to 1 over 0.5 s.
    /// </summary>
    void HideCloseBtnForAMoment()
    {
        PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.ShareForYXWX, 1);
        closeButton.localScale = Vector3.zero;
        iTween.ScaleTo(closeButton.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f));
    }

    /// <summary>
    /// Only starts the fade-out tween; it captures nothing itself.
    /// </summary>
    void CaptureScreenShot()
    {
        Hashtable args = new Hashtable();
        args.Add("time", 0.4f);
		args.Add("from", 1.0f);
        args.Add("to", 0.0f);
		args.Add("onupdate", "_iTween_ValueTo_Flash");
		args.Add("onupdatetarget", this.gameObject);
		args.Add("oncomplete", "DeactiveTheWhite");
		args.Add("oncompletetarget", this.gameObject);
		iTween.ValueTo(flashImage.gameObject, args);
    }

    void DeactiveTheWhite()
    {
        flashImage.gameObject.SetActive(false);

        iTween.ScaleTo(closeButton.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.spring));
    }

    /// <summary>
    /// Pops the back-button event pushed in Start. Reached from the close button, from the back
    /// button, or from the delayed call in ClickShareToFacebook.
    /// </summary>
    public void ClickCloseShareBtn()
    {
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        onCloseMessageTarget.SendMessage("OnCloseShareBtn");

        Destroy(gameObject);
    }

    void ClickDownloadYixin()
    {
        TrDownloadYixin.gameObject.SetActive(false);
        Application.OpenURL("http://www.yixin.im/");
    }

    void ClickCloseIosDonwLoadYixin()
    {
        iosTrDownloadYixin.gameObject.SetActive(false);
    }

    void ClickCloseDownLoadYixin()
    {
        TrDownloadYixin.gameObject.SetActive(false);
    }
}
