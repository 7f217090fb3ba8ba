/*
 * A scroll-list row for one activity, read from mDataHold as either an ordinary activity or the
 * monthly card. RefeshItemContent redraws the row. A tap either opens the purchase view for an
 * unpurchased monthly card or, after a heartbeat check, asks the server for the activity reward or
 * the card bonus. Successful replies show a reward dialog, remove the unit from ActSystem, and
 * refresh the daily mission panel if it is open.
 */
using UnityEngine;
using System.Collections.Generic;
using DataFormat;

public class CSActivityUnit : CCListItem {
	//The Reward Type: (Coin /Wepons )
	public CSReuseablePicture	PSTreasure;
	
	//The Activity Title
	public SpriteText	STTitle;
	
	//The Content of Activity:
	public SpriteText	STContent;
	
	//Receving Rewards States Words:
	public SpriteText	STProgress;
	
	public Transform	TrProgress;
	
	public Transform	TrActivityProgress;
	
	// Go To Reward Button:
	public UIButton	BtnReward;
	
	
	#region Task Use Inteface Part:
	//Task Support Daily Task;
	//SuportReward..

	
	public string	sProgress;
	
	public GameObject ObjReward;

	//Some States That Shows to Player: have received or not get 100%
	public SpriteText STRewardState;

	public SpriteText STBtnWord;
	#endregion		

	/// <summary>
	/// Reused for each card bonus and cleared before being refilled.
	/// </summary>
	private Dictionary<int, int> DicReward = new Dictionary<int, int>();

	public override void RefeshItemContent(){
		UpdateView();
	}

	public void UpdateView(){
		// Rows holding any other data type are left unchanged.
		CSGlobalData.ActivityUnit unit = mDataHold as CSGlobalData.ActivityUnit;
		if(unit == null){
			return;
		}

		STRewardState.Text = string.Empty;
		
		
		PublicHolder.Instance.GlobalData.Logger(" gift looking is " + unit.GiftLooking);

		//A zero gift looking value is shown as 1
		if(unit.GiftLooking <= 0){
			// This writes 1 back into the shared unit, so the stored value is changed, not just
			// the display.
			unit.GiftLooking = 1;
		}

		PSTreasure.DoAnim( unit.GiftLooking);

		BtnReward.SetInputDelegate( ClickReadActivityBtn );
		

		if(unit.IsMonthlyCard == false){

			STTitle.Text = unit.ActivityTitle;
			
			
			STContent.Text = unit.ActivityContent;
			STContent.FontSize = 23;
			STContent.maxWidth = 425f;
			STBtnWord.Text = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[6];
			
			
			if(unit.HasGiftCode){
				
				// A reward status of 3 shows the reward button; any other status shows the
				// progress bar and percentage instead.
				if(unit.RewardStatus == 3){
					ShowBtnState( true, false);
					
				}else{
					ShowBtnState( false, true);
					
					// The percentage is CurrentAmount times 100 divided by TotalAmount, formatted
					// with no decimals and followed by "%".
					STProgress.Text = sProgress + 
						( (uint)(unit.CurrentAmount  * 100 )/unit.TotalAmount).ToString("n0") + "%" ;
					
					TrActivityProgress.GetComponent<CSProgress>().ShowProgress(unit.CurrentAmount,unit.TotalAmount);
				}
				
			}else{
				
				ShowBtnState(false,false); //no Button  has Progress
			}
			
		}else{
			
			UpdateMonlyCardView();
		}
	}

	/// <summary>
	/// Monthly card row, driven by the card state: in state 1 it shows the remaining days, or
	/// another text once days reach 0, with a button; in state 2 it shows the days with no button
	/// and no progress; any other state shows StrWordsInActivityUnit[8] and a button labelled [9].
	/// </summary>
	void UpdateMonlyCardView(){

		STTitle.Text = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[2];
		

		int state = PublicHolder.Instance.GlobalData.TheMonthlyCard.GetMonlyCardState();

		int day = PublicHolder.Instance.GlobalData.TheMonthlyCard.iMonthlyDays;

		string str = string.Empty;

		switch(state){
		case 1:

			if(day > 0){
				str = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[3] + day + PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[4];
			}else{
				str = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[5];
			}

			STBtnWord.Text = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[6];

			ShowBtnState( true, false); 

			break;
		case 2:

			str = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[7] + day + PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[4];

			ShowBtnState( false, false); 
			
			break;
		default:


			str = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[8];

			STBtnWord.Text = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[9];

			ShowBtnState( true, false); 
			break;
		}

		STContent.Text = str;
		STContent.FontSize = 23;
		STContent.maxWidth = 425f;
	}

	/// <summary>
	/// Rows are hidden by scaling them to zero rather than deactivating them, so the objects stay
	/// active.
	/// </summary>
	void ShowBtnState(bool _isBtn, bool _isProgress){
		BtnReward.transform.localScale = (_isBtn == true ? Vector3.one : Vector3.zero);
		TrProgress.localScale = (_isProgress == true) ? Vector3.one : Vector3.zero;
	}


	void ClickReadActivityBtn(ref POINTER_INFO ptr){

		// Only tap events act; all other pointer events are ignored.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			
			if(this.Activity == null){
				return;
			}

			int activityStatus = PublicHolder.Instance.GlobalData.TheMonthlyCard.GetMonlyCardState();

			// A monthly card in state 0 opens the purchase view and closes the daily mission panel
			// instead of contacting the server.
			if(activityStatus == 0 && Activity.IsMonthlyCard == true){
				CSBtnManager.singleBtnManager.ShowPurchaseView(0);

				//Delete The Daily Mission Panel
				if(CSBtnManager.singleBtnManager.theDailyMission != null){
					Destroy( CSBtnManager.singleBtnManager.theDailyMission);
				}


				return;
			}
			//For Net: 
			if( !PublicHolder.Instance.GlobalData.client.HeartBeat() ){
				
				// Removing before adding keeps a single subscription while waiting for the network
				// status event.
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickReadActivityBtn;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.OnClickReadActivityBtn;
				
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				
				
				PublicHolder.Instance.GlobalData.EnableServer(false);
				
				return;
			}
			
			this.OnClickReadActivityBtn(true);
			
		}
	}
	
	/// <summary>
	/// Continuation for both network paths; it unsubscribes first and stops when the connection
	/// failed.
	/// </summary>
	void OnClickReadActivityBtn(bool isSuccess){
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickReadActivityBtn;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if(!isSuccess){
			return;
		}

		if(Activity.IsMonthlyCard == false){

			PublicHolder.Instance.NetworkCallback.Callback_TakeSystemActivityReward_Event -= this.OnTakeSystemActivityReward;
			PublicHolder.Instance.NetworkCallback.Callback_TakeSystemActivityReward_Event += this.OnTakeSystemActivityReward;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.client.TakeSystemActivityReward( PublicHolder.Instance.GlobalData.myId, Activity.ActivityId,true);

		}else{

			PublicHolder.Instance.NetworkCallback.Callback_TakeAssetCardBonus_Event -= this.OnTakeAssetCardBonus;
			PublicHolder.Instance.NetworkCallback.Callback_TakeAssetCardBonus_Event += this.OnTakeAssetCardBonus;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.client.TakeAssetCardBonus( PublicHolder.Instance.GlobalData.myId,true);

		}
	}

	/// <summary>
	/// The reply's columns 1 and 0 reset the bank and columns 2 and 3 reset the card. The dialog
	/// always shows 60 Jade, a fixed value that is not read from the reply.
	/// </summary>
	void OnTakeAssetCardBonus( bool isSuccess, Table tab ){

		PublicHolder.Instance.GlobalData.Logger(" on take asset card bonus " + isSuccess + " tab is " + tab);

		PublicHolder.Instance.NetworkCallback.Callback_TakeAssetCardBonus_Event -= this.OnTakeAssetCardBonus;
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if(isSuccess == false ||tab == null){
			return;
		}
		
		//Show the reward
		DicReward.Clear();

		PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][1],tab.Value[0][0],true);
		
		PublicHolder.Instance.GlobalData.TheMonthlyCard.ResetMonthCard(tab.Value[0][2],tab.Value[0][3]);

		DicReward.Add(((int)TreasureName.Jade), 60);
		
		GameObject rewardObj = Instantiate(ObjReward) as GameObject;
		
		rewardObj.GetComponent<CSRewardDialog>().ShowReward( DicReward,
		                                                    PublicHolder.Instance.GlobalData.Title.Fame.ToString(),
		                                                    ((int)PublicHolder.Instance.GlobalData.Title.Title).ToString(),
		                                                    string.Empty);
		
		// Removes the unit by its Idx; the refreshed daily mission panel then rebuilds its list
		// without it.
		PublicHolder.Instance.GlobalData.ActSystem.RemoveActivityUnit( Activity.Idx );
		
		if(CSBtnManager.singleBtnManager.theDailyMission != null){
			
			CSBtnManager.singleBtnManager.theDailyMission.GetComponent<CSDailyMission>().
				UpdateActivity();
			
		}


	}


	//Get the reward from the server
	void OnTakeSystemActivityReward(bool isSuccess, Table tab ){
		
		// An unparsable status counts as -1 and shows message 0. Status 0 with more than one field
		// opens the reward dialog with the activity's content, while status 0 with a single field
		// shows message 1. Any other status shows nothing. Every non-empty reply removes the unit.
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_TakeSystemActivityReward_Event -= this.OnTakeSystemActivityReward;
		
		string sFailReceiveReward = string.Empty;
		
		string str = string.Empty;
		
		if( Activity != null){
			str = Activity.ActivityContent;
		}
		
		if( isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0 ){

			int state = 0;
			if(!int.TryParse( tab.Value[0][0], out state)){
				state = -1;
			}
			switch(state){
			case -1:
				
				sFailReceiveReward = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[0];
				
				break;
			case 0:
				if(tab.FieldCount >1){ //At least more than one field to show the reward
					
					GameObject rewardObj = Instantiate(ObjReward) as GameObject;
					
					rewardObj.GetComponent<CSRewardDialog>().ShowRewardFromTab( tab, str);
				}else{
					
					sFailReceiveReward = PublicHolder.Instance.WordsInNinja.StrWordsInActivityUnit[1];
				}
				
				
				break;
				
			default:
				
				break;
			}
			
			
			
			PublicHolder.Instance.GlobalData.ActSystem.RemoveActivityUnit( Activity.Idx );
			
			if(CSBtnManager.singleBtnManager.theDailyMission != null){
				
				CSBtnManager.singleBtnManager.theDailyMission.GetComponent<CSDailyMission>().UpdateActivity();
				
			}
			
		}else{

			print(" get activity reward fail;..");

		}
		
		
		//Show The Receive Result
		if(!string.IsNullOrEmpty(sFailReceiveReward)){
			CSReceiveRewardDialog.Instance.ShowReceivedWord( sFailReceiveReward ,2.0f);
		}
	}
	
	/// <summary>
	/// A typed view of mDataHold; it is null when the row holds any other data type.
	/// </summary>
	public CSGlobalData.ActivityUnit Activity{
		get{
			return this.mDataHold as CSGlobalData.ActivityUnit;
		}
	}
}
