/*
 * Moves an object downward faster the longer the game has been in play, and destroys it after a
 * timer or when the game returns home.
 */
using UnityEngine;

public class CSToiletPaperFall : MonoBehaviour {
    public float ExistTime = 2f;
	// Use this for initialization
	void Start () {
		Object.Destroy(gameObject, ExistTime);
	}
	
	// Update is called once per frame
	void Update () {
		if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming) {
			ExistTime -= CSNinja.adjustDeltaTime;
			// With ExistTime at 2, speed starts at zero and reaches 500 units per second after one
			// second of play.
			transform.Translate(Vector3.down * 500 * (2 - ExistTime) * CSNinja.adjustDeltaTime);
		}
		else if (PublicHolder.Instance.GlobalData.theGameState == GameState.Home) {
			Object.Destroy(gameObject);
		}
	}
}
