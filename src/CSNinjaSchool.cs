/*
 * Shows the ninja school panel, with tabs for title missions and tutorials, attached to the
 * camera. Start switches the game mode to Tutorial and OnDestroy restores the saved mode and then
 * retries the time gift. Each activation slides the two halves in. The two hide methods slide them
 * out and then deactivate or destroy the panel.
 */
using UnityEngine;

public class CSNinjaSchool : MonoBehaviour {

	
	public Vector3 vPosOnCamera;
	
	public Transform TrSchoolLeft;
	public Transform TrSchoolRight;
	
	public CCScrollList SLTitleMission;
	public CCScrollList SLTutorial;
	
	public Transform[] BtnEnables;
	public Transform[] BtnDisables;
	public SpriteText[] STBtnStates;
	
	public CCTipsHint STNoFinishTitleMission;
	public CCTipsHint STNoFinishTutorial;
	
	public bool isShowTitleMission;
	
	private GameMode PreGameMode;
	
	
	/// <summary>
	/// Opens on the title-mission tab if any title mission exists, otherwise on the tutorial tab.
	/// </summary>
	void Start () {
		
		transform.parent = Camera.main.transform;
		transform.localPosition = vPosOnCamera;
		
		PublicHolder.Instance.GlobalData.Tutorial.InitTutorialSystem();
		
		if(PublicHolder.Instance.GlobalData.Tutorial.CheckAnyTitleMission()){
			isShowTitleMission = true;
		}
		
		// The previous game mode is saved here so OnDestroy can restore it.
		PreGameMode = PublicHolder.Instance.GlobalData.theGameMode;
		PublicHolder.Instance.GlobalData.theGameMode = GameMode.Tutorial;
	}
	
	void OnEnable(){
		// Runs on every activation, including after HideSchoolForAMoment deactivates the panel, so
		// the halves slide back in each time.
		Invoke("ShowSchool", 0.1f);
	}
	
	public void ShowSchool(){
		// Registers the back-button handler that ClickSchoolBackToMenu pops again.
		AndroidBackButtonHandler.Instance.AddEvent(ClickSchoolBackToMenu);
		
		iTween.MoveTo(TrSchoolLeft.gameObject, iTween.Hash(
			"x", 0,
			"time", 0.5f,
			"delay", 0.2f,
			"islocal", true
			));
		
		iTween.MoveTo(TrSchoolRight.gameObject, iTween.Hash(
			"x", 0,
			"time", 0.5f,
			"delay", 0.2f,
			"islocal", true
			));
		
		if(isShowTitleMission){
			ShowTitleMission();
		}
		else{
			ShowTutorial();
		}
	}
	
	
	
	/// <summary>
	/// Index 0 is the title-mission tab and 1 the tutorial tab; anything above 1 falls back to 0.
	/// The three button arrays are read in parallel, so each needs at least as many entries as
	/// BtnEnables.
	/// </summary>
	private void ShowBtns(int idx){
		if(idx > 1){
			idx = 0;
		}
		
		STNoFinishTitleMission.HintBadgeNum = PublicHolder.Instance.GlobalData.Tutorial.NotFinishTitleMissionCount();
		STNoFinishTutorial.HintBadgeNum = PublicHolder.Instance.GlobalData.Tutorial.NotFinishTutorialCount();
		
		for(int i = 0; i < BtnEnables.Length; i ++){
			BtnEnables[i].localScale = Vector3.one * (i == idx ? 1 : 0 );
			BtnDisables[i].localScale = Vector3.one * (i == idx ? 0 : 1 );
			
			if(i == idx){
				STBtnStates[i].FontColor = Color.black;
			}
			else{
				STBtnStates[i].FontColor = new Color(0.72f, 0.72f, 0.72f, 1);
			}
		}
	}
	
	private void ClickShowTitleMission(){
		ShowTitleMission();
	}
	
	private void ShowTitleMission(){
		isShowTitleMission = true;
		ShowBtns(0);
		
		SLTitleMission.gameObject.SetActive(true);
		SLTutorial.gameObject.SetActive(false);
		
		SLTitleMission.SetDataSource<CSGlobalData.TutorialProperty>(PublicHolder.Instance.GlobalData.Tutorial.ListOfTitleMission);
	}
	
	private void ShowTutorial(){
		isShowTitleMission = false;
		ShowBtns(1);
		
		SLTitleMission.gameObject.SetActive(false);
		SLTutorial.gameObject.SetActive(true);
		
		SLTutorial.SetDataSource<CSGlobalData.TutorialProperty>(PublicHolder.Instance.GlobalData.Tutorial.ListOfUnlockedTutorials);
	}
	
	
	void ClickSchoolBackToMenu(){
		// The back handler is popped only while buttons respond; the menu call runs either way.
		if(!CSBtnManager.singleBtnManager.isBtnNotWork){
			AndroidBackButtonHandler.Instance.RemoveLastEvent();
		}
		CSBtnManager.singleBtnManager.ClickSchoolBackToMenu();
	}
	
	/// <summary>
	/// Slides the halves out to x -300 and 300, then deactivates the panel when the right half
	/// finishes.
	/// </summary>
	public void HideSchoolForAMoment(){
		iTween.MoveTo(TrSchoolLeft.gameObject, iTween.Hash(
		"x", -300,
		"time", 0.5f,
		"islocal", true
		));
		
		iTween.MoveTo(TrSchoolRight.gameObject, iTween.Hash(
		"x", 300,
		"time", 0.5f,
		"islocal", true,
			"oncomplete", "DeactiveNinjaSchool",
			"oncompletetarget", this.gameObject
		));
	}
	
	private void DeactiveNinjaSchool(){
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Same slide-out, but it ends in DestroySelf, which refreshes the unfinished counts before
	/// destroying the panel.
	/// </summary>
	public void HideSchoolAndDestroy(){
		iTween.MoveTo(TrSchoolLeft.gameObject, iTween.Hash(
		"x", -300,
		"time", 0.5f,
		"islocal", true
		));
		
		iTween.MoveTo(TrSchoolRight.gameObject, iTween.Hash(
		"x", 300,
		"time", 0.5f,
		"islocal", true,
			"oncomplete", "DestroySelf",
			"oncompletetarget", this.gameObject
		));
	}
	
	private void DestroySelf(){
		CSBtnManager.singleBtnManager.RefreshNoFinishTitleMissionAndTutorial();
		
		GameObject.Destroy(gameObject);
	}
	
	void OnDestroy(){
		// Restoring the saved mode undoes the switch made in Start.
		PublicHolder.Instance.GlobalData.theGameMode = PreGameMode;
		
		CSNinja.singleNinja.ClickTimeLimitGift();
	}
}
