/// <summary>
/// Guards the creature's state (registered without settings).
/// </summary>
public class Buff_SaveState : BattleBuff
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
