/*
 * Shows a progress bar for the distance left before a background change. StartCountDown sets the
 * art and records the ninja's current distance, then tweens the panel in, and only the tween
 * callback enables counting. Update fills the bar with the ratio of distance covered to the target
 * distance. At 1 it changes the background, plays the star animation, and after 1.5 s tweens out
 * and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSChangeBGCD : MonoBehaviour {
    public uGUIPanelTweener tweener;
    public Image dragonName;
    public Image dragonBackground;

    public uGUISpriteLibrary dragonNameLibrary;
    public uGUISpriteLibrary dragonBackgroundLibrary;

    public Image progressBar;
    public Transform starAnimation;
    public float flFixDis;
    public float fDistance;
    public float flStartX;
    public float flDis;
    public bool isCountDown;
    float fCurRate;
	// Update is called once per frame
	void Update () {
        if (PublicHolder.Instance.GlobalData == null)
            return;
        // Progress only advances while the game is running and the ninja is not dying.
        if (isCountDown && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming && !CSNinja.singleNinja.isDying)
        {
            // Example: started at 1000, needing 500, now at 1250 gives 0.5.
            fCurRate = ((CSNinja.singleNinja.flDistance - flFixDis) / fDistance);
            if (fCurRate >= 1)
            {
                // Capping at 1 and clearing isCountDown makes the change fire once.
                fCurRate = 1;
                isCountDown = false;
                CSNinja.singleNinja.ChangeBG();
                starAnimation.GetComponent<Animation>().Play();
                Invoke("HideChangeBGCountDown", 1.5f);
            }
            progressBar.fillAmount = fCurRate;
        }
	}
    public void StartCountDown(float distance, int _idragon)
    {
        dragonName.sprite = dragonNameLibrary.GetSpriteByID(_idragon.ToString());
        dragonBackground.sprite = dragonBackgroundLibrary.GetSpriteByID(_idragon.ToString());
        flFixDis = CSNinja.singleNinja.flDistance;
        fDistance = distance;
        progressBar.fillAmount = 0;
        tweener.Show(.5f,0,true,false, 0f,BeginCountDown);
    }
    void BeginCountDown()
    {
        isCountDown = true;
    }
    public void HideChangeBGCountDown()
    {
        tweener.Hide(.5f, 0, true, false, 0f, DestroySelf);
    }
    void DestroySelf()
    {
        Destroy(gameObject);
    }
}
