/// <summary>
/// Catch creatures of one kind (Init's id) a number of times (Init's count): each caught one sent
/// as a PokemonTrans counts a step.
/// </summary>
public class CatchMission : Mission
{
    public override void HandleParam(MissionParam mp)
    {
        PokemonTrans pt = mp as PokemonTrans;
        if (pt != null && pt.pokemon != null && pt.pokemon.hashId == targetId)
        {
            AddStep();
        }
    }
}
