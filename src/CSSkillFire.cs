/*
 * Represents one fire unit of a CSSkillFireBuff. Each frame it counts down a cooldown using
 * CSNinja.adjustDeltaTime. FindTarget picks the nearest active enemy within 300 units that the
 * parent skill is not already attacking. On a hit it spawns a fireball from the parent's prefab,
 * records the target in the parent's SubFireballAndTarget and EnemeyInAttack, then deactivates
 * itself and marks itself dead. ParentSkill must be set before FindTarget runs, because the search
 * reads the parent's list.
 */
using System;
using System.Linq;
using UnityEngine;

public class CSSkillFire : MonoBehaviour 
{
    protected CSSkillFireBuff mParentSkill;
    public Transform TrNinja;

	// Use this for initialization
	void Start () 
    {
        // The dead timer starts at CDTime. This class only resets it to 0 in FindTarget and never
        // advances it.
        mTimeSinceMarkAsDead = CDTime;
    }
    [SerializeField] public float CDTime = 1.0f;
    [SerializeField] public float TimeToDestroy = 1.0f;
    protected bool mMarkAsDead;
    protected GameObject mDismissFireObj;
    protected float mTimeSinceMarkAsDead;
    protected float mTimeSinceCD;
    
	void Update () 
    {
        // The cooldown keeps falling below zero, and IsInCD only tests for a positive value. For
        // example, SetCD with CDTime 1.0 keeps IsInCD true for about one second of adjusted time.
        float deltaTime = CSNinja.adjustDeltaTime;
        mTimeSinceCD -= deltaTime;
    }
    /// <summary>
    /// Looks for enemies within 300 units that no other fireball already targets. Only the enemy that
    /// is finally chosen as the nearest is added to EnemeyInAttack.
    /// </summary>
    public bool FindTarget()
    {
        float fMinDistance = float.MaxValue;
        GameObject NearestObject = null;

        foreach (var obj in PublicHolder.Instance.GlobalData.AllSmallEnemys)
        {
            if (obj == null)
                continue;


            float distance = Vector3.Distance(transform.position, obj.transform.position);
            
            if ((distance <= 300) 
                && distance < fMinDistance
                && obj.activeInHierarchy
                && !mParentSkill.EnemeyInAttack.Contains(obj)
                )
            {
                NearestObject = obj;
                fMinDistance = distance;
            }
        }

        // For NinjaName.Sigui the larger enemies join the search. fMinDistance carries over from
        // the first loop, so a small enemy at 250 loses to a large one at 200.
        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Sigui)
        {
            foreach (var obj in PublicHolder.Instance.GlobalData.AllEnemys)
            {
                if (obj == null)
                    continue;

                float distance = Vector3.Distance(transform.position, obj.transform.position);
                if ((distance <= 300) && distance < fMinDistance
                    && obj.activeInHierarchy
                    && !mParentSkill.EnemeyInAttack.Contains(obj))
                {

                    NearestObject = obj;
                    fMinDistance = distance;
                }
            }
        }
        if (NearestObject)
        {
            var ball = (GameObject)GameObject.Instantiate(mParentSkill.FireBallPrefab);

            CSAudioControl.singleAudio.PlayFireInit();
            CSSkillFireBall fireball_scprit = ball.GetComponent<CSSkillFireBall>();
            // Without an explicit TrNinja, the fireball uses the player's ninja transform.
            if (TrNinja == null)
            {
                fireball_scprit.TrNinja = CSNinja.singleNinja.transform;
            }
            else
            {
                fireball_scprit.TrNinja = TrNinja;
            }
            fireball_scprit.AttackTarget = NearestObject;
            
            fireball_scprit.ParentSkill = mParentSkill;
            ball.transform.position = transform.position;
            // Recording the target here stops later FindTarget calls from choosing the same enemy.
            mParentSkill.SubFireballAndTarget[NearestObject] = fireball_scprit;
            mParentSkill.EnemeyInAttack.Add(NearestObject);

            gameObject.SetActive(false);
            
            mMarkAsDead = true;
            mTimeSinceMarkAsDead = 0.0f;
            return true;
        }

        return false;
    }
    public void SetCD()
    {
        mTimeSinceCD = CDTime;
    }

    public float TimeSinceMarkAsDead 
    { 
        get { return mTimeSinceMarkAsDead; } set { mTimeSinceMarkAsDead = value; } 
    }
    public bool MarkAsDead { get { return mMarkAsDead; } set { mMarkAsDead = value; } }
    /// <summary>
    /// mTimeSinceCD starts at 0, so a fresh unit is not in cooldown until SetCD is called.
    /// </summary>
    public bool IsInCD { get { return mTimeSinceCD > 0; } }
    public CSSkillFireBuff ParentSkill
    {
        set { mParentSkill = value; }
        get { return mParentSkill; }
    }

    public GameObject DismissFireObj { get { return mDismissFireObj; } set { mDismissFireObj = value; } }
}
