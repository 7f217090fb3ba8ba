/*
 * Details panel for the current limited gift. It attaches to the main camera, fills its texts from
 * GlobalData.LimitGift, and hides the message payment option when that option is closed.
 */
using UnityEngine;

public class CSTimeLimitInterface : MonoBehaviour {
	
	public Vector3 vPosOnCamera;
	
	public SpriteText STTitle;
	public SpriteText STDisapperDescribe;
	public SpriteText STContent;
	public SpriteText STLeftCount;
	public SpriteText STOriginalPrice;
	
	public CCNumericSprite STJadeCost;
	
	public Transform TrMessagePay;
	public Transform TrJadePay;
	public string[] sErrorDescribe;
	
	public GameObject ObjReward;
	
	// Use this for initialization
	void Start () {
		if (PublicHolder.Instance.GlobalData.LimitGift == null) {
			Destroy(gameObject);
			// Destroy takes effect only at the end of the frame, so the return keeps the panel
			// from reading a missing gift.
			return;
		}
		transform.parent = Camera.main.transform;
		transform.localPosition = vPosOnCamera;
		
		
		CSGlobalData.TimeLimitGift TLGift = PublicHolder.Instance.GlobalData.LimitGift;
		
		STTitle.Text = TLGift.Title;
		STDisapperDescribe.Text = TLGift.DisappearDescribe;
		STContent.Text = TLGift.Content;
		STLeftCount.Text = TLGift.BuyCountLeft.ToString();
		STJadeCost.Text = TLGift.JadeCost.ToString();
		STOriginalPrice.Text = TLGift.ShowValue;
		
		if (!TLGift.IsMessagePayOpen) {
			TrMessagePay.gameObject.SetActive(false);
			// With message pay hidden, the jade option is centred at x 0.
			TrJadePay.localPosition = new Vector3(0, TrJadePay.localPosition.y, TrJadePay.localPosition.z);
		}
	}
	
	void ClickCloseTimeGift(){//关闭
		Destroy(gameObject);
	}
}
