using UnityEngine;

/// <summary>
/// Stored progress of the daily mission and the support contracts.
/// </summary>
public class GameConstants
{
    // "Done" or "NotDone".
    public static void setDailyMission(string status)
    {
        PlayerPrefs.SetString("DailyMission", status);
    }

    // Counts one more finished support contract.
    public static void setGameContracts()
    {
        PlayerPrefs.SetInt("GameContracts", PlayerPrefs.GetInt("GameContracts") + 1);
    }
}
