/// <summary>
/// An insect enemy: the zombie state machine, alerted by the level manager.
/// </summary>
public class InsectController : FSMBehavior
{
}
