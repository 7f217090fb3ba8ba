/*
 * Runs a timed blade skill that fires homing bullets at enemies one at a time. Every third frame,
 * once its cooldown has run out, it collects active enemies between the ninja's x and the fixed
 * target's x, sorts them nearest first, and launches one CSCakeBullet at the nearest enemy that
 * has not been targeted yet. EnemyInAttack stops an enemy being targeted twice. Dead or inactive
 * entries are pruned from it each frame, and EnemyHideEvent removes hidden ones. When ExistTime
 * reaches zero the object clears the screen and destroys itself, and OnDestroy removes the event
 * handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSCakeBlade : MonoBehaviour {
    public GameObject ObjCakeBullet;
    public float FixedTimeGap;
    /// <summary>
    /// Starts at 0, so the first search that finds a candidate fires at once.
    /// </summary>
    private float CurrentTimeGap;

    /// <summary>
    /// Rebuilt from scratch on each search and used only within that search.
    /// </summary>
    List<GameObject> CurrentEnemys;
    /// <summary>
    /// Enemies that already have a bullet aimed at them; they are skipped until removed.
    /// </summary>
    List<GameObject> EnemyInAttack;
    private float mExistTime;
    /// <summary>
    /// Orders enemies by distance to the ninja, nearest first; a null on either side compares as
    /// equal.
    /// </summary>
    public class CurrentEnemySortByDistance : IComparer<GameObject>
    {
        public int Compare(GameObject _left, GameObject _right)
        {
            if (_left == null || _right == null)
                return 0;
            return Mathf.Abs(Vector3.Distance(_left.transform.position, CSNinja.singleNinja.transform.position)).CompareTo(Mathf.Abs(Vector3.Distance(_right.transform.position, CSNinja.singleNinja.transform.position)));
        }
    }
    public Transform[] TrBlades;
    public AudioSource Au_WindTrigger;
    /// <summary>
    /// The stored field carries the global offset, and the getter subtracts it again, so reads
    /// return the value last set.
    /// </summary>
    float ExistTime
    {
        get { return mExistTime - PublicHolder.Instance.GlobalData.myfloatSecretor; }
        set { mExistTime = value + PublicHolder.Instance.GlobalData.myfloatSecretor; }
    }
    void Start()
    {
        ExistTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
        // Replaces any inspector value with the weapon's count, which becomes the seconds between
        // shots.
        FixedTimeGap = PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.count;
        CurrentEnemys = new List<GameObject>();
        EnemyInAttack = new List<GameObject>();
        // Paired with the removal in OnDestroy; without that removal the global event would keep
        // calling into a destroyed component.
        PublicHolder.Instance.GlobalData.EnemyHideEvent += new CSGlobalData.EnemyHide(OnEnemyHide);
        SetBladeLevel(4);
        CSNinja.singleNinja.skillUpgrade.StartEmptySoulBlock(true, ExistTime);
        Invoke("PlayWindTriggerSound", 0.1f);
    }
    void PlayWindTriggerSound()
    {
        if(PublicHolder.Instance.GlobalData.isSoundEffect)
            Instantiate(Au_WindTrigger);
    }
    /// <summary>
    /// Level is capped at 4 and blades with index below the level are shown, e.g. level 2 shows
    /// blades 0 and 1; TrBlades must hold at least four entries.
    /// </summary>
    public void SetBladeLevel(int _bladeLevel)
    {
        if (_bladeLevel > 4)
            _bladeLevel = 4;
        for (int i = 0; i < 4; i++)
        {
            TrBlades[i].gameObject.SetActive(i < _bladeLevel);
        }
    }

	// Update is called once per frame
    void Update()
    {
        // Adds this frame's adjusted time to the skill's running total.
        CSNinja.singleNinja.AddSkillTime(DictionarySkillTime.FengMoJian, CSNinja.adjustDeltaTime);
        CurrentTimeGap -= CSNinja.adjustDeltaTime;
        //删除包含null对象的list
        for (int i = EnemyInAttack.Count - 1; i >= 0; i--)
        {
            // Walking backwards lets RemoveAt drop entries without skipping the element that
            // shifts into the freed slot.
            if (EnemyInAttack[i] == null || !EnemyInAttack[i].activeInHierarchy)
            {
                EnemyInAttack.RemoveAt(i);
                continue;
            }
        }
        // The search runs only on frames whose number is divisible by 3, so a shot can come up to
        // two frames after the cooldown ends.
        if (Time.frameCount % 3 == 0)
        {
            if (CurrentTimeGap <= 0)
            {
                CurrentEnemys.Clear();
                //如果附近有敌人，，那么就插入
                if (PublicHolder.Instance.GlobalData.AllEnemys.Count > 0)
                {
                    for (int i = 0; i < PublicHolder.Instance.GlobalData.AllEnemys.Count; i++)
                    {
                        if (PublicHolder.Instance.GlobalData.AllEnemys[i] != null && PublicHolder.Instance.GlobalData.AllEnemys[i].activeSelf)
                        {
                            // Only enemies at or to the right of the ninja, and strictly left of
                            // the fixed target, qualify.
                            if (PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position.x >= CSNinja.singleNinja.transform.position.x)
                                if (PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position.x < CSNinja.singleNinja.csEnemy.TrFixTarget.position.x)
                                    if (!EnemyInAttack.Contains(PublicHolder.Instance.GlobalData.AllEnemys[i]))
                                        CurrentEnemys.Add(PublicHolder.Instance.GlobalData.AllEnemys[i]);
                        }
                    }
                }
                // Small enemies pass the same x window and not-yet-targeted checks as normal
                // enemies.
                if (PublicHolder.Instance.GlobalData.AllSmallEnemys.Count > 0)
                {
                    for (int i = 0; i < PublicHolder.Instance.GlobalData.AllSmallEnemys.Count; i++)
                    {
                        if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i] != null && PublicHolder.Instance.GlobalData.AllSmallEnemys[i].activeSelf)
                        {
                            if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position.x >= CSNinja.singleNinja.transform.position.x)
                                if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position.x < CSNinja.singleNinja.csEnemy.TrFixTarget.position.x)
                                    if (!EnemyInAttack.Contains(PublicHolder.Instance.GlobalData.AllSmallEnemys[i]))
                                        CurrentEnemys.Add(PublicHolder.Instance.GlobalData.AllSmallEnemys[i]); ;
                        }
                    }
                }
                // After sorting, the loop fires at the first valid enemy and breaks, so each
                // search launches at most one bullet; if none qualifies the gap stays at or below
                // zero and the search repeats.
                CurrentEnemys.Sort(new CurrentEnemySortByDistance());
                for (int i = 0; i < CurrentEnemys.Count; i++)
                {
                    if (CurrentEnemys[i] == null || !CurrentEnemys[i].activeInHierarchy || EnemyInAttack.Contains(CurrentEnemys[i]))
                        continue;
                    GameObject newBlade = (GameObject)Instantiate(ObjCakeBullet);
                    newBlade.transform.position = transform.position;
                    newBlade.GetComponent<CSCakeBullet>().Target = CurrentEnemys[i].transform;
                    EnemyInAttack.Add(CurrentEnemys[i]);
                    // Example: with a weapon count of 0.5, the next shot waits about half a second
                    // of adjusted time.
                    CurrentTimeGap = FixedTimeGap;
                    break;
                }
            }
        }
        // Lifetime is counted down in the same adjusted time as the cooldown.
        ExistTime -= CSNinja.adjustDeltaTime;
        if (ExistTime <= 0)
        {
            DestroySelf();
        }
    }
    /// <summary>
    /// Frees a hidden enemy from EnemyInAttack, so it can be targeted again if it comes back.
    /// </summary>
    void OnEnemyHide(GameObject _obj)
    {
        if (EnemyInAttack != null && EnemyInAttack.Contains(_obj))
            EnemyInAttack.Remove(_obj);
    }
    void DestroySelf()
    {
        CSNinja.singleNinja.ClearScreen(false);
        Destroy(gameObject);
    }
    void OnDestroy()
    {
        // Removing a new delegate instance works because C# delegate equality compares target and
        // method.
        PublicHolder.Instance.GlobalData.EnemyHideEvent -= new CSGlobalData.EnemyHide(OnEnemyHide);
        CSNinja.singleNinja.ClearScreen(false);
    }
}
