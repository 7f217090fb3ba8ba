/*
 * A list item that shows the question and answer of its bound AskAndAnswerUnit, relabeling only
 * when the bound object changes.
 */
using UnityEngine;

public class CSAskAndAnswer : CCListItem
{
	public SpriteText STTitle;
	public SpriteText STContent;

	protected CSSetting.AskAndAnswerUnit mLastData = null;

	public override void RefeshItemContent ()
	{
		UpdateView ();
	}

	public void UpdateView ()
	{
		CSSetting.AskAndAnswerUnit _unit = mDataHold as CSSetting.AskAndAnswerUnit;
		if (_unit == null)
		{
			return;
		}
        // This is a reference comparison, so rebinding the same unit skips relabeling.
        if (mLastData == _unit)
		{
			return;
		}
		mLastData = _unit;

		STTitle.Text = _unit.Question;
		STContent.Text = _unit.Answer;
	}
}
