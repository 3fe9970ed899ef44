/// <summary>
/// Item subclass that adds no members and relies entirely on Item.
/// </summary>
public class KeyItem3163 : Item
{
    public KeyItem3163()
    {
    }
}
