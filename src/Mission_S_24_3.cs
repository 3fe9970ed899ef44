/// <summary>
/// The last step of k10055's group (3024): shown to him, the hidden talk of its row finishing it
/// only while a creature of Init's kind is in the party.
/// </summary>
public class Mission_S_24_3 : Mission
{
    public override bool CheckHideTaskDialog(string npcKey, out int hideId)
    {
        return base.CheckHideTaskDialog(npcKey, out hideId) && DataManager.I.currData.pokemons.Exists(p => p.hashId == targetId);
    }
}
