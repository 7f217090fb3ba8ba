/*
 * Fills a rank panel from the shared title data: the title graphic, a progress bar of fame left
 * against the gap between two levels, a rank label and a percentage. It refreshes on every enable
 * and whenever the title level changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSMenuTitleLevel : MonoBehaviour
{
	public CSTitleControl titleControl;
	public ProgressBar progressBar;
	public Text progressText;
	public Text percentText;

	void OnEnable()
	{
		TitleLevelChange();
	}

	void Start()
	{
		// Subscribed once in Start and removed in OnDestroy, so later rank changes also refresh this
		// panel.
		PublicHolder.Instance.GlobalData.OnTitleLevelChange += TitleLevelChange;
	}

	void OnDestroy()
	{
		PublicHolder.Instance.GlobalData.OnTitleLevelChange -= TitleLevelChange;
	}

	void TitleLevelChange()
	{
		titleControl.ShowTitle(PublicHolder.Instance.GlobalData.Title.Title, PublicHolder.Instance.GlobalData.bSpecialTitle, true);
		
		progressBar.SetProgress(PublicHolder.Instance.GlobalData.Title.LevelFameLeft,
		                                PublicHolder.Instance.GlobalData.Title.FameGapBetween2Level, null);
		
		progressText.text = "Rank " + PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex;
		// For 30 fame left of a 120 gap this shows 25%, with n0 dropping decimals.
		percentText.text = ((PublicHolder.Instance.GlobalData.Title.LevelFameLeft * 100) / PublicHolder.Instance.GlobalData.Title.FameGapBetween2Level).ToString("n0") + "%";

	}
}
