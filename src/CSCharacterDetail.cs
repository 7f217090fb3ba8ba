/*
 * Shows a ninja's portrait, element icon, description and skill text in a dialog. While the dialog
 * exists, two layers are cleared from the UI camera's culling mask, and the saved mask is restored
 * when it is destroyed.
 */
using SmoothMoves;
using UnityEngine;
using UnityEngine.UI;

public class CSCharacterDetail : MonoBehaviour
{
	public DynamicImage 		characterPortrait;
	public Text 				characterDescription;

	public Text 				characterSkill;

	public Image 				characterElement;
	public uGUISpriteLibrary 	elementLibrary;


    public AutoLocalizedString noSkillDescription = new AutoLocalizedString();

	private int _cameraLayerMask;
	
	void Start ()
	{

		// The full mask is saved before any bits change so OnDestroy can restore it exactly;
		// clearing bit 1 << layer stops the UI camera drawing that layer.
		_cameraLayerMask = Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask;
		Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer("NinjaShadow"));
		Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer("Default"));
	}
		
	void OnDestroy()
	{
		Camera.main.GetComponent<CSMainCamera>().TrUICamera.GetComponent<Camera>().cullingMask = _cameraLayerMask;
	}
	
	
	public void ShowNinjaDetails(int _ninja, int _skin, string _describe)
	{
        // HandleNinja points the shared handler at this ninja, so the Property and skill
        // description read below belong to it.
        PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)_ninja);
		// The portrait key joins the ninja and skin indices; for example, ninja 3 with skin 1
		// gives "3_1".
		characterPortrait.SetSprite(_ninja.ToString() + "_" + _skin.ToString());
        characterElement.sprite = elementLibrary.GetSpriteByID(((int)PublicHolder.Instance.GlobalData.ninjaHandler.Property).ToString());
		characterDescription.text = _describe;
        string skillDescribe = PublicHolder.Instance.GlobalData.ninjaHandler.GetSkillDescribeOnMenu(_skin,true,false);
        // A null or empty skill text falls back to the localized no-skill string.
        if (string.IsNullOrEmpty(skillDescribe))
        {
            skillDescribe = noSkillDescription.LocalizedValue;
        }
        characterSkill.text = skillDescribe;

	}
		
	public void ClickCloseDialog()
	{
		Destroy(gameObject);
	}
}
