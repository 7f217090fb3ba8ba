/*
 * Keeps an object at the main camera's origin and, when isDestroy is true, destroys it iExistTime
 * seconds after Start.
 */
using UnityEngine;

public class CSSingleAudio : MonoBehaviour {
    /// <summary>
    /// 多久后如果还有这个物体就把它销毁掉
    /// </summary>
    public int iExistTime;

    public bool isDestroy = true;

    void Start()
    {
        transform.parent = Camera.main.transform;
        transform.localPosition = Vector3.zero;
        if (isDestroy)
        {
            Destroy(gameObject, iExistTime);
        }
	}

	void Update ()
    {
	}
}
