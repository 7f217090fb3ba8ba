/*
 * Keeps the ice ring and shield active for SkillTime, counting down with the ninja's adjusted
 * delta time, then destroys the object. Meanwhile the shield loops its animations: the exist
 * animation is queued, and every InvokeTime seconds a burst plays, followed by the appear
 * animation, before the cycle starts again.
 */
using UnityEngine;

public class IceController : MonoBehaviour
{

    public GameObject ObjIceRing;

    public GameObject ObjIceShield;

	public Transform TrNinja;
    public float InvokeTime;
    public float SkillTime;
  
    
    private float mExistTime;
    /// <summary>
    /// The backing field stores the value plus a global float offset, and the getter subtracts that
    /// offset, so reads and writes see the plain remaining time.
    /// </summary>
    private float ExistTime
    {
        get {return mExistTime-PublicHolder.Instance.GlobalData.myfloatSecretor;}
        set {mExistTime =value+ PublicHolder.Instance.GlobalData.myfloatSecretor;}
    }

	// Use this for initialization
	void Start ()
    {
        ObjIceRing.SetActive(true);

        ObjIceShield.SetActive(true);

        ObjIceShield.GetComponent<Animation>().Play("IceShieldAppear");

        ExistTime = SkillTime;
        IceNormal();


	}

	// Update is called once per frame
	void Update ()
    {
		
        ExistTime -= CSNinja.adjustDeltaTime;

		if(ExistTime<=0)
        {
            DestroySelf();
        }
        
	}
    private void IceNormal()
    {
        ObjIceShield.GetComponent<Animation>().PlayQueued("IceShieldExist", QueueMode.CompleteOthers);

        Invoke("IceBrust", InvokeTime);
    }
    private void IceBrust()
    {
        ObjIceShield.GetComponent<Animation>().Play("IceShieldBrust");
        ObjIceShield.GetComponent<Animation>().PlayQueued("IceShieldAppear", QueueMode.CompleteOthers);

        IceNormal();
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }
}
