/*
 * Trigger handler for enemies entering the shield. A collider tagged enemy but not ninja becomes
 * green energy and is destroyed if it lies left of the enemy's fixed target. An enemy_Aim collider
 * further right is destroyed only once it has changed parent.
 */
using UnityEngine;

public class IceShield : MonoBehaviour
{

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Contains("enemy"))
        {
            if (!collider.tag.Contains("ninja"))
            {


                Vector3 fTarget_pos = collider.transform.position;

                if (fTarget_pos.x < CSNinja.singleNinja.csEnemy.TrFixTarget.position.x)
                {
                    CSNinja.singleNinja.EnemyTurnToEnergy(collider.transform.position, (int)VisualBlockType.E_BLOCK_GREEN, false, false);
                    // Only an active object is sent the DestroySelf message.
                    if (collider.gameObject.activeSelf)
                    {
                        collider.gameObject.SendMessage("DestroySelf");
                    }

                }
                else if (collider.tag.Contains("enemy_Aim"))
                {
                    CSEnemy_flyBamAim flyAim = collider.GetComponent<CSEnemy_flyBamAim>();
                    if (flyAim.isChangeParent == true)
                    {
                        collider.gameObject.SendMessage("DestroySelf");
                    }

                }
            }
        }
    }
}
