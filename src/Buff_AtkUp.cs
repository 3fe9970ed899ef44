/// <summary>
/// Raises stat levels (ranks) and attack by a scale, some times.
/// </summary>
public class Buff_AtkUp : BattleBuff
{
    public ModifyRanks ranks;
    public int times;
    public float scale;

    public void Init(ModifyRanks ranks, int times, float scale)
    {
        this.ranks = ranks;
        this.times = times;
        this.scale = scale;
    }
}
