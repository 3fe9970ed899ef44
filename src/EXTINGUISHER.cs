/// <summary>
/// An Item subclass with no members of its own beyond Item.
/// </summary>
public class Extinguisher : Item
{
}
