/// <summary>
/// A creature kind's grade, shown as its sprite.
/// </summary>
public enum RareDegree
{
    Ordinary = 0,
    Elite,
    Rare,
    Celestial
}
