/// <summary>
/// The kind of battle BattleMgr runs.
/// </summary>
public enum BattleMode
{
    FieldMonster = 0,
    NPC,
    Story,
    GodMonster,
    CopyBoss,
    SpaceTimeGate
}
