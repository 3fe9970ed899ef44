/// <summary>
/// Names a creature in battle by side, player and bag slot, as BattleAction carries it; the
/// creature is looked up again when the action is applied.
/// </summary>
public class PkmPairTarget
{
    public bool teamLeft;
    public int playerId;
    public int inBagIndex;

    public BattlePkm GetBattlePokemon()
    {
        return BattlePkm.GetPkmInTeam(playerId, teamLeft, inBagIndex);
    }
}
