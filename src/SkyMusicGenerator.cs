/*
 * Spawns falling music-note projectiles during a timed skill, then clears the screen and destroys
 * itself. BeginSkill starts the timer, and Update does nothing until then. Each spawn instantiates
 * a random prefab from MusicNotes, configures its SkyFire component with a random start point
 * above the view, a random speed and a randomized heading, and parents it here. This object keeps
 * its x offset to the camera, so spawned notes drift with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkyMusicGenerator : MonoBehaviour {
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
	public List<GameObject> MusicNotes = new List<GameObject>();
	//最大飞行速度
	public float MaxVelocity = 16;
	//最小飞行速度
	public float MinVelocity = 10;
	//最大飞行速度(技能时间)
	public float MaxVelocityInSkill = 16;
	//最小飞行速度(技能时间)
	public float MinVelocityInSkill = 10;
	//两次生成火之间的时间间隔
	public float MaxTimeToGen = 0.1f ;
	public float MinTimeToGen = 0.05f;
	//两次生成火之间的时间间隔(技能使用过程中)
	public float MaxTimeGenInSkill = 0.1f;
	public float MinTimeGenInSkill = 0.05f;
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
		// Replaces any Inspector-assigned TrNinja with the singleton ninja's transform.
		TrNinja = CSNinja.singleNinja.transform;
	}
	protected float mDeltaToCamera = 0;
	/// <summary>
	/// Setting mInSkillTime before genCurrentTimeToGen makes the first interval come from the
	/// in-skill range.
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

		// Adds each frame's time to the ninja's MoYanDao skill time, the same key the fire
		// generator uses.
		CSNinja.singleNinja.AddSkillTime(DictionarySkillTime.MoYanDao, deltaTime);
		if(mInSkillTime){
			mTimeSinceSkillBegin += deltaTime;
			// Destroy is deferred to the end of the frame, so the spawn block below may still run
			// once, using out-of-skill ranges.
			if(mTimeSinceSkillBegin >= SkillTime){
				mInSkillTime = false;
				CSNinja.singleNinja.ClearScreen(false, true);
				Destroy(gameObject);
			}
		}
		
		if(mTimeSinceLastGen >= mCurrentGenTime){
			genCurrentTimeToGen();
			if(mInSkillTime){
				CSAudioControl.singleAudio.PlayStoneFall();
			}
			// The int overload of Random.Range excludes the upper bound, so index runs from 0 to
			// Count - 1. MusicNotes needs at least one entry, because an empty list would make the
			// indexing below throw.
			int index = Random.Range(0, MusicNotes.Count);
			GameObject obj = null;
                obj = (GameObject)Instantiate(MusicNotes[index]);
			
			float xOffsetInScreen = Random.Range(MinScreenXOffset, MaxScreenXOffset);
			// A viewport y of 1.5 places the note above the visible area, at DepthInCamera units
			// in front of the camera.
			Vector3 posInCamera = Camera.main.ViewportToWorldPoint(new Vector3(xOffsetInScreen, HeightFit, DepthInCamera));
			obj.transform.position = posInCamera;
			obj.transform.parent = transform;
			// Each MusicNotes prefab must carry a SkyFire component, which supplies movement and
			// hit handling.
			SkyFire fire = obj.GetComponent<SkyFire>();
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
		transform.position = new Vector3(Camera.main.transform.position.x - mDeltaToCamera, 
		                                 transform.position.y, transform.position.z);
	}
	
	/// <summary>
	/// Out of skill, the level shortens the interval by 0.3 s each. At level 1 a roll of 0.08 gives
	/// -0.22, so the next frame spawns again at once.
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
