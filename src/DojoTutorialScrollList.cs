/*
 * Declares a list that pairs DojoMissionTutorialCell cells with tutorial property data and adds
 * nothing to UIList.
 */
using UnityEngine;

public class DojoTutorialScrollList : UIList<DojoMissionTutorialCell, CSGlobalData.TutorialProperty>
{
}
