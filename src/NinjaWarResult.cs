/*
 * End-of-battle screen for a two-player match, attached to the main camera. Start loads the bg13
 * texture from Resources, clones it onto the background renderer and releases the loaded asset;
 * OnDestroy destroys the clone. WinResult and LoseResult fill in both players' titles, portraits,
 * scores, distances and nicknames, and switch shaders, highlights and reward texts for the
 * outcome. Accept returns to the entry interface. ShowNinjaWarHistoryDetail pops the next queued
 * result and opens a new screen of this kind for it. The share button hides the action buttons
 * until OnCloseShareBtn brings them back.
 */
using UnityEngine;
using System.Text;

public class NinjaWarResult : MonoBehaviour {

    public Vector3 vPosOnCamera;
	#region UI
	public Transform TrMyTitle;
    public Transform TrCoTitle;

    private TitleName myTitle;
    private TitleName coTitle;
    private NinjaName myName;
    private NinjaName coName;
    public PackedSprite GameMode;
    public PackedSprite MyResult;
    public PackedSprite CoResult;
    public SpriteText myNickName;
    public SpriteText coNickName;
    public CCNumericSprite myScore;
    public CCNumericSprite coScore;
    public SpriteText myDistance;
    public SpriteText coDistance;
    public CSReuseablePicture Ps_MyChar;
    public CSReuseablePicture Ps_CoChar;
    public Transform BackGround;

    /// <summary>
    /// Shared materials whose shaders are set back to WithColor on accept. Within a result,
    /// NotColor goes to the losing side and WithColor to the winning side.
    /// </summary>
    public Material CoMat;
    public Material MyMat;
    public Shader NotColor;
    public Shader WithColor;
	public Transform WinHint;
    public Transform LoseHint;
    public Transform WinLight;
    public Transform LoseLight;

    public SpriteText WinCoinAmount;
    public SpriteText WinCupAmount;
    public SpriteText WinFishAmount;
    public PackedSprite WinCoinJade;
    public SpriteText LoseCupAmount;
    public SpriteText LoseFishAmount;
	#endregion

    /// <summary>
    /// The last result popped from the global queue, kept while the screen that shows it is
    /// created.
    /// </summary>
    private GameProto.PvpCompleteData CoData;
    private GameProto.PvpCompleteData MyData;
    private byte[] CoNickName;
    public GameObject ObjNinjaWarResult;
    private GameObject TheNinjaWarResult;

    private Texture2D theGameBG;
    private UnityEngine.Object picGameBG;

    public GameObject ObjShareFriend;
    public Transform TrAcceptBtn;
    public Transform TrShareBtn;
	void Start ()
    {
        gameObject.transform.parent = Camera.main.transform;
        gameObject.transform.localPosition = vPosOnCamera;
        // Releases any texture from an earlier load before loading again. On a fresh object both
        // fields are null.
        if (theGameBG != null)
        {
            Destroy(theGameBG);
        }

        if (picGameBG != null)
        {
            Resources.UnloadAsset(picGameBG);
        }
        
        picGameBG = Resources.Load("bg13", typeof(Texture2D));
        // Instantiating the loaded texture makes a separate copy owned by this object. That is why
        // the source asset can be unloaded at once, and why the copy is destroyed in OnDestroy.
        theGameBG = (Texture2D)Instantiate(picGameBG);
        
        Resources.UnloadAsset(picGameBG);

        // Reading .material gives this renderer its own material instance, so the texture and
        // offset do not change other users of the shared material.
        BackGround.GetComponent<Renderer>().material.mainTexture = theGameBG;
        BackGround.GetComponent<Renderer>().material.mainTextureOffset = Vector2.zero;
    }

    void OnDestroy()
    {
        if(theGameBG != null)
        {
            Destroy(theGameBG);
        }
        if(picGameBG != null)
        {
            Resources.UnloadAsset(picGameBG);
        }
    }

    /// <summary>
    /// Must be called on a new instance to fill the screen. It takes the player's data, the
    /// opponent's data and the opponent's nickname as UTF-8 bytes.
    /// </summary>
    public void WinResult(GameProto.PvpCompleteData _myData,GameProto.PvpCompleteData _coData, byte[] _coNickname)
    {
        BackGround.GetComponent<Renderer>().material.shader = WithColor;
        myTitle = (TitleName)_myData.title;
        coTitle = (TitleName)_coData.title;
        myName = (NinjaName)_myData.ninjaIndex;
        coName = (NinjaName)_coData.ninjaIndex;
        TrMyTitle.GetComponent<CSTitleControl>().ShowTitle(myTitle, PublicHolder.Instance.GlobalData.bSpecialTitle, true);
        TrCoTitle.GetComponent<CSTitleControl>().ShowTitle(coTitle, 0, true);

        Ps_MyChar.DoAnim(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
        // The opponent's animation key is built as ninjaIndex_godDresses, so index 3 with dress 2
        // gives "3_2".
        Ps_CoChar.DoAnim(_coData.ninjaIndex + "_" + _coData.godDresses);
        // MyResult takes its frame from the opponent's Result and CoResult from the player's own.
        // A win with the player at 1 and the opponent at 0 therefore shows frame 0 on MyResult.
        MyResult.DoAnim((int)_coData.Result);
        CoResult.DoAnim((int)_myData.Result);
        MyResult.GetComponent<Animation>().Play("Ninjawar_Result_Animation");
        Ps_MyChar.GetComponent<Renderer>().material.shader = WithColor;
        Ps_CoChar.GetComponent<Renderer>().material.shader = NotColor;
        // pvpMode 0 shows frame 0; any other mode shows frame 1.
        if(_myData.pvpMode==0)
        {
            GameMode.DoAnim(0);
        }
        else
        {
            GameMode.DoAnim(1);
        }
        myScore.Text = _myData.score.ToString();
        coScore.Text = _coData.score.ToString();
        myDistance.Text = _myData.pvpDistance.ToString();
        coDistance.Text = _coData.pvpDistance.ToString();
        myNickName.Text = PublicHolder.Instance.GlobalData.myNickName;
        coNickName.Text = Encoding.UTF8.GetString(_coNickname);
        WinLight.gameObject.SetActive(true);
        LoseLight.gameObject.SetActive(false);
        WinHint.gameObject.SetActive(true);
        LoseHint.gameObject.SetActive(false);

        WinCoinAmount.Text = "+" + _myData.reward.ToString();
        WinCupAmount.Text = "+" + _myData.cupCount.ToString();
        WinFishAmount.Text = "+" + _myData.pvpScore.ToString();
        // costMode 1 and 2 pick frames 0 and 1. Any other value leaves the sprite unchanged.
        if (_myData.costMode == 1)
        {
            WinCoinJade.DoAnim(0);
        }
        else if (_myData.costMode == 2)
        {
            WinCoinJade.DoAnim(1);

        }
    }
    /// <summary>
    /// The mirror of WinResult. The shaders are swapped so the opponent keeps colour, and the lose
    /// animation, light and hint are shown. Only the cup and fish changes are written; the coin
    /// text and cost sprite are not set.
    /// </summary>
    public void LoseResult(GameProto.PvpCompleteData _myData, GameProto.PvpCompleteData _coData, byte[] _coNickname)
    {
        BackGround.GetComponent<Renderer>().material.shader = NotColor;
        myTitle = (TitleName)_myData.title;
        coTitle = (TitleName)_coData.title;
        myName = (NinjaName)_myData.ninjaIndex;
        coName = (NinjaName)_coData.ninjaIndex;
        TrMyTitle.GetComponent<CSTitleControl>().ShowTitle(myTitle, PublicHolder.Instance.GlobalData.bSpecialTitle, true);
        TrCoTitle.GetComponent<CSTitleControl>().ShowTitle(coTitle, 0, true);

        Ps_MyChar.DoAnim(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
        Ps_CoChar.DoAnim(_coData.ninjaIndex + "_" + _coData.godDresses);
        MyResult.DoAnim((int)_coData.Result);
        CoResult.DoAnim((int)_myData.Result);
        MyResult.GetComponent<Animation>().Play("Ninjawar_Result_Animation_Lose");
        Ps_MyChar.GetComponent<Renderer>().material.shader = NotColor;
        Ps_CoChar.GetComponent<Renderer>().material.shader = WithColor;
        if (_myData.pvpMode == 0)
        {
            GameMode.DoAnim(0);
        }
        else
        {
            GameMode.DoAnim(1);
        }
        myScore.Text = _myData.score.ToString();
        coScore.Text = _coData.score.ToString();
        myDistance.Text = _myData.pvpDistance.ToString();
        coDistance.Text = _coData.pvpDistance.ToString();
        myNickName.Text = PublicHolder.Instance.GlobalData.myNickName;
        coNickName.Text = Encoding.UTF8.GetString(_coNickname);
        WinLight.gameObject.SetActive(false);
        LoseLight.gameObject.SetActive(true);
        WinHint.gameObject.SetActive(false);
        LoseHint.gameObject.SetActive(true);
        // The same cupCount field that WinResult shows as a gain is shown here as a loss.
        LoseCupAmount.Text = "-" + _myData.cupCount.ToString();
        LoseFishAmount.Text = "+" + _myData.pvpScore.ToString();
    }
    /// <summary>
    /// Does nothing while the button manager reports buttons disabled. Otherwise it restores both
    /// shared materials to WithColor, clears the result-showing flag, reopens the battle interface
    /// and entry, and destroys this screen.
    /// </summary>
    private void ClickAcceptBtn()
    {
        if(CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return ;
        }
        MyMat.shader = WithColor;
        CoMat.shader = WithColor;
        PublicHolder.Instance.GlobalData.isShowNinjawarResult = false;
        CSBtnManager.singleBtnManager.showNinjaWarInterface();
        CSBtnManager.singleBtnManager.showNinjaWarEntry();
        Destroy(gameObject);
    }
    /// <summary>
    /// Removes the first queued result whatever it holds. A screen opens only when both sides
    /// played the same mode and one side has Result 1 while the other has Result 0. Any screen this
    /// object opened earlier is destroyed first, so it keeps at most one.
    /// </summary>
    private void ShowNinjaWarHistoryDetail()
    {
        if (PublicHolder.Instance.GlobalData.resultListDetail.Count > 0)
        {
            MyData = PublicHolder.Instance.GlobalData.resultListDetail[0].selfData;
            CoData = PublicHolder.Instance.GlobalData.resultListDetail[0].compititorData;
            
            CoNickName = PublicHolder.Instance.GlobalData.resultListDetail[0].nickname; 
            PublicHolder.Instance.GlobalData.resultListDetail.RemoveAt(0);
            if (MyData.pvpMode == CoData.pvpMode)
            {
                if ((MyData.Result == 1 && CoData.Result == 0) || (MyData.Result == 0 && CoData.Result == 1))
                {
                    if (MyData.Result == 1 && CoData.Result == 0)
                    {
                        if (TheNinjaWarResult != null)
                        {
                            Destroy(TheNinjaWarResult);
                        }

                        TheNinjaWarResult = (GameObject)Instantiate(ObjNinjaWarResult);
                        TheNinjaWarResult.GetComponent<NinjaWarResult>().WinResult(MyData, CoData, CoNickName);
                        PublicHolder.Instance.GlobalData.isShowNinjawarResult = true;
                    }
                    else if (MyData.Result == 0 && CoData.Result == 1)
                    {
                        if (TheNinjaWarResult != null)
                        {
                            Destroy(TheNinjaWarResult);
                        }
                        TheNinjaWarResult = (GameObject)Instantiate(ObjNinjaWarResult);
                        TheNinjaWarResult.GetComponent<NinjaWarResult>().LoseResult(MyData, CoData, CoNickName);
                        PublicHolder.Instance.GlobalData.isShowNinjawarResult = true;
                    }
                }
            }
        }
    }
    private void ClickShareBtn()
    {
        // The share window gets this transform as its close message target. OnCloseShareBtn
        // re-enables the two buttons hidden here.
        GameObject go = (GameObject)Instantiate(ObjShareFriend);
        go.GetComponent<CSShareLogic>().onCloseMessageTarget = transform;
        TrAcceptBtn.gameObject.SetActive(false);
        TrShareBtn.gameObject.SetActive(false);
    }

    void OnCloseShareBtn()
    {
        TrAcceptBtn.gameObject.SetActive(true);
        TrShareBtn.gameObject.SetActive(true);
    }
}
