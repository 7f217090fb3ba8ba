/*
 * Timed skill that spreads iMaxTLNum arms around the ninja. Each frame, while the ninja is alive,
 * the arms pull in nearby coins and start an enemy chain strike through a CSTianLunLinker. When
 * HaveTLTime runs out, the object shrinks and destroys itself.
 */
using UnityEngine;

public class CSTianLun : MonoBehaviour {
	
	public int iMaxTLNum = 0;
	/// <summary>
	/// The stored value is offset by myfloatSecretor; the getter adds it back and the setter
	/// subtracts it, so callers read and write the real remaining time.
	/// </summary>
	public float HaveTLTime
    {
        get
        {
            return mHaveTLTime + PublicHolder.Instance.GlobalData.myfloatSecretor;
        }
        set
        {
            mHaveTLTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor;
        }
    }
	float mHaveTLTime = 0;
	public Transform TrNinja;
	public Transform[] TrTLParent;
	 public Transform[] TrTLChild;
	bool isDestroy = false;
	
	public GameObject ObjTianLunLinker;
	private GameObject theTianLunLinker;
    public AudioSource Au_BuddaTrigger;
	
	// Use this for initialization
	void Start () {
		HaveTLTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
		iMaxTLNum = (int)PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.count;
		// The weapon count is kept between 3 and 8 arms, so a count of 10 gives 8.
		iMaxTLNum = Mathf.Clamp(iMaxTLNum, 3, 8);
		
		InitiateTianLun();
	
		CSNinja.singleNinja.skillUpgrade.StartEmptySoulBlock(true, HaveTLTime);
        Invoke("PlayTianLunTriggerSound", 0.1f);
	}

    private void PlayTianLunTriggerSound()
    {
		
		if(PublicHolder.Instance.GlobalData.isSoundEffect)
		{
        	Instantiate(Au_BuddaTrigger);
		}
    }
	
	// Update is called once per frame
	void Update () {
		if (!CSNinja.singleNinja.isDying)
		{
			// A coin within 60 units of any active arm is handed to its CSCoin to fly to that arm,
			// reparented beside the camera and dropped from AllCoins so it is not caught again.
			for(int i=0; i< PublicHolder.Instance.GlobalData.AllCoins.Count; i++)
			{
				for (int k = 0; k < iMaxTLNum; k++) {
					if (TrTLChild[k].gameObject.active)
					{
	    					if(PublicHolder.Instance.GlobalData.AllCoins[i]!=null){
						Vector3 vDis = TrTLChild[k].position - PublicHolder.Instance.GlobalData.AllCoins[i].transform.position;
						if(vDis.magnitude < 60)
						{
							PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().TargetNinja = TrTLChild[k];
							PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().isToNinja = true;

							PublicHolder.Instance.GlobalData.AllCoins[i].transform.parent = Camera.main.transform.parent;// 非常重要
							PublicHolder.Instance.GlobalData.AllCoins.RemoveAt(i);
							break;
						}
					}
				}
				}
				
			}
			
			
			// Small enemies trigger a chain strike within 20 units and large enemies within 50 in
			// the x-y plane, unless the ninja is parented under them; inactive enemies are
			// skipped.
			for (int i = 0; i < PublicHolder.Instance.GlobalData.AllSmallEnemys.Count; i++) {
				for (int k = 0; k < iMaxTLNum; k++) {
					if (TrTLChild[k].gameObject.active)
					{
			    			if(PublicHolder.Instance.GlobalData.AllSmallEnemys[i]!=null){
						Vector3 vDis = TrTLChild[k].position - PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position;//检测距离
						if (vDis.magnitude < 20)
						{
							if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i].activeSelf) {
								// 用金蝉子的爪子抓住敌人
								LinkTianLunEnemy();

							}
							break;
						}
					}
				}
				}
			}
			
			for (int i = 0; i < PublicHolder.Instance.GlobalData.AllEnemys.Count; i++) {
				for (int k = 0; k < iMaxTLNum; k++) {
					if (TrTLChild[k].gameObject.active)
					{
			    			if(PublicHolder.Instance.GlobalData.AllEnemys[i]!=null){
						
						Vector3 BuddaUnderY = TrTLChild[k].position;
						BuddaUnderY = new Vector3(BuddaUnderY.x, TrTLChild[k].position.y, 0);//检测地面距离
						Vector3 vEnemyU = new Vector3(PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position.x, PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position.y, 0);
						
						if ((BuddaUnderY - vEnemyU).magnitude < 50 && !TrNinja.IsChildOf(PublicHolder.Instance.GlobalData.AllEnemys[i].transform))
						{
							if(PublicHolder.Instance.GlobalData.AllEnemys[i].activeSelf){
								
								LinkTianLunEnemy();
							}
							break;
						}
					}
				}}
			}
		}
		
		// The timer runs even while the ninja is dying; isDestroy makes the shrink tween start
		// only once.
		HaveTLTime -= CSNinja.adjustDeltaTime;
        CSNinja.singleNinja.AddSkillTime(DictionarySkillTime.FanZunJian, CSNinja.adjustDeltaTime);
		if (HaveTLTime <= 0&&!isDestroy) {
			isDestroy = true;
			iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "oncomplete", "DestroySelf", 
				"oncompletetarget", gameObject));
		}
	}
	
	public void LinkTianLunEnemy()
	{
		print(" link Tianlun enemy"+Time.realtimeSinceStartup);
		// One linker is kept at a time. After it destroys itself, Unity's null check is true
		// again, so a later hit creates a new one.
		if(theTianLunLinker == null){
			theTianLunLinker = Instantiate(ObjTianLunLinker) as GameObject;
			
		}
		// The hop count follows the arm count, capped at 5: 3 arms give 3 hops and 8 arms give 5.
		// Calling this again while a linker lives resets its remaining hops.
		int count = 3;
		switch (iMaxTLNum) {
		case 3:
			count = 3;
			break;
		case 4:
			count = 4;
			break;
		case 5:
			count = 5;
			break;
		default:
			count = 5;
			break;
		}
		theTianLunLinker.GetComponent<CSTianLunLinker>().iMaxHitCount = count ;
	}
	
	void DestroySelf()
	{
		if (TrNinja != null) {
			CSNinja.singleNinja.ClearScreen(false, false);
		}
		Destroy(gameObject);
	}
	
	private void InitiateTianLun()
	{
		isDestroy = false;
		iTween.ScaleTo (gameObject, iTween.Hash ("scale", Vector3.one, "time", 1f, "easetype", iTween.EaseType.spring));
		
		for (int i = 0; i < iMaxTLNum; i++) {
			TrTLParent[i].gameObject.SetActiveRecursively(true);
			// Arms are spaced by whole degrees: 8 arms step 45 and 7 arms step 51.
			TrTLParent[i].localEulerAngles = new Vector3(0, 0, 360 / iMaxTLNum * i);
			
			
		}
		// Arms beyond iMaxTLNum are hidden.
		for (int i = iMaxTLNum; i < TrTLParent.Length; i++) {
			TrTLParent[i].gameObject.SetActiveRecursively(false);
			
		}
	}
	
	void OnDestroy()
	{
		if (theTianLunLinker!=null)
		{
			Destroy(theTianLunLinker);	
		}
	}
}
