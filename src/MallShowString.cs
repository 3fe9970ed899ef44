/// <summary>
/// One line of the mall's list of what a purchase gave: name, amount and icon.
/// </summary>
public class MallShowString
{
    public string name;
    public int amount;
    public string icon;
}
