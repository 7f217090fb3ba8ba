/*
 * Fills a character status panel with the in-use ninja's name image, level and percentage bonuses
 * for coins, score and critical hits, and tweens the panel in when shown. ShowCharacterStatus
 * returns at once in tutorial mode. Disabling the object hides the panel instantly through the
 * same tweener.
 */
using UnityEngine;
using UnityEngine.UI;



public class CSCharacterData : MonoBehaviour 
{
	public uGUIPanelTweener tweener;
	
	public DynamicImage 		ninjaName;
	public DynamicSpriteText 	ninjaLevel;
	
	public Text 				coinText;
	public Text 				scoreText;
	public Text 				critText;
	
	public void ShowCharacterStatus()
	{
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
			return;
	
		tweener.Show(0.3f, 0, true, true, 3f);
		
		if (ninjaName != null)
			ninjaName.SetSprite(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);

        if (ninjaLevel != null)
            ninjaLevel.SetText(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString());
		
		// iFanTuanIndex adds a flat extra: 1 adds 5 to the score bonus, 2 adds 10 to the score
		// bonus, 3 adds 20 to the crit bonus, and any other value adds nothing.
		int scoreIndex = 0, critIndex = 0;
		if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 1)
		{
			scoreIndex = 5;
		}
		else if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 2)
		{
			scoreIndex = 10;
		}
		else if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 3)
		{
			critIndex += 20;
		}
		
		if (coinText != null)
		{
			// The coin figure is the ninja's level coin bonus plus the title bonus; for example,
			// 10 and 5 display as "+15%".
			coinText.text = "+" + (PublicHolder.Instance.GlobalData.ninjaInUse.GetLevelCoinAdd() + PublicHolder.Instance.GlobalData.Title.GetLevelAdd()).ToString() + "%";
		}
		
		if (scoreText != null)
        {
            scoreText.text = "+" + (PublicHolder.Instance.GlobalData.ninjaInUse.GetLevelScoreAdd() + PublicHolder.Instance.GlobalData.Title.GetLevelAdd() + PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.scoreAdd + scoreIndex).ToString() + "%";
		}
		
		if (critText != null)
		{
			// critOdds is cast to int before the extra is added, so a fractional value is
			// truncated; for example, 12.7 with index 3 displays "+32%".
			critText.text = "+" + ((int)PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.critOdds + critIndex).ToString() + "%"; 
		}
	}
	
	void HideCharacterStatue()
	{
		gameObject.SetActive(false);
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
		tweener.Hide(0f, 0f, true, false);
	}
}
