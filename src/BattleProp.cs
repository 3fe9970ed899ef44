/// <summary>
/// A skill or creature attribute as the buffs name it; the numbers are the attributes of the skill
/// and creature tables. All stands for every attribute.
/// </summary>
public enum BattleProp
{
    All = -1,
    None = 0,
    Fire = 2,
    Water = 3,
    Thunder = 5
}
