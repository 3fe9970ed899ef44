/// <summary>
/// What talking to an NPC starts: nothing, a battle that gives its awards, or a battle whose
/// result goes to the NPC's mission as a BattleMissionParam.
/// </summary>
public enum NPCBattleState
{
    DoNotBattle = 0,
    BattleAndGetAwards,
    BattleAndSendMissionParam,
}
