using UnityEngine;

public class CSBandage : MonoBehaviour {

	public float Speed_X;
	public float Speed_Y;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Drifts along its own down axis while spinning 2000 degrees per second around the parent;
		// it needs a parent.
		transform.position -= transform.up * Speed_Y * Time.deltaTime;
		transform.RotateAround(transform.parent.transform.position, transform.up, 2000f * Time.deltaTime);	
	}
}
