/*
 * Manages a ring of one to five ice blades around the ninja. ShowIceRings clamps the count and
 * lays the active blades out evenly. Update runs a FixIceTime countdown and adds the elapsed time
 * to the ninja's skill time. When the countdown ends or an enemy touches the ring, one blade
 * bursts: the screen is cleared, the freeze and clear-screen effects are respawned, and the ring
 * shrinks by one. At zero blades it destroys itself and resets the ninja's collider radius and
 * water-blade flag.
 */
using UnityEngine;

public class IceRing : MonoBehaviour {

    public GameObject ObjClearScreen;

    private GameObject TheClearScreen;

    public GameObject ObjFreezeScreen;

    private GameObject TheFreezeScreen;

    public float InvokeTime;
	
	private int IceNum;
	
	public Transform TrNinja;
	
	public Transform[] TrIces;

    private float FixIceTime = 4;

    private float CurrentIceTime;

    private bool isIceRingWork;

    public void ShowIceRings(int _num)
    {
        IceNum = _num;
        // A request for 8 becomes 5 and a request for 0 becomes 1, so the ring always starts with
        // at least one blade.
        IceNum = Mathf.Clamp(IceNum, 1, 5);
        PublicHolder.Instance.GlobalData.Logger( " show ice ring with num " + _num.ToString() 
            + " adjust " + IceNum.ToString());

		ShowIceNum(IceNum);
    }

    public void ColliderWithEnemy()
    {
        IceBrust();
    }

    //通过隐藏和暴露冰刀实现冰剑的产生与胎死腹中
	private void ShowIceNum(int _num)
	{
        CurrentIceTime = FixIceTime;
		
		// With 3 blades the step is 120, which places them at 0, 120 and 240 degrees. Transforms
		// beyond the count are hidden.
		int FixAngle = 360/_num;
		
		for (int i=0;i<TrIces.Length;i++)
		{
            TrIces[i].gameObject.SetActive(i< _num);
			if(i<_num)
            {
                TrIces[i].localEulerAngles = new Vector3(0, 0, FixAngle * i);
            }
		}

        isIceRingWork = true;
	}

    void Update()
    {
        if(isIceRingWork)
        {
            CurrentIceTime -= CSNinja.adjustDeltaTime;
            CSNinja.singleNinja.AddSkillTime(DictionarySkillTime.ShuiJian, CSNinja.adjustDeltaTime);
            if (CurrentIceTime <= 0)
            {
                IceBrust();
            }
        }
    }


    void IceBrust()
    {
        // A burst that comes before the countdown ends subtracts the time left from the
        // skill-upgrade timer.
        if (CurrentIceTime > 0)
        {
            CSNinja.singleNinja.skillUpgrade.currentTime -= CurrentIceTime;
        }

        CSNinja.singleNinja.WaterBladeClearScreen();

        // Only one freeze effect and one clear-screen effect exist at a time, because the previous
        // instance is destroyed before the new one is created.
        if(TheFreezeScreen!=null)
        Destroy(TheFreezeScreen);
        
        TheFreezeScreen = (GameObject)Instantiate(ObjFreezeScreen);

        if (TheClearScreen != null)
            Destroy(TheClearScreen);

        TheClearScreen = (GameObject)Instantiate(ObjClearScreen,TrNinja.position, Quaternion.identity);
        TheClearScreen.transform.parent = Camera.main.transform;
        TheClearScreen.transform.localEulerAngles = Vector3.zero;
        TheClearScreen.transform.localPosition = new Vector3(TheClearScreen.transform.localPosition.x,
            TheClearScreen.transform.localPosition.y, 200);
        TheClearScreen.GetComponent<CSClearScreen>().TrNinja = TrNinja;
        TheClearScreen.GetComponent<CSClearScreen>().isWaterCircle = true;

        

        // Each burst restarts the countdown for the remaining blades. For example, 3 blades become
        // 2, laid out at 0 and 180 degrees.
        IceNum--;
        if (IceNum <= 0)
        {
            Destroy(gameObject);
        }
        else
        {
            ShowIceNum(IceNum);
        }
    }

    void OnDestroy()
    {
        CSNinja.singleNinja.NinjaColider.radius = 5;
        CSNinja.singleNinja.isHaveWaterBlade = false;
    }
}
