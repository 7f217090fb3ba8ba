/*
 * Shows a short freeze overlay attached to the main camera. On start it moves its left and right
 * panels apart in proportion to the screen's aspect ratio, plays a sound if sound effects are on,
 * and destroys itself after two seconds.
 */
using UnityEngine;

public class FreezeScreen : MonoBehaviour
{
    public Transform FreezeScreenLeft;
    public Transform FreezeScreenRight;
    private Vector3 ScreenPosLeft;
    private Vector3 ScreenPosRight;

    public Vector3 vPosOnCamera;

    public AudioSource Au_FreezeScreen;

    void Start()
    {
        gameObject.transform.parent = Camera.main.transform;
        gameObject.transform.localPosition = vPosOnCamera;

        float theOnehigh = Camera.main.rect.height;

        // On a 16:9 screen, width/height × 0.5625 is 1, so with a full-height camera rect the
        // panels sit at -225 and 225. Wider screens or a shorter camera rect push them further
        // out.
        ScreenPosLeft = new Vector3((float)Screen.width / Screen.height * 0.5625f * -225 / theOnehigh, 0, 0);
        ScreenPosRight = new Vector3((float)Screen.width / Screen.height * 0.5625f * 225 / theOnehigh, 0, 0);

        FreezeScreenLeft.localPosition = ScreenPosLeft;
        FreezeScreenRight.localPosition = ScreenPosRight;


        if(PublicHolder.Instance.GlobalData.isSoundEffect)
        {
            Instantiate(Au_FreezeScreen);
        }
       
        Destroy(gameObject,2);
    }


    private void FreezeScreenEntry()
    {
        
    }

}
