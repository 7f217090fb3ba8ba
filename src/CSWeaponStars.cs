/*
 * Turns a weapon level into a star display: levels 1-4 show that many stars, 5-6 show four stars
 * with "+1" or "+2", and 7-9 show five stars with nothing, "+1" or "+2".
 */
using UnityEngine;

public class CSWeaponStars : MonoBehaviour
{

	public DynamicSpriteText level;
	public Transform[] stars = new Transform[0];

	public void ShowWeaponStars(int _num)
	{
		// Out-of-range levels are clamped, so 0 shows one star and 12 shows five stars with "+2".
		_num = Mathf.Clamp(_num, 1, 9);
		int stars_num = 1;
		string text = string.Empty;

		switch (_num)
		{
			case 1:
			case 2:
			case 3:
			case 4:
				stars_num = _num;
				text = string.Empty;
				break;
			case 5:
				stars_num = 4;
				text = "+1";
				break;
			case 6:
				stars_num = 4;
				text = "+2";
				break;
			case 7:
				stars_num = 5;
				text = string.Empty;
				break;
			case 8:
				stars_num = 5;
				text = "+1";
				break;
			case 9:
				stars_num = 5;
				text = "+2";
				break;
		}

		if (level != null)
		{
			level.SetText(text);
		}
		stars_num = Mathf.Clamp(stars_num, 1, 5);

		// Stars past the count are hidden, including any entries beyond the fifth.
		for (int i = 0; i < stars.Length; i++)
		{
			if (i >= stars_num)
			{
				stars[i].gameObject.SetActive(false);
			}
			else
			{
				stars[i].gameObject.SetActive(true);
			}
		}
	}
}
