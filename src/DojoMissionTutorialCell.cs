/*
 * Shows one novice tutorial entry and launches it when clicked. _Refresh sets the name and stores
 * the index. A NotPassed entry shows its fame and jade bonuses, the "NEW" sprite and the reward
 * container; any other state shows the "DONE" sprite and the again container. OnClick takes a mode
 * label from the school's DojoUIController and sends a Swrve named event describing the start. It
 * then selects the entry from ListOfTutorials by the stored index and presses play.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class DojoMissionTutorialCell : UICell<DojoMissionTutorialCell, CSGlobalData.TutorialProperty>
{
    public Image missionTypeImage;

    public uGUISpriteLibrary missionTypeImageLibrary;

    public Text missionNameText;

    public Text fameBonusText;

    public Text jadeBonusText;

    public GameObject rewardContainer;

    public GameObject againContainer;

    private int iTutorialIndex;

    protected override void _Refresh()
    {
        base._Refresh();

        CSGlobalData.TutorialProperty _data = Data;

        if (_data == null) return;

        missionNameText.text = _data.Name;

        iTutorialIndex = _data.Index;

        if (_data.State == TutorialState.NotPassed)
        {
            if (fameBonusText != null)
            {
                fameBonusText.text = "+" +  _data.BonusOfFame.ToString();
            }

            if (jadeBonusText != null)
            {
                jadeBonusText.text = "+" + _data.BonusOfJade.ToString();
            }

            // The sprite is swapped only if the image already has one, and a missing library entry
            // keeps the current sprite.
            if (missionTypeImage.sprite != null)
            {
                Sprite s = missionTypeImageLibrary.GetSpriteByID("NEW");
                if (s != null)
                {
                    missionTypeImage.sprite = s;
                }
            }

            if( rewardContainer != null)
            {
                rewardContainer.SetActive(true);
            }
            
			if( againContainer != null)
			{
				againContainer.SetActive(false);
			}
        }
        else
        {
            // Every state other than NotPassed, Locked included, counts as done here.
            if (missionTypeImage.sprite != null)
            {
                Sprite s = missionTypeImageLibrary.GetSpriteByID("DONE");
                if (s != null)
                {
                    missionTypeImage.sprite = s;
                }
            }

            if (rewardContainer != null)
            {
                rewardContainer.SetActive(false);
            }

			if( againContainer != null)
			{
				againContainer.SetActive(true);
			}
        }
    }

	public void OnClick()
	{
        // The bound is TutorialGameCount, while the index selects from ListOfTutorials further
        // down.
        if (iTutorialIndex < 0 || iTutorialIndex >= CSLevelData.Instance.TutorialGameCount) return;

        // These values stay empty when the school object, its controller or the data is missing,
        // and the event is still sent with them.
        string script_gameMode = string.Empty;
        string script_mapName = string.Empty;
        string script_play_type = string.Empty;  //new or replay


        if (CSBtnManager.singleBtnManager.theSchool != null)
        {
             //School
            DojoUIController sd = CSBtnManager.singleBtnManager.theSchool.GetComponent<DojoUIController>();
            if (sd != null)
            {
                bool r = sd.isShowTitleMission;
                // The label follows which tab the school shows: the title mission tab gives
                // "Daily", the tutorial tab "Novice".
                script_gameMode = r ? "Daily" : "Novice";
                AnalyticsEventVariables.isMissionDaily = sd.isShowTitleMission;
            }
        }


        CSGlobalData.TutorialProperty _data = Data;
        if (_data != null)
        {

            script_mapName = _data.Name;
            script_play_type = _data.State == TutorialState.NotPassed ? "new" : "replay";

        }
        //swrve
        var swrve_param = new Dictionary<string, string> {
                    { "event", "gameplay" },
                    {"event_type", "start_mission"  },
                    {"event_subtype",script_gameMode},
                    { "mission_name", script_mapName + string.Empty },
                    { "play_type",script_play_type }, 
                    { "player_rank",AnalyticsEventVariables.player_level + string.Empty }
                };
        // The mode is part of the event name, for example "gameplay.Mission_Start.Novice"; an
        // empty mode leaves the name ending in a dot.
        SwrveComponent.Instance.SDK.NamedEvent("gameplay.Mission_Start."+script_gameMode, swrve_param);    //Mission_Start_Flow



        // No state check is made, so finished tutorials can be replayed.
        CSNinja.singleNinja.SelectedTP = PublicHolder.Instance.GlobalData.Tutorial.ListOfTutorials[iTutorialIndex];

        // must be control-mode
        CSNinja.isTutorialNotControl = true;
        CSNinja.isFreeMove = false;

        CSNinja.iTryTutorialNum = 0;

        CSNinja.singleNinja.csBtnManager.ClickPlayBtn();
	}
}
