/// <summary>
/// A creature's abnormal state in battle. All stands for "any state" (items that cure every state,
/// immunity to every state).
/// </summary>
public enum AbnormalState
{
    None = 0,
    Poisoning,
    Burn,
    Palsy,
    Sleep,
    Frozen,
    Chaos,
    Afraid,
    All
}
