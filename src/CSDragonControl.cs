/*
 * Runs the dragon selection panel: a dragged carousel of dragon icons with momentum and snapping,
 * a detail view of the centred dragon, and its unlock, select, level-up and feed requests. Update
 * turns touches into container motion, and CheckListPos scales each item by its distance to
 * TrShowPos. CheckDragonPos or ClickChooseDragon wait for motion to stop; then ShowDragon points
 * the shared dragonHandler and CurrentDraon at one dragon and refreshes the model, lock panels,
 * feed state and level data. Each server action checks the connection, registers its callback once
 * and shows the wait circle. Its callback unsubscribes, reads row 0 of the reply and refreshes the
 * view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataFormat;
using Random = UnityEngine.Random;

public class CSDragonControl : MonoBehaviour
{
	/// <summary>
	/// Gates all of Update; ShowSelf sets it to true.
	/// </summary>
	public bool isShowingSelf;
	
	/// <summary>
	/// Dragon icons indexed by dragon index (DragonName minus one); ShowSelf copies them into
	/// ListSelectItems in ListIntItems order.
	/// </summary>
	public GameObject[] ObjItems;
	/// <summary>
	/// Parallel to ListIntItems: entry i is the icon for dragon index ListIntItems[i], so iListPos
	/// indexes both lists at once.
	/// </summary>
	public List<GameObject> ListSelectItems;  // list save the enabled item for display
	public List<int> ListIntItems;  // list save the enabled item for display
	public Transform TrShowPos;  // the pos that display big dragon
	/// <summary>
	/// World-x distance from TrShowPos within which an item is enlarged, tilted and lifted; beyond
	/// it the item is reset to normal. It is used as a divisor, so it must not be zero.
	/// </summary>
	public int intShowDis;
	/// <summary>
	/// Local y lift of an item sitting exactly on TrShowPos; it falls off linearly to zero at
	/// intShowDis.
	/// </summary>
	public int intYoffset;
	public Transform TrItemsContainer;
	private Ray ray;
	public Vector3 preContainerPos;
	/// <summary>
	/// Mouse x at press time; the release compares against it so that drags of 30 pixels or less do
	/// not start coasting.
	/// </summary>
	public float preMousePos;
	/// <summary>
	/// Mouse x of the previous frame while dragging; each frame's delta moves the container, and
	/// the last delta sets the release speed.
	/// </summary>
	public float curMousePos;
	private bool isTouchArea;
	/// <summary>
	/// Release speed in pixels per second taken from the last frame's delta; positive means the
	/// finger moved right.
	/// </summary>
	public float speed;
	/// <summary>
	/// Remaining coasting speed: it starts at half the release speed, capped at 600, and is eased
	/// toward zero each frame; coasting ends once it is 80 or below.
	/// </summary>
	public float flStopDis;
	public bool isSpeedDown;  // container move to right; for check to revise
	public bool isSpeedUp;    // container move to left; for check to revise
	/// <summary>
	/// Limits for the container's local x; ShowSelf derives ILeftValue from IRightValue at 70 units
	/// per item.
	/// </summary>
	public int ILeftValue;
	public int IRightValue;
	/// <summary>
	/// Local x spacing between neighbouring icons inside the container.
	/// </summary>
	public int IitemSpace;
	public bool isTreasureMove;   // used to let commodity move one direction to show and locate in the middle
	/// <summary>
	/// Set by drags, icon clicks and ShowSelf; while isTreasureMove is true, Update slides the
	/// container until this item is within 5 units of TrShowPos.
	/// </summary>
	public int iListPos; // the array pos of dragon at center
	public int iPrePos;
	/// <summary>
	/// Gain of the centering move: each frame the container shifts by distance times deltaTime
	/// times factor, so it slows as it nears the target.
	/// </summary>
	public int factor;
	/// <summary>
	/// Extra scale at the exact centre: an item on TrShowPos reaches 1 + flEnlargeFactor, and items
	/// scaled at least 1 + flEnlargeFactor/2 count as centred when a dragon is picked.
	/// </summary>
	public float flEnlargeFactor;
	
	private bool isCharacterMove;
	/// <summary>
	/// Local position of this panel after ShowSelf parents it to the main camera.
	/// </summary>
	public Vector3 vPosOnCamera;
	
	public Transform Tr_DragonState;
	public PackedSprite PS_DragonState;
	public Transform TrDragonSelect;
	public Transform TrDragonLockByMoney;
	public Transform TrDragonLockByPiece;
	public Transform TrDragonLockBy7Days;
	public Transform TrDragonBuyBtn;
	public SpriteText STDragonCurPiece;
	public PackedSprite PS_DragonMoneyLogo;
	public CCNumericSprite ST_DragonCost;
	/// <summary>
	/// Indexed by dragon index; for each dragon, CheckDragonLockState shows either its lock logo or
	/// its use-state sprite.
	/// </summary>
	public PackedSprite[] PSDragonLockLogo;
	public PackedSprite[] PSDragonUseState;
	public Transform TrDragonNewLogo;
	
	public PackedSprite PSDragonName;
	public SpriteText STDragonScore;
	public SpriteText STDragonDis;
	public SpriteText STDragonDes;
	public SpriteText STCuteDragonSkill;
	/// <summary>
	/// Runtime copy of the loaded dragon texture that is put on the shown model; it is destroyed
	/// before the next load and when the panel closes.
	/// </summary>
	private Texture2D thePic;
	private UnityEngine.Object picDragon;
	
	public SpriteText STDragonSelectState; // should display 'According to Bonus' or selected
	
	public SpriteText STDragonSkill;
	public SpriteText STDragonFeed;
	public Transform TrDragonSelected;
	
	public Transform TrAllFeedStates;
	public Transform[] TrFeedDragonState; // 0: need feed, create new task - slowest. 1: has task, but cannot get reward till 16:00. 2: has task and ready to get reward. 3: neither has task or ready for reward
	public SpriteText STTimeLeft;
	public SpriteText STFeedNumLeft;
	public GameObject ObjReward;
	
	//for dragon bonus
	public SpriteText txFlyBonusValue;
	public SpriteText txFlyBonusNextValue;
	public SpriteText txFeedBonusValue;
	public SpriteText txFeedBonusNextValue;
	
	//for dragon level up
	public GameObject BtnBeastLvUp;//升级按钮
	
	public GameObject levelupItem1;
	public GameObject levelupItem2;
	public GameObject levelupItem3;
	
	public SpriteText txItem1Value;
	public SpriteText txItem2Value;
	public SpriteText txItem3Value;
	
	public SpriteText fullLevelTips;
	public SpriteText levelTips;
	
	public GameObject btnContent;
	public GameObject doLevelupBtn;
	public GameObject levelUpDisable;
	
	public SpriteText txItem1CurValue;
	public SpriteText txItem2CurValue;
	public SpriteText txItem3CurValue;
	
	public GameObject goItem1FinishoMark1;//灭火标志的背面
	public GameObject goItem1FinishoMark2;//对勾
	
	public GameObject goItem2FinishoMark1;
	public GameObject goItem2FinishoMark2;
	
	public GameObject goItem3FinishoMark1;
	public GameObject goItem3FinishoMark2;
	
	private MobileClient.DragonAdditionTable dragonAddTable;
	private MobileClient.DragonUsedTable dragonUsedTable;
	
	public GameObject TipDlg;//龙进化的提示框
	private int m_nBeastPos;//当前查看龙的索引
	public GameObject ObjUpEffect_Dragon;//mount升级特效
	
	// for dragon level display
	public SpriteText STDragonLv;
	public Transform TrDragonLv;
	
/// <summary>
/// Dragon in use when ShowSelf ran; on close it is compared with the current one to decide whether
/// a select request must go to the server.
/// </summary>
private byte preDragon;
	
	/// <summary>
	/// Data of the dragon in the detail view, set in ShowDragon from DragonList by the handler's
	/// name; it drives the feed countdown and the feed actions.
	/// </summary>
	private CSGlobalData.DragonProperty CurrentDraon;
	/// <summary>
	/// True only while feed state 1 is shown, so that Update keeps refreshing the countdown text.
	/// </summary>
	private bool isFindingTreasure;
	/// <summary>
	/// Reward type to amount for the reward dialog, filled by OnGetDraonFeedReward.
	/// </summary>
	private Dictionary<int, int> DicReward = new Dictionary<int, int>();
	
	/// <summary>
	/// Registers the back-to-shop handler for the Android back button and caches the two dragon
	/// tables that Do_UpdateData and ClickBeastLevelUp read; a missing table is only logged.
	/// </summary>
	private void Awake()
	{
		AndroidBackButtonHandler.Instance.AddEvent(ClickDragonBackToShop);
		
		MobileClient.TableManager tableMgr = MobileClient.SystemEnv.GetInstance().GetManager<MobileClient.TableManager>();
		
		if(null == tableMgr)
		{
			PublicHolder.Instance.GlobalData.Logger("tableMgr == null", true);
		}
		dragonAddTable = tableMgr.GetTable<MobileClient.DragonAdditionTable>();
		if(null == dragonAddTable)
		{
			PublicHolder.Instance.GlobalData.Logger("DragonAdditionTable == null", true);
		}
		dragonUsedTable = tableMgr.GetTable<MobileClient.DragonUsedTable>();
		if(null == dragonUsedTable)
		{
			PublicHolder.Instance.GlobalData.Logger("DragonUsedTable == null", true);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Input, coasting and centering run only on the main menu while the panel is showing.
		if(GameState.MainMenu == PublicHolder.Instance.GlobalData.theGameState && isShowingSelf)
		{
			if(isFindingTreasure)
			{
				if(null != CurrentDraon)
				{
					// The countdown text is refreshed every 30th frame. An empty string from
					// GetTimeLeft means the wait is over, so ShowFeedState recomputes the state,
					// which switches isFindingTreasure off unless the state is still 1.
					if(Time.frameCount%30 == 0)
					{
						string _str = CurrentDraon.GetTimeLeft();
						if(string.IsNullOrEmpty(_str))
						{
							ShowFeedState();
						}
						else
						{
							STTimeLeft.Text = _str;
						}
					}
				}
				else
				{
					isFindingTreasure = false;
				}
			}
			
			RaycastHit transHit;

			// A press counts as a drag only when the ray hits a collider tagged "scrollArea". It
			// cancels coasting and centering and records the start x for the release test.
			if (Input.GetMouseButtonDown(0))
			{
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast (ray, out transHit, Mathf.Infinity))
				{
					if (transHit.collider.tag == "scrollArea")
					{
						
						isSpeedUp = false;
						isSpeedDown = false;
						isTreasureMove = false;
						preContainerPos = TrItemsContainer.transform.localPosition;
						preMousePos = Input.mousePosition.x;
						curMousePos = Input.mousePosition.x;
						isTouchArea = true;  // press the bar and move
					}
				}
			}
			
			// While the button is held, coasting stays off. The container follows the finger at
			// 0.4 of its per-frame movement, clamped to [ILeftValue, IRightValue]; a 50 pixel move
			// shifts it 20 units.
			if (Input.GetMouseButton(0))
			{
				isSpeedUp = false;
				isSpeedDown = false;
				if(isTouchArea)
				{
					CheckListPos();
					
					float move = (Input.mousePosition.x - curMousePos)*0.4f;
					
					curMousePos = Input.mousePosition.x;
					
					TrItemsContainer.transform.localPosition += new Vector3(move, 0, 0);
					if(TrItemsContainer.localPosition.x > IRightValue)
					{
						TrItemsContainer.localPosition = new Vector3(IRightValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
					}
					if(TrItemsContainer.localPosition.x < ILeftValue)
					{
						TrItemsContainer.localPosition = new Vector3(ILeftValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
					}
				}
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				
				iPrePos = iListPos;
				if(isTouchArea)
				{
					// Speed uses only the last frame: 10 pixels in 0.02 s gives 500, so flStopDis
					// becomes 250.
					speed = (Input.mousePosition.x - curMousePos)/Time.deltaTime;
					
					isSpeedUp = false;
					isSpeedDown = false;
					
					// Coasting starts only when the whole drag exceeded 30 pixels; a rightward
					// release sets isSpeedDown and a leftward one sets isSpeedUp.
					if(Mathf.Abs(Input.mousePosition.x - preMousePos) > 30)
					{
						if(speed >= 0)
						{
							isSpeedDown = true;
						}
						else
						{
							isSpeedUp = true;
						}
					}
					
					// 0.5秒是speed为0时的距离，按比例计算速度
					flStopDis = Mathf.Abs(speed)*0.5f;
					
					if(flStopDis > 600)
					{
						flStopDis = 600;
					}
					
					isTouchArea = false;
	
	
					// CheckDragonPos re-invokes itself every 0.1 s until coasting and centering
					// are over, then picks and shows the centred dragon.
					Invoke("CheckDragonPos", 0.1f);
				}
			}
			
			// Coasting left: the container moves left by flStopDis per second while
			// iTween.FloatUpdate eases flStopDis toward 0. When it is 80 or less, the last
			// already-enlarged item, scanning downward, becomes the centering target.
			if(isSpeedUp)
			{
				CheckListPos();
				
				flStopDis = iTween.FloatUpdate(flStopDis, 0, 3f);
				
				
				if(flStopDis > 80)  // enough speed, reduce the speed slowly
				{
					TrItemsContainer.transform.localPosition -= new Vector3(flStopDis*Time.deltaTime, 0, 0);
				}
				else
				{
					for(int i = ListSelectItems.Count - 1; i > 0; i --)
					{
						if(ListSelectItems[i].transform.localScale.x > 1.0f )
						{
							iListPos = i;
							isTreasureMove = true;
							break;
						}
					}
					isSpeedUp = false;
				}
			}
			
			// Mirror of the left case: the container moves right, and when slow enough the first
			// enlarged item from the start becomes the target.
			if(isSpeedDown)
			{
				CheckListPos();
				
				flStopDis = iTween.FloatUpdate(flStopDis, 0, 3f);
				
				if(flStopDis > 80) // enough speed, reduce the speed slowly
				{
					
					
					TrItemsContainer.transform.localPosition += new Vector3(flStopDis*Time.deltaTime, 0, 0);
				}
				else
				{
					for(int i = 0; i < ListSelectItems.Count; i ++)
					{
						if(ListSelectItems[i].transform.localScale.x > 1.0f )
						{
							iListPos = i;
							isTreasureMove = true;
							break;
						}
					}
					isSpeedDown = false;
					
					
				}
			}
			if(isTreasureMove)  // the following is used to show only one treasure big and locate in the middle
			{
				// The step is proportional to the remaining distance, so the motion eases in: a
				// 100 unit gap with factor 5 at 0.02 s moves 10 units. Within ±5 units of
				// TrShowPos the move ends.
				if((ListSelectItems[iListPos].transform.position.x - TrShowPos.position.x) > 5)
				{
					TrItemsContainer.transform.localPosition -= new Vector3((ListSelectItems[iListPos].transform.position - TrShowPos.position).magnitude*Time.deltaTime*factor, 0, 0);
				}
				else if ((ListSelectItems[iListPos].transform.position.x - TrShowPos.position.x) < -5)
				{
					TrItemsContainer.transform.localPosition += new Vector3((ListSelectItems[iListPos].transform.position - TrShowPos.position).magnitude*Time.deltaTime*factor, 0, 0);
				}
				else
				{
					isTreasureMove = false;
				}
				
				
				CheckListPos();  // revise the displaying state
			}
		}
	}
	
	// the following is used to check and change the localscale of each treasure item by its relative position to the center position, the treasure go straight only
	void CheckListPos()
	{
		// Scaling applies only while the container is within its limits. t = (intShowDis - d) /
		// intShowDis runs from 1 at the centre to 0 at intShowDis. For example, intShowDis 100, d
		// 25 and flEnlargeFactor 0.5 give t 0.75, scale 1.375, a z tilt of 22.5 degrees and a lift
		// of 0.75 × intYoffset.
		if(TrItemsContainer.localPosition.x <= IRightValue)
		{
			if(TrItemsContainer.localPosition.x >= ILeftValue)
			{
				for(int i =0; i < ListSelectItems.Count; i ++)
				{
					// Items beyond intShowDis get identity scale, no tilt and y 0, so they keep no
					// stale values from an earlier frame.
					if(Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x) > intShowDis)
					{
						ListSelectItems[i].transform.localScale = Vector3.one;
						
						ListSelectItems[i].transform.localEulerAngles = Vector3.zero;
						ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, 0, ListSelectItems[i].transform.localPosition.z);
					}
					else
					{
						ListSelectItems[i].transform.localScale = Vector3.one*(1+(intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x))/intShowDis*flEnlargeFactor);
						ListSelectItems[i].transform.localEulerAngles = new Vector3(0,0,(intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x))/intShowDis*30);
						ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, (intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x))/intShowDis*intYoffset, ListSelectItems[i].transform.localPosition.z);
					}
				}
			}
		}
		
		// Clamping here also ends coasting in the direction that hit the limit, so the container
		// cannot keep pushing past an edge.
		if(TrItemsContainer.localPosition.x > IRightValue)
		{
			isSpeedDown = false;
			TrItemsContainer.localPosition = new Vector3(IRightValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
		}
		if(TrItemsContainer.localPosition.x < ILeftValue)
		{
			isSpeedUp = false;
			TrItemsContainer.localPosition = new Vector3(ILeftValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
		}
	}
	
	// the following is used to check which treasure should go in after move and stop
	void CheckDragonPos()
	{
		// Keeps polling every 0.1 s until all three motion flags are false, so the scales it reads
		// are settled.
		if(isTreasureMove || isSpeedUp || isSpeedDown)
		{
			Invoke("CheckDragonPos", 0.1f);
		}
		else
		{
		
			bool isTreasureFind = false;
			
			// The centred dragon is the first item scaled at least 1 + flEnlargeFactor/2, i.e.
			// within half of intShowDis of TrShowPos.
			for(int i = 0; i < ListSelectItems.Count; i ++)
			{
				if(ListSelectItems[i].transform.localScale.x >= 1.0f + flEnlargeFactor * 0.5f )
				{
					isTreasureFind = true;
					iListPos = i;
					// shortest path for create motion
					isTreasureMove = true;
					break;
				}
			}
			
			// With no item near the centre, the container snaps to an end: past the midpoint of
			// its limits it targets index 0, otherwise the last item. With limits -350 and 0, an x
			// of -100 is above -175, so index 0 is chosen.
			if(!isTreasureFind)
			{
				if(TrItemsContainer.localPosition.x > (ILeftValue + IRightValue)*0.5f)
				{
					iListPos = 0;
				}
				else
				{
					iListPos = ListSelectItems.Count - 1;
				}
				isTreasureMove = true;
			}
			
			
			
			// isRequireChange is false, so ShowDragon does nothing when this dragon is already the
			// handler's current one.
			ShowDragon(ListIntItems[iListPos], false);
		}
	}
	
	// the following is used to show selectable treasures according to unlock condition
	void CheckDragonUnlockState(int iDragon)
	{
		// The icon is shown and its index added to ListIntItems only when the handler reports at
		// least one piece owned; otherwise it is hidden by zero scale.
		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName)(iDragon + 1));
		if(PublicHolder.Instance.GlobalData.dragonHandler.HavePiece > 0)
		{
			ObjItems[iDragon].transform.localScale = Vector3.one;
			ListIntItems.Add(iDragon);
		}
		else
		{
			ObjItems[iDragon].transform.localScale = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Returns the list position of dragon index iValue in ListIntItems, or 0 when it is absent.
	/// </summary>
	private int FindTreasurePos(int iValue)
	{
		for(int i = 0; i < ListIntItems.Count; i ++)
		{
			if(ListIntItems[i] == iValue)
			{
				return i;
			}
		}
		
		return 0;
	}
	
	// the following is used to show itself.
	private void ShowSelf()
	{
		// Rebuilds the carousel each time the panel is enabled. ListIntItems becomes the fixed
		// indices 0 to 4, so list positions equal dragon indices and ListSelectItems takes
		// ObjItems[0..4] in order.
		isShowingSelf = true;
		
		ListSelectItems.Clear();
		ListIntItems.Clear();
		
		ListIntItems = new List<int>{0, 1, 2, 3, 4};
		
		ListIntItems.Sort();
		
		for(int i = 0; i < ListIntItems.Count; i ++)
		{
			ListSelectItems.Add(ObjItems[ListIntItems[i]]);
			
		}
		
		// The drag range is 70 units per item to the left of IRightValue; IRightValue 0 with 5
		// items gives ILeftValue -350.
		ILeftValue = IRightValue - 70*ListIntItems.Count;
		
		// Starts centred on the dragon in use; DragonName minus one is its dragon index, and
		// FindTreasurePos falls back to 0.
		iListPos = FindTreasurePos((int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName - 1);
		
		preDragon = (byte)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName;
		
		// Passing the list position as the dragon index works because the list is the identity
		// order 0..4.
		ShowDragon(iListPos, true);
		
		
		isTreasureMove = true;
		
		for(int i = 0; i < ListSelectItems.Count; i ++)
		{
			// Items are placed at i × IitemSpace before the first scale pass. That pass uses the
			// same distance fraction as CheckListPos, but without flEnlargeFactor and without
			// tilt.
			ListSelectItems[i].transform.localPosition = new Vector3((0 + i)*IitemSpace, 0, 0);
		}
		
		for(int i =0; i < ListSelectItems.Count; i ++)
		{
			
			if(Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x) > intShowDis)
			{
				ListSelectItems[i].transform.localScale = Vector3.one;
				ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, 0, ListSelectItems[i].transform.localPosition.z);
			}
			else
			{
				ListSelectItems[i].transform.localScale = Vector3.one*(1+(intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x))/intShowDis);
				ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, (intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x))/intShowDis*intYoffset, ListSelectItems[i].transform.localPosition.z);
			}
		}
		
		// The panel is parented to the main camera at vPosOnCamera, so it moves with the view.
		transform.parent = Camera.main.transform;
		
		transform.localPosition = vPosOnCamera;
		
		CheckDragonLockState();
		
		// The new badge appears only while the "DragonNewSatan" preference is still "0" and
		// DragonList[5] is locked; ShowDragon sets the preference to "1" once a fish-unlocked
		// dragon is viewed.
		if(CSDataTool.Instance.GetString("DragonNewSatan", "0", true) == "0")
		{
			if(PublicHolder.Instance.GlobalData.DragonList[5].IsLocked)
			{
				TrDragonNewLogo.localScale = Vector3.one;
			}
		}
		
		// Clears the handler's current dragon, since ShowDragon and CheckDragonLockState above
		// both switched it.
		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(DragonName.Nothing);
	}
	
	/// <summary>
	/// Icon callbacks: each sets the centering target to that dragon's list position, and Update
	/// then glides it to the centre.
	/// </summary>
	private void ClickDragon1()
	{
		TreasureToShowPos(FindTreasurePos(0));
	}
	
	private void ClickDragon2()
	{
		TreasureToShowPos(FindTreasurePos(1));
	}
	
	private void ClickDragon3()
	{
		TreasureToShowPos(FindTreasurePos(2));
	}
	
	private void ClickDragon4()
	{
		TreasureToShowPos(FindTreasurePos(3));
	}
	
	private void ClickDragon5()
	{
		TreasureToShowPos(FindTreasurePos(4));
	}
	
	
	/// <summary>
	/// Sets the target without stopping coasting; the centering branch and the coasting branches
	/// can both run in the same Update.
	/// </summary>
	private void TreasureToShowPos(int pos)
	{
		isTreasureMove = true;
		iListPos = pos;
	}
	
	private void ClickChooseDragon()
	{
		// Retries every 0.1 s until the carousel stops. It then picks the centred dragon with the
		// same threshold as CheckDragonPos, keeping iListPos if none qualifies, and loads that
		// dragon into the handler before ChangeDragon reads it.
		if(isTreasureMove || isSpeedUp || isSpeedDown)
		{
			Invoke("ClickChooseDragon", 0.1f);
		}
		else
		{		
			for(int i = 0; i < ListSelectItems.Count; i ++)
			{
				if(ListSelectItems[i].transform.localScale.x >= 1.0f + flEnlargeFactor * 0.5f )
				{
					iListPos = i;
					break;
				}
			}
			
			PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName)(ListIntItems[iListPos] + 1));
			
			ChangeDragon();
		}
	}
	
	private void BlackATo0()
	{
		CSNinja.singleNinja.theBlack.SetActive(false);
	}
	
	public void ChangeDragon()
	{
		// A locked dragon goes through the unlock path and returns. Code -1 is the exception: it
		// leaves the switch and continues to the select code below as if the dragon were unlocked.
		if(PublicHolder.Instance.GlobalData.dragonHandler.IsLocked)
		{
			// For Satan the button manager's lottery interface is called with false and this panel
			// is hidden instead; while buttons are disabled the click is ignored.
			if(PublicHolder.Instance.GlobalData.dragonHandler.Name == DragonName.Satan)
			{
				if(CSBtnManager.singleBtnManager.isBtnNotWork)
				{}
				else
				{
				CSBtnManager.singleBtnManager.DisableBtn(0.5f);
				CSBtnManager.singleBtnManager.showLotteryInterface(false);
				gameObject.SetActive(false);
				}
				return;
			}
			
			// 0 lets the unlock proceed. -4 shows owned over needed pieces, such as "3/10", -5
			// opens ShowBuyCoin(3), and any unlisted code does nothing.
			int codeRes = PublicHolder.Instance.GlobalData.dragonHandler.CheckUnlockCondition();
			
			switch(codeRes)
			{
			case 0: // successfully change mount
				// The pattern used by every server action here: if HeartBeat reports a live
				// connection, the request goes out now. Otherwise the callback is removed and
				// re-added so it is registered once, the wait circle is shown, EnableServer(false)
				// is called, and the callback runs from NetStatusChangedEvent.
				if(PublicHolder.Instance.GlobalData.client.HeartBeat() == true)
				{
					OnChangeDragon(true);
				}
				else
				{
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeDragon;
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnChangeDragon;
					CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
					PublicHolder.Instance.GlobalData.EnableServer(false);
				}
				return;
			case -1:
				break;
			case -2: // not have enough coins
				CSBtnManager.singleBtnManager.ShowBuyCoin(1);
				return;
			case -3: // not have enough jades
				CSBtnManager.singleBtnManager.ShowBuyCoin(0);
				return;
			case -4: // not have enough pieces
				{
					uint pieceCur = PublicHolder.Instance.GlobalData.dragonHandler.HavePiece;
					string strPiece = pieceCur.ToString() + "/" + PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString();
					CSBtnManager.singleBtnManager.ShowNotEnoughLv(strPiece, true, 0, false);
				}
				return;
			case -5:
				CSBtnManager.singleBtnManager.ShowBuyCoin(3);
				return;
			default:
				return;
			}
		}
		
		// Here the selection is applied only locally; the server learns of it through SelectDragon
		// when the panel closes.
		TrDragonSelected.gameObject.SetActive(true);
		TrDragonSelected.GetComponent<Animation>().Play();
		
		// iDragonIndex is the zero-based index that OnChangeSelectDragon later sends.
		CSNinja.singleNinja.iDragonIndex = (int)PublicHolder.Instance.GlobalData.dragonHandler.Name - 1;
		
		PublicHolder.Instance.GlobalData.ninjaInUse.ChangeDragon(PublicHolder.Instance.GlobalData.dragonHandler.Name);
		
		ShowDragon(CSNinja.singleNinja.iDragonIndex, true);
		
		// save the data back
		PublicHolder.Instance.GlobalData.DragonInuse = PublicHolder.Instance.GlobalData.dragonHandler.Name;
		
		UpdateDragonView();
		
		CheckDragonLockState();
	}
	
	/// <summary>
	/// Second step of an unlock: once connected, it reports the purchase to analytics and sends
	/// UnlockDragon with the zero-based index of the handler's dragon. The reply arrives in
	/// OnUnlockDragon.
	/// </summary>
	private void OnChangeDragon(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeDragon;
		if(isSuccess)
		{
			SwrveGameMetricCalculator.Instance.CompletePurchase(PublicHolder.Instance.GlobalData.dragonHandler.Name.ToString());
			PublicHolder.Instance.NetworkCallback.Callback_UnlockDragon_Event -= OnUnlockDragon;
			PublicHolder.Instance.NetworkCallback.Callback_UnlockDragon_Event += OnUnlockDragon;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.UnlockDragon(PublicHolder.Instance.GlobalData.myId, (byte)((int)PublicHolder.Instance.GlobalData.dragonHandler.Name - 1), true);
		}
		else
		{
			
		}
	}
	
	/// <summary>
	/// Row 0 of the reply holds the result code, the zero-based dragon index, that dragon's new
	/// state string and, depending on the dragon, currency or treasure totals. An unparsable code
	/// counts as -1 and returns at once, as does an index above 4. Index 0 skips the data reset but
	/// still runs the success steps.
	/// </summary>
	private void OnUnlockDragon(bool isSuccess, Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_UnlockDragon_Event -= OnUnlockDragon;
		if(isSuccess && null != tab)
		{
			if(tab.Value.Count > 0)
			{
				int codeRes = 0;
				if(!int.TryParse(tab.Value[0][0], out codeRes))
				{
					codeRes = -1;
				}
				
				if(codeRes == -1)
				{
					return;
				}
				
				int dragonIdx = 0;
				if(!int.TryParse(tab.Value[0][1], out dragonIdx))
				{
					dragonIdx = 0;
				}
				// Zero-based index n maps to DragonList[n + 1]. Indices 1 and 2 also pass fields 4
				// and 3 to Bank.Reset when the table has more than 4 fields. Indices 3 and 4
				// refresh the Feather or Fish count from field 3 when it has more than 3.
				switch(dragonIdx)
				{
				case 0:
					break;
				case 1:
					PublicHolder.Instance.GlobalData.DragonList[2].Reset(tab.Value[0][2]);
					if(tab.FieldCount > 4)
					{
						PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][3], true);
					}
					break;
				case 2:
					PublicHolder.Instance.GlobalData.DragonList[3].Reset(tab.Value[0][2]);
					if(tab.FieldCount > 4)
					{
						PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][3], true);
					}
					break;
				case 3:
					PublicHolder.Instance.GlobalData.DragonList[4].Reset(tab.Value[0][2]);
					if(tab.FieldCount > 3)
					{
						PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Feather, tab.Value[0][3]);
					}
					break;
				case 4:
					
					PublicHolder.Instance.GlobalData.DragonList[5].Reset(tab.Value[0][2]);
					if(tab.FieldCount > 3)
					{
						PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Fish, tab.Value[0][3]);
					}
					break;
				default:
					return;
				}
				
				PublicHolder.Instance.GlobalData.Logger(" unlock dragon " + codeRes + "tab is " + tab, false);
				// On success the purchase hint for the spent currency is shown, the model is
				// switched, and the unlocked dragon is shown with an upgrade effect and its lvlup
				// animation.
				if(codeRes == 0)
				{
					CSNinja.singleNinja.isSyncTimeGift = true;
					
					if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByCoin)
					{
						CSBtnManager.singleBtnManager.InitPurchaseHint(1);
					}
					else if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByJade)
					{
						CSBtnManager.singleBtnManager.InitPurchaseHint(0);
					}
					else if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByFish)
					{
						CSBtnManager.singleBtnManager.InitPurchaseHint(2);
					}
					
					CSNinja.singleNinja.iDragonIndex = (int)PublicHolder.Instance.GlobalData.dragonHandler.Name - 1;
					
					PublicHolder.Instance.GlobalData.ninjaInUse.ChangeDragon(PublicHolder.Instance.GlobalData.dragonHandler.Name);
					
					// Fades the black overlay's alpha to 0 over 0.2 s; iTween then calls BlackATo0
					// on this object, which deactivates the overlay.
					iTween.ColorTo(CSNinja.singleNinja.theBlack, iTween.Hash("a", 0, "time", 0.2f, "oncomplete", "BlackATo0", "oncompletetarget", gameObject));
					
					// save the data back
					PublicHolder.Instance.GlobalData.DragonInuse = PublicHolder.Instance.GlobalData.dragonHandler.Name;
					
					GameObject eff = GameObject.Instantiate(ObjUpEffect_Dragon) as GameObject;
					eff.transform.parent = Camera.main.transform;
					eff.transform.localPosition = new Vector3(-130, 0, 20);
					CSNinja.singleNinja.AnimTransporter[dragonIdx].GetComponent<Animation>().Play("lvlup");
					ShowDragon(dragonIdx, true);
					
					// The dragon index plus 401 keys IDToEnglishDatabase for the English name; in
					// the event name, spaces in that name become underscores.
					string strName = (dragonIdx + 401).ToString();
					IDToEnglishDatabase.database.TryGetValue(dragonIdx + 401, out strName);
					
					Dictionary<string, string> ght_event = new Dictionary<string, string>(7);
					ght_event.Add("event", "transaction");
					ght_event.Add("event_type", "unlock_content");
					ght_event.Add("event_subtype", "mount");
					ght_event.Add("item_name", strName + string.Empty);
					// The spent amount is logged as a negative change under the key that matches
					// the unlock currency.
					if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByCoin)
					{
						ght_event.Add("sc1_change", (-(int)PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost).ToString());
					}
					else if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByJade)
					{
						ght_event.Add("hc1_change", (-(int)PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost).ToString());
						com.adjust.sdk.AdjustEvent evt = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN");
						com.adjust.sdk.Adjust.trackEvent(evt);
					}
					else if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByFish)
					{
						ght_event.Add("sc2_change", (-(int)PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost).ToString());
					}
					else if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByPiece)
					{
						ght_event.Add("material_1", "Phoenix Feather");
						ght_event.Add("material_1_qty", (-(int)PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost).ToString());
					}
					strName = strName.Trim();
					strName = strName.Replace(" ", "_");
					SwrveComponent.Instance.SDK.NamedEvent("transaction.mount_unlock." + strName, ght_event);
				}
				else
				{
				}
			}
		}
		else
		{
			
		}
		CheckDragonLockState();
	}
	
	/// <summary>
	/// Activates only the model at pos and deactivates every other entry of Transporter.
	/// </summary>
	private void ActiveDragon(int pos)
	{
		for(int i = 0; i < CSNinja.singleNinja.Transporter.Length; i ++)
		{
			CSNinja.singleNinja.Transporter[i].gameObject.SetActive(i == pos);
		}
	}
	
	/// <summary>
	/// Gets the fly bonus.
	/// </summary>
	/// <returns>The fly bonus.</returns>
	/// <param name="nName">N name.</param>
	/// <param name="itemData">Item data.</param>
	private int GetFlyBonus(DragonName nName, MobileClient.DragonAddition itemData)
	{
		if(DragonName.BlackDragon == nName)
		{
			return itemData.ScoreAdd_1;
		}else if(DragonName.GreenDragon == nName)
		{
			return itemData.ScoreAdd_2;
		}else if(DragonName.CuteDragon == nName)
		{
			return itemData.ScoreAdd_3;
		}else if(DragonName.Phenix == nName)
		{
			return itemData.ScoreAdd_4;
		}else
		{
			return itemData.ScoreAdd_5;
		}
	}
	
	/// <summary>
	/// Gets the feed bonus.
	/// </summary>
	/// <returns>The feed bonus.</returns>
	/// <param name="nName">N name.</param>
	/// <param name="itemData">Item data.</param>
	private int GetFeedBonus(DragonName nName, MobileClient.DragonAddition itemData)
	{
		if(DragonName.BlackDragon == nName)
		{
			return itemData.MoneyAdd_1;
		}else if(DragonName.GreenDragon == nName)
		{
			return itemData.MoneyAdd_2;
		}else if(DragonName.CuteDragon == nName)
		{
			return itemData.MoneyAdd_3;
		}else if(DragonName.Phenix == nName)
		{
			return itemData.MoneyAdd_4;
		}else
		{
			return itemData.MoneyAdd_5;
		}
	}
	
	/// <summary>
	/// Fills the level, bonus and level-up panels for dragon index nPos. The level label shows only
	/// from level 1, e.g. "3/10", and the table lookups treat level 0 as 1. The next-level record
	/// is fetched only up to level 10, so at level 10 nextItem stays null and the max-level branch
	/// runs.
	/// </summary>
	private void Do_UpdateData(int nPos)
	{
		// the current beast dragon name
		PublicHolder.Instance.GlobalData.Logger("Do_UpdateData is called", true);
		DragonName dragonName = (DragonName)(nPos + 1);
		// set the level value
		
		//hide feature and money value for locked dragon
		byte nLv = PublicHolder.Instance.GlobalData.DragonList[(int)dragonName].Level;
		// Next-level bonus texts are hidden for locked dragons.
		if(PublicHolder.Instance.GlobalData.DragonList[(int)dragonName].IsLocked == true)
		{
			txFlyBonusNextValue.GetComponent<Renderer>().enabled = false;
			txFeedBonusNextValue.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			txFlyBonusNextValue.GetComponent<Renderer>().enabled = true;
			txFeedBonusNextValue.GetComponent<Renderer>().enabled = true;
		}
		
		if(nLv >= 1)
		{
			TrDragonLv.gameObject.SetActive(true);
			STDragonLv.Text = nLv.ToString() + "/10";
			STDragonLv.RefreshText();
			STDragonLv.enabled = true;
		}
		else
		{
			TrDragonLv.gameObject.SetActive(false);
		}
		
		if(nLv < 1)
		{
			nLv = 1;
		}
		//get bonus
		MobileClient.DragonAddition curAddItem = dragonAddTable.GetRecordByKey(nLv);
		MobileClient.DragonAddition nextItem = null;
	
		PublicHolder.Instance.GlobalData.Logger(string.Format("now level is : {0}, next level is {1}", nLv, nLv + 1), true);
		if(nLv + 1 <=10)
		{
			nextItem = dragonAddTable.GetRecordByKey((byte)(nLv + 1));
		}
		if(null == nextItem)
		{
			PublicHolder.Instance.GlobalData.Logger(string.Format("{0} item next data is null ", dragonName), true);
		}
		
		PublicHolder.Instance.GlobalData.Logger(string.Format("dragon name {0}", dragonName), true);
		if(PublicHolder.Instance.GlobalData.DragonList[(int)dragonName].IsLocked == true)
		{
			PublicHolder.Instance.GlobalData.Logger(string.Format("{0} is locked", dragonName), true);
			BtnBeastLvUp.gameObject.SetActive(false);
			if(null != curAddItem)
			{
				PublicHolder.Instance.GlobalData.Logger(string.Format("{0} itemData is not null {1}, {2}", dragonName, curAddItem.ScoreAdd_1, curAddItem.MoneyAdd_1), true);
				txFlyBonusValue.Text = string.Format("{0}%", GetFlyBonus(dragonName, curAddItem));
				PublicHolder.Instance.GlobalData.Logger(string.Format("{0} text is ", txFlyBonusValue.Text), true);
				txFeedBonusValue.Text = string.Format("{0}%", GetFeedBonus(dragonName, curAddItem));
				if(null != nextItem)
				{
	
						// The fly preview shows the next value followed by 35 percent of it,
						// truncated: 20 gives 7 and 15 gives 5.
						txFlyBonusNextValue.Text = string.Format("-->{0}%(" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {1}%)", GetFlyBonus(dragonName, nextItem), (int)(GetFlyBonus(dragonName, nextItem) * 0.35));
						txFeedBonusNextValue.Text = string.Format("-->{0}%", GetFeedBonus(dragonName, nextItem));
					
				}
				else
				{
					PublicHolder.Instance.GlobalData.Logger(string.Format("{0} itemData is null", dragonName), true);
					txFlyBonusNextValue.Text = string.Format("-->(" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {0}%)", (int)(GetFlyBonus(dragonName, curAddItem) * 0.35));
					txFeedBonusNextValue.Text = string.Empty;
				}
			}
		}
		else
		{
			PublicHolder.Instance.GlobalData.Logger(string.Format("{0} is unlocked", dragonName), true);
			// Only the dragon in use gets the level-up controls and the material needs; other
			// unlocked dragons get the select prompt.
			if(dragonName == PublicHolder.Instance.GlobalData.ninjaInUse.DragonName)
			{
				PublicHolder.Instance.GlobalData.Logger(string.Format("current dragon is {0}", dragonName), true);
				BtnBeastLvUp.gameObject.SetActive(true);
				TrDragonSelected.gameObject.SetActive(false);
				STDragonSelectState.gameObject.SetActive(false);
	
				
				if(null != curAddItem)
				{
					txFlyBonusValue.Text = string.Format("{0}%", GetFlyBonus(dragonName, curAddItem));
					txFeedBonusValue.Text = string.Format("{0}%", GetFeedBonus(dragonName, curAddItem));
					
					if(null != nextItem)
					{

						txFeedBonusNextValue.Text = string.Format("-->{0}%", GetFeedBonus(dragonName, nextItem));
						txFlyBonusNextValue.Text = string.Format("-->{0}%(" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {1}%)", GetFlyBonus(dragonName, nextItem), (int)(GetFlyBonus(dragonName, nextItem) * 0.35));
						
						levelTips.Text = "Level Up";
						
						btnContent.SetActive(true);
						//使用道具升级按钮显示，满级显示
						fullLevelTips.gameObject.SetActive(false);
						doLevelupBtn.SetActive(true);
						levelUpDisable.SetActive(false);
						
					}
					else
					{
						// At max level the preview takes DragonScoreAdd(false) from the stored
						// dragon data instead of the table.
						txFlyBonusNextValue.Text = string.Format("-->(" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {0}%)", (int)(PublicHolder.Instance.GlobalData.DragonList[(int)dragonName].DragonScoreAdd(false) * 0.35));
						txFeedBonusNextValue.Text = string.Empty;
						
						//使用道具升级按钮显示，满级显示，隐藏
						fullLevelTips.Text = "Max Lv.";
						btnContent.SetActive(false);
						fullLevelTips.gameObject.SetActive(true);
						doLevelupBtn.SetActive(false);
						levelUpDisable.SetActive(true);
					}
				}
				else
				{
					return;
				}
	
				
				// Material needs are keyed by the stored level, not the adjusted nLv, so level 0
				// looks up key 0; a missing record is logged and stops the refresh.
				MobileClient.DragonUsed useItem = dragonUsedTable.GetRecordByKey(PublicHolder.Instance.GlobalData.DragonList[(int)dragonName].Level);
				int treasure1 = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Meat);
				int treasure2 = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Milk);
				
				switch(dragonName)
				{
				case DragonName.BlackDragon:
					{
						levelupItem3.gameObject.SetActive(false);
						levelupItem1.gameObject.SetActive(true);
						levelupItem2.gameObject.SetActive(true);
	
						if(null == useItem)
						{
							PublicHolder.Instance.GlobalData.Logger("useItem == null", true);
							return;
						}
						if(null == PublicHolder.Instance.GlobalData.Treasure)
						{
							PublicHolder.Instance.GlobalData.Logger("GlobalData Treasure == null", true);
						}
						
						
						// isFinish1 is true when the owned amount is below the need. Then mark 1
						// shows and the count is red; otherwise mark 2 shows and the count is
						// white. For example, 4 Meat against a need of 6 gives true.
						bool isFinish1 = treasure1 < useItem.Gigot_1;
						goItem1FinishoMark1.gameObject.SetActive(isFinish1);
						goItem1FinishoMark2.gameObject.SetActive(!isFinish1);
						txItem1Value.Text = string.Format("/{0}", useItem.Gigot_1);
						txItem1CurValue.Text = treasure1.ToString();
						if(treasure1 >= useItem.Gigot_1)
						{
							txItem1CurValue.FontColor = Color.white;
						}
						else
						{
							txItem1CurValue.FontColor = Color.red;
						}
						
						
						isFinish1 = treasure2 < useItem.Milk_1;
						goItem2FinishoMark1.gameObject.SetActive(isFinish1);
						goItem2FinishoMark2.gameObject.SetActive(!isFinish1);
						txItem2Value.Text = string.Format("/{0}", useItem.Milk_1);
						txItem2CurValue.Text = treasure2.ToString();
						if(treasure2 >= useItem.Milk_1)
						{
							txItem2CurValue.FontColor = Color.white;
						}
						else
						{
							txItem2CurValue.FontColor = Color.red;
						}
					}
					break;
				case DragonName.GreenDragon:
					{
						levelupItem3.gameObject.SetActive(false);
						levelupItem1.gameObject.SetActive(true);
						levelupItem2.gameObject.SetActive(true);
						if(null == useItem)
						{
							PublicHolder.Instance.GlobalData.Logger("useItem == null", true);
							return;
						}
						if(null == PublicHolder.Instance.GlobalData.Treasure)
						{
							PublicHolder.Instance.GlobalData.Logger("GlobalData Treasure == null", true);
						}
						
						bool isFinish1 = treasure1 < useItem.Gigot_2;
						goItem1FinishoMark1.gameObject.SetActive(isFinish1);
						goItem1FinishoMark2.gameObject.SetActive(!isFinish1);
						txItem1Value.Text = string.Format("/{0}", useItem.Gigot_2);
						txItem1CurValue.Text = treasure1.ToString();
						if(treasure1 >= useItem.Gigot_2)
						{
							txItem1CurValue.FontColor = Color.white;
						}
						else
						{
							txItem1CurValue.FontColor = Color.red;
						}
						
						
						isFinish1 = treasure2 < useItem.Milk_2;
						goItem2FinishoMark1.gameObject.SetActive(isFinish1);
						goItem2FinishoMark2.gameObject.SetActive(!isFinish1);
						txItem2Value.Text = string.Format("/{0}", useItem.Milk_2);
						txItem2CurValue.Text = treasure2.ToString();
						
						if(treasure2 >= useItem.Milk_2)
						{
							txItem2CurValue.FontColor = Color.white;
						}
						else
						{
							txItem2CurValue.FontColor = Color.red;
						}
					}
					break;
				case DragonName.CuteDragon:
					{
						levelupItem3.gameObject.SetActive(false);
						levelupItem1.gameObject.SetActive(true);
						levelupItem2.gameObject.SetActive(true);
						if(null == useItem)
						{
							PublicHolder.Instance.GlobalData.Logger("useItem == null", true);
							return;
						}
						if(null == PublicHolder.Instance.GlobalData.Treasure)
						{
							PublicHolder.Instance.GlobalData.Logger("GlobalData Treasure == null", true);
						}
						
						bool isFinish1 = treasure1 < useItem.Gigot_3;
						goItem1FinishoMark1.gameObject.SetActive(isFinish1);
						goItem1FinishoMark2.gameObject.SetActive(!isFinish1);
						txItem1Value.Text = string.Format("/{0}", useItem.Gigot_3);
						txItem1CurValue.Text = treasure1.ToString();
						if(treasure1 >= useItem.Gigot_3)
						{
							txItem1CurValue.FontColor = Color.white;
						}
						else
						{
							txItem1CurValue.FontColor = Color.red;
						}
						
						
						isFinish1 = treasure2 < useItem.Milk_3;
						goItem2FinishoMark1.gameObject.SetActive(isFinish1);
						goItem2FinishoMark2.gameObject.SetActive(!isFinish1);
						txItem2Value.Text = string.Format("/{0}", useItem.Milk_3);
						txItem2CurValue.Text = treasure2.ToString();
						if(treasure2 >= useItem.Milk_3)
						{
							txItem2CurValue.FontColor = Color.white;
						}
						else
						{
							txItem2CurValue.FontColor = Color.red;
						}
					}
					break;
				case DragonName.Phenix:
					{
						// Phenix uses only the third slot, comparing Feather with Feather_4; the
						// other dragons use Meat and Milk in slots 1 and 2, each with its own
						// numbered columns.
						levelupItem3.gameObject.SetActive(true);
						levelupItem1.gameObject.SetActive(false);
						levelupItem2.gameObject.SetActive(false);
						if(null == useItem)
						{
							PublicHolder.Instance.GlobalData.Logger("phenix DragonUsed == null", true);
							return;
						}
						
						int treasure3 = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Feather);
						
						bool isFinish1 = treasure3 < useItem.Feather_4;
						goItem3FinishoMark1.gameObject.SetActive(isFinish1);
						goItem3FinishoMark2.gameObject.SetActive(!isFinish1);
						txItem3Value.Text = string.Format("/{0}", useItem.Feather_4);
						txItem3CurValue.Text = treasure3.ToString();
						if(isFinish1)
						{
							txItem3CurValue.FontColor = Color.red;
						}
						else
						{
							txItem3CurValue.FontColor = Color.white;
						}
					}
					break;
				case DragonName.Satan:
					{
						levelupItem3.gameObject.SetActive(false);
						levelupItem1.gameObject.SetActive(true);
						levelupItem2.gameObject.SetActive(true);
	
						if(null == useItem)
						{
							PublicHolder.Instance.GlobalData.Logger("useItem == null", true);
							return;
						}
						if(null == PublicHolder.Instance.GlobalData.Treasure)
						{
							PublicHolder.Instance.GlobalData.Logger("GlobalData Treasure == null", true);
						}
						
						bool isFinish1 = treasure1 < useItem.Gigot_5;
						goItem1FinishoMark1.gameObject.SetActive(isFinish1);
						goItem1FinishoMark2.gameObject.SetActive(!isFinish1);
						txItem1Value.Text = string.Format("/{0}", useItem.Gigot_5);
						txItem1CurValue.Text = treasure1.ToString();
						if(treasure1 >= useItem.Gigot_5)
						{
							txItem1CurValue.FontColor = Color.white;
						}
						else
						{
							txItem1CurValue.FontColor = Color.red;
						}
						
						isFinish1 = treasure2 < useItem.Milk_5;
						goItem2FinishoMark1.gameObject.SetActive(isFinish1);
						goItem2FinishoMark2.gameObject.SetActive(!isFinish1);
						txItem2Value.Text = string.Format("/{0}", useItem.Milk_5);
						txItem2CurValue.Text = treasure2.ToString();
						if(treasure2 >= useItem.Milk_5)
						{
							txItem2CurValue.FontColor = Color.white;
						}
						else
						{
							txItem2CurValue.FontColor = Color.red;
						}
					}
					
					break;
				}
			}
			else
			{
				PublicHolder.Instance.GlobalData.Logger(string.Format("{0} is not current", dragonName), true);
				STDragonSelectState.gameObject.SetActive(true);
				BtnBeastLvUp.gameObject.SetActive(false);
				
				if(null != curAddItem)
				{
					PublicHolder.Instance.GlobalData.Logger(string.Format("{0} itemData is not null", dragonName), true);
					txFlyBonusValue.Text = string.Format("{0}%", GetFlyBonus(dragonName, curAddItem));
					txFeedBonusValue.Text = string.Format("{0}%", GetFeedBonus(dragonName, curAddItem));
					
					if(null != nextItem)
					{
						PublicHolder.Instance.GlobalData.Logger(string.Format("{0} itemNextData is not null", dragonName), true);
	
						txFlyBonusNextValue.Text = string.Format("-->{0}%(" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {1}%)", GetFlyBonus(dragonName, nextItem), (int)(GetFlyBonus(dragonName, nextItem) * 0.35));
						txFeedBonusNextValue.Text = string.Format("-->{0}%", GetFeedBonus(dragonName, nextItem));
					}
					else
					{
						txFlyBonusNextValue.Text = string.Format("-->(" + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[0] + " {0}%)", (int)(PublicHolder.Instance.GlobalData.DragonList[(int)dragonName].DragonScoreAdd(false) * .35));
						txFeedBonusNextValue.Text = string.Empty;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Makes dragon index pos the shown one; unless isRequireChange is set, it returns early when
	/// the handler already points at pos + 1. It retargets CSNinja's TrDragon and DragonAnim, swaps
	/// the visible model and texture, and reparents the model under this panel at scale 0.3 with a
	/// fixed pose. It then refreshes the texts, feed state, lock or select panels and level data.
	/// </summary>
	public void ShowDragon(int pos, bool isRequireChange)
	{
		if((int)PublicHolder.Instance.GlobalData.dragonHandler.Name == pos + 1 && !isRequireChange)
		{
			return;
		}
		
		// Kept for ClickBeastLevelUp and the level-up callbacks, because CheckDragonLockState
		// later resets the handler to Nothing.
		m_nBeastPos = pos;
	
		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName)(pos + 1));
	
		PublicHolder.Instance.GlobalData.Logger(string.Format("dragon name {0}", PublicHolder.Instance.GlobalData.dragonHandler.Name), true);
		// DragonList is indexed by DragonName, so dragon index pos sits at entry pos + 1.
		CurrentDraon = PublicHolder.Instance.GlobalData.DragonList[(int)PublicHolder.Instance.GlobalData.dragonHandler.Name];
		PSDragonName.DoAnim(pos);
		
		CSNinja.singleNinja.TrDragon = CSNinja.singleNinja.Transporter[pos];
		CSNinja.singleNinja.DragonAnim = CSNinja.singleNinja.AnimTransporter[pos];
		
		ActiveDragon(pos);
		
		PutTextureOnDragon(pos);
		
		CSNinja.singleNinja.TrDragon.parent = transform;
		CSNinja.singleNinja.TrDragon.localScale = Vector3.one*0.3f;
		
		ResetDragonPosAndRot(pos);
		
		// 0: BlackDragon   1: GreenDragon   2: CuteDragon   3: Phenix   4: Satan
		if (!CSNinja.singleNinja.DragonAnim.GetComponent<Animation>().isPlaying)
		{
			// Starts "fly" only when no clip is playing; EnsureDragonFly repeats this check
			// shortly after the panel is enabled.
			CSNinja.singleNinja.DragonAnim.GetComponent<Animation>().Play("fly");

		}

		CSNinja.singleNinja.DragonAnim.updateColors = true;
		STDragonDes.Text = PublicHolder.Instance.WordsInNinja.StrChinese_DragonDes[pos];
		STDragonSkill.Text = PublicHolder.Instance.WordsInNinja.StrChinese_DragonSkill[pos];
		STDragonFeed.Text = PublicHolder.Instance.WordsInNinja.StrDraonFeed[pos];
	
		ShowFeedState();
		
	
		
		// The handler is set to this dragon again before its lock state and unlock type are read.
		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName)(pos + 1));
		
		// if locked, replace select treasure with buy treasure button
		if(PublicHolder.Instance.GlobalData.dragonHandler.IsLocked)
		{
			TrDragonSelected.gameObject.SetActive(false);
			PSDragonName.transform.localScale = Vector3.one;
			PS_DragonState.DoAnim(1);
			TrDragonBuyBtn.localScale = Vector3.one;
			Tr_DragonState.localPosition = new Vector3(0, Tr_DragonState.localPosition.y, Tr_DragonState.localPosition.z);
			TrDragonSelect.localScale = Vector3.zero;
			
			TrDragonLockByMoney.localScale = Vector3.zero;
			TrDragonLockByPiece.localScale = Vector3.zero;
			TrDragonLockBy7Days.localScale = Vector3.zero;
			
			// Currency unlocks share one panel: logo frame 0 for coins, 1 for jade and 2 for fish,
			// with the cost beside it.
			if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByCoin)
			{
				TrDragonLockByMoney.localScale = Vector3.one;
				PS_DragonMoneyLogo.DoAnim(0);
				ST_DragonCost.Text = PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString();
			}
			else if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByJade)
			{
				TrDragonLockByMoney.localScale = Vector3.one;
				PS_DragonMoneyLogo.DoAnim(1);
				ST_DragonCost.Text = PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString();
			}
			else if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByFish)
			{
				TrDragonLockByMoney.localScale = Vector3.one;
				PS_DragonMoneyLogo.DoAnim(2);
				ST_DragonCost.Text = PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString();
				
				// Viewing a fish-unlocked dragon marks the new badge as seen in the preference and
				// shrinks both this panel's badge and the menu's mount badge.
				if(CSDataTool.Instance.GetString("DragonNewSatan", "0", true) == "0")
				{
					CSDataTool.Instance.SetString("DragonNewSatan", "1", true);
				}
				
				iTween.ScaleTo(TrDragonNewLogo.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));

				CSBtnManager.singleBtnManager.newContentImageMount.localScale = Vector3.zero;
				
			}
			else if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByPiece)
			{
				// Piece unlocks show owned over needed pieces; ByOther shows its own panel and
				// hides the buy button.
				PS_DragonState.DoAnim(0);
				TrDragonLockByPiece.localScale = Vector3.one;
				
				STDragonCurPiece.Text =  PublicHolder.Instance.GlobalData.dragonHandler.HavePiece.ToString() + "/" + PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString();
				
			}
			else if(PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByOther)
			{
				TrDragonLockBy7Days.localScale = Vector3.one;
				PS_DragonState.DoAnim(0);
				TrDragonBuyBtn.localScale = Vector3.zero;
			}
		}
		else
		{
			TrDragonLockByMoney.localScale = Vector3.zero;
			TrDragonLockByPiece.localScale = Vector3.zero;
			TrDragonLockBy7Days.localScale = Vector3.zero;
			
			// For an unlocked dragon, the one in use shows the level-up button; any other shows
			// the select prompt and the select button.
			if(PublicHolder.Instance.GlobalData.dragonHandler.Name == PublicHolder.Instance.GlobalData.ninjaInUse.DragonName)
			{
				TrDragonBuyBtn.localScale = Vector3.zero;
				
				// activate level up button
				BtnBeastLvUp.gameObject.SetActive(true);
				TrDragonSelected.gameObject.SetActive(false);
				STDragonSelectState.gameObject.SetActive(false);
			}
			else
			{
				
				STDragonSelectState.gameObject.SetActive(true);
				BtnBeastLvUp.gameObject.SetActive(false);
			
				
				TrDragonBuyBtn.localScale = Vector3.one;
				TrDragonSelected.gameObject.SetActive(false);
				PS_DragonState.DoAnim(1);
				Tr_DragonState.localPosition = new Vector3(0, Tr_DragonState.localPosition.y, Tr_DragonState.localPosition.z);
				TrDragonSelect.localScale = Vector3.one;
				
				STDragonSelectState.Text = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[1];
				TrDragonLockByMoney.localScale = Vector3.zero;
			}
		}
		
		
		// Do_UpdateData runs last and sets the level-up button and select texts again from the
		// stored data.
		UpdateDragonView();
		Do_UpdateData(pos);
	}
	
	//点击龙的升级按钮
	private void ClickBeastLevelUp()
	{
		//当前点击的龙
		DragonName dragonName = (DragonName)(m_nBeastPos + 1);
		// Checks the materials for the dragon at m_nBeastPos against the need for its current
		// level; a missing record is logged and stops the click.
		MobileClient.DragonUsed useItem = dragonUsedTable.GetRecordByKey(PublicHolder.Instance.GlobalData.DragonList[(int)dragonName].Level);
		if(null == useItem)
		{
			PublicHolder.Instance.GlobalData.Logger("CuteDragon DragonUsed == null", true);
			return;
		}
		
		bool isHaveEnough = false;
		
		// highSpeed and goldenShield hold the Meat and Milk counts, and phenix holds the Feather
		// count.
		int highSpeed = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Meat);
		
		int goldenShield = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Milk);
		int phenix = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Feather);
		
		string strCurName = string.Empty;
		int iCurNum = 0;
		string strNextName = string.Empty;
		int iNextNum = 0;
		// Each dragon needs both its Gigot and Milk column, except Phenix, which needs only
		// Feather_4; Satan uses the _5 columns. Names and amounts are kept for the analytics
		// event.
		switch(dragonName)
		{
		case DragonName.BlackDragon:
			if(highSpeed >= useItem.Gigot_1 && goldenShield >= useItem.Milk_1)
			{
				isHaveEnough = true;
				strCurName = "Leg of Lamb";
				iCurNum = useItem.Gigot_1;
				strNextName = "Milk";
				iNextNum = useItem.Milk_1;
			}
			break;
			
		case DragonName.GreenDragon:
			if(highSpeed >= useItem.Gigot_2 && goldenShield >= useItem.Milk_2)
			{
				isHaveEnough = true;
				strCurName = "Leg of Lamb";
				iCurNum = useItem.Gigot_2;
				strNextName = "Milk";
				iNextNum = useItem.Milk_2;
			}
			break;
		case DragonName.CuteDragon:
			if(highSpeed >= useItem.Gigot_3 && goldenShield >= useItem.Milk_3)
			{
				isHaveEnough = true;
				strCurName = "Leg of Lamb";
				iCurNum = useItem.Gigot_3;
				strNextName = "Milk";
				iNextNum = useItem.Milk_3;
			}
			break;
		case DragonName.Phenix:
			//启用Phenix需要特殊道具
			if(phenix >= useItem.Feather_4)
			{
				isHaveEnough = true;
				strCurName = "Phoenix Feather";
				iCurNum = useItem.Feather_4;
			}
			break;
		case DragonName.Satan:
			if(highSpeed >= useItem.Gigot_5 && goldenShield >= useItem.Milk_5)
			{
				isHaveEnough = true;
				strCurName = "Leg of Lamb";
				iCurNum = useItem.Gigot_5;
				strNextName = "Milk";
				iNextNum = useItem.Milk_5;
			}
			break;
		}
		//材料足够
		if(isHaveEnough)
		{
			// With enough materials, the request goes through the usual connection check. The
			// analytics event is sent right away with the base and next level, e.g. 3 and 4.
			if(PublicHolder.Instance.GlobalData.client.HeartBeat() == true)
			{
				OnClickBeastLevelUp(true);
			}
			else
			{
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickBeastLevelUp;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickBeastLevelUp;
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer(false);
			}
			string strName = (m_nBeastPos + 401).ToString();
			IDToEnglishDatabase.database.TryGetValue(m_nBeastPos + 401, out strName);
			
			
			Dictionary<string, string> ght_event = new Dictionary<string, string>(12);
			ght_event.Add("event", "transaction");
			ght_event.Add("event_type", "upgrade");
			ght_event.Add("event_subtype", "mount");
			ght_event.Add("item_name", strName + string.Empty);
			ght_event.Add("level_base", PublicHolder.Instance.GlobalData.DragonList[(int)dragonName].Level.ToString());
			ght_event.Add("level_new", (PublicHolder.Instance.GlobalData.DragonList[(int)dragonName].Level + 1).ToString());
			
			// Material entries are added only for non-zero amounts, so Phenix logs a single
			// material.
			if(iCurNum != 0)
			{
				ght_event.Add("material_1", strCurName);
				ght_event.Add("material_1_qty", iCurNum.ToString());
			}
			if(iNextNum != 0)
			{
				ght_event.Add("material_2", strNextName);
				ght_event.Add("material_2_qty", iNextNum.ToString());
			}
			strName = strName.Trim();
			strName = strName.Replace(" ", "_");
			SwrveComponent.Instance.SDK.NamedEvent("transaction.mount_upgrade." + strName, ght_event);
		}
		else
		{
			//对话框加在Canvase上，变大了。作为子物体加到mount上就正常了
			GameObject tipObj = GameObject.Instantiate(TipDlg) as GameObject;
			tipObj.transform.parent = transform;
			tipObj.transform.localPosition = new Vector3(0, 0, -50);
			
			BeastLackMaterialProcess comProcess = tipObj.GetComponent<BeastLackMaterialProcess>();
			if(comProcess != null)
			{
				comProcess.UpdateData(m_nBeastPos);
			}
		}
	}
	
	/// <summary>
	/// Once connected, sends OperateDragon with m_nBeastPos; the answer arrives in OnOperateDragon.
	/// </summary>
	private void OnClickBeastLevelUp(bool isSuccess)
	{
		PublicHolder.Instance.GlobalData.Logger(" On click beast level up " + isSuccess, false);
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickBeastLevelUp;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_OperateDragon_Event -= OnOperateDragon;
			PublicHolder.Instance.NetworkCallback.Callback_OperateDragon_Event += OnOperateDragon;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.OperateDragon(PublicHolder.Instance.GlobalData.myId, (byte)m_nBeastPos, true);
		}
		else
		{
			
		}
	}
	
	/// <summary>
	/// Codes -1 to -4 select a hint text, and 0 plays the upgrade sound, effect and lvlup
	/// animation. For any code but -1, the level in field 2 is stored only when field 1 matches
	/// m_nBeastPos. Fields 3/4 and 5/6 are each a treasure type and its new total. The panel is
	/// refreshed whatever the outcome.
	/// </summary>
	private void OnOperateDragon(bool isSuccess, Table tab)
	{
		PublicHolder.Instance.GlobalData.Logger(" on operate dragon " + isSuccess + " tab is " + tab, false);
		PublicHolder.Instance.NetworkCallback.Callback_OperateDragon_Event -= OnOperateDragon;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess && null != tab)
		{
			int codeRes = -1;
			string strHint = string.Empty;
			
			// An unparsable code counts as -1, which skips all state updates.
			if(!int.TryParse(tab.Value[0][0], out codeRes))
			{
				codeRes = -1;
			}
			switch(codeRes)
			{
			case -1:
				strHint = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[2];
				break;
			case -2:
				strHint = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[3];
				break;
			case -3:
				strHint = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[4];
				SwrveGameMetricCalculator.Instance.LogErrorEvent("upgrade_items_unknown", "operate_dragon", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
				break;
			case -4:
				strHint = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[5];
				break;
			case 0:
				CSNinja.singleNinja.isSyncTimeGift = true;
				CSAudioControl.singleAudio.PlayAu_UpgradeDragon();
				GameObject eff = GameObject.Instantiate(ObjUpEffect_Dragon) as GameObject;
				eff.transform.parent = Camera.main.transform;
				eff.transform.localPosition = new Vector3(-130, 0, 20);
				CSNinja.singleNinja.AnimTransporter[m_nBeastPos].GetComponent<Animation>().Play("lvlup");
				break;
			}
			
			if(codeRes != -1)
			{
				byte dragonIdx = 0;
				if(byte.TryParse(tab.Value[0][1], out dragonIdx) && dragonIdx == m_nBeastPos)
				{
					byte level = 0;
					if (byte.TryParse(tab.Value[0][2], out level))
					{
						PublicHolder.Instance.GlobalData.DragonList[dragonIdx + 1].Level = level;
					}
				}
				int treasureName = 0;
				int treasureNum = 0;
				if (int.TryParse(tab.Value[0][3], out treasureName) && int.TryParse(tab.Value[0][4], out treasureNum))
				{
					PublicHolder.Instance.GlobalData.Treasure.Reset((TreasureName)treasureName, treasureNum.ToString());
				}
				
				if (int.TryParse(tab.Value[0][5], out treasureName) && int.TryParse(tab.Value[0][6], out treasureNum))
				{
					PublicHolder.Instance.GlobalData.Treasure.Reset((TreasureName)treasureName, treasureNum.ToString());
				}
			}
			
			
			if(!string.IsNullOrEmpty(strHint))
			{
				CSReceiveRewardDialog.Instance.ShowReceivedWord(strHint, 2.0f);
			}
		}
		else
		{
			
		}
		Do_UpdateData(m_nBeastPos);
	}
	
	/// <summary>
	/// Chooses the feed state to show for CurrentDraon; a locked or missing dragon hides the whole
	/// feed area and stops the countdown. The order matters: no feeds left and no task gives 3
	/// first, then no task gives 0, then a passed reward time gives 2, else 1.
	/// </summary>
	private void ShowFeedState()
	{
		if(null == CurrentDraon || CurrentDraon.IsLocked)
		{
			isFindingTreasure = false;
			TrAllFeedStates.gameObject.SetActive(false);
			return;
		}
		
		TrAllFeedStates.gameObject.SetActive(true);
		
		if(CurrentDraon.FeedNum <= 0 && !CurrentDraon.HasFeed)
		{ // no feed num but no feed state, which means we are already stupid now, do this condition at last
			ShowFeedOutlook(3);
		}
		else
		{
			STFeedNumLeft.Text = CurrentDraon.FeedNum.ToString();
			
			if(!CurrentDraon.HasFeed)
			{ // 0: need new task , slowest
				ShowFeedOutlook(0);
			}
			else
			{
				if(DateTime.Now > CurrentDraon.TimeToGetReward)
				{ // 2: ready for new reward, highest priority
					ShowFeedOutlook(2);
				}
				else
				{ // 1: has task and processing
					ShowFeedOutlook(1);
				}
				
			}
		}
	}
	
	/// <summary>
	/// Activates only the child at _state, so a value outside the array hides them all; only state
	/// 1 keeps the countdown running in Update.
	/// </summary>
	private void ShowFeedOutlook(int _state)
	{
		isFindingTreasure = _state == 1;
		
		for(int i = 0; i < TrFeedDragonState.Length; i ++)
		{
			TrFeedDragonState[i].gameObject.SetActive(i == _state);
		}
	}
	
	/// <summary>
	/// A DragonName of 0 in use is replaced by BlackDragon before the loop. The loop covers
	/// DragonKind - 1 dragons and loads each into the handler. Locked ones show the lock logo;
	/// unlocked ones show the use sprite, frame 1 for the dragon in use and 0 otherwise. Afterwards
	/// the handler is cleared to Nothing.
	/// </summary>
	public void CheckDragonLockState() // this is used to check and show dragon lock state in dragon list
	{		
		if((int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName == 0)
		{
			PublicHolder.Instance.GlobalData.ninjaInUse.ChangeDragon(DragonName.BlackDragon);
		}
		
		for(int i = 0; i < PublicHolder.Instance.GlobalData.DragonKind - 1; i ++)
		{
			PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName)(i + 1));
			if(PublicHolder.Instance.GlobalData.dragonHandler.IsLocked)
			{
				PSDragonLockLogo[i].transform.localScale = Vector3.one;
				PSDragonUseState[i].transform.localScale = Vector3.zero;
			}
			else
			{
				
				PSDragonLockLogo[i].transform.localScale = Vector3.zero;
				PSDragonUseState[i].transform.localScale = Vector3.one;
				
				if((int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName == i + 1)
				{
					PSDragonUseState[i].DoAnim(1);
				}
				else
				{
					PSDragonUseState[i].DoAnim(0);
				}
			}
		}
		
		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(DragonName.Nothing);
	}
	
	/// <summary>
	/// The texture index comes from the handler's current dragon, which ShowDragon sets to pos + 1
	/// just before this call, not from _idx. The previous copy is destroyed and its source
	/// unloaded. Then "dragon" plus the index is loaded from Resources and copied, the copy becomes
	/// the model's main texture, and the loaded asset is unloaded again.
	/// </summary>
	private void PutTextureOnDragon(int _idx)
	{
		if(null != thePic)
		{
			Destroy(thePic);
		}
		
		if(picDragon != null)
		{
			Resources.UnloadAsset(picDragon);
		}
		
		int iDragonName = (int)PublicHolder.Instance.GlobalData.dragonHandler.Name - 1;
		
		picDragon = Resources.Load("dragon"+iDragonName, typeof(Texture2D));
		
		thePic = (Texture2D)Instantiate(picDragon);
		
		CSNinja.singleNinja.Transporter[iDragonName].GetComponent<Renderer>().material.mainTexture = thePic;
		
		Resources.UnloadAsset(picDragon);
	}
	
	/// <summary>
	/// Shows the fly distance of the handler's current dragon in metres, so the handler must
	/// already point at the intended dragon.
	/// </summary>
	public void UpdateDragonView()
	{
		STDragonDis.Text = PublicHolder.Instance.GlobalData.dragonHandler.FlyDistance.ToString() + "m";
	}
	
	/// <summary>
	/// Fixed local pose for each model index once it sits under this panel; index 3 has y rotation
	/// 0 instead of 180, and indices outside 0 to 5 keep their pose.
	/// </summary>
	private void ResetDragonPosAndRot(int pos)
	{
		switch(pos)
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
			CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(0, 180, -35);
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
	
	private void ClickShowCoins()
	{
		CSBtnManager.singleBtnManager.ClickShowCoins();
	}
	
	private void ClickShowJade()
	{
		CSBtnManager.singleBtnManager.ClickShowJade();
	}
	
	/// <summary>
	/// Also the Android back handler; the last back event is removed unless buttons are disabled.
	/// If the dragon in use changed since ShowSelf, the selection is sent to the server first;
	/// otherwise the panel closes directly.
	/// </summary>
	private void ClickDragonBackToShop()
	{
		if (CSBtnManager.singleBtnManager.isBtnNotWork) {
		} else {
			AndroidBackButtonHandler.Instance.RemoveLastEvent ();
		}
		if(preDragon != (byte)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName)
		{
			// synchenize to server first
			if(PublicHolder.Instance.GlobalData.client.HeartBeat() == true)
			{
				OnChangeSelectDragon(true);
			}
			else
			{
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeSelectDragon;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnChangeSelectDragon;
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer(false);
			}
		}
		else  // just back to lobby
		{
			OnClickDragonBackToShop(true);
		}
	}
	
	/// <summary>
	/// Once connected, sends SelectDragon with CSNinja's iDragonIndex; OnSelectDragon handles the
	/// reply.
	/// </summary>
	private void OnChangeSelectDragon(bool isSuccess)
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeSelectDragon;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event -= OnSelectDragon;
			PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event += OnSelectDragon;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
		
			PublicHolder.Instance.GlobalData.client.SelectDragon(PublicHolder.Instance.GlobalData.myId, (byte)CSNinja.singleNinja.iDragonIndex, true);
		}
	}
	
	/// <summary>
	/// An unparsable code becomes 1 and lands in the default error branch. On 0 or -2, the dragon
	/// in use comes from field 1, and each DragonList[i] for i from 1 to DragonKind - 1 is reset
	/// from field 2 + i, so dragon 1 reads field 3. Only code 0 closes the panel; -2 shows a
	/// message and refreshes the lock marks, and other codes show the code number.
	/// </summary>
	private void OnSelectDragon(bool isSuccess, Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event -= OnSelectDragon;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess)
		{
			int codeRes = 0;
			if(!int.TryParse(tab.Value[0][0], out codeRes))
			{
				codeRes = 1;
			}
			
			if(0 == codeRes || -2 == codeRes)
			{
				// set selected ninja model
				byte dragonIdx = 0;
				if(!byte.TryParse(tab.Value[0][1], out dragonIdx))
				{
					dragonIdx = 0;
				}
				
				PublicHolder.Instance.GlobalData.DragonInuse = (DragonName)(dragonIdx + 1);
				for(int i = 1; i < PublicHolder.Instance.GlobalData.DragonKind; i ++)
				{
					PublicHolder.Instance.GlobalData.DragonList[i].Reset(tab.Value[0][2+i]);
				}
			}
			
			PublicHolder.Instance.GlobalData.Logger(" on select dragn " + codeRes, false);
			switch(codeRes)
			{
			case 0:  // successfully change ninja
				OnClickDragonBackToShop(true);
				break;
			case -2: // unlocked ninja for change
				CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[6], 2.0f);
				SwrveGameMetricCalculator.Instance.LogErrorEvent("replacement_failed", "select_dragon", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency());
				
				CheckDragonLockState();
				UpdateDragonView();
				break;
			default:
				CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[7] + "Error Code:" + codeRes, 2.0f);
				SwrveGameMetricCalculator.Instance.LogErrorEvent("unknown_error", "select_dragon", SwrveGameMetricCalculator.serverParameters, SwrveGameMetricCalculator.serverResponse, "connected", SwrveGameMetricCalculator.ServerLatency(), codeRes.ToString());
				break;
			}
		}
		else
		{
			
		}
	}
	
	/// <summary>
	/// Returns the view to the menu. Menu items are re-enabled, every model is hidden, and the
	/// player's own entries in the competition and friend lists take the dragon in use. The
	/// textures are released, and the panel destroys itself, which runs OnDestroy.
	/// </summary>
	private void OnClickDragonBackToShop(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess)
		{
			CSBtnManager.singleBtnManager.ChangeAllMenuItemsState(true);
			
			// ShowDragon reparented the models under this panel; moving them back under the
			// camera's parent keeps them from being destroyed with it.
			for(int i = 0; i < CSNinja.singleNinja.Transporter.Length; i ++)
			{
				CSNinja.singleNinja.Transporter[i].gameObject.SetActive(false);
				CSNinja.singleNinja.Transporter[i].parent = Camera.main.transform.parent;
			}
			
			// update my self-data in competition and alliance list
			CSGlobalData.CompetitionProperty tmpCompeVal = PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Find(obj => obj != null ? obj.id == PublicHolder.Instance.GlobalData.myId : false);
			if (tmpCompeVal != null)
			{
				tmpCompeVal.dragon = PublicHolder.Instance.GlobalData.ninjaInUse.DragonName;
			}
			CSGlobalData.FriendProperty tmpFriendVal = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find(obj => obj != null ? obj.id == PublicHolder.Instance.GlobalData.myId : false);
			if (tmpFriendVal != null)
			{
				tmpFriendVal.dragon = PublicHolder.Instance.GlobalData.ninjaInUse.DragonName;
			}
			
			CSNinja.singleNinja.PlayAtMenuAnim();
			
			CSNinja.singleNinja.UpdateMenu1View();
			
			if(null != thePic)
			{
				Destroy(thePic);
			}
			
			if(null != picDragon)
			{
				Resources.UnloadAsset(picDragon);
			}
			
			if(gameObject != null)
			{
				Destroy(gameObject);
			}
		}
		else
		{
			
		}
	}
	
	/// <summary>
	/// Returns without action when there is no dragon, or when it has no feeds and no task. Without
	/// a task, feeding needs at least 2 energy, else the energy shop opens. With a task, the reward
	/// is claimed once its time has come; otherwise a waiting message names the dragon.
	/// </summary>
	private void ClickFeedDragon()
	{
		if(null == CurrentDraon || CurrentDraon.FeedNum <= 0 && !CurrentDraon.HasFeed)
		{
			return;
		}
		
		DicReward.Clear();
		
		// 0: need new task , slowest change to no slowest
		// 1: has task, but cannot get reward till 16:00
		// 2: has task and ready to get reward
		// 3: neither has task or ready for reward
		if(!CurrentDraon.HasFeed)
		{
			if(PublicHolder.Instance.GlobalData.Energy.Energy < 2)
			{
				CSBtnManager.singleBtnManager.ShowBuyEnergy();
				return;
			}
			
			if(PublicHolder.Instance.GlobalData.client.HeartBeat() == true)
			{
				OnClickFeedDragon(true);
			}
			else
			{
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickFeedDragon;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickFeedDragon;
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer(false);
			}
		}
		else
		{
			if(DateTime.Now >= CurrentDraon.TimeToGetReward)
			{
				if(PublicHolder.Instance.GlobalData.client.HeartBeat() == true)
				{
					OnGetFeedReward(true);
				}
				else
				{
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetFeedReward;
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnGetFeedReward;
					CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
					PublicHolder.Instance.GlobalData.EnableServer(false);
				}
			}
			else // show 提示
			{
				CSReceiveRewardDialog.Instance.ShowReceivedWord("Your " + CurrentDraon.NickName + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[8], 2.0f);
			}
		}
	}
	
	/// <summary>
	/// Once connected, asks the server for the feed reward of CurrentDraon by zero-based index; the
	/// reply arrives in OnGetDraonFeedReward.
	/// </summary>
	private void OnGetFeedReward(bool isSuccess)
	{
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetFeedReward;
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedReward_Event -= OnGetDraonFeedReward;
			PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedReward_Event += OnGetDraonFeedReward;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
		
			PublicHolder.Instance.GlobalData.client.GetDragonFeedReward(PublicHolder.Instance.GlobalData.myId, (byte)((int)CurrentDraon.Name - 1), true);
		}
		else
		{
			
		}
	}
	
	/// <summary>
	/// Keeps the first amount per reward type and ignores later ones: an amount from field 7 added
	/// under key 2 wins over a type 5 reward that also uses key 2.
	/// </summary>
	private void AddRewardToDic(int _type, int _num)
	{
		if(!DicReward.ContainsKey(_type))
		{
			DicReward.Add(_type, _num);
		}
	}
	
	/// <summary>
	/// Row 0 holds: field 0 the code, 1 the dragon index, 2, 3 and 10 the feed state, 4 the reward
	/// type and 5 its amount. Field 6 is the rewarded item's new total, 7 an extra amount logged as
	/// coins, and 8 and 9 the new coin and jade totals. Code -1 resets the feed state when there
	/// are at least 11 fields and shows the waiting hint; code 0 applies the reward.
	/// </summary>
	private void OnGetDraonFeedReward(bool isSuccess, Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedReward_Event -= OnGetDraonFeedReward;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		string strHint = string.Empty;
		DicReward.Clear();
		if(isSuccess && null != tab)
		{
			int codeRes = -2;//通信正常，但操作错误等,出现错误条目总是 0，与 Phenix值冲突，故为没有feed-num，服务器正常的情况，把前面的源数据强制转为错误码并改变为不重合的-2，客户端对应调整
			
			// An unparsable code becomes -2, which matches no case, so only ShowFeedState runs.
			if(!int.TryParse(tab.Value[0][0], out codeRes))
			{
				codeRes = -2;
			}
			
			//需要初始化的龙的id
			byte dragonIndex = 0;
			
			switch(codeRes)
			{
			case -1:
				if(!byte.TryParse(tab.Value[0][1], out dragonIndex))
				{
					dragonIndex = 0;
				}
				
				if(tab.FieldCount >= 11 && dragonIndex >= 0 && dragonIndex < PublicHolder.Instance.GlobalData.DragonKind)
				{
					PublicHolder.Instance.GlobalData.DragonList[dragonIndex + 1].ResetFeedState(tab.Value[0][2], tab.Value[0][3], tab.Value[0][10]);
				}
				
				strHint = PublicHolder.Instance.GlobalData.DragonList[dragonIndex + 1].NickName + PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[8];
				break;
			case 0:
				{
					if(!byte.TryParse(tab.Value[0][1], out dragonIndex))
					{
						dragonIndex = 0;
					}
					
					if(dragonIndex >= 0 && dragonIndex < PublicHolder.Instance.GlobalData.DragonKind)
					{
						// reset dragon feed state num and task
						//时间是UTC时间
						PublicHolder.Instance.GlobalData.DragonList[dragonIndex + 1].ResetFeedState(tab.Value[0][2], tab.Value[0][3], tab.Value[0][10]);
						byte rewardType = 0;
						if(!byte.TryParse(tab.Value[0][4], out rewardType))
						{
							rewardType = 0;
						}
						
						int rewardNum = 0;
						if(!int.TryParse(tab.Value[0][5], out rewardNum))
						{
							rewardNum = 0;
						}
						
						// Currency changes are the new totals minus the balances held before
						// Bank.Reset: 100 coins held and field 8 at 150 gives 50. A positive field
						// 7 replaces the coin change.
						int jadeChange = 0;
						int coinChange = 0;
						int.TryParse(tab.Value[0][8], out coinChange);
						int.TryParse(tab.Value[0][9], out jadeChange);
						jadeChange -= (int)PublicHolder.Instance.GlobalData.Bank.Jades;
						coinChange -= (int)PublicHolder.Instance.GlobalData.Bank.Coins;
						
						int ijb = 0 ;
						if(!int.TryParse(tab.Value[0][7], out ijb))
						{
							ijb = 0;
						}
						if(ijb > 0)
						{
							AddRewardToDic(2, ijb);
							coinChange = ijb;
						}
							
						string strItemName = string.Empty;
						int prizetype = 0;
						int value = 0;
						
						// The bank is reset to the new totals before the reward switch; cases 5
						// and 7 reset coins or jade again from the same fields.
						PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][8], tab.Value[0][9], false);
						
						// Each item type adds its reward key and records the gain as the new total
						// from field 6 minus the count held before the treasure reset, so 3 held
						// and 5 reported gives 2.
						if(rewardNum > 0)
						{
							switch(rewardType)
							{
							case 0: // openrush 
								AddRewardToDic(101, rewardNum);
								int.TryParse(tab.Value[0][6], out value);
								
								prizetype = value - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.OpenRush);
								strItemName = "Charge";
								PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.OpenRush, tab.Value[0][6]);
								break;
							case 1: // scroll of decoy
								AddRewardToDic(102, rewardNum);
								int.TryParse(tab.Value[0][6], out value);
								
								prizetype = value - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Scroll);
								strItemName = "Scroll of Decoy";
								
								PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Scroll, tab.Value[0][6]);
								break;
							case 2:
								AddRewardToDic(105, rewardNum);
								int.TryParse(tab.Value[0][6], out value);
								
								prizetype = value - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Wind);
								strItemName = "Wind Orb";
								
								PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Wind, tab.Value[0][6]);
								break;
							case 3:
								AddRewardToDic(104, rewardNum);
								int.TryParse(tab.Value[0][6], out value);
								
								prizetype = value - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Fire);
								strItemName = "Fire Orb";
								PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Fire, tab.Value[0][6]);
								break;
							case 4:
								AddRewardToDic(103, rewardNum);
								int.TryParse(tab.Value[0][6], out value);
								
								prizetype = value - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Thunder);
								strItemName = "Thunder Orb";
								PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Thunder, tab.Value[0][6]);
								break;
							case 5:
								AddRewardToDic(2, rewardNum);
								PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][8], false);
								break;
		
							case 6: // Hammer_Iron
								AddRewardToDic(201, rewardNum);
								int.TryParse(tab.Value[0][6], out value);
								
								prizetype = value - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Hammer_Iron);
								strItemName = "Hammer";
								PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer_Iron, tab.Value[0][6]);
								
								break;
							case 7:
								AddRewardToDic(1, rewardNum);
								PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][9], false);
								jadeChange = rewardNum;
								break;
							default:
								break;
							}
							
							
						}
							
						// Same English-name lookup as the unlock event; the item and currency
						// entries are added only when non-zero.
						string strName = (dragonIndex + 401).ToString();
						IDToEnglishDatabase.database.TryGetValue(dragonIndex + 401, out strName);
						Dictionary<string, string> ght_event = new Dictionary<string, string>(12);
						ght_event.Add("event", "transaction");
						ght_event.Add("event_type", "feed_mount");
						ght_event.Add("item_name", strName + string.Empty);
						
						if(prizetype != 0)
						{
							ght_event.Add("item_gained", strItemName);
							ght_event.Add("item_gained_qty", prizetype.ToString());
						}
						if(jadeChange != 0)
						{
							ght_event.Add("hc1_change", jadeChange.ToString());
						}
						if(coinChange != 0)
						{
							ght_event.Add("sc1_change", coinChange.ToString());
						}
						strName = strName.Trim();
						strName = strName.Replace(" ", "_");
						SwrveComponent.Instance.SDK.NamedEvent("transaction.mount_collect." + strName, ght_event);
					}
				}
				break;
			default:
				break;
			}
			
			// Redraws the feed state from the reset data before the reward dialog opens.
			ShowFeedState();  // check out all the feeds state to display feed outlook
			
			if(DicReward.Count > 0)
			{
				// Random.Range with int bounds excludes 8, so rand is 0 to 7 and picks one of the
				// texts at indices 9 to 16; any "XX" in the text is replaced by the dragon's
				// nickname.
				int rand = UnityEngine.Random.Range(0, 8);
				
				string strMsg = string.Empty;
				switch(rand)
				{
				case 0:
					strMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[9];
					break;
				case 1:
					strMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[10];
					break;
				case 2:
					strMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[11];
					break;
				case 3:
					strMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[12];
					break;
				case 4:
					strMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[13];
					break;
				case 5:
					strMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[14];
					break;
				case 6:
					strMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[15];
					break;
				default:
					strMsg = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[16];
					break;
				}
				
				strMsg = strMsg.Replace("XX", CurrentDraon.NickName);
				
				// A new reward dialog instance receives DicReward and uses the text at index 17 as
				// its title.
				GameObject rewardObj = GameObject.Instantiate(ObjReward) as GameObject;
				rewardObj.GetComponent<CSRewardDialog>().ShowReward(DicReward, string.Empty, string.Empty, string.Empty);
				rewardObj.GetComponent<CSRewardDialog>().ShowTitleContent(PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[17], strMsg);
			}
		}
		else
		{
			
		}
		
		if(!string.IsNullOrEmpty(strHint))
		{
			CSReceiveRewardDialog.Instance.ShowReceivedWord(strHint, 2.0f);
		}
	}
	
	/// <summary>
	/// Once connected, sends FeedDragon for CurrentDraon by zero-based index; OnFeedDragon handles
	/// the reply.
	/// </summary>
	private void OnClickFeedDragon(bool isSuccess)
	{
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickFeedDragon;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_FeedDragon_Event -= OnFeedDragon;
			PublicHolder.Instance.NetworkCallback.Callback_FeedDragon_Event += OnFeedDragon;
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.client.FeedDragon(PublicHolder.Instance.GlobalData.myId, (byte)((int)CurrentDraon.Name - 1), true);
		}
		else
		{
			
		}
	}
	
	/// <summary>
	/// Code 0 plays the lvlup animation, counts the activity and plays the dragon's sound. Codes
	/// -1, -2 and -3 pick hint texts, and an unparsable code counts as -1. For 0, -2 and -3, fields
	/// 1, 2, 3 and 6 reset the dragon's feed state, and 4 and 5 reset the energy. Every reply that
	/// arrives with a table sends the analytics event with an energy change of -2.
	/// </summary>
	private void OnFeedDragon(bool isSuccess, Table tab)
	{
		PublicHolder.Instance.NetworkCallback.Callback_FeedDragon_Event -= OnFeedDragon;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		string strHint = string.Empty;
		if(isSuccess && null != tab)
		{
			int codeRes = 0;
			if(!int.TryParse(tab.Value[0][0], out codeRes))
			{
				codeRes = -1;
			}
			
			switch(codeRes)
			{
			case 0:
				CSNinja.singleNinja.DragonAnim.GetComponent<Animation>().Play("lvlup");
				strHint = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[18];
				PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.FeedDragon, 1);
				
				if(null != CurrentDraon)
				{
					switch(CurrentDraon.Name)
					{
					case DragonName.BlackDragon:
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
				strHint = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[19];
				break;
			case -1:
				strHint = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[20];
				break;
			case -3:
				strHint = PublicHolder.Instance.WordsInNinja.StrWordsInDragonControl[21];
				break;
			default:
				break;
			}
			
			if(codeRes == 0 || codeRes == -2 || codeRes == -3)
			{
				byte dragonName = 0;
				if(!byte.TryParse(tab.Value[0][1], out dragonName))
				{
					dragonName = 0;
				}
				if(dragonName >= 0 && dragonName < PublicHolder.Instance.GlobalData.DragonKind)
				{
					PublicHolder.Instance.GlobalData.DragonList[dragonName + 1].ResetFeedState(tab.Value[0][2], tab.Value[0][3], tab.Value[0][6]);
					PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][4], tab.Value[0][5]);
					ShowFeedState();  // check out all the feeds state to display feed outlook
	
					
					// A local notification is scheduled only when at least 4 hours have passed
					// since the last one and the reminder setting is 1. Its delay comes from field
					// 3, or 3600 when that field is not a number.
					TimeSpan timeDis = DateTime.Now - NativePlugin.previousMountMessage;
					if (timeDis.TotalHours >= 4 && PublicHolder.Instance.GlobalData.isMelmeLioRemindOn == 1)
					{
						int timeLeft = 0;
						if(!int.TryParse(tab.Value[0][3], out timeLeft))
						{
							timeLeft = 3600;
						}
						if (NativePlugin.instance != null)
						{
							NativePlugin.instance.ShowNotification("Your Mount has returned from its feeding with a reward for you!", timeLeft, "Speedy Ninja - Feeding Finished!", "Feeding finished");
							NativePlugin.previousMountMessage = DateTime.Now;			
						}
					}
				}
			}
			
			// The analytics name is fixed per dragon; a name not listed sends an empty string.
			string strName = string.Empty;
			
			switch(CurrentDraon.Name)
			{
			case DragonName.BlackDragon:
				strName = "Pendragon";
				break;
			case DragonName.GreenDragon:
				strName = "Celadon";
				break;
			case DragonName.CuteDragon:
				strName = "Tiny";
				break;
			case DragonName.Phenix:
				strName = "Phoenix";
				break;
			case DragonName.Satan:
				strName = "Fang";
				break;
			}
					
			Dictionary<string, string> ght_event = new Dictionary<string, string>(4);
			ght_event.Add("event", "transaction");
			ght_event.Add("event_type", "feed_mount");
			ght_event.Add("item_name", strName + string.Empty);
			ght_event.Add("energy_change", "-2");
			
			strName = strName.Trim();
			strName = strName.Replace(" ", "_");
			SwrveComponent.Instance.SDK.NamedEvent("transaction.feed_mount." + strName, ght_event);
		}
		else
		{
			
		}
		
		if(!string.IsNullOrEmpty(strHint))
		{
			CSReceiveRewardDialog.Instance.ShowReceivedWord(strHint, 2.0f);
		}
	}

	/// <summary>
	/// Refreshes the menu's feed-reward count and removes the select handlers, so a reply that
	/// arrives after the panel is gone does not reach it.
	/// </summary>
	void OnDestroy()
	{
		CSBtnManager.singleBtnManager.ShowDragonFeedRewardNum();
		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeSelectDragon;
		PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event -= OnSelectDragon;
	}
	
	/// <summary>
	/// Each enable rebuilds the carousel; 0.2 s later, EnsureDragonFly restarts the fly loop if the
	/// shown model's animation has stopped.
	/// </summary>
	private void OnEnable()
	{
		ShowSelf();
		Invoke("EnsureDragonFly", 0.2f);
	}
	
	private void EnsureDragonFly()
	{
		if(!CSNinja.singleNinja.DragonAnim.GetComponent<Animation>().isPlaying)
		{
			CSNinja.singleNinja.DragonAnim.GetComponent<Animation>().Play("fly");
		}
	}
}
