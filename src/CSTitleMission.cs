/*
 * List entry for one title mission. UpdateView shows the locked, unfinished or finished state from
 * the TutorialProperty in mDataHold. A tap selects that mission, sends a mission-start analytics
 * event and starts play.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSTitleMission : CCListItem {

	public UIButton Btn_startTitleMission;
	public PackedSprite PSTitleName;
	public SpriteText STTitleMissionName;
	public SpriteText STBonusOfJade;
	public Transform TrNotFinish;
	public Transform TrLocked;
	
	int iTitleMissionIndex;
	
	public override void RefeshItemContent() {
		UpdateView();
	}
	
	public void UpdateView() {
		CSGlobalData.TutorialProperty TPRecord = mDataHold as CSGlobalData.TutorialProperty;
		// Data that is not a TutorialProperty leaves the item unchanged.
		if (TPRecord == null) return;
		
		Btn_startTitleMission.SetInputDelegate(StartTitleMission);
		
		iTitleMissionIndex = TPRecord.Index;
		// The animation frame index matches the mission index.
		PSTitleName.DoAnim(iTitleMissionIndex);
		
		if (TPRecord.State == TutorialState.Locked) {
			TrLocked.localScale = Vector3.one;
			TrNotFinish.localScale = Vector3.zero;
		}
		
		if (TPRecord.State == TutorialState.NotPassed) {
			TrNotFinish.localScale = Vector3.one;
			TrLocked.localScale = Vector3.zero;
			// The bonus is the index plus 2, so mission 0 shows "+2".
			STBonusOfJade.Text = "+" + (iTitleMissionIndex + 2);//奖励显示
			STTitleMissionName.Text = TPRecord.Name;		//显示描述
		} else if (TPRecord.State == TutorialState.Passed) {
			// Passed missions hide both the lock and the unfinished marker.
			TrNotFinish.localScale = Vector3.zero;
			TrLocked.localScale = Vector3.zero;
		}
		if (TPRecord.State != TutorialState.NotPassed) {	//获取描述
			// Locked and passed missions take their text from the title matching indexes 0 to 3;
			// any other index keeps the previous text.
			switch (iTitleMissionIndex) {
				case 0:
				{
					STTitleMissionName.Text = PublicHolder.Instance.GlobalData.Title.GetFinishTitleMissionDes(TitleName.XiaRen, TPRecord.State);
					break;
				}
				case 1:
				{
					STTitleMissionName.Text = PublicHolder.Instance.GlobalData.Title.GetFinishTitleMissionDes(TitleName.ZhongRen, TPRecord.State);
					break;
				}
				case 2:
				{
					STTitleMissionName.Text = PublicHolder.Instance.GlobalData.Title.GetFinishTitleMissionDes(TitleName.ShangRen, TPRecord.State);
					break;
				}
				case 3:
				{
					STTitleMissionName.Text = PublicHolder.Instance.GlobalData.Title.GetFinishTitleMissionDes(TitleName.KuangRen, TPRecord.State);
					break;
				}
			}
		}
	}
	
	void StartTitleMission( ref POINTER_INFO ptr ) {
		
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			// Taps outside the tutorial game range are ignored, and other pointer events do
			// nothing.
			if (iTitleMissionIndex < 0 || iTitleMissionIndex >= CSLevelData.Instance.TutorialGameCount) return;
			CSNinja.singleNinja.SelectedTP = PublicHolder.Instance.GlobalData.Tutorial.ListOfTitleMission[iTitleMissionIndex];
			
			/* swrve事件交互埋点 -------次数 */
			CSNinja.isTutorialNotControl = true;
			// The movement flags and the try counter are reset on every mission start.
			CSNinja.isFreeMove = false;
				CSNinja.iTryTutorialNum = 0;
				string startStatus = string.Empty;
				string missionName = string.Empty;
				string playType = string.Empty;
				// startStatus is "daily" when the school shows title missions, "novice" otherwise,
				// and empty with no school; it also ends the event name.
				if(CSBtnManager.singleBtnManager.theSchool != null){
					CSNinjaSchool school = CSBtnManager.singleBtnManager.theSchool.GetComponent<CSNinjaSchool>();
					if(school != null){
						//新手任务 or 日常任务
						startStatus = (school.isShowTitleMission)?"daily":"novice";
						AnalyticsEventVariables.isMissionDaily = school.isShowTitleMission;
					}
				}
				
				CSGlobalData.TutorialProperty propertyItem = CSNinja.singleNinja.SelectedTP;

				if(propertyItem != null) {
					missionName = propertyItem.Name;
					// NotPassed counts as a new play, and any other state as a replay.
					playType = (propertyItem.State == TutorialState.NotPassed)?"new":"replay";
				}
				
				
				Dictionary<string,string> payload = new Dictionary<string, string> () {
				{ "event","gameplay"},{"event_type","start_mission"},{"event_subtype", startStatus},
					{"mission_name", missionName + ""},{"play_type", playType}, {"player_rank", AnalyticsEventVariables.player_level + ""}
				};
				
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.mission_start." + startStatus, payload);
			
			// SelectedTP and the flags above are set before play starts.
			CSNinja.singleNinja.csBtnManager.ClickPlayBtn();
		}
	}
}
