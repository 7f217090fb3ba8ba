/*
 * Shows the seven-day login reward panel and claims the current day's reward from the server.
 * Start registers an Android back-button action and then fills the seven day slots from the shared
 * daily reward data, using the received tag as the index of today's slot. A claim first runs a
 * heartbeat check; if that fails, the request waits on the network status event, otherwise it is
 * sent at once. The reply is parsed into a type and an amount, credited to the coin, jade, weapon
 * or treasure store, reported as an analytics event, and shown in the confirmation container.
 * Destroying the panel unhooks both network handlers, re-enables buttons and opens a loading
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DataFormat;

public class CS7DaysReward : MonoBehaviour {
	
	/// <summary>
	/// Chooses in Start what the back button does: when true it calls ClickConfirmGetReward and
	/// only closes the panel, otherwise it calls ClickGet7DaysReward and claims the reward.
	/// </summary>
	public bool wasShownFromButton = false;
	/// <summary>
	/// True while this panel's back-button event is still registered, so ClickConfirmGetReward does
	/// not remove it a second time after ClickGet7DaysReward has already removed it.
	/// </summary>
	private bool backEventAdded = false;
	//Reward main content container
	public Transform[] rewardContainers = new Transform[0];
	
	//Reward claimed state background and Text, that show the player already has received this reward, should be hide on start.
	public Transform[] rewardClaimedBkgs = new Transform[0];
	/// <summary>
	/// These per-day arrays are indexed 0 to 6 by day, both in ShowDailyReward and by the received
	/// tag in OnTakeLoginReward, so each needs at least seven entries.
	/// </summary>
	public Transform[] rewardChecks = new Transform[0];
	public Text[] rewardStates= new Text[0];
	
	/// <summary>
	/// Each slot's sprite is selected by the reward type's number written as a string, the same
	/// naming that OnTakeLoginReward uses for the confirmation item.
	/// </summary>
	public DynamicImage[] rewardContainerItems = new DynamicImage[0];
	//Count of reward amount
	
	public Text rewardCount;
	public Text rewardCountTitle;
	
	//The dynamic image of reward container's rewar item in the reward confirmation dialog
	public Transform rewardConfirmationContainer;
	public DynamicImage rewardContainerItem;
	


	
	/// <summary>
	/// strings[0] is the text written into a day's state label once that day has been claimed.
	/// </summary>
	public AutoLocalizedString[] strings = new AutoLocalizedString[0];

	// Use this for initialization
	void Start () {

		if(wasShownFromButton){
			// Only the handler registered here is removed later by RemoveLastEvent, so it must
			// still be the last one pushed when that removal runs.
			AndroidBackButtonHandler.Instance.AddEvent(ClickConfirmGetReward);
		}else{
			AndroidBackButtonHandler.Instance.AddEvent(ClickGet7DaysReward);
		}

		backEventAdded = true;

		ShowDailyReward();
	}
	
	void ShowDailyReward(){
		// The tag is zero-based, so a tag of 2 shows "(3/7)".
		rewardCountTitle.text = "(" + (PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag + 1).ToString() +
			"/7)";		
		for(int i = 0; i < 7 ; i ++){
			// TheDailyRewardUnits must hold at least seven units, because the loop always reads
			// all seven.
			CSGlobalData.DailyRewardUnit dailyRewardUnit = PublicHolder.Instance.GlobalData.DailyRewardSingleton.TheDailyRewardUnits[i];
	
			rewardContainerItems[i].SetSprite(dailyRewardUnit.RewardType.ToString());
			
			// Only the slot whose index equals the tag, which is the day being claimed now, gets
			// its claimed background switched on.
			if( PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag == i ){
				rewardClaimedBkgs[i].gameObject.SetActive( true );
			}

			// Earlier days show the claimed text and a check mark; today and later days show the
			// amount, for example "x100" for a RewardNum of 100.
			if( i < PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag ){
				rewardStates[i].text  = strings[0].LocalizedValue;
				rewardChecks[i].gameObject.SetActive(true);
			}else{
				rewardStates[i].text  = "x" + dailyRewardUnit.RewardNum.ToString();
			}
		}
	}
	#region Reward

	//Make the user click the reward container with proper reward to get the reward
	public void ClickGet7DaysReward(){
		//Guard against multiple clicks
		
		if(CSBtnManager.singleBtnManager.isBtnNotWork){
			return;
		}
		
		// Pops the back event pushed in Start, so the back button no longer fires a second claim
		// while this one is pending.
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		backEventAdded = false;
		
		// Blocks repeated clicks through isBtnNotWork, which OnTakeLoginReward and OnDestroy both
		// set back to false.
		CSBtnManager.singleBtnManager.DisableBtn(5.0f);
		
		//For Network Heart Checking: 
		if( !PublicHolder.Instance.GlobalData.client.HeartBeat()  ){
			// Removing before adding keeps a single subscription even if the claim is tried again
			// while still waiting for the network.
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickGet7DaysReward;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.OnClickGet7DaysReward;

			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

			PublicHolder.Instance.GlobalData.EnableServer(false);
			return;
		}
		// The heartbeat passed, so the continuation runs directly as if the connection had been
		// reported.
		this.OnClickGet7DaysReward(true);
	}

	/// <summary>
	/// Shared continuation for both paths. It hides the wait circle and unsubscribes first, so it
	/// acts once per claim, and when the connection is down it returns without sending any request.
	/// </summary>
	void OnClickGet7DaysReward(bool isConnected){
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickGet7DaysReward;
		if(isConnected == false){
			return;
		}

		//Request the daily reward from the server
		PublicHolder.Instance.NetworkCallback.Callback_TakeLoginReward_Event -= this.OnTakeLoginReward;
		PublicHolder.Instance.NetworkCallback.Callback_TakeLoginReward_Event += this.OnTakeLoginReward;

		CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
		
		// The answer arrives through Callback_TakeLoginReward_Event and is handled by
		// OnTakeLoginReward.
		PublicHolder.Instance.GlobalData.client.TakeLoginReward(PublicHolder.Instance.GlobalData.myId,true);
	}

	/// <summary>
	/// Reads the first reply row: column 0 is the status, where "0" means success, column 1 the
	/// reward type, column 2 the amount, and column 3 the weapon balance. A failed call or a
	/// non-zero status destroys the panel, which also runs OnDestroy.
	/// </summary>
	void OnTakeLoginReward(bool isSuccess, Table tab){
		CSBtnManager.singleBtnManager.isBtnNotWork = false;

		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		PublicHolder.Instance.NetworkCallback.Callback_TakeLoginReward_Event -= this.OnTakeLoginReward;
		
		if(isSuccess == false || tab == null){
			Destroy(gameObject);
			return;
		}

		if( tab.Value[0][0] != "0"){
			Destroy(gameObject);
			return;
		}

		//Set the reward count and type for the Coin/Jade
		int type = 0;
		// An unparsable type falls back to Coin and an unparsable amount to 0, so the crediting
		// below still runs.
		if(!int.TryParse( tab.Value[0][1], out type ))
		{
			type = (int)TreasureName.Coin;
		}
		int amount = 0;
		if(!int.TryParse(tab.Value[0][2],out amount) )
		{
			amount = 0;
		}

		PublicHolder.Instance.GlobalData.Logger(" type is " + (TreasureName)type + " amount is " + amount);

		// The analytics event name carries the day number as the tag plus one, for example
		// "gameplay.daily_login.day_3" for a tag of 2.
		if(type == (int)TreasureName.Coin){
			PublicHolder.Instance.GlobalData.Bank.AddCoin(amount,"0");
			
			Dictionary<string, string> eParameters = new Dictionary<string, string>()
			{
				{ "event", "gameplay" },
				{ "event_type", "daily_login" },
				{ "event_subtype", "day_" + (PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag + 1).ToString()},
				{ "sc1_change", amount + string.Empty }
			};
			SwrveComponent.Instance.SDK.NamedEvent ("gameplay.daily_login."+"day_" + (PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag + 1).ToString(),eParameters);
		}else if( type == (int)TreasureName.Jade){
			PublicHolder.Instance.GlobalData.Bank.AddJade(amount,"9");
			
			Dictionary<string, string> eParameters = new Dictionary<string, string>()
			{
				{ "event", "gameplay" },
				{ "event_type", "daily_login" },
				{ "event_subtype", "day_" + (PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag + 1).ToString()},
				{ "hc1_change", amount + string.Empty }
			};
			SwrveComponent.Instance.SDK.NamedEvent ("gameplay.daily_login."+"day_" + (PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag + 1).ToString(),eParameters);
		}else if(type > 500 && type < 1000 ){
			uint balance = 0;
			if(!uint.TryParse(tab.Value[0][3],out balance))
				balance = 0;

			BanUIController.Instance.AddWeapon(balance,type,1);

			amount = 1;

			//'string1=0;string2=itemType;string3=uint balance'
			string weaponName = string.Empty + type;
			IDToEnglishDatabase.database.TryGetValue (type, out weaponName);

			Dictionary<string, string> eParameters = new Dictionary<string, string>()
			{
				{ "event", "gameplay" },
				{ "event_type", "daily_login" },
				{ "event_subtype", "day_" + (PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag + 1).ToString()},
				{ "item_gained", weaponName },
				{ "item_gained_qty", amount + string.Empty }
			};
			SwrveComponent.Instance.SDK.NamedEvent ("gameplay.daily_login."+"day_" + (PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag + 1).ToString(),eParameters);
		}else{
			// All other types go to the treasure store; Star reports its amount as sc2_change
			// instead of as item fields.
			PublicHolder.Instance.GlobalData.Treasure.AddTreasure( (TreasureName)type,amount);

			PublicHolder.Instance.GlobalData.Logger(" on take login reward");

			string itemName = string.Empty + type;
			IDToEnglishDatabase.database.TryGetValue (type, out itemName);

			Dictionary<string, string> eParameters = new Dictionary<string, string>()
			{
				{ "event", "gameplay" },
				{ "event_type", "daily_login" },
				{ "event_subtype", "day_" + (PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag + 1).ToString()},
			};
			if(type == (int)TreasureName.Star){
				eParameters.Add("sc2_change", amount + string.Empty);
			}else{
				eParameters.Add("item_gained", itemName);
				eParameters.Add("item_gained_qty", amount + string.Empty);
			}
			SwrveComponent.Instance.SDK.NamedEvent ("gameplay.daily_login."+"day_" + (PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag + 1).ToString(),eParameters);
		}

		//Change the dily reward contianer's state.
		rewardChecks[(int)PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag].gameObject.SetActive( true );

		// The tag is not advanced here, so it still points at the day that was just claimed, and
		// that slot switches to the claimed text.
		rewardStates[(int)PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag].text = strings[0].LocalizedValue;
		
		//Reset the reward confirmation po-up's state and content.
		rewardConfirmationContainer.gameObject.SetActive( true );

		// The confirmation item uses the same sprite name as the day slots, the type number as a
		// string.
		rewardContainerItem.SetSprite(((int)type).ToString());
		rewardCount.text =  "x" + amount;
		
	}

	/// <summary>
	/// Closes the panel and removes the back event only if it is still registered.
	/// </summary>
	public void ClickConfirmGetReward(){
		if(backEventAdded){
			AndroidBackButtonHandler.Instance.RemoveLastEvent();
			backEventAdded = false;
		}
		
		Destroy(gameObject);
	}

	#endregion Reward

	/// <summary>
	/// Detaching both handlers stops network replies from reaching a destroyed object. Every close
	/// path ends here, so buttons are always re-enabled and a loading popup is opened, chosen by
	/// IsNewSystemLoading.
	/// </summary>
	void OnDestroy(){
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickGet7DaysReward;
		PublicHolder.Instance.NetworkCallback.Callback_TakeLoginReward_Event -= this.OnTakeLoginReward;

		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		if(PublicHolder.Instance.GlobalData.IsNewSystemLoading){

			CSNinja.singleNinja.NewLoadingPopUp();
		}else{
			CSNinja.singleNinja.ShowLoadingPopUp();
		}
	}
}
