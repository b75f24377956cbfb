/// <summary>
/// Values shared between the menu and the mission for one run of the game.
/// </summary>
public static class Constants
{
    public static int levelSelected;
    // 1 is the MP5: inventory index + 1, and the MP5 slot of InputControl.Guns.
    public static int currentSelectedGun = 1;
    // Rank and XP shown on the reward screen.
    public static int currentLevel;
    public static int currentXP;
    // 2 and 3 make zombies hit harder.
    public static int difficulty = 1;
    public static bool isArmorActive;
    public static float armorRemaining;
    public static bool subtitlecheck;

    // Fully upgraded gun stats, in inventory order: mp5, shotgun, m4, ak47.
    public static float[] maxDamage = { 80, 100, 90, 100 };
    public static float[] maxRange = { 150, 100, 200, 180 };
    public static int[] maxAmmo = { 120, 40, 150, 120 };

    // XP that fills the bar of the current rank: 100 at rank 0, 50 more per rank.
    public static int GetRequiredXP()
    {
        return 100 + 50 * currentLevel;
    }
}
