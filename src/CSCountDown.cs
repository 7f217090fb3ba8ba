/*
 * Counts down the continue pause once per real second while csNinja waits there and nothing else
 * blocks, showing iFixTime - 1. At zero it clears both flags and calls CountDownGameOver.
 * StartCountDown arms it and PauseCountDown blanks the display and clears the flags.
 */
using UnityEngine;

public class CSCountDown : MonoBehaviour
{
    public CSNinja csNinja;
    public CCNumericSprite STTime;
    public int iFixTime;
    public float fCurTime;

    private void Start()
    {
    }

    private void Update()
    {
        if (csNinja.isContinuePause
            && !csNinja.isContinueForCoin
            && !CSBtnManager.singleBtnManager.isGamePause
            && !CSCallBackEvent.singleCallBack.TrNetConnectedBoard.gameObject.activeInHierarchy
            && Time.realtimeSinceStartup > fCurTime + 1f)
        {
            CSAudioControl.singleAudio.PlayAu_ClockCick();
            iFixTime--;
            // Shows one less than the seconds left, e.g. StartCountDown(10) shows "9".
            STTime.Text = (iFixTime - 1).ToString();
            fCurTime = Time.realtimeSinceStartup;
            if (iFixTime <= 0)
            {
                csNinja.isContinuePause = false;
                csNinja.isContinueForCoin = false;
                csNinja.CountDownGameOver();
            }
        }
    }

    public void StartCountDown(int time)
    {
        iFixTime = time;
        fCurTime = Time.realtimeSinceStartup;
        STTime.Text = (iFixTime - 1).ToString();
    }

    public void PauseCountDown()
    {
        STTime.Text = string.Empty;
        csNinja.isContinuePause = false;
        csNinja.isContinueForCoin = false;
    }
}
