/*
 * Declares a list that pairs DojoMissionDailyCell cells with tutorial property data and adds
 * nothing to UIList.
 */
using UnityEngine;

public class DojoMissionScrollList : UIList<DojoMissionDailyCell, CSGlobalData.TutorialProperty>
{
}
