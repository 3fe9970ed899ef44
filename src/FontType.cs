/// <summary>
/// Index into GameUIControl's fonts, in the order they are loaded.
/// </summary>
public enum FontType
{
    Amber = 0,
    complex = 1,
}
