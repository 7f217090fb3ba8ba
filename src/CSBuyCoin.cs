/*
 * Runs a Unity popup offering the player more of a currency. ShowBuyCoin picks an icon and
 * description for index 0, 1 or 2 and remembers that index; the click handlers close the popup,
 * some opening a purchase view first. OnEnable pushes ClickCloseBuyCoin onto the Android
 * back-button handler, so every close path pops it with RemoveLastEvent before destroying the
 * object. While a single-player ninja is dying, the back button is enabled for the popup and
 * disabled again when it closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSBuyCoin : MonoBehaviour
{
	public Image currencyImage;

	public uGUISpriteLibrary currencyLibrary;

	public Text descriptionText;

	/// <summary>
	/// Set by ShowBuyCoin and later passed to ShowPurchaseView, so the purchase view matches the
	/// currency shown.
	/// </summary>
	private int iShowIndex;

	private void OnEnable()
	{
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.SinglePlay && CSNinja.singleNinja.isDying)
		{
			AndroidBackButtonHandler.enableBackButton = true;
		}
		AndroidBackButtonHandler.Instance.AddEvent(ClickCloseBuyCoin);
	}

	public void ShowBuyCoin(int ilogo)
	{
		Debug.LogError("Showing buy coin prefab with logo: " + ilogo);
		iShowIndex = ilogo;
		// Values other than 0 to 2 leave iconId empty; ilogo also indexes StrWordsInBuyCoin
		// directly, so it must be within that array's bounds.
		string iconId = string.Empty;
		switch (ilogo)
		{
		case 0:
			iconId = "jade";
			break;
		case 1:
			iconId = "coin";
			break;
		case 2:
			iconId = "energy";
			break;
		}
		currencyImage.sprite = currencyLibrary.GetSpriteByID(iconId);
		descriptionText.text = PublicHolder.Instance.WordsInNinja.StrWordsInBuyCoin[ilogo];
	}

	public void ClickCloseBuyCoin()
	{
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.SinglePlay && CSNinja.singleNinja.isDying)
		{
			AndroidBackButtonHandler.enableBackButton = false;
		}
		// If the continue prompt was paused for this popup, its countdown restarts at 10, the
		// board's z is set to 120, and the coin-continue flag is cleared.
		if (CSNinja.singleNinja.isContinuePause)
		{
			if (CSNinja.singleNinja.theContinueBoard != null)
			{
				CSNinja.singleNinja.theContinueBoard.GetComponent<CSContinueNinjaLogic>().StartCountDown(10);
				CSNinja.singleNinja.theContinueBoard.transform.localPosition = new Vector3(CSNinja.singleNinja.theContinueBoard.transform.localPosition.x, CSNinja.singleNinja.theContinueBoard.transform.localPosition.y, 120f);
			}
			CSNinja.singleNinja.isContinueForCoin = false;
		}
		// This can run right after the branch above, resuming the countdown from its previous
		// value.
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.SinglePlay && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming && CSNinja.singleNinja.theContinueBoard != null)
		{
			CSNinja.singleNinja.theContinueBoard.GetComponent<CSContinueNinjaLogic>().StartCountDownFromPrevious();
		}
		Object.Destroy(base.gameObject);
	}

	public void ClickCloseBuyFish()
	{
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.SinglePlay && CSNinja.singleNinja.isDying)
		{
			AndroidBackButtonHandler.enableBackButton = false;
		}
		if (base.gameObject != null)
		{
			Object.Destroy(base.gameObject);
		}
	}

	public void ClickBuyDialog()
	{
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.SinglePlay && CSNinja.singleNinja.isDying)
		{
			AndroidBackButtonHandler.enableBackButton = false;
		}
		CSBtnManager.singleBtnManager.ShowPurchaseView(iShowIndex);
		Object.Destroy(base.gameObject);
	}

	public void ClickBuyFishDialog()
	{
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.SinglePlay && CSNinja.singleNinja.isDying)
		{
			AndroidBackButtonHandler.enableBackButton = false;
		}
		CSBtnManager.singleBtnManager.ShowBuyFishGift();
		if (base.gameObject != null)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
