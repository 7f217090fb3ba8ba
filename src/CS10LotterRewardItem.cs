using UnityEngine;

/// <summary>
/// One reward of a ten-draw: item picture and "xN".
/// </summary>
public class CS10LotterRewardItem : MonoBehaviour {
	public DynamicImage itemImage;
	public DynamicSpriteText itemQuantity;

	public void ShowLotterItem(uint itemId, uint itemCount) {
		itemImage.SetSprite(BanDataManager.Instance.GetItem((int)itemId).PictrueID);
		itemQuantity.SetText("x" + itemCount);
	}
}
