/*
 * Draws a wire sphere of radius 5 at the object's position in the editor's scene view.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour {

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, 5f);
    }
}
