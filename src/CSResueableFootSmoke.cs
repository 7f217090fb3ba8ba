/*
 * Foot smoke effect that plays its animation and, 0.5 seconds later, either destroys itself or
 * parks at y 200 in CSNinja.qSmokeFoot for reuse.
 */
using UnityEngine;

public class CSResueableFootSmoke : MonoBehaviour
{
    void Start()
    {
        PlayFootSmoke();
    }

    void Update()
    {
    }

    public void PlayFootSmoke()
    {
        transform.GetComponent<PackedSprite>().DoAnim(0);
        Invoke("CollectFootSmoke", 0.5f);
    }

    void CollectFootSmoke()
    {
        // Destroyed only when not boosting and the queue already holds more than three; otherwise
        // it is pooled.
        if (!CSNinja.singleNinja.isOnBoosting && CSNinja.qSmokeFoot.Count > 3)
        {
            Destroy(gameObject);
        }
        else
        {
            transform.localScale = Vector3.one;
            transform.position = new Vector3(transform.position.x, 200f, transform.position.z);
            CSNinja.qSmokeFoot.Enqueue(gameObject);
        }
    }
}
