/*
 * Drives a bamboo obstacle enemy that grows out of the ground in a side-scrolling scene. Start
 * picks a texture variant, snaps to y 0 (optionally following another target's x plus disgap),
 * fills unset Height, Direction and DistanceGrow with random values, flips the object when
 * Direction is 2, and registers it in the shared AllEnemys list. While the state is Gaming, Update
 * triggers growth once TrTarget is close, animates it by scrolling the texture offset and resizing
 * the collider, and moves the bamboo, sinking it after TrFallPoint. RemoveFromList, DestroySelf
 * and OnDestroy each unregister it.
 */
using System;
using UnityEngine;

public class CSBamboo : MonoBehaviour
{
	public  Transform TrTarget;
	public  Texture2D picBlood;
	public bool isBoneBamboo = false;
	public Texture2D[] picBone;
	public Texture2D[] picBoneBlood;
	private Transform myTrans;
	public  BoxCollider myCollider;
	public GameObject theBamboo;
	public GameObject p_bambooExp;
	public ParticleEmitter p_earthUp;
	public int Height = 3;
	public int Direction;
	public int DistanceGrow = 200;
	private bool isGrowing;
	private bool isAlreadyGrow;
	public GameObject dieEffect;
	public Transform TrFallPoint;
	public Transform TrFollowTarget;
	public  float disgap;
	
	private bool hasPlayedGrowingSound;

	void Start()
	{
		hasPlayedGrowingSound = false;

		myTrans = this.transform;
		
		if(isBoneBamboo) {
			
			// Integer Random.Range excludes its maximum, so i is 0 or 1; picBone and picBoneBlood
			// need at least two entries in matching order.
			int i = UnityEngine.Random.Range(0, 2);
			
			theBamboo.GetComponent<Renderer>().material.mainTexture = picBone[i];
			picBlood = picBoneBlood[i];
			
			int t = UnityEngine.Random.Range(0, 2);
			
			if(t == 0) {
			
				theBamboo.transform.localEulerAngles = new Vector3(theBamboo.transform.localEulerAngles.x, 0f, theBamboo.transform.localEulerAngles.z);
			}
		}
		
		// Targets whose name contains TrLastTarget are never followed; the bamboo keeps its own x
		// instead.
		if(TrFollowTarget != null && !TrFollowTarget.name.Contains("TrLastTarget")) {
			
			myTrans.position = new Vector3(TrFollowTarget.transform.position.x + disgap, 0f, 0f);
			
		} else {
			
			myTrans.position = new Vector3(myTrans.position.x, 0f, 0f);
		}
		
		// Growth starts from offset y 1 and lowers it; Update stops at 1 minus Height times 0.1.
		theBamboo.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0f, 1f); 
		
		// Zero means unset: Height becomes 5 to 10, Direction 1 or 2, DistanceGrow 150 to 299.
		if(Height == 0) {
			
			Height = UnityEngine.Random.Range(5, 11);
		}
		
		if(Direction == 0) {
			
			Direction = UnityEngine.Random.Range(1, 3);
		}
		
		if(DistanceGrow == 0) {
			
			DistanceGrow = UnityEngine.Random.Range(150, 300);
		}
		
		// Direction 2 rotates the whole object 180 degrees about z, moves it to local y -110 and
		// reverses the earth particles' tilt and velocity.
		if(Direction == 2) {
			
			this.gameObject.transform.localEulerAngles = new Vector3(0, 0, 180f);
			this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, -110f, this.gameObject.transform.localPosition.z);
			p_earthUp.transform.localEulerAngles = new Vector3(180f, 0f, 0f);
			p_earthUp.localVelocity = new Vector3(0f, -50f, 0f);
			
		}
		
		PublicHolder.Instance.GlobalData.AllEnemys.Add(this.gameObject);
		
	}
	
	// Update is called once per frame
	void Update()
	{

		if(PublicHolder.Instance.GlobalData == null) {
			
			return;
		}
		if(PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming) {
			
			if(isGrowing) {
				
				if(!hasPlayedGrowingSound) {
					
					hasPlayedGrowingSound = true;
					
					CSAudioControl.singleAudio.PlayAu_EnBamGrow();
				}
				
				// With Height 5 the offset runs from 1 down to 0.5; at 6 times the adjusted delta
				// per frame, about 0.1 per frame at 60 fps, that takes roughly 5 frames.
				if(theBamboo.GetComponent<Renderer>().material.mainTextureOffset.y > 1f - Height * 0.1f) {
					
					// The collider tracks the visible part: at offset 0.5 it is 50 units tall and
					// centred at y -25.
					myCollider.size = new Vector3(10, 100 * (1f - theBamboo.GetComponent<Renderer>().material.mainTextureOffset.y), 10) ;
					
					myCollider.center = new Vector3(7.2f, -50 * theBamboo.GetComponent<Renderer>().material.mainTextureOffset.y, 0);
					
					theBamboo.GetComponent<Renderer>().material.mainTextureOffset -= new Vector2(0f, CSNinja.adjustDeltaTime * 6f);
					
					// Reachable only when Height is 10 or more, where the limit is 0 or below; the
					// offset is then clamped to 0.
					if(theBamboo.GetComponent<Renderer>().material.mainTextureOffset.y < 0f) {
					
						p_earthUp.minEmission = 0f;
						p_earthUp.maxEmission = 0f;
						
						isGrowing = false;
						
						theBamboo.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0f);
					}
				} else {
					
					p_earthUp.minEmission = 0f;
					p_earthUp.maxEmission = 0f;
					isGrowing = false;
				}
				
			} else if(!isAlreadyGrow) {
				
				// Growth fires once, when the bamboo is less than DistanceGrow to the right of
				// TrTarget or anywhere to its left.
				if(myTrans.position.x - TrTarget.position.x < DistanceGrow) {
					
					isAlreadyGrow = true;
					BambooGrow();
				}
			}
			
			// Right of TrFallPoint it moves only along x at 100 minus base rate times move rate;
			// at or left of it, it also sinks 100 units per second.
			if(myTrans.position.x > TrFallPoint.position.x) {
			
				myTrans.position += Vector3.right * CSNinja.adjustDeltaTime * (100f - PublicHolder.Instance.GlobalData.flBaseMoveRate * PublicHolder.Instance.GlobalData.flmoveRate);
				
			} else {
				
				myTrans.position += new Vector3((100f - PublicHolder.Instance.GlobalData.flBaseMoveRate * PublicHolder.Instance.GlobalData.flmoveRate) * CSNinja.adjustDeltaTime, -100f * CSNinja.adjustDeltaTime, 0f);
			}
			
		}
		
		// Outside the Gaming check, so cleanup also runs in other states; 300 units left of the
		// camera counts as off-screen.
		if(myTrans.position.x < Camera.main.transform.position.x - 300f ||
		   PublicHolder.Instance.GlobalData.theGameState == GameState.Menu) {
			
			RemoveFromList();
		}
	}

	void BambooGrow()
	{
		GameObject _Exp;
		
		if(Direction == 2) {
			
			// The burst sits at y -50 and is parented so it travels with the bamboo; Direction 2
			// rotates it to match the flipped stalk.
			_Exp = (GameObject)Instantiate(p_bambooExp, new Vector3(this.transform.position.x, -50f, 0f), Quaternion.Euler(0f, 0f, 180f));
			_Exp.transform.parent = myTrans;
			
		} else {
			
			_Exp = (GameObject)Instantiate(p_bambooExp, new Vector3(this.transform.position.x, -50f, 0f), Quaternion.identity);
			_Exp.transform.parent = myTrans;
		}

		isGrowing = true;
	}
	
	void DestroySelf()
	{
		// Kill path: sound, death effect, unregistering, then a GroundBamboo kill is credited to
		// the ninja before destruction.
		CSAudioControl.singleAudio.PlayEnemyDead();
		
		Instantiate(dieEffect, this.transform.position, Quaternion.identity);
		
		if(PublicHolder.Instance.GlobalData.AllEnemys.Contains(this.gameObject)) {
			
			PublicHolder.Instance.GlobalData.AllEnemys.Remove(this.gameObject);
		}
		
		CSNinja.singleNinja.AddEnemyAmount(EnemyType.GroundBamboo);

		Destroy(this.gameObject);
	}

	// 从列表中移除
	private void RemoveFromList()
	{
		if(PublicHolder.Instance.GlobalData.AllEnemys.Contains(this.gameObject)) {
			
			PublicHolder.Instance.GlobalData.AllEnemys.Remove(this.gameObject);
		}
		Destroy(this.gameObject);
	}
	
	// 播放竹子死亡动画
	private void PlayBloodAnim()
	{
		// Shows the blood texture chosen in Start, which for bone bamboo matches the selected bone
		// variant.
		theBamboo.GetComponent<Renderer>().material.mainTexture = picBlood;
	}

	void OnDestroy()
	{
		// GlobalData is checked because OnDestroy also runs when the scene unloads; removing here
		// covers destruction from outside this class.
		if(PublicHolder.Instance.GlobalData != null) {
		
			if(PublicHolder.Instance.GlobalData.AllEnemys.Contains(this.gameObject)) {
				
				PublicHolder.Instance.GlobalData.AllEnemys.Remove(this.gameObject);
			}
		}
	}
}
