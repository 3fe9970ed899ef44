/// <summary>
/// Restores HP in battle: hp points plus hpRate of the maximum (the ItemManager.AddHpItem group).
/// </summary>
public class HPMedicine : Item
{
    public int hp;

    public float hpRate;

    private int GetAmount(float maxHealth)
    {
        return hp + (int)(maxHealth * hpRate);
    }

    public override void ApplyUsingInBattle(BattlePkm bp)
    {
        bp.ChangeHealth(GetAmount(bp.maxHealth));
    }

    public override void ApplyUsingInBattle(LBattlePkm bp)
    {
        bp.ChangeHealth(GetAmount(bp.maxHealth));
    }
}
