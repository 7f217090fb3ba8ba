using UnityEngine;

/// <summary>
/// Clear-screen burst: a ring grows from where TrNinja stood and kills every enemy on screen it
/// reaches. The water circle (ice ring) stays centred on the moving ninja.
/// </summary>
public class CSClearScreen : MonoBehaviour {
	public Transform TrNinja;
	public bool isWaterCircle;
	float fRadius;
	Vector3 v3Center;

	void Update() {
		if (fRadius == 0f || isWaterCircle) {
			v3Center = TrNinja.position;
		}
		fRadius += 1500f * CSNinja.adjustDeltaTime;
		Vector3 center = v3Center;
		float r = fRadius;
		CSEnemy.KillOnScreen(e => (e.transform.position - center).magnitude < r, 3);
		if (fRadius > 1000f) {
			Destroy(gameObject);
		}
	}
}
