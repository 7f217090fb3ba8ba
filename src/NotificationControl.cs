using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Badge on a menu button: shown with its count while the count is above zero.
/// </summary>
public class NotificationControl : MonoBehaviour {
	public GameObject badge;
	public Text countText;

	public void SetNotificationCount(int count) {
		badge.SetActive(count > 0);
		if(countText != null)
			countText.text = count.ToString();
	}
}
