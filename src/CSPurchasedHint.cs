/*
 * Shows a brief popup: TrBg springs open vertically over 0.2 seconds, then after a one-second
 * delay springs shut and calls DestroySelf, which removes the hint.
 */
using UnityEngine;

public class CSPurchasedHint : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        iTween.ScaleTo(TrBg.gameObject, iTween.Hash("y", 1, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.spring));
        iTween.ScaleTo(TrBg.gameObject, iTween.Hash("y", 0, "time", 0.2f, "delay", 1.0f, "islocal", true, "easetype", iTween.EaseType.spring,"oncomplete", "DestroySelf", "oncompletetarget", gameObject));
	}

    public Transform TrCoin;
    public Transform TrJade;
    public Transform TrFish;
    public Transform TrBg;

    void DestroySelf()
    {
        Destroy(this.gameObject);
    }
}
