/*
 * Draws a bar whose fill and end marker follow curProgress/fixedProgress. The ratio shifts the
 * material's texture offset and moves TrProgress along x from fStartX by up to fDis, with an
 * optional label. With isAnim, an iTween value tween then drives UpdatePerformDisplay toward
 * newProgress. When isNeedUpAndDown is set, the renderer shows only while the bar lies between two
 * bounds, taken from the daily mission panel when one exists.
 */
using UnityEngine;

/// <summary>
/// 进度条
/// </summary>
public class CSProgress : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        if (isNeedUpAndDown && CSBtnManager.singleBtnManager.theDailyMission != null)
        {
            CSDailyMission script = CSBtnManager.singleBtnManager.theDailyMission.GetComponent<CSDailyMission>();
            TrUp = script.TrPosUp;
            TrDown = script.TrPosDown;
        }
	}
	
	// Update is called once per frame
    void Update()
    {
        if (isNeedUpAndDown && TrUp != null && TrDown != null)
		{
			// The bounds are exclusive: at exactly TrDown's or TrUp's height the bar is hidden.
			if(this.TrProgress.position.y > TrDown.position.y && this.TrProgress.position.y < this.TrUp.position.y)
			{
				this.TrProgress.GetComponent<Renderer>().enabled = true;
			}
			else
			{
				this.TrProgress.GetComponent<Renderer>().enabled = false;
			}
        }
	}

    public Transform TrProgress;
    public SpriteText STProgress;
    public float fStartX;
    public float fDis;
    public bool isShowProgress;
    public float iFixedProgress;
    float fFixedProgress;

    public bool isNeedUpAndDown;
    public Transform TrUp;
    public Transform TrDown;

    public void ShowProgress(float curProgress, float fixedProgress, bool isAnim = false, float newProgress = 0, bool isPercent = false)
    {
        // A zero total becomes 10 so the ratio never divides by zero. curProgress is clamped
        // against this value before isShowProgress may replace it with iFixedProgress. For
        // example, 3 of 10 gives an offset x of 0.7, a position of fStartX + 0.3 fDis, and the
        // label "3/10" or "30%".
        if (fixedProgress == 0)
        {
            fixedProgress = 10;
        }
        if (curProgress > fixedProgress)
        {
            curProgress = fixedProgress;
        }
        if (isShowProgress)
        {
            fixedProgress = iFixedProgress;
        }
        TrProgress.gameObject.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(1 - curProgress / fixedProgress, 0);
		TrProgress.localPosition = new Vector3(fStartX + fDis * (curProgress / fixedProgress), TrProgress.localPosition.y, TrProgress.localPosition.z);
		if (STProgress != null)
		{
			if (!isPercent)
                STProgress.Text = curProgress.ToString() + "/" + fixedProgress.ToString();
			else
                STProgress.Text = ((int)(curProgress / fixedProgress * 100)).ToString() + "%";
		}
        if (isAnim)
        {
            // fFixedProgress keeps the denominator for UpdatePerformDisplay, which iTween calls by
            // name at each step for 0.5 seconds after a 0.2 second delay.
            fFixedProgress = fixedProgress;
            iTween.ValueTo(gameObject, iTween.Hash("from", curProgress, "to", newProgress, "time", 0.5f, "delay", 0.2f, "onupdate", "UpdatePerformDisplay"));
        }
    }

    /// <summary>
    /// Animated frames always show "value/total", even when isPercent was set, and newProgress is
    /// not clamped.
    /// </summary>
    void UpdatePerformDisplay(float newScore)
    {
        TrProgress.gameObject.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(1 - newScore / fFixedProgress, 0);
		TrProgress.localPosition = new Vector3(fStartX + fDis * (newScore / fFixedProgress), TrProgress.localPosition.y, TrProgress.localPosition.z);
        if (STProgress != null)
            STProgress.Text = ((int)newScore).ToString() + "/" + fFixedProgress.ToString();
    }
}
