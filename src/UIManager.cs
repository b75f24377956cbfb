using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission list: makes its mission buttons playable once everything is unlocked.
/// </summary>
public class UIManager : MonoBehaviour
{
    public Button[] missionButtons;

    public void UnlockedAllMission()
    {
        foreach (Button btn in missionButtons)
        {
            btn.interactable = true;
        }
    }
}
