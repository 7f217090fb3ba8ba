/*
 * Drives the skill gauge UI. UpgradeSkill adds coin value to the shared flCurSkill until it passes
 * intBaseSkill, then marks the skill ready and switches to the full look. StartEmptySoulBlock
 * either starts a timed drain, which Update runs down to zero before resetting the gauge, or
 * empties the gauge at once. The full and empty states are animated with iTween and Animation
 * clips, and the Baifa ninja gets special handling of isPauseCollectSkill.
 */
using UnityEngine;

using UnityEngine.UI;

public class CSSkillUpgarde : MonoBehaviour {
	
	public uGUIPanelTweener hingeTweener;
	
	public Animation skillAnimation;
	public Image skillBladeImage;
	public Image skillFillImage;
	public Image skillFillImageOuter;

	public Image skillLightImage;
	
	public CSNinja   ninja;
	
	public float fixTime;
	
	public float currentTime;
	
	public bool isReducing = false;
	
	private float fillAmount;

	// Use this for initialization
	
	void Start  () {

		fillAmount = 0;

		skillFillImageOuter.gameObject.SetActive(false);
		hingeTweener.Hide(0,0f,true);
	}
	
	// Update is called once per frame
	void Update () {

		if(isReducing){
			currentTime -= CSNinja.adjustDeltaTime;

			if(currentTime>0){

				// A fixTime of zero or less is replaced by 10, so the division never divides by
				// zero; for example, currentTime 4 with fixTime 8 gives a half-filled bar.
				if(fixTime<=0){
					fixTime=10;
				}

				fillAmount = currentTime/fixTime;

				skillFillImage.fillAmount = fillAmount;

			}else{

				isReducing=false;
				
				// For Baifa, the pause is lifted instead by SetBaiFaBonusEnd, which
				// AdjustSkillToEmptyState invokes one second later.
				if(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName!=NinjaName.Baifa)
				{
					PublicHolder.Instance.GlobalData.isPauseCollectSkill = false;
				}
				
				CSNinja.singleNinja.CircleChangeToColor();
				
				PublicHolder.Instance.GlobalData.flCurSkill = 0;
				
				skillAnimation.GetComponent<Animation>().Play("Anim_SkillEmpty");
				
				skillFillImageOuter.gameObject.SetActive(false);
				
				AdjustSkillToEmptyState();
			}

		}
	}
	
	private void AdjustSkillToFullState(){

		// Running tweens are stopped first, so a switch between full and empty does not stack on
		// an unfinished one.
		iTween.Stop(hingeTweener.gameObject);
		iTween.Stop(skillBladeImage.gameObject);

		iTween.ScaleTo(hingeTweener.gameObject,iTween.Hash("scale",Vector3.one*1.3f,"time",0.5f,"islocal",true));

		hingeTweener.Show(0.5f,0f,true);
		// iTween calls SetEularToZero by name when the spin ends, to snap the blade's angles back
		// to zero, so the method must keep that name.
		iTween.RotateAdd(skillBladeImage.gameObject,iTween.Hash("amount",new Vector3(0,0,-360),"time",1,"islocal",true,"oncomplete","SetEularToZero","oncompletetarget",gameObject));

		skillFillImageOuter.gameObject.SetActive(true);
	}
	
	private void AdjustSkillToEmptyState(){

		PublicHolder.Instance.GlobalData.Logger(" adjust skill to empty state " + Time.realtimeSinceStartup);

		iTween.Stop(hingeTweener.gameObject);
		iTween.Stop(skillBladeImage.gameObject);
		
		iTween.ScaleTo(hingeTweener.gameObject,iTween.Hash("scale",Vector3.one,"time",0.5f,"islocal",true));

		hingeTweener.Hide(0.5f,0f,true);

		iTween.RotateAdd(skillBladeImage.gameObject,iTween.Hash("amount",new Vector3(0,0,360),"time",1,"islocal",true,"oncomplete","SetEularToZero","oncompletetarget",gameObject));
	
		if(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName==NinjaName.Baifa)
		{
			CSNinja.singleNinja.BandageDisappear();
			// Invoke looks up SetBaiFaBonusEnd by name, so it must keep that name.
			Invoke("SetBaiFaBonusEnd",1);

		}
		
		skillFillImageOuter.gameObject.SetActive(false);

	}

	private void SetEularToZero(){

		skillBladeImage.transform.localEulerAngles = Vector3.zero;
	}
	
	public void UpgradeSkill(float coinValue){
		
		if(PublicHolder.Instance.GlobalData.isSkillReady){
			
			// Once the skill is ready, coins only restart the full animation if it is not already
			// playing; flCurSkill is left unchanged.
			if(!skillAnimation.GetComponent<Animation>().IsPlaying("Anim_SkillFull")){
				
				skillAnimation.GetComponent<Animation>().Stop();
				
				skillAnimation.GetComponent<Animation>().Play("Anim_SkillFull");
				
				AdjustSkillToFullState();
				
			}

		}else{
			
			skillAnimation.GetComponent<Animation>().Play("Anim_SkillCharge");
			
			PublicHolder.Instance.GlobalData.flCurSkill += coinValue;
			
			// The comparison is strict: with intBaseSkill 100, going from 90 to 100 does not yet
			// make the skill ready, while going from 95 to 105 clamps to 100 and does.
			if(PublicHolder.Instance.GlobalData.flCurSkill>PublicHolder.Instance.GlobalData.intBaseSkill){
				
				PublicHolder.Instance.GlobalData.flCurSkill = PublicHolder.Instance.GlobalData.intBaseSkill;
				
				PublicHolder.Instance.GlobalData.isSkillReady = true;

				skillAnimation.GetComponent<Animation>().Play("Anim_SkillFull");

				skillFillImageOuter.gameObject.SetActive(true);

				skillLightImage.transform.localScale = Vector3.one;
				
				AdjustSkillToFullState();

				ninja.TrAnim_SkillOutlook.GetComponent<Animation>().Play("Anim_SkillCD");

				CSAudioControl.singleAudio.PlayAu_SkillReady();
			}
			
			UpdateSkillDisplay(PublicHolder.Instance.GlobalData.flCurSkill);
		}
		
	}
	
	public void SetBladeToNor(bool isSetToZero=false){

		PublicHolder.Instance.GlobalData.Logger(" set blade to nor" + isSetToZero);

		PublicHolder.Instance.GlobalData.flCurSkill = 0;
		
		if(isSetToZero){
			isReducing = false;
			skillFillImage.fillAmount = 0;
			skillFillImageOuter.gameObject.SetActive(false);
			skillAnimation.GetComponent<Animation>().Play("Anim_SkillEmpty");
			skillLightImage.transform.localScale = Vector3.zero;
			hingeTweener.Hide(0,0f,true);
		}
	}
	
	private void SetRateToZero(){
		
		skillFillImage.fillAmount = 0;
		skillFillImageOuter.gameObject.SetActive(false);
	}
	

	
	private void UpdateSkillDisplay(float newScore){
		
		// While collection is paused the bar is not updated, even though flCurSkill may already
		// have grown.
		if(PublicHolder.Instance.GlobalData.isPauseCollectSkill)	return;
		
		// For example, flCurSkill 30 with intBaseSkill 100 fills the bar to 0.3.
		fillAmount = (float)newScore/PublicHolder.Instance.GlobalData.intBaseSkill;
		
		skillFillImage.fillAmount = fillAmount;
		
	}
	
	/// <summary>
	/// With isNotEmptySoul true, the bar drains over fTime seconds in Update; otherwise the gauge
	/// empties at once and skill collection resumes.
	/// </summary>
	public void StartEmptySoulBlock(bool isNotEmptySoul=false,float fTime=0){

		PublicHolder.Instance.GlobalData.Logger(" start empty soul block "+isNotEmptySoul+" time is "+fTime);

		if(isNotEmptySoul){

			currentTime = fixTime = fTime;

			isReducing = true;
			
			skillAnimation.GetComponent<Animation>().Play("Anim_SkillReduce");

			skillFillImageOuter.gameObject.SetActive(false);

		}else{

			isReducing = false;
			
			currentTime = 0;
			
			PublicHolder.Instance.GlobalData.isPauseCollectSkill = false;

			skillFillImage.fillAmount = 0;

			skillAnimation.GetComponent<Animation>().Play("Anim_SkillEmpty");
			
			AdjustSkillToEmptyState();
		}
	}

	private void SetBaiFaBonusEnd()
	{
		PublicHolder.Instance.GlobalData.isPauseCollectSkill = false;
	}
	
}
