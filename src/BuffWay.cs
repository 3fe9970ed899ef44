/// <summary>
/// How a Buff_ForCountHp changes the health.
/// </summary>
public enum BuffWay
{
    Same = 0,
    ReduceToSame,
    GetSelfHalfHp,
    GetRandomHp,
    GetSelfHpForTenTurn,
    AttackAndGetHp,
    PerishTogether,
    LevelChageUPSkill
}
