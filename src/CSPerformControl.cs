/*
 * Shows a performance level with three display parts. The first plays an animation chosen by the
 * level, and the other two are revealed by scaling for levels above six.
 */
using UnityEngine;

public class CSPerformControl : MonoBehaviour {
	public Transform[] TrPerforms;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShowPerform(int iPerform){
		// Example: 5 plays animation 5 with both extras hidden, 7 plays 6 and shows the second
		// part, and 8 or above shows both.
		if(iPerform <= 6){
			TrPerforms[0].GetComponent<PackedSprite>().DoAnim(iPerform);
			TrPerforms[1].localScale = Vector3.zero;
			TrPerforms[2].localScale = Vector3.zero;
		}else if(iPerform == 7){
			TrPerforms[0].GetComponent<PackedSprite>().DoAnim(6);
			TrPerforms[1].localScale = Vector3.one;
			TrPerforms[2].localScale = Vector3.zero;
		}else{
			TrPerforms[0].GetComponent<PackedSprite>().DoAnim(6);
			TrPerforms[1].localScale = Vector3.one;
			TrPerforms[2].localScale = Vector3.one;
		}
	}
}
