/*
 * Fills one reward row's fame and silver texts, raising fame for high titles.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSPoolRewardUnit : MonoBehaviour{
	public Text fameText;
	public Text silverText;

	public CSPoolRewardUnit(){
			
	}

	public void ShowPoolRewardUnit(int _fame,int _coin,int _index,int _currentPool){
		// Fame rises by 20 percent and is truncated, so 13 becomes 15.
		if (PublicHolder.Instance.GlobalData.Title.Title >= Protocol.TitleType.SeniorOfNinja) {
			_fame = (int)(_fame * 1.2f);
		}
		fameText.text = "+" + _fame;
		silverText.text = "+" + _coin;
	}
}
