/*
 * Runs the mount screen, where the player browses dragons, unlocks them, levels them up, picks one
 * to ride and feeds them. Show is the entry point: it builds the lock and selected lists, fills
 * the scrolling MountList, loads the two lookup tables and then shows the opening mount.
 * ShowDragon is the hub: it points the shared dragonHandler at one mount, places its model and
 * refreshes the panels. Server actions share one pattern: a HeartBeat check, an optional reconnect
 * through NetStatusChangedEvent, then a request whose reply handler first removes itself from its
 * event. Many methods re-point dragonHandler, so the order of calls decides which mount later
 * reads see.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MobileClient;

public class MountUIController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake only while it is still null, so the first instance to wake keeps it; nothing in
	/// this class clears it again.
	/// </summary>
	public static MountUIController SceneInstance;
	
	[Header("General")]
	public uGUISpriteLibrary mainItemLibrary;
	/// <summary>
	/// Its sprite count sets how many entries InitMounts builds. Each sprite's ID is the list
	/// position as a string, so ShowDragon can fetch the name image for position 3 with the ID "3".
	/// </summary>
	public uGUISpriteLibrary dragonLibrary;

	/// <summary>
	/// Root object of the screen, switched on by Show and off again in OnClickDragonBackToShop.
	/// </summary>
	public GameObject activeContainer;
	/// <summary>
	/// ResetDragonPosAndRot reparents the shown dragon model under this transform before applying
	/// its per-mount pose.
	/// </summary>
	public GameObject dragonParent;
	/// <summary>
	/// Scrolling list of mounts. Its SelectedIndex is a 0-based list position, and the code turns a
	/// position into a mount name by adding one.
	/// </summary>
	public MountList mountList;

	/// <summary>
	/// Lets Update poll the feed timer once ShowSelf has run. This class only ever sets it to true.
	/// </summary>
	private bool isShowingSelf;
	
	
	[Header("Dragon")]
	// Lock & Unlock
	public Image PS_DragonStateLocked;//Locked State sprite
	public Image PS_DragonStateUnlocked;//Unlocked state sprite
	public Transform TrDragonSelect;//The select button
	public Transform TrDragonLockByMoney; // Lock by lamb and milk
	public Transform TrDragonLockByPiece; // Lock by piece
	public Transform TrDragonLockBy7Days; // Lock by other
	public Transform TrDragonBuyBtn; // if show buy button
	public Text STDragonCurPiece; // the present piece
	public Image PS_DragonMoneyLogo; // Money icon
	public DynamicSpriteText ST_DragonCost;// Cost text
	public Transform TrDragonNewLogo;//The new logo

	// translate about dragon
	public Image PSDragonName;
	public Text STDragonDis;
	public Text STDragonDes;
	public Text STDragonSelectState;
	public Text STDragonSkill;

	// feed dragon state
	public Text STDragonFeed; // the desc about feed dragon
	public Transform TrDragonSelected; // flag shows selected state
	public Transform TrAllFeedStates; // all dragon states
	/// <summary>
	/// Feed panels by state index, as chosen in ShowFeedState: 0 not fed yet, 1 fed and waiting, 2
	/// reward ready, 3 no feeds left.
	/// </summary>
	public Transform[] TrFeedDragonState; // different states of dragon
	public Text STTimeLeft; // the time left to feed needed
	public Text STFeedNumLeft; // how many times left user can feed this dragon
	public GameObject ObjReward; // prefab of reward dialog

	[Header("Level Up")]
	public Text txFlyBonusValue;//飞行距离加成数值
	public Text txFlyBonusNextValue;//下一级飞行距离加成数值
	public Text txFeedBonusValue;//喂养进度加成数值
	public Text txFeedBonusNextValue;//下一级喂养进度加成数值

	/// <summary>
	/// Shown only when the mount on screen is unlocked and is the one the ninja is riding.
	/// </summary>
	public GameObject BtnBeastLvUp;

	/// <summary>
	/// Items 1 and 2 show the meat and milk cost for level-up. Item 3 shows the feather cost and is
	/// used only for Phenix.
	/// </summary>
	public GameObject levelupItem1;
	public GameObject levelupItem2;
	public GameObject levelupItem3;

	public Text txItem1Value;
	public Text txItem2Value;
	public Text txItem3Value;

	public Text fullLevelTips;
	public Text levelTips;
	public GameObject btnContent;
	public GameObject doLevelupBtn;
	public GameObject levelUpDisable;

	public Text txItem1CurValue;
	public Text txItem2CurValue;
	public Text txItem3CurValue;

	/// <summary>
	/// For each material, Mark1 is shown when the player has too little of it and Mark2 when there
	/// is enough.
	/// </summary>
	public GameObject goItem1FinishoMark1;
	public GameObject goItem1FinishoMark2;
	public GameObject goItem2FinishoMark1;
	public GameObject goItem2FinishoMark2;
	public GameObject goItem3FinishoMark1;
	public GameObject goItem3FinishoMark2;

	/// <summary>
	/// Popup that ClickBeastLevelUp spawns under altCanvas when the materials check fails.
	/// </summary>
	public GameObject notEnoughMaterialsPrefab;
	/// <summary>
	/// Effect spawned under the main camera after a successful unlock or level-up.
	/// </summary>
	public GameObject ObjUpEffect_Dragon;
	public Text STDragonLv;
	public Transform TrDragonLv;

	// private parameters
	[Header("Treasure")]
	public int iListPos;
	/// <summary>
	/// Runtime texture copy made by PutTextureOnDragon. It is destroyed when the screen closes or
	/// the next copy is made.
	/// </summary>
	private Texture2D thePic;
	/// <summary>
	/// Texture asset loaded from Resources. It is unloaded after copying and again when leaving the
	/// screen.
	/// </summary>
	private UnityEngine.Object picDragon;
	
	/// <summary>
	/// Has one flag per mount in list order and is rebuilt by CheckDragonLockState. InitMounts
	/// reads it by sprite index, so it needs at least as many entries as dragonLibrary has sprites.
	/// </summary>
	private List<bool> dragonsLockData = new List<bool>();
	/// <summary>
	/// Has the same order and length as dragonsLockData. It holds true only at the position of the
	/// mount the ninja is riding.
	/// </summary>
	private List<bool> dragonSelectedData = new List<bool>();
	
	// dragon table to get dragon add value information
	private DragonAdditionTable dragonAddTable;
	// level up table to get the materials needed
	private DragonUsedTable dragonUsedTable;

	/// <summary>
	/// List position of the mount last shown. Level-up sends this value to the server as the dragon
	/// type byte and uses it to match the reply.
	/// </summary>
	private int m_nBeastPos;
	/// <summary>
	/// The mount in use when the screen opened. ClickDragonBackToShop compares it with the current
	/// mount to decide whether a select request is needed.
	/// </summary>
	private byte preDragon;

	// new feed dragon stuffs
	private CSGlobalData.DragonProperty CurrentDraon = null;
	/// <summary>
	/// True only while ShowFeedOutlook is in state 1, fed and waiting. It turns on the timer
	/// polling in Update.
	/// </summary>
	private bool isFindingTreasure = false;
	
	/// <summary>
	/// Maps a reward type ID to an amount for the reward popup. It is cleared before each feed
	/// request and each collect reply.
	/// </summary>
	private Dictionary<int, int> DicReward = new Dictionary<int, int>();

	private void Awake()
	{
		// The first instance to wake becomes SceneInstance. Later instances leave it unchanged.
		if (SceneInstance == null)
			SceneInstance = this;
	}
	
	public void OnMountListDragEnd()
	{
		// Shows the mount the list settled on after a drag. ShowDragon also scrolls the list to
		// that position.
		if (mountList != null)
		{
			ShowDragon(mountList.SelectedIndex, true);
		}
	}
	
	public void Show()
	{
		// ClickDragonBackToShop is registered with the Android back handler. ClickDragonBackToShop
		// removes it again unless buttons are disabled.
		AndroidBackButtonHandler.Instance.AddEvent(ClickDragonBackToShop);
		if (activeContainer != null)
			activeContainer.SetActive(true);

		// Unless a ranking rules popup clone is present, adds the Default layer to the UI camera's
		// culling mask so the dragon models render in the UI, and hides the ninja's trail and
		// weapon. OnFakeDestroy clears that bit and shows them again.
		if (GameObject.Find("Container_RankingRules(Clone)") == null)
		{
			Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask |= 1 << LayerMask.NameToLayer("Default");
			CSNinja.singleNinja.TrailRender.gameObject.SetActive(false);
			CSNinja.singleNinja.PSWeapon.gameObject.SetActive(false);
		}
		
		// CheckDragonLockState has to run before InitMounts, because InitMounts reads the two
		// lists it rebuilds.
		CheckDragonLockState();
		InitMounts();
		// Both tables are fetched before FakeOnEnable, because ShowSelf reaches Do_UpdateData,
		// which reads dragonAddTable.
		TableManager tableMgr = SystemEnv.GetInstance().GetManager<TableManager>();
		if (tableMgr == null)
		{
			PublicHolder.Instance.GlobalData.Logger("tableMgr == null", true);
		}
		dragonAddTable = tableMgr.GetTable<DragonAdditionTable>();
		if (dragonAddTable == null)
		{
			PublicHolder.Instance.GlobalData.Logger("DragonAdditionTable == null", true);
		}
		dragonUsedTable = tableMgr.GetTable<DragonUsedTable>();
		if (dragonUsedTable == null)
		{
			PublicHolder.Instance.GlobalData.Logger("DragonUsedTable == null", true);
		}
		
		FakeOnEnable();
    }

	/// <summary>
	/// Builds one MountData per sprite in dragonLibrary with the ID set to the position string,
	/// e.g. "0", "1", together with that position's locked and selected flags. It then hands the
	/// set to mountList.
	/// </summary>
	private void InitMounts()
	{
		List<MountData> datas = new List<MountData>();
		for (int i = 0; i < dragonLibrary.sprites.Count; i++)
		{
			datas.Add(new MountData(i + string.Empty, dragonsLockData[i], dragonSelectedData[i]));
		}

		if (mountList != null)
		{
			// Hooks drag-end so that browsing the list calls ShowDragon for the settled position.
			mountList.onDragEnd += OnMountListDragEnd;
		}

		mountList.Initialize(datas);
	}

	// frame update always
	void Update ()
	{
		// check if dragon ready to give out reward
		if (PublicHolder.Instance.GlobalData.theGameState == GameState.SelectMenu && isShowingSelf)
		{
			// Polling runs only in the SelectMenu state, after ShowSelf, and while a fed mount is
			// waiting for its reward.
			if (isFindingTreasure)
			{
				// check data
				if (CurrentDraon != null)
				{
					// not every frame
					if (Time.frameCount % 30 == 0)
					{
						// Checked every 30th frame, about twice a second at 60 fps. An empty
						// time-left string means the wait is over, so ShowFeedState re-chooses the
						// panel, which normally becomes state 2 and ends the polling.
						string STTime = CurrentDraon.GetTimeLeft();
						// if actually reach to the time
						if (string.IsNullOrEmpty(STTime))
						{
							// we have got the reward, now just update data and ui
							ShowFeedState();
						}
						else
						{
							// just update time view
							STTimeLeft.text = STTime;
						}
					}
				}
				else
				{
					// With no mount record there is no timer to run, so polling stops.
					isFindingTreasure = false;
				}
			}
		}
	}

	/// <summary>
	/// Opens on iListPos with a forced refresh after recording the mount in use as preDragon.
	/// CheckDragonLockState then restores the handler to the riding mount, and the final
	/// HandleDragon(Nothing) leaves it pointing at no mount until something else re-points it.
	/// </summary>
	private void ShowSelf()
	{
		isShowingSelf = true;
		preDragon = (byte) PublicHolder.Instance.GlobalData.ninjaInUse.DragonName;
		ShowDragon(iListPos, true);
		CheckDragonLockState();

		// The "new" badge appears only while the saved key "DragonNewSatan" is still "0" and
		// DragonList[5] is locked. Viewing a fish-unlocked mount in ShowDragon sets the key to
		// "1".
		if (CSDataTool.Instance.GetString("DragonNewSatan", "0", true) == "0" && PublicHolder.Instance.GlobalData.DragonList[5].IsLocked)
		{
			TrDragonNewLogo.gameObject.SetActive(true);
		}
		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(DragonName.Nothing);
	}
	
	/// <summary>
	/// Each ClickDragonN button shows list position N-1 and passes true, so the refresh runs even
	/// when that mount is already in the handler.
	/// </summary>
	public void ClickDragon1()
	{
		ShowDragon(0, true);
	}

	public void ClickDragon2()
	{
		ShowDragon(1, true);
	}

	public void ClickDragon3()
	{
		ShowDragon(2, true);
	}

	public void ClickDragon4()
	{
		ShowDragon(3, true);
	}

	public void ClickDragon5()
	{
		ShowDragon(4, true);
	}

	private void TreasureToShowPos(int pos)
	{
		// Only stores the position. The next ShowSelf opens on it.
		iListPos = pos;
	}
	
	public void ClickChooseDragon()
	{
		// While the list is still animating, retries itself every 0.1 s through Invoke, so
		// SelectedIndex is read only once the list is idle.
		if (mountList.Working)
		{
			Invoke("ClickChooseDragon", 0.1f);
			return;
		}
		
		// The cast applies before the addition, so list position 2 gives mount name value 3,
		// matching the pos + 1 rule used elsewhere.
		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName) mountList.SelectedIndex + 1);
		ChangeDragon();
	}
	
	private void BlackATo0()
	{
		// Target of the iTween oncomplete in OnUnlockDragon. It is found by its name string, so
		// renaming it breaks that callback.
		CSNinja.singleNinja.theBlack.SetActive(false);
	}

	/// <summary>
	/// Tries to ride the mount in the handler. For a locked mount, CheckUnlockCondition decides the
	/// path: 0 starts an unlock request, -2, -3 and -5 open buy dialogs with arguments 1, 0 and 3,
	/// and -4 shows the piece count. Only -1 goes on to the riding steps below, as if the mount
	/// were already available. After riding, it refreshes the distance text and rebuilds the list
	/// half a second later.
	/// </summary>
	public void ChangeDragon()
	{
		if (PublicHolder.Instance.GlobalData.dragonHandler.IsLocked)
		{
			int returnCode = PublicHolder.Instance.GlobalData.dragonHandler.CheckUnlockCondition();
			string strContact;
			switch (returnCode)
			{
				case 0:
				{
					// before send the data, make sure we are connect to the server
					if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
					{
						// Removing the handler before adding it keeps repeated taps from
						// subscribing it twice. EnableServer(false) then reconnects, and the
						// status change arrives through OnChangeDragon.
						PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeDragon;
						PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnChangeDragon;

						CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
						PublicHolder.Instance.GlobalData.EnableServer(false);
					}
					else
					{
						OnChangeDragon(true);
					}
				}
					break;
				case -1:
					break;
				case -2:
					CSBtnManager.singleBtnManager.ShowBuyCoin(1);
					break;
				case -3:
					CSBtnManager.singleBtnManager.ShowBuyCoin(0);
					break;
				case -4:
				{
					uint temPiece = PublicHolder.Instance.GlobalData.dragonHandler.HavePiece;
					// Shows owned against required pieces, e.g. 3 held of 10 needed becomes
					// "3/10".
					strContact = temPiece.ToString() + "/" + PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString();
					CSBtnManager.singleBtnManager.ShowNotEnoughLv(strContact, true, 0, false);
				}
					break;
				case -5:
					CSBtnManager.singleBtnManager.ShowBuyCoin(3);
					break;
			}

			// Every code except -1 stops here. Code 0 continues asynchronously in OnUnlockDragon.
			if (returnCode != -1)
			{
				return;
			}
		}

		// Riding path: the ninja's index is stored 0-based (name minus one), the ninja is
		// switched, and ShowDragon re-renders with that index. DragonInuse then records the name.
		TrDragonSelected.gameObject.SetActive(true);

		CSNinja.singleNinja.iDragonIndex = (int) PublicHolder.Instance.GlobalData.dragonHandler.Name - 1;
		PublicHolder.Instance.GlobalData.ninjaInUse.ChangeDragon(PublicHolder.Instance.GlobalData.dragonHandler.Name);
		ShowDragon(CSNinja.singleNinja.iDragonIndex, true);
		PublicHolder.Instance.GlobalData.DragonInuse = PublicHolder.Instance.GlobalData.dragonHandler.Name;
		UpdateDragonView();
		StartCoroutine(UpdateDragons(0.5f));
	}

	private IEnumerator UpdateDragons(float waitTime)
	{
		// Waits 0.5 s, the same length as the scroll ShowDragon starts, before rebuilding the lock
		// lists and the mount list.
		yield return new WaitForSeconds(waitTime);
		CheckDragonLockState();
		InitMounts();
	}

	/// <summary>
	/// Network-status callback for the unlock flow. On success it records the purchase metric,
	/// listens for the unlock reply and sends UnlockDragon with the 0-based mount index (name minus
	/// one).
	/// </summary>
	private void OnChangeDragon(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeDragon;
		if (isSuccess)
		{
			SwrveGameMetricCalculator.Instance.CompletePurchase(PublicHolder.Instance.GlobalData.dragonHandler.Name.ToString());
			PublicHolder.Instance.NetworkCallback.Callback_UnlockDragon_Event -= OnUnlockDragon;
			PublicHolder.Instance.NetworkCallback.Callback_UnlockDragon_Event += OnUnlockDragon;

			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.UnlockDragon(PublicHolder.Instance.GlobalData.myId,
				(byte) (PublicHolder.Instance.GlobalData.dragonHandler.Name - 1), true);
		}
	}

	/// <summary>
	/// Reply row 0 holds [0] the result code, [1] the mount index, [2] that mount's data, and [3]
	/// and [4] the updated balances. A code of -1, an unparsable code, or a type outside 0 to 4
	/// returns before the final list rebuild.
	/// </summary>
	private void OnUnlockDragon(bool isSuccess, DataFormat.Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_UnlockDragon_Event -= OnUnlockDragon;
		if (isSuccess)
		{
			if (tab != null && tab.Value.Count > 0)
			{
				int code = -1;
				// An unparsable code is treated as -1 and ends the handler.
				if (!int.TryParse(tab.Value[0][0], out code))
				{
					code = -1;
				}

				if (code == -1)
				{
					return;
				}

				int type = 0;
				if (!int.TryParse(tab.Value[0][1], out type))
				{
					type = 0;
				}
				// The type is a list position, so type N refreshes DragonList[N + 1]. Types 1 and
				// 2 also reset the bank from columns 4 and 3 when the row has more than 4 fields.
				// Types 3 and 4 reset the Feather or Fish treasure count from column 3. Type 0
				// refreshes nothing but still reaches the code 0 steps.
				switch (type)
				{
					case 0:
						break;
					case 1:
					{
						PublicHolder.Instance.GlobalData.DragonList[2].Reset(tab.Value[0][2]);
						if (tab.FieldCount > 4)
						{
							PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][3], true);
						}
					}
						break;
					case 2:
					{
						PublicHolder.Instance.GlobalData.DragonList[3].Reset(tab.Value[0][2]);
						if (tab.FieldCount > 4)
						{
							PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][3], true); 
						}
					}
						break;
					case 3:
						PublicHolder.Instance.GlobalData.DragonList[4].Reset(tab.Value[0][2]);
						if (tab.FieldCount > 3)
						{
							PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Feather, tab.Value[0][3]);
						}
						break;
					case 4:
						PublicHolder.Instance.GlobalData.DragonList[5].Reset(tab.Value[0][2]);
						if (tab.FieldCount > 3)
						{
							PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Fish, tab.Value[0][3]);
						}
						break;
					default:
						return;
				}
				// now we have unlocked the dragon, and hide the pic and show corresponding effect
				PublicHolder.Instance.GlobalData.Logger(" unlock dragon " + code.ToString() + "tab is " + tab.ToString(), false);
				// Code 0 means the unlock went through. It shows a purchase hint for the payment
				// type, switches the ninja to the mount, fades out the black overlay, plays the
				// level-up effect and animation, and sends an unlock analytics event.
				if (code == 0)
				{
					CSNinja.singleNinja.isSyncTimeGift = true;
					
					if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByCoin)
					{
						CSBtnManager.singleBtnManager.InitPurchaseHint(1);
					}
					else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByJade)
					{
						CSBtnManager.singleBtnManager.InitPurchaseHint(0);
					}
					else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByFish)
					{
						CSBtnManager.singleBtnManager.InitPurchaseHint(2);
					}

					CSNinja.singleNinja.iDragonIndex = (int) PublicHolder.Instance.GlobalData.dragonHandler.Name - 1;
					PublicHolder.Instance.GlobalData.ninjaInUse.ChangeDragon(PublicHolder.Instance.GlobalData.dragonHandler.Name);
					// Fades the overlay alpha to 0 over 0.2 s, then calls BlackATo0 on this object
					// to deactivate it.
					iTween.ColorTo(CSNinja.singleNinja.theBlack, iTween.Hash("a", 0, "time", 0.2f, "oncomplete", "BlackATo0",
						"oncompletetarget", gameObject));
					PublicHolder.Instance.GlobalData.DragonInuse = PublicHolder.Instance.GlobalData.dragonHandler.Name;
					GameObject obj_UpEffect = Instantiate(ObjUpEffect_Dragon);
					obj_UpEffect.transform.parent = Camera.main.transform;
					obj_UpEffect.transform.localPosition = new Vector3(-130, 0, 20);
					CSNinja.singleNinja.AnimTransporter[type].GetComponent<Animation>().Play("lvlup");
					ShowDragon(type, true);

					// The English name is looked up by ID 401 + type, e.g. type 2 uses key 403.
					string tempStrName = (type + 401) + string.Empty;
					if (IDToEnglishDatabase.database.TryGetValue(type + 401, out tempStrName))
					{
					}

					Dictionary<string, string> swrveInfo = new Dictionary<string, string>();
					swrveInfo.Add("event", "transaction");
					swrveInfo.Add("event_type", "unlock_content");
					swrveInfo.Add("event_subtype", "mount");
					swrveInfo.Add("item_name", tempStrName + string.Empty);
					
					if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByCoin)
					{
						// The cost is logged as a negative change, e.g. an unlock cost of 500
						// coins is reported as "-500" under sc1_change.
						swrveInfo.Add("sc1_change", -(int) PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost + string.Empty);
					}
					else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByJade)
					{
						swrveInfo.Add("hc1_change", -(int) PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost + string.Empty);
						Fiksu.UploadPurchase(Fiksu.FiksuPurchaseEvent.EVENT4, 0, "USD");
					}
					else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByFish)
					{
						swrveInfo.Add("sc2_change", -(int) PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost + string.Empty);
					}
					else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByPiece)
					{
						swrveInfo.Add("material_1", "Phoenix Feather");
						swrveInfo.Add("material_1_qty",
							 -(int) PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost + string.Empty);
					}

					// Trimmed, with spaces turned into underscores, so the name can form part of
					// the event name "transaction.Mount_Unlock.<name>".
					tempStrName = tempStrName.Trim();
					tempStrName = tempStrName.Replace(" ", "_");
					SwrveComponent.Instance.SDK.NamedEvent("transaction.Mount_Unlock." + tempStrName, swrveInfo);
				}
			}
		}
		
		// Rebuilding the lock flags and the mount list shows the new unlock state.
		CheckDragonLockState();
		InitMounts();
	}

	private void ActiveDragon(int pos)
	{
		// Enables only the model at pos and disables every other model in Transporter.
		for (int i = 0; i < CSNinja.singleNinja.Transporter.Length; i++)
		{
			if (i == pos)
			{
				CSNinja.singleNinja.Transporter[i].gameObject.SetActive(true);
			}
			else
			{
				CSNinja.singleNinja.Transporter[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each DragonAddition row has one score column per mount. BlackDragon, GreenDragon, CuteDragon
	/// and Phenix use columns 1 to 4, and any other name, including Satan, falls to column 5.
	/// </summary>
	int GetFlyBonus(DragonName nName, DragonAddition itemData)
	{
		if(nName == DragonName.BlackDragon)
			return itemData.ScoreAdd_1;
		if (nName == DragonName.GreenDragon)
			return itemData.ScoreAdd_2;
		if (nName == DragonName.CuteDragon)
			return itemData.ScoreAdd_3;
		if (nName == DragonName.Phenix)
			return itemData.ScoreAdd_4;
		
		return itemData.ScoreAdd_5;
	}

	/// <summary>
	/// Uses the same column choice as GetFlyBonus, but for the money (feed) bonus columns.
	/// </summary>
	int GetFeedBonus(DragonName nName, DragonAddition itemData)
	{
		if(nName == DragonName.BlackDragon)
			return itemData.MoneyAdd_1;
		if (nName == DragonName.GreenDragon)
			return itemData.MoneyAdd_2;
		if (nName == DragonName.CuteDragon)
			return itemData.MoneyAdd_3;
		if (nName == DragonName.Phenix)
			return itemData.MoneyAdd_4;
		
		return itemData.MoneyAdd_5;
	}

	/// <summary>
	/// Fills the level and bonus panel for list position nPos, i.e. mount name nPos + 1. It has
	/// three branches: locked, unlocked and ridden, and unlocked but not ridden.
	/// </summary>
	private void Do_UpdateData(int nPos)
	{
		PublicHolder.Instance.GlobalData.Logger("Do_UpdateData is called", true);
		// it's beast table data
		DragonName tempName = (DragonName) (nPos + 1);
		// Level 0 hides the level badge. For the table lookup it is treated as 1, so a new mount
		// shows its level-1 bonuses.
		byte level = PublicHolder.Instance.GlobalData.DragonList[(int) tempName].Level;
		if (PublicHolder.Instance.GlobalData.DragonList[(int) tempName].IsLocked)
		{
			txFlyBonusNextValue.gameObject.SetActive(false);
			txFeedBonusNextValue.gameObject.SetActive(false);
		}
		else
		{
			txFlyBonusNextValue.gameObject.SetActive(true);
			txFeedBonusNextValue.gameObject.SetActive(true);
		}
		if (level >= 1)
		{
			TrDragonLv.gameObject.SetActive(true);
			// Shown out of ten, e.g. level 4 reads "4/10". The next row is fetched only while
			// level + 1 is at most 10.
			STDragonLv.text = level + "/10";
			STDragonLv.enabled = true;
		}
		else
		{
			TrDragonLv.gameObject.SetActive(false);
		}
		
		if (level < 1)
		{
			level = 1;
		}

		DragonAddition itemData = dragonAddTable.GetRecordByKey(level);
		DragonAddition itemNextData = null;
		PublicHolder.Instance.GlobalData.Logger(string.Format("now level is : {0}, next level is {1}", level, level + 1), true);
		// At level 10 the next row stays null. The max-level texts then fall back to
		// DragonScoreAdd(false).
		if (level + 1 <= 10)
		{
			itemNextData = dragonAddTable.GetRecordByKey((byte) (level + 1));
		}

		if (itemNextData == null)
		{
			PublicHolder.Instance.GlobalData.Logger(string.Format("{0} item next data is null ", tempName), true);
		}
		
		PublicHolder.Instance.GlobalData.Logger(string.Format("dragon name {0}", tempName), true);
		if (PublicHolder.Instance.GlobalData.DragonList[(int) tempName].IsLocked)
		{
			PublicHolder.Instance.GlobalData.Logger(string.Format("{0} is locked", tempName), true);
			
			BtnBeastLvUp.gameObject.SetActive(false);
			
			if (itemData != null)
			{
				PublicHolder.Instance.GlobalData.Logger(string.Format("{0} itemData is not null {1}, {2}", tempName, itemData.ScoreAdd_1, itemData.MoneyAdd_1), true);
				txFlyBonusValue.text = String.Format("{0}%", GetFlyBonus(tempName, itemData));
				PublicHolder.Instance.GlobalData.Logger(string.Format("{0} text is ", txFlyBonusValue.text), true);
				txFeedBonusValue.text = String.Format("{0}%", GetFeedBonus(tempName, itemData));
				if(itemNextData != null)
				{
					// The next fly bonus also shows 35% of itself, cut to an int. A next value of
					// 20 displays "--> 20%(<word> 7%)", since (int)(20 * 0.35) = 7.
					txFlyBonusNextValue.text = String.Format("--> {0}%(" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {1}%)", GetFlyBonus(tempName, itemNextData), (int)(GetFlyBonus(tempName, itemNextData) * 0.35));
					txFeedBonusNextValue.text = String.Format("--> {0}%", GetFeedBonus(tempName, itemNextData));
				}
				else
				{
					PublicHolder.Instance.GlobalData.Logger(string.Format("{0} itemData is null", tempName), true);
                    txFlyBonusNextValue.text = String.Format("--> (" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {0}%)", (int)(PublicHolder.Instance.GlobalData.DragonList[(int) tempName].DragonScoreAdd(false) * 0.35));
					txFeedBonusNextValue.text = string.Empty;
				}
			}
		}
		else
		{
			PublicHolder.Instance.GlobalData.Logger(string.Format("{0} is unlocked", tempName), true);
			
			if (tempName == PublicHolder.Instance.GlobalData.ninjaInUse.DragonName)
			{
				PublicHolder.Instance.GlobalData.Logger(string.Format("current dragon is {0}", tempName), true);

				// Only the ridden, unlocked mount offers level-up. The selected flag and the
				// select prompt are hidden.
				BtnBeastLvUp.gameObject.SetActive(true);
				
				TrDragonSelected.gameObject.SetActive(false);
				STDragonSelectState.gameObject.SetActive(false);
				
				if (itemData != null)
				{
					txFlyBonusValue.text = String.Format("{0}%", GetFlyBonus(tempName, itemData));
					txFeedBonusValue.text = String.Format("{0}%", GetFeedBonus(tempName, itemData));
					if(itemNextData != null)
					{
						txFeedBonusNextValue.text = String.Format("--> {0}%", GetFeedBonus(tempName, itemNextData));
						txFlyBonusNextValue.text = String.Format("--> {0}%(" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {1}%)", GetFlyBonus(tempName, itemNextData), (int)(GetFlyBonus(tempName, itemNextData) * 0.35));
						// With a next level, the level-up button is shown. At max level the "Max
						// Lv." tip and the disabled state are shown instead.
						levelTips.text = "Level Up";
						
						btnContent.SetActive(true);
						fullLevelTips.gameObject.SetActive(false);
						doLevelupBtn.SetActive(true);
						levelUpDisable.SetActive(false);
					}
					else
					{
						txFlyBonusNextValue.text = String.Format("--> (" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {0}%)", (int)(PublicHolder.Instance.GlobalData.DragonList[(int) tempName].DragonScoreAdd(false) * 0.35));
						txFeedBonusNextValue.text = string.Empty;
						fullLevelTips.text = "Max Lv.";
						
						btnContent.SetActive(false);
						fullLevelTips.gameObject.SetActive(true);
						doLevelupBtn.SetActive(false);
						levelUpDisable.SetActive(true);
					}
				}
				else
				{
					// Without a current-level row, the materials section is left as it was.
					return;
				}
				
				// Material costs are keyed by the mount's stored level, not by the clamped local
				// copy, so a level-0 mount looks up key 0.
				DragonUsed useItem = dragonUsedTable.GetRecordByKey(PublicHolder.Instance.GlobalData.DragonList[(int) tempName].Level);
				int haveGigot_1 = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Meat);
				int haveMilk_1 = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Milk);
				
				// Each mount reads its own cost columns: BlackDragon, GreenDragon, CuteDragon and
				// Satan read Gigot and Milk columns _1, _2, _3 and _5, while Phenix reads
				// Feather_4. The count in hand is drawn white when it covers the cost and red
				// otherwise.
				switch (tempName)
				{
					case DragonName.BlackDragon:
					{
						levelupItem3.gameObject.SetActive(false);
						levelupItem1.gameObject.SetActive(true);
						levelupItem2.gameObject.SetActive(true);
						
						if (useItem == null)
						{
							PublicHolder.Instance.GlobalData.Logger("useItem == null", true);
							return;
						}
						if (PublicHolder.Instance.GlobalData.Treasure == null)
						{
							PublicHolder.Instance.GlobalData.Logger("GlobalData Treasure == null", true);
						}
						if (haveGigot_1 >= useItem.Gigot_1)
						{
							goItem1FinishoMark1.gameObject.SetActive(false);
							goItem1FinishoMark2.gameObject.SetActive(true);
						}
						else
						{
							goItem1FinishoMark1.gameObject.SetActive(true);
							goItem1FinishoMark2.gameObject.SetActive(false);
						}
						
						// Shows the requirement as "/N" beside the count in hand, so 3 held of 5
						// needed reads "3" then "/5".
						txItem1Value.text = String.Format("/{0}", useItem.Gigot_1);
						txItem1CurValue.text = haveGigot_1.ToString();
						
						if (haveGigot_1 >= useItem.Gigot_1)
						{
							txItem1CurValue.color = Color.white;
						}
						else
						{
							txItem1CurValue.color = Color.red;
						}
						
						if (haveMilk_1 >= useItem.Milk_1)
						{
							goItem2FinishoMark1.gameObject.SetActive(false);
							goItem2FinishoMark2.gameObject.SetActive(true);
						}
						else
						{
							goItem2FinishoMark1.gameObject.SetActive(true);
							goItem2FinishoMark2.gameObject.SetActive(false);
						}
						
						txItem2Value.text = String.Format("/{0}", useItem.Milk_1);
						txItem2CurValue.text = haveMilk_1.ToString();
						
						if (haveMilk_1 >= useItem.Milk_1)
						{
							txItem2CurValue.color = Color.white;
						}
						else
						{
							txItem2CurValue.color = Color.red;
						}
					}
						break;
					case DragonName.GreenDragon:
					{
						levelupItem3.gameObject.SetActive(false);
						levelupItem1.gameObject.SetActive(true);
						levelupItem2.gameObject.SetActive(true);
						
						if (useItem == null)
						{
							PublicHolder.Instance.GlobalData.Logger("useItem == null", true);
							return;
						}
						if (PublicHolder.Instance.GlobalData.Treasure == null)
						{
							PublicHolder.Instance.GlobalData.Logger("GlobalData Treasure == null", true);
						}
						if (haveGigot_1 >= useItem.Gigot_2)
						{
							goItem1FinishoMark1.gameObject.SetActive(false);
							goItem1FinishoMark2.gameObject.SetActive(true);
						}
						else
						{
							goItem1FinishoMark1.gameObject.SetActive(true);
							goItem1FinishoMark2.gameObject.SetActive(false);
						}
						
						txItem1Value.text = String.Format("/{0}", useItem.Gigot_2);
						txItem1CurValue.text = haveGigot_1.ToString();
						
						if (haveGigot_1 >= useItem.Gigot_2)
						{
							txItem1CurValue.color = Color.white;
						}
						else
						{
							txItem1CurValue.color = Color.red;
						}
						
						if (haveMilk_1 >= useItem.Milk_2)
						{
							goItem2FinishoMark1.gameObject.SetActive(false);
							goItem2FinishoMark2.gameObject.SetActive(true);
						}
						else
						{
							goItem2FinishoMark1.gameObject.SetActive(true);
							goItem2FinishoMark2.gameObject.SetActive(false);
						}
						
						txItem2Value.text = String.Format("/{0}", useItem.Milk_2);
						txItem2CurValue.text = haveMilk_1.ToString();
						
						if (haveMilk_1 >= useItem.Milk_2)
						{
							txItem2CurValue.color = Color.white;
						}
						else
						{
							txItem2CurValue.color = Color.red;
						}
					}
						break;
					case DragonName.CuteDragon:
					{
						levelupItem3.gameObject.SetActive(false);
						levelupItem1.gameObject.SetActive(true);
						levelupItem2.gameObject.SetActive(true);
						
						if (useItem == null)
						{
							PublicHolder.Instance.GlobalData.Logger("useItem == null", true);
							return;
						}
						if (PublicHolder.Instance.GlobalData.Treasure == null)
						{
							PublicHolder.Instance.GlobalData.Logger("GlobalData Treasure == null", true);
						}
						if (haveGigot_1 >= useItem.Gigot_3)
						{
							goItem1FinishoMark1.gameObject.SetActive(false);
							goItem1FinishoMark2.gameObject.SetActive(true);
						}
						else
						{
							goItem1FinishoMark1.gameObject.SetActive(true);
							goItem1FinishoMark2.gameObject.SetActive(false);
						}
						
						txItem1Value.text = String.Format("/{0}", useItem.Gigot_3);
						txItem1CurValue.text = haveGigot_1.ToString();
						
						if (haveGigot_1 >= useItem.Gigot_3)
						{
							txItem1CurValue.color = Color.white;
						}
						else
						{
							txItem1CurValue.color = Color.red;
						}
						
						if (haveMilk_1 >= useItem.Milk_3)
						{
							goItem2FinishoMark1.gameObject.SetActive(false);
							goItem2FinishoMark2.gameObject.SetActive(true);
						}
						else
						{
							goItem2FinishoMark1.gameObject.SetActive(true);
							goItem2FinishoMark2.gameObject.SetActive(false);
						}
						
						txItem2Value.text = String.Format("/{0}", useItem.Milk_3);
						txItem2CurValue.text = haveMilk_1.ToString();
						
						if (haveMilk_1 >= useItem.Milk_3)
						{
							txItem2CurValue.color = Color.white;
						}
						else
						{
							txItem2CurValue.color = Color.red;
						}
					}
						break;
					// Phenix uses only the feather slot (item 3). The meat and milk slots are
					// hidden.
					case DragonName.Phenix:
					{
						levelupItem3.gameObject.SetActive(true);
						levelupItem1.gameObject.SetActive(false);
						levelupItem2.gameObject.SetActive(false);
						
						if (useItem == null)
						{
							PublicHolder.Instance.GlobalData.Logger("phenix DragonUsed == null", true);
							return;
						}
						int haveFeather_1 = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Feather);
						if (haveFeather_1 >= useItem.Feather_4)
						{
							goItem3FinishoMark1.gameObject.SetActive(false);
							goItem3FinishoMark2.gameObject.SetActive(true);
						}
						else
						{
							goItem3FinishoMark1.gameObject.SetActive(true);
							goItem3FinishoMark2.gameObject.SetActive(false);
						}
						
						txItem3Value.text = string.Format("/{0}", useItem.Feather_4);
						txItem3CurValue.text = haveFeather_1.ToString();
						if (haveFeather_1 >= useItem.Feather_4)
						{
							txItem3CurValue.color = Color.white;
						}
						else
						{
							txItem3CurValue.color = Color.red;
						}
					}
						break;
					case DragonName.Satan:
					{
						levelupItem3.gameObject.SetActive(false);
						levelupItem1.gameObject.SetActive(true);
						levelupItem2.gameObject.SetActive(true);
						
						if (useItem == null)
						{
							PublicHolder.Instance.GlobalData.Logger("useItem == null", true);
							return;
						}
						if (PublicHolder.Instance.GlobalData.Treasure == null)
						{
							PublicHolder.Instance.GlobalData.Logger("GlobalData Treasure == null", true);
						}
						if (haveGigot_1 >= useItem.Gigot_5)
						{
							goItem1FinishoMark1.gameObject.SetActive(false);
							goItem1FinishoMark2.gameObject.SetActive(true);
						}
						else
						{
							goItem1FinishoMark1.gameObject.SetActive(true);
							goItem1FinishoMark2.gameObject.SetActive(false);
						}
						
						txItem1Value.text = String.Format("/{0}", useItem.Gigot_5);
						txItem1CurValue.text = haveGigot_1.ToString();
						
						if (haveGigot_1 >= useItem.Gigot_5)
						{
							txItem1CurValue.color = Color.white;
						}
						else
						{
							txItem1CurValue.color = Color.red;
						}
						
						if (haveMilk_1 >= useItem.Milk_5)
						{
							goItem2FinishoMark1.gameObject.SetActive(false);
							goItem2FinishoMark2.gameObject.SetActive(true);
						}
						else
						{
							goItem2FinishoMark1.gameObject.SetActive(true);
							goItem2FinishoMark2.gameObject.SetActive(false);
						}
						
						txItem2Value.text = String.Format("/{0}", useItem.Milk_5);
						txItem2CurValue.text = haveMilk_1.ToString();
						
						if (haveMilk_1 >= useItem.Milk_5)
						{
							txItem2CurValue.color = Color.white;
						}
						else
						{
							txItem2CurValue.color = Color.red;
						}
					}
						break;
				}
			}
			else
			{
				// A mount that is unlocked but not ridden shows the select prompt and its bonuses,
				// but no level-up button.
				PublicHolder.Instance.GlobalData.Logger(string.Format("{0} is not current", tempName), true);
				STDragonSelectState.gameObject.SetActive(true);
				
				BtnBeastLvUp.gameObject.SetActive(false);
				
				if (itemData != null)
				{
					PublicHolder.Instance.GlobalData.Logger(string.Format("{0} itemData is not null", tempName), true);
					txFlyBonusValue.text = String.Format("{0}%", GetFlyBonus(tempName, itemData));
					txFeedBonusValue.text = String.Format("{0}%", GetFeedBonus(tempName, itemData));
					if(itemNextData != null)
					{
						PublicHolder.Instance.GlobalData.Logger(string.Format("{0} itemNextData is not null", tempName), true);
						txFlyBonusNextValue.text = String.Format("--> {0}%(" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {1}%)", GetFlyBonus(tempName, itemNextData), (int)(GetFlyBonus(tempName, itemNextData) * 0.35));
						txFeedBonusNextValue.text = String.Format("--> {0}%", GetFeedBonus(tempName, itemNextData));
					}
					else
					{
						txFlyBonusNextValue.text = String.Format("--> (" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {0}%)", (int)(PublicHolder.Instance.GlobalData.DragonList[(int) tempName].DragonScoreAdd(false) * 0.35));
						txFeedBonusNextValue.text = string.Empty;
					}
				}
			}
		}
	}

	/// <summary>
	/// Central refresh for list position pos, i.e. mount name pos + 1. It scrolls the list, points
	/// the handler at the mount, stores CurrentDraon, places and animates the model, fills the
	/// texts and the feed, lock and level panels. When isRequireChange is false and the handler
	/// already holds that mount, nothing happens.
	/// </summary>
	public void ShowDragon(int pos, bool isRequireChange)
	{	
		// if this is the ninja we are using
		if ((int) PublicHolder.Instance.GlobalData.dragonHandler.Name == pos + 1 && !isRequireChange)
		{
			// do nothing
			return;
		}
		
		// Kept so that level-up, which runs later from a button, acts on the mount currently on
		// screen.
		m_nBeastPos = pos;
		
		if (mountList != null)
		{
			mountList.ScrollToIndex(pos, true, 0.5f, null);
		}

		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName) (pos + 1));
		PublicHolder.Instance.GlobalData.Logger(string.Format("dragon name {0}", PublicHolder.Instance.GlobalData.dragonHandler.Name), true);
		
		CurrentDraon = PublicHolder.Instance.GlobalData.DragonList[(int) PublicHolder.Instance.GlobalData.dragonHandler.Name];
		
		// set dragon name pic
		PSDragonName.sprite = dragonLibrary.GetSpriteByID(pos + string.Empty);

		// show dragon
		CSNinja.singleNinja.TrDragon = CSNinja.singleNinja.Transporter[pos];
		// The shared ninja object's model and animation references are switched to the chosen
		// mount. Other code reads them later, e.g. for the feed animation.
		CSNinja.singleNinja.DragonAnim = CSNinja.singleNinja.AnimTransporter[pos];
		
		ActiveDragon(pos);
		// This parent and the 0.3 scale are replaced straight after by ResetDragonPosAndRot, which
		// reparents the model to dragonParent at scale 1.
		CSNinja.singleNinja.TrDragon.parent = transform;
		CSNinja.singleNinja.TrDragon.localScale = Vector3.one * 0.3f;
		
		// set position and rotation
		ResetDragonPosAndRot(pos);
		
		// Starts the fly loop only if no clip is playing, so an ongoing level-up animation is not
		// cut off.
		if (!CSNinja.singleNinja.DragonAnim.GetComponent<Animation>().isPlaying)
		{
			CSNinja.singleNinja.DragonAnim.GetComponent<Animation>().Play("fly");	
		}
		
		CSNinja.singleNinja.DragonAnim.updateColors = true;
		
		// show it's desc and skill info
		STDragonDes.text = PublicHolder.Instance.WordsInNinja.StrChinese_DragonDes[pos];
		// The description, skill and feed texts are indexed by list position.
		STDragonSkill.text = PublicHolder.Instance.WordsInNinja.StrChinese_DragonSkill[pos];
		STDragonFeed.text = PublicHolder.Instance.WordsInNinja.StrDraonFeed[pos];
		
		ShowFeedState();
		
		// lock state relative stuffs
		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName) (pos + 1));
		// The handler is pointed at the same mount again before its lock state and unlock type are
		// read.
		if (PublicHolder.Instance.GlobalData.dragonHandler.IsLocked)
		{
			TrDragonSelected.gameObject.SetActive(false);
			
			PSDragonName.gameObject.SetActive(true);

			PS_DragonStateLocked.gameObject.SetActive(true);
			PS_DragonStateUnlocked.gameObject.SetActive(false);

			TrDragonBuyBtn.gameObject.SetActive(true);

			TrDragonSelect.gameObject.SetActive(false);
			TrDragonLockByMoney.gameObject.SetActive(false);
			TrDragonLockByPiece.gameObject.SetActive(false);
			TrDragonLockBy7Days.gameObject.SetActive(false);
			PS_DragonMoneyLogo.gameObject.SetActive(false);
			ST_DragonCost.gameObject.SetActive(true);

			// Coin, jade and fish unlocks show the money lock panel with their icon and the cost.
			// Piece unlocks show an owned/required count instead of a cost. Other unlock types
			// show the alternate panel with no buy button.
			if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByCoin)
			{
				TrDragonLockByMoney.gameObject.SetActive(true);
				PS_DragonMoneyLogo.gameObject.SetActive(true);
				PS_DragonMoneyLogo.sprite = mainItemLibrary.GetSpriteByID("2");
				ST_DragonCost.SetText(PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString());
			}
			else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByJade)
			{
				TrDragonLockByMoney.gameObject.SetActive(true);
				PS_DragonMoneyLogo.gameObject.SetActive(true);
				PS_DragonMoneyLogo.sprite = mainItemLibrary.GetSpriteByID("1");
				ST_DragonCost.SetText(PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString());
			}
			else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByFish)
			{
				TrDragonLockByMoney.gameObject.SetActive(true);
				PS_DragonMoneyLogo.gameObject.SetActive(true);
				PS_DragonMoneyLogo.sprite = mainItemLibrary.GetSpriteByID("4");
				ST_DragonCost.SetText(PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString());

				// Viewing a fish-unlocked mount marks the new badge as seen in saved data and
				// shrinks both "new" badges to zero over 0.5 s.
				if (CSDataTool.Instance.GetString("DragonNewSatan", "0", true) == "0")
				{
					CSDataTool.Instance.SetString("DragonNewSatan", "1", true);
				}
				iTween.ScaleTo(TrDragonNewLogo.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
				CSBtnManager.singleBtnManager.newContentImageMount.localScale = Vector3.zero;
			}
			else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByPiece)
			{
				PS_DragonMoneyLogo.gameObject.SetActive(true);
				PS_DragonMoneyLogo.sprite = mainItemLibrary.GetSpriteByID("106");
				PS_DragonStateLocked.gameObject.SetActive(true);
				PS_DragonStateUnlocked.gameObject.SetActive(false);
				ST_DragonCost.gameObject.SetActive(false);
				TrDragonLockByPiece.gameObject.SetActive(true);
				// Shows pieces as held/required, e.g. "3/10".
				STDragonCurPiece.text = PublicHolder.Instance.GlobalData.dragonHandler.HavePiece +
				                        "/" + PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost;
			}
			else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByOther)
			{
				TrDragonLockBy7Days.gameObject.SetActive(true);
				PS_DragonStateLocked.gameObject.SetActive(false);
				PS_DragonStateUnlocked.gameObject.SetActive(true);
				ST_DragonCost.gameObject.SetActive(false);
				TrDragonBuyBtn.gameObject.SetActive(false);
			}
		}
		else
		{
			TrDragonLockByMoney.gameObject.SetActive(false);
			TrDragonLockByPiece.gameObject.SetActive(false);
			TrDragonLockBy7Days.gameObject.SetActive(false);
			// cannot Select current dragon, change button content here
			if (PublicHolder.Instance.GlobalData.dragonHandler.Name == PublicHolder.Instance.GlobalData.ninjaInUse.DragonName)
			{
				// For the mount already being ridden, the buy button and select prompt are hidden
				// and level-up is offered.
				TrDragonBuyBtn.gameObject.SetActive(false);
				BtnBeastLvUp.gameObject.SetActive(true);
				TrDragonSelected.gameObject.SetActive(false);
				STDragonSelectState.gameObject.SetActive(false);
				
			}
			else
			{
				// is unlocked dragon but with selection
				// to select current dragon
				STDragonSelectState.gameObject.SetActive(true);

				// For another unlocked mount, the buy button, select button and select prompt are
				// shown; the prompt text comes from the dragon-control word list.
				BtnBeastLvUp.gameObject.SetActive(false);

				TrDragonBuyBtn.gameObject.SetActive(true);
				TrDragonSelected.gameObject.SetActive(false);

				PS_DragonStateLocked.gameObject.SetActive(true);
				PS_DragonStateUnlocked.gameObject.SetActive(false);

				TrDragonSelect.gameObject.SetActive(true);
				
				STDragonSelectState.text = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[1];
				
				TrDragonLockByMoney.gameObject.SetActive(false);
			}
		}
		
		UpdateDragonView();
		Do_UpdateData(pos);
	}
	
	public void ClickBeastLevelUp()
	{
		// The mount is taken from m_nBeastPos, so this acts on whatever ShowDragon showed last.
		DragonName tempType = (DragonName) (m_nBeastPos + 1);
		DragonUsed useItem = dragonUsedTable.GetRecordByKey(PublicHolder.Instance.GlobalData.DragonList[(int) tempType].Level);
		if (useItem == null)
		{
			PublicHolder.Instance.GlobalData.Logger("CuteDragon DragonUsed == null", true);
			return;
		}
		
		bool bCanLevelUp = false;
		int haveGigot = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Meat);//烤羊腿
		int haveMilk = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Milk);//牛奶
		int haveFeather = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Feather);//凤凰羽毛
		
		string materialName = string.Empty;
		int nMaterialValue = 0;
		
		string materialName2 = string.Empty;
		int nMaterial2Value = 0;
		
		// Uses the same per-mount cost columns as Do_UpdateData. Both costs must be covered, or
		// only the feather cost for Phenix. The names and amounts are kept for the analytics
		// event.
		if (tempType == DragonName.BlackDragon)
		{
			if (haveGigot >= useItem.Gigot_1 && haveMilk >= useItem.Milk_1)
			{
				bCanLevelUp = true;
				
				materialName = "Leg of Lamb";
				nMaterialValue = useItem.Gigot_1;
				materialName2 = "Milk";
				nMaterial2Value = useItem.Milk_1;
			}
		}
		else if (tempType == DragonName.GreenDragon)
		{
			if (haveGigot >= useItem.Gigot_2 && haveMilk >= useItem.Milk_2)
			{
				bCanLevelUp = true;
				
				materialName = "Leg of Lamb";
				nMaterialValue = useItem.Gigot_2;
				materialName2 = "Milk";
				nMaterial2Value = useItem.Milk_2;
			}
		}
		else if (tempType == DragonName.CuteDragon)
		{
			if (haveGigot >= useItem.Gigot_3 && haveMilk >= useItem.Milk_3)
			{
				bCanLevelUp = true;
				
				materialName = "Leg of Lamb";
				nMaterialValue = useItem.Gigot_3;
				materialName2 = "Milk";
				nMaterial2Value = useItem.Milk_3;
			}
		}
		else if (tempType == DragonName.Phenix)
		{
			if (haveFeather >= useItem.Feather_4)
			{
				bCanLevelUp = true;
				
				materialName = "Phoenix Feather";
				nMaterialValue = useItem.Feather_4;
			}
		}
		else if (tempType == DragonName.Satan)
		{
			if (haveGigot >= useItem.Gigot_5 && haveMilk >= useItem.Milk_5)
			{
				bCanLevelUp = true;
				
				materialName = "Leg of Lamb";
				nMaterialValue = useItem.Gigot_5;
				materialName2 = "Milk";
				nMaterial2Value = useItem.Milk_5;
			}
		}

		// When the player has enough, the request goes out through the heartbeat and reconnect
		// pattern. The upgrade event is logged at once, before any server reply.
		if (bCanLevelUp)
		{
			// before send the data, make sure we are connect to the server
			if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
			{
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickBeastLevelUp;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickBeastLevelUp;

				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer(false);
			}
			else
			{
				OnClickBeastLevelUp(true);
			}

			// The English name is looked up by ID 401 + list position, e.g. position 0 uses key
			// 401.
			string tempStrName = (401 + m_nBeastPos) + string.Empty;
			if (IDToEnglishDatabase.database.TryGetValue(401 + m_nBeastPos, out tempStrName))
			{
			}

			Dictionary<string, string> swrveInfo = new Dictionary<string, string>();
			swrveInfo.Add("event", "transaction");
			swrveInfo.Add("event_type", "upgrade");
			swrveInfo.Add("event_subtype", "mount");
			swrveInfo.Add("item_name", tempStrName + string.Empty);
			swrveInfo.Add("level_base", PublicHolder.Instance.GlobalData.DragonList[(int) tempType].Level + string.Empty);
			// The new level is logged as the stored level plus one, e.g. level 3 is reported as
			// upgrading to 4.
			swrveInfo.Add("level_new",  PublicHolder.Instance.GlobalData.DragonList[(int) tempType].Level + 1 + string.Empty);
			
			// A material is added to the event only when its amount is nonzero, so Phenix logs
			// just the feather.
			if (nMaterialValue != 0)
			{
				swrveInfo.Add("material_1", materialName);
				swrveInfo.Add("material_1_qty", nMaterialValue + string.Empty);
			}

			if (nMaterial2Value != 0)
			{
				swrveInfo.Add("material_2", materialName2);
				swrveInfo.Add("material_2_qty", nMaterial2Value + string.Empty);
			}

			tempStrName = tempStrName.Trim();
			tempStrName = tempStrName.Replace(" ", "_");
			SwrveComponent.Instance.SDK.NamedEvent("transaction.Mount_Upgrade." + tempStrName, swrveInfo);
		}
		else
		{
			// The not-enough popup is stretched to fill altCanvas by zeroing its offsets. It
			// receives the list position so it can show what is missing.
			GameObject go = Instantiate(notEnoughMaterialsPrefab);

			go.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
			go.transform.localPosition = new Vector2(0, 0);
			go.transform.localScale = Vector3.one;
			RectTransform goRectTransform = go.GetComponent<RectTransform>();
			goRectTransform.anchoredPosition = Vector3.zero;
			goRectTransform.offsetMin = Vector2.zero;
			goRectTransform.offsetMax = Vector2.zero;
			
			BeastLackMaterialProcess tempBeastLackManager = go.GetComponent<BeastLackMaterialProcess>();
			if (tempBeastLackManager != null)
			{
				tempBeastLackManager.UpdateData(m_nBeastPos);
			}
		}
	}

	/// <summary>
	/// Network-status callback for level-up. On success it listens for the reply and sends
	/// OperateDragon with m_nBeastPos as the mount byte.
	/// </summary>
	private void OnClickBeastLevelUp(bool isSuccess)
	{
		PublicHolder.Instance.GlobalData.Logger(" On click beast level up " + isSuccess.ToString(), false);
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickBeastLevelUp;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if (isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_OperateDragon_Event -= OnOperateDragon;
			PublicHolder.Instance.NetworkCallback.Callback_OperateDragon_Event += OnOperateDragon;

			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.OperateDragon(PublicHolder.Instance.GlobalData.myId, (byte)m_nBeastPos, true);
		}
	}

	/// <summary>
	/// Reply row 0 holds [0] the code, [1] the mount index, [2] the new level, and [3]/[4] and
	/// [5]/[6] item type and count pairs. Codes -2 to -4 show failure texts 3 to 5. Code -1, or an
	/// unparsable code, shows text 2 and applies no data. The level panel is refreshed at the end,
	/// even on failure.
	/// </summary>
	private void OnOperateDragon(bool isSuccess, DataFormat.Table tab)
	{
		PublicHolder.Instance.GlobalData.Logger(" on operate dragon " + isSuccess.ToString() + " tab is " + (tab != null ? tab.ToString() : "null"), false);
		PublicHolder.Instance.NetworkCallback.Callback_OperateDragon_Event -= OnOperateDragon;
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if (isSuccess)
		{
			if (tab != null)
			{
				// get the code 
				int code = -1;
				if (!int.TryParse(tab.Value[0][0], out code))
				{
					code = -1;
				}

				string strContact = string.Empty;
				switch (code)
				{
					case -1:
						strContact = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[2];
						break;
					case -2:
						strContact = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[3];
						break;
					case -3:
						strContact = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[4];
						break;
					case -4:
						strContact = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[5];
						break;
					case 0:
					{
						// Code 0 is a successful level-up. It plays the upgrade sound, the effect
						// and the lvlup animation of the mount at m_nBeastPos.
						CSNinja.singleNinja.isSyncTimeGift = true;

						CSAudioControl.singleAudio.PlayAu_UpgradeDragon();
						GameObject obj_UpEffect = Instantiate(ObjUpEffect_Dragon);
						obj_UpEffect.transform.parent = Camera.main.transform;
						obj_UpEffect.transform.localPosition = new Vector3(-130, 0, 20);
						CSNinja.singleNinja.AnimTransporter[m_nBeastPos].GetComponent<Animation>().Play("lvlup");
					}
						break;
				}
				// The level is applied only when the reply's mount index matches the shown
				// position. It goes into DragonList[index + 1], so index 2 updates DragonList[3].
				if (code != -1)
				{
					byte type = 0;
					if (byte.TryParse(tab.Value[0][1], out type) && type == m_nBeastPos)
					{
						byte level = 0;
						if (byte.TryParse(tab.Value[0][2], out level))
						{
							PublicHolder.Instance.GlobalData.DragonList[(int) type + 1].Level = level;
						}
					}

					int itemType_1 = 0;
					int itemCount_1 = 0;
					int itemType_2 = 0;
					int itemCount_2 = 0;
					
					// Each type/count pair overwrites one treasure count. This is how the spent
					// meat, milk or feather totals are refreshed.
					if (int.TryParse(tab.Value[0][3], out itemType_1) && int.TryParse(tab.Value[0][4], out itemCount_1))
					{
						PublicHolder.Instance.GlobalData.Treasure.Reset((TreasureName) itemType_1, itemCount_1.ToString());
					}
					if (int.TryParse(tab.Value[0][5], out itemType_2) && int.TryParse(tab.Value[0][6], out itemCount_2))
					{
						PublicHolder.Instance.GlobalData.Treasure.Reset((TreasureName) itemType_2, itemCount_2.ToString());
					}
				}

				if (!string.IsNullOrEmpty(strContact))
				{
					CSReceiveRewardDialog.Instance.ShowReceivedWord(strContact, 2);
				}
			}
		}
		
		Do_UpdateData(m_nBeastPos);
	}

	private void ShowFeedState()
	{
		// A null or locked mount hides every feed panel and stops the timer. Otherwise the state
		// is chosen from the feed count, the fed flag and the reward time.
		if (CurrentDraon != null)
		{
			if (!CurrentDraon.IsLocked)
			{
				TrAllFeedStates.gameObject.SetActive(true);

				// if player ran out of times to feed this dragon and she has not been fed
				if (CurrentDraon.FeedNum <= 0 && !CurrentDraon.HasFeed)
				{
					// A mount with no feeds left that is not waiting on a feed shows state 3. A
					// fed mount skips this check, so its reward can still be collected with a
					// count of 0.
					ShowFeedOutlook(3);
					return;
				}

				// The remaining feed count is written only here, so the state 3 path leaves the
				// old text in place.
				STFeedNumLeft.text = CurrentDraon.FeedNum.ToString();
				if (!CurrentDraon.HasFeed)
				{
					ShowFeedOutlook(0);
				}
				else
				{
					// if is time to get reward
					if (DateTime.Now > CurrentDraon.TimeToGetReward)
					{
						// Fed and past the reward time gives state 2, reward ready. Fed but not
						// yet due gives state 1, waiting, which starts the Update polling.
						ShowFeedOutlook(2);
					}
					else
					{
						ShowFeedOutlook(1);
					}
				}
			}
			else
			{
				isFindingTreasure = false;
				TrAllFeedStates.gameObject.SetActive(false);
			}
		}
		else
		{
			isFindingTreasure = false;
			TrAllFeedStates.gameObject.SetActive(false);
		}
	}

	private void ShowFeedOutlook(int _state)
	{
		// Only state 1 keeps the timer polling on. Any other state turns it off.
		if (_state == 1)
		{
			isFindingTreasure = true;
		}
		else
		{
			isFindingTreasure = false;
		}
		
		// Activates only the child at _state. A state outside the array hides every panel.
		for (int i = 0; i < TrFeedDragonState.Length; i++)
		{
			if (i == _state)
			{
				TrFeedDragonState[i].gameObject.SetActive(true);
			}
			else
			{
				TrFeedDragonState[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Rebuilds both flag lists by pointing the shared handler at each mount in turn, then points
	/// it back at the name captured at the start.
	/// </summary>
	public void CheckDragonLockState()
	{
		/*
		 * 初始化坐骑的解锁状态
		 */
		DragonName originalDragon = PublicHolder.Instance.GlobalData.ninjaInUse.DragonName;
		// With no mount in use, the ninja falls back to BlackDragon. originalDragon was read
		// before this, so the handler is restored to Nothing in that case.
		if (PublicHolder.Instance.GlobalData.ninjaInUse.DragonName == DragonName.Nothing)
		{
			PublicHolder.Instance.GlobalData.ninjaInUse.ChangeDragon(DragonName.BlackDragon);
		}
		
		dragonsLockData = new List<bool>();
		dragonSelectedData = new List<bool>();

		// Covers DragonKind - 1 mounts, named 1 to DragonKind - 1. With DragonKind 6 that gives
		// five entries, positions 0 to 4.
		for (int i = 0; i < PublicHolder.Instance.GlobalData.DragonKind - 1; i++)
		{
			PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName) (i + 1));
			if (PublicHolder.Instance.GlobalData.dragonHandler.IsLocked)
			{
				dragonsLockData.Add(true);
			}
			else
			{
				dragonsLockData.Add(false);
			}

			if ((int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName == i + 1)
			{
				dragonSelectedData.Add(true);
			}
			else
			{
				dragonSelectedData.Add(false);
			}
		}

		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName) originalDragon);
	}

	private void PutTextureOnDragon(int _idx)
	{
		// Frees the previous copy and the loaded asset before loading again, so repeated calls do
		// not pile up textures.
		if(thePic != null)
			Destroy(thePic);
		
		if (picDragon != null)
			Resources.UnloadAsset(picDragon);

		// Chooses the texture from the handler's mount, e.g. name 3 loads the resource "dragon2"
		// and sets a copy on Transporter[2].
		int tempIndex = (int) PublicHolder.Instance.GlobalData.dragonHandler.Name - 1;
		picDragon = Resources.Load("dragon" + tempIndex, typeof(Texture2D));
		thePic = (Texture2D)Instantiate(picDragon);
		CSNinja.singleNinja.Transporter[tempIndex].GetComponent<Renderer>().material.mainTexture = thePic;
		Resources.UnloadAsset(picDragon);
	}
	
	public void UpdateDragonView()
	{
		// Reads the handler's current mount, so it shows whatever mount was handled last, as in
		// "1200m".
		STDragonDis.text = PublicHolder.Instance.GlobalData.dragonHandler.FlyDistance + "m";
	}

	// reset the dragon position depend on pos
	private void ResetDragonPosAndRot(int pos)
	{
		// Places the model at a fixed local pose for list positions 0 to 5 under dragonParent at
		// scale 1. Position 3 is the only one not turned 180 degrees on Y, and a position above 5
		// keeps its previous pose.
		CSNinja.singleNinja.TrDragon.parent = dragonParent.transform;
		CSNinja.singleNinja.TrDragon.localScale = Vector3.one;
		switch (pos)
		{
			case 0:
				CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-118, 22, -20);
				CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(-3, 180, 350);
				break;
			case 1:
				CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-118, 20, -20);
				CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(3, 180, 340);
				break;
			case 2:
				CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-108, 15, -20);
				CSNinja.singleNinja.TrDragon.localEulerAngles =new Vector3(0, 180, -35);
				break;
			case 3:
				CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-98, 25, -20);
				CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(0, 0, 10);
				break;
			case 4:
				CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-108, 12, -20);
				CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(0, 180, -20);
				break;
			case 5:
				CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-130, 20, -20);
				CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(0, 180, 0);
				break;
		}
	}
	
	public void ClickShowCoins()
	{
		CSBtnManager.singleBtnManager.ClickShowCoins();
	}
	public void ClickShowJade()
	{
		CSBtnManager.singleBtnManager.ClickShowJade();
	}

	// click return
	public void ClickDragonBackToShop()
	{
		// Close action, also bound to the Android back button in Show. If the ridden mount changed
		// since ShowSelf, the choice is sent to the server first; otherwise the screen closes at
		// once.
		if(!CSBtnManager.singleBtnManager.isBtnNotWork)
			AndroidBackButtonHandler.Instance.RemoveLastEvent();
		SwrveGameMetricCalculator.Instance.ExitStore("Dragon");
		// if we have change the dragon, send data to server
		if (preDragon != (byte) PublicHolder.Instance.GlobalData.ninjaInUse.DragonName)
		{
			// before send the data, make sure we are connect to the server
			if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
			{
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeSelectDragon;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnChangeSelectDragon;

				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer(false);
			}
			else
			{
				
				OnChangeSelectDragon(true);
			}
		}
		else
		{
			OnClickDragonBackToShop(true);
		}
	}

	/// <summary>
	/// Network-status callback for the select flow. It sends SelectDragon with the ninja's stored
	/// 0-based mount index.
	/// </summary>
	private void OnChangeSelectDragon(bool isSuccess)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeSelectDragon;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if (isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event -= OnSelectDragon;
			PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event += OnSelectDragon;

			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.SelectDragon(PublicHolder.Instance.GlobalData.myId, (byte)CSNinja.singleNinja.iDragonIndex, true);
		}
	}

	/// <summary>
	/// Reply row 0 holds [0] the code, [1] the ridden mount index and [3] onward one data field per
	/// mount. Codes 0 and -2 both apply the data. Code 0 then closes the screen. Code -2 shows text
	/// 6 and refreshes, leaving the screen open. Any other code shows text 7 with the code.
	/// </summary>
	private void OnSelectDragon(bool isSuccess, DataFormat.Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event -= OnSelectDragon;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if (isSuccess)
		{
			int nSucessType = 0;
			if (!int.TryParse(tab.Value[0][0], out nSucessType))
			{
				// An unparsable code becomes 1, which lands in the error branch.
				nSucessType = 1;
			}

			// no need to record any message if code is error
			bool sucess = nSucessType == 0 || nSucessType == -2;
			
			// success info is 0, already success info is -2
			if (sucess)
			{
				byte nNinjaKind = 0;
				if (!byte.TryParse(tab.Value[0][1], out nNinjaKind))
				{
					nNinjaKind = 0;
				}
			
				// The mount index in the reply is 0-based, so index 1 sets DragonInuse to name 2.
				PublicHolder.Instance.GlobalData.DragonInuse = (DragonName) nNinjaKind + 1;

				// Each mount from 1 to DragonKind - 1 reads column 2 + i, so DragonList[1] reads
				// column 3.
				for (int i = 1; i < PublicHolder.Instance.GlobalData.DragonKind; i++)
				{
					PublicHolder.Instance.GlobalData.DragonList[i].Reset(tab.Value[0][2 + i]);
				}
			}
			 
			PublicHolder.Instance.GlobalData.Logger(" on select dragn " + nSucessType.ToString(), false);
			switch (nSucessType)
			{
				case 0:
					OnClickDragonBackToShop(true);
					break;
				case -2:
					CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[6], 2);
					CheckDragonLockState();
					UpdateDragonView();
					break;
				default:
					CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[7] + "Error Code:" + nSucessType.ToString(), 2);
					break;
			}
		}
	}

	/// <summary>
	/// Leaves the screen: re-enables menu items, hides all mount models and moves them back under
	/// the main camera's parent. It writes the ridden mount into the player's own competition and
	/// friend entries, shows the menu, and frees the texture copies. It then hides the container
	/// and undoes the camera changes.
	/// </summary>
	private void OnClickDragonBackToShop(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if (isSuccess)
		{
			CSBtnManager.singleBtnManager.ChangeAllMenuItemsState(true);
			for (int i = 0; i < CSNinja.singleNinja.Transporter.Length; i++)
			{
				CSNinja.singleNinja.Transporter[i].gameObject.SetActive(false);
				CSNinja.singleNinja.Transporter[i].parent = Camera.main.transform.parent;
			}

			// Finds the player's own entry by matching myId and skips null entries, so other
			// players' records are not changed.
			CSGlobalData.CompetitionProperty tempProperty = PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Find
				(obj => obj != null ? obj.id == PublicHolder.Instance.GlobalData.myId : false);
			if (tempProperty != null)
			{
				tempProperty.dragon = PublicHolder.Instance.GlobalData.ninjaInUse.DragonName;
			}
			
			CSGlobalData.FriendProperty tempFriendProperty = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find
				(obj => obj != null ? obj.id == PublicHolder.Instance.GlobalData.myId : false);
			if (tempFriendProperty != null)
			{
				tempFriendProperty.dragon = PublicHolder.Instance.GlobalData.ninjaInUse.DragonName;
			}

			CSBtnManager.singleBtnManager.ShowMenu1(false);
			CSNinja.singleNinja.PlayAtMenuAnim();
			CSNinja.singleNinja.UpdateMenu1View();
			if(thePic != null)
				Destroy(thePic);
		
			if (picDragon != null)
				Resources.UnloadAsset(picDragon);
		
			if (activeContainer != null)
			{
				activeContainer.SetActive(false);
				// OnFakeDestroy runs only when the container exists, so the camera mask and the
				// trail are restored only then.
				OnFakeDestroy();
			}
		}
	}

	// click button to feed dragon
	public void ClickFeedDragon()
	{
		// Ignores the tap when no mount is shown, or when the mount has no feeds left and is not
		// waiting on one. An unfed mount needs at least 2 energy before feeding; with less, the
		// energy shop opens. A fed mount can be collected once the reward time has come; before
		// that a waiting message is shown.
		if (CurrentDraon == null || CurrentDraon.FeedNum <= 0 && !CurrentDraon.HasFeed)
		{
			return;
		}
		
		DicReward.Clear();
		
		if (!CurrentDraon.HasFeed)
		{
			if (PublicHolder.Instance.GlobalData.Energy.Energy < 2)
			{
				SwrveGameMetricCalculator.Instance.RoadblockedPurchase("energy");
				CSBtnManager.singleBtnManager.ShowBuyEnergy();
				return;
			}
			else
			{
				// before send the data, make sure we are connect to the server
				if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
				{
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickFeedDragon;
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickFeedDragon;

					CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
					PublicHolder.Instance.GlobalData.EnableServer(false);
				}
				else
				{
					OnClickFeedDragon(true);
				}
			}
		}
		else
		{
			// Uses >= here, while ShowFeedState uses >. At the exact reward instant the panel
			// still shows waiting, but a tap collects.
			if (DateTime.Now >= CurrentDraon.TimeToGetReward)
			{
				// before send the data, make sure we are connect to the server
				if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
				{
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetFeedReward;
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnGetFeedReward;

					CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
					PublicHolder.Instance.GlobalData.EnableServer(false);
				}
				else
				{
					OnGetFeedReward(true);
				}
			}
			else
			{
				// The waiting message is "Your " plus the mount's nickname and text 8.
				CSReceiveRewardDialog.Instance.ShowReceivedWord("Your " + CurrentDraon.NickName + " " + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[8],
					2);
			}
		}
	}

	/// <summary>
	/// Network-status callback for collecting. It sends GetDragonFeedReward with the 0-based index
	/// of CurrentDraon.
	/// </summary>
	private void OnGetFeedReward(bool isSuccess)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetFeedReward;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if (isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedReward_Event -= OnGetDraonFeedReward;
			PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedReward_Event += OnGetDraonFeedReward;

			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.GetDragonFeedReward(PublicHolder.Instance.GlobalData.myId,
				(byte) ((int) CurrentDraon.Name - 1), true);
		}
	}

	private void AddRewardToDic(int _type, int _num)
	{
		// The first amount for a type wins. For example, bonus coins from column 7 are added as
		// type 2, and a later reward type 5 that also maps to 2 is then ignored.
		if (!DicReward.ContainsKey(_type))
		{
			DicReward.Add(_type, _num);
		}
	}

	/// <summary>
	/// Reply row 0 holds [0] the code, [1] the mount index, [2], [3] and [10] the feed state, [4]
	/// the reward type, [5] the amount, [6] the new item total, [7] bonus coins, and [8] and [9]
	/// the new coin and jade balances. An unparsable code becomes -2, which matches no case, but
	/// the feed panel is still refreshed.
	/// </summary>
	private void OnGetDraonFeedReward(bool isSuccess, DataFormat.Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedReward_Event -= OnGetDraonFeedReward;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		string rewardContent = String.Empty;
		
		DicReward.Clear();

		if (isSuccess)
		{
			if (tab != null)
			{
				int code = -2;
				if (!int.TryParse(tab.Value[0][0], out code))
				{
					code = -2;
				}
				switch (code)
				{
					case 0:
					{
						// dragon type
						byte dragonType = 0;
						if (!byte.TryParse(tab.Value[0][1], out dragonType))
						{
							dragonType = 0;
						}
						// A mount index from 0 to DragonKind - 1 updates DragonList[index + 1].
						if (dragonType >= 0 && dragonType < PublicHolder.Instance.GlobalData.DragonKind)
						{
							PublicHolder.Instance.GlobalData.DragonList[(int) dragonType + 1].ResetFeedState(tab.Value[0][2],
							tab.Value[0][3], tab.Value[0][10]);

							// reward
							byte rewardType = 0;
							if (!byte.TryParse(tab.Value[0][4], out rewardType))
							{
								rewardType = 0;
							}
							int rewardNum = 0;
							if (!int.TryParse(tab.Value[0][5], out rewardNum))
							{
								rewardNum = 0;
							}
							
							int coinNum = 0;
							if (!int.TryParse(tab.Value[0][7], out coinNum))
							{
								coinNum = 0;
							}
							if (coinNum > 0)
							{
								AddRewardToDic(2, coinNum);
							}
							
							int jadeLeft = 0;
							int coinLeft = 0;
							int.TryParse(tab.Value[0][8], out coinLeft);
							int.TryParse(tab.Value[0][9], out jadeLeft);
							// The deltas must be taken before Bank.Reset overwrites the balances.
							// Jade going from 50 to 65 logs +15.
							int increasedJade = jadeLeft - (int) PublicHolder.Instance.GlobalData.Bank.Jades;
							int increasedCoin = coinLeft - (int) PublicHolder.Instance.GlobalData.Bank.Coins;
							// reset the currency
							PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][8], tab.Value[0][9], false);
							
							string itemName = string.Empty;
							int getItemNum = 0;
							int itemNum = 0;
							// check if we get some item
							if (rewardNum > 0)
							{
								// Reward types map to popup IDs and treasures: 0 is OpenRush as
								// 101, 1 Scroll as 102, 2 Wind as 105, 3 Fire as 104, 4 Thunder as
								// 103, 6 Hammer_Iron as 201. Type 5 is coins under 2 and type 7 is
								// jade under 1. Both currency types reset only their balance.
								switch (rewardType)
								{
									case 0:
										AddRewardToDic(101, rewardNum);
										int.TryParse(tab.Value[0][6], out itemNum);
										// The gain is the new total minus the old one, read before
										// the reset. Holding 4 with a reply total of 6 logs 2
										// gained.
										getItemNum = itemNum - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.OpenRush);
										itemName = "Charge";
										PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.OpenRush,
											tab.Value[0][6]);
										break;
									case 1:
										AddRewardToDic(102, rewardNum);
										int.TryParse(tab.Value[0][6], out itemNum);
										getItemNum = itemNum - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Scroll);
										itemName = "Scroll of Decoy";
										PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Scroll,
											tab.Value[0][6]);
										break;
									case 2:
										AddRewardToDic(105, rewardNum);
										int.TryParse(tab.Value[0][6], out itemNum);
										getItemNum = itemNum - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Wind);
										itemName = "Wind Orb";
										PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Wind,
											tab.Value[0][6]);
										break;
									case 3:
										AddRewardToDic(104, rewardNum);
										int.TryParse(tab.Value[0][6], out itemNum);
										getItemNum = itemNum - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Fire);
										itemName = "Fire Orb";
										PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Fire,
											tab.Value[0][6]);
										break;
									case 4:
										AddRewardToDic(103, rewardNum);
										int.TryParse(tab.Value[0][6], out itemNum);
										getItemNum = itemNum - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Thunder);
										itemName = "Thunder Orb";
										PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Thunder,
											tab.Value[0][6]);
										break;
									case 5:
										AddRewardToDic(2, rewardNum);
										PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][8], false);
										break;
									case 6:
										AddRewardToDic(201, rewardNum);
										int.TryParse(tab.Value[0][6], out itemNum);
										getItemNum = itemNum - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Hammer_Iron);
										itemName = "Hammer";
										PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer_Iron,
											tab.Value[0][6]);
										break;
									case 7:
										AddRewardToDic(1, rewardNum);
										PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][9], false);
										SwrveGameMetricCalculator.Instance.CurrencyGivenEvent("HC1", PublicHolder.Instance.GlobalData.Bank.Coins,
											tab.Value[0][9]);
										break;
								}
							}
							
							// The English name is looked up by ID 401 + mount index for the
							// collect event. The event lists the item gained and each currency
							// change only when it is nonzero.
							string tempStrName = (401 + dragonType) + string.Empty;
							if (IDToEnglishDatabase.database.TryGetValue(401 + dragonType, out tempStrName))
							{
							}

							Dictionary<string, string> swrveInfo = new Dictionary<string, string>();
							swrveInfo.Add("event", "transaction");
							swrveInfo.Add("event_type", "feed_mount");
							swrveInfo.Add("item_name", tempStrName + string.Empty);
							
							if (getItemNum != 0)
							{
								swrveInfo.Add("item_gained", itemName);
								swrveInfo.Add("item_gained_qty", getItemNum + string.Empty);
							}

							if (increasedJade != 0)
							{
								swrveInfo.Add("hc1_change", increasedJade + string.Empty);
							}
							if (increasedCoin != 0)
							{
								swrveInfo.Add("sc1_change", increasedCoin + string.Empty);
							}

							tempStrName = tempStrName.Trim();
							tempStrName = tempStrName.Replace(" ", "_");
							SwrveComponent.Instance.SDK.NamedEvent("transaction.Mount_Collect." + tempStrName, swrveInfo);
						}
					}
						break;
					case -1:
					{
						// dragon type
						byte dragonType = 0;
						if (!byte.TryParse(tab.Value[0][1], out dragonType))
						{
							dragonType = 0;
						}
						
						// Code -1 applies the feed state only when the row has at least 11 fields.
						// It then reports the mount's nickname followed by text 8 in a message.
						if (tab.FieldCount >= 11 && dragonType >= 0 && dragonType < PublicHolder.Instance.GlobalData.DragonKind)
						{
							PublicHolder.Instance.GlobalData.DragonList[(int) dragonType + 1].ResetFeedState(tab.Value[0][2],
							tab.Value[0][3], tab.Value[0][10]);
						}

						rewardContent = PublicHolder.Instance.GlobalData.DragonList[(int) dragonType + 1].NickName +
						                PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[8];
					}
						break;
					case -3:
						break;
				}

				// The feed panel is refreshed whatever the code was. The reward popup opens only
				// if something was added to DicReward.
				ShowFeedState();
				if (DicReward.Count > 0 )
				{
					// Range with int bounds excludes the top, giving 0 to 7. Values 0 to 6 pick
					// texts 9 to 15 and 7 picks text 16. "XX" in the chosen line is then replaced
					// by the nickname.
					int baice = UnityEngine.Random.Range(0, 8);

					String sayMsg = String.Empty;

					switch (baice)
					{
						case 0:
							sayMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[9];
							break;
						case 1:
							sayMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[10];
							break;
						case 2:
							sayMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[11];
							break;
						case 3:
							sayMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[12];
							break;
						case 4:
							sayMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[13];
							break;
						case 5:
							sayMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[14];
							break;
						case 6:
							sayMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[15];
							break;
						default:
							sayMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[16];
							break;
					}

					sayMsg = sayMsg.Replace ("XX", CurrentDraon.NickName);

					// The reward popup is placed under altCanvas and stretched to fill it by
					// zeroing its offsets, then given the rewards, title text 17 and the chosen
					// line.
					GameObject go = Instantiate(ObjReward);
					go.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
					go.transform.localPosition = new Vector2(0, 0);
					go.transform.localScale = Vector3.one;
					RectTransform goRectTransform = go.GetComponent<RectTransform>();
					goRectTransform.anchoredPosition = Vector3.zero;
					goRectTransform.offsetMin = Vector2.zero;
					goRectTransform.offsetMax = Vector2.zero;
					go.GetComponent<CSRewardDialog>().ShowReward(DicReward, string.Empty, string.Empty, string.Empty);
					go.GetComponent<CSRewardDialog>().ShowTitleContent(PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[17], sayMsg);
				}
			}
		}
		
		if (!string.IsNullOrEmpty(rewardContent))
		{
			CSReceiveRewardDialog.Instance.ShowReceivedWord(rewardContent, 2);
		}
	}

	/// <summary>
	/// Network-status callback for feeding. It sends FeedDragon with the 0-based index of
	/// CurrentDraon.
	/// </summary>
	private void OnClickFeedDragon(bool isSuccess)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickFeedDragon;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if (isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_FeedDragon_Event -= OnFeedDragon;
			PublicHolder.Instance.NetworkCallback.Callback_FeedDragon_Event += OnFeedDragon;

			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.FeedDragon(PublicHolder.Instance.GlobalData.myId,
				(byte) ((int) CurrentDraon.Name - 1), true);
		}
	}

	/// <summary>
	/// Reply row 0 holds [0] the code, [1] the mount index, [2], [3] and [6] the feed state, and
	/// [4] and [5] the energy values. An unparsable code becomes -1. Codes -1, -2 and -3 show texts
	/// 20, 19 and 21. Code 0 shows text 18.
	/// </summary>
	private void OnFeedDragon(bool isSuccess, DataFormat.Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_FeedDragon_Event -= OnFeedDragon;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		string feedContent = string.Empty;
		if (isSuccess)
		{
			 if (tab != null)
			 {
				 int code = 0;
				 
				 if (!int.TryParse(tab.Value[0][0], out code))
				 {
					 code = -1;
				 }

				switch (code)
				{
					case 0:
						// On success the lvlup animation plays on the current model and the feed
						// activity is counted. A mount-specific sound plays for four of the names;
						// Satan has none.
						CSNinja.singleNinja.DragonAnim.GetComponent<Animation>().Play("lvlup");
						feedContent = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[18];
						// we have finish the feed quest
						PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.FeedDragon, 1);

						if (CurrentDraon != null)
						{
							switch (CurrentDraon.Name)
							{
								case DragonName.BlackDragon :
									CSAudioControl.singleAudio.PlayAu_BlackDragonSound();
									break;
								case DragonName.GreenDragon:
									CSAudioControl.singleAudio.PlayAu_GreenDragonSound();
									break;
								case DragonName.CuteDragon:
									CSAudioControl.singleAudio.PlayAu_CuteDragonSound();
									break;
								case DragonName.Phenix:
									CSAudioControl.singleAudio.PlayAu_PhenixSound();
									break;
							}
						}
						break;
					case -2:
						feedContent = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[19];
						break;
					case -1:
						feedContent = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[20];
						break;
					case -3:
						feedContent = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[21];
						break;
				}

				 // Codes 0, -2 and -3 carry updated feed and energy data, so the mount's feed
				 // state and the energy are reset and the panel redrawn. Code -1 leaves them
				 // unchanged.
				 if (code == 0 || code == -2 || code == -3)
				 {
					 // dragon type
					 byte dragonType = 0;
					 
					 if (!byte.TryParse(tab.Value[0][1], out dragonType))
					 {
						 dragonType = 0; 
					 }
					 
					 if (dragonType >= 0 && dragonType < PublicHolder.Instance.GlobalData.DragonKind)
					 {
						 PublicHolder.Instance.GlobalData.DragonList[(int) dragonType + 1].ResetFeedState(tab.Value[0][2],
						 	tab.Value[0][3], tab.Value[0][6]);
						 PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][4], tab.Value[0][5]);
						 
						 ShowFeedState();
					 }
				 }
				 
				 // Once the reply is non-null, the feed event is logged for any code, with a fixed
				 // energy change of -2 and the display name of CurrentDraon.
				 string dragonName = string.Empty;
				 switch (CurrentDraon.Name)
				 {
					 case DragonName.BlackDragon:
						 dragonName = "Pendragon";
						 break;
					 case DragonName.GreenDragon:
						 dragonName = "Celadon";
						 break;
					 case DragonName.CuteDragon:
						 dragonName = "Tiny";
						 break;
					 case DragonName.Phenix:
						 dragonName = "Phoenix";
						 break;
					 case DragonName.Satan:
						 dragonName = "Fang";
						 break;
				 }

				 Dictionary<string, string> swrveInfo = new Dictionary<string, string>();
				 swrveInfo.Add("event", "transaction");
				 swrveInfo.Add("event_type", "feed_mount");
				 swrveInfo.Add("item_name", dragonName + string.Empty);

				 swrveInfo.Add("energy_change", "-2");

				 dragonName = dragonName.Trim ();
				 dragonName = dragonName.Replace (" ", "_");
				 SwrveComponent.Instance.SDK.NamedEvent ("transaction.Feed_Mount." + dragonName, swrveInfo);
			 }
		}
		
		if (!string.IsNullOrEmpty(feedContent))
		{
			CSReceiveRewardDialog.Instance.ShowReceivedWord(feedContent, 2);
		}
	}
	
	/// <summary>
	/// Undoes Show's scene changes: refreshes the menu's feed reward count and drops the select
	/// handlers. It also clears the Default layer bit from the UI camera's mask and shows the
	/// ninja's trail and weapon again.
	/// </summary>
	private void OnFakeDestroy()
	{		
		CSBtnManager.singleBtnManager.ShowDragonFeedRewardNum();
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeSelectDragon;
		PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event -= OnSelectDragon;
		Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer("Default"));
		CSNinja.singleNinja.TrailRender.gameObject.SetActive(true);
		CSNinja.singleNinja.PSWeapon.gameObject.SetActive(true);
	}
	
	private void FakeOnEnable()
	{
		// Shows the opening mount, then after 0.2 s makes sure its fly animation is running.
		ShowSelf();
		Invoke("EnsureDragonFly", 0.2f);
	}

	private void EnsureDragonFly()
	{
		// Restarts the fly loop only if the model is idle, so a clip that is already playing keeps
		// running.
		if (!CSNinja.singleNinja.DragonAnim.GetComponent<Animation>().isPlaying)
		{
			CSNinja.singleNinja.DragonAnim.GetComponent<Animation>().Play("fly");
		}
	}
}
