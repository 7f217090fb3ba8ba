using UnityEngine;

public class CSFollowCamera : MonoBehaviour {
	
	//给某些背景用的脚本，用来实现背景的移动
	
	Transform	myTrans;
	
	
	// Use this for initialization
	void Start () {
		myTrans = transform;
	}
	
	// Update is called once per frame
	void Update () {
		//不论怎样都是设置x 要根据跑道的速度修正一个比例
		myTrans.position = new Vector3(Mathf.Lerp(myTrans.position.x, Camera.main.transform.position.x, CSNinja.adjustDeltaTime*20), myTrans.position.y, myTrans.position.z);
	
	}
}
