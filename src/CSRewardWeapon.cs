/*
 * Fills a weapon reward card with its sprite, level text and star icons.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSRewardWeapon : MonoBehaviour {
	public Text  STWeaponLv;
	public Transform[] TrStars;
	public DynamicImage PSWeapon;
	
	public void ShowWeapon(int _idx, int _level)
	{
		PSWeapon.SetSprite( _idx.ToString() );
		STWeaponLv.text = "Lv." +_level.ToString() ;
		int _star = 1;
		WeaponLocalizationWrapper _w = BanDataManager.Instance.GetWeapon(_idx);
		if(_w != null)
		{
			_star = _w.Star;
		}
		
		// Example: ratings of 7 or more show 5 stars, 5 or 6 show 4, and missing data shows 1.
		if(_star >= 7)
		{
			_star = 5;
		}
		else if(_star >= 5)
		{
			_star = 4;
		}
		
		_star = Mathf.Clamp(_star, 1, 5);
		for(int i = 0; i < TrStars.Length; i ++)
		{
			TrStars[i].gameObject.SetActive(i < _star);
		}
	}
}
