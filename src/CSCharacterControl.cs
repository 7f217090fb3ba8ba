/*
 * Runs the ninja menu: a scroll list of ninja indices, a panel for the ninja under focus, and
 * buttons to unlock, level up, choose or re-weapon that ninja. Every panel value comes from the
 * shared GlobalData.ninjaHandler, which has to be pointed at a ninja with HandleNinja before its
 * properties are read, so the methods here call it first. Each accepted change is appended to a
 * FIFO queue. SyncNinjaInfoFromServer then sends the entries one at a time, waiting for the
 * server's answer to each before sending the next, and finally reads the bank and runs a
 * completion callback. Closing the menu syncs first whenever the queue is not empty.
 */
using System;
using System.Collections.Generic;
using DataFormat;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ninja menu. Unlocking, levelling and choosing a ninja take effect and are paid for at once on
/// this device; the requests for them wait in a queue and are sent by SyncNinjaInfoFromServer,
/// which runs on close and before any store opens.
/// </summary>
public class CSCharacterControl : MonoBehaviour {
	public CharacterList characterList;
	public DynamicImage ninjaName;
	public Text ninjaLevel;
	public DynamicImage weaponImage;
	public GameObject lockedContainer;
	public Text unlockCost;
	public GameObject levelUpButton;
	public Transform changeWeaponButton;
	public Text levelUpCoin;
	public Text levelUpJade;
	public GameObject selectedMark;
	public GameObject characterDetailPrefab;
	public GameObject characterWeaponPrefab;
	public GameObject unlockArchimedesPrefab;
	public JadeBuyDialog jbd;

	/// <summary>
	/// Each kind maps to one client request and one answer event in SendNextOperation.
	/// </summary>
	private enum NinjaOperation { Unlock, LevelUp, Select }

	private NinjaName currentNinja;
	private GameObject theWeapon;
	/// <summary>
	/// Requests kept in the order they were made; the head stays queued until its answer arrives.
	/// </summary>
	private Queue<KeyValuePair<NinjaOperation, NinjaName>> pendingOperations = new Queue<KeyValuePair<NinjaOperation, NinjaName>>();
	/// <summary>
	/// Callback for the sync in progress; it is cleared before being called.
	/// </summary>
	private Action onSyncDone;

	public void ShowSelf() {
		// Puts close on the back-button stack; CloseCharacter pops it again.
		AndroidBackButtonHandler.Instance.AddEvent(ClickCloseCharacter);
		List<int> datas = new List<int>();
		for(int i = 0; i < PublicHolder.Instance.GlobalData.NinjaKind; i++)
			datas.Add(i);
		// Removing the handler before adding it means that calling ShowSelf again cannot attach it
		// twice.
		characterList.onDragEnd -= OnCharacterListDragEnd;
		characterList.onDragEnd += OnCharacterListDragEnd;
		characterList.Initialize(datas);
		currentNinja = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
		// The list data is 0..NinjaKind-1, so a ninja's enum value is also its list index.
		characterList.ScrollToIndex((int)currentNinja);
		UpdateNinjaLvView(currentNinja);
		if(PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
			CSNinja.singleNinja.ShowNewWeaponGuide(changeWeaponButton, 1);
	}

	private void OnCharacterListDragEnd() {
		currentNinja = (NinjaName)characterList.SelectedIndex;
		UpdateNinjaLvView(currentNinja);
	}

	public void UpdateNinjaLvView(NinjaName ninja) {
		CSGlobalData.NinjaHandler handler = PublicHolder.Instance.GlobalData.ninjaHandler;
		handler.HandleNinja(ninja);
		ninjaName.SetSprite(handler.Suffix);
		ninjaLevel.text = "Lv " + handler.NinjaLevel;
		if(handler.Weapon != null)
			weaponImage.SetSprite(handler.Weapon.weaponPictureID);
		lockedContainer.SetActive(handler.IsLocked);
		unlockCost.text = handler.UnlockCost.ToString();
		// Shown only for an unlocked ninja below max level, and the cost texts are written only
		// while it is shown.
		levelUpButton.SetActive(!handler.IsLocked && !handler.IsMaxLevel);
		if(levelUpButton.activeSelf) {
			levelUpCoin.text = handler.NextLevelCost.Coin.ToString();
			levelUpJade.text = handler.NextLevelCost.Jade.ToString();
		}
		selectedMark.SetActive(ninja == PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
	}

	// The weapon swap itself was stored by CSCharacterWeapon; only the views change here.
	public void UpdateSwordInfo(int oldOwner, ulong oldInstID, int newOwner, ulong newInstID) {
		characterList.UpdateAll();
		UpdateNinjaLvView(currentNinja);
	}

	public void ClickUnlockNinja() {
		CSGlobalData.NinjaHandler handler = PublicHolder.Instance.GlobalData.ninjaHandler;
		handler.HandleNinja(currentNinja);
		if(!handler.IsLocked)
			return;
		// For ByCoin and ByJade, UnlockNinja spending the money decides the outcome; false opens
		// the shop for the currency that was short.
		switch(handler.TypeOfUnlock) {
		case UnlockType.ByCoin:
		case UnlockType.ByJade:
			if(handler.UnlockNinja()) {
				Unlocked(handler);
			} else if(handler.TypeOfUnlock == UnlockType.ByCoin) {
				CSBtnManager.singleBtnManager.ShowBuyCoin(1);
			} else {
				jbd.gameObject.SetActive(true);
			}
			break;
		case UnlockType.ByPiece:
			// Piece icon 0 is the mounts' (see MountUIController), 1 the ninjas'.
			CSBtnManager.singleBtnManager.ShowNotEnoughLv(handler.HavePiece + "/" + handler.UnlockCost, true, 1, false);
			break;
		// Nothing is unlocked here; the unlock arrives later through OnYixinAuthBack.
		case UnlockType.ByOther:
			Instantiate(unlockArchimedesPrefab);
			break;
		}
	}

	// Answer of the account activation that unlocks a ByOther ninja.
	public void OnYixinAuthBack(bool isSuccess) {
		if(!isSuccess)
			return;
		CSGlobalData.NinjaHandler handler = PublicHolder.Instance.GlobalData.ninjaHandler;
		handler.HandleNinja(currentNinja);
		// Checking again means that a repeated or late answer does not unlock twice, and only a
		// locked ByOther ninja under focus is unlocked.
		if(handler.IsLocked && handler.TypeOfUnlock == UnlockType.ByOther)
			Unlocked(handler);
	}

	private void Unlocked(CSGlobalData.NinjaHandler handler) {
		handler.RealUnlockNinja();
		pendingOperations.Enqueue(new KeyValuePair<NinjaOperation, NinjaName>(NinjaOperation.Unlock, currentNinja));
		UpdateNinjaLvView(currentNinja);
	}

	public void ClickLevelUp() {
		CSGlobalData.NinjaHandler handler = PublicHolder.Instance.GlobalData.ninjaHandler;
		handler.HandleNinja(currentNinja);
		if(handler.IsLocked || handler.IsMaxLevel)
			return;
		if(handler.UpgradeNinja()) {
			pendingOperations.Enqueue(new KeyValuePair<NinjaOperation, NinjaName>(NinjaOperation.LevelUp, currentNinja));
			UpdateNinjaLvView(currentNinja);
		} else {
			// Passes 1 when coins are short and 0 otherwise; for example, a cost of 500 coins with
			// 300 in the bank gives 1.
			CSBtnManager.singleBtnManager.ShowBuyCoin(PublicHolder.Instance.GlobalData.Bank.Coins < handler.NextLevelCost.Coin ? 1 : 0);
		}
	}

	public void ClickChooseNinja() {
		PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(currentNinja);
		if(PublicHolder.Instance.GlobalData.ninjaHandler.IsLocked)
			return;
		PublicHolder.Instance.GlobalData.ninjaInUse.ChangeNinja(currentNinja);
		CSNinja.singleNinja.ChangeNinjaOutLook((int)currentNinja, true, PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex, false);
		// Queued after the local change and the new look, so the server learns of the choice at
		// the next sync.
		pendingOperations.Enqueue(new KeyValuePair<NinjaOperation, NinjaName>(NinjaOperation.Select, currentNinja));
		UpdateNinjaLvView(currentNinja);
	}

	public void ClickShowDetail() {
		CSGlobalData.NinjaHandler handler = PublicHolder.Instance.GlobalData.ninjaHandler;
		handler.HandleNinja(currentNinja);
		GameObject detail = Instantiate(characterDetailPrefab);
		detail.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas, false);
		detail.GetComponent<CSCharacterDetail>().ShowNinjaDetails((int)currentNinja, handler.SkinIndex, handler.GetSkillDescribeOnMenu(handler.SkinIndex, false, true));
	}

	public void ClickChangeWeapon() {
		// Created on the first click, reused on later clicks, and destroyed by CloseCharacter.
		if(theWeapon == null) {
			theWeapon = Instantiate(characterWeaponPrefab);
			theWeapon.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas, false);
		}
		theWeapon.GetComponent<CSCharacterWeapon>().ShowWeaponList(currentNinja);
	}

	public void ShowNewWeaponInfo(BanWeapon weapon) {
		// Has no effect until the weapon panel has been opened.
		if(theWeapon == null)
			return;
		theWeapon.GetComponent<CSCharacterWeapon>().ShowWeaponInfo(weapon);
		if(PublicHolder.Instance.GlobalData.isNewWeaponGuide && PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2)
			CSNinja.singleNinja.ShowNewWeaponGuide(theWeapon.GetComponent<CSCharacterWeapon>().equipButton, 3);
	}

	public bool IsNinjaOperated() {
		return pendingOperations.Count > 0;
	}

	// Sends the queued requests one by one, then reads the bank back and calls onDone.
	public void SyncNinjaInfoFromServer(bool isShowWait, Action onDone) {
		onSyncDone = onDone;
		CSCallBackEvent.singleCallBack.isShowWaitCircle = isShowWait;
		// Without a heartbeat nothing is sent yet: EnableServer(false) is called and sending
		// starts on the next NetStatusChangedEvent.
		if(!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncConnected;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnSyncConnected;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		} else {
			SendNextOperation();
		}
	}

	/// <summary>
	/// Handles only one event, since it unsubscribes at once. On failure only the wait circle goes
	/// away: the queue and onSyncDone are kept, so the menu stays open and the requests wait for
	/// the next sync.
	/// </summary>
	private void OnSyncConnected(bool isSuccess) {
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncConnected;
		if(isSuccess) {
			SendNextOperation();
		} else {
			CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		}
	}

	private void SendNextOperation() {
		CSGlobalData global = PublicHolder.Instance.GlobalData;
		CSNetWorkCallBack callback = PublicHolder.Instance.NetworkCallback;
		if(pendingOperations.Count == 0) {
			CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
			global.SyncBankInfoFromServer();
			// Cleared before the call, so a callback that starts another sync keeps the new
			// callback it sets.
			Action done = onSyncDone;
			onSyncDone = null;
			if(done != null)
				done();
			return;
		}
		// Peek, not Dequeue: the request stays at the head until OnOperationAnswer removes it.
		KeyValuePair<NinjaOperation, NinjaName> operation = pendingOperations.Peek();
		switch(operation.Key) {
		case NinjaOperation.Unlock:
			// Removing before adding keeps exactly one subscription, even after a retry.
			callback.Callback_UnlockNinja_Event -= OnOperationAnswer;
			callback.Callback_UnlockNinja_Event += OnOperationAnswer;
			global.client.UnlockNinja(global.myId, (byte)operation.Value, true);
			break;
		case NinjaOperation.LevelUp:
			callback.Callback_OperateNinja_Event -= OnOperationAnswer;
			callback.Callback_OperateNinja_Event += OnOperationAnswer;
			global.client.OperateNinja(global.myId, (byte)operation.Value, true);
			break;
		case NinjaOperation.Select:
			callback.Callback_SelectNinja_Event -= OnOperationAnswer;
			callback.Callback_SelectNinja_Event += OnOperationAnswer;
			global.client.SelectNinja(global.myId, (byte)operation.Value, true);
			break;
		}
	}

	// A refused request is dropped; the bank read at the end sets the money right again.
	private void OnOperationAnswer(bool isSuccess, Table tab) {
		CSNetWorkCallBack callback = PublicHolder.Instance.NetworkCallback;
		// Only one of the three events was subscribed, and this handler does not know which one
		// answered, so it leaves all three.
		callback.Callback_UnlockNinja_Event -= OnOperationAnswer;
		callback.Callback_OperateNinja_Event -= OnOperationAnswer;
		callback.Callback_SelectNinja_Event -= OnOperationAnswer;
		if(!isSuccess)
			PublicHolder.Instance.GlobalData.Logger(" ninja operation failed " + pendingOperations.Peek().Key, true);
		// The head is removed whether the answer succeeded or failed, so one refused request does
		// not block the ones behind it.
		pendingOperations.Dequeue();
		SendNextOperation();
	}

	public void ClickCloseCharacter() {
		if(IsNinjaOperated()) {
			// The close runs as the sync's completion, after every queued request has been
			// answered.
			SyncNinjaInfoFromServer(true, CloseCharacter);
		} else {
			CloseCharacter();
		}
	}

	private void CloseCharacter() {
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		if(theWeapon != null)
			Destroy(theWeapon);
		CSBtnManager.singleBtnManager.ChangeAllMenuItemsState(true);
		CSBtnManager.singleBtnManager.ShowMenu1(false);
		CSNinja.singleNinja.PlayAtMenuAnim();
		CSNinja.singleNinja.UpdateMenu1View();
		Destroy(gameObject);
	}

	void OnDestroy() {
		// Skips cleanup when the shared holder is already gone during teardown; otherwise it drops
		// every subscription so no answer reaches a destroyed menu.
		if(PublicHolder.Instance == null || PublicHolder.Instance.NetworkCallback == null)
			return;
		CSNetWorkCallBack callback = PublicHolder.Instance.NetworkCallback;
		callback.NetStatusChangedEvent -= OnSyncConnected;
		callback.Callback_UnlockNinja_Event -= OnOperationAnswer;
		callback.Callback_OperateNinja_Event -= OnOperationAnswer;
		callback.Callback_SelectNinja_Event -= OnOperationAnswer;
	}
}
