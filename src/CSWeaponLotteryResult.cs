/*
 * Runs the result sequence of a weapon lottery. ShowWeaponLotteryItem clears earlier spawned
 * objects, stores the list and mode, then branches. A single item with model 1 or 2 shows one
 * chest and schedules a sound and showWeaponLotteryResult1, which slides the chest and then spawns
 * one reward tile. Several items with model 3 show the epic chest and start
 * showWeaponLotteryResult10, which reschedules itself to fill one anchor per item. Each revealed
 * weapon goes to BanUIController and every other item goes to the treasure store. Confirming
 * destroys what was spawned and hides this object.
 */
using UnityEngine;
using System.Collections.Generic;
using GameProto;
using MobileClient;
public class CSWeaponLotteryResult : MonoBehaviour {

    /// <summary>
    /// Stored by ShowWeaponLotteryItem and read later by the Invoke callbacks, so it holds the draw
    /// being shown.
    /// </summary>
    private List<WeaponItemData> weaponList = new List<WeaponItemData>();
	
	/// <summary>
	/// Index 0 is shown for model 1, index 1 for model 2 and index 2 for model 3; the unused ones
	/// are scaled to zero.
	/// </summary>
	public Transform[] lotteryContainers = new Transform[0];

	[Header("uGUI Port Variables")]
	public CSWeaponLotteryInterface weaponLotteryInterface;
	public Animation epicChestAnimation;
	public Animation epicChestParentAnimation;
	public Transform lotterySingleContainer;
	public GameObject chestRewardItemPrefab;



	[Header("Other Variables")]


	[Header("WIP Variables")]

	public Transform LotteryBackGround1;


	public Transform ChestOpen;

	public Transform TrChestFinalPos;
	
	public GameObject goodWeaponEffect;
	
	public GameObject excellentWeaponEffect;

	public GameObject goodWeaponEffect_L;
	
	public GameObject excellentWeaponEffect_L;

	public Transform TrSilverParent;
	
	public Transform TrGoldParent;

	public GameObject LotteryParticle;

	public GameObject LotteryOpenBackParticle;

	public GameObject LotteryOpenFrontParticle;

	/// <summary>
	/// Seconds between successive items in the multi-item reveal.
	/// </summary>
	public float InvokeTime;

	
	/// <summary>
	/// Indexed by RealShowTimes, so it needs at least as many entries as the multi-item list has
	/// items.
	/// </summary>
	public Transform[] chestItemAnchors = new Transform[0];
	
	private GameObject TheWeaponLotteryItem;

    private GameObject TheLotteryParticle;

	private GameObject TheLotteryOpenBackParticle;
	
	private GameObject TheLotteryOpenFrontParticle;
	
	private ItemLocalizationWrapper WeaponLotteryItem;
	
	private WeaponLocalizationWrapper weaponTableItem;

    private MobileClient.WeaponLotteryBox_GouYu weaponJade;

    private MobileClient.WeaponLotteryBox_RenBi weaponCoin;

    private MobileClient.WeaponTenthProbability weaponTenth;
	
	/// <summary>
	/// Display mode: 1 and 2 are single-item chests, 3 is the multi-item reveal.
	/// </summary>
	private uint model;
	
	/// <summary>
	/// Star count shown on the tile after mapping; ranks 4 and 5 add an effect and a sound.
	/// </summary>
	private int WeaponRank;
	
	private int WeaponLv;
    //pass in weapon level
    private int WeaponIniLv;
	
	/// <summary>
	/// Index into weaponList of the next item to reveal. It starts at a random position and wraps
	/// to 0, so items appear as a rotation of the list.
	/// </summary>
	private int LoopTimes;

	/// <summary>
	/// Items revealed so far in the multi-item sequence; it also picks the anchor for the next one.
	/// </summary>
	private int RealShowTimes;

	TableManager tableMgr;
	
	ItemTable itemtable;
	
	WeaponTable weaponTable;
	
	WeaponLotteryBox_GouYuTable weaponJadeTable;
	
	WeaponLotteryBox_RenBiTable weaponCoinTable;
	
	WeaponTenthProbabilityTable weaponTenthTable;

	/// <summary>
	/// Turned by -36 degrees on z for each particle spawned and not reset between draws.
	/// </summary>
	private Vector3 particleAngle = new Vector3(0, 0, 54);
  

	/// <summary>
	/// Tiles, particles and effects spawned by the multi-item reveal, kept so they can be destroyed
	/// before the next model 3 draw.
	/// </summary>
	private List<GameObject> listWepItem = new List<GameObject>();

	private List<GameObject> listParItem = new List<GameObject>();

	private List<GameObject> WeaponEffectList = new List<GameObject>();
	
	private GameObject theWeaponEffect;

	/// <summary>
	/// Caches the table references that the reveal methods look records up in.
	/// </summary>
	void Awake()
	{
		tableMgr = SystemEnv.GetInstance().GetManager<TableManager>();
		itemtable = tableMgr.GetTable<ItemTable>();
		weaponTable = tableMgr.GetTable<WeaponTable>();
		weaponJadeTable = tableMgr.GetTable<WeaponLotteryBox_GouYuTable>();
		weaponCoinTable = tableMgr.GetTable<WeaponLotteryBox_RenBiTable>();
		weaponTenthTable = tableMgr.GetTable<WeaponTenthProbabilityTable>();
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Destroys the previous tile, particle and effect before storing the new list. A single-item
    /// list with a model other than 1 or 2, or a longer list with a model other than 3, only sets
    /// fields and starts no sequence.
    /// </summary>
    public void ShowWeaponLotteryItem(List<WeaponItemData> _weaponList, uint _model)
    {
        if (TheWeaponLotteryItem != null)
        {
			Destroy(TheWeaponLotteryItem);
        }
		
		if (TheLotteryParticle != null)
        {
			Destroy(TheLotteryParticle);
        }
		
		if (theWeaponEffect != null)
        {
			Destroy(theWeaponEffect);
        }

		weaponList = _weaponList;

		model = _model;


		// Only cfgIds above 500 are weapons; lower ids are materials, so WeaponRank and WeaponLv
		// stay at zero for them.
		if (weaponList.Count == 1) {
			WeaponRank = 0;
			WeaponLv = 0;
			WeaponLotteryItem = new ItemLocalizationWrapper(itemtable.GetRecordByKey(weaponList[0].cfgId));
			if (weaponList[0].cfgId > 500) {
				weaponTableItem = new WeaponLocalizationWrapper(weaponTable.GetRecordByKey(weaponList[0].cfgId));
				
				WeaponRank = weaponTableItem.Star;
				
				// Star 5 maps to rank 4 level 1 and star 6 to rank 4 level 2; stars 7, 8 and 9 map
				// to rank 5 with levels 0, 1 and 2. Other star values pass through unchanged; for
				// example, star 4 stays rank 4 with level 0.
				switch (WeaponRank) {
				
				case 5:
					WeaponRank = 4;
					WeaponLv = 1;
					break;
				
				case 6:
					WeaponRank = 4;		
					WeaponLv = 2;
					break;
					
				case 7:
					WeaponRank = 5;
					WeaponLv = 0;
					break;
				case 8:
					WeaponRank = 5;
					WeaponLv = 1;
					break;
				case 9:
					WeaponRank = 5;
					WeaponLv = 2;
					break;
				}
			}

			if(model == 1)
			{
				WeaponIniLv = (int)weaponList[0].level;
				// Only container 0 stays visible for this mode.
				lotteryContainers[0].localScale = new Vector3(1,1,1);
				lotteryContainers[0].localPosition = new Vector3(0,0,0);
				lotteryContainers[1].localScale = new Vector3(0,0,0);
				lotteryContainers[2].localScale = new Vector3(0,0,0);
				
				LotteryBackGround1.localScale = new Vector3(1,1,1);
				TrSilverParent.GetComponent<Animation>().Play();

				// Any earlier open particles are destroyed before new ones spawn, so repeated
				// draws do not stack them.
				if(TheLotteryOpenBackParticle != null)
				{
					Destroy(TheLotteryOpenBackParticle);
				}
				
				TheLotteryOpenBackParticle = Instantiate(LotteryOpenBackParticle) as GameObject;	
				TheLotteryOpenBackParticle.transform.parent = lotteryContainers[0];


				TheLotteryOpenBackParticle.transform.localPosition = new Vector3(-11.2f, -43, -5);

				
				if(TheLotteryOpenFrontParticle != null)
				{
					Destroy(TheLotteryOpenFrontParticle);
				}

				
				TheLotteryOpenFrontParticle = Instantiate(LotteryOpenFrontParticle) as GameObject;	
				TheLotteryOpenFrontParticle.transform.parent = lotteryContainers[0];

				TheLotteryOpenFrontParticle.transform.localPosition = new Vector3(-11.2f, -43, -5);
			

				// The chest sound plays after 1 s and the reveal after 2 s.
				Invoke("PlayGiftBoxSmall", 1);
				Invoke("showWeaponLotteryResult1", 2);
			
			}
			else if(model == 2)
			{
				WeaponIniLv = (int)weaponList[0].level;
				// The gold container is shown at 1.2 times scale, unlike the silver one.
				lotteryContainers[1].localScale = new Vector3(1.2f, 1.2f, 1.2f);
				lotteryContainers[1].localPosition = new Vector3(0,0,0);
				lotteryContainers[0].localScale = new Vector3(0,0,0);
				lotteryContainers[2].localScale = new Vector3(0,0,0);
				
				LotteryBackGround1.localScale = new Vector3(1,1,1);
				TrGoldParent.GetComponent<Animation>().Play();
				
				if(TheLotteryOpenBackParticle != null)
				{
					Destroy(TheLotteryOpenBackParticle);
				}
				
				TheLotteryOpenBackParticle = Instantiate(LotteryOpenBackParticle) as GameObject;	
				TheLotteryOpenBackParticle.transform.parent = lotteryContainers[1];
				
				
				TheLotteryOpenBackParticle.transform.localPosition = new Vector3(-11.2f, -43, -5);
				
				
				if(TheLotteryOpenFrontParticle != null)
				{
					Destroy(TheLotteryOpenFrontParticle);
				}
				
				TheLotteryOpenFrontParticle = Instantiate(LotteryOpenFrontParticle) as GameObject;	
				TheLotteryOpenFrontParticle.transform.parent = lotteryContainers[1];
				
				TheLotteryOpenFrontParticle.transform.localPosition = new Vector3(-11.2f, -43, -5);
				Invoke("PlayGiftBoxBig", 1);
				Invoke("showWeaponLotteryResult1", 2);
			}

		} else if (weaponList.Count > 1 && model == 3) {
			// Tiles, particles and effects from the previous multi-item draw are destroyed before
			// the lists are emptied.
			if(listWepItem.Count > 0)
			{
				foreach(GameObject itemparts in listWepItem)
					{
					if(itemparts != null)
					{
						Destroy(itemparts);
					}
				}
			}
						
			if (listParItem.Count > 0)
			{
				   foreach(GameObject itemParticle in listParItem)
					{
					if(itemParticle != null)
					{
						Destroy(itemParticle);
					}
				}
			}

			if(WeaponEffectList.Count > 0)
			{
					 foreach(GameObject weaponEffect in WeaponEffectList)
					{
					if(weaponEffect != null)
					{
						Destroy(weaponEffect);
					}
				}
			}

			listWepItem.Clear();	
			listParItem.Clear();
			WeaponEffectList.Clear();
	

			lotteryContainers[2].localScale = new Vector3(1,1,1);
			lotteryContainers[1].localScale = new Vector3(0,0,0);
			lotteryContainers[0].localScale = new Vector3(0,0,0);
			
			// The single-item background is hidden, because multi-item tiles hang on
			// chestItemAnchors instead.
			LotteryBackGround1.localScale = new Vector3(0,0,0);
			
			// Random.Range with ints excludes the maximum, so the start is in [0, Count). For
			// example, 10 items starting at 7 are shown as 7, 8, 9, 0, 1, … 6.
			LoopTimes = Random.Range(0, weaponList.Count);
            // Resetting the counter lets showWeaponLotteryResult10 run through the whole list
            // again.
            RealShowTimes = 0;
		

			Invoke("PlayGiftBoxBig", 1);
			Invoke("showWeaponLotteryResult10", 1.1f); // for animation to be smooth


			epicChestParentAnimation.Play();
			epicChestAnimation.Play();

			if(TheLotteryOpenBackParticle != null)
			{
				Destroy(TheLotteryOpenBackParticle);
			}

			TheLotteryOpenBackParticle = Instantiate(LotteryOpenBackParticle) as GameObject;	
			TheLotteryOpenBackParticle.transform.parent = ChestOpen;


			// These open particles hang on ChestOpen at y = -25 instead of -43.
			TheLotteryOpenBackParticle.transform.localPosition = new Vector3(-11.2f, -25, -5);
			
			
			if(TheLotteryOpenFrontParticle != null)
			{
				Destroy(TheLotteryOpenFrontParticle);
			}
		
			
			TheLotteryOpenFrontParticle = Instantiate(LotteryOpenFrontParticle) as GameObject;	
			TheLotteryOpenFrontParticle.transform.parent = ChestOpen;

			TheLotteryOpenFrontParticle.transform.localPosition = new Vector3(-11.2f, -25, -5);
			
			
		}
	}
	
	/// <summary>
	/// Reveals one item per call and schedules itself again after InvokeTime seconds until every
	/// item is shown, then shows the buttons 1 s later. Each call spawns a particle flying from the
	/// epic chest to the slot's anchor and a reward tile on that anchor. Rank 4 or 5 weapons also
	/// get an effect and a sound.
	/// </summary>
	private void showWeaponLotteryResult10()
	{
		if(RealShowTimes < weaponList.Count)
		{
			TheLotteryParticle = Instantiate(LotteryParticle) as GameObject;	
			listParItem.Add(TheLotteryParticle);

			
			TheLotteryParticle.transform.parent = lotteryContainers[2];
			TheLotteryParticle.transform.localPosition = epicChestParentAnimation.transform.localPosition + new Vector3(0,15,-10);
			TheLotteryParticle.transform.localEulerAngles = particleAngle;
		
			
			// The particle moves in local space to the current slot's anchor over 0.5 s.
			iTween.MoveTo(TheLotteryParticle,iTween.Hash("position", chestItemAnchors[RealShowTimes].localPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
			
			particleAngle = particleAngle - new Vector3(0, 0, 36);
	  		  			
						
			Debug.Log("the cfgId is " + weaponList[LoopTimes].cfgId);
			
			// Name and picture IDs for the tile come from the item table record of this cfgId.
			WeaponLotteryItem = new ItemLocalizationWrapper(itemtable.GetRecordByKey(weaponList[LoopTimes].cfgId));
	
			if(LoopTimes == weaponList.Count-1)
			{
				WeaponIniLv = (int)weaponList[LoopTimes].level;
				
			}

			else
			{
				WeaponIniLv = (int)weaponList[LoopTimes].level;
			}

			// Each tile is tracked in listWepItem, while TheWeaponLotteryItem only keeps the
			// latest one.
			TheWeaponLotteryItem = Instantiate (chestRewardItemPrefab) as GameObject;

			//add item in case need to destroy this
			listWepItem.Add(TheWeaponLotteryItem);


			TheWeaponLotteryItem.transform.SetParent(chestItemAnchors[RealShowTimes]);
			TheWeaponLotteryItem.transform.localScale = Vector3.one;
            TheWeaponLotteryItem.transform.localPosition = new Vector3(0, 0, 0);

			// cfgId above 500 takes the weapon path. Otherwise the item's Count is added to the
			// treasure store, with cfgId cast to TreasureName.
			if(weaponList[LoopTimes].cfgId > 500)
			{
				weaponTableItem = new WeaponLocalizationWrapper(weaponTable.GetRecordByKey(weaponList[LoopTimes].cfgId));				
				WeaponRank = weaponTableItem.Star;
				
				// Same star-to-rank mapping as in ShowWeaponLotteryItem.
				switch (WeaponRank) {
					
				case 5:
					WeaponRank = 4;
					WeaponLv = 1;
					break;
					
				case 6:
					WeaponRank = 4;		
					WeaponLv = 2;
					break;
					
				case 7:
					WeaponRank = 5;
					WeaponLv = 0;
					break;
				case 8:
					WeaponRank = 5;
					WeaponLv = 1;
					break;
				case 9:
					WeaponRank = 5;
					WeaponLv = 2;
					break;
				}
				
				// Rank 5 gets the excellent effect and the epic sound 0.5 s later; rank 4 gets the
				// good effect and the normal sound.
				if(WeaponRank == 5)
				{

						theWeaponEffect = Instantiate(excellentWeaponEffect) as GameObject;	
	
						theWeaponEffect.transform.parent = chestItemAnchors[RealShowTimes];
						theWeaponEffect.transform.localPosition = new Vector3(0,0,0);
				
					WeaponEffectList.Add(theWeaponEffect);

					Invoke("PlayGiftEpic", 0.5f);
				}
				else if (WeaponRank == 4)
				{



						theWeaponEffect = Instantiate(goodWeaponEffect) as GameObject;	
	
						theWeaponEffect.transform.parent = chestItemAnchors[RealShowTimes];
						theWeaponEffect.transform.localPosition = new Vector3(0,0,0);

					WeaponEffectList.Add(theWeaponEffect);

					Invoke("PlayGiftNormal", 0.5f);
				}
				//pass in weapon level
				TheWeaponLotteryItem.GetComponent<CSWeaponLotteryItem>().showWeaponItemDetail(WeaponLotteryItem.PictrueID, WeaponLotteryItem.NamePictrue, WeaponLv, WeaponRank,2,WeaponIniLv);
                BanUIController.Instance.AddWeapon(weaponList[LoopTimes].InstId, (int)weaponList[LoopTimes].cfgId, WeaponIniLv);
			}
			else 
			{
				TheWeaponLotteryItem.GetComponent<CSWeaponLotteryItem>().showHammerItemDetail(WeaponLotteryItem.PictrueID, WeaponLotteryItem.NamePictrue, (int)weaponList[LoopTimes].Count,2);
				
				PublicHolder.Instance.GlobalData.Treasure.AddTreasure((TreasureName)weaponList[LoopTimes].cfgId, (int)weaponList[LoopTimes].Count);
			}
			
			
			
			// Advance and wrap: with 10 items, index 9 becomes 0.
			LoopTimes++;

			if(LoopTimes > weaponList.Count-1)
			{
			
				LoopTimes = 0;
			}

			RealShowTimes++;
			// Self-scheduling drives the loop; the else branch ends it once RealShowTimes equals
			// the count.
			Invoke("showWeaponLotteryResult10", InvokeTime);
		}
		//when done
		else
		{
			Invoke("ShowAllBtn", 1);
		}
	}

	/// <summary>
	/// Moves both single-item chests to TrChestFinalPos over 0.5 s; the unused one is scaled to
	/// zero, so only one is seen. The tile appears 0.3 s later and the buttons after 1 s.
	/// </summary>
	private void showWeaponLotteryResult1()
	{
		iTween.MoveTo(lotteryContainers[1].gameObject,iTween.Hash("position", TrChestFinalPos.localPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
		iTween.MoveTo(lotteryContainers[0].gameObject,iTween.Hash("position", TrChestFinalPos.localPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
		Invoke("WeaponLotteryResultItem", 0.3f);
		Invoke("ShowAllBtn", 1);
	}

	/// <summary>
	/// Spawns the single reward tile on LotteryBackGround1 using WeaponRank, WeaponLv, WeaponIniLv
	/// and WeaponLotteryItem as ShowWeaponLotteryItem left them. The particle starts just above
	/// chest 0's position and flies to the background's position.
	/// </summary>
	private void WeaponLotteryResultItem()
	{
		TheLotteryParticle = Instantiate(LotteryParticle) as GameObject;	

		
		TheLotteryParticle.transform.parent = lotterySingleContainer;


		TheLotteryParticle.transform.localPosition = lotteryContainers[0].localPosition + new Vector3(0,5,-10);
		TheLotteryParticle.transform.localEulerAngles = new Vector3(0,0,0);   
		
		
		iTween.MoveTo(TheLotteryParticle,iTween.Hash("position", LotteryBackGround1.localPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
		
		
		TheWeaponLotteryItem = Instantiate (chestRewardItemPrefab) as GameObject;

		TheWeaponLotteryItem.transform.SetParent (LotteryBackGround1);
		TheWeaponLotteryItem.transform.localScale = Vector3.one;
		
		TheWeaponLotteryItem.transform.localPosition = new Vector3(0,0,0);
		
		// Single-item effects use the larger _L prefabs.
		if(WeaponRank == 5)
		{
			theWeaponEffect = Instantiate(excellentWeaponEffect_L) as GameObject;	
			
			theWeaponEffect.transform.parent = LotteryBackGround1;
			theWeaponEffect.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
			
			Invoke("PlayGiftEpic", 0.5f);
		}
		else if (WeaponRank == 4)
		{
			theWeaponEffect = Instantiate(goodWeaponEffect_L) as GameObject;	
			
			theWeaponEffect.transform.parent = LotteryBackGround1;
			theWeaponEffect.transform.localPosition = new Vector3(0,0,0);
			
			Invoke("PlayGiftNormal", 0.5f);
		}

		// cfgIds 202 to 205 also get the good effect and normal sound even though they take the
		// non-weapon path below.
		if(weaponList[0].cfgId == 202 || weaponList[0].cfgId == 203 || weaponList[0].cfgId == 204 || weaponList[0].cfgId == 205  )
		{
			theWeaponEffect = Instantiate(goodWeaponEffect_L) as GameObject;	
			
			theWeaponEffect.transform.parent = LotteryBackGround1;
			theWeaponEffect.transform.localPosition = new Vector3(0,0,0);
			
			Invoke("PlayGiftNormal", 0.5f);
		}

			if(weaponList[0].cfgId > 500)
			{
				//pass in weaponIniLv
				TheWeaponLotteryItem.GetComponent<CSWeaponLotteryItem>().showWeaponItemDetail(WeaponLotteryItem.PictrueID, WeaponLotteryItem.NamePictrue, WeaponLv, WeaponRank,1,WeaponIniLv);
                BanUIController.Instance.AddWeapon(weaponList[0].InstId, (int)weaponList[0].cfgId, WeaponIniLv);
			}else
			{
				TheWeaponLotteryItem.GetComponent<CSWeaponLotteryItem>().showHammerItemDetail(WeaponLotteryItem.PictrueID, WeaponLotteryItem.NamePictrue, (int)weaponList[0].Count,1);
				
				PublicHolder.Instance.GlobalData.Treasure.AddTreasure((TreasureName)weaponList[0].cfgId, (int)weaponList[0].Count);
			}
	}
	
	/// <summary>
	/// Ignored until the confirm button is active in the hierarchy, so a back press mid-reveal does
	/// nothing. Then it pops the back event that OnEnable pushed, destroys spawned objects, hides
	/// this object and notifies CSBtnManager.
	/// </summary>
	public void ClickConfirmBtn()
	{
		if(!weaponLotteryInterface.confirmRewardButton.gameObject.activeInHierarchy)
		{
			return;
		}
		AndroidBackButtonHandler.Instance.RemoveLastEvent();

		if(listWepItem.Count > 0)
		{
			foreach(GameObject itemparts in listWepItem)
			{
				if(itemparts != null)
				{
					Destroy(itemparts);
				}
			}
		}

		if (listParItem.Count > 0)
		{
			foreach(GameObject itemParticle in listParItem)
			{
				if(itemParticle != null)
				{
					Destroy(itemParticle);
				}
			}
		}
		

		if (TheWeaponLotteryItem != null)
        {
			Destroy(TheWeaponLotteryItem);
        }
		
		if (TheLotteryParticle != null)
        {
			Destroy(TheLotteryParticle);
        }
		
		if (theWeaponEffect != null)
        {
			Destroy(theWeaponEffect);
        }
		
		// Hiding rather than destroying lets OnEnable run again on the next show.
		if (gameObject != null)
        {
			gameObject.SetActive(false);
        }

		CSBtnManager.singleBtnManager.GetNewWeapon();
	}
	
	/// <summary>
	/// Pops the back event and destroys only the last particle and effect before handing control to
	/// the interface. Tiles stay until the next draw or confirm.
	/// </summary>
	public void ClickOnceMoreBtn()
	{
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		if (TheLotteryParticle != null)
        {
			Destroy(TheLotteryParticle);
        }
		
		if (theWeaponEffect != null)
        {
			Destroy(theWeaponEffect);
        }
		weaponLotteryInterface.ClickOnceMoreBtn();
	}
	
	/// <summary>
	/// Called through Invoke so the buttons appear only after the reveal timing.
	/// </summary>
	private void ShowAllBtn()
	{
		weaponLotteryInterface.showBtn();
	}

	/// <summary>
	/// These wrappers exist so Invoke can reach the audio calls by method name.
	/// </summary>
	private void PlayGiftBoxSmall()
	{
		CSAudioControl.singleAudio.PlayGiftBoxSmall();
	}
	
	private void PlayGiftBoxBig()
	{
		CSAudioControl.singleAudio.PlayGiftBoxBig();
	}
	
	private void PlayGiftNormal()
	{
		CSAudioControl.singleAudio.PlayGiftNormal();
	}
	
	private void PlayGiftEpic()
	{
		CSAudioControl.singleAudio.PlayGiftEpic();
	}
	
	/// <summary>
	/// Spawns a particle flying to anchor LoopTimes and schedules itself every 0.3 s until
	/// LoopTimes reaches 10, so it needs ten anchors.
	/// </summary>
	void itweentest()
	{

		if(LoopTimes < 10)
		{
			TheLotteryParticle = Instantiate(LotteryParticle) as GameObject;	
			
			TheLotteryParticle.transform.parent = lotteryContainers[2];
			TheLotteryParticle.transform.localPosition = epicChestAnimation.transform.localPosition;
			TheLotteryParticle.transform.localEulerAngles = particleAngle;   		
			
			
			iTween.MoveTo(TheLotteryParticle,iTween.Hash("position", chestItemAnchors[LoopTimes].localPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
			
			Invoke ("itweentest", 0.3f);
			
			Debug.Log(LoopTimes);
			
			particleAngle = particleAngle - new Vector3(0, 0, 36);
			
			LoopTimes++;
		}
	}
    /// <summary>
    /// Each enable pushes ClickConfirmBtn onto the Android back handler, so the back button
    /// confirms. It also sets the ninja's isSyncTimeGift flag.
    /// </summary>
    void OnEnable()
    {
        AndroidBackButtonHandler.Instance.AddEvent(ClickConfirmBtn);
        CSNinja.singleNinja.isSyncTimeGift = true;
    }
}
