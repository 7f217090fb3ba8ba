/*
 * At start, sets the z angle to InitAngel and shifts the local position by vPos once; each frame
 * it then spins by xValue, yValue and zValue degrees per adjusted second.
 */
using UnityEngine;
using SmoothMoves;

public class CSMoonBlade : MonoBehaviour {

	Transform myTrans;
	public float xValue;
	public float yValue;
	public float zValue;

	public BoneAnimation NinjaAnim;	

	public float InitAngel;
	public Vector3 vPos;

	// Use this for initialization
	void Start () {
		myTrans = transform;
		myTrans.localEulerAngles = new Vector3(myTrans.localEulerAngles.x,myTrans.localEulerAngles.y,InitAngel);
		myTrans.localPosition += vPos;
	
	}
	
	// Update is called once per frame
	void Update () {
		myTrans.localEulerAngles+= CSNinja.adjustDeltaTime * new Vector3(xValue,yValue,zValue);
	}
}
