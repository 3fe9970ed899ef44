/// <summary>
/// The creature can't leave the battle while buffId lasts (lifeTime turns).
/// </summary>
public class Buff_CantLeaveBattle : BattleBuff
{
    public int lifeTime;
    public int buffId;

    public void Init(int lifeTime, int buffId)
    {
        this.lifeTime = lifeTime;
        this.buffId = buffId;
    }

    public override bool KeepsOnField { get { return life < lifeTime; } }
}
