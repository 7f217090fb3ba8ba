using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message box of the weapon screens: an OK button alone, or yes and no. The handlers close the
/// box themselves through BanUIController.DestroyDialogView.
/// </summary>
public class BanDialogView : MonoBehaviour {
	public delegate void YesDelegate();
	public delegate void NoDelegate();

	public event YesDelegate myYesDelegate;
	public event NoDelegate myNoDelegate;

	public Text text;
	public GameObject go_BtnOK;
	public GameObject go_BtnYes;
	public GameObject go_BtnNo;

	// single: only the OK button, which answers yes.
	public void SetMode(bool single) {
		go_BtnOK.SetActive(single);
		go_BtnYes.SetActive(!single);
		go_BtnNo.SetActive(!single);
	}

	public void Read(string str) {
		text.text = str;
	}

	public void BtnYes() {
		if(myYesDelegate != null)
			myYesDelegate();
	}

	public void BtnNo() {
		if(myNoDelegate != null)
			myNoDelegate();
	}
}
