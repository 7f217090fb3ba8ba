/*
 * Runs a timed protective shield around the ninja. InitZhenYuan sets the duration; Update counts
 * it down, keeps the ninja collider radius at least 30, and with under 2 seconds left shortens the
 * particles and tints the object red once. When time runs out, or ZhenYuanExp cuts it to 0.1
 * seconds, the object destroys itself and OnDestroy resets the radius to 5, triggers the ninja's
 * shield explosion and a 0.5-second unattackable period.
 */
using UnityEngine;

public class CSBlade_WuMingDao : MonoBehaviour {
	
	private float mHaveZhenYuanTime;
	
	/// <summary>
	/// The field stores the time minus myfloatSecretor; get adds it back and set subtracts it, so
	/// callers always see the real time.
	/// </summary>
	private float haveZhenYuanTime
    {
        get { return mHaveZhenYuanTime + PublicHolder.Instance.GlobalData.myfloatSecretor; }
        set { mHaveZhenYuanTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
    }
	
	private bool isProShieldWarning; // 护盾快要消失时的特效
	
	/// <summary>
	/// 被武器触发出来的真元罩
	/// </summary>
	private bool isWeaponTrigger;
	
	// Use this for initialization
	void Start () {
		
		isProShieldWarning = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		CSNinja.singleNinja.AddSkillTime(DictionarySkillTime.WuMingDao, CSNinja.adjustDeltaTime);
		
		haveZhenYuanTime -= CSNinja.adjustDeltaTime;
		
		if(CSNinja.singleNinja.NinjaColider.radius < 30f) {
			
			CSNinja.singleNinja.NinjaColider.radius = 30f;
		}
		
		if(haveZhenYuanTime < 2f && !isProShieldWarning) {
				
			transform.GetComponent<ParticleEmitter>().minEnergy = 0.4f;
			transform.GetComponent<ParticleEmitter>().maxEnergy = 0.4f;		
			
			iTween.ColorTo(gameObject, iTween.Hash("r", 1f, "g", 0, "b", 0));
			
			isProShieldWarning = true;
		}
		
		if(haveZhenYuanTime <= 0f) {
			
			Destroy(gameObject);
		}
		
	}
	
	/// <param name="_isWeaponTrigger"> 是否被武器触发出来的真元罩</param>
	public void InitZhenYuan(float _time, bool _isWeaponTrigger)
	{
		isWeaponTrigger = _isWeaponTrigger;
	
		CSAudioControl.singleAudio.PlayAu_ZhenYuan();
		
		this.haveZhenYuanTime = _time;
	}
	
	public void ZhenYuanExp()
	{
		this.haveZhenYuanTime = 0.1f;
	}
	
	void OnDestroy()
	{
		PublicHolder.Instance.GlobalData.Logger(" zhen yuan exp " + isWeaponTrigger.ToString(), false);
		
		// Only weapon-triggered shields set the skill upgrade's currentTime to 0.1.
		if(isWeaponTrigger) {
			
			CSNinja.singleNinja.skillUpgrade.currentTime = 0.1f;
		}
		
		CSNinja.singleNinja.NinjaColider.radius = 5f;
		CSNinja.singleNinja.ZhenYuanExp();
		
		CSAudioControl.singleAudio.PlayAu_ZhenYuanExp();
		
		CSNinja.singleNinja.NinjaUnattck(0.5f, false);
	}
}
