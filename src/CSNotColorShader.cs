/*
 * Animates a shader float named "Factor" on two materials up to 1 after ChangeToGrey, while
 * ChangeToColor writes 0 to both directly.
 */
using UnityEngine;

public class CSNotColorShader : MonoBehaviour
{
	public Material MatRender;

	public Material MatBg;

	public float speed = 0.5f;

	public float factor;
	
	bool isChangeColor;
	
	void Start ()
	{
	
	}

	void Update()
	{	
		if(this.isChangeColor)
		{
			// Speed 0.5 takes two adjusted time units to go from 0 to 1. An overshoot is written
			// for one frame, then clamped to 1 on the next frame, which also stops the animation.
			if(this.factor < 1f)
			{
				this.factor += CSNinja.adjustDeltaTime * this.speed;
			}
			else
			{
				this.isChangeColor = false;
				this.factor = 1f;
			}
			
			MatRender.SetFloat("Factor", factor);
			
			MatBg.SetFloat("Factor", factor);
		}
	}
	
	/// <summary>
	/// Writes only the materials and leaves the factor field and the flag alone, so an animation
	/// still running overwrites this on the next Update.
	/// </summary>
	void ChangeToColor()
	{
		MatRender.SetFloat("Factor", 0f);
		MatBg.SetFloat("Factor", 0f);
	}
	
	/// <summary>
	/// The animation starts from the current factor field; if that is already 1, the next Update
	/// just writes 1 and stops.
	/// </summary>
	void ChangeToGrey()
	{
		isChangeColor = true;
	}


}
