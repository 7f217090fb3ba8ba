/*
 * Shows one title mission in the dojo daily list and starts it when clicked. _Refresh reads the
 * mission's Index and State, sets the type sprite, the containers, the bonus texts and the name,
 * and stores the index, isLocked and hasPassed. OnClick relies on those stored values, so the cell
 * must be refreshed before it is clicked. A click on an unlocked, unpassed mission puts the
 * matching entry of ListOfTitleMission on CSNinja in control mode and presses play.
 */
using UnityEngine;
using UnityEngine.UI;

public class DojoMissionDailyCell : UICell<DojoMissionDailyCell, CSGlobalData.TutorialProperty>
{
	public Image missionTypeImage;

	public uGUISpriteLibrary missionTypeImageLibrary;

	public Image imageBKG;

	public Text missionNameText;

    public Text fameBonusText;

    public Text jadeBonusText;

    public GameObject rewardContainer;

    public GameObject againContainer;
	
	public GameObject lockedContainer;

	/// <summary>
	/// Recomputed from State on each refresh; while true, a click shows the completed message
	/// instead of starting the mission.
	/// </summary>
	public bool hasPassed = false;

	private int iTitleMissionIndex;
	
	private bool isLocked;

	protected override void _Refresh ()
	{
		base._Refresh();

		CSGlobalData.TutorialProperty _data = Data;
		if (_data == null) return;

		iTitleMissionIndex = _data.Index;

		// The sprite is swapped only if the image already has one. The lockedContainer turned on
		// here is later set by the state branches anyway: on for Locked, off otherwise.
		if (missionTypeImage.sprite != null)
		{
			// The sprite ID is the index as text, for example index 2 looks up "2"; if no sprite
			// matches, the current one stays.
			Sprite s = missionTypeImageLibrary.GetSpriteByID( iTitleMissionIndex.ToString() + string.Empty);
			if (s != null)
			{
				missionTypeImage.sprite = s;
			}

			if( lockedContainer != null )
			{
				lockedContainer.SetActive(true);
			}
		}

		isLocked = _data.State == TutorialState.Locked;
		hasPassed = _data.State == TutorialState.Passed;

		// A locked mission gets a black background and shows neither the reward nor the again
		// container.
		if (_data.State == TutorialState.Locked)
		{
			isLocked = true;
			if( imageBKG != null )
				imageBKG.color = Color.black;
			
			if( lockedContainer != null )
			{
				lockedContainer.SetActive(true);
			}
			
			if( rewardContainer != null )
			{
				rewardContainer.SetActive(false);
			}
			
			if( againContainer != null )
			{
				againContainer.SetActive(false);
			}
		}
		else
		{
			if( imageBKG != null )
				imageBKG.color = Color.white;
			
			if( lockedContainer != null )
			{
				lockedContainer.SetActive(false);
			}
		}
		
		if( _data.State == TutorialState.NotPassed )
		{
			if( lockedContainer != null )
			{
				lockedContainer.SetActive(false);
			}

			if( rewardContainer != null )
			{
				rewardContainer.SetActive(true);
			}

            if (againContainer != null)
            {
                againContainer.SetActive(false);
            }

            // The jade bonus is fixed, while fame grows with the index: index 1 shows "+3".
            jadeBonusText.text = "+10";
		
			fameBonusText.text = "+" + (iTitleMissionIndex + 2).ToString();


            missionNameText.text = _data.Name;
		}
		else if ( _data.State == TutorialState.Passed )
		{
			if( lockedContainer != null )
			{
				lockedContainer.SetActive(false);
			}

			if( rewardContainer != null )
			{
				rewardContainer.SetActive(false);
			}

			if( againContainer != null )
			{
                againContainer.SetActive(false);
                // hasPassed is also set from the state above, so it holds whether or not
                // againContainer exists.
                hasPassed = true;
            }
        }
		
		// For Locked and Passed missions the label shows a finish description for indices 0 to 3
		// only; any other index keeps the text the label already had.
		if( _data.State != TutorialState.NotPassed )
		{

			if (_data.State != TutorialState.NotPassed)
			{
				if (iTitleMissionIndex == 0)
				{
					missionNameText.text = PublicHolder.Instance.GlobalData.Title.GetFinishTitleMissionDes(TitleName.XiaRen, _data.State);
				}
				else if (iTitleMissionIndex == 1)
				{
					missionNameText.text = PublicHolder.Instance.GlobalData.Title.GetFinishTitleMissionDes(TitleName.ZhongRen, _data.State);
				}
				else if (iTitleMissionIndex == 2)
				{
					missionNameText.text = PublicHolder.Instance.GlobalData.Title.GetFinishTitleMissionDes(TitleName.ShangRen, _data.State);
				}
				else if (iTitleMissionIndex == 3)
				{
					missionNameText.text = PublicHolder.Instance.GlobalData.Title.GetFinishTitleMissionDes(TitleName.KuangRen, _data.State);
				}
			}
		}
	}

	public void OnClick()
	{
		// The bound is TutorialGameCount, and the same index then selects from ListOfTitleMission.
		if (iTitleMissionIndex < 0 || iTitleMissionIndex >= CSLevelData.Instance.TutorialGameCount) return;

		if (isLocked)
		{
			return;
		}

		// if title status == passed, show pop up dialog
        if (hasPassed)
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord("This mission has already been completed today!", 2.0f);
            return;
        }

		// Play!
		CSNinja.singleNinja.SelectedTP = PublicHolder.Instance.GlobalData.Tutorial.ListOfTitleMission[iTitleMissionIndex];

		// must be control-mode
		CSNinja.isTutorialNotControl = true;
		CSNinja.isFreeMove = false;

		// The try counter is reset so each start from this list begins at zero.
		CSNinja.iTryTutorialNum = 0;

		CSNinja.singleNinja.csBtnManager.ClickPlayBtn();
	}
}
