/// <summary>
/// The player character chosen for a new game.
/// </summary>
public enum PlayerType
{
    Boy,
    Girl,
}
