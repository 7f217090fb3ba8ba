/*
 * Moves a trail object toward the mouse pointer every frame and turns its head plane to face that
 * point. The pointer is projected 200 units in front of the main camera.
 */
using UnityEngine;

public class TrailController : MonoBehaviour {

	public GameObject TrailHeadPlane;
	public Transform TrNinjaPos;
	public Transform TrDisappearPos;
	public Transform TrTarget;
	public bool isArrivingTarget;
	public int iMaxHitCount;
    public int iMaxSpeed;
    public bool isIdle;
    public Vector3 mTargetPosition = Vector3.zero;
	// Use this for initialization
	void Start () {
		isArrivingTarget = false;
	}	
    void Update()
    {
			//MoveToTarget here
			mTargetPosition =Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 200));
			// Vector3.right is used as the up hint for the rotation.
			TrailHeadPlane.transform.LookAt(mTargetPosition, Vector3.right);
			// Moves a fraction of the remaining distance each frame: at adjustDeltaTime 0.02 that
			// is 20%. Vector3.Lerp clamps the factor at 1.
			transform.position = Vector3.Lerp(transform.position, mTargetPosition, CSNinja.adjustDeltaTime*10);
        
    }
}
