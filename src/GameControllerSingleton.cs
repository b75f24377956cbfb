/// <summary>
/// Adds no members of its own to its Singleton base type.
/// </summary>
public class GameControllerSingleton : Singleton<GameControllerSingleton> {

}
