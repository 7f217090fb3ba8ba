/*
 * Runs a timed wind-blade skill whose duration and firing interval Start reads from the ninja's
 * weapon. Each frame, Update adds skill time, drops finished targets and, once the interval has
 * elapsed, fires one CSWindBullet at the nearest enemy not already targeted. Candidates are active
 * enemies from the two global enemy lists whose x lies between the ninja and the TrFixTarget line.
 * The object destroys itself when its duration runs out, and it listens to EnemyHideEvent so
 * hidden enemies stop counting as targeted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSWindBlade : MonoBehaviour
{

	public GameObject ObjWindBullet;
	public float FixedTimeGap;

	/// <summary>
	/// Counts down to the next shot; starting at 0 lets the first eligible frame fire at once.
	/// </summary>
	private float CurrentTimeGap;

	private List<GameObject> CurrentEnemys;
    /// <summary>
    /// Enemies with a bullet already sent at them; they are skipped by new searches until removed
    /// here.
    /// </summary>
    private List<GameObject> EnemyInAttack;

	private float mExistTime;
	/// <summary>
	/// The backing field holds the value plus myfloatSecretor and the getter subtracts it again, so
	/// with an offset of 100, setting 5 stores 105 and reads back 5.
	/// </summary>
	private float ExistTime
	{
		get
		{
			return mExistTime - PublicHolder.Instance.GlobalData.myfloatSecretor;
		}

		set
		{
			mExistTime = value + PublicHolder.Instance.GlobalData.myfloatSecretor;
		}
	}

	public Transform[] TrBlades;
	public AudioSource Au_WindTrigger;

	// Use this for initialization
	void Start()
	{
		ExistTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();

		// The weapon's count is used as the interval between shots, in the same units as
		// adjustDeltaTime.
		FixedTimeGap = PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.count;

		CurrentEnemys = new List<GameObject>();
		EnemyInAttack = new List<GameObject>();

		// Paired with the unsubscribe in OnDestroy.
		PublicHolder.Instance.GlobalData.EnemyHideEvent += OnEnemyHide;

		SetBladeLevel(4);
		CSNinja.singleNinja.skillUpgrade.StartEmptySoulBlock(true, ExistTime);
        Invoke("PlayWindTriggerSound",0.1f);
	}

    private void PlayWindTriggerSound(){
        if(PublicHolder.Instance.GlobalData.isSoundEffect){
            Instantiate(Au_WindTrigger);
        }
    }

	/// <summary>
	/// Shows the first _bladeLevel of four blades, capped at 4; TrBlades needs at least four
	/// entries.
	/// </summary>
	public void SetBladeLevel(int _bladeLevel)
	{
		if (_bladeLevel > 4)
		{
			_bladeLevel = 4;
		}

		for (int i = 0; i < 4; i++)
		{
			TrBlades[i].gameObject.SetActive(i < _bladeLevel);
		}
	}

	// Update is called once per frame
	void Update()
	{
		CSNinja.singleNinja.AddSkillTime(DictionarySkillTime.FengMoJian, CSNinja.adjustDeltaTime);
		CurrentTimeGap -= CSNinja.adjustDeltaTime;

		// Reverse loop so RemoveAt does not skip entries.
		for(int i=EnemyInAttack.Count-1;i>=0;i--)
        {
            if(EnemyInAttack[i] == null || !EnemyInAttack[i].activeInHierarchy){
                EnemyInAttack.RemoveAt(i);
            }
        }

		// Targets are searched only on every third frame, and only after the cooldown has run out.
		if (Time.frameCount % 3 == 0 && CurrentTimeGap <= 0)
		{

			CurrentEnemys.Clear();

			if (PublicHolder.Instance.GlobalData.AllEnemys.Count > 0)
			{
				for (int i = 0; i < PublicHolder.Instance.GlobalData.AllEnemys.Count; i++)
				{

					if (PublicHolder.Instance.GlobalData.AllEnemys[i] != null && PublicHolder.Instance.GlobalData.AllEnemys[i].activeSelf)
					{
						if (PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position.x >= CSNinja.singleNinja.transform.position.x)
						{
							if (PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position.x < CSNinja.singleNinja.csEnemy.TrFixTarget.position.x && !EnemyInAttack.Contains(PublicHolder.Instance.GlobalData.AllEnemys[i]))
							{
								CurrentEnemys.Add(PublicHolder.Instance.GlobalData.AllEnemys[i]);
							}
						}
					}
				}
			}

			if (PublicHolder.Instance.GlobalData.AllSmallEnemys.Count > 0)
			{
				for (int i = 0; i < PublicHolder.Instance.GlobalData.AllSmallEnemys.Count; i++)
				{

					if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i] != null && PublicHolder.Instance.GlobalData.AllSmallEnemys[i].activeSelf)
					{
						if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position.x >= CSNinja.singleNinja.transform.position.x)
						{
							if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position.x < CSNinja.singleNinja.csEnemy.TrFixTarget.position.x && !EnemyInAttack.Contains(PublicHolder.Instance.GlobalData.AllSmallEnemys[i]))
							{
								CurrentEnemys.Add(PublicHolder.Instance.GlobalData.AllSmallEnemys[i]);
							}
						}
					}
				}
			}

			// Nearest first by straight-line distance to the ninja; the loop below fires at the
			// first still-valid candidate and stops, so at most one bullet leaves per search.
			CurrentEnemys.Sort(new CurrentEnemySortByDistance());


			for (int i = 0; i < CurrentEnemys.Count; i++)
			{

				if (CurrentEnemys[i] == null || !CurrentEnemys[i].activeInHierarchy || EnemyInAttack.Contains(CurrentEnemys[i]))
				{
					continue;
				}

				GameObject go = Instantiate(ObjWindBullet) as GameObject;
				go.transform.position = transform.position;
				go.GetComponent<CSWindBullet>().Target = CurrentEnemys[i].transform;

				EnemyInAttack.Add(CurrentEnemys[i]);

				// The cooldown restarts only when a shot is fired; a search that finds nothing
				// tries again three frames later.
				CurrentTimeGap = FixedTimeGap;
				break;
			}
		}

		ExistTime -= CSNinja.adjustDeltaTime;

		// On timeout ClearScreen runs and the object is destroyed; OnDestroy then also removes the
		// event handler.
		if (ExistTime <= 0)
		{
			DestroySelf();
		}

	}

	void OnEnemyHide(GameObject _obj)
	{
		if (EnemyInAttack != null && EnemyInAttack.Contains(_obj))
		{
			EnemyInAttack.Remove(_obj);
		}
	}

	void DestroySelf()
	{
		CSNinja.singleNinja.ClearScreen(false, false);

		Destroy(gameObject);
	}

	void OnDestroy()
	{
		PublicHolder.Instance.GlobalData.EnemyHideEvent -= OnEnemyHide;
		CSNinja.singleNinja.ClearScreen(false, false);

	}

	public class CurrentEnemySortByDistance : IComparer<GameObject>
	{
		public int Compare(GameObject _left, GameObject _right)
		{
			// Null entries compare equal to everything and are not ordered.
			if (_left == null || _right == null)
			{
				return 0;
			}

			return Mathf.Abs(Vector3.Distance(_left.transform.position, CSNinja.singleNinja.transform.position)).CompareTo(Mathf.Abs(Vector3.Distance(_right.transform.position, CSNinja.singleNinja.transform.position)));
		}
	}
}
