/*
 * Projectile that removes itself after two seconds. While isSpecial is set, it counts flTimeToMove
 * down and stays still. After that it steps each frame by moveDir times factor in local x and y,
 * and destroys any "enemy_dart" it touches.
 */
using UnityEngine;

public class CSSpecialWeapon : MonoBehaviour {
	public Vector3 moveDir;
	public float factor = 15f;
	
	public bool isSpecial;	
	public bool isDestroyWhenCollide;
	Transform myTrans;	
	public float flTimeToMove;
	
	void Start () {
		myTrans = transform;
		Destroy(gameObject,2f);	
	}
	
	void Update () {
		if (isSpecial) {
			flTimeToMove -= CSNinja.adjustDeltaTime;
			if(flTimeToMove < 0){
				isSpecial = false;				
			}			
		} else {			
			myTrans.localPosition = new Vector3(myTrans.localPosition.x + moveDir.x * factor,
												myTrans.localPosition.y + moveDir.y * factor,
												myTrans.localPosition.z);
		}
	}

	void OnTriggerEnter(Collider colider){		
		if(colider.tag == "enemy_dart"){
			Destroy(colider.gameObject);
			if(isDestroyWhenCollide){
				Destroy(gameObject);
			}
		}
	}
}
