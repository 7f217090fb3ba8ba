/*
 * Once at start, sets uiCamera's viewport to the rectangle that TrLeft and TrRight span in the
 * main camera's view.
 */
using UnityEngine;

public class CSCameraViewPort : MonoBehaviour
{
    public Camera uiCamera;
    public Transform TrLeft;
    public Transform TrRight;
    void Start()
    {
        Vector3 vLeftView = Camera.main.WorldToViewportPoint(TrLeft.position);
        Vector3 vRightView = Camera.main.WorldToViewportPoint(TrRight.position);
        float x = vLeftView.x;
        float y = vLeftView.y;
        // Example: TrLeft at viewport (0.1,0.2) and TrRight at (0.9,0.8) give rect
        // (0.1,0.2,0.8,0.6); the origin always comes from TrLeft.
        float w = Mathf.Abs(vRightView.x - vLeftView.x);
        float h = Mathf.Abs(vRightView.y - vLeftView.y);
        // Each value is clamped to 0..1 on its own, so x plus w can still exceed 1.
        x = Mathf.Clamp(x, 0, 1f);
        y = Mathf.Clamp(y, 0, 1f);
        w = Mathf.Clamp(w, 0, 1f);
        h = Mathf.Clamp(h, 0, 1f);
        Debug.Log("x " + x + "  y " + y + " w  " + w + "h  " + h);
        uiCamera.rect = new Rect(x, y, w, h);
    }
}
