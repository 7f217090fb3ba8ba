/*
 * Plays a half-second spring scale-up to full size on start, unaffected by time scale.
 */
using UnityEngine;

public class CSEnlargeBtn : MonoBehaviour {
	
	//武器选择界面的武器放大按钮的脚本
	
	// Use this for initialization
	void Start () {
	
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.spring));
	}
	
}
