/// <summary>
/// Declares an Item subtype that adds no members and keeps all of Item's behavior.
/// </summary>
public class CarpenterSaw : Item
{
}
