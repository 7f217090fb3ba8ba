/*
 * Plays the requested title animation on PSTitle, then recalculates the size of this object's
 * PackedSprite 0.1 s later through Invoke. ShowStar shows the first N star transforms and spaces
 * them for one to three stars.
 */
using UnityEngine;

public class CSPvPTitleControl : MonoBehaviour 
{
	public PackedSprite PSTitle;

	public Transform[] TrStars;


	public void ShowTitle(int iTitle, bool isPlayAnim = false, Transform TrAnim = null)
	{
		// Indices at or past the animation count fall back to the last animation; for example, 7
		// with 5 animations plays index 4.
		if(iTitle >= PSTitle.textureAnimations.Length)
		{
			
			PSTitle.DoAnim(PSTitle.textureAnimations.Length - 1);
		}
		else
		{
			PSTitle.DoAnim(iTitle);
		}


		Invoke ("RecalculateSize", 0.1f);
	}

	private void RecalculateSize()
	{
		transform.GetComponent<PackedSprite>().CalcSize();
	}

	private void ShowStar(int iStar)
	{

		for(int iNum = 0; iNum < TrStars.Length; iNum++)
		{
			if(iNum < iStar)
			{
				TrStars[iNum].localScale = Vector3.one;
			}
			else
			{
				TrStars[iNum].localScale = Vector3.zero;
			}

			if(iStar == 1)
			{
				TrStars[iNum].localPosition = new Vector3(0, TrStars[iNum].localPosition.y, TrStars[iNum].localPosition.z);
			}else if(iStar == 2)
			{
				// With two stars, index 0 lands at x = -6 and index 1 at x = 6.
				TrStars[iNum].localPosition = new Vector3((iNum-1)*12+6, TrStars[iNum].localPosition.y, TrStars[iNum].localPosition.z);
			}else if(iStar == 3)
			{
				// With three stars, indices 0, 1 and 2 land at x = -12, 0 and 12.
				TrStars[iNum].localPosition = new Vector3((iNum-1)*12, TrStars[iNum].localPosition.y, TrStars[iNum].localPosition.z);
			}
		}

	}


}
