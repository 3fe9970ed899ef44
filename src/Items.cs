/// <summary>
/// The ids of the items that ItemManager groups for battle: HP restore (3609 and 3616 revive a
/// fainted creature), PP restore, and the cures of abnormal states.
/// </summary>
public enum Items
{
    AddHp1 = 3008,
    AddHp2 = 3009,
    AddHp3 = 3609,
    AddHp4 = 3616,
    AddPP1 = 3010,
    AddPP2 = 3011,
    AddPP3 = 3012,
    Antidote = 3013,
    BlunBall = 3014,
    FiremanSuit = 3015,
    MouldSuit = 3016,
    ParaFree = 3017,
    FixIt = 3018,
}
