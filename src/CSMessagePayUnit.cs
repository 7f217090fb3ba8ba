/*
 * Shows a quantity and a money amount in two sprite text labels.
 */
using UnityEngine;

public class CSMessagePayUnit : MonoBehaviour {
	public SpriteText STNum;
	public SpriteText STMoney;
	
	public void ShowMessagePayUnit(string _num,  string _money)
	{
		STNum.Text = _num;	
		STMoney.Text = _money;
	}

}
