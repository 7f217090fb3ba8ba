/*
 * Attaches a confirm panel to the main camera at vPosOnCamera on Start, and shows the sender name
 * of a system message picked by index.
 */
using System;

using UnityEngine;

public class CSAddFriendConfirm : MonoBehaviour
{
	public Vector3 vPosOnCamera;

	public SpriteText STAddFriend;

	void Start ()
	{
		this.transform.parent = Camera.main.transform;
		this.transform.localPosition = vPosOnCamera;
	}

	public void ShowAddFriendConfirm (int _idx)
	{
		// An out-of-range index falls back to the first message.
		if (_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem.Count)
		{
			_idx = 0;
		}
		CSGlobalData.MsgUnit _unit = PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem [_idx];

		string _name = _unit.SenderName;
		STAddFriend.Text = _name;

	}
}
