/*
 * Shows the end-of-match screen for a PVP run and settles the result with the server before
 * handing over to a result screen. Start fills in both players' names, titles, animations and
 * background, then calls NinjaWarEnd. That method checks the connection and requests the match
 * record; the handler parses both players' columns, adjusts the scores locally and then asks the
 * server to bill the match. The server's verdict chooses LoseResult or WinResult on a new
 * NinjaWarResult object, and this object is then destroyed. Most failed steps return through
 * LaterInvokeNinjaWarEndAgain, which retries with growing delays.
 */
using UnityEngine;
using System;
using System.Text;
using GameProto;
using MobileClient;

public class CSNinjaWarEnd : MonoBehaviour {
	public Vector3 vPosOnCamera;
	public GameObject ObjNinjaWarResult;
	private GameObject TheNinjaWarResult = null;
	public Transform TrMyTitle;
	public Transform TrCoTitle;
	private TitleName myTitle;
	private TitleName coTitle;
    private uint coID;

	public CSReuseablePicture Ps_MyChar;

	public CSReuseablePicture Ps_CoChar;
    
	private PvpCompleteData MyData;
	private PvpCompleteData CoData;

	public SpriteText MyName;

	public CCNumericSprite MyScore;
    public GameObject myChar;

    public SpriteText CoName;

    public GameObject coChar;

	private byte[] CoNickName;

	public GameObject GameEnd;

	/// <summary>
	/// Delay before the next retry. Start sets it to 15 seconds, and each retry moves it halfway
	/// toward finalWaitTime.
	/// </summary>
	public float WaitTime;

	public Transform BackGround;
	public Material CoMat;
	public Material MyMat;
	public Shader NotColor;
	public Shader WithColor;
	private Texture2D theGameBG;
	private UnityEngine.Object picGameBG;
	
	private float finalWaitTime = 60.0f;

	//new Vs model
	public Transform TrVsLogo;
	public GameObject VsFireEnd;
	private GameObject TheVsFireEnd;
	public GameObject TrAll;


	public GameObject theBlack;

	#region Functions about UI, including button processing
	void Start() {
		// Parenting the screen to the main camera at vPosOnCamera keeps it in front of that
		// camera.
		this.transform.parent = Camera.main.transform;
		this.transform.localPosition = this.vPosOnCamera;
		
		WaitTime = 15f;
		
		MyData = new PvpCompleteData();
		CoData = new PvpCompleteData();

		Ps_MyChar.GetComponent<Renderer>().material.shader = WithColor;
		Ps_CoChar.GetComponent<Renderer>().material.shader = WithColor;

		// Destroys any earlier texture copy and unloads any earlier asset. It then shows a copy of
		// the bg13 texture on the background and unloads the loaded asset; OnDestroy destroys the
		// copy.
		if (theGameBG != null) {
			Destroy(theGameBG);
		}
		if (picGameBG != null) {
			Resources.UnloadAsset(picGameBG);
		}
		picGameBG = Resources.Load("bg13", typeof(Texture2D));
		theGameBG = (Texture2D)Instantiate(picGameBG);
		Resources.UnloadAsset(picGameBG);
		BackGround.GetComponent<Renderer>().material.mainTexture = theGameBG;
		BackGround.GetComponent<Renderer>().material.mainTextureOffset = Vector2.zero;

		myTitle = (TitleName)PublicHolder.Instance.GlobalData.MyData.title;
		coTitle = (TitleName)PublicHolder.Instance.GlobalData.CoData.title;
		TrMyTitle.GetComponent<CSTitleControl> ().ShowTitle (myTitle, PublicHolder.Instance.GlobalData.bSpecialTitle,true);
		TrCoTitle.GetComponent<CSTitleControl> ().ShowTitle (coTitle, 0, true);

		Ps_MyChar.DoAnim (PublicHolder.Instance.GlobalData.ninjaInUse.Suffix, false);
		// The opponent's animation key joins the ninja index and the skin index with an
		// underscore. For example, 3 and 2 give "3_2".
		Ps_CoChar.DoAnim (PublicHolder.Instance.GlobalData.CoData.ninjaIndex + "_" + PublicHolder.Instance.GlobalData.CoSkinIndex, false);
        MyName.Text = PublicHolder.Instance.GlobalData.myNickName;
        MyScore.Text = CSNinja.singleNinja.Score_Total.ToString();

        CoName.Text = Encoding.UTF8.GetString(PublicHolder.Instance.GlobalData.CoData.roleName);

		if(TheVsFireEnd != null){
			Destroy(TheVsFireEnd);
		}
		// Without a VsFireEnd prefab, Start never calls NinjaWarEnd, so no record request starts
		// from here.
		if(VsFireEnd != null){
			TheVsFireEnd = (GameObject) Instantiate(VsFireEnd);
			TheVsFireEnd.transform.parent = this.TrVsLogo.transform;
			TheVsFireEnd.transform.localPosition = new Vector3(0f,0f,-15f);
			myChar.SetActive(true);
			coChar.SetActive(true);
			TrAll.transform.localScale = new Vector3(1f,1f,1f);
			NinjaWarEnd ();
		}
	}//end start


    void OnDestroy()
    {
        // Unsubscribes the record handler so a late answer is not sent to this destroyed
        // component, then frees the background copy.
        PublicHolder.Instance.NetworkCallback.Callback_GetOnePvpWaitingInfo_Event -= new CSNetWorkCallBack.CallbackDelegate(OnGetOnePvpWaitingInfo);
        if (theGameBG != null) {
            Destroy(theGameBG);
        }
        if (picGameBG != null) {
            Resources.UnloadAsset(picGameBG);
        }
    }

	private void ClickAcceptBtn()
	{
		// Cancels any pending retry and the record handler before returning to the ninja war
		// interface and destroying this screen.
		CancelInvoke("NinjaWarEnd");
		PublicHolder.Instance.NetworkCallback.Callback_GetOnePvpWaitingInfo_Event -= new CSNetWorkCallBack.CallbackDelegate(OnGetOnePvpWaitingInfo);
		CSBtnManager.singleBtnManager.showNinjaWarInterface();
		Destroy(this.gameObject);
	}

	private void LaterInvokeNinjaWarEndAgain() {
		// Keeps at most one pending retry. After scheduling, WaitTime moves halfway toward 60, so
		// the waits run 15, 37.5, 48.75, 54.375 seconds and so on, approaching 60 without reaching
		// it.
		CancelInvoke ("NinjaWarEnd");
		
		Invoke ("NinjaWarEnd", WaitTime);
		WaitTime = Mathf.Lerp (WaitTime, finalWaitTime, 0.5f);
	}	
	#endregion



	#region Process network

	private void NinjaWarEnd() {
		// A match id that is not positive ends the attempt, and nothing schedules another one.
		// When the heartbeat fails, the send queue is cleared, EnableServer(false) is called, and
		// NinjaWarEndEntry waits for the next network status change. Otherwise NinjaWarEndEntry
		// runs at once with success.
		if (PublicHolder.Instance.GlobalData.PvpMathchId <= 0) {
			Debug.LogWarning("Fail to get specific pvp waiting info: match id is not positive!");
			return;
		}

		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= NinjaWarEndEntry;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += NinjaWarEndEntry;
			PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else {
			NinjaWarEndEntry(true);
		}
	}

	private void NinjaWarEndEntry(bool isSuccess) {
		// This handler runs only once per subscription because it unsubscribes itself first.
		// Removing the record handler before adding it keeps retries from adding a second
		// subscription.
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= NinjaWarEndEntry;

		if (isSuccess) {
			PublicHolder.Instance.NetworkCallback.Callback_GetOnePvpWaitingInfo_Event -= new CSNetWorkCallBack.CallbackDelegate(OnGetOnePvpWaitingInfo);
			PublicHolder.Instance.NetworkCallback.Callback_GetOnePvpWaitingInfo_Event += new CSNetWorkCallBack.CallbackDelegate(OnGetOnePvpWaitingInfo);
			PublicHolder.Instance.GlobalData.client.GetOnePvpWaitingInfo(PublicHolder.Instance.GlobalData.myId, PublicHolder.Instance.GlobalData.PvpMathchId, true);
		}
		else {
			LaterInvokeNinjaWarEndAgain();
		}		
	}

    private void OnGetOnePvpWaitingInfo(bool isSuccess, DataFormat.Table tab) {
		PublicHolder.Instance.NetworkCallback.Callback_GetOnePvpWaitingInfo_Event -= new CSNetWorkCallBack.CallbackDelegate(OnGetOnePvpWaitingInfo);
		// Row 0 holds the match. Column 0 is the match id, 1 the expire time, 2 the server time
		// and 3 the first player's id, with that player's block in 4 to 15. Column 16 is the
		// second player's id, with that player's block in 17 to 28; this is why 29 fields are
		// required.
		if (isSuccess && (tab != null) && (tab.Value != null) && (tab.Value.Count > 0)) {
			if (tab.FieldCount >= 29) {
				UInt64 ServerMatchId = 0;
				if (!UInt64.TryParse(tab.Value[0][0], out ServerMatchId) || (ServerMatchId != PublicHolder.Instance.GlobalData.PvpMathchId)) {
					LaterInvokeNinjaWarEndAgain();
					return;
				}

				UInt32 TempID = 0;
				if (!UInt32.TryParse(tab.Value[0][3], out TempID)) {
					TempID = 0;
				}
				UInt32 OpponentID = 0;
				if (!UInt32.TryParse(tab.Value[0][16], out OpponentID)) {
					OpponentID = 0;
				}

				// The baselines decide which block belongs to whom. If my id is in column 16,
				// selfBaseline is 13, so my score is read from column 19 and the opponent's from
				// column 6.
				int selfBaseline = -1;
				int coBaseline = -1;
				if (TempID == PublicHolder.Instance.GlobalData.myId) {
					selfBaseline = 0;
					coBaseline = 13;
				}
				else if (OpponentID == PublicHolder.Instance.GlobalData.myId) {
					selfBaseline = 13;
					coBaseline = 0;
				}
				else {
					Debug.LogWarning("The PVP record is not about me?");
					LaterInvokeNinjaWarEndAgain();
					return;
				}

				// Unlike the other checks, an invalid expire time or server time returns without
				// scheduling a retry.
				int ExpireTime = 0;
				if (!int.TryParse(tab.Value[0][1], out ExpireTime) || (ExpireTime <= 0)) {
					Debug.LogWarning("ExpireTime is not valid!");
					return;
				}
				int ServerTime = 0;
				if (!int.TryParse(tab.Value[0][2], out ServerTime) || (ServerTime <= 0)) {
					Debug.LogWarning("ServerTime is not valid!");
					return;
				}
				// An unparsable cell in either block becomes 0, except pvp mode, which becomes 1.
				int TempCostType = 0;
				if (!int.TryParse(tab.Value[0][4 + selfBaseline], out TempCostType)) {
					TempCostType = 0;
				}
				int TempCost = 0;
				if (!int.TryParse(tab.Value[0][5 + selfBaseline], out TempCost)) {
					TempCost = 0;
				}
				UInt32 score = 0;
				if (!UInt32.TryParse(tab.Value[0][6 + selfBaseline], out score)) {
					score = 0;
				}
				UInt32 dis = 0;
				if (!UInt32.TryParse(tab.Value[0][7 + selfBaseline], out dis)) {
					dis = 0;
				}
				int ninjaIndex = 0;
				if (!int.TryParse(tab.Value[0][8 + selfBaseline], out ninjaIndex)) {
					ninjaIndex = 0;
				}
				int clothIndex = 0;
				if (!int.TryParse(tab.Value[0][9 + selfBaseline], out clothIndex)) {
					clothIndex = 0;
				}

				int Result = 0;
				if (!int.TryParse(tab.Value[0][10 + selfBaseline], out Result)) {
					Result = 0;
				}
				int title = 0;
				if (!int.TryParse(tab.Value[0][11 + selfBaseline], out title)) {
					title = 0;
				}
				int win = 0;
				if (!int.TryParse(tab.Value[0][12 + selfBaseline], out win)) {
					win = 0;
				}
				int lose = 0;
				if (!int.TryParse(tab.Value[0][13 + selfBaseline], out lose)) {
					lose = 0;
				}
				int pvpMode = 1;
				if (!int.TryParse(tab.Value[0][14 + selfBaseline], out pvpMode)) {
					pvpMode = 1;
				}
				string pvpName = tab.Value[0][15 + selfBaseline];
				
				
				int CoTempCostType = 0;
				if (!int.TryParse(tab.Value[0][4 + coBaseline], out CoTempCostType)) {
					CoTempCostType = 0;
				}
				int CoTempCost = 0;
				if (!int.TryParse(tab.Value[0][5 + coBaseline], out CoTempCost)) {
					CoTempCost = 0;
				}
				UInt32 CoScore = 0;
				if (!UInt32.TryParse(tab.Value[0][6 + coBaseline], out CoScore)) {
					CoScore = 0;
				}
				UInt32 CoDis = 0;
				if (!UInt32.TryParse(tab.Value[0][7 + coBaseline], out CoDis)) {
					CoDis = 0;
				}
				int CoNinjaIndex = 0;
				if (!int.TryParse(tab.Value[0][8 + coBaseline], out CoNinjaIndex)) {
					CoNinjaIndex = 0;
				}
				int CoClothIndex = 0;
				if (!int.TryParse(tab.Value[0][9 + coBaseline], out CoClothIndex)) {
					CoClothIndex = 0;
				}
				int CoResult = 0;
				if (!int.TryParse(tab.Value[0][10 + coBaseline], out CoResult)) {
					CoResult = 0;
				}
				
				int CoTitle = 0;
				if (!int.TryParse(tab.Value[0][11 + coBaseline], out CoTitle)) {
					CoTitle = 0;
				}
				int CoWin = 0;
				if (!int.TryParse(tab.Value[0][12 + coBaseline], out CoWin)) {
					CoWin = 0;
				}
				int CoLose = 0;
				if (!int.TryParse(tab.Value[0][13 + coBaseline], out CoLose)) {
					CoLose = 0;
				}
				int CoPvpMode = 1;
				if (!int.TryParse(tab.Value[0][14 + coBaseline], out CoPvpMode)) {
					CoPvpMode = 1;
				}
				string CoPvpName = tab.Value[0][15 + coBaseline];
				
				// The opponent counts as unfinished while their cost is not positive and the
				// server time is still before expiry; once expiry passes, the record is settled
				// anyway.
				if ((CoTempCost <= 0) && (ServerTime < ExpireTime)) {
					Debug.LogWarning("your enemy not finish");
					LaterInvokeNinjaWarEndAgain();
					return;
				}

				// A non-positive own cost sets my score and distance to zero. An own cost beyond
				// the expire time gives the lead to the opponent: 500 against 300 sets their score
				// to 700, mirroring the margin, and a positive tie adds the overshoot. Within the
				// time limit, a tie adds ExpireTime minus the opponent's cost to their score; a
				// tie at 400 with expire 100 and cost 90 gives them 410.
				if (TempCost <= 0) {
					score = 0;
					dis = 0;
				}
				else if (TempCost > ExpireTime) {
					if (score > CoScore) {
						CoScore = 2 * score - CoScore;
					}
					else if ((score == CoScore) && (score > 0)){
						CoScore += (UInt32)(TempCost - ExpireTime);
					}
				}
				else if (score == CoScore) {
					CoScore += (UInt32)(ExpireTime - CoTempCost);
				}
				
				// After adjustment, a tie counts against me. Result 0 pairs with the LoseResult
				// path in OnMakeBillOfPvp, and 1 pairs with WinResult.
				MyData.Result = (score <= CoScore)? 0u : 1u;
				CoData.Result = 1u - MyData.Result;
				// roleId takes the id from column 16 when my block is the second one, and from
				// column 3 otherwise. costMode is 2 only when the cost type cell reads 2.
				MyData.roleId = ((selfBaseline != 0)? OpponentID : TempID);
				MyData.pvpMode = (UInt32)(PublicHolder.Instance.GlobalData.isSpeedMode? 0 : 1);
				MyData.costMode = (UInt32)((TempCostType != 2)? 1 : 2);
				MyData.score = (Int32)score;
				MyData.pvpDistance = dis;
				MyData.ninjaIndex = (UInt32)ninjaIndex;
				MyData.godDresses = (UInt32)clothIndex;
				MyData.pvpMode = (UInt32)pvpMode;
				MyData.title = (UInt32)title;

				CoData.roleId = ((coBaseline != 0)? OpponentID : TempID);
				CoData.pvpMode = (UInt32)(PublicHolder.Instance.GlobalData.isSpeedMode? 0 : 1);
				CoData.costMode = (UInt32)((CoTempCostType != 2)? 1 : 2);
				CoData.score = (Int32)CoScore;
				CoData.pvpDistance = CoDis;
				CoData.ninjaIndex = (UInt32)CoNinjaIndex;
				CoData.godDresses = (UInt32)CoClothIndex;
				CoData.pvpMode = (UInt32)pvpMode;
				CoData.title = (UInt32)CoTitle;

				// The opponent's name is kept as UTF-8 bytes for the result screen. The locally
				// computed Result holds only until the billing answer overrides it.
				CoNickName = Encoding.UTF8.GetBytes(CoPvpName);
				
				coID = CoData.roleId;
				
				TryMakeBillOfPvp();
			}
			else {
				#region no result, just go to wara select
				// When there are too few columns for a match record and at least 4 exist, columns
				// 2 and 3 reset the domain state and a message shows for 2 seconds. In every case
				// the screen then closes through ClickAcceptBtn.
				if (tab.FieldCount >= 4) {
					PublicHolder.Instance.GlobalData.DoSystem.ResetDomainState(tab.Value[0][2], tab.Value[0][3]);
					CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinjaWarsInterface[10], 2.0f);
				}
				ClickAcceptBtn();
				#endregion
			}
		}
		else {
			LaterInvokeNinjaWarEndAgain();
		}
	}

	private void TryMakeBillOfPvp() {
		// Uses the same heartbeat pattern as NinjaWarEnd, and also raises the wait-circle flag
		// while it waits for the status change.
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnTryMakeBillOfPvp;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnTryMakeBillOfPvp;
			PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else {
			OnTryMakeBillOfPvp(true);
		}
	}
	
	private void OnTryMakeBillOfPvp(bool isSuccess) {
		// Clears the wait-circle flag left by any reconnect. On success it registers the billing
		// handler once and raises the flag again for the request. On failure it restarts from
		// NinjaWarEnd, which fetches the record again.
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnTryMakeBillOfPvp;

		if (isSuccess) {
			PublicHolder.Instance.NetworkCallback.Callback_MakeBillOfPvp_Event -= new CSNetWorkCallBack.CallbackDelegate(OnMakeBillOfPvp);
			PublicHolder.Instance.NetworkCallback.Callback_MakeBillOfPvp_Event += new CSNetWorkCallBack.CallbackDelegate(OnMakeBillOfPvp);
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.MakeBillOfPvp(PublicHolder.Instance.GlobalData.myId, PublicHolder.Instance.GlobalData.PvpMathchId, true);
		}
		else {
			LaterInvokeNinjaWarEndAgain();
		}
	}

	private void OnMakeBillOfPvp(bool isSuccess, DataFormat.Table tab) {
		// Column 0 holds the server's verdict, which overrides the locally computed Result. Both
		// known verdicts increment PvPCount and reset bank values from columns 2, 4, 6 and 8. A
		// failed answer is only logged and is not retried.
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_MakeBillOfPvp_Event -= new CSNetWorkCallBack.CallbackDelegate(OnMakeBillOfPvp);

		if (isSuccess && (tab != null) && (tab.Value != null) && (tab.Value.Count > 0)) {
			if (tab.FieldCount >= 10) {
				int res = 0;
				if (!int.TryParse(tab.Value[0][0], out res)) {
					Debug.LogWarning("res is not a number?");
					return;
				}

				PublicHolder.Instance.GlobalData.isNeedReadSystemActivity = true;
				
				switch (res) {
				case 0:
					{
						PublicHolder.Instance.GlobalData.PvPCount ++; //update the daily remaining count info!
						// If the local result disagreed, it is forced to a loss, and the
						// opponent's score becomes mine plus Random.Range(1000, 10000), an integer
						// from 1000 to 9999.
						if (MyData.Result != 0) {
							MyData.Result = 0;//my result
							CoData.Result = 1;//co result
							CoData.score = MyData.score + UnityEngine.Random.Range(1000, 10000);
						}
						
						// A loss shows a reward of zero. Column 5 goes to pvpScore and column 7 to
						// cupCount.
						uint reward = 0;
						if (!uint.TryParse(tab.Value[0][5], out reward)) {
							reward = 0;
						}
						
						int cup = 0;
						if (!int.TryParse(tab.Value[0][7], out cup)) {
							cup = 0;
						}
						MyData.reward = 0;
						MyData.pvpScore = reward;
						MyData.cupCount = cup;


                        PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][4], true);
                        PublicHolder.Instance.GlobalData.Bank.ResetFish(tab.Value[0][6]);
                        PublicHolder.Instance.GlobalData.Bank.ResetCup(tab.Value[0][8], true);
                        
						if (TheNinjaWarResult != null) {
							Destroy(TheNinjaWarResult);
						}
						TheNinjaWarResult = (GameObject)Instantiate(ObjNinjaWarResult);
                        TheNinjaWarResult.GetComponent<NinjaWarResult>().LoseResult(MyData, CoData, CoNickName);
					}
					break;
				case 1:
					{
						PublicHolder.Instance.GlobalData.PvPCount ++; //update the daily remaining count info!
						// A forced win sets the opponent's score and distance to zero.
						if (MyData.Result != 1) {
							MyData.Result = 1;//my result
							CoData.Result = 0;//co result
							CoData.score = 0;
							CoData.pvpDistance = 0;
						}

						uint OriginalReward = 0;
						if (!uint.TryParse(tab.Value[0][1], out OriginalReward)) {
							OriginalReward = 0;
						}
						uint reward = 0;
						if (!uint.TryParse(tab.Value[0][3], out reward)) {
							reward = 0;
						}
						uint pvpScore = 0;
						if (!uint.TryParse(tab.Value[0][5], out pvpScore)) {
							pvpScore = 0;
						}
						
						int cup = 0;
						if (!int.TryParse(tab.Value[0][7], out cup)) {
							cup = 0;
						}

						// Column 1 takes priority over column 3 when it is positive. For example,
						// values 0 and 80 give a reward of 80.
						MyData.reward = (OriginalReward > 0? OriginalReward: reward);
						MyData.pvpScore = pvpScore;
						MyData.cupCount = cup;
                        
                        PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][4], true);
                        PublicHolder.Instance.GlobalData.Bank.ResetFish(tab.Value[0][6]);
                        PublicHolder.Instance.GlobalData.Bank.ResetCup(tab.Value[0][8], true);
                        
						if (TheNinjaWarResult != null) {
							Destroy(TheNinjaWarResult);
						}
						TheNinjaWarResult = (GameObject)Instantiate(ObjNinjaWarResult);
						TheNinjaWarResult.GetComponent<NinjaWarResult>().WinResult(MyData, CoData, CoNickName);
					}
					break;
				default:
					Debug.LogWarning("unexpected make bill of pvp error:" + res.ToString());
					break;
				}
				// Runs for every verdict, including unknown ones that created no result screen.
				Destroy(this.gameObject);
			}
			else {
				#region no result, just go to wara select
				if (tab.FieldCount >= 4) {
					PublicHolder.Instance.GlobalData.DoSystem.ResetDomainState(tab.Value[0][2], tab.Value[0][3]);
					CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInNinjaWarsInterface[10], 2.0f);
				}
				ClickAcceptBtn();
				#endregion
			}
		}
		else {
			Debug.LogWarning("fail to get result");
		}
	}
	#endregion
}
