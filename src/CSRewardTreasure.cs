/*
 * Fills a treasure reward card with the sprite named by the id and a description-plus-count label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSRewardTreasure : MonoBehaviour {
	public DynamicImage PSTreasure;
	public Text		   STTreasureNum;
	
	public void ShowTreasure(int _index, int _num)
	{
		PSTreasure.SetSprite(_index.ToString());
		STTreasureNum.text =PublicHolder.Instance.GlobalData.GetDesByRewardName((TreasureName)_index) +"\nx" + _num.ToString();
		
	}
}
