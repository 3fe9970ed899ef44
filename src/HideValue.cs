/// <summary>
/// An int kept out of plain sight in memory (against memory editors): stored xor a key of its own
/// and read back through the conversions. Data tables give it as a plain number.
/// </summary>
public struct HideValue
{
    static readonly System.Random random = new System.Random();
    int masked;
    int key;

    public static implicit operator HideValue(long value)
    {
        int k = random.Next();
        return new HideValue { masked = (int)value ^ k, key = k };
    }

    public static implicit operator int(HideValue value)
    {
        return value.masked ^ value.key;
    }
}
