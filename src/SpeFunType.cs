/// <summary>
/// A special function an NPC carries besides talking (SpeFunData.data holds its argument).
/// </summary>
public enum SpeFunType
{
    None = 0,
    Heal,
    Shop,
    Transfer,
}
