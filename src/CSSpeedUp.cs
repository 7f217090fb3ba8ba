/*
 * On start, reports the completed stage and its time as an analytics event named after the stage
 * number, then pins itself to the main camera at vPosOnCamera and removes itself after two
 * seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSSpeedUp : MonoBehaviour {
	public Vector3 vPosOnCamera;

	void Start() {
		float lastTime = 0;
		int level = 0;
		SwrveGameMetricCalculator.Instance.StageComplete(out level, out lastTime);

		Dictionary<string,string> payload = new Dictionary<string,string>( ) {
			{"time_to_complete", lastTime + ""}
		};
		
		SwrveComponent.Instance.SDK.NamedEvent("gameplay.progression.stage_" + level, payload);

		transform.parent = Camera.main.transform;
		transform.localPosition = vPosOnCamera;

		Destroy(gameObject,2f);	
	}
}
