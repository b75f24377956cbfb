// Stand-in for the game services package's AchievementsManager: progress kept in PlayerPrefs.
using UnityEngine;

public class AchievementsManager : MonoBehaviour
{
    static AchievementsManager _instance;

    public static AchievementsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AchievementsManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    // Adds to the achievement's progress under "Achievement_" + type.
    public void UpdateAchievements(AchievementType type, int value)
    {
        string key = "Achievement_" + type;
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + value);
    }
}

public enum AchievementType
{
    ZombieKill,
}
