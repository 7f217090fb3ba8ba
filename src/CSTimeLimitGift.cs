/*
 * Gift icon placed 58 units above ObjNinjaWarEntry that checks every 60 frames whether the limited
 * gift has expired and removes itself if so. ClickTimeLimitGift instantiates the details prefab.
 */
using UnityEngine;

public class CSTimeLimitGift : MonoBehaviour {
	
	public GameObject ObjLimitGiftInterface;
	
	// Use this for initialization
	void Start () {
		print(" time gift start");
		transform.parent = CSBtnManager.singleBtnManager.ObjNinjaWarEntry.transform;
		transform.localPosition = new Vector3(0, 58f, 0);
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Time.frameCount % 60 == 0) {
			if (PublicHolder.Instance.GlobalData.LimitGift != null && PublicHolder.Instance.GlobalData.LimitGift.CheckIfTimeUp()) {
				Destroy(this.gameObject);
			}
		}
		
	}
	
	void ClickTimeLimitGift()
	{//点击，显示
		Instantiate(ObjLimitGiftInterface);
	}
	
	void OnDestroy()
	{
		print(" not to be destroy time gift ");
	}
	
}
