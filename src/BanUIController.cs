/*
 * Keeps one persistent controller that lazily builds, shows and tears down the weapon screens
 * (system, upgrade, evolve, info, evolve effect, dialog, lottery) and sends weapon upgrade and
 * evolve requests to the server. Each screen property instantiates its prefab on first access,
 * fits it to a canvas and caches it until the matching Destroy method clears the field, and the
 * Come methods go through those properties. The upgrade and evolve flows share the b_Inconnecting
 * busy flag and the usedMaterials list. A Request method checks the connection, its RequestBool
 * step turns the open screen's selection into a client call, and the Answer handler parses the
 * reply table, updates the bank and weapon list, passes the result to the screen and sends
 * analytics events.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;
using GameProto;
using DataFormat;

/// <summary>
/// Awake marks the object DontDestroyOnLoad, so the single instance and every screen it caches
/// survive scene loads.
/// </summary>
public class BanUIController : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance, filled by the getter on first access or assigned directly
	/// through the setter.
	/// </summary>
	private static BanUIController _Instance;

	//# weaponSystem
	public GameObject prefab_WeaponSystem;
	/// <summary>
	/// Each cached screen field stays null until its property first builds it, and is set back to
	/// null by the matching Destroy method.
	/// </summary>
	private BanWeaponSystem _banWeaponSystem;

	//# weaponUpgrade
	public GameObject prefab_WeaponUpgrade;
	private BanWeaponUpgrade _banWeaponUpgrade;

	//# weaponEvolute
	public GameObject prefab_WeaponEvolute;
	private BanWeaponEvolute _banWeaponEvolute;

	//# DialogView
	public GameObject prefab_DialogView;
	private BanDialogView _banDialogView;

	//# WeaponInfoView
	public GameObject prefab_WeaponInfoView;
	private BanWeaponInfoView _weaponInfoView;

	//# EvoluteFXView
	public GameObject prefab_EvoluteFXView;
	private BanEvoluteFXView _evoluteFXView;

	//# lotteryView
	public GameObject prefab_lotteryView;
	/// <summary>
	/// Held as a plain GameObject and created through BanTools.CreateObject, without the canvas
	/// parenting the other screens get.
	/// </summary>
	private GameObject _lotteryView;

	public enum PreviousState
	{
		System,
		Upgrade,
		Evolute,
	}
	/// <summary>
	/// Written by ComeLotteryView. If no tracked screen is active at that moment, it keeps its
	/// previous value, which starts as System, the first enum member.
	/// </summary>
	public PreviousState previousState;
	public BanWeaponTemp previousWeaponTemp;


	//# StringTable
	private bool b_MaterialReaded = false;
	
	/// <summary>
	/// Gates AddWeapon; it starts true and nothing in this class changes it.
	/// </summary>
	private bool b_WeaponReaded = true;

	/// <summary>
	/// Busy flag for server calls. The Request methods set it, and it is cleared by a failed
	/// reconnect, by each Answer handler and by ComeWeaponSystem.
	/// </summary>
	public bool b_Inconnecting = false;

	//### weapon evolute
	List<int> usedMaterials;
	/// <summary>
	/// Saved when the evolve request is sent and read by WeaponEvoluteAnswer for the analytics item
	/// name.
	/// </summary>
	private int prevEvolveWepID;


	//@ store this here, to make sure resources won't reupload and dup when scene changed.
	public static BanUIController Instance
	{
		get{

			// On first access the controller prefab is loaded from Resources and instantiated, so
			// its Awake runs and marks it persistent. The coin value is copied from the bank only
			// here, at creation.
			if (_Instance == null)
			{		
				PublicHolder.Instance.GlobalData.Logger(" get ban ui controller ui");
				_Instance = BanTools.CreateObject(Resources.Load("Ban/BanUIController")).GetComponent<BanUIController>();
				
				// init coin
				_Instance.i_Coin = PublicHolder.Instance.GlobalData.Bank.Coins;
			}
			
			return _Instance;
		}
		// Lets other code replace or clear the cached instance; after clearing, the next get
		// builds a new one.
		set{_Instance = value;}
	}
	
	
	void Awake()
	{	
		DontDestroyOnLoad(this.gameObject);
	}



	// ******* ban ui ***************************
	public bool IsActive
	{
		// True while any of these six screens is cached, even when its GameObject is inactive; the
		// lottery view is not counted.
		get { return _banWeaponSystem != null || _banDialogView != null || _banWeaponEvolute != null || _banWeaponUpgrade != null || _weaponInfoView != null || _evoluteFXView != null;}
	}


	public BanWeaponSystem banWeaponSystem
	{
		get
		{
			if (_banWeaponSystem == null)
			{
				_banWeaponSystem = (Instantiate(prefab_WeaponSystem) as GameObject).GetComponent<BanWeaponSystem>();
				// Position, scale and offsets are set while the screen is under mainCanvas. The
				// later SetParent call without a second argument keeps world position, so this
				// layout is carried over in world space when the screen moves.
				_banWeaponSystem.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
				_banWeaponSystem.transform.localPosition = new Vector2(0,0);
				_banWeaponSystem.transform.localScale = Vector3.one;

				// Zero offsets make the rect match its anchors exactly, which fills the parent
				// when the prefab's anchors are stretched.
				var rt = _banWeaponSystem.GetComponent<RectTransform>();
                rt.anchoredPosition = Vector3.zero;

                // Make it expand to fill the whole parent.
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;
			

				_banWeaponSystem.transform.SetParent(CSBtnManager.singleBtnManager.menuContainerTopRoot.transform);
				// Index 0 makes it the first child of the menu root, and UI draws earlier siblings
				// first, so it sits behind that root's other children.
				_banWeaponSystem.transform.SetSiblingIndex(0);
			}
			return _banWeaponSystem;
		}
	}

	/// <summary>
	/// Going through the property builds the screen if it doesn't exist yet, then refreshes its
	/// weapon list.
	/// </summary>
	public void SortWeaponSystem()
	{
		if (banWeaponSystem != null)
		{
			banWeaponSystem.RefreshWeapon();
		}
	}

	/// <summary>
	/// Clears the busy flag, then shows the screen and starts it with the given selection. Update
	/// passes null here.
	/// </summary>
	public void ComeWeaponSystem(BanWeaponTemp BanWeaponTemp)
	{
		b_Inconnecting = false;
		banWeaponSystem.gameObject.SetActive(true);
		banWeaponSystem.selectedWeaponTemp = BanWeaponTemp;
		banWeaponSystem.StartWeapon();
	}






	public BanWeaponUpgrade banWeaponUpgrade
	{
		get
		{
			if (_banWeaponUpgrade == null)
			{
				_banWeaponUpgrade = (Instantiate(prefab_WeaponUpgrade) as GameObject).GetComponent<BanWeaponUpgrade>();
				_banWeaponUpgrade.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
				_banWeaponUpgrade.transform.localPosition = new Vector2(0,0);
				_banWeaponUpgrade.transform.localScale = Vector3.one;
					
				var rt = _banWeaponUpgrade.GetComponent<RectTransform>();
                rt.anchoredPosition = Vector3.zero;

                // Make it expand to fill the whole parent.
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;



				_banWeaponUpgrade.transform.SetParent(CSBtnManager.singleBtnManager.menuContainerTopRoot.transform);
				_banWeaponUpgrade.transform.SetSiblingIndex(0);
			}
			return _banWeaponUpgrade;
		}
	}

	public void ComeWeaponUpgrade(BanWeaponTemp weaponTemp)
	{
		// The guide opens at step 5 only while the new-weapon guide flag is set and the current
		// level index is 2 or higher.
		if(PublicHolder.Instance.GlobalData.isNewWeaponGuide
			&& (PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex >= 2))
			CSNinja.singleNinja.ShowNewWeaponGuide(null, 5);

		banWeaponUpgrade.gameObject.SetActive(true);
		banWeaponUpgrade.selectedWeaponTemp = weaponTemp;
		banWeaponUpgrade.StartWeapon();
	}

	/// <summary>
	/// Destroys the GameObject and nulls the field so the next property access builds a fresh
	/// screen. It does nothing if the screen was never built.
	/// </summary>
	public void DestroyWeaponUpgrade()
	{
		if (_banWeaponUpgrade != null)
		{
			Destroy(_banWeaponUpgrade.gameObject);
			_banWeaponUpgrade = null;
		}
	}





	public BanWeaponEvolute banWeaponEvolute
	{
		get
		{
			if (_banWeaponEvolute == null)
			{
				_banWeaponEvolute = (Instantiate(prefab_WeaponEvolute) as GameObject).GetComponent<BanWeaponEvolute>();
				_banWeaponEvolute.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
				_banWeaponEvolute.transform.localPosition = new Vector2(0,0);
				_banWeaponEvolute.transform.localScale = Vector3.one;
					
				var rt = _banWeaponEvolute.GetComponent<RectTransform>();
                rt.anchoredPosition = Vector3.zero;

                // Make it expand to fill the whole parent.
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;



				_banWeaponEvolute.transform.SetParent(CSBtnManager.singleBtnManager.menuContainerTopRoot.transform);
				_banWeaponEvolute.transform.SetSiblingIndex(0);
			}
			return _banWeaponEvolute;
		}
	}

	public void ComeWeaponEvolute(BanWeaponTemp weaponTemp)
	{
		banWeaponEvolute.gameObject.SetActive(true);
		banWeaponEvolute.selectedWeaponTemp = weaponTemp;
		banWeaponEvolute.StartWeapon();
	}

	public void DestroyWeaponEvolute()
	{
		if (_banWeaponEvolute != null)
		{
			Destroy(_banWeaponEvolute.gameObject);
			_banWeaponEvolute = null;
		}
	}





	public BanDialogView banDialogView
	{
		get
		{
			if (_banDialogView == null)
			{
				_banDialogView = (Instantiate(prefab_DialogView) as GameObject).GetComponent<BanDialogView>();
				// Unlike the menu screens, the dialog is parented to altCanvas and stays there.
				_banDialogView.transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
				_banDialogView.transform.localPosition = new Vector2(0,0);
				_banDialogView.transform.localScale = Vector3.one;
					
				var rt = _banDialogView.GetComponent<RectTransform>();
                rt.anchoredPosition = Vector3.zero;

                // Make it expand to fill the whole parent.
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;
			}
			return _banDialogView;
		}
	}

	// func1 : yesDelegate
	public void ComeDialogView(string str, BanDialogView.YesDelegate func1)
	{
		// The one-callback overload passes true to SetMode and the two-callback overload passes
		// false.
		banDialogView.SetMode(true);
		banDialogView.Read(str);

		// Removing before adding keeps the same delegate from being subscribed twice across
		// repeated calls. Delegates passed in earlier calls remain subscribed until the dialog is
		// destroyed.
		banDialogView.myYesDelegate -= func1;
		banDialogView.myYesDelegate += func1;
	}
	// func1 : yesDelegate
	public void ComeDialogView(string str, BanDialogView.YesDelegate func1, BanDialogView.NoDelegate func2)
	{
		banDialogView.SetMode(false);
		banDialogView.Read(str);

		banDialogView.myYesDelegate -= func1;
		banDialogView.myYesDelegate += func1;

		banDialogView.myNoDelegate -= func2;
		banDialogView.myNoDelegate += func2;
	}


	public void DestroyDialogView()
	{
		if (_banDialogView != null)
		{
			Destroy(_banDialogView.gameObject);
			_banDialogView = null;
		}
	}





	public BanWeaponInfoView weaponInfoView
	{
		get
		{
			if (_weaponInfoView == null)
			{
				_weaponInfoView = (Instantiate(prefab_WeaponInfoView) as GameObject).GetComponent<BanWeaponInfoView>();
				_weaponInfoView.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
				_weaponInfoView.transform.localPosition = new Vector2(0,0);
				_weaponInfoView.transform.localScale = Vector3.one;
					
				var rt = _weaponInfoView.GetComponent<RectTransform>();
                rt.anchoredPosition = Vector3.zero;

                // Make it expand to fill the whole parent.
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;
			}
			return _weaponInfoView;
		}
	}

	// just show info
	public void ComeWeaponInfoView(int weaponID)
	{
		// The ID overload reads base data for a weapon type; the BanWeapon overload reads a
		// specific weapon, including its boost values.
		weaponInfoView.Read(weaponID);
	}

	// show info with boost value
	public void ComeWeaponInfoView(BanWeapon weapon)
	{
		weaponInfoView.Read(weapon);
	}


	public void DestroyWeaponInfoView()
	{
		if (_weaponInfoView != null)
		{
			Destroy(_weaponInfoView.gameObject);
			_weaponInfoView = null;
		}
	}




	public BanEvoluteFXView evoluteFXView
	{
		get
		{
			if (_evoluteFXView == null)
			{
				_evoluteFXView = (Instantiate(prefab_EvoluteFXView) as GameObject).GetComponent<BanEvoluteFXView>();
				_evoluteFXView.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
				_evoluteFXView.transform.localPosition = new Vector2(0,0);
				_evoluteFXView.transform.localScale = Vector3.one;
					
				var rt = _evoluteFXView.GetComponent<RectTransform>();
                rt.anchoredPosition = Vector3.zero;

                // Make it expand to fill the whole parent.
                rt.offsetMin = Vector2.zero;
                rt.offsetMax = Vector2.zero;
			}
			return _evoluteFXView;
		}
	}



	// func1 : yesDelegate
	public void ComeEvoluteFXView(BanWeapon weapon, BanEvoluteFXView.YesDelegate func1)
	{
		// Passes the weapon's targetWeaponID, not its own ID, to the effect view.
		evoluteFXView.Read(weapon.targetWeaponID);

		evoluteFXView.myYesDelegate -= func1;
		evoluteFXView.myYesDelegate += func1;
	}

	

	public void DestroyEvoluteFXView()
	{
		if (_evoluteFXView != null)
		{
			Destroy(_evoluteFXView.gameObject);
			_evoluteFXView = null;
		}
	}








	public GameObject lotteryView
	{
		get
		{
			if (_lotteryView == null)
			{
				// Created with BanTools.CreateObject only; it gets no canvas parent, sibling order
				// or offset setup here.
				_lotteryView = BanTools.CreateObject(prefab_lotteryView);
			}
			return _lotteryView;
		}
	}

	public void ComeLotteryView(BanWeaponTemp selectedWeaponTemp)
	{
		previousWeaponTemp = selectedWeaponTemp;
		// Checks system, then upgrade, then evolve, and the first active screen sets the state the
		// lottery returns to.
		if (_banWeaponSystem != null && _banWeaponSystem.gameObject.activeSelf)
		{
			previousState = PreviousState.System;
		}
		else if (_banWeaponUpgrade != null && _banWeaponUpgrade.gameObject.activeSelf)
		{
			previousState = PreviousState.Upgrade;
		}
		else if (_banWeaponEvolute != null && _banWeaponEvolute.gameObject.activeSelf)
		{
			previousState = PreviousState.Evolute;
		}
		PublicHolder.Instance.GlobalData.Logger("state:" + previousState.ToString());
		lotteryView.SetActive(true);

	}

	public void DestroyLotteryView()
	{
		if (_lotteryView != null)
		{
			Destroy(_lotteryView);
			_lotteryView = null;
		}
	}



	/// <summary>
	/// Alias for the global weapon list. AddWeapon and RemoveWeaponAfterEvolute change that shared
	/// list directly.
	/// </summary>
	public List<BanWeaponTemp> list_BanWeaponTemp { get { return PublicHolder.Instance.GlobalData.list_BanWeaponTemp;}}
	
	
	
	public bool IsMaterialReaded()
	{
		b_MaterialReaded = true;
		return b_MaterialReaded;
	}





	/// <summary>
	/// The 1000000 default is overwritten with the bank balance when the Instance getter creates
	/// the controller. UpdateCoin writes this value back to the bank only when b_UseInternet is
	/// set.
	/// </summary>
	public ulong i_Coin = 1000000;
	public bool b_UseInternet = true;
	public bool b_ReuseCell = true;

	public void UpdateCoin()
	{
		if (b_UseInternet)
		{
			PublicHolder.Instance.GlobalData.Bank.ResetCoin(i_Coin.ToString());
			
			PublicHolder.Instance.GlobalData.Logger("UpdateCoin:" + i_Coin.ToString());
		}
	}






	void Update()
	{
		// Pressing O opens the weapon system screen with no weapon selected.
		if (Input.GetKeyDown(KeyCode.O))
		{
			ComeWeaponSystem(null);
		}
	}








	/// <summary>
	/// Logging-only handlers matching the dialog callback shape.
	/// </summary>
	void MyYes()
	{
		PublicHolder.Instance.GlobalData.Logger("MyYes");
	}

	void MyNo()
	{
		PublicHolder.Instance.GlobalData.Logger("MyNo");
	}




	// server side -----------------------------------------------

	public void WeaponUpgradeRequest()
	{
		// Calls made while a request is in flight are dropped.
		if (!b_Inconnecting)
		{
			b_Inconnecting = true;

			// When the heartbeat fails, the send queue is cleared, the wait circle is shown and
			// the server is disabled. WeaponUpgradeRequestBool then runs from the network status
			// event with the reconnect result. When the heartbeat succeeds it runs at once with
			// true.
			if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
            {
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= WeaponUpgradeRequestBool;
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += WeaponUpgradeRequestBool;

                // 清空发送的数据包和显示的界面
                PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

                PublicHolder.Instance.GlobalData.EnableServer(false);
            }
            else
                WeaponUpgradeRequestBool(true);
		}
	}
    
    private void WeaponUpgradeRequestBool(bool isSuccess)
    {
        // Hides the wait circle and unsubscribes on both paths, so a single status change starts
        // at most one request.
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= WeaponUpgradeRequestBool;
        if(isSuccess)
        {
            uint weaponId = (uint)banWeaponUpgrade.selectedWeaponTemp.id;
			uint roleId = (uint)PublicHolder.Instance.GlobalData.myId;
			uint weaponInstId = (uint)banWeaponUpgrade.selectedWeaponTemp.instID;
			List<MaterialData> MaterialList = new List<MaterialData>();
			usedMaterials = new List<int>();
            
			// One type code per material slot, matching the five pairs StrengthenWeapon takes.
			// Each filled slot gets 2 for a material item or 1 for a consumed weapon. Unfilled
			// slots stay 0 with an id of 0.
			byte[] useArray = new byte[5];
           
			for (int i = 0 ; i < banWeaponUpgrade.list_Material.Count; ++i)
            {
				var material = banWeaponUpgrade.list_Material[i];

				MaterialData tempData = new MaterialData();
				tempData = new MaterialData();

				usedMaterials.Add(material.weaponID);

				//---item
				if (BanTools.IsMaterial (material.weaponID))
				{
					useArray [i] = 2;
					// A material item sends its template id. A weapon sends its instance id, and
					// its weaponId and weaponLv appear only in the log line, because only ids
					// reach the client call.
					tempData.id = (ulong)material.banWeaponTemp.id;
				}
				else
				{
					useArray [i] = 1;
					tempData.id = material.banWeaponTemp.instID;
					tempData.weaponId = (uint)material.weaponID;
					tempData.weaponLv = (uint)material.curLevel;
				}
				
			    MaterialList.Add(tempData);
			}
            
			// Ids are copied in the same order as useArray, so slot i pairs type code useArray[i]
			// with ids[i].
			ulong[] ids = new ulong[5];
			
			for(int i = 0;i < MaterialList.Count; ++i)
			{
				ids[i] = MaterialList[i].id;
			}
            
			PublicHolder.Instance.GlobalData.Logger("---------Request---------:" + weaponId + " roleId:" + roleId + " weaponInstId:" + weaponInstId + " list:" + BanTools.Serialize(MaterialList));

			// The answer handler is subscribed before the request is sent, and remove-then-add
			// keeps it subscribed only once.
			PublicHolder.Instance.NetworkCallback.Callback_StrengthenWeapon_Event -= WeaponUpgradeAnswer;
			PublicHolder.Instance.NetworkCallback.Callback_StrengthenWeapon_Event += WeaponUpgradeAnswer;
            
            // 显示操作界面
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            
			PublicHolder.Instance.GlobalData.client.StrengthenWeapon(roleId, weaponInstId, useArray[0], ids[0], useArray[1], ids[1],
			                                                             useArray[2], ids[2], useArray[3], ids[3], useArray[4], ids[4], true);
        }
        else
        {
            b_Inconnecting = false;
        }
    }
    
    private void WeaponUpgradeAnswer(bool isSuccess, DataFormat.Table tab)
    {
        // Unsubscribing here means each request is handled by exactly one call of this method.
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_StrengthenWeapon_Event -= WeaponUpgradeAnswer;
        // The busy flag is cleared for every reply, so later upgrade requests are accepted.
        b_Inconnecting = false;
        Debug.LogWarning(tab);

        // Row 0 of the reply holds the result code, new coin balance, weapon instance id, weapon
        // id, level and exp in columns 0 to 5. A result code that doesn't parse becomes -1.
        if(isSuccess && tab != null)
        {
            int answer = -1;
            if(!int.TryParse(tab.Value[0][0], out answer))
            {
                answer = -1;
            }

            if(answer == (int)ServerErrorCode.ERROR_CODE_SUCCESS)
            {
                // The change is the server's balance minus the local balance, so it must be
                // computed before ResetCoin. For example, a local 1200 and a server 1000 give
                // -200.
                int beforeSCoin = (int)PublicHolder.Instance.GlobalData.Bank.Coins;
                int.TryParse (tab.Value [0] [1], out beforeSCoin);
                int changedSCoin = beforeSCoin - (int)PublicHolder.Instance.GlobalData.Bank.Coins;
                
                PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][1]);
                
                WeaponStrengthenAck ack = new WeaponStrengthenAck();
                
                ulong weaponInstId = 0;
                if(!ulong.TryParse(tab.Value[0][2], out weaponInstId))
                    weaponInstId = 0;
                
                uint weaponId = 0;
                if(!uint.TryParse(tab.Value[0][3], out weaponId))
                    weaponId = 0;
                
                uint weaponLv = 0;
                if(!uint.TryParse(tab.Value[0][4], out weaponLv))
                    weaponLv = 0;
                
                uint exp = 0;
                if(!uint.TryParse(tab.Value[0][5], out exp))
                    exp = 0;
                
                int curLv = banWeaponUpgrade.selectedWeaponTemp.curLevel;
	            int curExp = banWeaponUpgrade.selectedWeaponTemp.curExp;
	            
	            // Change in cumulative exp. With level 2 ExpSUM 100, curExp 30, new level 3 ExpSUM
	            // 250 and exp 20, the result is 270 - 130 = 140.
	            int changedExp = (int)(BanDataManager.Instance.GetWeaponExp((int)weaponLv).ExpSUM + (int)(exp)
	                                 - (BanDataManager.Instance.GetWeaponExp(curLv).ExpSUM + curExp));

	            // At the same level, only the in-level exp differs; for example, exp 70 with
	            // curExp 40 gives 30.
	            if(weaponLv == curLv)
	            {
	            	changedExp = (int)exp - curExp;
	            }
	            
                int changedLevel = (int)weaponLv;
				
				ack.weaponInstId = weaponInstId;
				ack.weaponLv = weaponLv;
				ack.weaponId = weaponId;
				ack.exp = exp;
				
				#region swrve
				// Looks up a readable weapon name for the analytics event and falls back to the
				// numeric id when there is no entry.
				string weap_str = "" + weaponId;
				if (!IDToEnglishDatabase.database.TryGetValue((int)weaponId, out weap_str))
					weap_str = "" + weaponId;
				
				// Reads usedMaterials[0], so it expects the request to have recorded at least one
				// material.
				string mat1_str = "" + usedMaterials[0];
				IDToEnglishDatabase.database.TryGetValue(usedMaterials[0], out mat1_str);
				
				var param = new Dictionary<string, string>()
				{
					{"event", "transaction"},
					{"event_type", "upgrade"},
					{"event_subtype", "upgrade_weapon"},
					{"item_name", weap_str},
					{"level_base", curLv + ""},
					{"level_new", weaponLv + ""},
					{"weapon_xp", changedExp + ""},
					{"sc1_change", changedSCoin + ""},
					{"material_1", mat1_str},
				};
				
				// Additional materials are keyed material_2, material_3 and so on, in request
				// order.
				for( int i = 1; i < usedMaterials.Count;++i)
				{
					mat1_str = "" + usedMaterials[i];
					IDToEnglishDatabase.database.TryGetValue(usedMaterials[i], out mat1_str);
					
					param.Add("material_" + (i+1), mat1_str);
				}
				
				// The name becomes part of the event name with spaces turned into underscores, so
				// " Iron Blade " becomes "Iron_Blade".
				weap_str = weap_str.Trim();
				weap_str = weap_str.Replace(" ", "_");
				
				SwrveComponent.Instance.SDK.NamedEvent("transaction.weapon_upgrade." + weap_str, param);
				#endregion
				
				// The upgrade screen applies the parsed instance id, weapon id, level and exp.
				banWeaponUpgrade.DoUpgrade(ack);
            }
            else
            {
                // On failure, shows the localized failure text followed by the result code for 2
                // seconds.
                CSReceiveRewardDialog.Instance.ShowReceivedWord(BanStringController.Instance.GetString((int)StringList.StringID.GET_ITEM_FAILED) + answer.ToString(), 2.0f);
            }
        }
    }
    
    
    // weapon evolute
	public void WeaponEvoluteRequest()
	{
		// Uses the same busy guard and heartbeat or reconnect path as WeaponUpgradeRequest.
		if (!b_Inconnecting)
		{
			b_Inconnecting = true;
			
			if(!PublicHolder.Instance.GlobalData.client.HeartBeat())
            {
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= WeaponEvoluteRequestBool;
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += WeaponEvoluteRequestBool;

                // 清空发送的数据包和显示的界面
                PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;

                PublicHolder.Instance.GlobalData.EnableServer(false);
            }
            else
                WeaponEvoluteRequestBool(true);
		}
	}
	
	private void WeaponEvoluteRequestBool(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= WeaponEvoluteRequestBool;
        if(isSuccess)
        {
        	uint weaponId = (uint)banWeaponEvolute.selectedWeaponTemp.id;
			uint roleId = PublicHolder.Instance.GlobalData.myId;
			ulong weaponInstId = banWeaponEvolute.selectedWeaponTemp.instID;
           
            // Saved before the call so the answer handler can name the weapon in analytics.
            prevEvolveWepID = (int)weaponId;

			PublicHolder.Instance.NetworkCallback.Callback_EvolveWeapon_Event -= WeaponEvoluteAnswer;
			PublicHolder.Instance.NetworkCallback.Callback_EvolveWeapon_Event += WeaponEvoluteAnswer;
            
			// Three slots match EvolveWeapon's three material parameters. The loop runs up to the
			// weapon's materialCount but fills only the slots that have a material. For example,
			// materialCount 3 with two materials gives [a, b, 0].
			ulong[] ids = new ulong[3];
			usedMaterials = new List<int>();
			
			for (int i = 0; i < banWeaponEvolute.selectedWeaponTemp.ToBanWeapon().materialCount; ++i)
			{
				if (i < banWeaponEvolute.list_Material.Count)
				{
					ids[i] = banWeaponEvolute.list_Material[i].weaponInstID;
					usedMaterials.Add(banWeaponEvolute.list_Material[i].weaponID);
				}
			}
			
			// The answer handler was subscribed above, before this call is sent.
			PublicHolder.Instance.GlobalData.client.EvolveWeapon(roleId, weaponInstId, ids[0], ids[1], ids[2], true);
			PublicHolder.Instance.GlobalData.Logger("---------Request--------- level:" + banWeaponEvolute.selectedWeaponTemp.curLevel + "weaponId:" + weaponId + " roleId:" + roleId + " weaponInstId:" + weaponInstId);
        }
        else
        {
            b_Inconnecting = false;
        }
    }



    private void WeaponEvoluteAnswer(bool isSuccess, DataFormat.Table tab)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_EvolveWeapon_Event -= WeaponEvoluteAnswer;
        b_Inconnecting = false;
        
        Debug.LogWarning(tab);
		
        if(isSuccess && tab != null)
        {
        	// A result code that doesn't parse becomes ERSVR_OTHER_ERROR. On any non-success code
        	// the only effect is the cleared busy flag.
        	int answer = 0;
            if(!int.TryParse(tab.Value[0][0], out answer))
            {
                answer = (int)ServerErrorCode.ERSVR_OTHER_ERROR;
            }
            
            if(answer == (int)ServerErrorCode.ERROR_CODE_SUCCESS)
            {
            	#region get_info
	            ulong newWpnInstId = 0;
                // A missing or zero new instance id or weapon id returns early, before the bank,
                // weapon list or screen change.
                if(!ulong.TryParse(tab.Value[0][1], out newWpnInstId) || newWpnInstId <= 0)
                {
                	return;
                }
                
                uint newWpnId = 0;
                if(!uint.TryParse(tab.Value[0][2], out newWpnId) || newWpnId <= 0)
                {
					return;
                }
                
                byte isTargetWpn = 1;
                if(!byte.TryParse(tab.Value[0][3], out isTargetWpn))
                {
                    isTargetWpn = 1;
                }

                
                uint sCoin;
                if(!uint.TryParse(tab.Value[0][4], out sCoin))
                    sCoin = 0;
                
                // Coin and jade changes are computed from columns 5 and 6 against local balances
                // before Bank.Reset overwrites them.
                int beforeSCoin = (int)PublicHolder.Instance.GlobalData.Bank.Coins;
                int.TryParse (tab.Value [0] [5], out beforeSCoin);
                int changedSCoin = beforeSCoin - (int)PublicHolder.Instance.GlobalData.Bank.Coins;
                
                int beforeHCoin = (int)PublicHolder.Instance.GlobalData.Bank.Jades;
                int.TryParse (tab.Value [0] [6], out beforeHCoin);
                int changedHCoin = beforeHCoin - (int)PublicHolder.Instance.GlobalData.Bank.Jades;
                
                PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][5], tab.Value[0][6]);
                
                // Columns 7 to 9 hold consumed weapon instance ids; 0 marks an empty slot.
                ulong usedWpn1 = 0;
                if(!ulong.TryParse(tab.Value[0][7], out usedWpn1))
                    usedWpn1 = 0;

                ulong usedWpn2 = 0;
                if(!ulong.TryParse(tab.Value[0][8], out usedWpn2))
                    usedWpn2 = 0;

                ulong usedWpn3 = 0;
                if(!ulong.TryParse(tab.Value[0][9], out usedWpn3))
                    usedWpn3 = 0;
				#endregion

                // Each consumed weapon is removed from the global list before the evolve screen
                // updates.
                if(usedWpn1 > 0)
                    RemoveWeaponAfterEvolute(usedWpn1);
                
                if(usedWpn2 > 0)
                    RemoveWeaponAfterEvolute(usedWpn2);
            
                if(usedWpn3 > 0)
                    RemoveWeaponAfterEvolute(usedWpn3);

				banWeaponEvolute.DoEvolute();
				
				#region swrve
				string weap_str = "" + prevEvolveWepID;
				IDToEnglishDatabase.database.TryGetValue(prevEvolveWepID, out weap_str);
				
				// Reads usedMaterials[0], so at least one material must have been recorded at
				// request time.
				string mat1_str = "" + usedMaterials[0];
				IDToEnglishDatabase.database.TryGetValue(usedMaterials[0], out mat1_str);
				
				var param = new Dictionary<string, string>()
				{
					{"event", "transaction"},
					{"event_type", "upgrade"},
					{"event_subtype", "evolve_weapon"},
					{"item_name", weap_str},
					{"sc1_change", changedSCoin + ""},
					{"hc1_change", changedHCoin + ""},
					{"material_1", mat1_str},
				};
				
				for( int i = 1; i < usedMaterials.Count;++i)
				{
					mat1_str = "" + usedMaterials[i];
					IDToEnglishDatabase.database.TryGetValue(usedMaterials[i], out mat1_str);
					
					param.Add("material_" + (i+1), mat1_str);
				}
				
				SwrveComponent.Instance.SDK.NamedEvent("transaction.weapon_evolve", param);
				#endregion
				
				#region adjust
				
				// Sends an Adjust event after each successful evolve, after the analytics event.
				var evt = new com.adjust.sdk.AdjustEvent("YOUR_ADJUST_EVENT_TOKEN");
				com.adjust.sdk.Adjust.trackEvent(evt);
				#endregion
            }
        }
    }
    
    private void RemoveWeaponAfterEvolute(ulong _weaponInstId)
    {
        // Finds the first weapon with this instance id and removes only that entry. It does
        // nothing when no entry matches.
        BanWeaponTemp temp = PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Find((obj) =>
                                                                                  {
            return (obj.instID == _weaponInstId);
        });
        
        if(temp != null)
            PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Remove(temp);
    }





	public void AddWeapon(ulong instID, int weaponID, int weaponLevel)
	{
		// Adds a new weapon entry to the shared global list and logs the instance id, only while
		// b_WeaponReaded is set.
		if (b_WeaponReaded)
		{
			PublicHolder.Instance.GlobalData.Logger("add weapon id is " + instID, true);

			var temp = new BanWeaponTemp(weaponID, weaponLevel, instID);
			list_BanWeaponTemp.Add(temp);
		}
	}
}
