using UnityEngine;
using System.Collections;

public class CSStarterPack : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine(UpdateStarterPackage(0.1f));
	}

	/// <summary>
	/// The short wait lets the treasure data load before it is read.
	/// </summary>
	private IEnumerator UpdateStarterPackage(float waitTime) {
		yield return new WaitForSeconds(waitTime);

		//每个账户只能一次
		if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.StarterPackage) > 0) {
			this.gameObject.SetActive(false);

			//whether can jump
			PublicHolder.Instance.GlobalData.purchasedStarterPackage = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
