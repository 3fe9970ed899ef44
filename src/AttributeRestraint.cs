using System;

/// <summary>
/// One row of the attribute table: a skill of attribute attack does scale times the damage to a
/// creature of attribute defence (2 strong, 0.5 weak, 0 no effect).
/// </summary>
[Serializable]
public class AttributeRestraint
{
    public int attack;
    public int defence;
    public float scale = 1f;
}
