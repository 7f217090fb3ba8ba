/*
 * Spawns and steers the visual effects of an arm attack on a SmoothMoves-animated character. Start
 * creates a bandage parented to the "arm2" bone, a burst at that bone's position and an unparented
 * fire effect. Update pins the fire, return-bandage and fading-fire objects to the bone each
 * frame. BaiFaAttackEnd spawns the return bandage and schedules FireDisappear 1.55 seconds later,
 * which swaps the fire for its fading version. DestroyAll removes every spawned effect and then
 * this component's own GameObject.
 */
using UnityEngine;

public class CSBaiFaAttack : MonoBehaviour
{
	
	public  GameObject ObjBandageOnArm;
	private GameObject Thebandage;
	
	public GameObject ObjBandageBrust;
	private GameObject ThebandageBrust;
	
	public GameObject ObjFireOnArm;
	private GameObject Thefireonarm;
	
	public GameObject ObjFireOnArmDisappear;
	private GameObject Thefireonarmdisappear;
	
	public GameObject ObjBandageReturn;
	private GameObject TheBandageReturn;
	
	public SmoothMoves.BoneAnimation NinjaAnim;
	
	// Use this for initialization
	void Start ()
	{
		if(Thebandage != null) {
			Destroy(Thebandage);
		} else {
			
			Thebandage = (GameObject)Instantiate(ObjBandageOnArm);
			// Parenting to the bone makes the bandage follow the arm animation, so the offset and
			// 60-degree tilt below are relative to the bone.
			Thebandage.transform.parent = NinjaAnim.GetBoneTransform("arm2");
			Thebandage.transform.localPosition = new Vector3(-50f, -100f, -0.1f);
			Thebandage.transform.localEulerAngles = new Vector3(0f, 0f, 60f);
			// The bandage lasts 2 seconds and the burst 3; the fire gets no timer and is removed
			// by FireDisappear or DestroyAll.
			Destroy(Thebandage, 2f);
		}
		
		if(ThebandageBrust != null) {
			Destroy(ThebandageBrust);
		} else {
			
			ThebandageBrust = (GameObject)Instantiate(ObjBandageBrust, NinjaAnim.GetBoneTransform("arm2").transform.position, new Quaternion(0f, 0f, 0f, 0f));
			Destroy(ThebandageBrust, 3f);
		}
		
		if(Thefireonarm != null) {
			Destroy(Thefireonarm);
		} else {
			
			Thefireonarm = (GameObject)Instantiate(ObjFireOnArm);
			Thefireonarm.transform.eulerAngles = new Vector3(0f, 0f, 60f);
			
		}
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Unity's implicit bool on a GameObject is false once it is destroyed, so each follow
		// stops when its effect expires.
		if(Thefireonarm) {
			
			Thefireonarm.transform.position = NinjaAnim.GetBoneTransform("arm2").transform.position + new Vector3(0f, 0f, 0.1f);
			
		}
		
		if(TheBandageReturn) {
			
			TheBandageReturn.transform.position = NinjaAnim.GetBoneTransform("arm2").transform.position;
		}
		
		if(Thefireonarmdisappear) {
			
			Thefireonarmdisappear.transform.position = NinjaAnim.GetBoneTransform("arm2").transform.position + new Vector3(0f, 0f, 0.1f);
		}
		
	}
	
	public void BaiFaAttackEnd()
	{
		// Invoke finds the method by its name string, so renaming FireDisappear silently stops
		// this timer.
		Invoke("FireDisappear", 1.55f);
		TheBandageReturn = (GameObject)Instantiate(ObjBandageReturn);
	}
	
	public void DestroyAll()
	{

		if(Thebandage != null) {
		
			Destroy(Thebandage);
		}
		
		if(ThebandageBrust != null) {
			
			Destroy(ThebandageBrust);
		}
		
		if(Thefireonarm != null) {
			Destroy(Thefireonarm);
		}
		
		if(Thefireonarmdisappear != null) {
			
			Destroy(Thefireonarmdisappear);
		}
		
		if(TheBandageReturn != null) {
			
			Destroy(TheBandageReturn);
		}
		
		// Destroying this GameObject last also stops Update, so no further bone following runs.
		Destroy(gameObject);
	}
	
	private void FireDisappear()
	{
		if(Thefireonarm != null) {
			Destroy(Thefireonarm);
		}
		
		// The fading fire keeps the original fire's 60-degree tilt and lives 1 second; the return
		// bandage is removed at the same moment.
		Thefireonarmdisappear = (GameObject)Instantiate(ObjFireOnArmDisappear);
		Thefireonarmdisappear.transform.eulerAngles = new Vector3(0f, 0f, 60f);
		
		if(Thefireonarmdisappear != null) {
		
			Destroy(Thefireonarmdisappear, 1f);
		}
		
		if(TheBandageReturn != null) {
			
			Destroy(TheBandageReturn);
		}
	}
}
