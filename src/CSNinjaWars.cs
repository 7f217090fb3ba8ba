/*
 * Shows the PvP versus screen. It attaches itself to the main camera, fills in the local player's
 * name, title and ninja, and loads a background texture. It then asks the server for a ready
 * match. A match reply fills in the opponent's portrait, title and name and sets isReadyToGo,
 * which Update turns into the fight animation, a StartNinjaWar call and self-destruction. If the
 * first query finds no match, the screen applies for matching with a ten-second timeout and
 * queries once more, showing an error object if that also yields nothing. Every network handler is
 * removed before it is added, so it is attached at most once.
 */
using UnityEngine;

public class CSNinjaWars : MonoBehaviour {
	public Vector3 vPosOnCamera;
	public GameObject myChar;
	public GameObject coChar;
	public GameObject Selecting;
	public GameObject vsFire;
	private GameObject ThevsFire;
	public Transform TrMyTitle;
	public CSReuseablePicture PSHead;
	public Transform TrCoTitle;
	public CSReuseablePicture PSCoHead;
	public Transform TrVsLogo;
	public Transform coCharPos;
	public CSReuseablePicture Ps_MyChar;
	public CSReuseablePicture Ps_CoChar;
	public SpriteText MyNickName;
	public SpriteText CoNickName;
	private TitleName coTitle;
	private NinjaName coName;
	private GameProto.Pvp_Player_Matching_Data playerData;
	private GameProto.Pvp_Player_Matching_Data CoData;
	/// <summary>
	/// Set once a full match row is accepted. From then on TryGetReadyPvpInfo returns at once, so a
	/// late timeout or apply reply cannot start another query.
	/// </summary>
	private bool isPvpMatchReturned;
	private int CoSkinIndex;
	public GameObject ObjNinjaWarError;
	private GameObject TheNinjaWarError;
	public Transform BackGround;
	public Material CoMat;
	public Material MyMat;
	public Shader NotColor;
	public Shader WithColor;
	private int mode = 1;

	void Start () {
		// Parenting to the camera, with vPosOnCamera as the local offset, keeps the panel fixed in
		// view.
		transform.parent=Camera.main.transform;
		transform.localPosition=vPosOnCamera;
		MyNickName.Text = PublicHolder.Instance.GlobalData.myNickName;
		myTitleChange();
        PSHead.DoAnim(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix, false);
		Ps_MyChar.DoAnim(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix, false);
	    playerData = new GameProto.Pvp_Player_Matching_Data();
		CoData = new GameProto.Pvp_Player_Matching_Data();
	    isPvpMatchReturned = false;
		Ps_MyChar.GetComponent<Renderer>().material.shader = WithColor;
		Ps_CoChar.GetComponent<Renderer>().material.shader = WithColor;

		if (theGameBG != null) {
            Destroy(theGameBG);
		}

        if (picGameBG != null) {
            Resources.UnloadAsset(picGameBG);
        }

		// The loaded asset is copied with Object.Instantiate and then unloaded at once. The copy
		// is what the background renders and what OnDestroy destroys.
		picGameBG = Resources.Load("bg" + 13, typeof(Texture2D));
        theGameBG = (Texture2D)Object.Instantiate(picGameBG);
        Resources.UnloadAsset(picGameBG);
		BackGround.GetComponent<Renderer>().material.mainTexture = theGameBG;
		BackGround.GetComponent<Renderer>().material.mainTextureOffset = Vector2.zero;

		TrVsLogo.GetComponent<Animation>().Play("VS_Logo_Animation");
		// Must be cleared before TryGetReadyPvpInfo runs, because a match reply sets it and Update
		// acts on it.
		isReadyToGo = false;
		TryGetReadyPvpInfo();
	}
	
	void Update () {
	    // One-shot: the flag is cleared at once so the sequence is scheduled only once. The fight
	    // animation runs at 0.5 s, StartNinjaWar at 2.9 s and destruction at 3 s. The accept call
	    // must stay before the destroy, because pending Invoke calls do not run once the object is
	    // gone.
	    if (isReadyToGo) {
		    isReadyToGo = false;
            CSBtnManager.singleBtnManager.RemoveMenu();
            Invoke("playNinjawarAnim", 0.5f);
            if (this.gameObject != null) {
                Destroy(this.gameObject, 3f);
            }
			Invoke("ClickAcceptBtn", 2.9f);
        }
	}

	private Texture2D theGameBG;
    private Object picGameBG;
	void OnDestroy() {
		// Clears isBtnNotWork whichever path destroyed this screen, so the button manager accepts
		// input again.
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		if(theGameBG!=null) {
            Destroy(theGameBG);
		}

        if (picGameBG != null) {
            Resources.UnloadAsset(picGameBG);
        }
	}

	void myTitleChange() {
        TrMyTitle.GetComponent<CSTitleControl>().ShowTitle(
            PublicHolder.Instance.GlobalData.Title.Title,
            PublicHolder.Instance.GlobalData.bSpecialTitle,
            true);
	}
	
	void ClickAcceptBtn() {
		CSBtnManager.singleBtnManager.StartNinjaWar();
	}

	bool isReadyToGo;
	private bool isFirstTryToGetReadyPvpInfo;

	/// <summary>
	/// isFirstTry decides what a failed query leads to: true falls back to applying for matching,
	/// false shows the error object. If the heartbeat fails, the query waits for
	/// NetStatusChangedEvent after EnableServer(false); otherwise it proceeds at once.
	/// </summary>
	private void TryGetReadyPvpInfo(bool isFirstTry = true) {
	    if (isPvpMatchReturned) {
	        return;
	    }
		isFirstTryToGetReadyPvpInfo = isFirstTry;
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnTryGetReadyPvpInfo;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnTryGetReadyPvpInfo;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        } else {
            OnTryGetReadyPvpInfo(true);
        }
	}

    /// <summary>
    /// On success, sends the ready-info query with a combined mode byte. For example, pvpCostMode 1
    /// with speed mode on gives 1 + 2 = 3, and without speed mode gives 1. On failure only a
    /// warning is logged, and nothing re-sends the query.
    /// </summary>
    private void OnTryGetReadyPvpInfo(bool isSuccess) {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnTryGetReadyPvpInfo;
        if (isSuccess) {
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_GetReadyPvpInfo_Event -= OnGetReadyPvpInfo;
            PublicHolder.Instance.NetworkCallback.Callback_GetReadyPvpInfo_Event += OnGetReadyPvpInfo;
            byte mode = (byte)(PublicHolder.Instance.GlobalData.pvpCostMode + (PublicHolder.Instance.GlobalData.isSpeedMode ? 2 : 0));
            PublicHolder.Instance.GlobalData.client.GetReadyPvpInfo(PublicHolder.Instance.GlobalData.myId, mode, true);
        } else {
            Debug.LogWarning("Network Failed, Please Show Dialog To Reconnect!");
        }
    }

    /// <summary>
    /// Reads only the first row of the reply table. A row of 30 or more fields is a match: column 0
    /// holds the match id, column 2 the first player's id and column 15 the second player's id.
    /// </summary>
    private void OnGetReadyPvpInfo(bool isSuccess, DataFormat.Table tab) {
        PublicHolder.Instance.GlobalData.Logger(" on get ready pvp Info " + isSuccess + " tab is " + tab, false);
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_GetReadyPvpInfo_Event -= OnGetReadyPvpInfo;
        if (isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0) {
            if (tab.FieldCount >= 30) {
                ulong pvpMatchId = 0;
                if (ulong.TryParse(tab.Value[0][0], out pvpMatchId)) {
                    PublicHolder.Instance.GlobalData.PvpMathchId = pvpMatchId;
                } else {
                    pvpMatchId = 0;
                }
                uint player1Id = 0;
                if (!uint.TryParse(tab.Value[0][2], out player1Id)) {
                    player1Id = 0;
                }
                uint player2Id = 0;
                if (!uint.TryParse(tab.Value[0][15], out player2Id)) {
                    player2Id = 0;
                }
                // myIndex is the column offset of the opponent's block, not of the local player.
                // If the local player is player2, the offset is 0, so the opponent's ninja index,
                // god dresses, title and name come from columns 7, 8, 11 and 14. If the local
                // player is player1, the offset is 13, so they come from columns 20, 21, 24 and
                // 27. If neither id matches, myIndex stays -1 and the row is rejected.
                int myIndex = -1;
                if (player1Id == PublicHolder.Instance.GlobalData.myId) {
                    myIndex = 13;
                } else if (player2Id == PublicHolder.Instance.GlobalData.myId) {
                    myIndex = 0;
                }
                // An id that failed to parse (left at 0), or no id match, rejects the row and
                // falls through to the retry logic below.
                if (pvpMatchId > 0 && player1Id > 0 && player2Id > 0 && myIndex >= 0) {
                    var newMyData = new GameProto.Pvp_Player_Matching_Data();
                    // With offset 13 the opponent is player2; otherwise it is player1.
                    newMyData.roleId = myIndex != 0 ? player2Id : player1Id;

                    uint ninjaIndex = 0;
                    if (!uint.TryParse(tab.Value[0][7 + myIndex], out ninjaIndex)) {
                        ninjaIndex = 0;
                    }
                    newMyData.ninjaIndex = ninjaIndex;

                    uint title = 0;
                    if (!uint.TryParse(tab.Value[0][11 + myIndex], out title)) {
                        title = 0;
                    }
                    newMyData.title = title;
                    newMyData.costMode = 0;
                    newMyData.pvpMode = 0;

                    uint godDresses = 0;
                    if (!uint.TryParse(tab.Value[0][8 + myIndex], out godDresses)) {
                        godDresses = 0;
                    }
                    newMyData.godDresses = godDresses;

                    // The name column is stored as UTF-8 bytes and decoded again below for the
                    // label.
                    newMyData.roleName = System.Text.Encoding.UTF8.GetBytes(tab.Value[0][14 + myIndex]);

                    CoData = newMyData;
                    PublicHolder.Instance.GlobalData.MyData = playerData;
                    PublicHolder.Instance.GlobalData.CoData = newMyData;
                    coTitle = (TitleName)CoData.title;
                    coName = (NinjaName)CoData.ninjaIndex;
                    CoSkinIndex = (int)CoData.godDresses;
                    PublicHolder.Instance.GlobalData.CoSkinIndex = CoSkinIndex;
                    // Selecting is hidden and coChar shown by changing their scale, not by
                    // deactivating them.
                    Selecting.transform.localScale = new Vector3(0, 0, 0);

                    TrCoTitle.GetComponent<CSTitleControl>().ShowTitle(coTitle, 0, true);
                    // The animation key is the ninja index and skin index joined by an underscore;
                    // ninja 4 with skin 2 gives "4_2".
                    PSCoHead.DoAnim(CoData.ninjaIndex.ToString() + "_" + CoSkinIndex, false);
                    Ps_CoChar.DoAnim(CoData.ninjaIndex.ToString() + "_" + CoSkinIndex, false);
                    PublicHolder.Instance.GlobalData.Logger(System.Text.Encoding.UTF8.GetString(CoData.roleName), false);
                    CoNickName.Text = System.Text.Encoding.UTF8.GetString(CoData.roleName);
					coChar.transform.localScale = new Vector3(1, 1, 1);

                    // Columns 28 and 29 go to Bank.Reset, which is why the match branch needs at
                    // least 30 fields.
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][28], tab.Value[0][29], true);

                    // Both flags are set last; Update picks up isReadyToGo on its next frame.
                    isPvpMatchReturned = true;
                    isReadyToGo = true;
                    return;
                }
            } else if (tab.FieldCount >= 4) {
                PublicHolder.Instance.GlobalData.DoSystem.ResetPvpState(tab.Value[0][2], tab.Value[0][3]);
                CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinjaWarsInterface[10], 2f);
                Destroy(this.gameObject);
                CSBtnManager.singleBtnManager.ClickNinjaWarErrorAcceptBtn();
                return;
            }
        }
        // Reached on a failed reply, an empty table or a rejected row. The first query falls back
        // to applying for matching. A later query replaces any existing error object with a new
        // one and passes it 3.
        if (isFirstTryToGetReadyPvpInfo) {
            PvPMatchEntry();
        } else {
            if (TheNinjaWarError != null) {
                Destroy(TheNinjaWarError);
            }
            TheNinjaWarError = Instantiate(ObjNinjaWarError) as GameObject;
            TheNinjaWarError.GetComponent<CsNinjaWarError>().ShowErrorMessage(3);
        }
    }

	/// <summary>
	/// 申请PVP匹配入口
	/// </summary>
	private void PvPMatchEntry() {
        // The 10-second Invoke is the match timeout: if no apply reply arrives, PvpMatchCancel
        // withdraws the request and queries again. Speed mode is sent here as a separate 0/1 byte,
        // unlike the combined byte in OnTryGetReadyPvpInfo.
        PublicHolder.Instance.NetworkCallback.Callback_ApplyForPvp_Event -= OnPvPMatchEntry;
        PublicHolder.Instance.NetworkCallback.Callback_ApplyForPvp_Event += OnPvPMatchEntry;
        CSGlobalData global = PublicHolder.Instance.GlobalData;
        Invoke("PvpMatchCancel", 10);
        PublicHolder.Instance.GlobalData.client.ApplyForPvp(global.myId, (byte) global.pvpCostMode, (byte) (global.isSpeedMode ? 1 : 0), global.totalBestScore);
	}

    private void OnPvPMatchEntry(bool isSuccess, DataFormat.Table tab) {
        // Cancelling the timeout first keeps PvpMatchCancel from also firing. Success and failure
        // both lead to a second query with isFirstTry false.
        CancelInvoke("PvpMatchCancel");
        PublicHolder.Instance.NetworkCallback.Callback_ApplyForPvp_Event -= OnPvPMatchEntry;
        // Logs tab only when present; a failed reply may carry no table.
        if (tab != null) {
            Debug.LogWarning(tab.ToString());
        }
        TryGetReadyPvpInfo(false);
    }

	void playNinjawarAnim(){
		// Slides the opponent sprite to coCharPos over 0.5 s and spawns a fresh fire effect under
		// the VS logo at local z -15.
		TrVsLogo.GetComponent<Animation>().Play("VS_Logo_Animation-fight");
		iTween.MoveTo(Ps_CoChar.gameObject, iTween.Hash("position", coCharPos.localPosition, "islocal", true,
                                                                "time", 0.5f, "easetype", iTween.EaseType.easeOutSine));
		if(ThevsFire!=null) {
            Destroy(ThevsFire);
		}

		ThevsFire = Instantiate(vsFire) as GameObject;
		ThevsFire.transform.parent=TrVsLogo.transform;
		ThevsFire.transform.localPosition=new Vector3(0, 0, -15);
	}
	
    private void PvpMatchCancel() {
        // Dropping the apply handler means a late reply is ignored. Queued sends are cleared and a
        // cancel is sent, then one more query runs with isFirstTry false, so a miss now shows the
        // error object.
        PublicHolder.Instance.NetworkCallback.Callback_ApplyForPvp_Event -= OnPvPMatchEntry;
        PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
        PublicHolder.Instance.GlobalData.client.TryCancelPvp(PublicHolder.Instance.GlobalData.myId,
            (byte)PublicHolder.Instance.GlobalData.pvpCostMode,
            (byte)(PublicHolder.Instance.GlobalData.isSpeedMode ? 1 : 0));
        TryGetReadyPvpInfo(false);
    }
}
