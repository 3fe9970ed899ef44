/// <summary>
/// Where BattleMgr is in a battle.
/// </summary>
public enum BattlePhase
{
    None = 0,
    Enter,
    SelectAction,
    ApplyAction,
    ForceEnter,
    End
}
