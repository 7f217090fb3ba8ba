/*
 * Fills a reward popup with either lottery draws or one exchanged item, choosing a display slot
 * from the item id, and lets the player close the popup or open a share panel. Both Show methods
 * register ClickAcceptBtn with the Android back-button handler and store the parent panel.
 * ClickShareBtn moves the item container and the parent's cat animation aside, and OnCloseShareBtn
 * moves them back. Pictures and names come from the ItemTable record, wrapped in
 * ItemLocalizationWrapper.
 */
using UnityEngine;
using GameProto;
using System.Collections.Generic;
using MobileClient;
using System;

public class CSLotteryResult : MonoBehaviour {
	public Transform lotteryItemContainer;
	public Transform acceptButton;
	public Transform shareButton;

	[Header("uGUI Port Variables")]
	public Transform[] itemContainers = new Transform[0];
	public DynamicImage[] itemImages = new DynamicImage[0];
	public DynamicImage[] itemNameImages = new DynamicImage[0];
	public DynamicSpriteText[] itemQuantities = new DynamicSpriteText[0];

	public Transform lotteryResult10;

	[Header("Other Variables")]
	[Header("WIP Variables")]
	public GameObject ObjShareFriend;
	public GameObject Obj10LotterReward;

	public bool isLotteryResult = false;
	
	/// <summary>
	/// Both Show methods set this. The share methods read its CSLottery component to move the cat
	/// animation, and skip that step when it is null.
	/// </summary>
	private Transform TrParent;/// <summary>parent of the CSLotteryResult, a o object may be a result of lottery or exchange</summary>
	private ItemLocalizationWrapper LotteryItem;
	private int ItemCount;

	/// <summary>
	/// In single mode something is shown only when the list holds exactly one entry; any other
	/// count leaves the container hidden. In ten mode there is one Obj10LotterReward copy per
	/// entry.
	/// </summary>
	public void ShowLottery(List<LotteryItemData> _lotteryitemdata, Transform _TrParent,bool is10Lottery) {
		AndroidBackButtonHandler.Instance.AddEvent(ClickAcceptBtn);
		//create item by itemdata
		TrParent = _TrParent;
		TableManager tableManager = SystemEnv.GetInstance().GetManager<TableManager>();
		ItemTable itemTable = tableManager.GetTable<ItemTable>();

        if (!is10Lottery)
        {
            int lotterResultsCount = _lotteryitemdata.Count;

            if (lotterResultsCount == 1)
            {
                lotteryItemContainer.gameObject.SetActive(true);
                // Operator precedence makes this (id from 1 to 299) or (id above 1000), the same
                // range that ShowExchangeReword uses. Example: id 150 goes to slot 0 with its name
                // shrunk away, id 250 goes to slot 0 with its name, and id 450 or 0 goes to slot 2
                // without a count.
                if (_lotteryitemdata[0].itemId > 0 && _lotteryitemdata[0].itemId < 300 || _lotteryitemdata[0].itemId > 1000) {
                    LotteryItem = new ItemLocalizationWrapper(itemTable.GetRecordByKey(_lotteryitemdata[0].itemId));
                    itemImages[0].SetSprite(LotteryItem.PictrueID);
                    if (_lotteryitemdata[0].itemId > 201)
                    {
                        itemNameImages[0].SetSprite(LotteryItem.NamePictrue);
                    }
                    else
                    {
                        // A zero scale hides the name image while its object stays active.
                        itemNameImages[0].transform.localScale = new Vector3(0f, 0f, 0f);
                    }
                    itemContainers[0].gameObject.SetActive(true);
                    itemQuantities[0].SetText("x" + (int)(_lotteryitemdata[0].itemCount));
                }
                else {
                    LotteryItem = new ItemLocalizationWrapper(itemTable.GetRecordByKey(_lotteryitemdata[0].itemId));
                    itemImages[2].SetSprite(LotteryItem.PictrueID);
                    itemNameImages[2].SetSprite(LotteryItem.NamePictrue);
                    itemContainers[2].gameObject.SetActive(true);
                }
            }
        }
        else 
        {
            for (int i = 0; i < _lotteryitemdata.Count; i++)
            { 
                // Each copy is parented, set to unit scale and anchored at zero before its reward
                // component receives the id and the count.
                GameObject   Lotter10Obj = GameObject.Instantiate(Obj10LotterReward) as GameObject;
                Lotter10Obj.transform.SetParent(lotteryResult10);
                Lotter10Obj.transform.localScale = Vector3.one;
                RectTransform rectTran10Lotter = Lotter10Obj.GetComponent< RectTransform>();
                rectTran10Lotter.anchoredPosition = Vector3.zero;

                Lotter10Obj.GetComponent<CS10LotterRewardItem>().ShowLotterItem(_lotteryitemdata[i].itemId,_lotteryitemdata[i].itemCount);
            }
           
        }
	}

    public void ShowExchangeReword(uint _itemId,uint _itemCount, Transform _TrParent, bool isFishGift = false)
    { 
        AndroidBackButtonHandler.Instance.AddEvent(ClickAcceptBtn);
        TrParent = _TrParent;

        // For fish gifts the share button is hidden, and the accept button is re-pivoted to
        // bottom-centre at zero anchored position.
        if (isFishGift)
        {
            shareButton.gameObject.SetActive(false);
            RectTransform rectAccepButton = acceptButton.GetComponent<RectTransform>();
            rectAccepButton.SetPivot(new Vector2(0.5f, 0));
            rectAccepButton.anchoredPosition = Vector2.zero;
        }
        
        
        
        TableManager tableManager = SystemEnv.GetInstance().GetManager<TableManager>();
        ItemTable itemTable = tableManager.GetTable<ItemTable>();

        lotteryItemContainer.gameObject.SetActive(true);
        // Unlike ShowLottery, ids 401 to 499 go to slot 1. Zero, ids 300 to 400 and ids 500 to
        // 1000 fall to slot 2. Only slot 0 gets a quantity.
        if ((_itemId > 0 && _itemId < 300) || _itemId > 1000)
        {
            LotteryItem = new ItemLocalizationWrapper(itemTable.GetRecordByKey(_itemId));
            itemImages[0].SetSprite(LotteryItem.PictrueID);
            itemContainers[0].gameObject.SetActive(true);
            if (_itemId > 201)
            {
                itemNameImages[0].SetSprite(LotteryItem.NamePictrue);
            }
            else
            {
                itemNameImages[0].transform.localScale = new Vector3(0f, 0f, 0f);
            }
            itemQuantities[0].SetText("x" + _itemCount);
        }
        else if (_itemId > 400 && _itemId < 500)
        {
            LotteryItem = new ItemLocalizationWrapper(itemTable.GetRecordByKey(_itemId));
            itemImages[1].SetSprite(LotteryItem.PictrueID);
            itemNameImages[1].SetSprite(LotteryItem.NamePictrue);
            itemContainers[1].gameObject.SetActive(true);
        }
        else
        {
            LotteryItem = new ItemLocalizationWrapper(itemTable.GetRecordByKey(_itemId));
            itemImages[2].SetSprite(LotteryItem.PictrueID);
            itemNameImages[2].SetSprite(LotteryItem.NamePictrue);
            itemContainers[2].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Removes the last back-button event, which is the one the Show methods added, informs the
    /// button manager and destroys the popup.
    /// </summary>
    public void ClickAcceptBtn()
    {
        if (this.gameObject != null)
        {
            AndroidBackButtonHandler.Instance.RemoveLastEvent();

            CSBtnManager.singleBtnManager.ClickLotteryResultAcceptBtn();
            GameObject.Destroy(this.gameObject);
        }
    }

	public void ClickShareBtn(){
		// Stretches the share panel over menuRoot's parent with zero offsets, hides its character
		// image and passes it this transform as onCloseMessageTarget. It then moves the item
		// container to (-136, 86) and hides both buttons.
		GameObject LotteryResultSHareObj =(GameObject) Instantiate(ObjShareFriend);

		LotteryResultSHareObj.transform.SetParent(CSBtnManager.singleBtnManager.menuRoot.parent);
		LotteryResultSHareObj.transform.localScale = Vector3.one;
		RectTransform rectShare = LotteryResultSHareObj.GetComponent<RectTransform>();
		rectShare.anchoredPosition = Vector3.zero;
		rectShare.offsetMin = Vector2.zero;
		rectShare.offsetMax = Vector2.zero;
		LotteryResultSHareObj.GetComponent<CSShareLogic>().characterImage.gameObject.SetActive(false);
		LotteryResultSHareObj.GetComponent<CSShareLogic>().onCloseMessageTarget = this.transform; //super parent
		lotteryItemContainer.GetComponent<RectTransform>().anchoredPosition = new Vector3(-136f, 86f);
		acceptButton.gameObject.SetActive(false);
		shareButton.gameObject.SetActive(false);
		//change position of cat Lotter
		if(TrParent != null){
			// If the parent has no CSLottery, GetComponent returns null and the access throws; the
			// exception is caught and logged after the other changes have already run.
			try{
				TrParent.GetComponent<CSLottery> ().CatAnim.transform.localPosition = new Vector3(191f, 48f,0);
			}
			catch(Exception e){
				PublicHolder.Instance.GlobalData.Logger(" click share btn exception "+e.Message);
			}
		}
	}

	/// <summary>
	/// Reverses ClickShareBtn. The container goes back to (0, 0), or to (-153, 0) when
	/// isLotteryResult is set. Both buttons reappear, and the cat goes to (237, -16) in either
	/// case.
	/// </summary>
	private void OnCloseShareBtn(){ //update when close ShareLottery
		if (!isLotteryResult) {
			lotteryItemContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0f, 0f);
		} else {
			lotteryItemContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (-153f, 0f);
		}
		
		acceptButton.gameObject.SetActive (true);
		shareButton.gameObject.SetActive (true);
		//change position of cat Lotter
		if (TrParent != null) {
			try{
				if(isLotteryResult){
					TrParent.GetComponent<CSLottery> ().CatAnim.transform.localPosition = new Vector3(237f, -16f,0);
				}else{
					TrParent.GetComponent<CSLottery> ().CatAnim.transform.localPosition = new Vector3(237f, -16f,0);
				}
			}catch(Exception e){
				PublicHolder.Instance.GlobalData.Logger(" click share btn exception "+e.Message);
			}
		}
		
	}
}
