/*
 * Spawns falling fire projectiles during a timed skill, then clears the screen and destroys itself
 * when the skill time runs out. BeginSkill starts the timer and must be called before Update does
 * anything, because Update returns early while mInSkillTime is false. Each spawned SkyFire gets a
 * random start point above the view, a random speed and a slightly randomized heading, and is
 * parented to this object. This object keeps its horizontal offset to the camera, so children also
 * drift with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkyFireGenerator : MonoBehaviour {
	//技能中发射的间隔时间
	public float SkillTime{
		get{
			return mSkillTime + PublicHolder.Instance.GlobalData.myfloatSecretor;
		}
		set{
			mSkillTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor;
		}
	}

	public int CurrentLv;
	//是否处于技能时间状态
	protected bool mInSkillTime = false;

	private float mSkillBegin;
	/// <summary>
	/// Uses the same offset storage as SkillTime.
	/// </summary>
	protected float mTimeSinceSkillBegin{
		set{
			mSkillBegin = value - PublicHolder.Instance.GlobalData.myfloatSecretor;
		}
		get{
			return mSkillBegin + PublicHolder.Instance.GlobalData.myfloatSecretor;
		}
	}
	protected float mSkillTime = 3;
	//火出现的高度
	public float HeightFit = 1.5f;
	//最小的屏幕横坐标偏移量.
	public float MinScreenXOffset = 0;
	//最大的屏幕横坐标偏移量.
	public float MaxScreenXOffset = 0.5f;
	//火出现在相机的深度
	public float DepthInCamera = 2;
	//火的飞行方向
	public Vector3 Direction = new Vector3(1, -0.5f, 0);
	//飞行方向的偏移量
	public Vector3 DirectionOffset = new Vector3(0.1f, 0.1f, 0);
	//生成火的预成物
	public GameObject SkyFirePrefab;

    public GameObject SkyFireForSigui;
	//最大飞行速度
	public float MaxVelocity = 12;
	//最小飞行速度
	public float MinVelocity = 5;
	//最大飞行速度(技能时间)
	public float MaxVelocityInSkill = 8;
	//最小飞行速度(技能时间)
	public float MinVelocityInSkill = 2;
	//两次生成火之间的时间间隔
	public float MaxTimeToGen = 3 ;
	public float MinTimeToGen = 2;
	//两次生成火之间的时间间隔(技能使用过程中)
	public float MaxTimeGenInSkill = 0.5f;
	public float MinTimeGenInSkill = 0.2f;
	//距离上一次生成经过的时间.
	protected float mTimeSinceLastGen = 0;
	//当前的生成时间间隔
	protected float mCurrentGenTime = 0;
	//所有由当前对象生成的火.
	protected List<GameObject> mAllGened = new List<GameObject>();

	//古惑仔.
	public Transform TrNinja;
	// Use this for initialization
	void Start () {
		// Overwrites any TrNinja assigned in the Inspector with the singleton ninja's transform.
		TrNinja = CSNinja.singleNinja.transform;
	}
	protected float mDeltaToCamera = 0;
	/// <summary>
	/// mInSkillTime is set first, so genCurrentTimeToGen picks from the in-skill interval range.
	/// mDeltaToCamera records the current x gap to the camera, which Update then keeps constant.
	/// </summary>
	public void BeginSkill(float _time){
		mInSkillTime = true;
		mTimeSinceSkillBegin = 0;
		SkillTime = _time;
		
		genCurrentTimeToGen();
		mTimeSinceLastGen = 0;
		
		mDeltaToCamera = Camera.main.transform.position.x - transform.position.x; 
	}
	
	void OnDisable(){
		mInSkillTime = false;
	}

	
	// Update is called once per frame
	void Update () {

		if (PublicHolder.Instance.GlobalData == null || !mInSkillTime){
			return;
		}

		if(PublicHolder.Instance.GlobalData.theGameState != GameState.Gaming){
			return;
		}
		//adjust adjustDeltaTime与Time.deltaTime的区别在于：
		//adjustDeltaTime返回的时间将会因为技能的使用而导致变慢(如果此时技能减速效果在起作用)
		//而且运行中可能会变化.
		//而Time.deltaTime则不会.
		float deltaTime = CSNinja.adjustDeltaTime;
		mTimeSinceLastGen += deltaTime;

		// Reports every frame's time to the ninja under the MoYanDao key while the skill runs.
		CSNinja.singleNinja.AddSkillTime(DictionarySkillTime.MoYanDao, deltaTime);
		if(mInSkillTime){
			mTimeSinceSkillBegin += deltaTime;
			// Destroy takes effect after this frame, so the spawn check below still runs once with
			// mInSkillTime false. That last spawn uses the out-of-skill interval and speed ranges.
			if(mTimeSinceSkillBegin >= SkillTime){
				mInSkillTime = false;
				CSNinja.singleNinja.ClearScreen(true, false);
				Destroy(gameObject);
			}
		}
		
		if(mTimeSinceLastGen >= mCurrentGenTime){
			genCurrentTimeToGen();
			if(mInSkillTime){
				CSAudioControl.singleAudio.PlayStoneFall();
			}
			GameObject obj = null;
            // The Sigui ninja gets its own prefab, and every other ninja uses SkyFirePrefab.
            if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName != NinjaName.Sigui)
            {
                obj = (GameObject)Instantiate(SkyFirePrefab);
            }
            else
            {
                obj = (GameObject)Instantiate(SkyFireForSigui);
            }
			
			float xOffsetInScreen = Random.Range(MinScreenXOffset, MaxScreenXOffset);
			// Viewport x from 0 to 0.5 spans the left half of the view. A y of 1.5 lies above the
			// top edge, at DepthInCamera units from the camera.
			Vector3 posInCamera = Camera.main.ViewportToWorldPoint(new Vector3(xOffsetInScreen, HeightFit, DepthInCamera));
			obj.transform.position = posInCamera;
			obj.transform.parent = transform;
			SkyFire fire = obj.GetComponent<SkyFire>();
			// With the defaults, Direction (1, -0.5) plus offsets within ±0.1 gives x in 0.9 to
			// 1.1 and y in -0.6 to -0.4. That is a down-right heading whose length SkyFire
			// discards.
			Vector3 dirOffset = new Vector3(Random.Range(-DirectionOffset.x, DirectionOffset.x), 
							Random.Range(-DirectionOffset.y, DirectionOffset.y), 0);
			if(!mInSkillTime){
				fire.Velocity = Random.Range(MinVelocity, MaxVelocity);
			}
			else{
				fire.Velocity = Random.Range(MinVelocityInSkill, MaxVelocityInSkill);
            }
			Vector3 dir = Direction + dirOffset;
			dir.z = 0;
			fire.Direction = dir;
			fire.TrNinja = TrNinja;
		}
		// Only x follows the camera; y and z stay where they are.
		transform.position = new Vector3(Camera.main.transform.position.x - mDeltaToCamera, 
			transform.position.y, transform.position.z);
	}

	/// <summary>
	/// Picks the wait before the next spawn and resets the elapsed counter. Outside the skill, each
	/// level takes 0.3 s off: at level 2 a roll of 2.5 gives 1.9 s.
	/// </summary>
	private void genCurrentTimeToGen(){
		if(mInSkillTime){
			mCurrentGenTime =  Random.Range(MinTimeGenInSkill, MaxTimeGenInSkill);
			mTimeSinceLastGen = 0;
		}
		else{
			mCurrentGenTime =  Random.Range(MinTimeToGen, MaxTimeToGen);
			mCurrentGenTime -= 0.3f * CurrentLv;
			mTimeSinceLastGen = 0;
		}
	}
}
