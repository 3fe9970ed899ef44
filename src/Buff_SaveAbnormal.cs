/// <summary>
/// Guards against abnormal states (registered without settings).
/// </summary>
public class Buff_SaveAbnormal : BattleBuff
{
    private AbnormalState before;

    /// <summary>No state takes hold while it lasts.</summary>
    public override void Affect()
    {
        before = owner.immuneState;
        owner.ImmuneSetCharacteristic(AbnormalState.All, false);
    }

    public override void End()
    {
        owner.ImmuneSetCharacteristic(before, before == AbnormalState.None);
    }
}
