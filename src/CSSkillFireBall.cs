using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

// note we are lucky here, since fireball solve the lock position problem when the ninja dash around, that means we do not need to bind the ball to the position
public class CSSkillFireBall : MonoBehaviour {

	protected CSSkillFireBuff mParentSkill;
	protected GameObject mAttackTarget;
	protected bool mMarkAsDead;

	public Transform TrNinja;
	public float Speed = 20;
	public float DelayDestoryTime = 1;
	public List<GameObject> FxToShutDown = new List<GameObject>();
	public List<GameObject> FxToDelay = new List<GameObject>();

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void LateUpdate () {

		// The truthiness check uses Unity's overloaded bool, so a destroyed target counts as
		// absent and falls to the else branch below.
		if (mAttackTarget)  // there is one target to attack in scene, move to the target and destory the fire ball
		{
			if (mAttackTarget != null && mAttackTarget.gameObject.activeInHierarchy)
			{//the target is still alive
				// Inside 8 units counts as a hit; outside it the ball turns toward the target and
				// steps forward by speed times the adjusted frame time.
				if (Vector3.Distance(transform.position, mAttackTarget.transform.position) > 8)
				{//if the distance towards the target and the fire is greater than 8
					transform.LookAt (mAttackTarget.transform);
					transform.Translate (Vector3.forward * CSNinja.adjustDeltaTime * Speed);
				}else
				{//touch the enemy
					TouchTarget ();
					return;
				}
			}else
			{//if the enemy no longer exist

				TouchTarget ();
				return;

			}
		} else
		{//no target left to attack
			// Contains on a destroyed or null target normally fails, so the parent bookkeeping
			// here only runs if the list still holds that reference.
			if (mParentSkill && mParentSkill.EnemeyInAttack.Contains (mAttackTarget)) {
				mParentSkill.EnemeyInAttack.Remove (mAttackTarget);
				mParentSkill.OnSubFireballEnd(this);
			}
			// Reached every frame while the target is missing; Destroy keeps being requested until
			// the delay expires.
			Destroy (gameObject, DelayDestoryTime);
		}
	}

	void TouchTarget()
	{
		// touched the target, call the attack target to reduce their soul and notify its parent that a fierball has been destoryed
		if ( mMarkAsDead || mAttackTarget == null ) {
			return;
		}

		foreach (GameObject go in FxToShutDown) {
			if (go == null) {
				continue;
			}
			go.SetActive(false);
		}
		foreach (GameObject go in FxToDelay) {
			if (go == null) {
				continue;
			}
			// destory the FX later, just stop the emmit now
			go.GetComponent<ParticleEmitter> ().maxEmission = 0;
			go.GetComponent<ParticleEmitter> ().minEmission = 0;
		}

			// Removing the target from the parent list frees it to be picked again;
			// OnSubFireballEnd also drops the ball's entry from the parent's map.
			if ( mAttackTarget != null && mParentSkill && mParentSkill.EnemeyInAttack.Contains (mAttackTarget) ) {
				mParentSkill.EnemeyInAttack.Remove (mAttackTarget);
				mParentSkill.OnSubFireballEnd (this);
			}
			// notify the attack target to reduce its soul
			if (mAttackTarget!=null && mAttackTarget.gameObject.activeInHierarchy)
			{
				// Only the Sigui ninja passes true as the last argument to EnemyTurnToEnergy.
				bool IsSprite = false;
				
				if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Sigui)
				{
					IsSprite = true;
				}
				// The third argument is false for enemies in AllSmallEnemys and true for every
				// other target.
				if (PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(mAttackTarget)) {
					TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy(transform.position, 3, false, IsSprite);
				} else {
					TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy(transform.position, 3, true, IsSprite);
				}
				mAttackTarget.SendMessage("RemoveFromList");
			}
		CSAudioControl.singleAudio.PlayFireHit ();
		//emmit the attack blust
		GameObject blast = Object.Instantiate (mParentSkill.AttackBlustPrefab) as GameObject;
		blast.transform.position = transform.position;

		Destroy (gameObject, DelayDestoryTime);
		// Set after Destroy is requested; Destroy is delayed, so later frames still reach
		// TouchTarget and hit the guard above.
		mMarkAsDead = true;
	}

	public CSSkillFireBuff   ParentSkill
	{
		get { return mParentSkill;}
		set{ mParentSkill= value;}
	}

	public GameObject AttackTarget
	{
		get{ return mAttackTarget;}
		set { mAttackTarget= value;}
	}
}
