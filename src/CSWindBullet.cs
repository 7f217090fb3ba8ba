/*
 * Moves a wind projectile that homes in on its Target across the XY plane while the target stays
 * active. Within 50 units it turns the target into energy, destroys it and flies straight on along
 * its last heading. Once it is no longer homing, it is destroyed when it gets 300 units
 * horizontally or 200 vertically from the main camera, or when the game returns to the start
 * screen. Trigger contacts with enemy-tagged colliders also destroy enemies on the near side of
 * the TrFixTarget line.
 */
using UnityEngine;

public class CSWindBullet : MonoBehaviour
{

	public Transform Target;
	public int speed;

	public Vector3 Nor3;
	public bool isAttackingEnemy;

	public AudioSource Au_WindShot;

	// Use this for initialization
	void Start()
	{
		isAttackingEnemy = true;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 3.0f, "time", 2.0f));

		// Default heading to the right, used if the target is lost before any homing step.
		Nor3 = new Vector3(1, 0, 0);

		if (PublicHolder.Instance.GlobalData.isSoundEffect)
		{
			Instantiate(Au_WindShot);
		}
	}

	// Update is called once per frame
	void Update()
	{

		if (isAttackingEnemy)
		{
			if (Target != null && Target.gameObject.activeInHierarchy)
			{
				Vector3 TargetPosWithSameZ = new Vector3(Target.position.x, Target.position.y, 0.0f);

				// Distances ignore z, so a target at a different depth is still reached.
				if ((TargetPosWithSameZ - new Vector3(transform.position.x, transform.position.y, 0.0f)).magnitude > 50.0f)
				{
					transform.LookAt(Target.transform, Vector3.right);

					Nor3 = (new Vector3(Target.position.x, Target.position.y, 0) - new Vector3(transform.position.x, transform.position.y, 0)).normalized;

					transform.position += Nor3 * speed * CSNinja.adjustDeltaTime;
				}
				else
				{
					TouchTarget();
				}
			}
			else
			{
				isAttackingEnemy = false;
			}

		}
		else
		{
			transform.position += Nor3 * speed * CSNinja.adjustDeltaTime;
			if (Mathf.Abs(transform.position.x - Camera.main.transform.position.x) >= 300 || Mathf.Abs(transform.position.y - Camera.main.transform.position.y) >= 200 || PublicHolder.Instance.GlobalData.theGameState == GameState.Startscreen)
			{
				Destroy(gameObject);
			}
		}
	}

	void TouchTarget()
	{
		Nor3.Normalize();
		isAttackingEnemy = false;

		if (Target != null)
		{
			// The list holding the target decides the EnemyTurnToEnergy flag, true for AllEnemys
			// and false for AllSmallEnemys; a target in neither list is left alone.
			if (PublicHolder.Instance.GlobalData.AllEnemys.Contains(Target.gameObject))
			{
				CSNinja.singleNinja.EnemyTurnToEnergy(Target.position, 3, true, false);
				Target.gameObject.SendMessage("DestroySelf");
			}
			else if (PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(Target.gameObject))
			{
				CSNinja.singleNinja.EnemyTurnToEnergy(Target.position, 3, false, false);
				Target.gameObject.SendMessage("DestroySelf");
			}
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		if (collider.tag.Contains("enemy") && !collider.tag.Contains("ninja"))
		{
			// Beyond the TrFixTarget line, only enemy_Aim colliders whose isChangeParent is set
			// are destroyed, and they give no energy.
			if (collider.transform.position.x < CSNinja.singleNinja.csEnemy.TrFixTarget.position.x)
			{
				CSNinja.singleNinja.EnemyTurnToEnergy(collider.transform.position, 3, false, false);
				if (collider.gameObject.activeSelf)
					collider.gameObject.SendMessage("DestroySelf");
			}
			else
			{
				if (collider.tag.Contains("enemy_Aim"))
				{
					CSEnemy_flyBamAim eneBomAim = collider.GetComponent<CSEnemy_flyBamAim>();
					if (eneBomAim.isChangeParent)
					{
						collider.gameObject.SendMessage("DestroySelf");
					}
				}
			}
		}
	}
}
