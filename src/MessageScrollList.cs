/*
 * Scroll list of MessageListCell rows bound to CSGlobalData.MsgUnit items. It adds no members to
 * its UIList base.
 */
using UnityEngine;

public class MessageScrollList : UIList<MessageListCell, CSGlobalData.MsgUnit> {

}
