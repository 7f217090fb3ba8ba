using UnityEngine;

public class CSRotate : MonoBehaviour {

	private Transform myTrans;
	public float xValue;
	public float yValue;
	public float zValue;
	// Use this for initialization
	void Start () {
		myTrans = transform;
		// Random starting roll so several copies do not spin in sync.
		myTrans.localEulerAngles = new Vector3(myTrans.localEulerAngles.x, myTrans.localEulerAngles.y, Random.Range(0, 359));
	}
	
	// Update is called once per frame
	void Update () {
		// Degrees per scaled time unit, using the game's adjusted delta rather than
		// Time.deltaTime.
		myTrans.localEulerAngles += CSNinja.adjustDeltaTime* new Vector3(xValue, yValue, zValue);
	}
}
