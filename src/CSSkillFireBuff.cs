/*
 * Runs a timed fire buff. It spawns a ring of fire objects as children, spins the ring every
 * frame, and asks each live fire to find a target while the skill time lasts. A fire marked dead
 * is replaced by a new one at the same spot once its cooldown has passed. When time runs out, each
 * fire is swapped for a dismiss effect, those effects are cleared after DismissTime, and the buff
 * then destroys itself. EnemeyInAttack and SubFireballAndTarget are shared with CSSkillFireBall,
 * which removes its target and calls OnSubFireballEnd when it ends; CheckTargeted and the
 * enemy-hide event also keep both collections in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSSkillFireBuff : MonoBehaviour {

	public GameObject StartFirePrefab;
	public GameObject FireDismissPrefab;
	public GameObject FireBallPrefab;
	public GameObject AttackBlustPrefab;
	/// <summary>
	/// Stored with myfloatSecretor added (once, in Awake), so always read it through SkillTime,
	/// which subtracts it again; the default reads back as 10 seconds.
	/// </summary>
	protected float mSkillTime = 10;
	protected float mTimeBegin;
	protected float mTimeSinceDismiss;
	/// <summary>
	/// Number of fires spawned in Start, and also the upper limit of live fires that ResortAngles
	/// will arrange.
	/// </summary>
	protected int mInitFireCount = 4;

	protected List<CSSkillFire> mAllFireOnMe= new List<CSSkillFire>();
	protected List<GameObject> mDisMissFireOnMe = new List<GameObject>();
	protected List<GameObject> mEnemeyInAttack = new List<GameObject>();
	/// <summary>
	/// Maps each targeted enemy to the fireball sent at it; finding an entry by its fireball needs
	/// a linear scan, as OnSubFireballEnd does.
	/// </summary>
	protected Dictionary<GameObject,CSSkillFireBall> mSubFireballAndTarget = new Dictionary<GameObject, CSSkillFireBall>();
	protected bool mSkillTimeOver;
	protected int mRequestGenNew;
	
	public Transform TrNinja;
	bool isDestroy = false;

	public bool isWeaponTrigger = false;

	/// <summary>
	/// Uses the same offset scheme as SkillTime: setting 0 stores myfloatSecretor, and reading
	/// subtracts it back to 0, so never use mTimeBegin directly.
	/// </summary>
	protected float TimeBegin
	{
		get { return mTimeBegin - PublicHolder.Instance.GlobalData.myfloatSecretor; }
		set { mTimeBegin = value + PublicHolder.Instance.GlobalData.myfloatSecretor; }
	}

	public Dictionary<GameObject,CSSkillFireBall>  SubFireballAndTarget
	{
		get{ return  mSubFireballAndTarget;}
	}

	public float SkillTime
	{
		get { return mSkillTime - PublicHolder.Instance.GlobalData.myfloatSecretor; }
		set { mSkillTime = value + PublicHolder.Instance.GlobalData.myfloatSecretor; }
	}
	public bool SkillTimeOver
	{
		get{return mSkillTimeOver;}
		set{ mSkillTimeOver= value;}
	}
	public int InitFireCount
	{
		get { return mInitFireCount; }
		set { mInitFireCount = value; }
	}
	public List<GameObject>  EnemeyInAttack
	{
		get { return mEnemeyInAttack; }
		set { mEnemeyInAttack =value;}
	}



	public int DismissTime = 3;
	public float Radius = 10;
	public float RotateSpeed = 30;// degrees per second

	void Awake () {
		// Must run exactly once, before Start, so that SkillTime reads the plain initial value.
		mSkillTime += PublicHolder.Instance.GlobalData.myfloatSecretor;
	}

	// Use this for initialization
	void Start () {
		isDestroy = false;
		TimeBegin = 0.0f;
		mAllFireOnMe.Clear ();

		// Each fire starts at (Radius,0,0) and ResortAngles then spreads the fires out; an
		// exception stops the remaining spawns but is only printed, and the event subscription
		// below still runs.
		try {
			// init the fire
			for (int i = 0; i < mInitFireCount; i++) {
				GameObject go = Instantiate (StartFirePrefab) as GameObject;
				CSSkillFire fire = go.GetComponent<CSSkillFire> ();
				fire.ParentSkill = this;
				fire.transform.parent = transform;
				fire.transform.localPosition = new Vector3 (Radius, 0, 0);
				
				// let the fire knows ninja 's position
				if (TrNinja == null) {
					fire.TrNinja = CSNinja.singleNinja.transform;
				} else {
					fire.TrNinja = TrNinja;
				}
				
				mAllFireOnMe.Add (fire);
			}

			// resort the angle
			ResortAngles ();
		} catch (System.Exception e) {
			print ("exception : kill fire buff " + e.Message);
		}

	// Paired with the unsubscription in OnDestroy, so the global event does not keep calling a
	// destroyed buff.
	PublicHolder.Instance.GlobalData.EnemyHideEvent+= OnEnemyHide;
		
	}
	
	private void OnEnemyHide (GameObject _obj) {
		// Takes a hidden enemy out of EnemeyInAttack; objects not in the list are ignored.
		if(EnemeyInAttack != null && EnemeyInAttack.Contains(_obj))
		{
			EnemeyInAttack.Remove(_obj);
		}
		
	}
	
	void OnDestroy () {
		PublicHolder.Instance.GlobalData.EnemyHideEvent-=OnEnemyHide;
	}

	// Update is called once per frame
	void Update () {

		float dt = CSNinja.adjustDeltaTime;

		// RotateSpeed is in degrees and is converted to radians for this call; for example, 30 at
		// dt 0.02 turns the ring 0.6 degrees this frame.
		transform.RotateAroundLocal (Vector3.up,Mathf.Deg2Rad * RotateSpeed * dt);

		// begin to time to update fire
		if (TimeBegin < SkillTime) {

			// Elapsed skill time is reported to the ninja except during a background change;
			// weapon-triggered buffs report under LieYanDao instead of Fire.
			if (!CSNinja.isChangingBG) {
				if (!isWeaponTrigger)
				{
					CSNinja.singleNinja.AddSkillTime (DictionarySkillTime.Fire, dt);
				} 
				else
				{
					CSNinja.singleNinja.AddSkillTime (DictionarySkillTime.LieYanDao, dt);
				}
			}

			TimeBegin += dt;


			// Only the frame that crosses SkillTime runs this teardown; later frames take the
			// dismiss branch, because TimeBegin is no longer below SkillTime.
			if (TimeBegin >= SkillTime) {
				// time over , end all the skill and the fire 

				mSkillTimeOver = true;

				// set all fires to dismiss mode
				try{

					if (mAllFireOnMe != null) {
						foreach (CSSkillFire fire in mAllFireOnMe) {
							if (fire == null) {
								continue;
							}
							GameObject go = Instantiate (FireDismissPrefab) as GameObject;
							go.transform.position = fire.transform.position;
							// Parenting to the buff keeps the dismiss effect spinning with the
							// ring.
							go.transform.parent = transform;
							mDisMissFireOnMe.Add (go);
						}
					}

				}catch(System.Exception e)
				{
					print (" exception  update skill fire buff " + e.Message);
				}

				// destory all the fire

				if ( mAllFireOnMe != null)
				{
					foreach( CSSkillFire fire in mAllFireOnMe)
					{
						if ( fire == null )
						{
							continue;
						}
						Destroy( fire.gameObject );
					}
					mAllFireOnMe.Clear();
				}

				// destory self

				if(!isDestroy)
				{
					isDestroy = true;
					// Scheduled 0.5 s after DismissTime (3.5 s by default), so the dismiss branch
					// below reaches its own timeout first; isDestroy stops it from being scheduled
					// twice.
					Destroy (gameObject, DismissTime + 0.5f);
				}
			} else {

				// update all fires
				List<CSSkillFire> requireRemoveFireList = new List<CSSkillFire> ();
				// Dead fires are collected here and removed in a second loop, because removing
				// from mAllFireOnMe inside its own foreach would throw.
				if (mAllFireOnMe != null) {
					foreach (CSSkillFire fire in mAllFireOnMe) {
						if (fire == null) {
							continue;
						}
						if (!fire.MarkAsDead) {
							fire.FindTarget ();
						} else {
							fire.TimeSinceMarkAsDead += dt;
							// A dead fire waits out its own CDTime; for example, with CDTime 2 it
							// is replaced on the first frame its dead time exceeds 2 s.
							if (fire.TimeSinceMarkAsDead > fire.CDTime) {
								requireRemoveFireList.Add (fire);
							}
						}

					}
				}

				// remove the require remove list
				if (requireRemoveFireList != null) {
					foreach (CSSkillFire fire in requireRemoveFireList) {
						if (fire == null) {
							continue;
						}
						// The replacement is created at the old fire's position before the old one
						// is destroyed.
						RemoveFire (fire);// remove from the mAllFireOnMe
						NotifyFireEmmitted (fire);// add new One
						mAllFireOnMe.Remove (fire);
						// destory old fire
						Destroy (fire.gameObject);
					}
				}


				CheckTargeted(); // check for enemy remove

			}
		} else {
			// set dismiss state of all fires

			mSkillTimeOver = true;
			// Counts time since the skill ended; once it passes DismissTime, the dismiss effects
			// are destroyed and the list is cleared.
			mTimeSinceDismiss += dt;

			if (mTimeSinceDismiss > DismissTime) {
				// destory dismis fire

				if ( mDisMissFireOnMe != null)
				{
					foreach( GameObject go in mDisMissFireOnMe)
					{
						if ( go == null )
						{
							continue;
						}
						Destroy( go.gameObject);
					}
					mDisMissFireOnMe.Clear();
				}
			}


		}
	}

	/// <summary>
	/// Scans every pair for the enemy whose value is this fireball (the last match wins) and drops
	/// that enemy from both collections after the loop, since the dictionary cannot change during
	/// its own foreach. A null or destroyed fireball does nothing, and the Contains checks make
	/// repeat removals harmless.
	/// </summary>
	public  void  OnSubFireballEnd( CSSkillFireBall fireBall  )
	{
		// called by whom, could be fire ball on set fire with time over. So we cannot control the test logic with is skill time over or not
		if (fireBall) {
			// get the target 
			GameObject go = null;
			if (mSubFireballAndTarget != null) {
				foreach (KeyValuePair<GameObject,CSSkillFireBall> kvp in mSubFireballAndTarget) {
					if (kvp.Key && kvp.Value == fireBall) {
						go = kvp.Key;
					}
				}
			}

			if (go && mEnemeyInAttack != null && mEnemeyInAttack.Contains (go)) {
				mEnemeyInAttack.Remove (go);
			}

			if (go && mSubFireballAndTarget != null && mSubFireballAndTarget.ContainsKey (go)) {
				mSubFireballAndTarget.Remove (go);
			}
		}
	}

	public void CheckTargeted()
	{
		// refresh mSubFireball of nil list and mEnemyInAttack

		// remove invalid sub fire balls
		List<GameObject> requireRemove = new List<GameObject> ();
		if (mSubFireballAndTarget != null) {
			foreach (KeyValuePair<GameObject,CSSkillFireBall> kvp in mSubFireballAndTarget) {
				// Unity treats a destroyed fireball as false, so this picks entries whose fireball
				// is gone while the enemy still exists; entries whose enemy key was destroyed stay
				// in place.
				if (kvp.Key && !kvp.Value) {
					requireRemove.Add (kvp.Key);
				}
			}
		}

		// and remove them from the sub fire list and enemy in attack list

		foreach (GameObject go in requireRemove) {
			if (go && mEnemeyInAttack != null && mEnemeyInAttack.Contains (go)) {
				mEnemeyInAttack.Remove (go);
			}

			if (go && mSubFireballAndTarget != null && mSubFireballAndTarget.ContainsKey (go)) {
				mSubFireballAndTarget.Remove (go);
			}
		}
	}

	public void ResortAngles()
	{
		if ( mAllFireOnMe.Count == 0 )
		{
			return;
		}

		List<CSSkillFire> firelist = new List<CSSkillFire>();
		foreach( CSSkillFire ftr in mAllFireOnMe )
		{
			if (ftr == null) {
				continue;
			}
			if ( !ftr.MarkAsDead )
			{
				firelist.Add (ftr);
			}
		}
		
		// Only fires not marked dead are counted; if there are none, or more than InitFireCount,
		// positions are left as they are.
		if ( firelist.Count > InitFireCount || firelist.Count <= 0 )
		{
			return;
		}

		// resort the angle of the fires
		float ddAngle = 360.0f /  firelist.Count ;
		for( int i = 0; i < firelist.Count; i++ )
		{
			float angle = Mathf.Deg2Rad * ddAngle * i;
			CSSkillFire ftr =  firelist[i];
			ftr.transform.localPosition = new Vector3 ( Radius * Mathf.Cos(angle), 0, Radius* Mathf.Sin (angle) );
		}
	}

	public void RemoveFire( CSSkillFire fire )
	{
		if (mAllFireOnMe != null && mAllFireOnMe.Contains (fire)) {
			mAllFireOnMe.Remove (fire);
		}
	}

	public void GenNewFire()
	{
		try{

		GameObject go = Instantiate (StartFirePrefab) as GameObject;
		CSSkillFire fire = go.GetComponent<CSSkillFire> ();
		fire.ParentSkill = this;
		fire.transform.parent = transform;
		
		if (TrNinja == null) {
			fire.TrNinja = CSNinja.singleNinja.transform;
		} else {
			fire.TrNinja = TrNinja;
		}

			fire.transform.localPosition = new Vector3 (10, 0, 0);
		if (mAllFireOnMe != null) {
			mAllFireOnMe.Add (fire);
		}
		ResortAngles ();
		}catch(System.Exception e)
		{
			print (" exception : gen new fire " + e.Message);
		}
	}

	/// <summary>
	/// Places the new fire at the old fire's world position and starts its cooldown with SetCD;
	/// unlike the other overload it does not call ResortAngles. It returns early for a null or
	/// destroyed oldOne.
	/// </summary>
	public void GenNewFire( CSSkillFire oldOne )
	{
		try{
		if (!oldOne) {
			return;
		}
		GameObject go = Instantiate (StartFirePrefab) as GameObject;
		CSSkillFire fire = go.GetComponent<CSSkillFire> ();
		fire.ParentSkill = this;
		
		if (TrNinja == null) {
			fire.TrNinja = CSNinja.singleNinja.transform;
		} else {
			fire.TrNinja = TrNinja;
		}
		
		fire.transform.parent = transform;
		fire.transform.position = oldOne.transform.position;
		fire.SetCD ();
		
		if (mAllFireOnMe != null) {
			mAllFireOnMe.Add (fire);
		}
		}catch(System.Exception e)
		{
			print (" exception: gen new fire " + e.Message);
		}
	}

	public void NotifyFireEmmitted( CSSkillFire fire )
	{
		try{
			GenNewFire (fire);
		}catch(System.Exception e )
		{
			print (" exception notify fire emmitted : " + e.Message);
		}
	}
}
