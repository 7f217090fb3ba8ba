/*
 * Shows a popup with the current level number and the level-unlock exam description. It registers
 * its own close method with the back-button handler on start, and is dismissed by either the later
 * or the enter button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSLevelUnlockExam : MonoBehaviour {
	public DynamicSpriteText level;
	public Text description;

	// Use this for initialization
	void Start () {
		
		AndroidBackButtonHandler.Instance.AddEvent(ClickLaterExam);
		level.SetText( PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex.ToString() );
		this.description.text = PublicHolder.Instance.GlobalData.Title.GetLevelUnlockExamDes();
	}
	
	public void ClickLaterExam()
	{
		// Pops the handler that Start pushed, so the back button no longer targets this destroyed
		// popup.
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		Destroy(this.gameObject);
	}
	
	public void ClickEnterExam()
	{
		CSBtnManager.singleBtnManager.ClickOpenMenuTitle();
		Destroy(this.gameObject);
	}
	

}
