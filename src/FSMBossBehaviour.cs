/// <summary>
/// A boss zombie: the zombie state machine, damaged through HitPointZombie.
/// </summary>
public class FSMBossBehaviour : FSMBehavior
{
}
