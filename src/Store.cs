using UnityEngine;

/// <summary>
/// Main store: one tab object per StoreType, shown one at a time. lottery is the fish lottery
/// tab.
/// </summary>
public class Store : MonoBehaviour {
	public GameObject[] tabs = new GameObject[0];
	public CSLottery lottery;

	private bool isShowing;

	public void ShowStore(StoreType type) {
		if(!isShowing)
			AndroidBackButtonHandler.Instance.AddEvent(ClickCloseStore);
		isShowing = true;
		gameObject.SetActive(true);
		for(int i = 0; i < tabs.Length; i++)
			tabs[i].SetActive(i == (int)type);
	}

	public void ClickShowJade() {
		ShowStore(StoreType.Jade);
	}

	public void ClickShowSilver() {
		ShowStore(StoreType.Silver);
	}

	public void ClickShowEnergy() {
		ShowStore(StoreType.Energy);
	}

	public void ClickShowChest() {
		ShowStore(StoreType.Chest);
	}

	public void ClickShowLottery() {
		ShowStore(StoreType.Lottery);
	}

	public void ClickCloseStore() {
		if(isShowing)
			AndroidBackButtonHandler.Instance.RemoveLastEvent();
		isShowing = false;
		gameObject.SetActive(false);
	}
}
