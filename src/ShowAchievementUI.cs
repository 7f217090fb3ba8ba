/*
 * Opens the platform's achievements screen through Unity's Social API on demand.
 */
using UnityEngine;

public class ShowAchievementUI : MonoBehaviour
{
    public void ShowUI()
    {
        Social.ShowAchievementsUI();
    }
}
