/// <summary>
/// Lapses for some turns.
/// </summary>
public class Buff_lapse : BattleBuff
{
    public int turns;

    public void Init(int turns)
    {
        this.turns = turns;
    }
}
