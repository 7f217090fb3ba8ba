/*
 * Fills a score breakdown popup. Start draws a static numeric bar of the player's fame within the
 * current rank. ShowDetailScore writes the six score parts and registers the back handler.
 * ClickCloseScoreDetail removes that handler and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSScoreDetail : MonoBehaviour
{
	[ Header( "uGUI Port Variables" ) ]
	public Text baseScore;
	public Text rankingScore;
	public Text characterScore;
	public Text weaponScore;
	public Text otherScore;
	public DynamicSpriteText totalScore;
	public ProgressBar ninjaLevelProgressBar;
	public Text ninjaLevel;
	
	[ Header( "Other Variables" ) ]
	public Vector3 vPosOnCamera;

	void Start()
	{
		ProgressBar.ProgressBarOptions opts = new ProgressBar.ProgressBarOptions();

		opts.animate = false;
		opts.style = ProgressBar.ProgressBarStyle.NUMERIC;

		ninjaLevelProgressBar.SetProgress(PublicHolder.Instance.GlobalData.Title.LevelFameLeft, PublicHolder.Instance.GlobalData.Title.FameGapBetween2Level, opts);
		ninjaLevel.text = "Rank " + (PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex);
	}

	public void ShowDetailScore(int _base, int _level, int _character, int _weapon, int _other, int _total)
	{
		// Closing removes only one handler, so one call per popup keeps the back handler stack
		// balanced.
		AndroidBackButtonHandler.Instance.AddEvent(ClickCloseScoreDetail);
		baseScore.text = _base.ToString();
		rankingScore.text = _level.ToString();
		characterScore.text = _character.ToString();
		weaponScore.text = _weapon.ToString();
		otherScore.text = _other.ToString();
		totalScore.SetText(_total.ToString());
	}


	public void ClickCloseScoreDetail()
	{
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		Destroy(gameObject);
	}
}
