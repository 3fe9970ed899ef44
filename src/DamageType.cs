/// <summary>
/// How a skill hits: with attack against defence, special attack against special defence, or
/// not at all (a change of levels or states).
/// </summary>
public enum DamageType
{
    Physical = 0,
    Specific,
    Buff
}
