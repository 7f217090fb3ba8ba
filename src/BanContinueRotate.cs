using UnityEngine;

public class BanContinueRotate : MonoBehaviour {

	Transform myTrans;
	public float xValue;
	public float yValue;
	public float zValue;
	// Use this for initialization
	void Start () {
		myTrans = transform;
		// A random starting roll keeps copies from spinning in step; Range with integers gives 0
		// to 358.
		myTrans.localEulerAngles = new Vector3( myTrans.localEulerAngles.x, myTrans.localEulerAngles.y, Random.Range(0,359));
	}

	// Update is called once per frame
	void Update () {
		// Values are degrees per second; Euler angles are rebuilt each frame, so large x rotations
		// can flip the other axes.
		myTrans.localEulerAngles += Time.deltaTime *(new Vector3( xValue, yValue, zValue));
	}
}
