/// <summary>
/// A MonoSingleton-based component that declares no members of its own.
/// </summary>
public class GameCenterHandler :MonoSingleton<GameCenterHandler>
{
}
