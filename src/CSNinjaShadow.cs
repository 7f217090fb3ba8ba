/*
 * Makes a shadow copy of the ninja that trails its target, fades in after a delay, and fades out
 * later. ShadowToPlace starts the sequence, ShadowReadyToHide schedules the fade-out, and
 * ShadowNotFollow parks and deactivates the object.
 */
using UnityEngine;

public class CSNinjaShadow : MonoBehaviour {
	
	public Transform Target;
	
	public SmoothMoves.BoneAnimation ShadowAnim;
	
	public int offsetX;
	
	public float aValue;
	
	public float flToaValueTime;
	
	public bool isFollowTarget;
	
	public PackedSprite PSWeapon;

	private Vector3 SavePos;
	

	void Start () {
	
		PSWeapon.transform.parent = ShadowAnim.GetBoneTransform("sword");
		PSWeapon.transform.localPosition = new Vector3(-6, -18, 0);
		PSWeapon.transform.localEulerAngles = new Vector3(0, 0, 350);
	
	}
	
	void Update () {
		if(PublicHolder.Instance.GlobalData == null){
			return;
		}
		if(isFollowTarget && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming){
			SavePos = transform.position;
			// x eases toward the target's x plus offsetX. With the shadow at 0, the target at 100,
			// offsetX -20 and a factor of 0.2, it moves to 16. y and rotation are copied directly.
			SavePos.x = Mathf.Lerp(transform.position.x, Target.position.x + offsetX, CSNinja.adjustDeltaTime * 10);
			SavePos.y = Target.position.y;
			transform.position = SavePos;
			transform.localEulerAngles = Target.localEulerAngles;
		}
	}
	
	
	public void ShadowToPlace(){
		ShadowAnim.GetComponent<Animation>().Play("rush");
		PSWeapon.DoAnim( (int) PublicHolder.Instance.GlobalData.ninjaInUse.SwordName );
		
		transform.localEulerAngles = Target.localEulerAngles;
		transform.position = Target.position;
		isFollowTarget = true;
		// The fade-in to aValue starts flToaValueTime seconds after the snap.
		Invoke("ShadowShow", flToaValueTime);
	}
	
	private void ShadowShow(){
		iTween.ColorTo(this.gameObject, iTween.Hash(
			"a", aValue,
			"time", 0.2f
		));
	}
	
	public void ShadowReadyToHide(){
		// Waits 1 - flToaValueTime seconds, for example 0.7 s when that time is 0.3.
		Invoke("ShadowHide", 1 - flToaValueTime);
	}
	
	private void ShadowHide(){
		iTween.ColorTo(this.gameObject, iTween.Hash(
			"a", 0,
			"time", 0.3f,
			"oncomplete", "ShadowNotFollow",
			"oncompletetarget", this.gameObject
		));
	}
	
	public void ShadowNotFollow(){
		// Cancels any pending fade call, then parks the object off screen and deactivates it.
		CancelInvoke();
		isFollowTarget = false;
		transform.position = new Vector3(-100, 200, transform.position.z);
		gameObject.SetActive(false);
	}
}
