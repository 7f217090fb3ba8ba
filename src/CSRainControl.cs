/*
 * Spawns rain drops at a fixed interval. Each spawn takes a pooled drop from the shared global
 * queue before creating a new one, and all pooled drops are destroyed when this spawner goes away.
 */
using UnityEngine;
public class CSRainControl : MonoBehaviour
{
    public GameObject ObjRainDrop;
    public GameObject ObjRainCircle;

    public Transform Trup;
    public Transform TrDown;
    public float time;

    void Start()
    {
        // The first drop comes at once, then one every `time` seconds.
        InvokeRepeating("InitRainDrops", 0, time);
    }

    void InitRainDrops()
    {
        GameObject obj = null;
        if (PublicHolder.Instance.GlobalData.qRainDrop.Count <= 0)
        {
            obj = (GameObject)Instantiate(ObjRainDrop);
            obj.GetComponent<CSRainDrop>().SetUpAndDown(Trup, TrDown, transform);
        }
        else
        {
            obj = PublicHolder.Instance.GlobalData.qRainDrop.Dequeue();

            // A null pooled entry is dropped, and the spawn retries with the next entry or a new
            // instance.
            if (obj == null)
            {
                InitRainDrops();
                return;
            }

            obj.gameObject.SetActive(true);
            obj.GetComponent<CSRainDrop>().SetUpAndDown(Trup, TrDown, transform);
        }
    }

    void OnDestroy()
    {
        GameObject obj = null;
        // The shared pool is drained so no inactive drops outlive the spawner.
        while (PublicHolder.Instance.GlobalData.qRainDrop.Count > 0)
        {
            obj = PublicHolder.Instance.GlobalData.qRainDrop.Dequeue();
            if (obj != null)
            {
                Destroy(obj);
            }
        }
    }
}
