/// <summary>
/// Cures one abnormal state in battle, or any of them when toRemove is All (the
/// ItemManager.removeAbnormalItem group).
/// </summary>
public class RemoveAbnormal : Item
{
    public AbnormalState toRemove;

    public AbnormalState GetTORemove()
    {
        return toRemove;
    }

    private bool Cures(AbnormalState state)
    {
        return state != AbnormalState.None && (toRemove == AbnormalState.All || toRemove == state);
    }

    public override void ApplyUsingInBattle(BattlePkm bp)
    {
        if (Cures(bp.abnormal))
        {
            bp.ChangeAbnormal(AbnormalState.None);
        }
    }

    public override void ApplyUsingInBattle(LBattlePkm bp)
    {
        if (Cures(bp.abnormal))
        {
            bp.abnormal = AbnormalState.None;
        }
    }
}
