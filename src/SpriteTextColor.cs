/*
 * Fades a SpriteText's font colour from colorFrom to colorTo over duringTime seconds, after an
 * optional f_DelayTime, then removes itself. Both Begin overloads destroy any running fade on the
 * object first. A duration of zero or less sets the target colour at once and returns null.
 */
using UnityEngine;

public class SpriteTextColor : MonoBehaviour
{
	public SpriteText sprite;

	public float f_DelayTime = 0;
	public float duringTime = 0;

    public Color colorFrom;
	public Color colorTo;

	private float passedTime = 0;

	/// <summary>
	/// The fade starts from the sprite's current FontColor. Destroy on the old component takes
	/// effect at the end of the frame.
	/// </summary>
	public static SpriteTextColor Begin(GameObject go, Color to, float duringTime){

		SpriteTextColor comp = go.GetComponent<SpriteTextColor>();
		if (comp != null)
		{
			GameObject.Destroy(comp);
		}

		if (duringTime > 0)
		{
			comp = go.AddComponent<SpriteTextColor>();
			comp.sprite = go.GetComponent<SpriteText>();
			comp.duringTime = duringTime;
			
            comp.colorTo = to;
            comp.colorFrom = comp.sprite.FontColor;
			
			return comp;
		}
		else
		{
            go.GetComponent<SpriteText>().FontColor = to;
            return null;
		}
	}

	/// <summary>
	/// Unlike the overload above, this one sets the sprite to from immediately.
	/// </summary>
	public static SpriteTextColor Begin(GameObject go, Color from, Color to, float duringTime)
	{

		SpriteTextColor comp = go.GetComponent<SpriteTextColor>();
		if (comp != null)
		{
			GameObject.Destroy(comp);
		}

		if (duringTime > 0)
		{
			comp = go.AddComponent<SpriteTextColor>();
			comp.sprite = go.GetComponent<SpriteText>();
			comp.duringTime = duringTime;
			
			comp.colorTo = to;
			comp.colorFrom = from;
            comp.sprite.FontColor = from;
			
			return comp;
		}
		else
		{
            go.GetComponent<SpriteText>().FontColor = to;
			return null;
		}
	}

	//Private Method=======================================================
	private float Normal(float start, float end, float value)
	{
		// Maps value linearly onto start..end; with 0 and 1, as used here, it returns value
		// unchanged.
		return value * (end - start) + start;
	}

    private void ChangeColor(float process)
    {
        //source color, destination color, Percentage of process
        sprite.FontColor = Color.Lerp(colorFrom, colorTo, process);
    }

	void Update()
	{
		//Delay passedTime
		if (f_DelayTime > 0)
		{
			f_DelayTime -= Time.deltaTime;
			return;
		}
		passedTime += Time.deltaTime;
		// For example, duringTime 2 after 0.5 seconds gives 0.25, a quarter of the way to colorTo.
		// Once the value reaches 1, colorTo is set exactly and the component destroys itself.
		float value = passedTime / duringTime;
		
		if (value >= 1)
		{
            ChangeColor(Normal(0, 1, 1));  //colorFrom = colorTo
            GameObject.Destroy(this);
		}
		else
		{
            ChangeColor(Normal(0, 1, value));
		}
	}
}
