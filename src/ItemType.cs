/// <summary>
/// The backpack's kinds of item. A battle offers the Ball items for capture and the Medicine items
/// for recovery.
/// </summary>
public enum ItemType
{
    None,
    Medicine,
    Ball,
    Machine,
    Fruit,
    Material,
    Key,
    Equipment,
    Special,
}
