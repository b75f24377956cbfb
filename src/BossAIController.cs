/// <summary>
/// A boss enemy: the zombie state machine, alerted by the level manager.
/// </summary>
public class BossAIController : FSMBehavior
{
}
