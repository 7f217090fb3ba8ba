using UnityEngine;

/// <summary>
/// Coin in the level: listed in AllCoins and scrolls with the world; once the ninja (or a TianLun
/// wheel) pulls it (isToNinja) it flies to TargetNinja and is counted through CoinSupplySkill.
/// </summary>
public class CSCoin : MonoBehaviour {
	public Transform TargetNinja;
	public bool isToNinja;
	const int CoinValue = 4;
	Transform myTrans;

	void Start() {
		myTrans = transform;
		PublicHolder.Instance.GlobalData.AllCoins.Add(gameObject);
	}

	void Update() {
		if (isToNinja && TargetNinja != null) {
			myTrans.position = Vector3.Lerp(myTrans.position, TargetNinja.position, 15f * CSNinja.adjustDeltaTime);
			if ((myTrans.position - TargetNinja.position).magnitude < 10f) {
				CSNinja.singleNinja.CoinCount++;
				CSNinja.singleNinja.CoinSupplySkill(CoinValue);
				Destroy(gameObject);
			}
			return;
		}
		if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming) {
			myTrans.position += Vector3.right * CSNinja.adjustDeltaTime * (100f - PublicHolder.Instance.GlobalData.flBaseMoveRate * PublicHolder.Instance.GlobalData.flmoveRate);
		}
		if (myTrans.position.x < Camera.main.transform.position.x - 300f || PublicHolder.Instance.GlobalData.theGameState == GameState.Menu) {
			RemoveFromList();
		}
	}

	void RemoveFromList() {
		Destroy(gameObject);
	}

	void OnDestroy() {
		if (PublicHolder.Instance.GlobalData != null) {
			PublicHolder.Instance.GlobalData.AllCoins.Remove(gameObject);
		}
	}
}
