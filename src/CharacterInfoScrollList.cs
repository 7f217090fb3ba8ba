/*
 * Declares a list that pairs CharacterInfoCell cells with friend detail data and adds nothing to
 * UIList.
 */
using UnityEngine;

public class CharacterInfoScrollList : UIList<CharacterInfoCell, CSGlobalData.FriendDetail>
{

}
