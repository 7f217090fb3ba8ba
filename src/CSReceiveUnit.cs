/*
 * Has no behaviour; Start and Update are both empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSReceiveUnit : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
