using UnityEngine;

/// <summary>Cloud passing the camera during a dragon flight: moves against moveDir, then is removed.</summary>
public class CSCloudMove : MonoBehaviour {
	public Vector3 moveDir;

	void Start() {
		Destroy(gameObject, 3f);
	}

	void Update() {
		transform.position -= moveDir * 600f * Time.deltaTime;
	}
}
