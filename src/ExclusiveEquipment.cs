/// <summary>
/// An Item whose in-panel use opens a Pokemon selection panel and ignores the use amount.
/// </summary>
public class ExclusiveEquipment : Item
{
    public override void ApplyUsingInPanel(int useAmount)
    {
        Panel_Backpack_SelectPanel.Instance.ShowSelectPokemonPanel5();
    }
}
