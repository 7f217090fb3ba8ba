/*
 * Shows or hides the markers for today's first two exchanges, each flag setting its marker's
 * active state.
 */
using UnityEngine;

public class CSFirstChangeCoin : MonoBehaviour {
	
	//用来设置今日首次兑换武器的图片 有两个Texture，因为是今日兑换的前两个武器
	
	public Transform TrFirstChangeCoin1;
	public Transform TrFirstChangeCoin2;
	
	
	public void ShowFirstChangeCoin (bool _isFirst1, bool _isFirst2)
	{
	  TrFirstChangeCoin1.gameObject.SetActive(_isFirst1);
	  TrFirstChangeCoin2.gameObject.SetActive(_isFirst2);

	}
	
}
