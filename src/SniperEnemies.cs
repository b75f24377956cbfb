/// <summary>
/// A sniper enemy: the zombie state machine, alerted by the level manager.
/// </summary>
public class SniperEnemies : FSMBehavior
{
    public void getAlert()
    {
        Alert();
    }
}
