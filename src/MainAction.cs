/// <summary>
/// The kind of a BattleAction. In a turn a higher value acts first, so every other action goes
/// before the skills.
/// </summary>
public enum MainAction
{
    Skill = 0,
    Pass = 1,
    Item = 2,
    Capture = 3,
    Switch = 4,
    Enter = 5,
    Escape = 6
}
