/*
 * Runs the Baifa god-skill flight and the time-limited gift flow for the player's ninja.
 * WaitBaifaGodSkillEnd starts the flight pose and effects, BaifaGodSkillKillEnemy clears enemies
 * and the passing friend near the ninja, and ResetBaifaGodSkill clears every phase flag and tears
 * the effects down again. The gift flow is a callback chain: ClickTimeLimitGift checks its guards,
 * ShowTimeGift waits for the network if the heartbeat fails, OnShowTimeGift requests the shop
 * package, and OnInitialTimerGift parses the returned rows and then calls ShowTimeGiftBtn.
 */
using UnityEngine;



using System;


using SmoothMoves;



public partial class CSNinja : MonoBehaviour {

	/// <summary>
	/// Enters the god-skill phase at a fixed speed of 20. Baifa gets the flying animation and wing
	/// effects, and every other ninja gets the "wukong" animation; ShowFloat runs in both cases.
	/// </summary>
	public void WaitBaifaGodSkillEnd(){
		isBeforeBaifaGodSkill = true;
		isBaifaGodSkillAcc = true;
		speed = 20;
		if(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa){
			NinjaAnim.GetComponent<Animation>().Play("white-fly");
			// The wing is parented to the "body" bone so it follows the flying animation;
			// ResetBaifaGodSkill moves it back under the camera's parent.
			NinjaWing.transform.parent = NinjaAnim.GetBoneTransform("body");
			NinjaWing.transform.localPosition = new Vector3(-3, 6, -1);
			NinjaWing.gameObject.SetActive(true);
			NinjaWing.transform.localScale = Vector3.one * 2;
			NinjaWing.transform.localEulerAngles = Vector3.zero;
			NinjaWing.GetComponent<Animation>().Play("Take off");
			
			// A burst left from an earlier call is destroyed before a new one is made, so only one
			// exists at a time.
			if(TheFeatherBrust != null){
				GameObject.Destroy(TheFeatherBrust);
			}
			TheFeatherBrust = (GameObject)GameObject.Instantiate(ObjFeatherBrust);
			TheFeatherBrust.transform.parent = myTrans;
			TheFeatherBrust.transform.localPosition = new Vector3(-3, 0, 0);
			// The burst is a child of the ninja and removes itself after 2 seconds.
			GameObject.Destroy(TheFeatherBrust, 2);
		}
		else{
			NinjaAnim.GetComponent<Animation>().Play("wukong");
		}
		ShowFloat();

		// The line particle system is created the first time it is needed and reused on later
		// calls.
		if(ParLine == null){
			GameObject go = (GameObject)GameObject.Instantiate(ObjParLine);
			ParLine = go.GetComponent<ParticleSystem>();
		}
	}
	
	
	/// <summary>
	/// Clears every god-skill phase flag so the next activation starts from scratch.
	/// </summary>
	public void ResetBaifaGodSkill(){
		isBaifaGodSkill = false;
		isEnterBaifaGodSkill = false;
		isWaitBaifaGodSkill = false;
		isBeforeBaifaGodSkill = false;
		isinBaifaGodSkill = false;
		isEndBaifaGodSkill = false;
		isAfterBaifaGodSkill = false;
		isBaifaGodSkillAcc = false;
		isBaifaGodSkillAccBack = false;
		isBaifaGodSkillAccEnd = false;
		isBaifaGodWeaponTrigger = false;
		
		if(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa){
			NinjaWing.gameObject.SetActive(false);
			// Moving the wing off the body bone stops it following the animation while it is
			// hidden.
			NinjaWing.transform.parent = Camera.main.transform.parent;
			NinjaWing.transform.localEulerAngles = Vector3.zero;
			
			if(TheFeatherBrust != null){
				GameObject.Destroy(TheFeatherBrust);
			}
			if(TheFeatherFly != null){
				GameObject.Destroy(TheFeatherFly);
			}
			if(TheFeatherEnd != null){
				GameObject.Destroy(TheFeatherEnd);
			}
		}
		else{
			// Non-Baifa ninjas only had the float shown, so only HideFloat is needed to undo
			// WaitBaifaGodSkillEnd for them.
			HideFloat();
		}
		
	}
	
	
	public void BaifaGodSkillKillEnemy(){
		// Lists are walked from the end, so indices still to be visited stay valid if a
		// DestroySelf handler removes its own entry.
		for(int i = PublicHolder.Instance.GlobalData.AllSmallEnemys.Count-1; i >= 0; i--){
			if(PublicHolder.Instance.GlobalData.AllSmallEnemys[i] != null && PublicHolder.Instance.GlobalData.AllSmallEnemys[i].activeSelf){
				// Everything behind the ninja and up to 50 units ahead is hit. With the ninja at x
				// 100, an enemy at 149 is destroyed and one at 150 is spared.
				if(PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position.x < myTrans.position.x + 50){
					// Small enemies pass false and regular enemies pass true as the last argument.
					EnemyTurnToEnergy(PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position, 3, false);
					PublicHolder.Instance.GlobalData.AllSmallEnemys[i].SendMessage("DestroySelf");
				}
			}
		}
		for(int i = PublicHolder.Instance.GlobalData.AllEnemys.Count-1; i >= 0; i--){
			if(PublicHolder.Instance.GlobalData.AllEnemys[i] != null && PublicHolder.Instance.GlobalData.AllEnemys[i].activeSelf){
				if(PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position.x < myTrans.position.x + 50){
					EnemyTurnToEnergy(PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position, 3, true);
					PublicHolder.Instance.GlobalData.AllEnemys[i].SendMessage("DestroySelf");
				}
			}
		}
		if(TrFriendNinja.GetComponent<CSNinjaCustomer>().isShowOnScreen){
			// The friend ninja is cleared by the same 50-unit rule, and only while it is on screen
			// and active.
			if(TrFriendNinja.position.x < myTrans.position.x + 50 && TrFriendNinja.gameObject.activeSelf){		// < ninja.x + 50
				// CustomerExp runs 0.08 s later, after DismissOnScreen has already started the die
				// animation.
				Invoke("CustomerExp", 0.08f);
				TrFriendNinja.gameObject.SendMessage("DismissOnScreen");

				// add coin
				GameObject go = (GameObject)GameObject.Instantiate(ObjFriendCoin, TrFriendNinja.transform.position + new Vector3(0, 0, -30), Quaternion.identity);
				// The coin spawns 30 units nearer on z than the friend and is parented to the
				// camera, so it moves with the view.
				go.transform.parent = Camera.main.transform;
			}
		}
	}
	
	
	
	
	
	
	
	
	/// <summary>
	/// Plain holder for a ninja's run distance, ninja, level, sword and sword level. The
	/// constructor's index arguments are stored in the ID fields.
	/// </summary>
	public class ContinueNinjaInfo{
		public uint Distance;
		public byte NinjaID;
		public byte NInjaLv;
		public uint NinjaSword;
		public byte NinjaSwordLv;
		
		public ContinueNinjaInfo(uint _distance, byte _ninjaIndex, byte _ninjaLv, uint _swordIndex, byte _swordLv){
			this.Distance = _distance;
			this.NinjaID = _ninjaIndex;
			this.NInjaLv = _ninjaLv;
			this.NinjaSword = _swordIndex;
			this.NinjaSwordLv = _swordLv;
		}
	}
	
	
	/// <summary>
	/// Only SteveAoki and Baifa count as having a god skill.
	/// </summary>
	private bool HasGodSkill(){
		return (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.SteveAoki || PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa);
	}
	/// <summary>
	/// Only SteveAoki and monkey count as having the float skill.
	/// </summary>
	private bool HasFloatSkill(){
		return (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.SteveAoki || PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey);
	}
	private bool IsAokiGodSkill(){
		// True only for SteveAoki wearing skin 1 with that skin's skill level index at 3 or more.
		return ((int) PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= 3 && PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.SteveAoki && PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex == 1);
	}
	
	/// <summary>
	/// Entry point of the gift chain. It does nothing while the gift box is off or while
	/// isSyncTimeGift is false.
	/// </summary>
	public void ClickTimeLimitGift(){
		if(!PublicHolder.Instance.GlobalData.isShowGiftBox){
			return;
		}
		if(!isSyncTimeGift){
			return;
		}
		// Clearing the flag makes repeat clicks return early until something sets it again.
		isSyncTimeGift = false;
		
		// The gift container is created on first use, so the parser in OnInitialTimerGift always
		// has one to clear and fill.
		if(PublicHolder.Instance.GlobalData.AllTimerGift == null){
			// Initialize
			PublicHolder.Instance.GlobalData.AllTimerGift = new CSTimerLimitGift_Data();
			ShowTimeGift();
		}
		else{
			// display
			ShowTimeGift();
		}
	}
	
	private void ShowTimeGift(){
		// When the heartbeat fails, the request waits for a network status change instead of being
		// sent now.
		if(!PublicHolder.Instance.GlobalData.client.HeartBeat()){
			// Removing the handler before adding it keeps it subscribed once, even if ShowTimeGift
			// runs again before the status changes.
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnShowTimeGift;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnShowTimeGift;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
			
		}
		else{
			// When the heartbeat succeeds, the status callback is called directly as a success.
			OnShowTimeGift((true));
		}
	}
	
	/// <summary>
	/// Runs once per wait: it unsubscribes itself and hides the wait circle. On failure the chain
	/// stops here.
	/// </summary>
	private void OnShowTimeGift(bool isSuccess){
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnShowTimeGift;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if(isSuccess){
			// Same remove-then-add pattern as above, so the shop reply is handled once.
			PublicHolder.Instance.NetworkCallback.Callback_GetShopPackage_Event -= OnInitialTimerGift;
			PublicHolder.Instance.NetworkCallback.Callback_GetShopPackage_Event += OnInitialTimerGift;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.GetShopPackage(PublicHolder.Instance.GlobalData.myId, true);
		}
	}
	
	/// <summary>
	/// Parses the shop package into timer gifts. The handler unsubscribes first, so a later reply
	/// needs a new request.
	/// </summary>
	private void OnInitialTimerGift(bool _isSuccess, DataFormat.Table _tab){
		PublicHolder.Instance.NetworkCallback.Callback_GetShopPackage_Event -= OnInitialTimerGift;
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if(_isSuccess && _tab != null && _tab.Value != null){
			// The old gifts are cleared only after a valid reply arrives, so a failed request
			// keeps them.
			PublicHolder.Instance.GlobalData.AllTimerGift.ClearGiftData();
			
			for(int i = 0; i < _tab.Value.Count; i++){
				
				// product id
				int gift_id;
				// Rows with an unreadable id are skipped. The other columns become 0 if they can't
				// be parsed, and every row needs at least 15 columns (a gift it adds, 24).
				if(!int.TryParse( _tab.Value[i][0], out gift_id )){
					continue;
				}
				
				// sp_price
				int gift_sp_price;
				int.TryParse( _tab.Value[i][1], out gift_sp_price);
				
				// sp_incentive_duration
				int gift_ExpirDay;
				int.TryParse( _tab.Value[i][2], out gift_ExpirDay);
				
				// gp_price
				int gp_price;
				int.TryParse( _tab.Value[i][3], out gp_price);
				
				// coin_type
				int coin_type;
				int.TryParse( _tab.Value[i][4], out coin_type);
				
				// coin_amount
				int coin_amount;
				int.TryParse( _tab.Value[i][5], out coin_amount);
				
				// product_name
				int product_name;
				int.TryParse( _tab.Value[i][6], out product_name);
				
				// props_id1
				int props_id1;
				int.TryParse( _tab.Value[i][7], out props_id1);
				
				// props_num1
				int props_num1;
				int.TryParse( _tab.Value[i][8], out props_num1);
				
				// props_id2
				int props_id2;
				int.TryParse( _tab.Value[i][9], out props_id2);
				
				// props_num2
				int props_num2;
				int.TryParse( _tab.Value[i][10], out props_num2);
				
				// props_id3
				int props_id3;
				int.TryParse( _tab.Value[i][11], out props_id3);
				
				// props_num3
				int props_num3;
				int.TryParse( _tab.Value[i][12], out props_num3);
	
				// people_sword_id
				int people_sword_id;
				int.TryParse( _tab.Value[i][13], out people_sword_id);
				
				// people_sword_num
				int people_sword_num;
				int.TryParse( _tab.Value[i][14], out people_sword_num);
				
				// add to gift_data
				if(gift_ExpirDay > 0){
					// A row is added only if it has a positive expiry and at least one prop or
					// sword pair with both id and count above 0. For example, expiry 3 with
					// props_id1 5 and num 0 but sword 2 and num 1 is added.
					if( (props_id1 > 0 && props_num1 > 0) || (props_id2 > 0 && props_num2 > 0) || (props_id3 > 0 && props_num3 > 0) || (people_sword_id > 0 && people_sword_num > 0) ){
						PublicHolder.Instance.GlobalData.AllTimerGift.Add_TimerGift(gift_id, gift_sp_price, gift_ExpirDay, gp_price, coin_type, coin_amount, product_name, 
							props_id1, props_num1, props_id2, props_num2, props_id3, props_num3, people_sword_id, people_sword_num);
						// columns 15-23: the offer the gift button and its window show
						PublicHolder.Instance.GlobalData.LimitGift.ResetLimitGift(_tab.Value[i][15], _tab.Value[i][16], _tab.Value[i][17], _tab.Value[i][18],
							_tab.Value[i][19], _tab.Value[i][20], _tab.Value[i][21], _tab.Value[i][22], _tab.Value[i][23]);
					}
				}
			}
			
			ShowTimeGiftBtn();
		}
		else{
			PublicHolder.Instance.GlobalData.Logger(" something wrong when require time limit gift ");
		}
	}

	
	private void ShowTimeGiftBtn(){
		// The button is rebuilt when the gift box is off, or when the latest gift end time is
		// still in the future.
		if(!PublicHolder.Instance.GlobalData.isShowGiftBox || (PublicHolder.Instance.GlobalData.AllTimerGift != null && PublicHolder.Instance.GlobalData.AllTimerGift.GetEndTimeGiftTime() > DateTime.Now)){
			
			if(theObjLimitBtn != null){
				GameObject.Destroy(theObjLimitBtn);
			}
			
			// Any earlier button is destroyed first, so only one copy is on screen.
			theObjLimitBtn = (GameObject)GameObject.Instantiate( ObjLimitBtn);
		}
	}
	
}
