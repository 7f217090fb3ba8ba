/*
 * Result panel of a title exam; ShowWithResult shows the pass or fail view and registers a
 * back-button handler. A fail returns to the menu. A pass checks the connection and waits for
 * reconnection if needed, then reports the pass to the server and applies the returned fame, title
 * and energy.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSTitleExamResult : MonoBehaviour {

	public Transform failureContainer;
	public Text failureDescription;

	public Transform successContainer;
	public Text successDescription;

	/// <summary>
	/// Guards against popping the back-button handler twice when success is confirmed more than
	/// once.
	/// </summary>
	private bool backEventRemoved;
	
	public void ShowWithResult(bool isSuccess) {
		
		if (isSuccess) {
			AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(ClickTitleExamSuccess));
			CSAudioControl.singleAudio.PlayAu_Applause();
			
			successContainer.gameObject.SetActive(true);
			successDescription.text = PublicHolder.Instance.GlobalData.Title.GetTitleExamSuccessDes();
		} else {
			AndroidBackButtonHandler.Instance.AddEvent(new AndroidBackButtonHandler.BackButtonEvent(ClickTitleExamFail));
			failureContainer.gameObject.SetActive(true);
			failureDescription.text = PublicHolder.Instance.GlobalData.Title.GetTitleExamFailDes();
		}
	}
	
	public void ClickTitleExamFail() {
		// The fail path pops the back handler unconditionally before resetting the game and
		// opening the title menu.
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		CSNinja.singleNinja.GameOverInitial();
		CSNinja.singleNinja.NinjaAtMenu();
		
		CSBtnManager.singleBtnManager.ClickOpenMenuTitle();
		
		CSNinja.singleNinja.csTutorialHint.SetToDefault();
		
		Destroy(gameObject);
	}
	
	public void ClickTitleExamSuccess() {
		if (!backEventRemoved) {
			backEventRemoved = true;
			AndroidBackButtonHandler.Instance.RemoveLastEvent();
		}

		// Without a heartbeat, the flow resumes in OnClickTitleExamSuccess when the network status
		// event fires; removing before adding keeps a single subscription.
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickTitleExamSuccess;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickTitleExamSuccess;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
			
		} else {
			OnClickTitleExamSuccess(true);
		}
		
	}
	
	void OnClickTitleExamSuccess( bool isSuccess ) {
		
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickTitleExamSuccess;
		
		// A false status ends the flow here and leaves the panel open.
		if (isSuccess) {
			PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= OnPassTutorial_TitleExam;
			PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event += OnPassTutorial_TitleExam;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.PassTutorial(PublicHolder.Instance.GlobalData.myId, 
																 (byte)PublicHolder.Instance.GlobalData.CurrentTitleExamIndex, 
																 true);
		}
	}
	
	private void OnPassTutorial_TitleExam( bool isSuccess, DataFormat.Table tab ) {
		
		PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= OnPassTutorial_TitleExam;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		CSNinja.singleNinja.GameOverInitial();
		if (isSuccess && tab != null && tab.Value.Count > 0) {
			CSNinja.singleNinja.SelectedTP.State = TutorialState.Passed;
			uint fame = 0;
			// Row 0 holds fame in column 1, the title in column 2 and energy values in columns 3
			// and 4; numbers that fail to parse become 0.
			if (!uint.TryParse(tab.Value[0][1], out fame)) {
				fame = 0;
			}
			byte currTitle = 0;
			if (!byte.TryParse(tab.Value[0][2], out currTitle)) {
				currTitle = 0;
			}
			
			// Zero fame leaves the stored fame unchanged.
			if (fame > 0) {
				PublicHolder.Instance.GlobalData.Title.Fame = fame;
			}
			PublicHolder.Instance.GlobalData.TargetTitle = currTitle;
			PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][3], tab.Value[0][4]);	
			CSNinja.singleNinja.InitTitleUp(0);
		} else {
			// A failed or empty reply sends the player back to the menu.
			CSBtnManager.singleBtnManager.ClickEndSceneToMenu();
		}
		
		
		Destroy(gameObject);
	}
	
	void OnDestroy() {
		// The shared network events must drop these handlers so they never call into a destroyed
		// panel.
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickTitleExamSuccess;
		PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= OnPassTutorial_TitleExam;
	}
}
