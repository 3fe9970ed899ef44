/// <summary>
/// A buff as BattleBuffMgr registers it: one object for each id, with the id and its row of the
/// buff table (BattleBuffDataMgr). Each Buff_ kind keeps the settings its Init is given.
/// </summary>
public class BattleBuff
{
    /// <summary>Who a buff is put on.</summary>
    public enum Attach
    {
        Self = 0,
        Target
    }

    public int hashId;
    public BattleBuffDataInDB database;
}
