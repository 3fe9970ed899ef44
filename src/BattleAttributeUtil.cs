/// <summary>
/// The attribute (creature and skill type) icons.
/// </summary>
public static class BattleAttributeUtil
{
    public static string GetIconName(int attribute)
    {
        return "attribute_" + attribute;
    }
}
