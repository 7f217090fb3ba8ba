using UnityEngine;
using UnityEngine.UI;

public class CSRunningProgress : MonoBehaviour {
	public RectTransform positionImage;
	public RectTransform progressBarFG;
	public ProgressBar progressBar;
	public Text  label;
	
	private float fFixedProgress;
	
	void Update () 
	{
		// Zero means no target was set; updating every tenth frame keeps the cost down.
		if(fFixedProgress != 0 && Time.frameCount % 10 == 0)
		{
			// Fraction of the target run, e.g. 250 of 1000 gives 0.25, clamped to 0–1.
			float p = CSNinja.singleNinja.flDistance/fFixedProgress;
			p = Mathf.Clamp(p, 0, 1);
			
			progressBar.SetProgress((int)CSNinja.singleNinja.flDistance, fFixedProgress);
			
		// The -0.5 makes it start at the left side of the bar; width * progress gives an offset into the bar
			positionImage.anchoredPosition = new Vector2(progressBarFG.anchoredPosition.x - progressBarFG.GetWidth() * 0.5f + progressBarFG.GetWidth() * p,
			                                             positionImage.anchoredPosition.y);
		}
	}
	
	public void ShowRunningProgress(string _des, float fixProgress)
	{
		label.text = _des;
		fFixedProgress = fixProgress;
		// Targets of 10 or less are treated as not worth tracking and the bar removes itself after
		// a second.
		if(fixProgress <= 10f)
		{
			Destroy(gameObject, 1.0f);
		}
	}
}
