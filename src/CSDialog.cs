using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup telling the player what is still missing: a level, pieces (with the piece icon for
/// pieceIndex) or a weapon.
/// </summary>
public class CSDialog : MonoBehaviour {
	public Text description;
	public GameObject[] pieceIcons = new GameObject[0];
	public GameObject swordIcon;

	public void ShowNotEnoughLv(string discription, bool isPiece, int pieceIndex, bool isSword) {
		AndroidBackButtonHandler.Instance.AddEvent(ClickCloseDialog);
		description.text = discription;
		for(int i = 0; i < pieceIcons.Length; i++)
			pieceIcons[i].SetActive(isPiece && i == pieceIndex);
		if(swordIcon != null)
			swordIcon.SetActive(isSword);
	}

	public void ClickCloseDialog() {
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		Destroy(gameObject);
	}
}
