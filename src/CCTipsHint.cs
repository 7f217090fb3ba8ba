using UnityEngine;

/// <summary>
/// Runs in edit mode as well, so the badge updates in the editor without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class CCTipsHint : MonoBehaviour {
	//Text SpriteText (used to set Amount and judge using rotateAction)
	public SpriteText TargetSprite;
	
	//Small Dot Sprite
	public PackedSprite	HintDotSmall;
	
	//When Amount is up to two ciphers Using Large Dot Sprite
	public PackedSprite	HintDotLarge;

	//game logic value,
	public int		HintBadgeNum;
	
	/// <summary>
	/// When set, only a scaled small dot is shown and the number text is hidden.
	/// </summary>
	public bool		NoTextType;
	
	// Use this for initialization
	void Start () {
		HintDotLarge.gameObject.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
		//Do not Need to Show Red tips Just Hide Them
		if(HintBadgeNum <= 0){
			// A zero or negative count hides both dots and clears the text every frame.
			HintDotSmall.gameObject.SetActive(false);
			HintDotLarge.gameObject.SetActive(false);
			if(TargetSprite)
				TargetSprite.Text = string.Empty;
			return;
		}

		//No text type: just show the hint dot
		if(true == NoTextType){
			if(TargetSprite){
				TargetSprite.gameObject.SetActive(false);
			}

			// The bare dot is drawn at 0.75 scale; the single-digit branch below resets it to full
			// scale.
			HintDotSmall.transform.localScale = new Vector3(0.75f,0.75f,1.0f);
			HintDotSmall.gameObject.SetActive(true);
			HintDotLarge.gameObject.SetActive(false);
			return;
		}

		//Otherwise the dot sprite and the amount need a TargetSprite
		if(false == TargetSprite && false == NoTextType){
			return;
		}

		TargetSprite.gameObject.SetActive(true);
		
		//Count ToString // ready to change dot
		string strHintNum = HintBadgeNum.ToString();
		//Larger than 99: show 99 instead
		if(HintBadgeNum > 99){
			// Counts above 99 are capped at "99", so the text is never longer than two characters.
			strHintNum = "99";
		}

		TargetSprite.Text = strHintNum;
		
		//Text Amount Lenth = 1 Using Small Dot Sprite
		if(1 == strHintNum.Length){
			HintDotSmall.transform.localScale = Vector3.one;
			HintDotSmall.gameObject.SetActive(true);
			HintDotLarge.gameObject.SetActive(false);
		}else{
			HintDotSmall.gameObject.SetActive(false);
			HintDotLarge.gameObject.SetActive(true);
		}
	}
}
