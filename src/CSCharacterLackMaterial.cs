/*
 * Lists the treasures needed to unlock a ninja skin, showing for each one the owned amount against
 * the required amount. Owned counts are black when there are enough and red otherwise. While open,
 * the dialog adds a back-button handler and clears two layers from the UI camera's culling mask,
 * restoring the saved mask on destroy. Closing the dialog or disabling its object destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CSCharacterLackMaterial : MonoBehaviour
{
	public DynamicImage[] 			treasureImages 	= new DynamicImage[0];
	public DynamicImage[] 			treasureNames 	= new DynamicImage[0];
	public Text[] 					treasureCounts	= new Text[0];
	public Image[] 					plusImages 		= new Image[0];
	public Image[] 					selectedImages	= new Image[0];

    private int _cameraLayerMask;
	
	// Use this for initialization
	void Start () 
	{
        // The handler added here is paired with the RemoveLastEvent calls in ClickCloseDialog and
        // ClickGotoLottery, which remove the most recently added entry.
        AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(ClickCloseDialog));

        _cameraLayerMask = Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask;
        Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer("NinjaShadow"));
        Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer("Default"));
	}
	
	void OnDestroy()
	{
        Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask = _cameraLayerMask;
	}

	public void ShowTreasure(int _skinIndex)
	{
		List<CSGlobalData.NinjaUnlockSkinTreasure> ninjaUnlockSkinTreasureList = PublicHolder.Instance.GlobalData.ninjaHandler.GetUnlockSkinTreasue(_skinIndex);
		// Entry i of the list fills slot i of each of the five UI arrays, so every array needs at
		// least as many elements as the list returns or indexing throws.
		for (int i = 0; i < ninjaUnlockSkinTreasureList.Count; i++)
		{
			treasureImages[i].SetSprite(((int)ninjaUnlockSkinTreasureList[i].Treasure).ToString());
			treasureNames[i].SetSprite(((int)ninjaUnlockSkinTreasureList[i].Treasure).ToString());

			string color;
			// For example, owning 3 of 5 needed shows "3/5" with the 3 in red and the plus image
			// visible; owning 5 or more shows the selected image instead.
			if (
				PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(ninjaUnlockSkinTreasureList[i].Treasure) >= 
                ninjaUnlockSkinTreasureList[i].TreasureNum)
			{	
				plusImages[i].gameObject.SetActive(false);
				selectedImages[i].gameObject.SetActive(true);
				color = "#000000ff";
				treasureCounts[i].text = "<color=" + color + ">" + PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(ninjaUnlockSkinTreasureList[i].Treasure).ToString() + "</color>/" + ninjaUnlockSkinTreasureList[i].TreasureNum.ToString();
			}
			else
			{
				plusImages[i].gameObject.SetActive(true);
				selectedImages[i].gameObject.SetActive(false);	
				color = "#ff0000ff";
				treasureCounts[i].text = "<color=" + color + ">" + PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(ninjaUnlockSkinTreasureList[i].Treasure).ToString() + "</color>/" + ninjaUnlockSkinTreasureList[i].TreasureNum.ToString();
			}		
		}
	}
	
	public void ClickGotoLottery()
	{
		// Clicks made while buttons are disabled are dropped here, including clicks during the
		// half-second lockout set below.
		if (CSBtnManager.singleBtnManager.isBtnNotWork)
            return;

        AndroidBackButtonHandler.Instance.RemoveLastEvent();

		// Buttons are locked for 0.5 s before the lottery interface opens.
		CSBtnManager.singleBtnManager.DisableBtn(0.5f);
        CSBtnManager.singleBtnManager.showLotteryInterface(false);	

	}
	
	public void ClickCloseDialog()
	{
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
		Destroy(gameObject);
	}
	
	void OnDisable()
	{
		// Any disable of this object destroys it, so the dialog cannot be hidden and reused.
		Destroy(gameObject);
	}
}
