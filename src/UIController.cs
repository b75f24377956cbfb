using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission HUD: shows or hides the controls, the level subtitle, enemies left, grenades and
/// the boss bar.
/// </summary>
public class UIController : MonoBehaviour
{
    public GameObject hud, subtitle, bossHealthBar, bossWeakpoint;
    public Text subtitleText, enemiesLeftText, grenadeText;
    public Image bossHealthFill;

    public void SetHUD(bool value)
    {
        hud.SetActive(value);
    }

    // InputControl hides the subtitle again once the player stands at cover.
    public void ShowSubtitle(string text)
    {
        subtitleText.text = text;
        subtitle.SetActive(true);
    }

    public void SetEnemiesLeft(int count)
    {
        enemiesLeftText.text = count.ToString();
    }

    // Shows the stored grenade count.
    public void UpdateGrenadeUI()
    {
        grenadeText.text = PlayerPrefs.GetInt("Grenade").ToString();
    }

    // The boss starts at full health.
    public void SetBossHealthBar()
    {
        bossHealthFill.fillAmount = 1;
    }

    // The weak point hint shows for 5 s, while the HUD is hidden.
    public void ShowBossWeakpoint()
    {
        bossWeakpoint.SetActive(true);
        Invoke("HideBossWeakpoint", 5f);
    }

    void HideBossWeakpoint()
    {
        bossWeakpoint.SetActive(false);
    }
}
