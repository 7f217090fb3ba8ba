using UnityEngine;

/// <summary>Flies the menu's reward treasure to TrTarget once isMoveToTarget is set, then lets CSBtnManager put it back.</summary>
public class CSTreasureMove : MonoBehaviour {
	public Transform TrTarget;
	public bool isMoveToTarget;

	void Update() {
		if (!isMoveToTarget || TrTarget == null) return;
		transform.position = Vector3.Lerp(transform.position, TrTarget.position, Time.deltaTime * 4f);
		if ((transform.position - TrTarget.position).magnitude < 2f) {
			isMoveToTarget = false;
			CSBtnManager.singleBtnManager.DisableNewLogo();
		}
	}
}
