/*
 * Moves a projectile that homes on Target in the x-y plane at speed units per adjusted second.
 * Within 50 units of the target it turns the target into energy and sends it DestroySelf. If the
 * target is lost or hit, the projectile stops homing and flies on along Nor3 until it is 300 units
 * across or 200 units up or down from the main camera, or until the game returns to the menu.
 * Trigger hits on enemy-tagged colliders left of the fixed target also destroy those enemies.
 */
using UnityEngine;

public class CSCakeBullet : MonoBehaviour {
    public Transform Target;
    public int speed;
    public Vector3 Nor3;
    public bool isAttackingEnemy;

    public AudioSource Au_WindShot;

    void Start()
    {
        isAttackingEnemy = true;
        // Default heading is +x, used if the target is gone before the first homing step.
        Nor3 = new Vector3(1f, 0f, 0f);
        if(PublicHolder.Instance.GlobalData.isSoundEffect)
            Instantiate(Au_WindShot);
    }

	// Update is called once per frame
    void Update()
    {
        if (isAttackingEnemy)
        {
            if (Target != null && Target.gameObject.activeInHierarchy)
            {
                Vector3 vT = Target.position;
                // z is dropped so the hit distance is measured in the x-y plane only.
                Vector3 tarPos = new Vector3(vT.x, Target.position.y, 0);
                if ((tarPos - new Vector3(transform.position.x, transform.position.y, 0)).magnitude > 50f)
                {
                    transform.LookAt(Target.transform, Vector3.right);
                    // After facing the target, the z rotation is zeroed so the sprite does not
                    // roll.
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
                    // Heading is recomputed each frame; e.g. a target 100 units straight right
                    // gives (1,0,0), and at speed 200 the bullet moves 200 × adjusted delta that
                    // frame.
                    Nor3 = (new Vector3(Target.position.x, Target.position.y, 0) - new Vector3(transform.position.x, transform.position.y, 0)).normalized;
                    transform.position += Nor3 * speed * CSNinja.adjustDeltaTime;
                }
                else
                {
                    // Coming within 50 units counts as a hit, so the bullet never has to reach the
                    // exact target point.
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
            if (Mathf.Abs(transform.position.x - Camera.main.transform.position.x) >= 300f
                || Mathf.Abs(transform.position.y - Camera.main.transform.position.y) >= 200f
                || PublicHolder.Instance.GlobalData.theGameState == GameState.Menu)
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
            // The last argument is true for enemies in the main list and false for small enemies;
            // a target in neither list is left untouched.
            if (PublicHolder.Instance.GlobalData.AllEnemys.Contains(Target.gameObject))
            {
                CSNinja.singleNinja.EnemyTurnToEnergy(Target.position, (int)HitType.chispio_range, true);
                Target.gameObject.SendMessage("DestroySelf");
            }
            else if (PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(Target.gameObject))
            {
                CSNinja.singleNinja.EnemyTurnToEnergy(Target.position, (int)HitType.chispio_range, false);
                Target.gameObject.SendMessage("DestroySelf");
            }

        }
    }
    void OnTriggerEnter(Collider collider)
    {
        // A tag must contain "enemy" and must not contain "ninja".
        if (collider.tag.Contains("enemy") && !collider.tag.Contains("ninja"))
        {
            // Left of the fixed target, any enemy dies; at or past it, only enemy_Aim objects with
            // isChangeParent set are destroyed.
            if (collider.transform.position.x < CSNinja.singleNinja.csEnemy.TrFixTarget.position.x)
            {
                CSNinja.singleNinja.EnemyTurnToEnergy(collider.transform.position, (int)HitType.chispio_range, false);
                if (collider.gameObject.activeSelf)
                    collider.gameObject.SendMessage("DestroySelf");
            }
            else if (collider.tag.Contains("enemy_Aim"))
            {
                CSEnemy_flyBamAim _aim = collider.GetComponent<CSEnemy_flyBamAim>();
                if (_aim.isChangeParent)
                    collider.gameObject.SendMessage("DestroySelf");
            }
        }
    }
}
