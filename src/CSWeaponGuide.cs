/*
 * Drives a step-numbered UI tutorial for the weapon menu. Each call to ShowNewWeaponGuideWithStep
 * sends an analytics event for some steps and returns the previous target to its saved parent,
 * position and sibling order. It then lifts the new target into targetObjectContainer and shows
 * that step's text, dialog and pointing arrow. Update starts step 0 once the wait circle is gone;
 * later steps come from outside calls, with ClickWeaponGuide only advancing from step 8 to 9.
 * PlayAnimation tweens the dialog open and schedules ShowGuideHint one second later, which reveals
 * the arrow and, from step 12 on, destroys the guide.
 */
using UnityEngine;
using System.Collections.Generic;
using com.adjust.sdk;
using UnityEngine.UI;

//新武器教程 在合成武器的时候

public class CSWeaponGuide : MonoBehaviour
{

	#region fields
	//静态变量 武器引导判定
	public static bool menuTutorialInProgress = false;

	//组控制
	public Transform targetObject;
	public RectTransform targetObjectContainer, animationContainer, dialogContainer;
	public Animation arrowAnimation;
	public Text topText, middleText, bottomText;




	//restore
	private Transform _targetObjectPreviousParent;
	/// <summary>
	/// Saved placement of the current targetObject, captured just before it is moved under
	/// targetObjectContainer and written back when the next step replaces it.
	/// </summary>
	private Vector3 _targetObjectPreviousLocalPosition = Vector3.zero;
	private int _targetObjectPreviousSiblingIndex;




	#endregion

	#region properties & variables
	/// <summary>
	/// Current tutorial step, narrowed from the int argument by a byte cast; ClickWeaponGuide and
	/// ShowGuideHint branch on it.
	/// </summary>
	public byte step;
	/// <summary>
	/// Cleared in Start and set true when step 6 is shown; nothing in this class clears it
	/// afterwards.
	/// </summary>
	public bool isMetrialChoose = false;

	private float zValue;
	private float stepWaitTime = 0.0f;  //this variable is for swerve, record how many time user take after one tutorial step show
	private bool isShowStep;
	private bool isPlayAnim;
	#endregion

	#region built-in functions
	// Use this for initialization
	void Start()
	{
		step = 0;
		// The dialog starts collapsed vertically (y scale 0); PlayAnimation resets it to this
		// before tweening it open.
		dialogContainer.localScale = new Vector3(1f, 0f, 1f);
		isShowStep = false;
		isMetrialChoose = false;
	}

	// Update is called once per frame
	void Update()
	{

		// isShowStep makes this fire once: on the first frame where the wait circle is not shown,
		// step 0 starts on the first entry of the ninja's weaponTutorialObjects.
		if (!isShowStep && !CSCallBackEvent.singleCallBack.isShowWaitCircle)
		{
			isShowStep = true;
			ShowNewWeaponGuideWithStep(CSNinja.singleNinja.weaponTutorialObjects[0], 0);
		}
	}

	void FixedUpdate()
	{
		// Accumulates fixed-step time since the last step was shown; ShowNewWeaponGuideWithStep
		// sends it as step_wait_time and then resets it, so a step shown 3.5 s after the previous
		// one reports "3.5".
		stepWaitTime += Time.fixedDeltaTime;
	}


	#endregion

	#region private functions
	//main logic

	public void ShowNewWeaponGuideWithStep(Transform _target, int _step)
	{
		//ues step to decide the text/image shown in the specific container, and move them to specific position

		step = (byte)_step;
		// Only steps 0, 1, 3, 5, 6, 7 and 8 send a step event; its name embeds the running
		// SwrveTutorialStep counter, which is then incremented, so a counter of 4 at step 3 sends
		// "gameplay.tutorial.step_4_equipWeapon" and leaves 5. Steps 2, 4, 9, 10 and 11 send
		// nothing and leave the counter alone.
		switch (step)
		{
			case 0:
				menuTutorialInProgress = true;
				Dictionary<string, string> d_0 = new Dictionary<string, string>();
				d_0.Add("event", "gameplay");
				d_0.Add("event_type", "tutorial");
				d_0.Add("event_subtype", "step_" + SwrveTutorialStep.tutorialStep + "_useSword");
				d_0.Add("step_wait_time", stepWaitTime + string.Empty);
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.tutorial.step_" + SwrveTutorialStep.tutorialStep + "_useSword", d_0);
				SwrveTutorialStep.tutorialStep++;
				break;
			case 1:
				menuTutorialInProgress = true;
				Dictionary<string, string> d_1 = new Dictionary<string, string>();
				d_1.Add("event", "gameplay");
				d_1.Add("event_type", "tutorial");
				d_1.Add("event_subtype", "step_" + SwrveTutorialStep.tutorialStep + "_changeWeapon");
				d_1.Add("step_wait_time", stepWaitTime + string.Empty);
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.tutorial.step_" + SwrveTutorialStep.tutorialStep + "_changeWeapon", d_1);
				SwrveTutorialStep.tutorialStep++;
				break;
			case 3:
				menuTutorialInProgress = true;
				Dictionary<string, string> d_3 = new Dictionary<string, string>();
				d_3.Add("event", "gameplay");
				d_3.Add("event_type", "tutorial");
				d_3.Add("event_subtype", "step_" + SwrveTutorialStep.tutorialStep + "_equipWeapon");
				d_3.Add("step_wait_time", stepWaitTime + string.Empty);
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.tutorial.step_" + SwrveTutorialStep.tutorialStep + "_equipWeapon", d_3);
				SwrveTutorialStep.tutorialStep++;
				break;
			case 5:
				menuTutorialInProgress = true;
				Dictionary<string, string> d_5 = new Dictionary<string, string>();
				d_5.Add("event", "gameplay");
				d_5.Add("event_type", "tutorial");
				d_5.Add("event_subtype", "step_" + SwrveTutorialStep.tutorialStep + "_upgradeWeapon");
				d_5.Add("step_wait_time", stepWaitTime + string.Empty);
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.tutorial.step_" + SwrveTutorialStep.tutorialStep + "_upgradeWeapon", d_5);
				SwrveTutorialStep.tutorialStep++;
				break;
			case 6:
				menuTutorialInProgress = true;
				Dictionary<string, string> d_6 = new Dictionary<string, string>();
				d_6.Add("event", "gameplay");
				d_6.Add("event_type", "tutorial");
				d_6.Add("event_subtype", "step_" + SwrveTutorialStep.tutorialStep + "_selectMaterial");
				d_6.Add("step_wait_time", stepWaitTime + string.Empty);
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.tutorial.step_" + SwrveTutorialStep.tutorialStep + "_selectMaterial", d_6);
				SwrveTutorialStep.tutorialStep++;
				break;
			case 7:
				menuTutorialInProgress = true;
				Dictionary<string, string> d_7 = new Dictionary<string, string>();
				d_7.Add("event", "gameplay");
				d_7.Add("event_type", "tutorial");
				d_7.Add("event_subtype", "step_" + SwrveTutorialStep.tutorialStep + "_upgradeSuccess");
				d_7.Add("step_wait_time", stepWaitTime + string.Empty);
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.tutorial.step_" + SwrveTutorialStep.tutorialStep + "_upgradeSuccess", d_7);
				SwrveTutorialStep.tutorialStep++;
				break;
			case 8:
				menuTutorialInProgress = true;
				Dictionary<string, string> d_8 = new Dictionary<string, string>();
				d_8.Add("event", "gameplay");
				d_8.Add("event_type", "tutorial");
				d_8.Add("event_subtype", "step_" + SwrveTutorialStep.tutorialStep + "_tryClassic");
				d_8.Add("step_wait_time", stepWaitTime + string.Empty);
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.tutorial.step_" + SwrveTutorialStep.tutorialStep + "_tryClassic", d_8);
				SwrveTutorialStep.tutorialStep++;
				break;
			// Step 12 sends no event but still advances the counter and clears the global
			// new-weapon-guide flag.
			case 12:
				menuTutorialInProgress = false;
				PublicHolder.Instance.GlobalData.isNewWeaponGuide = false;
				SwrveTutorialStep.tutorialStep++;
				break;
			case 13:
				menuTutorialInProgress = false;
				Dictionary<string, string> d_13 = new Dictionary<string, string>();
				d_13.Add("event", "gameplay");
				d_13.Add("event_type", "tutorial");
				// Step 13 sends the end event without wait time or counter, then a tracking event
				// through the Adjust SDK.
				d_13.Add("event_subtype", "end");
				SwrveComponent.Instance.SDK.NamedEvent("gameplay.tutorial.end", d_13);

				AdjustEvent Tutorial5 = new AdjustEvent("ADJUST_EVENT_TOKEN");
				Adjust.trackEvent(Tutorial5);

				PublicHolder.Instance.GlobalData.isNewWeaponGuide = false;
				break;
		}

		// Reset after reporting so the next step's wait time is measured from this call.
		stepWaitTime = 0.0f;
		CSBtnManager.singleBtnManager.DisableBtn(1.2f);

		//clear the cache
		if (targetObject != null)
		{
			targetObject.localPosition = new Vector3(targetObject.localPosition.x, targetObject.localPosition.y, 0.0f);
		}

		// Arrow rotation per step: -90 for steps 2 and 6, 0 for 3 and 4, 90 for 7 and 9, and 180
		// for every other step.
		switch (step)
		{
			case 2:
			case 6:
				animationContainer.localEulerAngles = new Vector3(0f, 0f, -90.0f);
				break;

			case 3:
			case 4:
				animationContainer.localEulerAngles = Vector3.zero;
				break;

			case 7:
			case 9:
				animationContainer.localEulerAngles = new Vector3(0f, 0f, 90.0f);
				break;

			default:
				animationContainer.localEulerAngles = new Vector3(0f, 0f, 180.0f);
				break;
		}

		// Put the previous target back where it came from before the new one is taken; without
		// this, each step would leave its target stranded under targetObjectContainer.
		if (targetObject != null)
		{
			targetObject.SetParent(_targetObjectPreviousParent);
			targetObject.localPosition = _targetObjectPreviousLocalPosition;
			targetObject.SetSiblingIndex(_targetObjectPreviousSiblingIndex);
		}

		// Record the new target's placement before reparenting it, so the restore above can undo
		// the move on the next call.
		if (_target != null)
		{
			_targetObjectPreviousParent = _target.transform.parent;
			_targetObjectPreviousLocalPosition = _target.transform.localPosition;
			_targetObjectPreviousSiblingIndex = _target.GetSiblingIndex();
			_target.SetParent(targetObjectContainer);
		}
		// Assigned before the switch below because PlayAnimation parents animationContainer to
		// targetObject; a null _target leaves nothing to restore next time.
		targetObject = _target;

		// Each case picks entries of StrWordsInWeaponGuide (one string for the middle line, two
		// for top and bottom), an arrow offset and a dialog position; steps 8 and 12 place the
		// arrow in the guide's own local space with isPlay false, so no arrow appears, and step 13
		// shows nothing new.
		switch (step)
		{
			case 0:
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[0], PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[1]);
				PlayAnimation(new Vector3(0.0f, 225.0f, 0.0f), new Vector3(123f, -39f, 0.0f), true, true);
				break;
			case 1:
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[2], string.Empty);
				PlayAnimation(new Vector3(0f, 200.0f, 0.0f), new Vector3(123f, -39f, 0.0f), true, true);
				break;
			case 2:
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[3], string.Empty);
				PlayAnimation(new Vector3(-375.0f, 0.0f, 0.0f), new Vector3(180.0f, -103.0f, 0.0f), true, true);
				break;
			case 3:
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[4], PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[5]);
				PlayAnimation(new Vector3(215.0f, -230.0f, 0.0f), new Vector3(224.0f, -111.0f, 0f), true, true);
				break;
			case 4:
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[6], string.Empty);
				PlayAnimation(new Vector3(215.0f, -230.0f, 0.0f), new Vector3(224.0f, -111.0f, 0f), true, true);
				break;
			case 5:
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[7], PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[8]);
				// Offset y works out to -50 + 260.5 = 210.5.
				PlayAnimation(new Vector3(0.0f, -50f + 260.5f, 0.0f), new Vector3(162.0f, 110.0f, 0f), true, true);
				break;
			case 6:
				isMetrialChoose = true;
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[9], PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[10]);
				// Offset y works out to -50 + -30 = -80.
				PlayAnimation(new Vector3(-260.0f, -50f + -30.0f, 0.0f), new Vector3(162.0f, 110.0f, 0f), true, true);
				break;
			case 7:
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[11], PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[12]);
				PlayAnimation(new Vector3(175.0f, 0.0f, 0.0f), new Vector3(162.0f, 110.0f, 0f), true, true);
				break;
			case 8:
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[13], PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[14]);
				PlayAnimation(new Vector3(0.0f, 0f, 0.0f), new Vector3(209f, -100f, 0f), false);
				break;
			case 9:
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[15], PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[16]);
				PlayAnimation(new Vector3(175.0f, 0.0f, 0.0f), new Vector3(162.0f, 110.0f, 0f), true, true);
				break;
			case 10:   //get money
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[17], string.Empty);
				PlayAnimation(new Vector3(0.0f, 180.0f, 0.0f), new Vector3(0f, 0f - 50f, 0f), true, true);
				break;
			case 11:   //get gem
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[18], string.Empty);
				PlayAnimation(new Vector3(94.0f, 153f + 50f, .0f), new Vector3(0f, 0f - 50f, 0f), true, true);
				break;
			case 12:   //ending
				ShowWord(PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[19], PublicHolder.Instance.WordsInNinja.StrWordsInWeaponGuide[20]);
				PlayAnimation(new Vector3(0.0f, 0f, 0.0f), new Vector3(0f, 0f, 0f), false);
				break;
			case 13:   //end
				break;
		}

		// Kept hidden until ShowGuideHint runs a second later and reactivates it according to
		// isPlayAnim.
		animationContainer.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides arrow and dialog without changing step or target; a later step call reactivates the
	/// dialog through PlayAnimation.
	/// </summary>
	public void HideGuide()
	{
		animationContainer.gameObject.SetActive(false);
		dialogContainer.gameObject.SetActive(false);
	}
	#endregion

	#region public functions
	/// <summary>
	/// Only acts while step 8 is showing, moving to step 9 pointed at the weapon system's back
	/// button; clicks at any other step are ignored.
	/// </summary>
	public void ClickWeaponGuide()
	{
		if (step != 8)
		{
			return;
		}

		ShowNewWeaponGuideWithStep(BanUIController.Instance.banWeaponSystem.TrBtnBack, 9);
	}

	/// <summary>
	/// Shows and positions the dialog, places the arrow, replays the dialog's open tween and
	/// schedules ShowGuideHint after 1 s; with isChangeParent true it needs targetObject set
	/// beforehand.
	/// </summary>
	private void PlayAnimation(Vector3 _offset, Vector3 _dialogPosition, bool isPlay, bool isChangeParent = false)
	{
		dialogContainer.gameObject.SetActive(true);
		isPlayAnim = isPlay;
		dialogContainer.localPosition = _dialogPosition;

		// Parenting to the target first makes _offset an anchored position relative to the target;
		// SetParent's default keeps the world position when moving back under this guide, so the
		// arrow stays offset from the target.
		if (isChangeParent)
		{
			animationContainer.SetParent(targetObject);
			animationContainer.anchoredPosition = _offset;
			animationContainer.SetParent(transform);
		}
		else
		{
			animationContainer.localPosition = _offset;
		}

		// Stops any running tween on the dialog, snaps it to y scale 0, holds there about 0.1 s,
		// then springs it to full height over 0.3 s after a 0.2 s delay.
		iTween.Stop(dialogContainer.gameObject);
		dialogContainer.localScale = new Vector3(1f, 0f, 1f);
		iTween.ScaleTo(dialogContainer.gameObject, iTween.Hash("y", 0, "time", .1f, "easetype", iTween.EaseType.spring));
		iTween.ScaleTo(dialogContainer.gameObject, iTween.Hash("y", 1, "time", .3f, "delay", 0.2f, "easetype", iTween.EaseType.spring));

		// Invoke by name; nothing cancels a pending call, so steps shown less than a second apart
		// each get their own ShowGuideHint.
		Invoke("ShowGuideHint", 1.0f);
	}

	private void ShowGuideHint()
	{
		// Reveals the arrow only for steps whose PlayAnimation call passed isPlay true.
		animationContainer.gameObject.SetActive(isPlayAnim);
		if (isPlayAnim)
		{
			arrowAnimation.GetComponent<Animation>().Play();
		}

		if (targetObject != null)
		{
			PublicHolder.Instance.GlobalData.Logger(" show new weapon guide with step " + step + " name is " + targetObject.name + "time  " + Time.realtimeSinceStartup, false);
		}
		else
		{
			PublicHolder.Instance.GlobalData.Logger(" current guide is null ", false);
		}

		// Steps 12 and above end the tutorial: the guide object is destroyed 2 s after the hint,
		// which is 3 s after the step was shown.
		if (step >= 12)
		{
			Destroy(this.gameObject, 2.0f);
		}
	}

	/// <summary>
	/// A null or empty second string selects the single-line layout in middleText; otherwise the
	/// two strings go to top and bottom and the middle is cleared.
	/// </summary>
	private void ShowWord(string _word1, string _word2)
	{
		if (string.IsNullOrEmpty(_word2))
		{
			topText.text = string.Empty;
			bottomText.text = string.Empty;
			middleText.text = _word1;
		}
		else
		{
			topText.text = _word1;
			bottomText.text = _word2;
			middleText.text = string.Empty;
		}
	}
	#endregion
}
