/*
 * Prepares the skill name sprites in TrSkillName and plays their animations.
 */
using UnityEngine;

public class CSSkillNameControl : MonoBehaviour {

	/// <summary>
	/// 技能名字的贴图控件
	/// </summary>
	public Transform[] TrSkillName;

	/// <summary>
	/// 初始化技能文字位置  ///
	/// </summary>
	public void InitialSkillName()
	{
		// Fades each name to transparent almost at once and doubles its scale; 0.05 s later the
		// first name moves to its fixed spot. Invoke finds that method by name, so renaming it
		// breaks the call.
		for(int i=0;i<TrSkillName.Length;i++)
		{
			iTween.ColorTo(TrSkillName[i].gameObject,iTween.Hash("a",0,"time",0.01f));
			TrSkillName[i].localScale = Vector3.one*2;
		}
		Invoke("MoveSkillNameToRightPlace",0.05f);
	}

	/// <summary>
	/// 将所有技能文字排列到正确位置 ///
	/// </summary>
	void MoveSkillNameToRightPlace()
	{
		TrSkillName[0].localPosition = new Vector3(-6f,57f,0);//原始位置
		
	}

	/// <summary>
	/// 显示技能名字
	/// </summary>
	/// <param name="iIndex"></param>
	public void ShowSkillName(int iIndex)
	{
	
		// Plays animation iIndex on the first four entries only, so TrSkillName must hold at least
		// four.
		for(int i=0; i<4;i++)
		{
			TrSkillName[i].GetComponent<PackedSprite>().DoAnim(iIndex);
		}
	}


}
