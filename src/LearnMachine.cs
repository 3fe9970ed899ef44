/// <summary>
/// Backpack item that opens a Pokémon picker, whose callback passes this machine to the select
/// panel.
/// </summary>
public class LearnMachine : Item
{
    public float expRateGet = 0.5f;
    
    public LearnMachine()
    {
    }
    
    public override void ApplyUsingInPanel(int useAmount)
    {
        Panel_Backpack_SelectPanel.Instance.ShowSelectPokemonPanel(EndSelect);
    }

    private string EndSelect(PokemonData pokeData, ICount icount)
    {
        icount.count = 0;
        bool used = false;
        // The ref flag set by UseMachine is ignored.
        return Panel_Backpack_SelectPanel.Instance.UseMachine(this, ref used);
    }
}
