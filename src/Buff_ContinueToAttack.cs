/// <summary>
/// Goes on attacking for some turns.
/// </summary>
public class Buff_ContinueToAttack : BattleBuff
{
    public int turns;

    public void Init(int turns)
    {
        this.turns = turns;
    }
}
