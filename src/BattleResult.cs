/// <summary>
/// How a battle ended, handed to StartBattle's callback.
/// </summary>
public class BattleResult
{
    public BattleMode mode;
    /// <summary>True when the left side (the player) won, including a catch.</summary>
    public bool leftWinner;
    /// <summary>True when a side ran away.</summary>
    public bool runAway;
    /// <summary>The creature caught, added to the party; null otherwise.</summary>
    public PokemonData caught;
    public int turns;
}
