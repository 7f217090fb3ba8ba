using UnityEngine;

/// <summary>
/// Coin that flies from a killed enemy to target (the coin counter). On arrival it adds CoinValue
/// (callers use 0: visual only) and goes back to CSEnemyInit.qCoinTrail for reuse.
/// </summary>
public class CSCoin_Trail : MonoBehaviour {
	public int CoinValue;
	public Transform target;
	Vector3 burst;
	float speed;

	public void ResetCoinTrail() {
		burst = new Vector3(Random.Range(-1f, 1f), Random.Range(0.2f, 1f), 0f) * 300f;
		speed = 100f;
	}

	void Update() {
		if (target == null) return;
		burst = Vector3.Lerp(burst, Vector3.zero, Time.deltaTime * 5f);
		speed += 1500f * Time.deltaTime;
		Vector3 d = target.position - transform.position;
		transform.position += burst * Time.deltaTime + d.normalized * Mathf.Min(speed * Time.deltaTime, d.magnitude);
		if ((transform.position - target.position).magnitude < 10f) {
			if (CoinValue > 0) {
				CSNinja.singleNinja.CoinSupplySkill(CoinValue);
			}
			gameObject.SetActive(false);
			CSEnemyInit.qCoinTrail.Enqueue(gameObject);
		}
	}
}
