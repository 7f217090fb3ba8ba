/*
 * Closes the first tutorial. Retry and finish both record the choice and report the pass to the
 * server, reconnecting first if the heartbeat fails. OnPassTutorial marks the selected tutorial
 * Passed and applies the returned bank, fish, key and title values unless the code is -1 or -2. It
 * then calls OnHandleClickEvent, which retries or returns to the tutorial scene. The Android back
 * button calls OnHandleClickEvent directly, without any upload.
 */
using UnityEngine;
using DataFormat;

public class CSFirstPassTutorial : MonoBehaviour {
	
	/// <summary>
	/// Defaults to false, so the back button returns to the tutorial scene.
	/// </summary>
	bool			isRetryTutorial;
	
	//回放或结束
	public void ClickRetryFirstTutorial() {
		
		isRetryTutorial = true;
		UploadTutorialPassState();
	}
	
	public void ClickFinishFirstTutorial() {
		
		isRetryTutorial = false;
		UploadTutorialPassState();
	}
	
	//上传通过状态
	void UploadTutorialPassState() {
		
		// Same reconnect pattern as elsewhere: wait for the network status event, then continue in
		// OnUploadTutorialPassState.
		if(!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
			
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnUploadTutorialPassState;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnUploadTutorialPassState;
			
			//显示等待圆圈
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
			PublicHolder.Instance.GlobalData.EnableServer(false);
			return;
		}
		OnUploadTutorialPassState(true);
	}
	
	void OnUploadTutorialPassState (bool isSuccess)
	{
		// After a failed reconnect nothing else happens; neither the upload nor OnHandleClickEvent
		// runs.
		if(!isSuccess) {
			return;
		}
		
		PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= OnPassTutorial;
		PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event += OnPassTutorial;
		
		//显示等待圆圈
		CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			
		PublicHolder.Instance.GlobalData.client.PassTutorial(PublicHolder.Instance.GlobalData.myId, 0, true);
	}
	
	void OnPassTutorial(bool isSuccess, Table tab) {
		
		
		//隐藏等待圆圈
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= OnPassTutorial;
		
		CSGlobalData.TutorialProperty tp = CSNinja.singleNinja.SelectedTP;
		// This runs before the reply is checked, so it is done for failed replies too.
		tp.State = TutorialState.Passed;
		
		if(isSuccess &&  tab != null && tab.Value.Count > 0) {
			
			int iError = 0;
			// A non-integer code counts as -2. Codes -1 and -2 skip the resets, and every other
			// code applies columns 1 to 7: title and fame, bank, fish, then the silver and gold
			// keys.
			if(!int.TryParse(tab.Value[0][0], out iError)){
				iError = -2;
			}
			
			switch(iError) {
				
			case -1:
			case -2:
				break;
				
			default:
				
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][3], true);
				PublicHolder.Instance.GlobalData.Bank.ResetFish(tab.Value[0][5]);
				
				PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Key_Silver, tab.Value[0][6]);
				PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Key_Gold, tab.Value[0][7]);
				
				//如果升级了，主角的等级也会升
				if(PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(tab.Value[0][1], tab.Value[0][2])) {
					CSNinja.singleNinja.InitLevelUp();
				}
				
				break;
			}
		}
		
		// Runs for every reply, successful or not.
		OnHandleClickEvent();
}
	
	// Use this for initialization
	void Start () {
		
		AndroidBackButtonHandler.Instance.AddEvent(OnHandleClickEvent);
	}
	
	public void OnHandleClickEvent() {
		
		if(isRetryTutorial) {
			CSNinja.singleNinja.csTutorialHint.ClickRetryTutorial();
		} else {
			CSNinja.singleNinja.csTutorialHint.BackToTutorialScene();
		}
	}
	
	void OnDestroy () {
	
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnUploadTutorialPassState;
		PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= OnPassTutorial;
	}
}
