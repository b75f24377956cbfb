using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The inventory's menu: click sound, coin count and effect, the showcase gun and the way into
/// the mission.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MainMenuController : Singleton<MainMenuController>
{
    public GameObject tutorial;
    public Text coinsText;
    public ParticleSystem coinsEffect;
    // In inventory order: mp5, shotgun, m4, ak47.
    public GameObject[] showCaseGuns;
    public AudioClip clickSound;

    void Start()
    {
        SetCoinsUI();
    }

    public void PlayButtonSound()
    {
        GetComponent<AudioSource>().PlayOneShot(clickSound);
    }

    public void SetCoinsUI()
    {
        coinsText.text = PlayerPrefs.GetInt("TotalCoins").ToString();
    }

    public void ShowCoinsEffect()
    {
        coinsEffect.Play();
    }

    // Shows only the selected gun; currentSelectedGun is the inventory index + 1.
    public void SetShowCaseGun()
    {
        for (int i = 0; i < showCaseGuns.Length; i++)
        {
            showCaseGuns[i].SetActive(i == Constants.currentSelectedGun - 1);
        }
    }

    public void PlayGame()
    {
        SceneManager.LoadScene("GamePlay");
    }
}
