/*
 * Keeps a shadow a horizontal gap behind its target. The gap widens by 100 units per adjusted
 * second up to fixedGap while showing and narrows by 60 units per adjusted second to 0 while
 * hiding, then the object is deactivated. With fixedGap 30, opening takes about 0.3 s and closing
 * 0.5 s.
 */
using UnityEngine;

public class CSNinjaShadowBehaviour : MonoBehaviour {
	
	
	public Transform Target;
	public bool isShadowShow;
	public bool isShadowHide;
	public float curGap;
	public int fixedGap;
	
	void Start () {
	
	}
	
	void Update () {
		if(isShadowShow){
			if(curGap < fixedGap){
				curGap += CSNinja.adjustDeltaTime * 100;
			}
			else{
				curGap = fixedGap;
				isShadowShow = false;
			}
		}
		if(isShadowHide){
			if(curGap > 0){
				curGap -= CSNinja.adjustDeltaTime * 60;
			}
			else{
				curGap = 0;
				isShadowHide = false;
				ShadowNotFollow();
			}
		}
		transform.position = Target.position - new Vector3(curGap, 0, 0);
	}
	
	public void ShadowToPlace(){
		curGap = 0;
		isShadowShow = true;
		gameObject.SetActive(true);
	}
	
	public void ShadowReadyToHide(){
		isShadowHide = true;		// wait curGap to 0
	}
	
	public void ShadowNotFollow(){
		gameObject.SetActive(false);
	}
	
}
