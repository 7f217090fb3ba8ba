/*
 * Keeps a black cover child only while enabled: OnEnable spawns it once, rotated 90 degrees on x,
 * 5 units along local z, optionally on layer BG; OnDisable destroys it.
 */
using UnityEngine;

public class CSBlackCover : MonoBehaviour {

	public GameObject ObjBlack;
	private GameObject theBlack;
	public bool isSpecialLayer = false;
	
	void OnEnable () {
		
		if(theBlack == null) {
			
			GameObject go = (GameObject)Instantiate(ObjBlack, this.transform.position, Quaternion.Euler(90f, 0, 0));
		
			theBlack = go;
			theBlack.transform.parent = transform;
			theBlack.transform.localPosition = new Vector3(0f, 0f, 5f);
			
			if(isSpecialLayer) {
				
				theBlack.layer = LayerMask.NameToLayer("BG");
			}
		}
	}
	
	void OnDisable()
	{
		if(theBlack != null) {
		
			Destroy(theBlack);
		}
	}
}
