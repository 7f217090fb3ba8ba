/*
 * Runs a timed protection shield around the ninja. Start draws a short-lived line from V3StartPos
 * to V3EndPos, then spawns light and shield effects as children after 0.05 and 0.3 seconds.
 * InitProShield sets the skill and duration and must be called before the first Update. Each frame
 * the shield credits skill time and keeps the ninja collider radius at least 100; when time runs
 * out it sets the radius to 5, calls ClearScreen and destroys itself along with its child effects.
 */
using UnityEngine;

public class CSProShield : MonoBehaviour {
	// Use this for initialization
	void Start () {
        this.InstantiateLine();
        // Invoke finds these methods by their string names, so renaming them silently stops the
        // effects from spawning.
        this.Invoke("InstantiateLight", 0.05f);
        this.Invoke("InstantiateShield", 0.3f);
	}
	
    public GameObject ObjThuLine;
    GameObject theThuLine;
    public GameObject ObjThuLight;
    GameObject theThuLight;
    public GameObject ObjThuShield;
    GameObject theThuShield;
    public Vector3 V3StartPos, V3EndPos;
    DictionarySkillTime SkillType;
    float mHaveProtectTime;
    /// <summary>
    /// The field holds the value minus myfloatSecretor and the getter adds it back, so every read
    /// and write must go through this property.
    /// </summary>
    float flHaveProtectTime
    {
        get { return mHaveProtectTime + PublicHolder.Instance.GlobalData.myfloatSecretor; }
        set { mHaveProtectTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
    }
    public void InitProShield(DictionarySkillTime _skill, float _time)
    {
        this.SkillType = _skill;
        this.flHaveProtectTime = _time;
    }
	
	// Update is called once per frame
	void Update () {
        CSNinja.singleNinja.AddSkillTime(SkillType, CSNinja.adjustDeltaTime);
        // With a duration of 3 and adjustDeltaTime of 0.02, the shield lasts 150 frames.
        this.flHaveProtectTime -= CSNinja.adjustDeltaTime;
        if (CSNinja.singleNinja.NinjaColider.radius < 100)
        {
            CSNinja.singleNinja.NinjaColider.radius = 100;
        }
        if (this.flHaveProtectTime <= 0)
        {
            CSNinja.singleNinja.NinjaColider.radius = 5;
            CSNinja.singleNinja.ClearScreen(false, false);
            Destroy(gameObject);
        }
	}

    void InstantiateLine()
    {
        theThuLine = (GameObject)Instantiate(ObjThuLine, transform.position, Quaternion.identity);
        theThuLine.GetComponent<LineRenderer>().SetPosition(0, V3StartPos);
        theThuLine.GetComponent<LineRenderer>().SetPosition(1, V3EndPos);
        // The line is removed 0.2 seconds after it is created.
        Destroy(theThuLine, 0.2f);
    }

    void InstantiateLight()
    {
        theThuLight = (GameObject)Instantiate(ObjThuLight, transform.position, Quaternion.identity);
        theThuLight.transform.parent = transform;
    }

    void InstantiateShield()
    {
        theThuShield = (GameObject)Instantiate(ObjThuShield, transform.position, Quaternion.identity);
        theThuShield.transform.parent = transform;
    }
}
