using UnityEngine;

/// <summary>
/// Scene-wide access point: the level manager, the HUD, score and hit texts of the mission, the
/// reward reset and the complete sound.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class GameManager : Singleton<GameManager>
{
    public uh_LevelManager levelManager;
    public UIController uiController;
    public AudioClip completeSound;

    GamePlayController gamePlay;

    void Awake()
    {
        if (levelManager == null)
        {
            levelManager = FindObjectOfType<uh_LevelManager>();
        }
        if (uiController == null)
        {
            uiController = FindObjectOfType<UIController>();
        }
    }

    // The mission controller of the loaded scene, looked up when first needed (none on the menu).
    GamePlayController GamePlay
    {
        get
        {
            if (gamePlay == null)
            {
                gamePlay = FindObjectOfType<GamePlayController>();
            }
            return gamePlay;
        }
    }

    public void UpdatePressText(int value)
    {
        if (GamePlay)
        {
            GamePlay.UpdatePressText(value);
        }
    }

    public void GameCompleted()
    {
        if (GamePlay)
        {
            GamePlay.LevelCompleted();
        }
    }

    public void AddScore(int score)
    {
        if (GamePlay)
        {
            GamePlay.addScoreBonus(score, 0);
        }
    }

    // Shows "Head Shot" in the hit text.
    public void AddHeadShot()
    {
        if (GamePlay)
        {
            GamePlay.getHitPoint("Head");
        }
    }

    // The reward screen has counted the mission's XP, so it is cleared for the next mission.
    public void ResetRewards()
    {
        PlayerPrefs.SetInt("XPReward", 0);
    }

    public void PlayCompleteSound()
    {
        GetComponent<AudioSource>().PlayOneShot(completeSound);
    }

    // Starts loading the selected gun at level start.
    public void UpdateWeaponIndex()
    {
        InGameController inGame = FindObjectOfType<InGameController>();
        if (inGame)
        {
            inGame.LoadAll();
        }
    }
}
