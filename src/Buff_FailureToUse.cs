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
}
