/*
 * On touching an active collider whose tag contains "enemy" but not "ninja", passes the collider
 * to the parent's IsDestory and then tells the enemy to destroy itself.
 */
using UnityEngine;

public class CSTrail_Head : MonoBehaviour {
	public Transform TrFollowPos;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider collider) {
		if (collider.tag.Contains("enemy") &&
            !collider.tag.Contains("ninja") &&
            collider.gameObject.activeSelf) {
            if (transform.parent != null) {
                transform.parent.SendMessage("IsDestory", collider);
            }
            collider.gameObject.SendMessage("DestroySelf");
		}
	}
}
