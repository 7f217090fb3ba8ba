/*
 * Moves a falling projectile in a straight line each frame and removes it once it drops far below
 * the camera or the game is over. On hitting an enemy-tagged collider it asks the ninja's CSNinja
 * to turn that enemy into energy and tells the enemy to destroy itself. Velocity, Direction and
 * TrNinja are set by the spawning generator right after it instantiates the prefab.
 */
using UnityEngine;
using System;

public class SkyFire : MonoBehaviour {
	//飞行的速度
	protected float mVelocity = 0;
	//飞行的方向.
	protected Vector3 mDirection = Vector3.zero;
	public float Velocity {
		get {
			return mVelocity;
		}
		set {
			mVelocity = value;
		}
	}

	public Vector3 Direction {
		get {
			return mDirection;
		}
		set {
			mDirection = value;
		}
	}
	public Transform TrNinja;
	// Use this for initialization
	void Start () {
		
	}
	void LateUpdate(){

        if (PublicHolder.Instance.GlobalData == null){
            return;
        }

		// Direction is normalized, so it sets only the heading and Velocity alone sets the speed.
		// adjustDeltaTime is used so that slow-down effects also slow the projectile.
		transform.position += mVelocity * mDirection.normalized * CSNinja.adjustDeltaTime;
		Vector3 pos = transform.position;
		
		// The limit is 200 world units below the camera on the y axis.
		if (pos.y < Camera.main.transform.position.y - 200 || PublicHolder.Instance.GlobalData.theGameState == GameState.GameOver){
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter(Collider collider){
		// The tag must contain "enemy" but neither "ninja" nor "Aim".
		if(collider.tag.Contains("enemy") && !collider.tag.Contains("ninja") && !collider.tag.Contains("Aim"))
		{
			bool bigSigui = false;
			if(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Sigui){
				bigSigui = true;
			}
			
			// With no TrNinja assigned, a hit has no effect.
			if(TrNinja != null){
				// The third argument is false for enemies listed in AllSmallEnemys and true for
				// any other enemy.
				if(PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(collider.gameObject))
				{
					TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy(collider.transform.position, 3, false, bigSigui);
				}
				else{
					TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy(collider.transform.position, 3, true, bigSigui);
				}
				
		        // Inactive enemies are skipped, so no DestroySelf message goes to them.
		        if(collider.gameObject.activeSelf){
				    collider.gameObject.SendMessage("DestroySelf");
		        }
			}
			
		}	
	}
}
