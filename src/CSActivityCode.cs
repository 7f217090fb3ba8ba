/*
 * Redeems an activation code typed by the player. Update copies the input field into strActiveCode
 * every frame, and the submit handler parses that copy into a game id and a sequence id and sends
 * them to the server. A successful reply instantiates a reward dialog under the main canvas;
 * failures map a status code to one of the localized error messages.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DataFormat;

public class CSActivityCode : MonoBehaviour {
	
	public Text activityCode;
	
	private Dictionary<TreasureName, Int32> DicReward = new Dictionary<TreasureName, Int32>();
	
	public GameObject rewardPrefab;
	
	string strActiveCode;
	
	bool isKeyBoard = false;
	

	
	void Start () {
	}
	
	/// <summary>
	/// Each frame strActiveCode is refreshed from the field, so any trimming done while parsing
	/// lasts only until the next frame.
	/// </summary>
	void Update(){
		strActiveCode = activityCode.text;
	}
	
	void ClickAcceptActiveCode(){
		strActiveCode = string.Empty;
		
		activityCode.text = string.Empty;
	}
	
	/// <summary>
	/// Code layout: the first character is a digit N from 1 to 9, the next N digits are the game
	/// id, and the rest is the sequence id. For example, "3123456" gives N=3, game_id 123 and
	/// sequence 456.
	/// </summary>
	public void ClickAcceptActiveCodeGiftFromServer(){
		//--------------- Allocate The Form of the token 20 string 
		//          one number(must be 0~10 means the token length)
		//          10 number (game(first half)+token(else))
		//          10 number to store sequence(ushort up to 65000 accessable but in test may above this )
		
		//Check inputText
		if(CSBtnManager.singleBtnManager.isBtnNotWork){
			return;
		}
		if( string.IsNullOrEmpty(strActiveCode) ){
			//Do nothing Just showing Error Message
			CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInActivityCode[0],2.0f);
			
			return;
		}
		
		int lengthStringLenthNum = 0;
		// Rejects codes with nothing after the length digit, a non-digit first character, or a
		// length digit of 0.
		if(strActiveCode.Length <= 1 || !int.TryParse( strActiveCode.Substring(0,1), out lengthStringLenthNum) 
			|| lengthStringLenthNum <= 0 || lengthStringLenthNum > 10 ){
			ShowNotCorrectActivationCode();
			return;
		}
		strActiveCode = strActiveCode.Substring(1, strActiveCode.Length -1);
		
		//Dealing with Game
		uint game_id = 0;
		// There must be at least N characters left after the length digit, and they must parse as
		// an unsigned number.
		if(strActiveCode.Length < lengthStringLenthNum || !uint.TryParse(strActiveCode.Substring(0,lengthStringLenthNum),out game_id)){
			ShowNotCorrectActivationCode();
			return;
		}
		strActiveCode = strActiveCode.Substring(lengthStringLenthNum);
		uint seqence_id = 0;
		// The remainder must also parse, so an empty remainder is rejected: "3123" fails at this
		// point.
		if(!uint.TryParse(strActiveCode,out seqence_id)){
			ShowNotCorrectActivationCode();
			return;
		}
		
		//For Net: 
		CSBtnManager.singleBtnManager.DisableBtn(5.0f);
		
		// Removing before adding keeps a single subscription across repeated submits.
		PublicHolder.Instance.NetworkCallback.Callback_GetActivationReward_Event -= this.OnGetActivationReward;
		PublicHolder.Instance.NetworkCallback.Callback_GetActivationReward_Event += this.OnGetActivationReward;
		
		CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
		
		PublicHolder.Instance.GlobalData.client.GetActivationReward( PublicHolder.Instance.GlobalData.myId, game_id , seqence_id,true );
	}
	
	
	
#region Call Back 
	/// <summary>
	/// Keeps the first amount stored for each type and ignores later duplicates.
	/// </summary>
	void AddRewardToDic( TreasureName _type, Int32 _num ){
		if( !DicReward.ContainsKey(_type) ){
			DicReward.Add( _type, _num );
		}
	}

	/// <summary>
	/// Clears the input and the wait state whatever the outcome, so the player types a fresh code
	/// after each attempt.
	/// </summary>
	void OnGetActivationReward( bool isSuccess, Table tab ){
		
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		
		PublicHolder.Instance.GlobalData.Logger(" on get activation reward  " + isSuccess + " tab is " + tab);
		
		//Local data clear
		DicReward.Clear();
		
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_GetActivationReward_Event -= this.OnGetActivationReward;
		
		strActiveCode = string.Empty;
		
		activityCode.text = string.Empty;
		
		if(isSuccess){
			if(tab != null && tab.Value[0][0].Trim().Equals("0") && tab.Value.Count > 0){
				AnalyticsEventVariables.systemActionSubtype = "gift_code";
				
				GameObject rewardObject = GameObject.Instantiate(rewardPrefab) as GameObject;
				
				rewardObject.GetComponent<CSRewardDialog>().ShowRewardFromTab ( tab, string.Empty );
				
				//Canvas
				rewardObject.GetComponent<RectTransform>()
					.SetParent ( CSBtnManager.singleBtnManager.mainCanvas , false);
				return;
			}
			
			// A non-zero status is passed on as the fail code; a null table reports -1.
			ShowNotCorrectActivationCode( (tab == null ? (-1).ToString() : tab.Value[0][0]));
			return;
		}
		
		ShowNotCorrectActivationCode();
	}
	
	/// <summary>
	/// Maps -1 to -4 onto StrWordsInActivityCode[1] to [4], for example "-3" to index 3. Unparsable
	/// text counts as -1, and any other number shows no message.
	/// </summary>
	void ShowNotCorrectActivationCode(string _failCode = "-1"){
		Int32 num;
		if(!Int32.TryParse(_failCode,out num))
			num = -1;
		
		switch(num){
		case -1 :
			CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInActivityCode[1],2.0f);
			break;
		case -2 :
			CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInActivityCode[2],2.0f);
			break;
		case -3 :
			CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInActivityCode[3],2.0f);
			break;
		case -4 :
			CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInActivityCode[4],2.0f);
			break;
		}
		
	}
#endregion
	

	
	public void ClickCloseActivityCode(){
		Destroy(gameObject);
	}
	/// <summary>
	/// Unhooks the reply handler so a late reply does not reach a destroyed object.
	/// </summary>
	void OnDestroy(){
		PublicHolder.Instance.NetworkCallback.Callback_GetActivationReward_Event -= this.OnGetActivationReward;
	}
}
