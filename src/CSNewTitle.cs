/*
 * Runs the celebration popup for reaching the next title. Start registers the back-button handler
 * and defers ShowNewTitle with a short Invoke. ShowNewTitle spawns the reward prefab for the next
 * title index, shows the title, and schedules the share and accept buttons and the applause.
 * ClickCloseNewTitle commits the upgrade and picks what follows: the loading popup, another
 * title-up while the target title is still ahead, or the title menu. Sharing collapses the buttons
 * and spawns the share prefab with this transform as its onCloseMessageTarget; OnCloseShareBtn
 * undoes that layout change.
 */
using UnityEngine;
using DataFormat;

public class CSNewTitle : MonoBehaviour
{    
    public CSTitleControl titleControl;
    
    public Transform titleAbilityContainer;
    public Transform acceptButton;
    public Transform shareButton;
    public RectTransform rootContainer;
    
    public uGUIPanelTweener nextTitleContainer;
    private GameObject theNewTitleReward = null;
    
    public GameObject[] ObjTitleReward;
    
    void Start()
    {
        AndroidBackButtonHandler.Instance.AddEvent(ClickCloseNewTitle);
        Invoke("ShowNewTitle", 0.01f);
        
        shareButton.gameObject.SetActive(true);
    }
    
    void ShowNewTitle()
    {
        // TitleUpgrade only runs on close, so the shown reward is for the title after the current
        // one; for example, a current title value of 3 picks ObjTitleReward[4].
        int title = (int)PublicHolder.Instance.GlobalData.Title.Title + 1;
        theNewTitleReward = Instantiate(ObjTitleReward[title], transform.position, Quaternion.identity) as GameObject;
        theNewTitleReward.transform.SetParent(titleAbilityContainer.transform);
        // Zero position, unit scale and zero offsets make the spawned prefab fill its container,
        // whatever layout the prefab was saved with.
        theNewTitleReward.transform.localPosition = new Vector2(0f, 0f);
        theNewTitleReward.transform.localScale = Vector3.one;
        RectTransform rayContainer = theNewTitleReward.GetComponent<RectTransform>();
        rayContainer.anchoredPosition = Vector3.zero;
        rayContainer.offsetMin = Vector2.zero;
        rayContainer.offsetMax = Vector2.zero;
        
        titleControl.ShowTitle((TitleName)title, PublicHolder.Instance.GlobalData.bSpecialTitle);
        byte levelAdd = PublicHolder.Instance.GlobalData.Title.GetLevelAdd();
        
        // Share scales in after a 2 s delay and accept after 2.5 s, each over 0.3 s with a spring
        // ease.
        iTween.ScaleTo(shareButton.gameObject, 
                       iTween.Hash("scale", Vector3.one, "time", 0.3f, "delay", 2f, "easetype", iTween.EaseType.spring, "islocal", true));
        iTween.ScaleTo(acceptButton.gameObject, 
                       iTween.Hash("scale", Vector3.one, "time", 0.3f, "delay", 2.5f, "easetype", iTween.EaseType.spring, "islocal", true));
        nextTitleContainer.Show(0.3f, 1.5f, true);
        Invoke("PlayApplauseSound", 1f);
    }

    void PlayApplauseSound() {
        CSAudioControl.singleAudio.PlayAu_Applause();
    }
    
    /// <summary>
    /// TitleUpgrade runs first, so the checks below compare against the upgraded title. Any
    /// exception on this path is printed and leaves the popup in place.
    /// </summary>
    public void ClickCloseNewTitle()
    {
        try
        {
            AndroidBackButtonHandler.Instance.RemoveLastEvent();
            PublicHolder.Instance.GlobalData.Title.TitleUpgrade();
            CSBtnManager.singleBtnManager.notificationTitle.SetNotificationCount(1);
            PublicHolder.Instance.GlobalData.isShowNewTitleHint = true; 
            PlayerPrefs.SetString ("isShowNewTitleHint", "0");
            
            // Title-up shown during loading: the flag is cleared and the flow continues to the
            // loading popup, new or old style.
            if (PublicHolder.Instance.GlobalData.isLoadingTitleUp)
            {
                PublicHolder.Instance.GlobalData.isLoadingTitleUp = false;
                if (PublicHolder.Instance.GlobalData.IsNewSystemLoading)
                    CSNinja.singleNinja.NewLoadingPopUp();
                else
                    CSNinja.singleNinja.ShowLoadingPopUp();
                Destroy(gameObject);
                return;
            }
            
            // Still below TargetTitle: another title-up is started with InitTitleUp(0.5f) and this
            // popup is removed, so each rank is shown in turn.
            if ((int)PublicHolder.Instance.GlobalData.Title.Title < PublicHolder.Instance.GlobalData.TargetTitle)
            {
                CSNinja.singleNinja.InitTitleUp(0.5f);
                Destroy(gameObject);
                return;
            }
            
            // The title menu opens only when the summary screen is not active, and the button lock
            // is released first.
            if (CSNinja.singleNinja.summaryRoot != null && !CSNinja.singleNinja.summaryRoot.gameObject.activeInHierarchy)
            {
                CSBtnManager.singleBtnManager.isBtnNotWork = false;
                CSBtnManager.singleBtnManager.ClickOpenMenuTitle();
            }
            
            Destroy(gameObject);
        }
        catch (System.Exception ex)
        {
            print(" click close new title fail ... " + ex.Message);
        }
    }

    /// <summary>
    /// Collapses both buttons and shifts the root 45 units left before spawning the share prefab on
    /// the main canvas; OnCloseShareBtn reverses both.
    /// </summary>
    public void ClickShareBtn()
    {				                        
        PublicHolder.Instance.GlobalData.theYixinShareType = YixinShareWordType.GetNewTitle;
        CSAudioControl.singleAudio.PlayAu_Shutter();
        shareButton.localScale = Vector3.zero;
        acceptButton.localScale = Vector3.zero;
        rootContainer.localPosition = new Vector3(-45, 0, 0);
        
        SocialManager.PhotoShareContext = "new_title";
        GameObject tmpObj = GameObject.Instantiate(CSNinja.singleNinja.sharePicturePrefab) as GameObject;
        tmpObj.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;
        RectTransform rayContainer = tmpObj.GetComponent<RectTransform>();
        rayContainer.anchoredPosition = Vector3.zero;
        rayContainer.offsetMin = Vector2.zero;
        rayContainer.offsetMax = Vector2.zero;
        
        tmpObj.GetComponent<CSShareLogic>().onCloseMessageTarget = transform;
        nextTitleContainer.Show(0, 0, true);
    }
    
    void OnCloseShareBtn()
    {
        rootContainer.localPosition = Vector3.zero;
        nextTitleContainer.Show(0, 0, true);
        iTween.ScaleTo(shareButton.gameObject, 
                       iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.spring));
        iTween.ScaleTo(acceptButton.gameObject, 
                       iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.spring));
    }

    

    /// <summary>
    /// Every destruction sets isSyncTimeGift once the title value is 2 or above, including each
    /// close path above.
    /// </summary>
    void OnDestroy() 
    {
        if ((int)PublicHolder.Instance.GlobalData.Title.Title >= 2) {
            CSNinja.singleNinja.isSyncTimeGift = true;
        }
    }
}
