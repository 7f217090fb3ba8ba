/*
 * Attaches itself to the main camera at vPosOnCamera on start, and destroys itself on close.
 */
using UnityEngine;

public class CSRankRewardNum : MonoBehaviour {
    public Vector3 vPosOnCamera;

    void Start()
    {
        transform.parent = Camera.main.transform;
        transform.localPosition = vPosOnCamera;
    }

    void ClickCloseSelf()
    {
        Destroy(gameObject);
    }
}
