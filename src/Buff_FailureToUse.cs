/// <summary>
/// The next skills fail for some turns.
/// </summary>
public class Buff_FailureToUse : BattleBuff
{
    public int turns;

    public void Init(int turns)
    {
        this.turns = turns;
    }

    /// <summary>Its skills fail for turns turns (the buff's life).</summary>
    public override void Affect()
    {
        owner.skillAble = false;
    }

    public override void End()
    {
        owner.skillAble = true;
    }
}
