using UnityEngine;

/// <summary>
/// Clear-screen burst: a ring grows from TrNinja and kills every enemy on screen it reaches. The
/// water circle (ice ring) turns them into green energy blocks, like the ice shield.
/// </summary>
public class CSClearScreen : MonoBehaviour {
	public Transform TrNinja;
	public bool isWaterCircle;
	float fRadius;

	void Update() {
		fRadius += 1500f * CSNinja.adjustDeltaTime;
		Vector3 center = TrNinja.position;
		float r = fRadius;
		CSEnemy.KillOnScreen(e => (e.transform.position - center).magnitude < r, isWaterCircle ? (int)VisualBlockType.E_BLOCK_GREEN : 3);
		if (fRadius > 1000f) {
			Destroy(gameObject);
		}
	}
}
