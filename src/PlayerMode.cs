/// <summary>
/// Who controls a battle side: the player, a map NPC, or a wild or scripted AI team.
/// </summary>
public enum PlayerMode
{
    SELF = 0,
    NPC,
    AI,
}
