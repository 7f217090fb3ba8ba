using UnityEngine;

/// <summary>
/// Attack dragon of the dragon skill. For fHaveDragonTime it flies beside TrFollowPos (dragon 1
/// above, 2 below) and strikes the nearest enemy on screen iHitSpeed times a second; then it flies
/// to TrDisappearPos and is removed (the ninja is shielded while it exists).
/// </summary>
public class CSI_Dragon : MonoBehaviour {
	public Transform TrFollowPos;
	public Transform TrDisappearPos;
	public float fHaveDragonTime;
	public int iDragonIndex;
	public int iHitSpeed;
	float fHitWait;

	void Update() {
		float dt = CSNinja.adjustDeltaTime;
		fHaveDragonTime -= dt;
		if (fHaveDragonTime > 0f) {
			Vector3 pos = TrFollowPos.position + new Vector3(30f, iDragonIndex == 1 ? 40f : -40f, 0f);
			transform.position = Vector3.Lerp(transform.position, pos, dt * 5f);
			fHitWait -= dt;
			if (fHitWait <= 0f) {
				fHitWait = 1f / Mathf.Max(1, iHitSpeed);
				HitNearest();
			}
			return;
		}
		transform.position = Vector3.Lerp(transform.position, TrDisappearPos.position, 5f * dt);
		if ((transform.position - TrDisappearPos.position).magnitude < 10f) {
			Destroy(gameObject);
		}
	}

	void HitNearest() {
		GameObject best = null;
		float bestDis = float.MaxValue;
		foreach (GameObject e in PublicHolder.Instance.GlobalData.AllSmallEnemys) Closer(e, ref best, ref bestDis);
		foreach (GameObject e in PublicHolder.Instance.GlobalData.AllEnemys) Closer(e, ref best, ref bestDis);
		if (best != null) {
			CSEnemy.KillOnScreen(e => e == best, 3);
		}
	}

	void Closer(GameObject e, ref GameObject best, ref float bestDis) {
		if (e == null || !e.activeSelf || e.transform.position.x > CSNinja.singleNinja.csEnemy.TrFixTarget.position.x) return;
		float d = (e.transform.position - TrFollowPos.position).magnitude;
		if (d < bestDis) {
			bestDis = d;
			best = e;
		}
	}
}
